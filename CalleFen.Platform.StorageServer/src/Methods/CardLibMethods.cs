/*
 * Reads card library and installer metadata through stored procedures on the connection of the
 * current session request, so each method needs SessionRequest.Current to be set. GetLibrariesList
 * and GetInstallersList return the procedure's XML as a string. GetLibrariesInfo and
 * GetInstallersInfo read the rows into CardLibraryInfoType and InstallerInfoType arrays. Work is
 * timed with the CardProcessing counter around the whole call and CardSqlProcessing around
 * execution.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.StorageServer.Methods
{
	internal static class CardLibMethods
	{
		/// <summary>
		/// Passes the session locale, and passes AllInfo only when the session asks for full type
		/// info, so the procedure decides which columns it returns.
		/// </summary>
		public static string GetLibrariesList()
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lib_list"))
			{
				command.SetParameter("LocaleID", SessionRequest.Current.Session.LocaleID);

				if (SessionRequest.Current.Session.ReturnAllTypeInfo)
				{
					command.SetParameter("AllInfo", true);
				}

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					return command.ExecuteXml(false);
			}
		}

		/// <summary>
		/// Reads the same rows as GetLibrariesList into objects; returns an empty array when the
		/// procedure returns no rows.
		/// </summary>
		public static CardLibraryInfoType[] GetLibrariesInfo()
		{
			var librariesList = new List<CardLibraryInfoType>();

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lib_list"))
			{
				command.SetParameter("LocaleID", SessionRequest.Current.Session.LocaleID);

				if (SessionRequest.Current.Session.ReturnAllTypeInfo)
				{
					command.SetParameter("AllInfo", true);
				}

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
				{
					DataReader reader = command.ExecuteReader();
					while (reader.Read())
					{
						var library = new CardLibraryInfoType();

						library.ID = reader.GetGuid("ID");
						library.Alias = reader.GetString("Alias");
						library.Name = reader.GetString("Name");
						library.ControlInfo = reader.GetString("ControlInfo");
						// A Version of 0, including the fallback passed to GetInt32, and empty
						// product or patch GUIDs leave their Specified flags false, so these
						// values count as not set.
						int version = reader.GetInt32("Version", 0);
						if (version != 0)
						{
							library.VersionSpecified = true;
							library.Version = version;
						}
						library.MsiPackageName = reader.GetString("MsiPackageName");
						var productCode = reader.GetGuid("MsiProductCode");
						if (productCode != Guid.Empty)
						{
							library.MsiProductCodeSpecified = true;
							library.MsiProductCode = productCode;
						}
						library.MsiPatchName = reader.GetString("MsiPatchName");
						var patchCode = reader.GetGuid("MsiPatchCode");
						if (patchCode != Guid.Empty)
						{
							library.MsiPatchCodeSpecified = true;
							library.MsiPatchCode = patchCode;
						}
						library.MsiTransformName = reader.GetString("MsiTransformName");
						// Definition and Icon are read only when AllInfo was sent, matching the
						// columns asked of the procedure.
						if (SessionRequest.Current.Session.ReturnAllTypeInfo)
						{
							library.Definition = reader.GetString("Definition");
							library.Icon = reader.GetString("Icon");
						}

						librariesList.Add(library);
					}
				}
			}

			return librariesList.ToArray();
		}

		/// <summary>
		/// Returns the first column of the single row that dvsys_lib_get_info gives for the library
		/// and info type; when no row comes back it throws InvalidObject through ExceptionHelper.
		/// </summary>
		public static string GetLibraryInfo(Guid cardLibID, CardTypeInfoEnum infoType)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing);

				using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lib_get_info"))
				{
					command.SetParameter("LibraryID", cardLibID);
					command.SetParameter("InfoType", (int)infoType);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						DataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
						if (!reader.Read())
						{
							throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidObject);
						}

						string retValue = reader.GetString(0);

						return retValue;
					}
				}
			}
		}

		/// <summary>
		/// Returns the installer XML for one library from dvsys_lib_get_info_install.
		/// </summary>
		public static string GetInstallersList(Guid cardLibID)
		{
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			{
				SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing);

				using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lib_get_info_install"))
				{
					command.SetParameter("LibraryID", cardLibID);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
						return command.ExecuteXml(false);
				}
			}
		}

		/// <summary>
		/// Reads every installer row from dvsys_lib_get_info_install_group; unlike
		/// GetInstallersList it takes no library filter, and each row keeps its own LibraryID.
		/// </summary>
		public static InstallerInfoType[] GetInstallersInfo()
		{
			var installersList = new List<InstallerInfoType>();
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardProcessing))
			using (var command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_lib_get_info_install_group"))
			{
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
				{
					DataReader reader = command.ExecuteReader();
					while (reader.Read())
					{
						var installer = new InstallerInfoType();

						installer.ID = reader.GetGuid("ID");
						installer.LibraryID = reader.GetGuid("LibraryID");
						installer.MsiPackageName = reader.GetString("MsiPackageName");
						var productCode = reader.GetGuid("MsiProductCode");
						if (productCode != Guid.Empty)
						{
							installer.MsiProductCodeSpecified = true;
							installer.MsiProductCode = productCode;
						}
						installer.MsiPatchName = reader.GetString("MsiPatchName");
						var patchCode = reader.GetGuid("MsiPatchCode");
						if (patchCode != Guid.Empty)
						{
							installer.MsiPatchCodeSpecified = true;
							installer.MsiPatchCode = patchCode;
						}
						installer.MsiTransformName = reader.GetString("MsiTransformName");
						// A false AllUsers, a zero Flags or an empty AccessID leaves the matching
						// Specified flag false, the same rule for unset values as for libraries.
						bool allUsers = reader.GetBoolean("AllUsers");
						if (allUsers)
						{
							installer.AllUsersSpecified = true;
							installer.AllUsers = allUsers;
						}
						int flags = reader.GetInt32("Flags");
						if (flags != 0)
						{
							installer.FlagsSpecified = true;
							installer.Flags = flags;
						}
						var accessId = reader.GetGuid("AccessID");
						if (accessId != Guid.Empty)
						{
							installer.AccessIDSpecified = true;
							installer.AccessID = accessId;
						}

						installersList.Add(installer);
					}
				}
			}

			return installersList.ToArray();
		}
	}
}
