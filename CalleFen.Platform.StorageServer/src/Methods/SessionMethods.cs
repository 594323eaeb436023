using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.StorageServer.Methods
{
	/// <summary>
	/// Методы работы с сессиями.
	/// </summary>
	internal static class SessionMethods
	{
		/// <summary>
		/// Ответ расширенного входа: настройки сессии и, по флагам, библиотеки, типы карточек, установщики и
		/// справочники, одной страницей курсора.
		/// </summary>
		public static CursorInfo SessionLoginEx(SessionLoginFlags flags)
		{
			SessionParameters session = SessionRequest.Current.Session;
			SessionLoginResponse response = new SessionLoginResponse();
			response.Settings = session.GetSettings().GetSettingsList();
			if ((flags & SessionLoginFlags.CardLibraries) != 0)
				response.CardLibraries = CardLibMethods.GetLibrariesInfo();
			if ((flags & SessionLoginFlags.CardTypes) != 0)
				response.CardTypes = CardTypeMethods.GetCardTypesInfo();
			if ((flags & SessionLoginFlags.Installers) != 0)
				response.Installers = CardLibMethods.GetInstallersInfo();
			if ((flags & SessionLoginFlags.Dictionaries) != 0)
				response.Dictionaries = CardTypeMethods.GetDictionariesInfo();

			// Boolean attributes are written as 1 and 0, as in the settings of SessionLogin.
			string data = XmlHelper<SessionLoginResponse>.Serialize(response)
				.Replace("=\"true\"", "=\"1\"").Replace("=\"false\"", "=\"0\"");

			bool usingCompression;
			data = CompressHelper.Compress(data, session.MinCompressSize, session.UseCompression, out usingCompression);
			return new CursorInfo
			{
				FirstPage = data,
				PageCount = 1,
				RowCount = 1,
				UsingCompression = usingCompression
			};
		}

		/// <summary>
		/// Удаляет сессии, не обращавшиеся к серверу дольше времени жизни сессии, и сессии, чьи записи
		/// пользователей больше не существуют.
		/// </summary>
		public static void PruneSessions()
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_session_clear_old"))
			{
				command.SetParameter("SessionTTL", SessionRequest.Current.Base.SessionTTL);
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Список активных сессий (sessions.xsd).
		/// </summary>
		public static string GetSessions()
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_session_list"))
			{
				return command.ExecuteXml(false);
			}
		}

		/// <summary>
		/// Сведения о сессии: элемент Session с атрибутами ID, AccountName, ComputerName, ComputerAddress,
		/// LocaleID, ClientVersion и LoginTime; без атрибутов, если сессия не найдена.
		/// </summary>
		public static string GetSessionInfo(Guid sessionID)
		{
			using (StringWriter text = new StringWriter(CultureInfo.InvariantCulture))
			{
				using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
				{
					writer.WriteStartElement("Session");
					using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_session_get_info"))
					{
						command.SetParameter("SessionID", sessionID);
						DataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
						if (reader.Read())
						{
							writer.WriteAttributeString("ID", sessionID.ToString("B").ToUpper());
							writer.WriteAttributeString("AccountName", reader.GetString("AccountName"));
							writer.WriteAttributeString("ComputerName", reader.GetString("ComputerName"));
							writer.WriteAttributeString("ComputerAddress", reader.GetString("ComputerAddress"));
							writer.WriteAttributeString("LocaleID", reader.GetInt32("LocaleID").ToString(CultureInfo.InvariantCulture));
							writer.WriteAttributeString("ClientVersion", reader.GetInt32("ClientVersion").ToString(CultureInfo.InvariantCulture));
							DateTime loginTime = reader.GetDateTime("LoginTime", DateTime.MinValue);
							if (loginTime != DateTime.MinValue)
								writer.WriteAttributeString("LoginTime", XmlConvert.ToString(loginTime, XmlDateTimeSerializationMode.Unspecified));
						}
					}
					writer.WriteEndElement();
				}
				return text.ToString();
			}
		}
	}
}
