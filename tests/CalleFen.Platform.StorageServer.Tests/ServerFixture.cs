using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Text.RegularExpressions;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Stubs.SqlServer;

namespace CalleFen.Platform.StorageServer.Tests
{
	/// <summary>
	/// The SQL Server stand-in on a free port with a test database of Data (StorageDB unless one is named),
	/// the storage server's host for it, and the server's state for it as the code makes it behind the
	/// licence check: the database parameters (which take the licence's personal-licence count, 0 here)
	/// and a temporary session, the one a null SessionSettings gives. The client's tests link this file.
	/// </summary>
	internal sealed class ServerFixture : IDisposable
	{
		public readonly string BaseName;

		/// <summary>
		/// The test classes run one after the other: the first encryption of a connection string makes
		/// the machine's DPAPI key, which Mono keeps in a file.
		/// </summary>
		public const string Collection = "Storage server";

		/// <summary>The session's user: the SID that the test database's descriptors grant.</summary>
		public static readonly SecurityIdentifier UserSid = new SecurityIdentifier("S-1-5-21-100-200-300-1001");

		private readonly TdsServer server;
		public readonly string LogFile = Path.GetTempFileName();
		public readonly string ConnectionString;
		public readonly InProcessApplication Application;

		public ServerFixture()
			: this("StorageDB")
		{
		}

		public ServerFixture(string baseName)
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
		}

		public void Dispose()
		{
			server.Dispose();
			File.Delete(LogFile);
		}

		/// <summary>
		/// The host as a program builds it from its configuration file: the section group
		/// CalleFen.StorageServer naming this database, with the value given for its connection string.
		/// </summary>
		public InProcessApplication HostFromConfiguration(string databaseValue)
		{
			string config = Path.GetTempFileName();
			try
			{
				File.WriteAllText(config,
					"<?xml version='1.0' encoding='utf-8'?><configuration><configSections>" +
					"<sectionGroup name='CalleFen.StorageServer'>" +
					"<section name='appSettings' type='System.Configuration.NameValueSectionHandler' />" +
					"<section name='databases' type='System.Configuration.NameValueSectionHandler' />" +
					"</sectionGroup></configSections><CalleFen.StorageServer>" +
					"<appSettings><add key='DefaultBaseName' value='" + BaseName + "' /></appSettings>" +
					"<databases><add key='" + BaseName + "' value='" + databaseValue + "' /></databases>" +
					"</CalleFen.StorageServer></configuration>");
				return InProcessApplication.FromConfiguration(ConfigurationManager.OpenMappedExeConfiguration(
					new ExeConfigurationFileMap { ExeConfigFilename = config }, ConfigurationUserLevel.None));
			}
			finally
			{
				File.Delete(config);
			}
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
		/// The database parameters as ApplicationHelper makes them, with no personal licences (the count
		/// the licence would give): they load the database's settings, server version, card types and
		/// security schema from the stand-in.
		/// </summary>
		public DatabaseParameters OpenDatabase()
		{
			return (DatabaseParameters)Activator.CreateInstance(typeof(DatabaseParameters), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { Application, BaseName, ConnectionString, true, 10000, 0 }, null);
		}

		/// <summary>The temporary session of <see cref="CreateSession"/>, with its request started.</summary>
		public SessionRequest StartSession(DatabaseParameters database, UserRoles roles)
		{
			return (SessionRequest)typeof(SessionParameters).GetMethod("StartRequest", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(CreateSession(database, roles), null);
		}

		/// <summary>
		/// The temporary session that SessionParameters' constructor makes for null settings. Its user's
		/// security context is made from the user's SID: the constructor would make it from the Windows
		/// token of the caller, which Mono's WindowsIdentity does not have, and would take the roles from
		/// the names of the user's groups, which Mono cannot map; the test gives the roles. Everything else
		/// is the constructor's own code (SetDefaultSettings).
		/// </summary>
		public SessionParameters CreateSession(DatabaseParameters database, UserRoles roles)
		{
			SecurityContext context = database.SecurityManager.CreateSecurityContext(UserSid);
			UserInfo user = (UserInfo)Activator.CreateInstance(typeof(UserInfo), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { new WindowsPrincipal(WindowsIdentity.GetCurrent()), context }, null);
			Set(user, "userRoles", roles);

			SessionParameters session = (SessionParameters)FormatterServices.GetUninitializedObject(typeof(SessionParameters));
			Set(session, "application", (IApplication)Application);
			Set(session, "baseParams", database);
			Set(session, "m_sessionID", Guid.NewGuid());
			Set(session, "m_temporary", true);
			Set(session, "m_user", user);
			typeof(SessionParameters).GetMethod("SetDefaultSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(session, null);
			return session;
		}

		private static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}
	}
}
