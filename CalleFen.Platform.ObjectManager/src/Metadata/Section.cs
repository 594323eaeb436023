using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

using CardModel = CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// A section of a card type, as its card definition describes it.
	/// </summary>
	public sealed partial class Section
	{
		private FieldCollection fields;
		private SectionCollection sections;

		internal Section(CardType cardType, Section parentSection, CardModel.CardSection definition)
		{
			CardType = cardType;
			ParentSection = parentSection;
			Definition = definition;
		}

		public Guid Id
		{
			get { return Definition.Id; }
		}

		public string Alias
		{
			get { return Definition.Name; }
		}

		public string Name
		{
			get { return Definition.Name; }
		}

		public SectionType Type
		{
			get { return (SectionType)(int)Definition.SectionType; }
		}

		public CardType CardType { get; private set; }

		/// <summary>The section this one is a subsection of; null for a top-level section.</summary>
		public Section ParentSection { get; private set; }

		public FieldCollection Fields
		{
			get
			{
				if (fields == null)
				{
					fields = new FieldCollection();
					foreach (CardModel.SectionField field in Definition.Fields)
						fields.Add(new Field(this, field));
				}
				return fields;
			}
		}

		/// <summary>The subsections of this section.</summary>
		public SectionCollection Sections
		{
			get
			{
				if (sections == null)
				{
					sections = new SectionCollection();
					foreach (CardModel.CardSection section in Definition.Sections)
						sections.Add(new Section(CardType, this, section));
				}
				return sections;
			}
		}

		internal CardModel.CardSection Definition { get; private set; }

		public override string ToString()
		{
			return Alias;
		}
	}

	/// <summary>
	/// A field of a card section as the storage server describes it.
	/// </summary>
	public sealed class Field
	{
		private EnumValueCollection enumValues;

		internal Field(Section section, CardModel.SectionField definition)
		{
			Section = section;
			Definition = definition;
		}

		public Guid Id
		{
			get { return Definition.Id; }
		}

		public string Alias
		{
			get { return Definition.Name; }
		}

		public string Name
		{
			get { return Definition.Name; }
		}

		public FieldType Type
		{
			get { return FieldTypes.FromDefinition(Definition.FieldType); }
		}

		/// <summary>The most characters of a text field; 0 for no limit.</summary>
		public int Max
		{
			get { return Definition.Max; }
		}

		/// <summary>The CLR type of the field's values (<see cref="RowData"/> gives them so).</summary>
		public Type ValueType
		{
			get { return FieldTypes.GetValueType(Type); }
		}

		public Section Section { get; private set; }

		/// <summary>
		/// The card type a Reference field points to; null when the field points to none.
		/// </summary>
		public CardType LinkedCardType
		{
			get
			{
				Guid id = Definition.LinkedCardTypeId;
				if (id == Guid.Empty)
					return null;
				CardTypeCollection cardTypes = Section.CardType.Owner;
				return id == Section.CardType.Id ? Section.CardType : cardTypes.Contains(id) ? cardTypes[id] : null;
			}
		}

		/// <summary>
		/// The section a Reference field points to; null when the field points to none.
		/// </summary>
		public Section LinkedSection
		{
			get
			{
				Guid id = Definition.LinkedSectionId;
				CardType cardType = LinkedCardType ?? Section.CardType;
				return id == Guid.Empty ? null : cardType.AllSections.FirstOrDefault(s => s.Id == id);
			}
		}

		/// <summary>
		/// The values of an EnumDropDown field, in the order of the definition and indexed by value.
		/// </summary>
		public EnumValueCollection EnumValues
		{
			get
			{
				if (enumValues == null)
				{
					EnumValueCollection values = new EnumValueCollection();
					foreach (CardModel.FieldEnumValue value in Definition.EnumValues)
					{
						string displayName = value.DisplayName != null ? value.DisplayName.GetLocalization(CultureInfo.CurrentUICulture) : null;
						values.Add(new EnumValue(value.Name, value.Value, displayName ?? value.Name));
					}
					enumValues = values;
				}
				return enumValues;
			}
		}

		internal CardModel.SectionField Definition { get; private set; }

		public override string ToString()
		{
			return Alias;
		}
	}

	/// <summary>
	/// A value of an enumeration field.
	/// </summary>
	public sealed class EnumValue
	{
		internal EnumValue(string name, int value, string displayName)
		{
			Name = name;
			Value = value;
			DisplayName = displayName;
		}

		public string Name { get; private set; }

		public int Value { get; private set; }

		public string DisplayName { get; private set; }

		public override string ToString()
		{
			return DisplayName;
		}
	}
}

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// The values of an enumeration field; the indexer takes the value, not the position.
	/// </summary>
	public sealed class EnumValueCollection : KeyedCollection<int, EnumValue>
	{
		protected override int GetKeyForItem(EnumValue item)
		{
			return item.Value;
		}
	}
}
