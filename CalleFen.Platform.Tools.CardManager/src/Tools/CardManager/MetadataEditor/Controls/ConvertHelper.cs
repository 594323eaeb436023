using System;
using System.Globalization;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Reads the values the editors show as text. Blank text reads as the type's empty value.
	/// </summary>
	internal static class ConvertHelper
	{
		public static Guid ParseGuid(string value)
		{
			return string.IsNullOrWhiteSpace(value) ? Guid.Empty : new Guid(value.Trim());
		}

		public static int ParseInt32(string value)
		{
			return string.IsNullOrWhiteSpace(value) ? 0 : int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A constant as the user typed it (in the current culture), written the way the metadata
		/// stores it: numbers and dates in the invariant culture, booleans as "true" or "false",
		/// identifiers in the "D" format. Text that is no value of the type throws.
		/// </summary>
		public static string Normalize(DataType type, string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			string text = value.Trim();
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo invariant = CultureInfo.InvariantCulture;
			switch (type)
			{
				case DataType.Int:
					return int.Parse(text, NumberStyles.Integer, culture).ToString(invariant);
				case DataType.Bool:
					return ParseBoolean(text) ? "true" : "false";
				case DataType.DateTime:
					return DateTime.Parse(text, culture).ToString("s", invariant);
				case DataType.UniqueId:
					return new Guid(text).ToString("D");
				case DataType.Float:
					return double.Parse(text, NumberStyles.Float, culture).ToString("R", invariant);
				case DataType.Decimal:
					return decimal.Parse(text, NumberStyles.Number, culture).ToString(invariant);
				case DataType.Binary:
					return Convert.ToBase64String(Convert.FromBase64String(text));
				default:
					return value;
			}
		}

		private static bool ParseBoolean(string value)
		{
			if (value == "1")
				return true;
			if (value == "0")
				return false;

			return bool.Parse(value);
		}
	}
}
