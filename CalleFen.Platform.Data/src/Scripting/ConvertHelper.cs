/*
 * Translates metadata type codes from the search, card and database models into DbDataType values
 * and SQL type names, and turns script literal text into typed CLR values. ParseValue is the entry
 * point for literals. It strips one pair of single quotes, trims, picks a private Parse helper by
 * DbDataType, and turns any failure into a single NotCastedValue error. Each numeric and date
 * helper tries the invariant culture before the current culture. Each helper returns a default
 * value for an empty string instead of failing. The class keeps no mutable state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.Data.Scripting.SqlQuery;

namespace CalleFen.Platform.Data.Scripting
{
    /// <summary>
    ///   Предоставляет преобразовать метаданные между параметрами запросов (<see
    ///   href="Metadata/SearchModel/index.html">Search</see>,<see
    ///   href="Metadata/CardModel/index.html">Card</see>, <see
    ///   href="Metadata/DatabaseModel/index.html">Database</see>)
    /// </summary>
    internal static class ConvertHelper
    {
        /// <summary>
        /// Maps a search-model DataType to its database type. String becomes AnsiString and
        /// Unistring becomes String, so DbDataType.String is the Unicode one. Any value not listed,
        /// including an undefined enum value, throws InvalidDataType naming the dataType parameter.
        /// </summary>
        public static DbDataType GetDataType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Int:
                    return DbDataType.Int;
                case DataType.Bool:
                    return DbDataType.Bit;
                case DataType.DateTime:
                    return DbDataType.DateTime;
                case DataType.UniqueId:
                    return DbDataType.Guid;
                case DataType.String:
                    return DbDataType.AnsiString;
                case DataType.Unistring:
                    return DbDataType.String;
                case DataType.Float:
                    return DbDataType.Double;
                case DataType.Decimal:
                    return DbDataType.Decimal;
                case DataType.Binary:
                    return DbDataType.Binary;
                default:
                    throw ScriptingError.InvalidDataType("dataType", dataType);
            }
        }

        /// <summary>
        /// A known subtype takes precedence over the base field type; only FieldSubtype.None
        /// falls through to the field type mapping.
        /// </summary>
        public static DbDataType GetDataType(FieldType fieldType, FieldSubtype fieldSubType)
        {
          // Example: a field of type String with subtype Employee yields Guid, not AnsiString,
          // because the subtype switch runs instead of the field type switch.
          if (fieldSubType != FieldSubtype.None)
            return GetDataType(fieldSubType);
          else
            return GetDataType(fieldType);
        }

        /// <summary>
        /// Maps a field type on its own to its database type. All the identifier-like types share
        /// Guid, and Enum and Bitmask are stored as Int. Any field type not listed throws
        /// InvalidFieldType.
        /// </summary>
        public static DbDataType GetDataType(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.UniqueId:
                case FieldType.UserId:
                case FieldType.FileId:
                case FieldType.RefId:
                case FieldType.RefCardId:
                case FieldType.Sdid:
                    return DbDataType.Guid;
                case FieldType.Int:
                case FieldType.Enum:
                case FieldType.Bitmask:
                    return DbDataType.Int;
                case FieldType.DateTime:
                    return DbDataType.DateTime;
                case FieldType.Date:
                    return DbDataType.Date;
                case FieldType.Time:
                    return DbDataType.Time;
                case FieldType.String:
                    return DbDataType.AnsiString;
                case FieldType.Text:
                    return DbDataType.AnsiText;
                case FieldType.Unistring:
                    return DbDataType.String;
                case FieldType.Unitext:
                    return DbDataType.Text;
                case FieldType.Bool:
                    return DbDataType.Bit;
                case FieldType.Float:
                    return DbDataType.Double;
                case FieldType.Decimal:
                    return DbDataType.Decimal;
                default:
                    throw ScriptingError.InvalidFieldType("fieldType", fieldType);
            }
        }

        /// <summary>
        /// FieldSubtype.None has no case and throws InvalidFieldSubtype, so a field without a
        /// subtype must go through the two-argument overload. The String subtype gives the Unicode
        /// String type, while FieldType.String gives AnsiString.
        /// </summary>
        public static DbDataType GetDataType(FieldSubtype fieldSubType)
        {
            switch (fieldSubType)
            {
                case FieldSubtype.String:
                    return DbDataType.String;
                case FieldSubtype.DateTime:
                    return DbDataType.DateTime;
                case FieldSubtype.Date:
                    return DbDataType.Date;
                case FieldSubtype.Time:
                    return DbDataType.Time;
                case FieldSubtype.Int:
                    return DbDataType.Int;
                case FieldSubtype.Double:
                    return DbDataType.Double;
                case FieldSubtype.Bool:
                    return DbDataType.Bit;
                case FieldSubtype.Employee:
                case FieldSubtype.Department:
                case FieldSubtype.Group:
                case FieldSubtype.Role:
                case FieldSubtype.Universal:
                case FieldSubtype.PartnerEmployee:
                case FieldSubtype.PartnerDepartment:
                case FieldSubtype.CardRef:
                case FieldSubtype.CardType:
                case FieldSubtype.CardState:
                    return DbDataType.Guid;
                default:
                    throw ScriptingError.InvalidFieldSubtype("fieldSubType", fieldSubType);
            }
        }

        /// <summary>
        /// Builds a type name with size or precision for a field type. It is coarser than
        /// GetDataType(FieldType): Date and Time both become DateTime, Text shares AnsiString and
        /// Size 8000 with String, and Unitext shares String and Size 4000 with Unistring. Decimal
        /// gets Precision 19 and Scale 4. Unlisted types throw InvalidFieldType.
        /// </summary>
        public static TypeName GetTypeName(FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Bool:
                    return new TypeName(DbDataType.Bit);
                case FieldType.Float:
                    return new TypeName(DbDataType.Double);
                case FieldType.Decimal:
                    return new TypeName(DbDataType.Decimal) { Precision = 19, Scale = 4 };
                case FieldType.Int:
                case FieldType.Enum:
                case FieldType.Bitmask:
                    return new TypeName(DbDataType.Int);
                case FieldType.DateTime:
                case FieldType.Date:
                case FieldType.Time:
                    return new TypeName(DbDataType.DateTime);
                case FieldType.UniqueId:
                case FieldType.UserId:
                case FieldType.FileId:
                case FieldType.RefId:
                case FieldType.RefCardId:
                case FieldType.Sdid:
                    return new TypeName(DbDataType.Guid);
                case FieldType.String:
                case FieldType.Text:
                    return new TypeName(DbDataType.AnsiString) { Size = 8000 };
                case FieldType.Unistring:
                case FieldType.Unitext:
                    return new TypeName(DbDataType.String) { Size = 4000 };
                default:
                    throw ScriptingError.InvalidFieldType("fieldType", fieldType);
            }
        }

        /// <summary>
        /// Quote removal and trimming happen before the try block, so value must not be null. Types
        /// with a helper parse the trimmed text. Any other type, such as AnsiString or Text, gets
        /// back the quote-stripped text untrimmed. Example: "' 42 '" with Int gives 42, while "'
        /// abc '" with AnsiString gives " abc ".
        /// </summary>
        public static object ParseValue(string value, DbDataType dataType)
        {
            value = RemoveQuotes(value);
            string stringValue = value.Trim();

            // Every exception from a helper is caught and replaced here. That includes the
            // NotCastedValue each helper throws itself and the format errors from Guid or Base64
            // parsing. The replacement NotCastedValue carries the trimmed text and the DbDataType,
            // so callers always see one error shape.
            try
            {
                switch (dataType)
                {
                    case DbDataType.Bit:
                        return ParseBoolean(stringValue);
                    case DbDataType.Byte:
                        return ParseByte(stringValue);
                    case DbDataType.Short:
                        return ParseInt16(stringValue);
                    case DbDataType.Int:
                        return ParseInt32(stringValue);
                    case DbDataType.Long:
                        return ParseInt64(stringValue);
                    case DbDataType.Single:
                        return ParseSingle(stringValue);
                    case DbDataType.Double:
                        return ParseDouble(stringValue);
                    case DbDataType.Decimal:
                        return ParseDecimal(stringValue);
                    case DbDataType.DateTime:
                        return ParseDateTime(stringValue);
                    case DbDataType.Date:
                        return ParseDate(stringValue);
                    case DbDataType.Time:
                        return ParseTime(stringValue);
                    case DbDataType.Binary:
                        return ParseBinary(stringValue);
                    case DbDataType.Guid:
                        return ParseGuid(stringValue);
                }
            }
            catch (Exception)
            {
                throw ScriptingError.NotCastedValue(stringValue, dataType);
            }

            // Reached only for types with no case in the switch. The untrimmed text keeps any
            // leading and trailing spaces that were inside the quotes.
            return value;
        }

        /// <summary>
        /// Strips one pair of single quotes, and only when both ends are quotes and there are at
        /// least two characters. "''" becomes empty and a lone "'" stays as it is. Doubled quotes
        /// inside are left alone, so "'it''s'" becomes "it''s".
        /// </summary>
        private static string RemoveQuotes(string quotedLine)
        {
            if (quotedLine.Length > 1 && quotedLine[0] == '\'' && quotedLine[quotedLine.Length - 1] == '\'')
                quotedLine = quotedLine.Substring(1, quotedLine.Length - 2);
            return quotedLine;
        }

        #region Конвертация данных

        /// <summary>
        /// The integer helpers share one pattern: an empty string gives 0, then the invariant
        /// culture is tried before the current culture. Text that fits neither, such as "300" for a
        /// byte, throws NotCastedValue. Because ParseValue trims first, an all-space literal also
        /// gives 0.
        /// </summary>
        private static byte ParseByte(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;

            byte result = 0;
            if (Byte.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            if (Byte.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Byte));
        }

        private static short ParseInt16(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;

            Int16 result = 0;
            if (Int16.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            if (Int16.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Int16));
        }

        private static int ParseInt32(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;

            Int32 result = 0;
            if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Int32));
        }

        private static long ParseInt64(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;

            Int64 result = 0;
            if (Int64.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            if (Int64.TryParse(value, NumberStyles.Integer, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Int64));
        }

        /// <summary>
        /// Accepts a sign, a decimal point, an exponent, group separators and surrounding spaces,
        /// but no currency symbol or parentheses. The invariant pass runs first and treats commas
        /// as group separators. So "1,5" yields 15 before the current culture is tried, and "1.5e2"
        /// yields 150.
        /// </summary>
        private static decimal ParseDecimal(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Decimal.Zero;

            Decimal result = Decimal.Zero;
            if (Decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out result))
                return result;
            if (Decimal.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Decimal));
        }

        /// <summary>
        /// Uses the same number styles and culture order as ParseDecimal; an empty string gives 0.
        /// </summary>
        private static float ParseSingle(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0F;

            Single result = 0;
            if (Single.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out result))
                return result;
            if (Single.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Single));
        }

        private static double ParseDouble(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0D;

            Double result = 0;
            if (Double.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out result))
                return result;
            if (Double.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.CurrentCulture, out result))
                return result;

            throw ScriptingError.NotCastedValue(value, typeof(Double));
        }

        /// <summary>
        /// Matches 1, true or yes as true and 0, false or no as false, ignoring case. An empty
        /// string is false, and any other word, such as "on", throws NotCastedValue.
        /// </summary>
        private static bool ParseBoolean(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            if (string.Compare(value, "1", true) == 0 || string.Compare(value, "true", true) == 0 || string.Compare(value, "yes", true) == 0)
                return true;

            if (string.Compare(value, "0", true) == 0 || string.Compare(value, "false", true) == 0 || string.Compare(value, "no", true) == 0)
                return false;

            throw ScriptingError.NotCastedValue(value, typeof(Boolean));
        }

        /// <summary>
        /// An empty string gives Guid.Empty. Malformed text makes the Guid constructor throw, and
        /// ParseValue turns that into NotCastedValue.
        /// </summary>
        private static Guid ParseGuid(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Guid.Empty;

            return new Guid(value);
        }

        /// <summary>
        /// A shared zero-length result for empty binary literals, so no new array is allocated per
        /// call.
        /// </summary>
        private static readonly byte[] NullBytes = new byte[0];
        /// <summary>
        /// Binary literals are Base64 text. Invalid Base64 throws a format error, which ParseValue
        /// rewraps.
        /// </summary>
        private static byte[] ParseBinary(string value)
        {
            if (string.IsNullOrEmpty(value))
                return NullBytes;

            return Convert.FromBase64String(value);
        }

        /// <summary>
        /// An empty string gives DateTime.MinValue. The text is first tried as a date in the
        /// invariant culture, then in the current culture. If both fail, it is tried as a number in
        /// the same culture order and read as an OLE Automation date: whole days plus a fraction of
        /// a day, so a value ending in .5 lands at 12:00. Numbers outside the range FromOADate
        /// accepts throw, and ParseValue rewraps that error.
        /// </summary>
        private static DateTime ParseDateTime(string value)
        {
            if (string.IsNullOrEmpty(value))
                return DateTime.MinValue;

            // This starting value is never used, because TryParse always writes its out argument.
            DateTime result = DateTime.Now;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out result))
                return result;

            double intermediateValue = 0;
            if (Double.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out intermediateValue))
                return DateTime.FromOADate(intermediateValue);
            if (Double.TryParse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.CurrentCulture, out intermediateValue))
                return DateTime.FromOADate(intermediateValue);

            throw ScriptingError.NotCastedValue(value, typeof(DateTime));
        }

        /// <summary>
        /// Keeps only the calendar day of the parsed value and drops the time and the DateTimeKind.
        /// An empty string gives the day of DateTime.MinValue.
        /// </summary>
        private static DateTime ParseDate(string value)
        {
            DateTime result = ParseDateTime(value);
            return new DateTime(result.Year, result.Month, result.Day);
        }

        /// <summary>
        /// Example: the number 1.75 read as an OLE date has a time of day of 18:00. The result is
        /// therefore 18:00 on the first day DateTime can represent.
        /// </summary>
        private static DateTime ParseTime(string value)
        {
            DateTime result = ParseDateTime(value);
            // время может браться из разных дат - выводим в одну
            return new DateTime(result.TimeOfDay.Ticks);
        }

        #endregion

        #region Sql Production

        private static class SqlDefaults
        {
            public const double MinDateTime = -53690; // минимальная дата Мсвара
            public const double MaxDateTime = 2958463; // максимальная дата Мсвара
            public const int MinYear = 1753; // минимальный год Сиквела
            public const int BaseYear = 1900; // год нулевой даты Сиквела
            public const int MaxYear = 9999; // максимальный год Сиквела
        }

        #endregion
    }
}
