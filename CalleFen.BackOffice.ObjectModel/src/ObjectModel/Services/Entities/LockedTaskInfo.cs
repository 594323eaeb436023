using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Некоторые данные о заблокированной задаче для показа пользователю.
	/// </summary>
	[Serializable]
	public sealed class LockedTaskInfo
	{
		/// <summary>
		/// Конструктор без параметров (необходим для сериализации).
		/// </summary>
		public LockedTaskInfo()
		{
		}

		/// <summary>
		/// Конструктор с параметрами.
		/// </summary>
		/// <param name="taskId">Id задачи.</param>
		/// <param name="name">Наименование задачи.</param>
		/// <param name="lockedUser">Имя пользователя - владельца блокировки задачи.</param>
		/// <param name="permanent">Является блокировка постоянной или временной.</param>
		public LockedTaskInfo(Guid taskId, string name, string lockedUser, bool permanent)
		{
			// An empty Guid is reported as a null-argument error.
			if (taskId == Guid.Empty)
				throw ServiceError.ArgumentNull("taskId");
			if (String.IsNullOrEmpty(name))
				throw ServiceError.ArgumentNull("name");
			if (String.IsNullOrEmpty(lockedUser))
				throw ServiceError.ArgumentNull("lockedUser");

			this.TaskId = taskId;
			this.TaskName = name;
			this.LockedUser = lockedUser;
			// Stores the localized text of the lock kind, not the flag, so the permanent or
			// temporary state cannot be read back.
			this.LockType = permanent ?
				Resources.LockedTaskInfo_PermanentlyLock :
				Resources.LockedTaskInfo_TemporaryLock;
		}

		/// <summary>
		/// Id задачи.
		/// </summary>
		public Guid TaskId { get; set; }

		/// <summary>
		/// Наименование задачи.
		/// </summary>
		public string TaskName { get; set; }

		/// <summary>
		/// Имя пользователя - владельца блокировки задачи.
		/// </summary>
		public string LockedUser { get; set; }

		/// <summary>
		/// Тип блокировки задачи.
		/// </summary>
		public string LockType { get; set; }
	}
}
