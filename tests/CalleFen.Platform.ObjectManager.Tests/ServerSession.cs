using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Text.RegularExpressions;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Stubs.SqlServer;

namespace CalleFen.Platform.ObjectManager.Tests
{
	/// <summary>
	/// The SQL Server stand-in on a free port with a database of Data (ClientDB unless one is named), the storage
	/// server's host for it, and a session of that host as the code makes it behind the licence check:
	/// the database parameters (with the licence's personal-licence count, 0 here) and the temporary
	/// session a null SessionSettings gives, kept in the host's state under its id as a login keeps it.
	/// The client then takes that session as a caller that holds one (<see cref="SessionManager.CreateSession(Guid, string)"/>).
	/// </summary>
	internal sealed class ServerSession : IDisposable
	{
		/// <summary>The database of the stand-in's data folder (ClientDB, or the system cards' SystemDB).</summary>
		public readonly string BaseName;

		/// <summary>The session's user: the SID that the test database's descriptors grant.</summary>
		public static readonly SecurityIdentifier UserSid = new SecurityIdentifier("S-1-5-21-100-200-300-1001");

		/// <summary>The session settings a licensed login gives back (the settings the server keeps).</summary>
		public const string Settings =
			"<Settings><Setting Name='AccountName' Value='TEST\\clerk' Type='string' ReadOnly='1' />" +
			"<Setting Name='LocaleID' Value='1033' Type='int' ReadOnly='0' />" +
			"<Setting Name='FileBlockSize' Value='128' Type='int' ReadOnly='0' /></Settings>";

		private readonly TdsServer server;
		public readonly string LogFile = Path.GetTempFileName();
		public readonly string ConnectionString;
		public readonly InProcessApplication Application;
		public readonly UserSession Session;

		public ServerSession()
			: this("ClientDB")
		{
		}

		public ServerSession(string baseName)
		{
			BaseName = baseName;
			server = new TdsServer(IPAddress.Loopback, 0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), LogFile);
			server.Start();
			ConnectionString = new SqlConnectionStringBuilder
			{
				DataSource = "127.0.0.1," + server.Port,
				InitialCatalog = BaseName,
				UserID = "sa",
				Password = "secret",
				Encrypt = false,
			}.ToString();

			NameValueCollection databases = new NameValueCollection();
			databases[BaseName] = ConnectionString;
			NameValueCollection settings = new NameValueCollection();
			settings["DefaultBaseName"] = BaseName;
			settings["StorePageInDatabase"] = "true";
			Application = new InProcessApplication(settings, databases, null);

			Guid sessionId = StartSession();
			SessionManager manager = SessionManager.CreateInstance();
			manager.Connect("ConnectAddress=127.0.0.1;BaseName=" + BaseName, Application);
			Session = manager.CreateSession(sessionId, Settings);
		}

		public void Dispose()
		{
			server.Dispose();
			File.Delete(LogFile);
		}

		/// <summary>The calls the stand-in has logged so far; a batch may take several lines.</summary>
		public string[] Log()
		{
			List<string> entries = new List<string>();
			foreach (string line in File.ReadAllLines(LogFile))
			{
				if (Regex.IsMatch(line, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} ") || entries.Count == 0)
					entries.Add(line);
				else
					entries[entries.Count - 1] += "\n" + line;
			}
			return entries.ToArray();
		}

		/// <summary>The logged calls of a procedure.</summary>
		public string[] Calls(string procedure)
		{
			return Log().Where(l => l.Contains(" RPC " + procedure + " ") || l.EndsWith(" RPC " + procedure)).ToArray();
		}

		/// <summary>
		/// The database parameters as ApplicationHelper makes them, with no personal licences, and the
		/// temporary session of a null SessionSettings: its user's security context is made from the
		/// user's SID (the constructor would take the caller's Windows token, which Mono's
		/// WindowsIdentity does not have, and the roles from the user's groups, which Mono cannot map;
		/// the test gives the role User). Both go into the host's state as ApplicationHelper puts them.
		/// </summary>
		private Guid StartSession()
		{
			DatabaseParameters database = (DatabaseParameters)Activator.CreateInstance(typeof(DatabaseParameters), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { Application, BaseName, ConnectionString, true, 10000, 0 }, null);
			SecurityContext context = database.SecurityManager.CreateSecurityContext(UserSid);
			UserInfo user = (UserInfo)Activator.CreateInstance(typeof(UserInfo), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { new WindowsPrincipal(WindowsIdentity.GetCurrent()), context }, null);
			Set(user, "userRoles", UserRoles.User);

			SessionParameters session = (SessionParameters)FormatterServices.GetUninitializedObject(typeof(SessionParameters));
			Set(session, "application", (IApplication)Application);
			Set(session, "baseParams", database);
			Set(session, "m_sessionID", Guid.NewGuid());
			Set(session, "m_temporary", true);
			Set(session, "m_user", user);
			typeof(SessionParameters).GetMethod("SetDefaultSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, null);

			Application.AppState["Database_" + BaseName] = database;
			Application.AppState[session.SessionID.ToString()] = session;
			return session.SessionID;
		}

		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}
	}
}
