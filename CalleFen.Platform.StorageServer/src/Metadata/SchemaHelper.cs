/*
 * Maps card-schema field definitions to SQL Server terms: the SQL column type of a field, the
 * DbType and typed value of a field read from an XML row attribute, and the value type behind a
 * linked field. It also flattens a card's nested section tree into one list and tells whether a
 * card reference field carries a link. The methods keep no state. ParseValue calls
 * GetFieldTypeForVariant when a field is declared Variant, so a companion attribute can choose the
 * real type for each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Xml;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Metadata
{
	internal static class SchemaHelper
	{
		public static FieldType GetLinkedFieldType(IMetadataProvider provider, LinkedField linkedField)
		{
			// System fields have fixed types chosen by source name, and any other system name
			// throws InvalidFieldName.
			if (linkedField.IsSystemField)
			{
				switch (linkedField.SourceName)
				{
					case "Description":
						return FieldType.Unistring;
					case "Template":
						return FieldType.Bool;
					case "CreationDateTime":
					case "ChangeDateTime":
						return FieldType.DateTime;
					default:
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFieldName, Resources.Error_InvalidSystemField);
				}
			}
			else
			{
				// An ordinary linked field takes the type of the field it mirrors: the parent
				// SectionField names the linked section, and that section is searched by
				// SourceName.
				Guid sectionID = linkedField.GetParent<SectionField>().LinkedSectionId;
				CardSection section = provider.GetSection(sectionID);
				SectionField field = section.FindField(linkedField.SourceName);
				return field.FieldType;
			}
		}

		public static string GetSqlType(SectionField field)
		{
			// Max bounds the variable-length types below. For example, a String with Max 200 gives
			// varchar(200), while 9000 gives text.
			int maxLength = field.Max;
			switch (field.FieldType)
			{
				case FieldType.Int:
				case FieldType.Enum:
				case FieldType.Bitmask:
					return "int";

				case FieldType.DateTime:
				case FieldType.Date:
				case FieldType.Time:
					return "datetime";

				case FieldType.Image:
					// Above 8000 bytes varbinary cannot declare the length, so the image type is
					// used instead.
					if (maxLength > 8000)
					{
						return "image";
					}
					else
					{
						return string.Format("varbinary({0})", maxLength);
					}

				case FieldType.RefCardId:
				case FieldType.UniqueId:
				case FieldType.RefId:
				case FieldType.FileId:
				case FieldType.UserId:
				case FieldType.Sdid:
					return "uniqueidentifier";

				case FieldType.Bool:
					return "bit";

				case FieldType.Float:
					return "float";

				case FieldType.Decimal:
					return "decimal(19, 4)";

				case FieldType.Binary:
					return "image";

				case FieldType.Text:
					return "text";

				case FieldType.Unitext:
					return "ntext";

				case FieldType.String:
					if (maxLength > 8000)
					{
						return "text";
					}
					else
					{
						return string.Format("varchar({0})", maxLength);
					}

				case FieldType.Unistring:
					// The Unicode cutoff is 4000 because each nvarchar character takes two bytes
					// of the same 8000-byte limit.
					if (maxLength > 4000)
					{
						return "ntext";
					}
					else
					{
						return string.Format("nvarchar({0})", maxLength);
					}

				case FieldType.Variant:
					return "sql_variant";

				// Any type not listed here has no column type and is reported as an internal
				// failure.
				default:
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldType);
			}
		}
		
		/// <summary>
		/// The return value says whether the field should get a value at all, and the out
		/// parameters carry the DbType and the converted value.
		/// </summary>
		public static bool ParseValue(SectionField field, XmlElement rowElement, out DbType fieldType, out object fieldValue)
		{
			string str = rowElement.GetAttribute(field.Name);
			bool paramProvided;
			bool paramIsNull;
			// XmlElement.GetAttribute returns an empty string for both a missing and an empty
			// attribute, so HasAttribute and the _Null_ marker tell the cases apart. A missing
			// attribute gives null and false, a marker of "1" gives null and true, and a present
			// empty attribute gives string.Empty and true.
			if (str.Length == 0)
			{
				paramProvided = rowElement.HasAttribute(field.Name);
				paramIsNull = (rowElement.GetAttribute("_Null_" + field.Name) == "1");
				fieldType = DbType.String;
				fieldValue = (paramIsNull || !paramProvided) ? null : string.Empty;
				return paramIsNull || paramProvided;
			}
			FieldType fieldFieldType = field.FieldType;
			// For Variant fields the companion _Type_ attribute picks the conversion for each row,
			// and an absent or unrecognised type name falls back to String.
			if (fieldFieldType == FieldType.Variant)
			{
				string variantType = rowElement.GetAttribute("_Type_" + field.Name);
				fieldFieldType = GetFieldTypeForVariant(variantType);
			}
			switch (fieldFieldType)
			{
				case FieldType.Bool:
					fieldType = DbType.Boolean;
					// Only the exact text "1" becomes true; anything else, including "true",
					// becomes false.
					fieldValue = str == "1";
					break;

				case FieldType.Float:
					fieldType = DbType.Double;
					// Numbers and dates are parsed with the invariant culture, so the decimal
					// separator is always '.', and malformed text throws a FormatException out of
					// this method.
					fieldValue = double.Parse(str, CultureInfo.InvariantCulture);
					break;

				case FieldType.Decimal:
					fieldType = DbType.Decimal;
					fieldValue = decimal.Parse(str, CultureInfo.InvariantCulture);
					break;

				case FieldType.Int:
				case FieldType.Enum:
				case FieldType.Bitmask:
					fieldType = DbType.Int32;
					fieldValue = int.Parse(str, CultureInfo.InvariantCulture);
					break;

				case FieldType.DateTime:
					fieldType = DbType.DateTime;
					DateTime dateTimeValue = DateTime.Parse(str, CultureInfo.InvariantCulture);
					// Values not later than SqlDateTime.MinValue are raised to it, because SQL
					// datetime cannot store earlier dates.
					fieldValue = (dateTimeValue > SqlDateTime.MinValue.Value) ? dateTimeValue : SqlDateTime.MinValue.Value;
					break;

				case FieldType.Date:
					{
						fieldType = DbType.Date;
						DateTime dateValue = DateTime.Parse(str, CultureInfo.InvariantCulture);
						fieldValue = (dateValue > SqlDateTime.MinValue.Value) ? dateValue : SqlDateTime.MinValue.Value;
						break;
					}

				case FieldType.Time:
					fieldType = DbType.Time;
					DateTime timeValue = DateTime.Parse(str, CultureInfo.InvariantCulture);
					// Only the time of day is kept and placed on 1900-01-01, the SQL datetime base
					// date. For example, 14:30:05 becomes 1900-01-01 14:30:05.
					fieldValue = new DateTime(1900, 1, 1, timeValue.Hour, timeValue.Minute, timeValue.Second, timeValue.Millisecond);
					break;

				case FieldType.RefCardId:
				case FieldType.RefId:
				case FieldType.UniqueId:
				case FieldType.FileId:
				case FieldType.UserId:
				case FieldType.Sdid:
					fieldType = DbType.Guid;
					fieldValue = new Guid(str);
					break;

				case FieldType.Binary:
				case FieldType.Image:
					fieldType = DbType.Binary;
					fieldValue = Convert.FromBase64String(str);
					break;

				default:
					// String, Unistring, Text, Unitext and any other unlisted type pass through as
					// the raw attribute text.
					fieldType = DbType.String;
					fieldValue = str;
					break;
			}
			return true;
		}

		/// <summary>
		/// Only card reference fields that have a link type count as holding a link.
		/// </summary>
		public static bool HoldLink(SectionField field)
		{
			if (field.FieldType != FieldType.RefCardId)
			{
				return false;
			}
			return field.LinkType != LinkType.None;
		}

		public static ICollection<CardSection> GetAllCardSections(Card card)
		{
			List<CardSection> cardSections = new List<CardSection>();
			// Sections are added depth-first, each parent before its own nested sections, so the
			// list holds the sections at every depth.
			PopulateSections(cardSections, card.Sections);
			return cardSections;
		}

		private static void PopulateSections(List<CardSection> m_cardSections, CardNamedObjectCollection<CardSection> sectionDefs)
		{
			foreach (CardSection sectionDef in sectionDefs)
			{
				m_cardSections.Add(sectionDef);
				PopulateSections(m_cardSections, sectionDef.Sections);
			}
		}

		private static FieldType GetFieldTypeForVariant(string xsdType)
		{
			// Matching ignores case, and a name outside this list maps to String.
			switch (xsdType.ToLower())
			{
				case "boolean":
					return FieldType.Bool;

				case "date":
					return FieldType.Date;

				case "time":
					return FieldType.Time;

				case "datetime":
					return FieldType.DateTime;

				case "i4":
					return FieldType.Int;

				case "r8":
					return FieldType.Float;

				case "number":
					return FieldType.Decimal;

				case "uuid":
					return FieldType.UniqueId;

				case "bin.base64":
					return FieldType.Binary;
			}
			return FieldType.String;
		}
	}
}
