using System;
using System.Data;
using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer.Methods
{
	/// <summary>
	/// Класс для реализации методов по работе с профилями пользователей.
	/// </summary>
	internal static class UserProfileMethods
	{
		/// <summary>
		/// Получение учётной записи пользователя по его идентификатору.
		/// </summary>
		/// <param name="userID">Идентификатор пользователя.</param>
		/// <returns>Учётная запись, NULL - если пользователя с таким идентификатором не существует.</returns>
		public static string GetAccount(Guid userID)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_user_get_account"))
			{
				command.SetParameter("UserRefID", userID);
				// Output is limited to 64 characters.
				command.SetParameter("AccountName", DbType.String, ParameterDirection.Output, 64);

				// успех зависит только от кода исключения
				command.ExecuteNonQuery();

				return command.GetStringParameter("AccountName");
			}
		}

		/// <summary>
		/// Получить информацию о пользователе (идентификатор по его имени).
		/// </summary>
		/// <param name="userName">Имя пользователя. (В данном методе, если имя не указано, то пользователем считывающим информацию будет текущий пользователь)</param>
		/// <param name="curUserName">При этом текущего пользователя, будет записано в данную переменную.</param>
		/// <param name="userID">Идентификатор пользователя. Если такового нет, то пустой GUID.</param>
		public static void GetInfo(string userName, out string curUserName, out Guid userID)
		{
			// Left empty when an explicit name is given; it is filled only when the current user
			// is used.
			curUserName = String.Empty;
			// Throws on a null name; only an empty one means the current user.
			if (userName.Length == 0)
			{
				userName = SessionRequest.Current.Session.UserAccount;
				// Если имя не указано, то считываем текущего
				curUserName = userName;
			}

			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_user_get_info"))
			{
				command.SetParameter("AccountName", userName);
				command.SetParameter("UserRefID", DbType.Guid, ParameterDirection.Output);

				command.ExecuteNonQuery();
				// Per the method doc, Guid.Empty when no such account exists.
				userID = command.GetGuidParameter("UserRefID");
			}
		}

		/// <summary>
		/// SP для установки имени доменной учетной записи, соотв. текущему пользователю
		/// </summary>
		/// <param name="userName">До 100 символов.</param>
		/// <param name="userID">GUID пользователя в БД.</param>
		public static void SetInfo(string userName, Guid userID)
		{
			// An empty name stores the session's account for the given user id.
			if (userName.Length == 0)
			{
				userName = SessionRequest.Current.Session.UserAccount;
			}

			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_user_set_info"))
			{
				command.SetParameter("AccountName", userName);
				command.SetParameter("UserRefID", userID);

				command.ExecuteNonQuery();
			}
		}
	}
}
