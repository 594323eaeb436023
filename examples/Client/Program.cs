// The shortest caller of the ObjectManager client (part 014): it opens a session of the storage server
// (part 011, which the client hosts in this process with the databases of this program's configuration
// file) on the database named on the command line (none: the configuration's DefaultBaseName) and lists the
// card types of that database. Without a licence the server refuses the session; the program prints that
// refusal and ends with exit code 1.
//
//   CalleFen.Examples.Client.exe [database]
using System;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Examples.Client
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			UserSession session;
			try
			{
				SessionManager manager = SessionManager.CreateInstance();
				manager.Connect("ConnectAddress=127.0.0.1;BaseName=" + (args.Length > 0 ? args[0] : String.Empty));
				session = manager.CreateSession();
			}
			catch (StorageServerException ex)
			{
				Console.Error.WriteLine("The connection failed: {0} (error {1})", ex.Message, ex.ErrorCode);
				return 1;
			}
			using (session)
			{
				foreach (CardType type in session.CardManager.CardTypes)
					Console.WriteLine("{0:B} {1} ({2})", type.Id, type.Alias, type.Name);
			}
			return 0;
		}
	}
}
