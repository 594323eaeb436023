/*
 * Converts card-model metadata values to and from the generated XML schema types, with one
 * overload for each direction of each pair. The pairs are GUIDs and their text, localized strings
 * and their schema arrays, boolean schema attributes and flag enums, and enum pairs that mirror
 * each other member by member. Loaders read schema objects through the schema-to-model overloads,
 * and savers fill schema objects through the model-to-schema ones. For the enum and flag pairs, a
 * model value passed through both overloads comes back equal. Every enum mapping throws through
 * MetdataError.InvalidEnumValue for a value it has no case for, and the class holds no state, so
 * calls need no particular order.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.CardModel
{
	internal static class SchemaHelper
	{
		/// <summary>
		/// Null or empty text gives Guid.Empty instead of an exception, so an absent schema
		/// attribute reads as the empty identifier. Any other text must parse as a GUID, or the
		/// Guid constructor throws FormatException.
		/// </summary>
		public static Guid GetGuid(string s)
		{
			return string.IsNullOrEmpty(s) ? Guid.Empty : new Guid(s);
		}

		/// <summary>
		/// Format "D" writes 32 hex digits in 8-4-4-4-12 groups with hyphens and no braces, and
		/// ToUpper makes the hex letters uppercase. Parsing ignores letter case, so passing this
		/// string back to GetGuid(string) yields an equal Guid.
		/// </summary>
		public static string GetGuid(Guid g)
		{
			return g.ToString("D").ToUpper();
		}

		/// <summary>
		/// A null array yields an empty LocalizedString rather than null, so callers can use the
		/// result without checking. Each entry's Language is turned into a CultureInfo, so a
		/// culture name the runtime does not recognize makes the constructor throw and stops the
		/// load. Entries reach AddLocalization in array order.
		/// </summary>
		public static LocalizedString GetLocalizedString(LocalizedStringsLocalizedString[] localizations)
		{
			var localizedString = new LocalizedString();
			// Without this check a schema element with no localizations would fail with
			// NullReferenceException at the foreach; instead it becomes an empty set.
			if (localizations != null)
				foreach (var l in localizations)
					localizedString.AddLocalization(new CultureInfo(l.Language), l.Value);
			return localizedString;
		}

		/// <summary>
		/// Reverse of the overload above. A null LocalizedString gives an empty array, not null, so
		/// the schema object always receives an array. Each pair is written with the culture's Name
		/// as Language, the same form the other overload hands to the CultureInfo constructor, so
		/// the culture survives a round trip.
		/// </summary>
		public static LocalizedStringsLocalizedString[] GetLocalizedString(LocalizedString localizedString)
		{
			if (localizedString == null)
				return new LocalizedStringsLocalizedString[0];

			var localizations = localizedString.GetLocalizations();
			// Sized to the localization count, so index i in both arrays refers to the same pair
			// and the order from GetLocalizations is kept.
			var localizationsSchema = new LocalizedStringsLocalizedString[localizations.Length];
			for (var i = 0; i < localizations.Length; i++)
				localizationsSchema[i] = new LocalizedStringsLocalizedString { Language = localizations[i].Key.Name, Value = localizations[i].Value };
			return localizationsSchema;
		}

		/// <summary>
		/// Builds the card's flag set by OR-ing in one CardFlags bit per schema attribute. A bit is
		/// set only when the attribute is both marked as specified and true, so an attribute
		/// missing from the XML and one given as false both leave the bit clear. For example,
		/// Copyable true with CopyableSpecified true, plus Dictionary true with DictionarySpecified
		/// false, gives just CardFlags.Copyable. Two names differ between the sides:
		/// ReplTemplateOnly maps to ReplicateTemplatesOnly and UIExtension to UIExtention.
		/// </summary>
		public static CardFlags GetCardFlags(CalleFen.Platform.Xml.Schemas.CardDefinition cardInfo)
		{
			var cardFlags = CardFlags.None;
			if (cardInfo.AlwaysReadSpecified && cardInfo.AlwaysRead)
				cardFlags |= CardFlags.AlwaysRead;
			if (cardInfo.CanBeTemplateSpecified && cardInfo.CanBeTemplate)
				cardFlags |= CardFlags.CanBeTemplate;
			if (cardInfo.CopyableSpecified && cardInfo.Copyable)
				cardFlags |= CardFlags.Copyable;
			if (cardInfo.CustomXMLExportSpecified && cardInfo.CustomXMLExport)
				cardFlags |= CardFlags.CustomXmlExport;
			if (cardInfo.DictionarySpecified && cardInfo.Dictionary)
				cardFlags |= CardFlags.Dictionary;
			if (cardInfo.FolderCardSpecified && cardInfo.FolderCard)
				cardFlags |= CardFlags.FolderCard;
			if (cardInfo.ItemsSelectableSpecified && cardInfo.ItemsSelectable)
				cardFlags |= CardFlags.ItemsSelectable;
			if (cardInfo.NoHardShortcutsSpecified && cardInfo.NoHardShortcuts)
				cardFlags |= CardFlags.NoHardShortcuts;
			if (cardInfo.NoLockOnOpenSpecified && cardInfo.NoLockOnOpen)
				cardFlags |= CardFlags.NoLockOnOpen;
			if (cardInfo.NonArchivableSpecified && cardInfo.NonArchivable)
				cardFlags |= CardFlags.NonArchivable;
			if (cardInfo.NonCreatableSpecified && cardInfo.NonCreatable)
				cardFlags |= CardFlags.NonCreatable;
			if (cardInfo.NonDeletableSpecified && cardInfo.NonDeletable)
				cardFlags |= CardFlags.NonDeletable;
			if (cardInfo.NonReplicableSpecified && cardInfo.NonReplicable)
				cardFlags |= CardFlags.NonReplicable;
			if (cardInfo.NonSearchableSpecified && cardInfo.NonSearchable)
				cardFlags |= CardFlags.NonSearchable;
			if (cardInfo.NonViewableSpecified && cardInfo.NonViewable)
				cardFlags |= CardFlags.NonViewable;
			if (cardInfo.ReplTemplateOnlySpecified && cardInfo.ReplTemplateOnly)
				cardFlags |= CardFlags.ReplicateTemplatesOnly;
			if (cardInfo.ShowLinkedSpecified && cardInfo.ShowLinked)
				cardFlags |= CardFlags.ShowLinked;
			if (cardInfo.SimpleSecuritySpecified && cardInfo.SimpleSecurity)
				cardFlags |= CardFlags.SimpleSecurity;
			if (cardInfo.UIExtensionSpecified && cardInfo.UIExtension)
				cardFlags |= CardFlags.UIExtention;

			return cardFlags;
		}

		/// <summary>
		/// Despite returning nothing, this overload writes the flag set into the given schema
		/// object, overwriting all nineteen attribute pairs. Each chained assignment stores the
		/// value and copies it into the matching Specified property. A cleared flag therefore gives
		/// false with Specified false, which XmlSerializer leaves out of the output, while a set
		/// flag gives true with Specified true. Reading the object back through the overload above
		/// returns the same CardFlags. Bits of cardFlags outside these nineteen are not written.
		/// </summary>
		public static void GetCardFlags(CalleFen.Platform.Xml.Schemas.CardDefinition cardInfo, CardFlags cardFlags)
		{
			cardInfo.AlwaysReadSpecified = cardInfo.AlwaysRead = (cardFlags & CardFlags.AlwaysRead) != 0;
			cardInfo.CanBeTemplateSpecified = cardInfo.CanBeTemplate = (cardFlags & CardFlags.CanBeTemplate) != 0;
			cardInfo.CopyableSpecified = cardInfo.Copyable = (cardFlags & CardFlags.Copyable) != 0;
			cardInfo.CustomXMLExportSpecified = cardInfo.CustomXMLExport = (cardFlags & CardFlags.CustomXmlExport) != 0;
			cardInfo.DictionarySpecified = cardInfo.Dictionary = (cardFlags & CardFlags.Dictionary) != 0;
			cardInfo.FolderCardSpecified = cardInfo.FolderCard = (cardFlags & CardFlags.FolderCard) != 0;
			cardInfo.ItemsSelectableSpecified = cardInfo.ItemsSelectable = (cardFlags & CardFlags.ItemsSelectable) != 0;
			cardInfo.NoHardShortcutsSpecified = cardInfo.NoHardShortcuts = (cardFlags & CardFlags.NoHardShortcuts) != 0;
			cardInfo.NoLockOnOpenSpecified = cardInfo.NoLockOnOpen = (cardFlags & CardFlags.NoLockOnOpen) != 0;
			cardInfo.NonArchivableSpecified = cardInfo.NonArchivable = (cardFlags & CardFlags.NonArchivable) != 0;
			cardInfo.NonCreatableSpecified = cardInfo.NonCreatable = (cardFlags & CardFlags.NonCreatable) != 0;
			cardInfo.NonDeletableSpecified = cardInfo.NonDeletable = (cardFlags & CardFlags.NonDeletable) != 0;
			cardInfo.NonReplicableSpecified = cardInfo.NonReplicable = (cardFlags & CardFlags.NonReplicable) != 0;
			cardInfo.NonSearchableSpecified = cardInfo.NonSearchable = (cardFlags & CardFlags.NonSearchable) != 0;
			cardInfo.NonViewableSpecified = cardInfo.NonViewable = (cardFlags & CardFlags.NonViewable) != 0;
			cardInfo.ReplTemplateOnlySpecified = cardInfo.ReplTemplateOnly = (cardFlags & CardFlags.ReplicateTemplatesOnly) != 0;
			cardInfo.ShowLinkedSpecified = cardInfo.ShowLinked = (cardFlags & CardFlags.ShowLinked) != 0;
			cardInfo.SimpleSecuritySpecified = cardInfo.SimpleSecurity = (cardFlags & CardFlags.SimpleSecurity) != 0;
			cardInfo.UIExtensionSpecified = cardInfo.UIExtension = (cardFlags & CardFlags.UIExtention) != 0;
		}

		/// <summary>
		/// Accepts only the single values 1, 2, 4, 8 and 16, each standing for one FetchMode. Zero,
		/// or a combination such as 3 (1 | 2), has no case and throws. For example, 4 gives
		/// FetchMode.SubSection, and GetFetchMode(FetchMode.SubSection) gives 4 back.
		/// </summary>
		public static FetchMode GetFetchMode(int fetchMode)
		{
			switch (fetchMode)
			{
				case 1:
					return FetchMode.Card;
				case 2:
					return FetchMode.Section;
				case 4:
					return FetchMode.SubSection;
				case 8:
					return FetchMode.Level;
				case 16:
					return FetchMode.Row;
				default:
					throw MetdataError.InvalidEnumValue("fetchMode", fetchMode);
			}
		}

		/// <summary>
		/// Mirror of the integer overload. A FetchMode with no case here, such as one cast from an
		/// unlisted integer, throws instead of producing a number the reading side would reject.
		/// </summary>
		public static int GetFetchMode(FetchMode fetchMode)
		{
			switch (fetchMode)
			{
				case FetchMode.Card:
					return 1;
				case FetchMode.Section:
					return 2;
				case FetchMode.SubSection:
					return 4;
				case FetchMode.Level:
					return 8;
				case FetchMode.Row:
					return 16;
				default:
					throw MetdataError.InvalidEnumValue("fetchMode", fetchMode);
			}
		}

		/// <summary>
		/// Maps the three schema section kinds one to one. Any other value, for instance an integer
		/// cast to SectionTypeType, throws.
		/// </summary>
		public static SectionType GetSectionType(SectionTypeType sectionType)
		{
			switch (sectionType)
			{
				case SectionTypeType.Table:
					return SectionType.Table;
				case SectionTypeType.Struct:
					return SectionType.Struct;
				case SectionTypeType.Tree:
					return SectionType.Tree;
				default:
					throw MetdataError.InvalidEnumValue("sectionType", sectionType);
			}
		}

		/// <summary>
		/// Reverse of the mapping above. A member added to only one of the two enums has no case in
		/// one of these switches and throws there, so both switches must list the same members.
		/// </summary>
		public static SectionTypeType GetSectionType(SectionType sectionType)
		{
			switch (sectionType)
			{
				case SectionType.Table:
					return SectionTypeType.Table;
				case SectionType.Struct:
					return SectionTypeType.Struct;
				case SectionType.Tree:
					return SectionTypeType.Tree;
				default:
					throw MetdataError.InvalidEnumValue("sectionType", sectionType);
			}
		}

		/// <summary>
		/// The parameter is the schema's section definition, named with its full namespace because
		/// the unqualified SectionType inside this namespace is the card-model enum used by
		/// GetSectionType. As in GetCardFlags, a bit is set only when the attribute is both
		/// specified and true. AllowConcurrentAccess maps to the differently spelled
		/// AllowsConcurrentAccess.
		/// </summary>
		public static SectionFlags GetSectionFlags(CalleFen.Platform.Xml.Schemas.SectionType sectionDef)
		{
			var sectionFlags = SectionFlags.None;
			if (sectionDef.AllowConcurrentAccessSpecified && sectionDef.AllowConcurrentAccess)
				sectionFlags |= SectionFlags.AllowsConcurrentAccess;
			if (sectionDef.ContainsPropertiesSpecified && sectionDef.ContainsProperties)
				sectionFlags |= SectionFlags.ContainsProperties;
			if (sectionDef.ItemsSelectableSpecified && sectionDef.ItemsSelectable)
				sectionFlags |= SectionFlags.ItemsSelectable;
			if (sectionDef.LogOptionalSpecified && sectionDef.LogOptional)
				sectionFlags |= SectionFlags.LogOptional;
			if (sectionDef.NonCopyableSpecified && sectionDef.NonCopyable)
				sectionFlags |= SectionFlags.NonCopyable;
			if (sectionDef.SuppressSearchSpecified && sectionDef.SuppressSearch)
				sectionFlags |= SectionFlags.SuppressSearch;
			if (sectionDef.SimpleSecuritySpecified && sectionDef.SimpleSecurity)
				sectionFlags |= SectionFlags.SimpleSecurity;

			return sectionFlags;
		}

		/// <summary>
		/// Writes all seven section attributes together with their Specified markers, so cleared
		/// flags leave the attributes unspecified and a read of the result returns the same
		/// SectionFlags. Bits outside these seven are not stored.
		/// </summary>
		public static void GetSectionFlags(CalleFen.Platform.Xml.Schemas.SectionType sectionDef, SectionFlags sectionFlags)
		{
			sectionDef.AllowConcurrentAccessSpecified = sectionDef.AllowConcurrentAccess = (sectionFlags & SectionFlags.AllowsConcurrentAccess) != 0;
			sectionDef.ContainsPropertiesSpecified = sectionDef.ContainsProperties = (sectionFlags & SectionFlags.ContainsProperties) != 0;
			sectionDef.ItemsSelectableSpecified = sectionDef.ItemsSelectable = (sectionFlags & SectionFlags.ItemsSelectable) != 0;
			sectionDef.LogOptionalSpecified = sectionDef.LogOptional = (sectionFlags & SectionFlags.LogOptional) != 0;
			sectionDef.NonCopyableSpecified = sectionDef.NonCopyable = (sectionFlags & SectionFlags.NonCopyable) != 0;
			sectionDef.SuppressSearchSpecified = sectionDef.SuppressSearch = (sectionFlags & SectionFlags.SuppressSearch) != 0;
			sectionDef.SimpleSecuritySpecified = sectionDef.SimpleSecurity = (sectionFlags & SectionFlags.SimpleSecurity) != 0;
		}

		/// <summary>
		/// Twenty-two schema field types map one to one onto card-model members of the same name. A
		/// value without a case throws rather than falling back to a default type.
		/// </summary>
		public static FieldType GetFieldType(FieldTypeType fieldType)
		{
			switch (fieldType)
			{
				case FieldTypeType.Binary:
					return FieldType.Binary;
				case FieldTypeType.Bitmask:
					return FieldType.Bitmask;
				case FieldTypeType.Bool:
					return FieldType.Bool;
				case FieldTypeType.Date:
					return FieldType.Date;
				case FieldTypeType.DateTime:
					return FieldType.DateTime;
				case FieldTypeType.Decimal:
					return FieldType.Decimal;
				case FieldTypeType.Enum:
					return FieldType.Enum;
				case FieldTypeType.FileId:
					return FieldType.FileId;
				case FieldTypeType.Float:
					return FieldType.Float;
				case FieldTypeType.Image:
					return FieldType.Image;
				case FieldTypeType.Int:
					return FieldType.Int;
				case FieldTypeType.RefCardId:
					return FieldType.RefCardId;
				case FieldTypeType.RefId:
					return FieldType.RefId;
				case FieldTypeType.Sdid:
					return FieldType.Sdid;
				case FieldTypeType.String:
					return FieldType.String;
				case FieldTypeType.Text:
					return FieldType.Text;
				case FieldTypeType.Time:
					return FieldType.Time;
				case FieldTypeType.Unistring:
					return FieldType.Unistring;
				case FieldTypeType.Unitext:
					return FieldType.Unitext;
				case FieldTypeType.UniqueId:
					return FieldType.UniqueId;
				case FieldTypeType.UserId:
					return FieldType.UserId;
				case FieldTypeType.Variant:
					return FieldType.Variant;
				// Reached for values outside the listed members; the exception names fieldType as
				// the failing argument.
				default:
					throw MetdataError.InvalidEnumValue("fieldType", fieldType);
			}
		}

		/// <summary>
		/// Reverse of the mapping above, covering the same twenty-two members. A card-model
		/// FieldType with no case, such as one added only to the model enum, throws rather than
		/// being written to the XML.
		/// </summary>
		public static FieldTypeType GetFieldType(FieldType fieldType)
		{
			switch (fieldType)
			{
				case FieldType.Binary:
					return FieldTypeType.Binary;
				case FieldType.Bitmask:
					return FieldTypeType.Bitmask;
				case FieldType.Bool:
					return FieldTypeType.Bool;
				case FieldType.Date:
					return FieldTypeType.Date;
				case FieldType.DateTime:
					return FieldTypeType.DateTime;
				case FieldType.Decimal:
					return FieldTypeType.Decimal;
				case FieldType.Enum:
					return FieldTypeType.Enum;
				case FieldType.FileId:
					return FieldTypeType.FileId;
				case FieldType.Float:
					return FieldTypeType.Float;
				case FieldType.Image:
					return FieldTypeType.Image;
				case FieldType.Int:
					return FieldTypeType.Int;
				case FieldType.RefCardId:
					return FieldTypeType.RefCardId;
				case FieldType.RefId:
					return FieldTypeType.RefId;
				case FieldType.Sdid:
					return FieldTypeType.Sdid;
				case FieldType.String:
					return FieldTypeType.String;
				case FieldType.Text:
					return FieldTypeType.Text;
				case FieldType.Time:
					return FieldTypeType.Time;
				case FieldType.Unistring:
					return FieldTypeType.Unistring;
				case FieldType.Unitext:
					return FieldTypeType.Unitext;
				case FieldType.UniqueId:
					return FieldTypeType.UniqueId;
				case FieldType.UserId:
					return FieldTypeType.UserId;
				case FieldType.Variant:
					return FieldTypeType.Variant;
				default:
					throw MetdataError.InvalidEnumValue("fieldType", fieldType);
			}
		}

		/// <summary>
		/// Reads the schema field definition, whose full namespace separates it from the FieldType
		/// enum handled above. Only attributes that are both specified and true add their bit. The
		/// schema's SuppressSearch is stored as FieldFlags.NoSearch.
		/// </summary>
		public static FieldFlags GetFieldFlags(CalleFen.Platform.Xml.Schemas.FieldType fieldType)
		{
			var fieldFlags = FieldFlags.None;
			if (fieldType.DeleteLinkedOnValueChangeSpecified && fieldType.DeleteLinkedOnValueChange)
				fieldFlags |= FieldFlags.DeleteLinkedOnValueChange;
			if (fieldType.NotNullSpecified && fieldType.NotNull)
				fieldFlags |= FieldFlags.NotNull;
			if (fieldType.ShownInUISpecified && fieldType.ShownInUI)
				fieldFlags |= FieldFlags.ShownInUI;
			if (fieldType.SuppressSearchSpecified && fieldType.SuppressSearch)
				fieldFlags |= FieldFlags.NoSearch;
			if (fieldType.SystemSpecified && fieldType.System)
				fieldFlags |= FieldFlags.System;
			if (fieldType.UserDependentSpecified && fieldType.UserDependent)
				fieldFlags |= FieldFlags.UserDependent;

			return fieldFlags;
		}

		/// <summary>
		/// Overwrites six attribute pairs on the field definition from the flags. NoSearch goes
		/// back to SuppressSearch, so a field read with SuppressSearch true keeps it when written
		/// again. Each assignment touches only its own pair, so their order does not matter.
		/// </summary>
		public static void GetFieldFlags(CalleFen.Platform.Xml.Schemas.FieldType fieldInfo, FieldFlags fieldFlags)
		{
			fieldInfo.DeleteLinkedOnValueChangeSpecified = fieldInfo.DeleteLinkedOnValueChange = (fieldFlags & FieldFlags.DeleteLinkedOnValueChange) != 0;
			fieldInfo.NotNullSpecified = fieldInfo.NotNull = (fieldFlags & FieldFlags.NotNull) != 0;
			fieldInfo.SuppressSearchSpecified = fieldInfo.SuppressSearch = (fieldFlags & FieldFlags.NoSearch) != 0;
			fieldInfo.ShownInUISpecified = fieldInfo.ShownInUI = (fieldFlags & FieldFlags.ShownInUI) != 0;
			fieldInfo.SystemSpecified = fieldInfo.System = (fieldFlags & FieldFlags.System) != 0;
			fieldInfo.UserDependentSpecified = fieldInfo.UserDependent = (fieldFlags & FieldFlags.UserDependent) != 0;
		}

		/// <summary>
		/// Maps the four reference kinds, including None, so a field without a link still converts
		/// to a valid value. Any other value throws.
		/// </summary>
		public static LinkType GetLinkType(FieldTypeRefKind linkType)
		{
			switch (linkType)
			{
				case FieldTypeRefKind.None:
					return LinkType.None;
				case FieldTypeRefKind.Auto:
					return LinkType.Auto;
				case FieldTypeRefKind.Weak:
					return LinkType.Weak;
				case FieldTypeRefKind.Hard:
					return LinkType.Hard;
				default:
					throw MetdataError.InvalidEnumValue("linkType", linkType);
			}
		}

		public static FieldTypeRefKind GetLinkType(LinkType linkType)
		{
			switch (linkType)
			{
				case LinkType.None:
					return FieldTypeRefKind.None;
				case LinkType.Auto:
					return FieldTypeRefKind.Auto;
				case LinkType.Weak:
					return FieldTypeRefKind.Weak;
				case LinkType.Hard:
					return FieldTypeRefKind.Hard;
				default:
					throw MetdataError.InvalidEnumValue("linkType", linkType);
			}
		}

		/// <summary>
		/// The three copy behaviors map by name in both directions. There is no fallback case, so
		/// an unlisted value throws.
		/// </summary>
		public static FieldCopyBehavior GetFieldCopyBehavior(FieldTypeCopyBehavior fieldCopyBehavior)
		{
			switch (fieldCopyBehavior)
			{
				case FieldTypeCopyBehavior.Copy:
					return FieldCopyBehavior.Copy;
				case FieldTypeCopyBehavior.CreateNew:
					return FieldCopyBehavior.CreateNew;
				case FieldTypeCopyBehavior.Null:
					return FieldCopyBehavior.Null;
				default:
					throw MetdataError.InvalidEnumValue("fieldCopyBehavior", fieldCopyBehavior);
			}
		}

		public static FieldTypeCopyBehavior GetFieldCopyBehavior(FieldCopyBehavior fieldCopyBehavior)
		{
			switch (fieldCopyBehavior)
			{
				case FieldCopyBehavior.Copy:
					return FieldTypeCopyBehavior.Copy;
				case FieldCopyBehavior.CreateNew:
					return FieldTypeCopyBehavior.CreateNew;
				case FieldCopyBehavior.Null:
					return FieldTypeCopyBehavior.Null;
				default:
					throw MetdataError.InvalidEnumValue("fieldCopyBehavior", fieldCopyBehavior);
			}
		}

		/// <summary>
		/// The three transformation kinds map by name. The reverse overload below lists the same
		/// three cases, and both throw for a value without a case.
		/// </summary>
		public static TransformType GetTranformType(TransformationTypeType transformationType)
		{
			switch (transformationType)
			{
				case TransformationTypeType.Custom:
					return TransformType.Custom;
				case TransformationTypeType.InfoPath:
					return TransformType.InfoPath;
				case TransformationTypeType.Xslt:
					return TransformType.Xslt;
				default:
					throw MetdataError.InvalidEnumValue("transformationType", transformationType);
			}
		}

		public static TransformationTypeType GetTranformType(TransformType transformType)
		{
			switch (transformType)
			{
				case TransformType.Custom:
					return TransformationTypeType.Custom;
				case TransformType.InfoPath:
					return TransformationTypeType.InfoPath;
				case TransformType.Xslt:
					return TransformationTypeType.Xslt;
				default:
					throw MetdataError.InvalidEnumValue("transformationType", transformType);
			}
		}

		/// <summary>
		/// Binary, Text and Xml content types map by name. Applying this overload and the next one
		/// in turn returns the starting value.
		/// </summary>
		public static TransformContentType GetTransformContentType(TransformationTypeContentType contentType)
		{
			switch (contentType)
			{
				case TransformationTypeContentType.Binary:
					return TransformContentType.Binary;
				case TransformationTypeContentType.Text:
					return TransformContentType.Text;
				case TransformationTypeContentType.Xml:
					return TransformContentType.Xml;
				default:
					throw MetdataError.InvalidEnumValue("contentType", contentType);
			}
		}

		/// <summary>
		/// Reverse of the mapping above. A content type with no case throws instead of being
		/// written to the schema.
		/// </summary>
		public static TransformationTypeContentType GetTransformContentType(TransformContentType contentType)
		{
			switch (contentType)
			{
				case TransformContentType.Binary:
					return TransformationTypeContentType.Binary;
				case TransformContentType.Text:
					return TransformationTypeContentType.Text;
				case TransformContentType.Xml:
					return TransformationTypeContentType.Xml;
				default:
					throw MetdataError.InvalidEnumValue("contentType", contentType);
			}
		}
	}
}
