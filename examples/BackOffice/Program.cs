// The shortest caller of part 006's object model: it opens a session of the storage server through the
// ObjectManager client (the server runs in this process with the databases of this program's configuration
// file), takes the object context that ContextFactory.CreateContext builds over it and reads the document
// whose id the command line gives, printing its name and author. Without a licence the server refuses the
// session; the program prints that refusal and ends with exit code 1.
//
//   CalleFen.Examples.BackOffice.exe <document id>
using System;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Examples.BackOffice
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.Error.WriteLine("Usage: CalleFen.Examples.BackOffice.exe <document id>");
				return 2;
			}
			Guid documentId = new Guid(args[0]);
			UserSession session;
			try
			{
				SessionManager manager = SessionManager.CreateInstance();
				manager.Connect("ConnectAddress=127.0.0.1"); // the database: the configuration's DefaultBaseName
				session = manager.CreateSession();
			}
			catch (StorageServerException ex)
			{
				Console.Error.WriteLine("The connection failed: {0} (error {1})", ex.Message, ex.ErrorCode);
				return 1;
			}
			using (session)
			using (ObjectContext context = ContextFactory.CreateContext(session))
			{
				Document document = context.GetObject<Document>(documentId);
				Console.WriteLine("{0:B}: {1}, author {2}", documentId, document.MainInfo.Name, document.MainInfo.Author?.DisplayName);
			}
			return 0;
		}
	}
}
