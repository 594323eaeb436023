using System;
using System.Globalization;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Reads the loosely typed values of info rows, grid cells and activation parameters. A null or
	/// DBNull value gives null, so callers choose their own default with ?? or GetValueOrDefault;
	/// other values are converted with the invariant culture.
	/// </summary>
	internal static class ConvertHelper
	{
		public static Guid? ToGuid(object value)
		{
			if (IsNull(value))
				return null;
			if (value is Guid)
				return (Guid)value;

			byte[] bytes = value as byte[];
			if (bytes != null)
				return new Guid(bytes);

			// Text is parsed with or without braces; empty text counts as no value.
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			return String.IsNullOrEmpty(text) ? (Guid?)null : new Guid(text);
		}

		public static bool? ToBoolean(object value)
		{
			return IsNull(value) ? (bool?)null : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public static int? ToInt32(object value)
		{
			return IsNull(value) ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public static DateTime? ToDateTime(object value)
		{
			return IsNull(value) ? (DateTime?)null : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
		}

		public static decimal? ToDecimal(object value)
		{
			return IsNull(value) ? (decimal?)null : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}

		public static double? ToDouble(object value)
		{
			return IsNull(value) ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		private static bool IsNull(object value)
		{
			return value == null || value is DBNull;
		}
	}
}
