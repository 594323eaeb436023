using System;
using System.Globalization;

using CardModel = CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.ObjectManager.Metadata
{
	/// <summary>
	/// Field types and values as the storage server writes and reads them in row XML: booleans as 1/0,
	/// numbers and dates in the invariant culture, GUIDs in upper-case "D" form, binary data in Base64.
	/// </summary>
	internal static class FieldTypes
	{
		public static FieldType FromDefinition(CardModel.FieldType type)
		{
			// The client's types have the values of the definition's types.
			return (FieldType)(int)type;
		}

		public static CardModel.FieldType ToDefinition(FieldType type)
		{
			if (type == FieldType.Unknown)
				return CardModel.FieldType.Variant;
			return (CardModel.FieldType)(int)type;
		}

		public static Type GetValueType(FieldType type)
		{
			switch (type)
			{
				case FieldType.Integer:
				case FieldType.EnumDropDown:
				case FieldType.Bitmask:
					return typeof(int);
				case FieldType.Boolean:
					return typeof(bool);
				case FieldType.DateTime:
				case FieldType.Date:
				case FieldType.Time:
					return typeof(DateTime);
				case FieldType.Guid:
				case FieldType.UserId:
				case FieldType.FileId:
				case FieldType.Reference:
				case FieldType.RefCardId:
				case FieldType.Sdid:
					return typeof(Guid);
				case FieldType.Float:
					return typeof(double);
				case FieldType.Decimal:
					return typeof(decimal);
				case FieldType.Binary:
				case FieldType.Image:
					return typeof(byte[]);
				case FieldType.String:
				case FieldType.Unistring:
				case FieldType.Text:
				case FieldType.UniText:
					return typeof(string);
				default:
					return typeof(object);
			}
		}

		/// <summary>The value of a row attribute; null for null (a missing attribute).</summary>
		public static object Parse(string text, FieldType type)
		{
			if (text == null)
				return null;
			switch (GetValueType(type).Name)
			{
				case "Int32":
					return Int32.Parse(text, CultureInfo.InvariantCulture);
				case "Boolean":
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				case "DateTime":
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				case "Guid":
					return new Guid(text);
				case "Double":
					return Double.Parse(text, CultureInfo.InvariantCulture);
				case "Decimal":
					return Decimal.Parse(text, CultureInfo.InvariantCulture);
				case "Byte[]":
					return Convert.FromBase64String(text);
				default:
					return text;
			}
		}

		/// <summary>The value of a variant field, by the XDR type name the server gives with it (string when none).</summary>
		public static object ParseVariant(string text, string xdrType)
		{
			if (text == null)
				return null;
			switch ((xdrType ?? String.Empty).ToLowerInvariant())
			{
				case "boolean":
					return Parse(text, FieldType.Boolean);
				case "i1":
				case "ui1":
				case "i2":
				case "ui2":
				case "i4":
					return Parse(text, FieldType.Integer);
				case "ui4":
				case "i8":
				case "ui8":
					return Int64.Parse(text, CultureInfo.InvariantCulture);
				case "r4":
				case "r8":
					return Parse(text, FieldType.Float);
				case "number":
					return Parse(text, FieldType.Decimal);
				case "datetime":
				case "date":
				case "time":
					return Parse(text, FieldType.DateTime);
				case "uuid":
					return Parse(text, FieldType.Guid);
				case "bin.base64":
					return Parse(text, FieldType.Binary);
				default:
					return text;
			}
		}

		/// <summary>The text of a value in a row attribute; null for null.</summary>
		public static string Format(object value, FieldType type)
		{
			if (value == null || value is DBNull)
				return null;
			if (value is Enum)
				value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
			switch (GetValueType(type).Name)
			{
				case "Boolean":
					return Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "1" : "0";
				case "DateTime":
					DateTime date = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
					return date.ToString(type == FieldType.Date ? "yyyy-MM-dd" : type == FieldType.Time ? "HH:mm:ss.fff" : "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
				case "Guid":
					return (value is Guid ? (Guid)value : new Guid(value.ToString())).ToString("D").ToUpperInvariant();
				case "Byte[]":
					return Convert.ToBase64String((byte[])value);
				default:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>The type of a field for a CLR value (the type a value is written as without a field).</summary>
		public static FieldType ForValue(object value)
		{
			if (value is int || value is Enum) return FieldType.Integer;
			if (value is bool) return FieldType.Boolean;
			if (value is DateTime) return FieldType.DateTime;
			if (value is Guid) return FieldType.Guid;
			if (value is double || value is float) return FieldType.Float;
			if (value is decimal) return FieldType.Decimal;
			if (value is byte[]) return FieldType.Binary;
			return FieldType.Unistring;
		}
	}
}
