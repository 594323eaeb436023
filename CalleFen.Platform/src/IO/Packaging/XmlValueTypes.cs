/*
 * Names of the typed value elements used for document property values, such as i4 or lpwstr;
 * InfoPathPropertyInfo.ValueType is documented to take these values.
 */
namespace CalleFen.Platform.IO.Packaging
{
	internal static class XmlValueTypes
	{
		/// <summary>
		/// Each value is an element's local name, so its spelling and case must match exactly.
		/// </summary>
		public const string Bool     = "bool";
		public const string Bstr     = "bstr";
		public const string Clsid    = "clsid";
		public const string CY       = "cy";
		public const string Date     = "date";
		public const string Decimal  = "decimal";
		public const string Error    = "error";
		public const string FileTime = "filetime";
		public const string I1       = "i1";
		public const string I2       = "i2";
		public const string I4       = "i4";
		public const string I8       = "i8";
		public const string Int      = "int";
		public const string LPStr    = "lpstr";
		public const string LPWStr   = "lpwstr";
		public const string R4       = "r4";
		public const string R8       = "r8";
		public const string UI1      = "ui1";
		public const string UI2      = "ui2";
		public const string UI4      = "ui4";
		public const string UI8      = "ui8";
		public const string UInt     = "uint";
	}
}
