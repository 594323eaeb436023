using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

using CalleFen.Platform.StorageServer;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// Opens sessions of the storage server. The server runs in the client's own process: its host
	/// (<see cref="InProcessApplication"/>) takes the server settings and the databases from the
	/// client's configuration file, and the connection string names the database (BaseName) and
	/// the session settings (Compression, MinCompressSize, FileBlockSize, LocaleID).
	/// </summary>
	public sealed partial class SessionManager
	{
		private static readonly XmlSerializer SettingsSerializer = new XmlSerializer(typeof(Settings));

		private IStorageServer server;
		private Dictionary<string, string> connection;

		public static SessionManager CreateInstance()
		{
			return new SessionManager();
		}

		/// <summary>
		/// Reads the connection string ("Key=Value;..." as the WinForms ConnectionString writes it) and
		/// creates the server over the host of the client's configuration file.
		/// </summary>
		public void Connect(string connectionString)
		{
			Connect(connectionString, InProcessApplication.FromConfiguration());
		}

		internal void Connect(string connectionString, InProcessApplication application)
		{
			if (connectionString == null)
				throw new ArgumentNullException("connectionString");
			if (application == null)
				throw new ArgumentNullException("application");

			// A value in double quotes, as ConnectionString writes one holding ';', is read back whole.
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string key in builder.Keys)
				values[key] = (string)builder[key];

			connection = values;
			server = application.CreateStorageServer();
		}

		/// <summary>
		/// Logs in to the database of the connection string and returns the session.
		/// </summary>
		public UserSession CreateSession()
		{
			RequireConnection();
			return Login(server);
		}

		/// <summary>
		/// The session of a caller that holds one of this server already: the login goes through a
		/// proxy that answers with that session and its settings, and the session's logout leaves it
		/// open.
		/// </summary>
		public UserSession CreateSession(Guid sessionId, string sessionSettings)
		{
			RequireConnection();
			return Login(InProcessApplication.CreateSessionProxy(server, sessionSettings, sessionId));
		}

		private UserSession Login(IStorageServer target)
		{
			Guid sessionId;
			string userSettings;
			target.SessionLogin(GetValue("BaseName"), GetLoginSettings(), out sessionId, out userSettings);

			SessionPropertyCollection properties = SessionPropertyCollection.FromSettings(userSettings);
			properties.Set("ConnectAddress", GetValue("ConnectAddress") ?? String.Empty);
			properties.Set("BaseName", GetValue("BaseName") ?? String.Empty);
			return new Helpers.UserSessionImpl(target, sessionId, properties);
		}

		/// <summary>The session settings of the login, as the server's &lt;Settings&gt; document.</summary>
		private string GetLoginSettings()
		{
			List<SettingType> settings = new List<SettingType>();
			settings.Add(new SettingType { Name = "ComputerName", Value = Environment.MachineName, Type = "string" });
			settings.Add(new SettingType { Name = "LocaleID", Value = GetValue("LocaleID") ?? CultureInfo.CurrentUICulture.LCID.ToString(CultureInfo.InvariantCulture), Type = "int" });
			AddSetting(settings, "Compression", "Boolean");
			AddSetting(settings, "MinCompressSize", "int");
			AddSetting(settings, "FileBlockSize", "int");

			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				SettingsSerializer.Serialize(writer, new Settings { Setting = settings.ToArray() });
				return writer.ToString();
			}
		}

		private void AddSetting(List<SettingType> settings, string name, string type)
		{
			string value = GetValue(name);
			if (String.IsNullOrEmpty(value))
				return;
			if (type == "Boolean")
				value = Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "1" : "0";
			settings.Add(new SettingType { Name = name, Value = value, Type = type });
		}

		private string GetValue(string key)
		{
			string value;
			return connection.TryGetValue(key, out value) ? value : null;
		}

		private void RequireConnection()
		{
			if (server == null)
				throw new ObjectManagerException(ObjectManagerException.NotConnected, "The session manager is not connected.");
		}
	}
}
