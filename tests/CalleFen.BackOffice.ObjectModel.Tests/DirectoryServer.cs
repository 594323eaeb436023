using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>
	/// The directory that the staff synchronizer reads (Active Directory in production): a slapd of its own
	/// (Debian's slapd package) on 127.0.0.1 and a free port, with the data of Data/Directory/staff.ldif
	/// and the Active Directory names of Data/Directory/ad.schema; stopped and deleted on Dispose.
	/// </summary>
	internal sealed class DirectoryServer : IDisposable
	{
		private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "slapd-" + Guid.NewGuid().ToString("N"))).FullName;
		private readonly int port;

		public DirectoryServer()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();

			string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Directory");
			string config = Path.Combine(folder, "slapd.conf");
			Directory.CreateDirectory(Path.Combine(folder, "db"));
			File.WriteAllText(config, String.Join("\n",
				"include /etc/ldap/schema/core.schema",
				"include /etc/ldap/schema/cosine.schema",
				"include " + Path.Combine(data, "ad.schema"),
				"pidfile " + Path.Combine(folder, "slapd.pid"),
				"modulepath /usr/lib/ldap",
				"moduleload back_mdb",
				"database mdb",
				"suffix \"dc=test,dc=local\"",
				"directory " + Path.Combine(folder, "db")) + "\n");
			Run("/usr/sbin/slapadd", "-f " + config + " -l " + Path.Combine(data, "staff.ldif"));
			Run("/usr/sbin/slapd", "-f " + config + " -h ldap://127.0.0.1:" + port + "/");

			for (int attempt = 0; ; attempt++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
						return;
				}
				catch (SocketException)
				{
					if (attempt == 50)
						throw;
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>The LDAP path of an entry of the directory.</summary>
		public string EntryPath(string distinguishedName)
		{
			return "LDAP://127.0.0.1:" + port + "/" + distinguishedName;
		}

		public void Dispose()
		{
			string pid = Path.Combine(folder, "slapd.pid");
			if (File.Exists(pid))
			{
				using (Process slapd = Process.GetProcessById(Int32.Parse(File.ReadAllText(pid).Trim())))
				{
					slapd.Kill();
					slapd.WaitForExit(5000);
				}
			}
			Directory.Delete(folder, true);
		}

		private static void Run(string program, string arguments)
		{
			using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardError = true }))
			{
				string errors = process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new InvalidOperationException(program + " failed: " + errors);
			}
		}
	}
}
