using System;

using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Сервис для работы с блокировками объектов.
	/// </summary>
	internal sealed class LockService : ContextService, ILockService
	{
		private IObjectStateService StateService
		{
			get
			{
				return this.Context.GetService<IObjectStateService>();
			}
		}

		/// <summary>
		/// Блокировать объект (если не заблокирован, то заблокировать, иначе ничего не делать).
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Блокируемый объект.</param>
		/// <returns>false, если объект блокируется (взят на изменение) для другого пользователя.</returns>
		public bool LockObjectBase<T>(T obj)
			where T : ObjectBase
		{
			// Returns true without locking when the object needs no lock (no state, or remote).
			return !this.NeedLock(obj) || this.Context.LockObject(obj, false);
		}

		/// <summary>
		/// Блокировать объект.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Блокируемый объект.</param>
		public void LockObject<T>(T obj)
			where T : ObjectBase
		{
			if (this.NeedLock(obj))
			{
				this.Context.LockObject(obj, false);
			}
		}

		/// <summary>
		/// Проверка, является ли объект заблокированным другим пользователем. Проверяются "неполные объекты".
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Проверяемый объект.</param>
		/// <returns>True, если объект заблокирован другим пользователем.</returns>
		public bool IsObjectLockedByAnotherUser<T>(T obj)
			where T : ObjectBase
		{
			string ownerName;
			return this.IsObjectLockedByAnotherUser(obj, out ownerName);
		}

		/// <summary>
		/// Проверка, является ли объект заблокированным другим пользователем. Проверяются "неполные объекты".
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Проверяемый объект.</param>
		/// <param name="ownerName">Имя пользователя, заблокировавшего объект.</param>
		/// <returns>True, если объект заблокирован другим пользователем.</returns>
		public bool IsObjectLockedByAnotherUser<T>(T obj, out string ownerName)
			where T : ObjectBase
		{
			// Out value is empty whenever the result is false.
			ownerName = string.Empty;

			if (this.NeedLock(obj))
			{
				ObjectLockInfo lockInfo = this.Context.GetObjectLockInfo(obj);
				if (lockInfo.Status != ObjectLockStatus.None)
				{
					// A lock counts as foreign only when IsLockedByMe rejects it, so a lock
					// reported as another user's but owned by the current account is treated as
					// ours.
					if (!this.IsLockedByMe(lockInfo))
					{
						ownerName = lockInfo.Owner;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Проверка, является ли объект заблокированным.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Проверяемый объект.</param>
		/// <param name="byMe">True, если объект взят текущим пользователем на изменение.</param>
		/// <param name="ownerName">Имя владельца блокировки.</param>
		/// <returns>True, если объект взят на изменение.</returns>
		public bool IsObjectLocked<T>(T obj, out bool byMe, out string ownerName)
			where T : ObjectBase
		{
			ownerName = string.Empty;
			byMe = false;

			if (this.NeedLock(obj))
			{
				ObjectLockInfo lockInfo = this.Context.GetObjectLockInfo(obj);
				byMe = this.IsLockedByMe(lockInfo);
				// Owner is reported only for foreign locks.
				ownerName = byMe ? string.Empty : lockInfo.Owner;
				return lockInfo.Status != ObjectLockStatus.None;
			}

			return false;
		}

		/// <summary>
		/// Проверка, является ли объект заблокированным текущим пользователем.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Проверяемый объект.</param>
		/// <returns>True, если объект заблокирован текущим пользователем.</returns>
		public bool IsObjectLockedByMe<T>(T obj)
			where T : ObjectBase
		{
			if (this.NeedLock(obj))
			{
				ObjectLockInfo lockInfo = this.Context.GetObjectLockInfo(obj);
				return this.IsLockedByMe(lockInfo);
			}

			return false;
		}

		/// <summary>
		/// Разблокировать объект.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Разблокируемый объект.</param>
		public void UnlockObject<T>(T obj)
			where T : ObjectBase
		{
			if (this.NeedLock(obj))
			{
				this.Context.UnlockObject(obj);
			}
		}

		private bool IsLockedByMe(ObjectLockInfo lockInfo)
		{
			// The status can say another user while the owner is the current account, e.g. a lock
			// from another session; the account name is compared case-insensitively.
			if (lockInfo.Status == ObjectLockStatus.LockedByAnotherUser && string.Equals(this.Context.UserAccount, lockInfo.Owner, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			// ReadWrite and Exists mean the current context holds the lock.
			if (lockInfo.Status == ObjectLockStatus.ReadWrite || lockInfo.Status == ObjectLockStatus.Exists)
			{
				return true;
			}

			return false;
		}

		private bool NeedLock<T>(T obj)
			where T : ObjectBase
		{
			ObjectState state = this.StateService.GetObjectState(obj);
			// Objects without state or flagged Remote are never locked, so all lock checks treat
			// them as unlocked.
			if (state == null || (state.Flags & ObjectStateFlags.Remote) != 0)
			{
				return false;
			}

			return true;
		}
	}
}
