/*
 * Maps COM VARIANT type codes to short XML type names and back, and converts values to and from
 * invariant XML text for those types. GetXmlValueType and ParseXmlValueType are exact inverses
 * over the 22 listed types. Any other code or name falls back to lpwstr and VT_LPWSTR, so it
 * round-trips as a plain string. GetXmlValue coerces a value with Convert under the invariant
 * culture and then formats it with XmlConvert. ParseXmlValue reads the text back into the matching
 * CLR type, and dates and currency take special encodings on both sides.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.IO.Packaging
{
	// ReSharper disable once InconsistentNaming
	internal static class XmlHelper
	{
		public static string GetXmlValueType(VarEnum valueType)
		{
			switch (valueType)
			{
				case VarEnum.VT_BOOL:
					return "bool";

				case VarEnum.VT_BSTR:
					return "bstr";

				case VarEnum.VT_CLSID:
					return "clsid";

				case VarEnum.VT_CY:
					return "cy";

				case VarEnum.VT_DATE:
					return "date";

				case VarEnum.VT_DECIMAL:
					return "decimal";

				case VarEnum.VT_ERROR:
					return "error";

				case VarEnum.VT_FILETIME:
					return "filetime";

				case VarEnum.VT_I1:
					return "i1";

				case VarEnum.VT_I2:
					return "i2";

				case VarEnum.VT_I4:
					return "i4";

				case VarEnum.VT_I8:
					return "i8";

				case VarEnum.VT_INT:
					return "int";

				case VarEnum.VT_LPSTR:
					return "lpstr";

				case VarEnum.VT_LPWSTR:
					return "lpwstr";

				case VarEnum.VT_R4:
					return "r4";

				case VarEnum.VT_R8:
					return "r8";

				case VarEnum.VT_UI1:
					return "ui1";

				case VarEnum.VT_UI2:
					return "ui2";

				case VarEnum.VT_UI4:
					return "ui4";

				case VarEnum.VT_UI8:
					return "ui8";

				case VarEnum.VT_UINT:
					return "uint";

				// Unlisted codes such as VT_EMPTY are written as lpwstr, so ParseXmlValueType
				// later yields VT_LPWSTR rather than the original code.
				default:
					return "lpwstr";
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "I4" or a null name falls to the default.
		/// </summary>
		public static VarEnum ParseXmlValueType(string valueType)
		{
			switch (valueType)
			{
				case "bool":
					return VarEnum.VT_BOOL;

				case "bstr":
					return VarEnum.VT_BSTR;

				case "clsid":
					return VarEnum.VT_CLSID;

				case "cy":
					return VarEnum.VT_CY;

				case "date":
					return VarEnum.VT_DATE;

				case "decimal":
					return VarEnum.VT_DECIMAL;

				case "error":
					return VarEnum.VT_ERROR;

				case "filetime":
					return VarEnum.VT_FILETIME;

				case "i1":
					return VarEnum.VT_I1;

				case "i2":
					return VarEnum.VT_I2;

				case "i4":
					return VarEnum.VT_I4;

				case "i8":
					return VarEnum.VT_I8;

				case "int":
					return VarEnum.VT_INT;

				case "lpstr":
					return VarEnum.VT_LPSTR;

				case "lpwstr":
					return VarEnum.VT_LPWSTR;

				case "r4":
					return VarEnum.VT_R4;

				case "r8":
					return VarEnum.VT_R8;

				case "ui1":
					return VarEnum.VT_UI1;

				case "ui2":
					return VarEnum.VT_UI2;

				case "ui4":
					return VarEnum.VT_UI4;

				case "ui8":
					return VarEnum.VT_UI8;

				case "uint":
					return VarEnum.VT_UINT;

				default:
					return VarEnum.VT_LPWSTR;
			}
		}

		/// <summary>
		/// Coercing through Convert lets a boxed number or numeric text both work, so "12" or 12
		/// gives "12" for VT_I2. An out-of-range value such as 300 for VT_I1 throws
		/// OverflowException, and a null value becomes 0 for the numeric branches.
		/// </summary>
		public static string GetXmlValue(VarEnum valueType, object value)
		{
			switch (valueType)
			{
				case VarEnum.VT_I1:
				{
					sbyte i1Value = Convert.ToSByte(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(i1Value);
				}

				case VarEnum.VT_I2:
				{
					short i2Value = Convert.ToInt16(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(i2Value);
				}

				// These three codes share 32-bit signed text, and ParseXmlValue groups them the
				// same way, so they read back as int.
				case VarEnum.VT_I4:
				case VarEnum.VT_INT:
				case VarEnum.VT_ERROR:
				{
					int i4Value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(i4Value);
				}

				case VarEnum.VT_I8:
				{
					long i8Value = Convert.ToInt64(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(i8Value);
				}

				case VarEnum.VT_UI1:
				{
					byte ui1Value = Convert.ToByte(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(ui1Value);
				}

				case VarEnum.VT_UI2:
				{
					ushort ui2Value = Convert.ToUInt16(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(ui2Value);
				}

				case VarEnum.VT_UI4:
				case VarEnum.VT_UINT:
				{
					uint ui4Value = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(ui4Value);
				}

				case VarEnum.VT_UI8:
				{
					ulong ui8Value = Convert.ToUInt64(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(ui8Value);
				}

				case VarEnum.VT_R4:
				{
					float r4Value = Convert.ToSingle(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(r4Value);
				}

				case VarEnum.VT_R8:
				{
					double r8Value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(r8Value);
				}

				case VarEnum.VT_BOOL:
				{
					bool boolValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(boolValue);
				}

				case VarEnum.VT_DATE:
				case VarEnum.VT_FILETIME:
				{
					DateTime dateTimeValue = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
					// A local time is converted to UTC before formatting; ParseXmlValue turns it
					// back into local time.
					return XmlConvert.ToString(dateTimeValue, XmlDateTimeSerializationMode.Utc);
				}

				case VarEnum.VT_DECIMAL:
				{
					decimal decimalValue = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
					return XmlConvert.ToString(decimalValue);
				}

				case VarEnum.VT_CY:
				{
					decimal cyValue = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
					// Currency is stored as the OLE Automation scaled 64-bit integer, so 12.34 is
					// written as "123400"; values outside its range throw OverflowException.
					long cyValueBits = Decimal.ToOACurrency(cyValue);
					return XmlConvert.ToString(cyValueBits);
				}

				case VarEnum.VT_CLSID:
				{
					// Unlike the other branches, this one accepts only a Guid or GUID text,
					// through GetGuid.
					Guid guidValue = GetGuid(value);
					return XmlConvert.ToString(guidValue);
				}

				default:
				{
					// A null value yields an empty string, which ParseXmlValue turns into DBNull
					// rather than null.
					return Convert.ToString(value, CultureInfo.InvariantCulture);
				}
			}
		}

		/// <summary>
		/// Null or empty text returns DBNull.Value, not null, so callers must test for DBNull.
		/// Malformed text throws FormatException from XmlConvert, and out-of-range text throws
		/// OverflowException.
		/// </summary>
		public static object ParseXmlValue(VarEnum valueType, string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return DBNull.Value;
			}

			switch (valueType)
			{
				case VarEnum.VT_I1:
				{
					sbyte i1Value = XmlConvert.ToSByte(value);
					return i1Value;
				}

				case VarEnum.VT_I2:
				{
					short i2Value = XmlConvert.ToInt16(value);
					return i2Value;
				}

				case VarEnum.VT_I4:
				case VarEnum.VT_INT:
				case VarEnum.VT_ERROR:
				{
					int i4Value = XmlConvert.ToInt32(value);
					return i4Value;
				}

				case VarEnum.VT_I8:
				{
					long i8Value = XmlConvert.ToInt64(value);
					return i8Value;
				}

				case VarEnum.VT_UI1:
				{
					byte ui1Value = XmlConvert.ToByte(value);
					return ui1Value;
				}

				case VarEnum.VT_UI2:
				{
					ushort ui2Value = XmlConvert.ToUInt16(value);
					return ui2Value;
				}

				case VarEnum.VT_UI4:
				case VarEnum.VT_UINT:
				{
					uint ui4Value = XmlConvert.ToUInt32(value);
					return ui4Value;
				}

				case VarEnum.VT_UI8:
				{
					ulong ui8Value = XmlConvert.ToUInt64(value);
					return ui8Value;
				}

				case VarEnum.VT_R4:
				{
					float r4Value = XmlConvert.ToSingle(value);
					return r4Value;
				}

				case VarEnum.VT_R8:
				{
					double r8Value = XmlConvert.ToDouble(value);
					return r8Value;
				}

				case VarEnum.VT_BOOL:
				{
					bool boolValue = XmlConvert.ToBoolean(value);
					return boolValue;
				}

				case VarEnum.VT_DATE:
				case VarEnum.VT_FILETIME:
				{
					// 'value' stores a dateTime in UTC format so convert it to a local time.
					DateTime dateTimeValue = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Utc).ToLocalTime();
					return dateTimeValue;
				}

				case VarEnum.VT_DECIMAL:
				{
					decimal decimalValue = XmlConvert.ToDecimal(value);
					return decimalValue;
				}

				case VarEnum.VT_CY:
				{
					// The stored integer is cast back to long for FromOACurrency, so "123400"
					// becomes 12.34.
					decimal cyValue = XmlConvert.ToInt64(value);
					decimal cyValueDecimal = Decimal.FromOACurrency((long)cyValue);
					return cyValueDecimal;
				}

				case VarEnum.VT_CLSID:
				{
					Guid guidValue = XmlConvert.ToGuid(value);
					return guidValue;
				}

				default:
				{
					// String types and unknown codes return the text unchanged.
					return value;
				}
			}
		}

		#region Helper Methods

		/// <summary>
		/// Null, an empty string or any other object type yields Guid.Empty, and non-GUID text
		/// throws FormatException from the Guid constructor.
		/// </summary>
		private static Guid GetGuid(object value)
		{
			if (value == null)
			{
				return Guid.Empty;
			}

			if (value is Guid)
			{
				return (Guid)value;
			}

			var guidString = value as string;
			if (!String.IsNullOrEmpty(guidString))
			{
				var guidValue = new Guid(guidString);
				return guidValue;
			}

			return Guid.Empty;
		}

		#endregion
	}
}
