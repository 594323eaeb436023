// Stand-in for Microsoft SQL Server, the host behind SearchUtil (part 013) and the storage server (part
// 011). It is no database engine: a small TDS listener on 127.0.0.1 that accepts a SQL login, answers the
// read procedures (and the batches, by their whole text) that their jobs call from the files of its data
// folder (CardDatabase.cs, ProcedureFile.cs), answers anything else with an empty result, NULL output values and return code 0,
// and writes every login, batch and procedure call it receives, with its parameters, to its log.
//
//   mono SqlServerStandIn.exe <port> <data folder> [log file]
//
// Port 0 takes a free port; the first line written to the console names the port in use. The log
// file is SqlServerStandIn.log in the temporary folder unless one is given.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace CalleFen.Stubs.SqlServer
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: SqlServerStandIn.exe <port> <data folder> [log file]");
				return 1;
			}

			string dataFolder = Path.GetFullPath(args[1]);
			string logFile = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "SqlServerStandIn.log"));
			using (TdsServer server = new TdsServer(IPAddress.Loopback, Int32.Parse(args[0]), dataFolder, logFile))
			{
				server.Start();
				Console.WriteLine("Listening on 127.0.0.1:{0}, data {1}, log {2}", server.Port, dataFolder, logFile);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
