using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;

using CalleFen.Platform.Data;
using System;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectModel.Persistence
{
	/// <summary>
	/// Cached provider that read metadata from xml file.
	/// </summary>
    internal sealed class XmlMetadataProvider : IMetadataProvider
	{
		private readonly string filePath;
		private readonly Stream stream;
		private List<CardLibrary> libraries;

		private readonly Dictionary<Guid, CardNamedObject> namedObjects = new Dictionary<Guid, CardNamedObject>();

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlMetadataProvider"/> class.
		/// </summary>
		/// <param name="filePath">Specifies the file name of xml file.</param>
		public XmlMetadataProvider(string filePath)
		{
			if (filePath == null)
			{
				throw Error.ArgumentNull("filePath");
			}

			this.filePath = filePath;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlMetadataProvider"/> class.
		/// </summary>
		/// <param name="stream">Specifies the stream of xml data.</param>
		public XmlMetadataProvider(Stream stream)
		{
			if (stream == null)
			{
				throw Error.ArgumentNull("stream");
			}

			this.stream = stream;
		}

		/// <summary>
		/// Provides read-only access to <see cref="CardLibrary"/> collection, 
		/// which indicates list of available libraries on metadata server.
		/// </summary>
		public ReadOnlyCollection<CardLibrary> Libraries
		{
			get
			{
				//load metadata on first get libraries opertion to improve client loading time
				if (libraries == null)
				{
					LoadLibraries();
				}

				return libraries.AsReadOnly();
			}
		}

        /// <summary>
        /// Returns all Cards of type <see cref="Card"/> registred in all libraries.
        /// The result <see cref="IEnumerable{Card}"/> is readonly.
        /// </summary>
        public ReadOnlyCollection<Card> Cards
        {
            // Builds a new list on every call, and triggers loading on first use through
            // Libraries.
            get { return this.Libraries.SelectMany(library => library.Cards).ToList().AsReadOnly(); }
        }

		/// <summary>
		/// Gets the library information.
		/// </summary>
		/// <param name="libraryId">The library unique id.</param>
		/// <returns>Instance of the <see cref="CardLibrary"/> type or <c>null</c>.</returns>
		public CardLibrary GetLibrary(Guid libraryId)
		{
			return FindNamedObject( libraryId) as CardLibrary;
		}

		/// <summary>
		/// Gets the cadrd type.
		/// </summary>
		/// <param name="cardTypeId">The card type id.</param>
		/// <returns>Instance of the <see cref="Card"/> type or <c>null</c>.</returns>
		public Card GetCard(Guid cardTypeId)
		{
			return FindNamedObject( cardTypeId) as Card;
		}

		/// <summary>
		/// Gets the section.
		/// </summary>
		/// <param name="sectionId">The section unique id.</param>
		/// <returns>Instance of the <see cref="CardSection"/> type or <c>null</c>.</returns>
		public CardSection GetSection(Guid sectionId)
		{
			return FindNamedObject( sectionId) as CardSection;
		}

		/// <summary>
		/// Gets the field.
		/// </summary>
		/// <param name="fieldId">The field unique id.</param>
		/// <returns>Instance of the <see cref="SectionField"/> type or <c>null</c>.</returns>
		public SectionField GetField(Guid fieldId)
		{
			return FindNamedObject( fieldId) as SectionField;
		}

		/// <summary>
		/// The first object registered under an id wins, and later duplicates are ignored.
		/// </summary>
		private void AddNamedObject(CardNamedObject obj)
		{
			if (!namedObjects.ContainsKey(obj.Id))
			{
				namedObjects.Add(obj.Id, obj);
			}
		}

		/// <summary>
		/// Returns null for an unknown id. The typed getters return null as well for an id that
		/// belongs to another kind of object.
		/// </summary>
		private CardNamedObject FindNamedObject( Guid id)
		{
			if (libraries == null)
			{
				LoadLibraries();
			}

			CardNamedObject result;
			if (namedObjects.TryGetValue(id, out result))
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Exactly one library is read, from the file path when one was given, otherwise from the
		/// stream. The reader is closed even when loading fails, but the supplied stream is closed
		/// only if closing the reader closes it.
		/// </summary>
		private void LoadLibraries()
		{
			libraries = new List<CardLibrary>();

			CardLibrary library = new CardLibrary();
			XmlReader reader = null;
			try
			{
                if (this.filePath != null)
				{
                    library.UserData["fileName"] = this.filePath;

                    reader = XmlReader.Create(this.filePath);

                    string basePath = Path.GetDirectoryName(this.filePath);

                    // External references are resolved relative to the metadata file's directory
                    // and opened read-only with shared read access.
                    library.Load(reader, new FileReferenceResolver((name, access) => new FileStream(Path.Combine(basePath, name), FileMode.Open, FileAccess.Read, FileShare.Read)));
                }
				else if (this.stream != null)
				{
                    reader = XmlReader.Create(stream);

					library.Load(reader);
				}

				// The visitor indexes every library, card, section and field by id.
				// Visit(CardLibrary) also adds the library to the list.
				library.Accept(new MetadataInserter(this));
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		#region MetadataInserter

		private sealed class MetadataInserter : CardObjectVisitor
		{
			private readonly XmlMetadataProvider metadataProvider;

			public MetadataInserter(XmlMetadataProvider metadataManager)
			{
				this.metadataProvider = metadataManager;
			}

			public override void Visit(CardLibrary cardLibrary)
			{
				metadataProvider.libraries.Add(cardLibrary);
				metadataProvider.AddNamedObject(cardLibrary);
			}

			public override void Visit(Card card)
			{
				metadataProvider.AddNamedObject(card);
			}

			public override void Visit(CardSection cardSection)
			{
				metadataProvider.AddNamedObject(cardSection);
			}

			public override void Visit(SectionField sectionField)
			{
				metadataProvider.AddNamedObject(sectionField);
			}
		}

		#endregion
	}
}
