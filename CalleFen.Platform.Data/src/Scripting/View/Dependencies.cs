/*
 * Turns view parameters into SQL Server script fragments and holds the state gathered while
 * generating a view script. ViewParameterBase.CreateParameter picks the scalar or collection form
 * from the parameter's flag bits. Each form supplies a header declaration, an init script and an
 * expression that reads the value, using shared helpers for typed literals, default values and SQL
 * type names. KeySetDataColumnInfo and ScriptGenerationInfo are holders that the generation code
 * fills and clears.
 */
namespace CalleFen.Platform.Data.Scripting.View {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using CalleFen.Platform.Data;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Data.Metadata.ViewModel;
	using CalleFen.Platform.Data.Scripting.SqlQuery;
	using CalleFen.Platform.Data.Metadata;

	internal abstract class ViewParameterBase {
		protected readonly ViewParameter parameter;

		public ViewParameterBase(ViewParameter parameter) {
			this.parameter = parameter;
		}

		public string ContextWord => this.parameter.ContextWord;

		/// <summary>
		/// Flags is a bit set: a parameter with Flags 5 has both Collection and ContextWord set, so
		/// it becomes a ViewCollectionParameter and HasContextWord returns true.
		/// </summary>
		public static ViewParameterBase CreateParameter(ViewParameter parameter) {
			if (!IsCollection(parameter)) {
				return new ViewScalarParameter(parameter);
			} else {
				return new ViewCollectionParameter(parameter);
			}
		}

		public bool HasContextWord() {
			return (parameter.Flags & (int)QueryParameterFlagEnum.ContextWord) == (int)QueryParameterFlagEnum.ContextWord;
		}

		public bool IsCollection() {
			return IsCollection(this.parameter);
		}

		public abstract string GetHeaderScript();

		public abstract string GetInitScript();

		public abstract Expression GetUseExpr();

		private static bool IsCollection(ViewParameter parameter) {
			return (parameter.Flags & (int)QueryParameterFlagEnum.Collection) == (int)QueryParameterFlagEnum.Collection;
		}

		/// <summary>
		/// Renders value as a T-SQL literal of the given type, and null gives an empty string.
		/// Numbers use the invariant culture, so decimals keep a dot. Guids are quoted in
		/// uppercase, and text has its single quotes doubled: O'Neil as Unistring becomes
		/// N'O''Neil'. The value must already have the CLR type that its case casts to, or the cast
		/// throws. The default case covers String and expects a string.
		/// </summary>
		protected static string GetTypedSqlConstant(object value, DataType type) {
			string result = string.Empty;
			if (value != null) {
				switch (type) {
					case DataType.Int:
					case DataType.Float:
					case DataType.Decimal:
						result = Convert.ToString(value, CultureInfo.InvariantCulture);
						break;

					case DataType.Bool:
						result = (bool)value ? "1" : "0";
						break;

					case DataType.UniqueId:
						result = string.Format("'{0}'", ((Guid)value).ToString("D").ToUpper());
						break;

					case DataType.DateTime:
						result = MsSqlConvertHelper.ToSqlDateTime((DateTime)value);
						break;

					case DataType.Binary:
						result = MsSqlConvertHelper.ToSqlBinary((byte[])value);
						break;

					case DataType.Unistring:
						result = string.Format("N'{0}'", ((string)value).Replace("'", "''"));
						break;

					default:
						result = string.Format("'{0}'", ((string)value).Replace("'", "''"));
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// DateTime yields the current local time at the moment of the call. Binary yields null,
		/// which GetTypedSqlConstant renders as an empty string. Unlisted types throw.
		/// </summary>
		protected static object GetDefaultValue(DataType type) {
			switch(type) {
				case DataType.Int:
					return 0;

				case DataType.Bool:
					return false;

				case DataType.DateTime:
					return DateTime.Now;

				case DataType.UniqueId:
					return Guid.Empty;

				case DataType.String:
					return string.Empty;

				case DataType.Unistring:
					return string.Empty;

				case DataType.Float:
					return 0;

				case DataType.Decimal:
					return 0;

				case DataType.Binary:
					return null;

				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}

		/// <summary>
		/// String, Unistring and Binary are declared with a fixed length of 2000.
		/// </summary>
		protected static string GetTargetSqlType(DataType type) {
			switch (type) {
				case DataType.Int:
					return "int";

				case DataType.Bool:
					return "bit";

				case DataType.DateTime:
					return "datetime";

				case DataType.UniqueId:
					return "uniqueidentifier";

				case DataType.String:
					return "varchar(2000)";

				case DataType.Unistring:
					return "nvarchar(2000)";

				case DataType.Float:
					return "float";

				case DataType.Decimal:
					return "decimal";

				case DataType.Binary:
					return "varbinary(2000)";

				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}

		/// <summary>
		/// Bits combined in ViewParameter.Flags and tested by mask, as HasContextWord and
		/// IsCollection do.
		/// </summary>
		internal enum QueryParameterFlagEnum {
			None = 0x0,
			ContextWord = 0x1,
			Hidden = 0x2,
			Collection = 0x4
		}

		internal static class MsSqlConvertHelper {
			private static readonly char[] HexMap = new char[]
			{
				'0', '1', '2', '3', '4', '5', '6', '7',
				'8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
			};

			/// <summary>
			/// Each byte becomes two uppercase hex digits, high nibble first, after a 0x prefix:
			/// bytes 0x0F and 0xA0 give 0x0FA0. Null or empty input gives '' instead.
			/// </summary>
			public static string ToSqlBinary(byte[] data) {
				var sb = new System.Text.StringBuilder();
				if (data != null && data.Length > 0) {
					sb.Append("0x");
					for (int i = 0; i < data.Length; i++) {
						sb.Append(HexMap[data[i] >> 4 & 0xF]);
						sb.Append(HexMap[data[i] & 0xF]);
					}
				} else {
					sb.Append("''");
				}

				return sb.ToString();
			}

			/// <summary>
			/// Writes a quoted yyyyMMdd HH:mm:ss literal; milliseconds are dropped and
			/// DateTime.Kind is not considered.
			/// </summary>
			public static string ToSqlDateTime(DateTime dateTime) {
				return string.Format("'{0:0000}{1:00}{2:00} {3:00}:{4:00}:{5:00}'", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
			}
		}
	}

	/// <summary>
	/// Describes one data column for key set handling; System and SaveInKeySet are not set by the
	/// constructor and default to false.
	/// </summary>
	internal sealed class KeySetDataColumnInfo {
		public KeySetDataColumnInfo() {
		}

		public KeySetDataColumnInfo(Expression fieldExpr, string alias, string keySetColumnName, TypeName keySetColumnType, int viewElementIndex) {
			this.FieldExpression = fieldExpr;
			this.Alias = alias;
			this.KeySetColumnName = keySetColumnName;
			this.SqlType = keySetColumnType;
			this.ViewElementIndex = viewElementIndex;
		}

		public Expression FieldExpression { get; set; }

		public string Alias { get; set; }

		public bool System { get; set; }

		public int ViewElementIndex { get; set; }

		public string KeySetColumnName { get; set; }

		public TypeName SqlType { get; set; }

		public bool SaveInKeySet { get; set; }
	}

	internal sealed class ViewCollectionParameter : ViewParameterBase {
		public ViewCollectionParameter(ViewParameter parameter) : base(parameter) {
		}

		public override string GetHeaderScript() {
			return string.Format("@{0} nvarchar(4000) = {1}", this.parameter.Name, this.GetParameterValue(this.parameter));
		}

		public override string GetInitScript() {
			string tableName = GetTableName();
			var result = new System.Text.StringBuilder();

			result.AppendFormat("DECLARE {0} TABLE ( [Item] {1} )", tableName, GetTargetSqlType(this.parameter.Type));
			result.AppendLine();
			result.AppendFormat("INSERT {0} ([Item]) SELECT [Item] FROM {2}(@{1})", tableName, this.parameter.Name, GetConvertColFunctionName(this.parameter.Type));
			result.AppendLine();

			return result.ToString();
		}

		/// <summary>
		/// Builds a subquery that selects column Item, with an empty alias, from the table variable
		/// aliased tParam. It uses its own SelectExpressionBuilder, so no caller's builder is
		/// touched.
		/// </summary>
		public override Expression GetUseExpr() {
			string aliasName = "tParam";
			var aliasExpr = new VariableExpression(aliasName);

			var selectBuilder = new SelectExpressionBuilder();
			selectBuilder.BeginSelectExpression();
			selectBuilder.AddTable(GetTableName(), aliasName);
			selectBuilder.AddSelectField(ExpressionBuilder.Property(aliasExpr, "Item"), string.Empty);

			return selectBuilder.EndSelectExpression();
		}

		/// <summary>
		/// Built directly rather than through MsSqlNamingRules, so no length limit applies.
		/// </summary>
		private string GetTableName() {
			return string.Format("@{0}Table", this.parameter.Name);
		}

		/// <summary>
		/// Decimal, String, Unistring, Binary and every other type fall back to the string
		/// conversion function.
		/// </summary>
		private static string GetConvertColFunctionName(DataType dbType) {
			switch (dbType) {
				case DataType.UniqueId:
					return "dvfn_get_guid_col";

				case DataType.Int:
					return "dvfn_get_int_col";

				case DataType.Float:
					return "dvfn_get_real_col";

				case DataType.DateTime:
					return "dvfn_get_datetime_col";

				case DataType.Bool:
					return "dvfn_get_bit_col";

				default:
					return "dvfn_get_string_col";
			}
		}

		/// <summary>
		/// The stored value is parsed as Unistring text. When the context word flag is set, the
		/// stored value is ignored and the empty-string default is used instead.
		/// </summary>
		private string GetParameterValue(ViewParameter parameter) {
			object paramValue = this.HasContextWord()
				? GetDefaultValue(DataType.Unistring)
				: ConvertHelper.ParseValue(parameter.Value, ConvertHelper.GetDataType(DataType.Unistring));

			return GetTypedSqlConstant(paramValue, DataType.Unistring);
		}
	}

	/// <summary>
	/// The collections are created once and exposed by reference, so callers add to them directly;
	/// Clear empties all six together.
	/// </summary>
	internal sealed class ScriptGenerationInfo {
		private readonly List<AggregateTable> aggregateTables;
		private readonly List<ConcatenationInfo> concatenationFunctionInfos;
		private readonly List<ExpanderInfo> expanderInfos;
		private readonly HashSet<string> shortcutFields;
		private readonly List<KeySetTableInfo> keySetTableInfos;
		private readonly List<KeySetDataColumnInfo> keySetDataColumnInfos;

		public ScriptGenerationInfo() {
			this.aggregateTables = new List<AggregateTable>();
			this.concatenationFunctionInfos = new List<ConcatenationInfo>();
			this.expanderInfos = new List<ExpanderInfo>();
			this.shortcutFields = new HashSet<string>();
			this.keySetTableInfos = new List<KeySetTableInfo>();
			this.keySetDataColumnInfos = new List<KeySetDataColumnInfo>();
		}

		public HashSet<string> ShortcutFields => this.shortcutFields;

		public List<AggregateTable> AggregateTables => this.aggregateTables;

		public List<ConcatenationInfo> ConcatenationFunctionInfo => this.concatenationFunctionInfos;

		public List<ExpanderInfo> ExpanderInfos => this.expanderInfos;

		public List<KeySetTableInfo> KeySetTableInfos => this.keySetTableInfos;

		public List<KeySetDataColumnInfo> KeySetDataColumnInfos => this.keySetDataColumnInfos;

		/// <summary>
		/// ShortcutFields is cleared here too, so no entries survive a Clear.
		/// </summary>
		public void Clear() {
			this.aggregateTables.Clear();
			this.shortcutFields.Clear();
			this.concatenationFunctionInfos.Clear();
			this.expanderInfos.Clear();
			this.keySetTableInfos.Clear();
			this.keySetDataColumnInfos.Clear();
		}
	}
}
