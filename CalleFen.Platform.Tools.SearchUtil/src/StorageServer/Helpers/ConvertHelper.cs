/*
 * Maps CLR types to VariantDataType and writes values as culture-invariant strings, and also
 * builds SQL literal text for binary data and dates. GetVariantType chooses the kind from a table
 * keyed by lowercased type name. SerializeVariant then formats by that kind. The one-argument
 * SerializeVariant links the two steps for any runtime value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using CalleFen.Platform.Data;

namespace CalleFen.Platform.StorageServer.Helpers
{
	internal static class ConvertHelper
	{
		/// <summary>
		/// Keys are lowercased short type names such as "int32" or "datetime", so the lookup
		/// ignores the namespace.
		/// </summary>
		private static Dictionary<String, VariantDataType> BuildVariantTypesTable()
		{
			Dictionary<String, VariantDataType> d = new Dictionary<String, VariantDataType>();

			d[typeof(Boolean).Name.ToLower()] = VariantDataType.boolean;

			d[typeof(Byte).Name.ToLower()] = VariantDataType.@byte;
			d[typeof(SByte).Name.ToLower()] = VariantDataType.@sbyte;

			d[typeof(Int16).Name.ToLower()] = VariantDataType.int16;
			d[typeof(UInt16).Name.ToLower()] = VariantDataType.uint16;
			d[typeof(Int32).Name.ToLower()] = VariantDataType.int32;
			d[typeof(UInt32).Name.ToLower()] = VariantDataType.uint32;
			d[typeof(Int64).Name.ToLower()] = VariantDataType.int64;
			d[typeof(UInt64).Name.ToLower()] = VariantDataType.uint64;

			d[typeof(Decimal).Name.ToLower()] = VariantDataType.@decimal;


			d[typeof(Single).Name.ToLower()] = VariantDataType.single;
			d[typeof(Double).Name.ToLower()] = VariantDataType.@double;


			d[typeof(DateTime).Name.ToLower()] = VariantDataType.datetime;

			d[typeof(Guid).Name.ToLower()] = VariantDataType.guid;

			d[typeof(Char).Name.ToLower()] = VariantDataType.@char;
			d[typeof(String).Name.ToLower()] = VariantDataType.@string;

			return d;
		}

		/// <summary>
		/// Built once during type initialization and only read afterwards.
		/// </summary>
		private static readonly Dictionary<String, VariantDataType> VariantTypes = BuildVariantTypesTable();

		public static VariantDataType GetVariantType(Type dataType)
		{
			// An array is looked up by its element type, so Int32[] yields the key "int32".
			String name = dataType.IsArray ? dataType.GetElementType().Name.ToLower() : dataType.Name.ToLower();

			VariantDataType variantType;
			// Any type missing from the table is treated as a string.
			if (!VariantTypes.TryGetValue(name, out variantType))
				return VariantDataType.@string;

			// Only byte and sbyte arrays become binary. Other arrays keep their element's kind,
			// for example Int32[] gives int32.
			if (dataType.IsArray && (variantType == VariantDataType.@byte || variantType == VariantDataType.@sbyte))
				return VariantDataType.binary;

			return variantType;
		}

		public static String SerializeVariant(VariantDataType variantType, Object variantValue)
		{
			switch (variantType)
			{
				case VariantDataType.boolean:
					// Booleans are written as "1" and "0" rather than True and False.
					return (Convert.ToBoolean(variantValue) ? "1" : "0");

				case VariantDataType.datetime:
					// Milliseconds are kept and no zone suffix is written, e.g.
					// 2013-05-07T14:03:09.120, with these separators whatever the user's locale.
					return String.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", Convert.ToDateTime(variantValue));
				case VariantDataType.guid:
					// "D" gives the 36-character hyphenated form, here uppercased.
					return ((Guid)variantValue).ToString("D").ToUpper();

				case VariantDataType.binary:
					return Convert.ToBase64String((Byte[])variantValue);

				default:
					// The invariant culture keeps '.' as the decimal separator for numbers.
					return Convert.ToString(variantValue, CultureInfo.InvariantCulture);
			}
		}

		public static String SerializeVariant(Object variantValue)
		{
			// Null in gives null out, since no type can be taken from a null value.
			if (variantValue == null)
				return null;

			return SerializeVariant(GetVariantType(variantValue.GetType()), variantValue);
		}

		#region SQL serialization

		/// <summary>
		/// Maps each 4-bit value 0 to 15 to its uppercase hex digit.
		/// </summary>
		private static readonly Dictionary<Int32, Char> HexMap = BuildHexMap();

		private static Dictionary<Int32, Char> BuildHexMap()
		{
			Dictionary<Int32, Char> hexMap = new Dictionary<Int32, Char>();

			hexMap[0x0] = '0';
			hexMap[0x1] = '1';
			hexMap[0x2] = '2';
			hexMap[0x3] = '3';
			hexMap[0x4] = '4';
			hexMap[0x5] = '5';
			hexMap[0x6] = '6';
			hexMap[0x7] = '7';
			hexMap[0x8] = '8';
			hexMap[0x9] = '9';
			hexMap[0xA] = 'A';
			hexMap[0xB] = 'B';
			hexMap[0xC] = 'C';
			hexMap[0xD] = 'D';
			hexMap[0xE] = 'E';
			hexMap[0xF] = 'F';

			return hexMap;
		}

		/// <summary>
		/// Each byte becomes two hex digits after a "0x" prefix. For example {0x1F, 0xA0}: 0x1F
		/// &gt;&gt; 4 &amp; 15 = 1 gives '1' and 0x1F &amp; 15 = 15 gives 'F', so the result is
		/// "0x1FA0". Null or empty input gives an empty quoted string, ''.
		/// </summary>
		public static String ToSqlBinary(Byte[] data)
		{
			StringBuilder sqlString = new StringBuilder();
			if (data != null && data.Length > 0)
			{
				sqlString.Append("0x");

				for (Int32 i = 0; i < data.Length; i++)
				{
					sqlString.Append(HexMap[(data[i] >> 4) & 15]);
					sqlString.Append(HexMap[data[i] & 15]);
				}
			}
			else
				sqlString.Append("''");
			
			return sqlString.ToString();
		}

		/// <summary>
		/// Extension method that writes a quoted literal: eight digits of year, month and day, a
		/// space, then HH:mm:ss. Milliseconds are dropped.
		/// </summary>
		public static String ToSqlDateTime(this DateTime dateTime)
		{
			return String.Format("'{0:0000}{1:00}{2:00} {3:00}:{4:00}:{5:00}'", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);

		}

		#endregion
	}
}
