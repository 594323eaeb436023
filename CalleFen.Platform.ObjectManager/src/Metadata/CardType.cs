using System;
using System.Drawing;
using System.IO;
using System.Xml;

using CardModel = CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// A card type of the storage server's database: its name, library and flags, and the sections and
	/// fields of its card definition, which is read from the server when first needed.
	/// </summary>
	public sealed class CardType
	{
		private readonly CardTypeCollection owner;
		private string definition;
		private CardModel.Card card;
		private SectionCollection sections;
		private SectionCollection allSections;
		private Icon icon;
		private bool iconRead;
		private System.Collections.ObjectModel.ReadOnlyCollection<Transformation> transformations;

		internal CardType(CardTypeCollection owner, Guid id, string alias, string name, Guid libraryId, string definition)
		{
			this.owner = owner;
			Id = id;
			Alias = alias;
			Name = name;
			LibraryId = libraryId;
			this.definition = definition;
		}

		public Guid Id { get; private set; }

		public string Alias { get; private set; }

		/// <summary>The display name (the alias when the server gives none).</summary>
		public string Name { get; private set; }

		public Guid LibraryId { get; private set; }

		/// <summary>The card definition XML.</summary>
		public string Definition
		{
			get
			{
				if (definition == null)
					definition = owner.Manager.GetCardTypeInfo(Id, StorageServer.CardTypeInfoEnum.XMLSchema);
				return definition;
			}
		}

		public CardTypeFlags Flags
		{
			get { return (CardTypeFlags)(int)Card.CardFlags; }
		}

		/// <summary>The icon of the card type; null when the server holds none.</summary>
		public Icon Icon
		{
			get
			{
				if (!iconRead)
				{
					string data = owner.Manager.GetCardTypeInfo(Id, StorageServer.CardTypeInfoEnum.Icon);
					if (!String.IsNullOrEmpty(data))
						icon = new Icon(new MemoryStream(Convert.FromBase64String(data)));
					iconRead = true;
				}
				return icon;
			}
		}

		/// <summary>The transformations of the card type's XML (TransformGetList).</summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<Transformation> Transformations
		{
			get { return transformations ?? (transformations = owner.Manager.GetTransformations(Id)); }
		}

		/// <summary>The top-level sections of the card type.</summary>
		public SectionCollection Sections
		{
			get
			{
				if (sections == null)
				{
					sections = new SectionCollection();
					foreach (CardModel.CardSection section in Card.Sections)
						sections.Add(new Section(this, null, section));
				}
				return sections;
			}
		}

		/// <summary>Every section of the card type, subsections included.</summary>
		public SectionCollection AllSections
		{
			get
			{
				if (allSections == null)
				{
					allSections = new SectionCollection();
					foreach (Section section in Sections)
						AddAll(section);
				}
				return allSections;
			}
		}

		internal CardModel.Card Card
		{
			get
			{
				if (card == null)
				{
					CardModel.Card loaded = new CardModel.Card();
					using (XmlReader reader = XmlReader.Create(new StringReader(Definition), new XmlReaderSettings { XmlResolver = null }))
						loaded.Load(reader);
					card = loaded;
				}
				return card;
			}
		}

		internal CardTypeCollection Owner
		{
			get { return owner; }
		}

		public override string ToString()
		{
			return Name;
		}

		private void AddAll(Section section)
		{
			allSections.Add(section);
			foreach (Section child in section.Sections)
				AddAll(child);
		}
	}
}
