// The shortest caller of part 009's system cards: it opens a session of the storage server through the
// ObjectManager client (the server runs in this process with the databases of this program's configuration
// file) on the database named on the command line (none: the configuration's DefaultBaseName), builds the
// object context that part 009's callers build (the session as a service of its parent provider, the
// session's metadata provider and store, SystemCardsMapperFactory and SystemCardsServiceFactory) and prints
// the folder tree of the folders card. Without a licence the server refuses the session; the program prints
// that refusal and ends with exit code 1.
//
//   CalleFen.Examples.SystemCards.exe [database]
using System;
using System.ComponentModel.Design;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel.Mapping;
using CalleFen.Platform.SystemCards.ObjectModel.Services;

namespace CalleFen.Examples.SystemCards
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
			ServiceContainer services = new ServiceContainer();
			services.AddService(typeof(UserSession), session);
			using (session)
			using (ObjectContext context = new ObjectContext(services))
			{
				context.AddService(CalleFenObjectFactory.CreateMetadataProvider(session));
				context.AddService(CalleFenObjectFactory.CreatePersistentStore(session));
				context.GetService<IObjectMapperFactoryRegistry>().RegisterFactory(typeof(SystemCardsMapperFactory));
				context.GetService<IServiceFactoryRegistry>().RegisterFactory(typeof(SystemCardsServiceFactory));
				foreach (FoldersFolder folder in context.GetObject<Folders>(FoldersCard.ID).FoldersList)
					Print(folder, 0);
			}
			return 0;
		}

		private static void Print(FoldersFolder folder, int depth)
		{
			Console.WriteLine("{0}{1} ({2})", new string(' ', 2 * depth), folder.Name, folder.FolderType);
			foreach (FoldersFolder child in folder.Folders)
				Print(child, depth + 1);
		}
	}
}
