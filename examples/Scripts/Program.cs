// The T-SQL scripts of a card library's cards (part 010): the library's metadata is read from its definition file
// and the card definitions beside it (through part 003's schema classes) by part 005's XML metadata provider, the
// database model of the library is built through MsSqlDataServices, and each card's script is written to the
// output file. The whole database script needs the platform's own card libraries besides, which the tree lacks.
//
//   CalleFen.Examples.Scripts.exe <card library file> <output file>
using System;
using System.IO;
using System.Linq;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Examples.Scripts
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: CalleFen.Examples.Scripts.exe <card library file> <output file>");
				return 1;
			}
			IMetadataProvider metadata = XmlObjectFactory.CreateMetadataProvider(Path.GetFullPath(args[0]));
			CardLibrary library = metadata.Libraries.Single();

			MsSqlDataServices services = new MsSqlDataServices();
			IDbModelBuilder builder = services.CreateModelBuilder(metadata);
			DbModel model = builder.CreateModel();
			builder.UpdateModel(model, library);

			ISqlScriptGenerator generator = services.CreateScriptGenerator(model);
			using (StreamWriter writer = new StreamWriter(args[1]))
				foreach (Card card in library.Cards)
				{
					generator.GenerateCardScript(writer, library.Name, card);
					Console.WriteLine("Library {0}, card {1} {2:B}: script written", library.Name, card.Name, card.Id);
				}
			Console.WriteLine("Written: {0}", args[1]);
			return 0;
		}
	}
}
