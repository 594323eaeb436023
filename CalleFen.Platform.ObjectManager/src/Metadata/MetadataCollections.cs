using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// The card types of a database (<see cref="CardManager.CardTypes"/>) or of one card library.
	/// </summary>
	public sealed class CardTypeCollection : KeyedCollection<Guid, CardType>
	{
		internal CardTypeCollection(CardManager manager)
		{
			Manager = manager;
		}

		internal CardManager Manager { get; private set; }

		protected override Guid GetKeyForItem(CardType item)
		{
			return item.Id;
		}
	}

	/// <summary>
	/// A card library: a named set of card types installed together.
	/// </summary>
	public sealed partial class CardLibrary
	{
		private readonly CardManager manager;
		private Icon icon;
		private bool iconRead;

		internal CardLibrary(CardManager manager, Guid id, string alias, string name, CardTypeCollection cardTypes)
		{
			this.manager = manager;
			Id = id;
			Alias = alias;
			Name = name;
			CardTypes = cardTypes;
		}

		public Guid Id { get; private set; }

		public string Alias { get; private set; }

		public string Name { get; private set; }

		public CardTypeCollection CardTypes { get; private set; }

		/// <summary>The icon of the library; null when the server holds none.</summary>
		public Icon Icon
		{
			get
			{
				if (!iconRead)
				{
					string data = manager.GetCardLibraryInfo(Id, StorageServer.CardTypeInfoEnum.Icon);
					if (!String.IsNullOrEmpty(data))
						icon = new Icon(new MemoryStream(Convert.FromBase64String(data)));
					iconRead = true;
				}
				return icon;
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public sealed class CardLibraryCollection : KeyedCollection<Guid, CardLibrary>
	{
		protected override Guid GetKeyForItem(CardLibrary item)
		{
			return item.Id;
		}
	}

	/// <summary>
	/// Sections of a card type, reached by id or by alias.
	/// </summary>
	public sealed class SectionCollection : KeyedCollection<Guid, Section>
	{
		/// <summary>The section of that alias (case-insensitive); null when there is none.</summary>
		public Section this[string alias]
		{
			get { return this.FirstOrDefault(s => String.Equals(s.Alias, alias, StringComparison.OrdinalIgnoreCase)); }
		}

		public bool Contains(string alias)
		{
			return this[alias] != null;
		}

		protected override Guid GetKeyForItem(Section item)
		{
			return item.Id;
		}
	}

	/// <summary>
	/// Fields of a section, reached by alias (case-insensitive) or by position.
	/// </summary>
	public sealed class FieldCollection : KeyedCollection<string, Field>
	{
		internal FieldCollection()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}

		public Field this[Guid id]
		{
			get { return this.First(f => f.Id == id); }
		}

		protected override string GetKeyForItem(Field item)
		{
			return item.Alias;
		}
	}
}
