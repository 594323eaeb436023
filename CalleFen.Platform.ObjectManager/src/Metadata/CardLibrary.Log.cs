using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	public sealed partial class CardLibrary
	{
		private LibraryLog log;
		private bool logRead;

		/// <summary>
		/// The log of the library's definition (its &lt;Log&gt; element): the operations the library
		/// logs. Null when the definition has none.
		/// </summary>
		public LibraryLog Log
		{
			get
			{
				if (!logRead)
				{
					string definition = manager.GetCardLibraryInfo(Id, StorageServer.CardTypeInfoEnum.Definition);
					XElement element = String.IsNullOrEmpty(definition) ? null
						: XDocument.Parse(definition).Root.Elements().FirstOrDefault(e => e.Name.LocalName == "Log");
					log = element == null ? null : new LibraryLog(element);
					logRead = true;
				}
				return log;
			}
		}
	}

	/// <summary>A library's log: the operations it names (Operations/Operation ID=...).</summary>
	public sealed class LibraryLog
	{
		internal LibraryLog(XElement element)
		{
			Operations = new ReadOnlyCollection<LibraryLogOperation>(element.Elements().Where(e => e.Name.LocalName == "Operations")
				.SelectMany(e => e.Elements().Where(o => o.Name.LocalName == "Operation"))
				.Select(o => new LibraryLogOperation(new Guid((string)o.Attribute("ID")), (string)o.Attribute("Alias")))
				.ToList());
		}

		public ReadOnlyCollection<LibraryLogOperation> Operations { get; private set; }
	}

	public sealed class LibraryLogOperation
	{
		internal LibraryLogOperation(Guid id, string alias)
		{
			Id = id;
			Alias = alias;
		}

		public Guid Id { get; private set; }

		public string Alias { get; private set; }
	}
}
