using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Stubs.SqlServer;

namespace CalleFen.Platform.ObjectManager.Tests
{
	/// <summary>
	/// The database SystemDB of the SQL Server stand-in (Data/SystemDB: the system cards' definitions and
	/// data) behind the in-process storage server, and a session of it as the code makes one behind the
	/// licence check: the database parameters without personal licences, the temporary session of a null
	/// SessionSettings for the test user (role User), and the client's session over it.
	/// </summary>
	internal sealed class SystemDatabase : IDisposable
	{
		private const string BaseName = "SystemDB";

		private readonly TdsServer server;
		private readonly string logFile = Path.GetTempFileName();

		public SystemDatabase()
		{
			server = new TdsServer(IPAddress.Loopback, 0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), logFile);
			server.Start();
			string connection = new SqlConnectionStringBuilder
			{
				DataSource = "127.0.0.1," + server.Port,
				InitialCatalog = BaseName,
				UserID = "sa",
				Password = "secret",
				Encrypt = false,
			}.ToString();
			NameValueCollection databases = new NameValueCollection { { BaseName, connection } };
			NameValueCollection settings = new NameValueCollection { { "DefaultBaseName", BaseName }, { "StorePageInDatabase", "true" } };
			InProcessApplication application = new InProcessApplication(settings, databases, null);

			DatabaseParameters database = Create<DatabaseParameters>(application, BaseName, connection, true, 10000, 0);
			UserInfo user = Create<UserInfo>(new WindowsPrincipal(WindowsIdentity.GetCurrent()),
				database.SecurityManager.CreateSecurityContext(new SecurityIdentifier("S-1-5-21-100-200-300-1001")));
			Set(user, "userRoles", UserRoles.User);
			SessionParameters session = (SessionParameters)FormatterServices.GetUninitializedObject(typeof(SessionParameters));
			Set(session, "application", (IApplication)application);
			Set(session, "baseParams", database);
			Set(session, "m_sessionID", Guid.NewGuid());
			Set(session, "m_temporary", true);
			Set(session, "m_user", user);
			typeof(SessionParameters).GetMethod("SetDefaultSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, null);
			application.AppState["Database_" + BaseName] = database;
			application.AppState[session.SessionID.ToString()] = session;

			SessionManager manager = SessionManager.CreateInstance();
			manager.Connect("ConnectAddress=127.0.0.1;BaseName=" + BaseName, application);
			Session = manager.CreateSession(session.SessionID, "<Settings><Setting Name='AccountName' Value='TEST\\clerk' Type='string' ReadOnly='1' /></Settings>");
		}

		public UserSession Session { get; private set; }

		public void Dispose()
		{
			server.Dispose();
			File.Delete(logFile);
		}

		/// <summary>The logged calls of a procedure (one line each, with its parameters).</summary>
		public string[] Calls(string procedure)
		{
			return File.ReadAllLines(logFile).Where(l => l.Contains(" RPC " + procedure + " ") || l.EndsWith(" RPC " + procedure)).ToArray();
		}

		private static T Create<T>(params object[] arguments)
		{
			return (T)Activator.CreateInstance(typeof(T), BindingFlags.NonPublic | BindingFlags.Instance, null, arguments, null);
		}

		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}
	}
}
