// Part of the CalleFen.Platform.ObjectManager client API (its card metadata), with only the
// members that this assembly calls. It stands here until the ObjectManager part is built, and
// moves there then.
using System;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	public enum FieldType
	{
		Reference,
		EnumDropDown,
	}

	public sealed class CardType
	{
		public Guid Id { get; internal set; }
	}

	public sealed class SectionType
	{
		public Guid Id { get; internal set; }
	}

	public sealed class EnumValue
	{
		public string Name { get; internal set; }
	}

	/// <summary>
	/// A field of a card section as the storage server describes it.
	/// </summary>
	public sealed class Field
	{
		public Guid Id { get; internal set; }

		public FieldType Type { get; internal set; }

		/// <summary>
		/// The card type a Reference field points to.
		/// </summary>
		public CardType LinkedCardType { get; internal set; }

		/// <summary>
		/// The section a Reference field points to.
		/// </summary>
		public SectionType LinkedSection { get; internal set; }

		/// <summary>
		/// The values of an EnumDropDown field, indexed by value.
		/// </summary>
		public ReadOnlyCollection<EnumValue> EnumValues { get; internal set; }
	}
}
