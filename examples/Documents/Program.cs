// The custom properties of a document (part 002): DocumentPropertyCollection reads them from an Office Open XML
// package, an OLE compound file or an OpenDocument file. Given name=value, the example sets that property (adds it
// when the document has none of that name), saves the document and lists the properties read back from the file.
//
//   CalleFen.Examples.Documents.exe <document> [name=value]
using System;
using CalleFen.Platform.IO;

namespace CalleFen.Examples.Documents
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int split = args.Length == 2 ? args[1].IndexOf('=') : -1;
			if (args.Length < 1 || args.Length > 2 || split == 0 || (args.Length == 2 && split < 0))
			{
				Console.Error.WriteLine("usage: CalleFen.Examples.Documents.exe <document> [name=value]");
				return 1;
			}
			string fileName = args[0];
			DocumentPropertyCollection properties = new DocumentPropertyCollection();
			properties.Load(fileName, false);
			if (split > 0)
			{
				string name = args[1].Substring(0, split), value = args[1].Substring(split + 1);
				if (properties[name] == null)
					properties.Add(name, value);
				else
					properties[name].Value = value;
				properties.Save(fileName);
				Console.WriteLine("Saved {0} with {1} = {2}", fileName, name, value);
				properties = new DocumentPropertyCollection();
				properties.Load(fileName, false);
			}
			Console.WriteLine("{0} custom properties:", properties.Count);
			foreach (DocumentProperty property in properties)
				Console.WriteLine("  {0} = {1} ({2})", property.Name, property.Value, property.Value == null ? "null" : property.Value.GetType().Name);
			return 0;
		}
	}
}
