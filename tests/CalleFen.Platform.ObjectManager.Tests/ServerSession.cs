using System;
using System.Security.Principal;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Tests;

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
		/// <summary>The session's user: the SID that the test database's descriptors grant.</summary>
		public static readonly SecurityIdentifier UserSid = ServerFixture.UserSid;

		/// <summary>The session settings a licensed login gives back (the settings the server keeps).</summary>
		public const string Settings =
			"<Settings><Setting Name='AccountName' Value='TEST\\clerk' Type='string' ReadOnly='1' />" +
			"<Setting Name='LocaleID' Value='1033' Type='int' ReadOnly='0' />" +
			"<Setting Name='FileBlockSize' Value='128' Type='int' ReadOnly='0' /></Settings>";

		private readonly ServerFixture fixture;
		public readonly UserSession Session;

		public ServerSession()
			: this("ClientDB")
		{
		}

		public ServerSession(string baseName)
		{
			fixture = new ServerFixture(baseName);

			DatabaseParameters database = fixture.OpenDatabase();
			SessionParameters session = fixture.CreateSession(database, UserRoles.User);
			Application.AppState["Database_" + BaseName] = database;
			Application.AppState[session.SessionID.ToString()] = session;

			SessionManager manager = SessionManager.CreateInstance();
			manager.Connect("ConnectAddress=127.0.0.1;BaseName=" + BaseName, Application);
			Session = manager.CreateSession(session.SessionID, Settings);
		}

		/// <summary>The database of the stand-in's data folder (ClientDB, or the system cards' SystemDB).</summary>
		public string BaseName
		{
			get { return fixture.BaseName; }
		}

		public string ConnectionString
		{
			get { return fixture.ConnectionString; }
		}

		public InProcessApplication Application
		{
			get { return fixture.Application; }
		}

		public void Dispose()
		{
			fixture.Dispose();
		}

		/// <summary>The host as a program builds it from its configuration file (<see cref="ServerFixture.HostFromConfiguration"/>).</summary>
		public InProcessApplication HostFromConfiguration(string databaseValue)
		{
			return fixture.HostFromConfiguration(databaseValue);
		}

		/// <summary>The calls the stand-in has logged so far; a batch may take several lines.</summary>
		public string[] Log()
		{
			return fixture.Log();
		}

		/// <summary>The logged calls of a procedure.</summary>
		public string[] Calls(string procedure)
		{
			return fixture.Calls(procedure);
		}
	}
}
