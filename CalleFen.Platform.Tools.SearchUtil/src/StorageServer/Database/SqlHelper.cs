/*
 * Builds and parses SQL Server connection strings made of "key=value;" pairs, and lists the SQL
 * Servers that the SQLOLEDB enumerator can see. GetMachineName passes its input through
 * GetServerName, which reads Data Source through GetNamedValue and replaces "(local)" with this
 * computer's name. It then passes the result to GetMachineFromServerName, which removes any
 * instance part after a backslash. The methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data.OleDb;

namespace CalleFen.Platform.StorageServer.Database
{
	internal static class SqlHelper
	{
		private const string ValuePattern = @"{0}\s*=\s*([\w\(\)]*);";
		private const string LocalServer = "(local)";
		private const string WindowsSecurity = "SSPI"; // SQL server syntax security key
		public const string ConnectionStringBase = "Initial Catalog";
		public const string ConnectionStringServer = "Data Source";
		public const string ConnectionStringAccount = "User ID";
		public const string ConnectionStringPassword = "Password";
		public const string ConnectionStringSecurity = "Integrated Security";

		#region SQL Connection string

		public static string GenerateConnectionString(string strServer, string strDatabase, bool windowsAuth,
			string strUserName, string strPassword)
		{
			if (!windowsAuth)
			{
				// Every pair, the last one included, ends in a semicolon, because GetNamedValue
				// reads each value only up to the next semicolon.
				return string.Format("{0}={1}; {2}={3}; {4}={5}; {6}={7};", ConnectionStringBase, strDatabase,
					ConnectionStringServer, strServer, ConnectionStringAccount, strUserName, ConnectionStringPassword,
					strPassword);
			}
			else
			{
				return string.Format("{0}={1}; {2}={3}; {4}={5};", ConnectionStringBase, strDatabase,
					ConnectionStringServer, strServer, ConnectionStringSecurity, WindowsSecurity);
			}
		}

		/// <summary>
		/// Get value of parameter 'name'
		/// </summary>
		/// <param name="source">Extra parameters string of type: param1=value1; param2=value2; param3=value3;</param>
		/// <param name="name">Parameter name to get value of</param>
		public static string GetNamedValue(string source, string name)
		{
			// The lazy group stops at the first semicolon after the key, and the key is matched
			// ignoring case. For example, "Data Source=srv\sql; Initial Catalog=db;" with name
			// "Data Source" gives "srv\sql". If nothing matches, the result is an empty string,
			// not null.
			return Regex.Match(source, string.Format(@"{0}\s*=\s*(.*?);", name), RegexOptions.IgnoreCase).Groups[1].Value;
		}

		/// <summary>
		/// Returns server name from connection string. Swaps actual server name instead of (local) expression
		/// </summary>
		/// <param name="connectionString">Connection string</param>
		public static string GetServerName(string connectionString)
		{
			string server = GetNamedValue(connectionString, ConnectionStringServer);

			// The comparison ignores case, so "(LOCAL)" is also replaced.
			if (string.Compare(server, LocalServer, true) == 0)
				return SystemInformation.ComputerName;

			return server;
		}

		public static string GetMachineName(string connectionString)
		{
			string serverName = GetServerName(connectionString);

			return GetMachineFromServerName(serverName);
		}

		public static string GetMachineFromServerName(string serverName)
		{
			// For example, "srv\sql" gives "srv", and a name with no backslash is returned whole.
			int pos = serverName.IndexOf('\\');
			if (pos != -1)
				return serverName.Substring(0, pos);

			return serverName;
		}
		#endregion

		#region SQL Server enumeration
		public static List<string> GetSqlServerList()
		{
			List<string> servers = new List<string>();
			// Any failure while enumerating is swallowed, and the servers read so far are
			// returned, which may be an empty list.
			try
			{
				using (OleDbDataReader Reader = OleDbEnumerator.GetEnumerator(Type.GetTypeFromProgID("SQLOLEDB Enumerator")))
				{
					while (Reader.Read())
					{
						// Column 0 holds the server name, and rows with an empty name are skipped.
						string server = Reader.GetString(0);

						if (!String.IsNullOrEmpty(server))
							servers.Add(server);
					}
				}
			}
			catch { }

			return servers;
		}

		#endregion

    }
}
