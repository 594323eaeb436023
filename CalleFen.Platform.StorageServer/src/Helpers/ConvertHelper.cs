/*
 * Converts values into the text forms this server writes. GetVariantType maps a CLR type to a
 * VariantDataType by its lowercased name, SerializeVariant formats a value for that type in
 * invariant culture, and ToSqlBinary and ToSqlDateTime build SQL literals. Both lookup tables are
 * built once, when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Этот класс используется для конвертации типов
	/// </summary>
	internal static class ConvertHelper
	{
		// Карта типов данных
		private static readonly Dictionary<string, VariantDataType> VariantTypes = BuildVariantTypesTable();
		/// <summary>
		/// Maps each 4-bit value from 0 to 15 to its uppercase hex digit, for use by ToSqlBinary.
		/// </summary>
		private static readonly Dictionary<int, char> HexMap = BuildHexMap();

		#region Private methods

		private static Dictionary<string, VariantDataType> BuildVariantTypesTable()
		{
			var table = new Dictionary<string, VariantDataType>();

			table["boolean"] = VariantDataType.boolean;
			table["byte"] = VariantDataType.@byte;
			table["sbyte"] = VariantDataType.@sbyte;
			table["int16"] = VariantDataType.int16;
			table["uint16"] = VariantDataType.uint16;
			table["int32"] = VariantDataType.int32;
			table["uint32"] = VariantDataType.uint32;
			table["int64"] = VariantDataType.int64;
			table["uint64"] = VariantDataType.uint64;
			table["decimal"] = VariantDataType.@decimal;
			table["single"] = VariantDataType.single;
			table["double"] = VariantDataType.@double;
			table["datetime"] = VariantDataType.datetime;
			table["guid"] = VariantDataType.guid;
			table["char"] = VariantDataType.@char;
			table["string"] = VariantDataType.@string;

			return table;
		}

		private static Dictionary<int, char> BuildHexMap()
		{
			Dictionary<int, char> map = new Dictionary<int, char>();

			map[0] = '0';
			map[1] = '1';
			map[2] = '2';
			map[3] = '3';
			map[4] = '4';
			map[5] = '5';
			map[6] = '6';
			map[7] = '7';
			map[8] = '8';
			map[9] = '9';
			map[10] = 'A';
			map[11] = 'B';
			map[12] = 'C';
			map[13] = 'D';
			map[14] = 'E';
			map[15] = 'F';

			return map;
		}

		public static VariantDataType GetVariantType(Type dataType)
		{
			// Arrays are looked up by their element type, so int[] yields int32; names missing
			// from the table fall back to string.
			string typeName = (dataType.IsArray ? dataType.GetElementType().Name.ToLower() : dataType.Name.ToLower());

			VariantDataType variantType;
			if (!VariantTypes.TryGetValue(typeName, out variantType))
				variantType = VariantDataType.@string;

			// Only byte and sbyte arrays become binary; other arrays keep their element type.
			if (dataType.IsArray)
			{
				switch (variantType)
				{
					case VariantDataType.@byte:
					case VariantDataType.@sbyte:
						variantType = VariantDataType.binary;
						break;
				}
			}

			return variantType;
		}

		public static string SerializeVariant(VariantDataType variantType, Object variantValue)
		{
			switch (variantType)
			{
				case VariantDataType.boolean:
					// Booleans are written as 1 or 0, not as True or False.
					return (Convert.ToBoolean(variantValue) ? "1" : "0");
				case VariantDataType.datetime:
					// Milliseconds are kept and no time zone is written, e.g.
					// 2020-01-02T03:04:05.678, with these separators whatever the server locale is.
					return String.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", Convert.ToDateTime(variantValue));
				case VariantDataType.guid:
					// Written in the uppercase 36-character form, with hyphens and without braces.
					return ((Guid)variantValue).ToString("D").ToUpper();
				case VariantDataType.binary:
					return Convert.ToBase64String((byte[])variantValue);
				default:
					// Invariant culture keeps a decimal point, so 1.5 is written as "1.5" under
					// any server locale.
					return Convert.ToString(variantValue, CultureInfo.InvariantCulture);
			}
		}

		public static string SerializeVariant(object variantValue)
		{
			// A null value serializes to null, not to an empty string.
			if (variantValue == null) return null;

			return ConvertHelper.SerializeVariant(GetVariantType(variantValue.GetType()), variantValue);
		}

		public static string ToSqlBinary(byte[] data)
		{
			StringBuilder sb = new StringBuilder();

			// A null or empty array yields '', an empty SQL string literal, instead of a 0x value.
			if (data != null && data.Length > 0)
			{
				sb.Append("0x");
				for (int i = 0; i < data.Length; i++)
				{
					// >> binds tighter than &, so the high nibble is written first: byte 0x1F
					// gives "1F", and { 0x1F, 0xA0 } gives "0x1FA0".
					sb.Append(HexMap[data[i] >> 4 & 15]);
					sb.Append(HexMap[data[i] & 15]);
				}
			}
			else
				sb.Append("''");

			return sb.ToString();
		}

		public static string ToSqlDateTime(this DateTime dateTime)
		{
			// Produces a quoted yyyyMMdd HH:mm:ss literal and drops milliseconds: 2020-01-02
			// 03:04:05.678 gives '20200102 03:04:05'.
			return String.Format("'{0:0000}{1:00}{2:00} {3:00}:{4:00}:{5:00}'", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
		}

		#endregion
	}
}
