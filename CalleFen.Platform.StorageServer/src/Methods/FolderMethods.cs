using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Data;

using CalleFen.Platform;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Xml.Schemas;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.GroupOperations;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Security;

namespace CalleFen.Platform.StorageServer.Methods
{
	/// <summary>
	/// Служебные методы для работы с каталогами
	/// </summary>
	internal static class FolderMethods
	{
		/// <summary>
		/// Версия процедуры dvsys_folder_get_unread_count, начиная с которой в ней 
		/// проверяется авторство карточки для пункта меню MyCards
		/// </summary>
		private const int ExtendedUnreadCountVersion = 1569;
	
		// ==================================================================================================
		// Общие
		// ==================================================================================================

		/// <summary>
		/// Возвращает число непрочитанных документов внутри всех подкаталогов заданного каталога
		/// c учетом прав доступа.
		/// </summary>
		/// <param name="folderID">Идентификатор редактируемого каталога</param>
		/// <param name="includeArchived">Флаг, указывающий, что включены карточки из архива</param>
		public static int GetUnreadCount(Guid folderID, bool includeArchived)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				// проверяем права доступа
				if (!SecurityMethods.AccessCheckRow(folderID, Constants.SystemSections.FolderCard.Folders, AccessRights.READ, false))
					return 0;

				int retVal = 0;

				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_get_unread_count"))
				{
					cmd.SetParameter("FolderID", folderID);
					cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					cmd.SetParameter("IncludeArchived", includeArchived);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
						while (reader.Read())
						{
							Guid descriptorId = reader.GetGuid("SDID");
							Guid instanceID = reader.GetGuid("InstanceID");

							SecureObject parentObject = new SecureObject(SecureObjectEnum.CardObject, instanceID, Guid.Empty);
							parentObject.DescriptorId = descriptorId;

							if (SecurityMethods.AccessCheckObject(parentObject, Guid.Empty, AccessRights.READ, false))
								retVal++;
						}
					}
				}

				return retVal;
			}
		}

		/// <summary>
		/// Получение информации о папках группы
		/// </summary>
		/// <param name="folderIDs">Идентификаторы запрашиваемых папок</param>
		/// <param name="folderInfoOptions">Настройки получения информации о папке. FolderInfoOptions в формате "xs:string".</param>
		public static FolderInfo[] GetInfoGroup(Guid[] folderIDs, string folderInfoOptions)
		{
			FolderInfoOptions options;
			using (StringReader reader = new StringReader(folderInfoOptions))
				options = XmlHelper<FolderInfoOptions>.Deserialize(reader);

			bool includeArchived = false;
			if (options.IncludeArchivedSpecified)
				includeArchived = options.IncludeArchived;

			bool includeDeleted = false;
			if (options.IncludeDeletedSpecified)
				includeDeleted = options.IncludeDeleted;

			return GetInfoGroup(folderIDs, includeArchived, includeDeleted);
		}

		/// <summary>
		/// Получение информации о папках группы
		/// </summary>
		/// <param name="folderIDs">Идентификаторы запрашиваемых папок</param>
		/// <param name="includeArchived">Включить в подсчет количества карточек папки карточки из архива</param>
		/// <param name="includeDeleted">Включить в подсчет наличия подпапок удаленные папки</param>
		private static FolderInfo[] GetInfoGroup(Guid[] folderIDs, bool includeArchived, bool includeDeleted)
		{
			FolderInfo[] folderInfos = new FolderInfo[folderIDs.Length];
			var grantedFolders = new List<Guid>();

			for (int i = 0; i < folderIDs.Length; i++)
			{
				folderInfos[i] = new FolderInfo(folderIDs[i]);
				if (SecurityMethods.AccessCheckRow(folderIDs[i], Constants.SystemSections.FolderCard.Folders, AccessRights.READ, false))
					grantedFolders.Add(folderIDs[i]);
			}

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				if (grantedFolders.Count > 0)
				{
					CreateFolderIDsTable(grantedFolders);
					
					var folderInfosDictionary = folderInfos.ToDictionary(folderInfo => folderInfo.FolderId);
					CalcUnreadCount(folderInfosDictionary, includeArchived);
					CalcHasChildren(folderInfosDictionary, includeDeleted);
				}

				return folderInfos;
			}
		}

		private static void CreateFolderIDsTable(IEnumerable<Guid> grantedIds)
		{
			const string checkExistanceSql = "IF(OBJECT_ID('tempdb..#FoldersIDs') IS NOT NULL)\r\n           TRUNCATE TABLE #FoldersIDs\r\n          ELSE\r\n           CREATE TABLE #FoldersIDs ( [FolderID] uniqueidentifier NOT NULL PRIMARY KEY)";
			using (DatabaseCommand checkExistanceCommand = SessionRequest.Current.Connection.PrepareCommand(checkExistanceSql, CommandType.Text))
			{
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				{
					checkExistanceCommand.ExecuteNonQuery();
				}
			}

			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("FolderID", typeof(Guid));

			foreach (var id in grantedIds)
			{
				dataTable.Rows.Add(id);
			}

			SessionRequest.Current.Connection.WriteToServer(dataTable, "#FoldersIDs");
		}
		
		private static void CalcUnreadCount(Dictionary<Guid, FolderInfo> folderInfos, bool includeArchived)
		{
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_get_unread_count_group"))
			{
				cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				cmd.SetParameter("IncludeArchived", includeArchived);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				{
					DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					while (reader.Read())
					{
						Guid descriptorId = reader.GetGuid("SDID");
						Guid instanceID = reader.GetGuid("InstanceID");
						Guid folderId = reader.GetGuid("FolderID");

						FolderInfo folderInfo;
						if (folderInfos.TryGetValue(folderId, out folderInfo))
						{
							SecureObject parentObject = new SecureObject(SecureObjectEnum.CardObject, instanceID, Guid.Empty);
							parentObject.DescriptorId = descriptorId;

							if (SecurityMethods.AccessCheckObject(parentObject, Guid.Empty, AccessRights.READ, false))
								folderInfo.UnreadCount++;
						}
					}
				}
			}
		}

		private static void CalcHasChildren(Dictionary<Guid, FolderInfo> folderInfos, bool includeDeleted)
		{
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_has_children"))
			{
				cmd.SetParameter("ShowDeleted", includeDeleted);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
				{
					DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					while (reader.Read())
					{
						Guid folderId = reader.GetGuid("FolderID");
						Guid subFolderId = reader.GetGuid("SubFolderID");
						Guid subFolderSdId = reader.GetGuid("SubFolderSDID");

						FolderInfo folderInfo;
						if (folderInfos.TryGetValue(folderId, out folderInfo))
						{
							if (!folderInfo.HasChildren)
							{
								SecureObject subFolder = new SecureObject(SecureObjectEnum.DataRow, subFolderId, Constants.SystemSections.FolderCard.Folders);
								subFolder.DescriptorId = subFolderSdId;

								if (SecurityMethods.AccessCheckObject(subFolder, Guid.Empty, AccessRights.READ, false))
									folderInfo.HasChildren = true;
							}
						}
					}
				}
			}
		}

		// ==================================================================================================
		// Копирование каталогов
		// ==================================================================================================

		/// <summary>
		/// Копирует заданный каталог в указанный с возможностью задания имени для нового каталога.
		/// </summary>
		/// <param name="folderID">Идентификатор редактируемого каталога</param>
		/// <param name="newParentFolderID">Каталог - получатель</param>
		/// <param name="newFolderName">Имя нового каталога</param>
		/// <param name="includeChildFolders">Копировать вложенные каталоги</param>
		/// <returns>Идентификатор созданного каталога</returns>
		public static Guid CopyFolderEx(Guid folderID, Guid newParentFolderID, string newFolderName, bool includeChildFolders)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				// Определяем все копируемые папки и проверяем для них доступ на копирование
				List<KeyValuePair<Guid, Guid>> folders = new List<KeyValuePair<Guid, Guid>>();
				using (DatabaseCommand getSdIdCmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_get_child_sdids"))
				{
					getSdIdCmd.SetParameter("FolderID", folderID);
					getSdIdCmd.SetParameter("IncludeChildFolders", includeChildFolders);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						DataReader reader = getSdIdCmd.ExecuteReader(CommandBehavior.SingleResult);
						while (reader.Read())
						{
							folders.Add(new KeyValuePair<Guid, Guid>(reader.GetGuid("FolderID"), reader.GetGuid("SDID")));
						}
					}
				}

				// Проверяем права для каждой из папок
				foreach (KeyValuePair<Guid, Guid> folderInfo in folders)
				{
					SecureObject folder = new SecureObject(SecureObjectEnum.DataRow, folderInfo.Key, Constants.SystemSections.FolderCard.Folders);
					folder.DescriptorId = folderInfo.Value;

					SecurityMethods.AccessCheckObject(folder, Guid.Empty, (AccessRights.READ | AccessRights.COPY), true);
				}

				Guid retVal = Guid.Empty;
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_copy_ex"))
				{
					cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					cmd.SetParameter("FolderID", folderID);
					cmd.SetParameter("NewParentFolderID", newParentFolderID);
					cmd.SetParameter("NewFolderName", newFolderName);
					cmd.SetParameter("IncludeChildFolders", includeChildFolders);
					cmd.SetParameter("NewFolderID", DbType.Guid, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						cmd.ExecuteNonQuery();
					}

					retVal = cmd.GetGuidParameter("NewFolderID");
				}

				RowMethods.RowInfo newRow = new RowMethods.RowInfo(Constants.SystemSections.FolderCard.Folders, retVal);
				if (newRow.IsSecureObject)
				{
					SecurityDescriptor parentDescriptor = newRow.GetParentDescriptor();
					SecureObject newObject = new SecureObject(SecureObjectEnum.DataRow, newRow.RowID, newRow.SectionTypeID);
					SecurityMethods.CreateObjectSecurityDescriptor(newObject, parentDescriptor.RawSecurityDescriptor, true);
				}

				return retVal;
			}
		}

		// ==================================================================================================
		// Ссылки
		// ==================================================================================================

		/// <summary>
		/// Получает идентификатор связи, указывающей на затребованную карточку из Общих каталогов,
		/// с учетом прав доступа к связи.
		/// </summary>
		/// <param name="cardID">Идентификатор затребованной карточки</param>
		/// <param name="checkAccess">Нужно ли проверять доступ пользователя на чтение связи</param>
		public static Guid FindHardLink(Guid cardID, bool checkAccess)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				Guid result;
				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_find_hardlink"))
				{
					cmd.SetParameter("CardID", cardID);
					cmd.SetParameter("ShortcutID", DbType.Guid, ParameterDirection.Output);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						cmd.ExecuteNonQuery();
					}

					result = cmd.GetGuidParameter("ShortcutID");
				}

				if (checkAccess && result != Guid.Empty)
				{
					if (!SecurityMethods.AccessCheckCard(cardID, AccessRights.READ, false))
						result = Guid.Empty;
				}

				return result;
			}
		}

		/// <summary>
		/// Устанавливает ссылку на карточку в заданном каталоге для жесткой ссылки на каталог.
		/// </summary>
		/// <param name="cardID">Идентификационный номер карточки, на которую создается связь</param>
		/// <param name="shortcutID">Идентификационный номер карточки, на которой создается связь</param>
		public static void MakeHardLink(Guid cardID, Guid shortcutID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				SecurityMethods.AccessCheckCard(cardID, AccessRights.WRITE_DAC, true);

				SecurityMethods.AccessCheckRow(shortcutID, Constants.SystemSections.FolderCard.Shortcuts, AccessRights.WRITE, true);

				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_make_hardlink"))
				{
					cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
					cmd.SetParameter("CardID", cardID);
					cmd.SetParameter("ShortcutID", shortcutID);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						cmd.ExecuteNonQuery();
					}
				}

				if (LinkMethods.GetLinkCount(cardID, true, LinkType.Hard) == 1)
				{
					SecureObject shortcutObject = new SecureObject(SecureObjectEnum.DataRow, shortcutID, Constants.SystemSections.FolderCard.Shortcuts);
					Guid shortcutSecurityDescriptorID = SecurityMethods.GetParentObjectSecurityDescriptorId(shortcutObject);
					SecurityDescriptor shortcutDesc = SecurityMethods.GetSecurityDescriptor(shortcutSecurityDescriptorID);

					SecureObject cardObject = new SecureObject(SecureObjectEnum.CardObject, cardID, Guid.Empty);
					SecurityMethods.CreateObjectSecurityDescriptor(cardObject, shortcutDesc.RawSecurityDescriptor, CalleFen.Platform.Security.AccessControl.AccessControlPropagation.Unprotected);
				}
			}
		}

		// ==================================================================================================
		// Удаление
		// ==================================================================================================

		/// <summary>
		/// Удаляет карточку с проверкой прав доступа и c удалением жесткой ссылки.
		/// </summary>
		/// <param name="cardID">Идентификатор удаляемой карточки</param>
		/// <param name="permanent">Флаг окончательного удаления без возможности восстановления</param>
		public static void DeleteCard(Guid cardID, bool permanent)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				Guid shortcut = FindHardLink(cardID, false);

				if (LinkMethods.GetLinkCount(cardID, true, LinkType.Hard) > ((shortcut == Guid.Empty) ? 0 : 1))
					throw ExceptionHelper.CreateException(ErrorCodeEnum.CannotDeleteHardLinkedCard);

				if (permanent && shortcut != Guid.Empty)
					RowMethods.DeleteRow(Constants.SystemSections.FolderCard.Shortcuts, shortcut, true);
				else
					CardMethods.DeleteCard(cardID, permanent, false);
			}
		}

		/// <summary>
		/// Удаляет папку с проверкой прав доступа
		/// </summary>
		/// <param name="folderID">Идентификатор удаляемой папки</param>
		/// <param name="permanent">Флаг окончательного удаления без возможности восстановления</param>
		public static void Delete(Guid folderID, bool permanent)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				RowMethods.DeleteRow(Constants.SystemSections.FolderCard.Folders, folderID, permanent);

				// если папка удаляется чтобы положить в корзину, сразу указываем папке, 
				// что она из корзины, чтобы избежать отображения папки до ее удаления клиентом
				// вызов здесь, а не в RowMethods, что копирование папку в корзину не показывало счетчика
				if (!permanent)
				{
					using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_delete"))
					{
						cmd.SetParameter("UserID", SessionRequest.Current.Session.UserID);
						cmd.SetParameter("FolderID", folderID);

						using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
						{
							cmd.ExecuteNonQuery();
						}
					}
				}
			}
		}

		/// <summary>
		/// Помечает все карточки, закрепленные за папкой, как прочитанные/непрочитанные
		/// </summary>
		/// <param name="folderID">Идентификатор папки</param>
		/// <param name="read">Признак "Прочитано"</param>
		public static void MarkAll(Guid folderID, bool read)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				if (!SecurityMethods.AccessCheckRow(folderID, Constants.SystemSections.FolderCard.Folders, AccessRights.READ,
						false))
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidRow);

				using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_mark_all_read"))
				{
					cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
					cmd.SetParameter("FolderID", folderID);
					cmd.SetParameter("Read", read ? 1 : 0);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
		}

		// ==================================================================================================
		// Внутренние служебные методы
		// ==================================================================================================

		/// <summary>
		/// Возвращает все ссылки на заданную карточку
		/// </summary>
		/// <param name="cardID">Идентификатор карточки</param>
		/// <param name="linkType">Тип связи</param>
		private static List<KeyValuePair<Guid, Guid>> FetchShortcuts(Guid cardID, LinkType linkType)
		{
			List<KeyValuePair<Guid, Guid>> result = new List<KeyValuePair<Guid, Guid>>();
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareProcedure("dvsys_folder_find_shortcuts"))
			{
				cmd.SetParameter("CardID", cardID);
				cmd.SetParameter("Flags", (int)linkType);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
				{
					DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					while (reader.Read())
					{
						result.Add(new KeyValuePair<Guid, Guid>(reader.GetGuid("RowID"), reader.GetGuid("SDID")));
					}
				}
				cmd.CheckError();
			}
			return result;
		}

		/// <summary>
		/// Возвращает индентификатор типа обновляемых ссылок в зависимости от планируемых изменений.
		/// </summary>
		/// <param name="flags">Флаг</param>
		private static LinkType GetLinkType(CardSecurityFlagEnum flags)
		{
			LinkType retVal = LinkType.None;
			if ((flags & CardSecurityFlagEnum.UpdateWeakShortcuts) == CardSecurityFlagEnum.UpdateWeakShortcuts)
				retVal = retVal | LinkType.Weak;
			if ((flags & CardSecurityFlagEnum.UpdateHardShortcuts) == CardSecurityFlagEnum.UpdateHardShortcuts)
				retVal = retVal | LinkType.Hard;
			return retVal;
		}

		/// <summary>
		/// Возвращает список всех ссылок на заданную карточку
		/// </summary>
		/// <param name="cardID">Идентификатор карточки</param>
		public static string FindShortcuts(Guid cardID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderProcessing))
			{
				var result = new StringBuilder("<Root>");
				if (SecurityMethods.AccessCheckCard(cardID, AccessRights.READ, false))
				{
					List<KeyValuePair<Guid, Guid>> shortcuts = FetchShortcuts(cardID, LinkType.All);
					foreach (var shortcut in shortcuts)
					{
						result.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "<{0} ID=\"{1}\" />",
							"row", shortcut.Key.ToString("D").ToUpper(System.Globalization.CultureInfo.InvariantCulture));
					}
				}
				result.Append("</Root>");
				return result.ToString();
			}
		}
	}
}
