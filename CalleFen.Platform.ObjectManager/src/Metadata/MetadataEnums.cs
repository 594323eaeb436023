using System;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// The type of a card field as the client sees it: the field types of the card definitions
	/// (<see cref="CalleFen.Platform.Data.Metadata.CardModel.FieldType"/>) under the names the callers
	/// give them. Names that stand for the same type have the same value.
	/// </summary>
	public enum FieldType
	{
		Unknown = -1,
		None = Unknown,
		Integer = 0,
		Int = Integer,
		Int32 = Integer,
		Boolean = 1,
		Bool = Boolean,
		DateTime = 2,
		Date = 3,
		Time = 4,
		EnumDropDown = 5,
		Enum = EnumDropDown,
		Bitmask = 6,
		Guid = 7,
		UniqueId = Guid,
		UserId = 8,
		String = 9,
		Unistring = 10,
		UniString = Unistring,
		FileId = 11,
		Float = 12,
		Double = Float,
		Reference = 13,
		RefId = Reference,
		RefCardId = 14,
		Text = 15,
		UniText = 16,
		Unitext = UniText,
		Binary = 17,
		Image = 18,
		Sdid = 19,
		Decimal = 20,
		Variant = 21,
	}

	/// <summary>
	/// The kind of a card section: one row, a table of rows, or a tree of rows.
	/// </summary>
	public enum SectionType
	{
		Struct = 0,
		Primary = Struct,
		Table = 1,
		PlainSection = Table,
		Tree = 2,
		ExternalInfo = 3,
	}

	/// <summary>
	/// Flags of a card type, the bits of the card definition's flags
	/// (<see cref="CalleFen.Platform.Data.Metadata.CardModel.CardFlags"/>).
	/// </summary>
	[Flags]
	public enum CardTypeFlags
	{
		None = 0,
		/// <summary>The card type is a dictionary: one card that holds reference rows.</summary>
		DictionaryType = 0x01,
		Dictionary = DictionaryType,
		NonCreatable = 0x02,
		/// <summary>Cards of the type are not shown to the user.</summary>
		Hidden = 0x04,
		NonSearchable = 0x08,
		FolderCard = 0x100,
		NonDeletable = 0x2000,
		/// <summary>
		/// Kinds of card types that the settings pages (part 004) leave out of their lists or pick
		/// out; bits above the definition's, which no card definition sets.
		/// </summary>
		Default = 0x00010000,
		Document = 0x00020000,
		Group = 0x00040000,
		System = 0x00080000,
	}
}
