using System;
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
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Stubs.SqlServer;

// Mono's WinForms drives every window through one display connection: the test classes show their
// forms one after the other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The SQL Server stand-in on a free port with the database WinFormsDB (Data/WinFormsDB), the
	/// storage server's in-process host for it, and a client session of that host as the code makes it
	/// right behind the licence check (as the ObjectManager's own tests do): the database parameters
	/// (with the licence's personal-licence count, 0 here) and the temporary session a null
	/// SessionSettings gives, kept in the host's state as a login keeps them; the client takes that
	/// session as a caller that holds one.
	/// </summary>
	internal sealed class ServerSession : IDisposable
	{
		public const string BaseName = "WinFormsDB";

		/// <summary>The session's user: the SID that the test database's descriptors grant.</summary>
		public static readonly SecurityIdentifier UserSid = new SecurityIdentifier("S-1-5-21-100-200-300-1001");

		private const string Settings = "<Settings><Setting Name='AccountName' Value='TEST\\clerk' Type='string' ReadOnly='1' />" +
			"<Setting Name='LocaleID' Value='1033' Type='int' ReadOnly='0' /></Settings>";

		private readonly TdsServer server;
		public readonly string LogFile = Path.GetTempFileName();
		public readonly string ConnectionString;
		public readonly InProcessApplication Application;
		public readonly UserSession Session;

		public ServerSession()
		{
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
			Application = new InProcessApplication(settings, databases, null);

			Guid sessionId = StartSession();
			SessionManager manager = SessionManager.CreateInstance();
			// The client's connection over a given host is internal to the ObjectManager.
			typeof(SessionManager).GetMethod("Connect", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(manager, new object[] { "ConnectAddress=127.0.0.1;BaseName=" + BaseName, Application });
			Session = manager.CreateSession(sessionId, Settings);
		}

		public void Dispose()
		{
			server.Dispose();
			File.Delete(LogFile);
		}

		/// <summary>The logged calls of a procedure, each with its parameters (a batch's text may take several lines).</summary>
		public string[] Calls(string procedure)
		{
			return Regex.Split(File.ReadAllText(LogFile), @"\r?\n(?=\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} )")
				.Where(entry => entry.Contains(" RPC " + procedure + " ")).Select(entry => entry.TrimEnd()).ToArray();
		}

		/// <summary>
		/// The database parameters and the temporary session of a null SessionSettings, put into the
		/// host's state as ApplicationHelper puts them. The user's security context is made from the
		/// user's SID (Mono's WindowsIdentity has no token to make it from) and the role User is given
		/// (Mono cannot map group names to roles).
		/// </summary>
		private Guid StartSession()
		{
			DatabaseParameters database = (DatabaseParameters)Activator.CreateInstance(typeof(DatabaseParameters), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { Application, BaseName, ConnectionString, true, 10000, 0 }, null);
			UserInfo user = (UserInfo)Activator.CreateInstance(typeof(UserInfo), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { new WindowsPrincipal(WindowsIdentity.GetCurrent()), database.SecurityManager.CreateSecurityContext(UserSid) }, null);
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
