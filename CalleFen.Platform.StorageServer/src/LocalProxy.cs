using System;
using CalleFen.Platform.StorageServer.Interface;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.StorageServer.Helpers;
namespace CalleFen.Platform.StorageServer
{
	/// <summary>
	/// Обертка для Storage Server которая подменяет метод SessionLogin 
	/// </summary>
	internal sealed class LocalProxy : StorageServerWrapper
	{
		// Идентификатор сессии
		private Guid sessionId;
		// Параметры сессии
		private string sessionSettings;
		/// <summary>
		/// Инициализирует экземпляр <see cref="LocalProxy"/>.
		/// </summary>
		/// <param name="storageServer">Объект Storage Server, который оборачивается данным классом.</param>
		/// <param name="sessionSettings">Параметры сессии.</param>
		/// <param name="sessionId">Идентификатор сессии.</param>
		public LocalProxy(IStorageServer storageServer, string sessionSettings, Guid sessionId) : base(storageServer)
		{
			this.sessionSettings = sessionSettings;
			this.sessionId = sessionId;
		}
		/// <summary>
		/// Создание сессии на сервере.
		/// </summary>
		/// <param name="baseName">Поле не используется.</param>
		/// <param name="sessionSettings">Поле не используется.</param>
		/// <param name="sessionID">Идентификатор сессии.</param>
		/// <param name="userSettings">Параметры сессии.</param>
		public override void SessionLogin(string baseName, string sessionSettings, out Guid sessionID, out string userSettings)
		{
			// No login takes place. The session given to the constructor is returned, and the
			// database name and settings passed in are ignored.
			sessionID = sessionId;
			userSettings = this.sessionSettings;
		}
		/// <summary>
		/// Создание сессии на сервере.
		/// </summary>
		/// <param name="baseName">Поле не используется.</param>
		/// <param name="sessionSettings">Поле не используется.</param>
		/// <param name="flags">Дополнительные параметры логина. Поле не используется.</param>
		/// <param name="sessionID">Идентификатор сессии.</param>
		/// <param name="sessionLoginResponse">Параметры сессии.</param>
		public override void SessionLoginEx(string baseName, string sessionSettings, int flags, out Guid sessionID, out CursorInfo sessionLoginResponse)
		{
			// The stored settings are repackaged as a login response, so callers get the same
			// shape a real login would return.
			SessionSettings settings = SessionSettings.Deserialize(this.sessionSettings);
			SessionLoginResponse slr = new SessionLoginResponse();
			slr.Settings = settings.GetSettingsList();
			string userSettings = XmlHelper<SessionLoginResponse>.Serialize(slr);
			// Boolean attributes are written as 1 and 0; only whole attribute values are replaced,
			// so setting names and values that merely contain "true" or "false" stay as they are.
			userSettings = userSettings.Replace("=\"true\"", "=\"1\"").Replace("=\"false\"", "=\"0\"");
			sessionID = sessionId;
			// The whole response fits in one page with one row, and it is sent uncompressed.
			sessionLoginResponse = new CursorInfo
			{
				FirstPage = userSettings,
				PageCount = 1,
				RowCount = 1,
				UsingCompression = false
			};
		}

		/// <summary>
		/// Logout does nothing, so the borrowed session stays open after this proxy is done with
		/// it.
		/// </summary>
		public override void SessionLogout(Guid sessionID)
		{
		}
	}
}
