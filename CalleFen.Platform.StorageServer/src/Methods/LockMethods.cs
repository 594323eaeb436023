using System;
using System.Data;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.GroupOperations;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Methods
{
	/// <summary>
	/// Провайдер службы блокировок.
	/// </summary>
	internal static class LockMethods
	{
		#region Методы

		/// <summary>
		/// Блокирует один ресурс с однократным оповещением журнала изменений.
		/// </summary>
		/// <param name="resourceID">Идентификатор ресурса.</param>
		/// <param name="resType">Тип ресурса.</param>
		/// <param name="lockType">Тип блокировки.</param>
		/// <param name="sectionTypeID">Идентификатор типа группы секций (если ресурс является дочерней карточкой).</param>
		/// <param name="instanceID">Идентификатор инстанции карточки (если ресурс является дочерней карточкой).</param>
		/// <param name="checkOut">Флаг, что необходимо сделать CheckOut.</param>
		public static void Lock(Guid resourceID, ResourceTypeEnum resType, LockTypeEnum lockType, Guid sectionTypeID, Guid instanceID, bool checkOut)
		{
			// Two counters are used: one for the whole lock call and one for the SQL execution
			// alone.
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockProcessing))
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lock_place_lock"))
			{
				command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				command.SetParameter("ResourceID", resourceID);
				command.SetParameter("ResourceType", (int)resType);
				// checkOut is sent as Permanent.
				command.SetParameter("Permanent", checkOut);
				// LockType is sent as a flag: true only for Exclusive, false for any other lock
				// type.
				command.SetParameter("LockType", (lockType == LockTypeEnum.Exclusive));
				// Section type and instance are sent only for a non-empty section type. Otherwise
				// these parameters are left out of the call.
				if (sectionTypeID != Guid.Empty)
				{
					command.SetParameter("SectionTypeID", sectionTypeID);
					command.SetParameter("InstanceID", instanceID);
				}

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
				{
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Блокирует группу ресурсов с предварительным накоплением, одним оповещением и результатом в одну хранимую процедуру.
		/// </summary>
		/// <param name="groupOperation">Групповая операция, группа ресурсов для обработки данным способом.</param>
		/// <param name="resType">Тип ресурса.</param>
		/// <param name="lockType">Тип блокировки.</param>
		/// <param name="checkOut">Флаг, что необходимо сделать CheckOut.</param>
		public static void LockGroup(LockGroupOperationInfo groupOperation, ResourceTypeEnum resType, LockTypeEnum lockType, bool checkOut)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockProcessing))
			{
				// No resource list is set on this command. The group's results are checked only
				// after the command has run and been disposed.
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lock_place_lock_group"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					command.SetParameter("ResourceType", (int)resType);
					command.SetParameter("Permanent", checkOut);
					command.SetParameter("LockType", (lockType == LockTypeEnum.Exclusive));

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}

				// CheckResults runs inside the overall counter but outside the SQL counter.
				groupOperation.CheckResults(Resources.Error_LockGroup);
			}
		}

		/// <summary>
		/// Снимает блокировку с одного ресурса с однократным оповещением журнала изменений.
		/// </summary>
		/// <param name="resourceID">Идентификатор ресурса.</param>
		/// <param name="lockType">Тип блокировки.</param>
		/// <param name="forceUnlock">Принудительное снятие блокировки (только для администратора).</param>
		public static void Unlock(Guid resourceID, LockTypeEnum lockType, bool forceUnlock)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockProcessing))
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lock_remove_lock"))
			{
				command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				command.SetParameter("ResourceID", resourceID);
				command.SetParameter("LockType", (lockType == LockTypeEnum.Exclusive));
				// Force is sent as true only when the caller asks for it and the current user is
				// an admin; other users get a normal unlock.
				command.SetParameter("Force", (forceUnlock && SessionRequest.Current.Session.User.IsAdmin));

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
				{
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Снимает блокировку с группы ресурсов с предварительным накоплением, одним оповещением и результатом в одну хранимую процедуру.
		/// </summary>
		/// <param name="groupOperation">Групповая операция, группа ресурсов для обработки данным способом.</param>
		/// <param name="lockType">Тип блокировки.</param>
		/// <param name="forceUnlock">Принудительное снятие блокировки (только для администратора).</param>
		public static void UnlockGroup(LockGroupOperationInfo groupOperation, LockTypeEnum lockType, bool forceUnlock)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockProcessing))
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lock_remove_lock_group"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("LockType", (lockType == LockTypeEnum.Exclusive));
					// Same admin rule for Force as for a single unlock.
					command.SetParameter("Force", (forceUnlock && SessionRequest.Current.Session.User.IsAdmin));

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}

				groupOperation.CheckResults(Resources.Error_UnlockGroup);
			}
		}

		/// <summary>
		/// Возвращает статус блокировки и имя пользователя, установившего блокировку.
		/// </summary>
		/// <param name="resourceID">Идентификатор ресурса.</param>
		/// <param name="lockStatus">Результат - статус блокировки.</param>
		/// <param name="ownerName">Результат - имя пользователя, установившего блокировку.</param>
		public static void GetStatus(Guid resourceID, out LockStatusEnum lockStatus, out string ownerName)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockProcessing))
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lock_get_status"))
			{
				command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				command.SetParameter("ResourceID", resourceID);
				command.SetParameter("LockStatus", DbType.Int32, ParameterDirection.Output);
				// The owner name output is sized to 64 characters.
				command.SetParameter("OwnerName", DbType.String, ParameterDirection.Output, 64);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
				{
					command.ExecuteNonQuery();
				}

				// Output parameters are read only after the command has run.
				lockStatus = (LockStatusEnum)command.GetInt32Parameter("LockStatus");
				ownerName = command.GetStringParameter("OwnerName");
			}
		}

		/// <summary>
		/// Возвращает ресурсы, заблокированные указанным либо всеми пользователями.
		/// </summary>
		/// <param name="currentUserOnly">Возвращать только ресурсы указанного пользователя/возвращать только ресурсы для всех пользователей.</param>
		/// <param name="allTypes">Возвращать блокировки всех типов ресурсов/с учетом параметра, указанного ниже.</param>
		/// <param name="resType">Тип ресурса.</param>
		/// <returns>Xml-строку с описанием ресурсов, заблокированных пользователем (всеми пользователями).</returns>
		public static string GetObjects(bool currentUserOnly, bool allTypes, ResourceTypeEnum resType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockProcessing))
			{
				// Only admins may list locks of all users. The check runs before any command is
				// prepared.
				if (!currentUserOnly && !SessionRequest.Current.Session.User.IsAdmin)
					throw ExceptionHelper.CreateException(ErrorCodeEnum.IsNotAdmin);

				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lock_get_objects"))
				{
					command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					command.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					command.SetParameter("CurrentUserOnly", currentUserOnly);
					// 255 is sent to ask for all resource types; otherwise resType is used.
					command.SetParameter("ResourceType", allTypes ? 255 : (int)resType);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
					{
						// Returning from inside the using blocks still disposes the command and
						// stops both counters.
						return command.ExecuteXml(true);
					}
				}
			}
		}

		#endregion
	}
}
