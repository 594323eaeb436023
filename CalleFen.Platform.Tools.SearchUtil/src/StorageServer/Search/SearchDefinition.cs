/*
 * Builds typed query parameters from card-field metadata or from search-model parameter
 * definitions. Each subclass parses the incoming string once in its constructor. It then exposes
 * an SQL type name, a System.Data.DbType, the parsed value and an SQL literal through ToString.
 * The two CreateParameter factories hold the mapping from metadata kinds to parameter classes and
 * are the expected way to get instances.
 */
using System;
using System.Globalization;
using System.Xml;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Helpers;
using FieldType = CalleFen.Platform.Data.Metadata.CardModel.FieldType;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Alias holds the name given to the factory and cannot change after construction.
	/// </summary>
	internal abstract class SearchParameter
	{
		public readonly String Alias;

		protected SearchParameter(String alias)
		{
			Alias = alias;
		}

		/// <summary>
		/// With no subtype, the field type picks the class. Otherwise the subtype alone decides and
		/// the field type is ignored. Any kind not listed throws an InternalFailure exception.
		/// </summary>
		public static SearchParameter CreateParameter(String name, FieldType type, FieldSubtype subType, String data)
		{
			if (subType == FieldSubtype.None)
			{
				switch (type)
				{
					case FieldType.RefId:
					case FieldType.UniqueId:
					// Sdid fields are bound as GUID parameters, so their data must parse as a
					// Guid.
					case FieldType.Sdid:
					case FieldType.RefCardId:
					case FieldType.UserId:
					case FieldType.FileId:
						// Empty data becomes Guid.Empty; other text must parse as a Guid.
						return new GuidParameter(name, data);
					case FieldType.Bool:
						return new BoolParameter(name, data);
					case FieldType.Bitmask:
					case FieldType.Int:
					case FieldType.Enum:
						return new IntParameter(name, data);
					case FieldType.Float:
						return new FloatParameter(name, data);
					case FieldType.Decimal:
						return new DecimalParameter(name, data);
					case FieldType.Date:
					case FieldType.DateTime:
					case FieldType.Time:
						// The field type is passed on so that Time values have their date part
						// removed.
						return new DateTimeParameter(name, data, type);
					case FieldType.Text:
					case FieldType.String:
						// Text and String become ANSI char parameters, while the Uni kinds below
						// become nchar.
						return new StringParameter(name, data);
					case FieldType.Unitext:
					case FieldType.Unistring:
						return new NStringParameter(name, data);
					default:
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldType);
				}
			}
			else
			{
				// Date-like subtypes pick the matching FieldType, so the same Time trimming
				// applies as for field types.
				switch (subType)
				{
					case FieldSubtype.String:
						return new NStringParameter(name, data);
					case FieldSubtype.Time:
						return new DateTimeParameter(name, data, FieldType.Time);
					case FieldSubtype.DateTime:
						return new DateTimeParameter(name, data, FieldType.DateTime);
					case FieldSubtype.Date:
						return new DateTimeParameter(name, data, FieldType.Date);
					case FieldSubtype.Int:
						return new IntParameter(name, data);
					case FieldSubtype.Double:
						// The Double subtype maps to a double-based FloatParameter, while the
						// Decimal field type maps to DecimalParameter.
						return new FloatParameter(name, data);
					case FieldSubtype.Bool:
						return new BoolParameter(name, data);
					case FieldSubtype.CardRef:
					case FieldSubtype.CardType:
					case FieldSubtype.CardState:
					case FieldSubtype.Universal:
					case FieldSubtype.Employee:
					case FieldSubtype.Role:
					case FieldSubtype.Department:
					case FieldSubtype.Group:
					case FieldSubtype.PartnerEmployee:
					case FieldSubtype.PartnerDepartment:
						// Every reference-like subtype is bound as a GUID.
						return new GuidParameter(name, data);
					default:
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldSubType);
				}
			}
		}

		/// <summary>
		/// Decimal maps to exact decimal and Float maps to double.
		/// </summary>
		public static SearchParameter CreateParameter(CalleFen.Platform.Data.Metadata.SearchModel.SearchParameter paramDef)
		{
			// Only eight DataType values are handled. Any other value throws, using the
			// invalid-subtype message.
			switch (paramDef.Type)
			{
				case DataType.Bool:
					return new BoolParameter(paramDef.Name, paramDef.Value);
				case DataType.Int:
					return new IntParameter(paramDef.Name, paramDef.Value);
				case DataType.Float:
					return new FloatParameter(paramDef.Name, paramDef.Value);
				case DataType.Decimal:
					return new DecimalParameter(paramDef.Name, paramDef.Value);
				case DataType.DateTime:
					// Always given the DateTime kind, so no time-of-day trimming happens here.
					return new DateTimeParameter(paramDef.Name, paramDef.Value, FieldType.DateTime);
				case DataType.UniqueId:
					return new GuidParameter(paramDef.Name, paramDef.Value);
				case DataType.String:
					return new StringParameter(paramDef.Name, paramDef.Value);
				case DataType.Unistring:
					return new NStringParameter(paramDef.Name, paramDef.Value);
				default:
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldSubType);
			}
		}

		/// <summary>
		/// SQL type text used in declarations, such as "int" or "char(3)".
		/// </summary>
		public abstract String Type { get; }
		public abstract System.Data.DbType DbType{ get ;}
		public abstract Object Value { get; }
		/// <summary>
		/// Zero except for the string classes, where it is the text length.
		/// </summary>
		public virtual Int32 Size { get { return 0; } }
		public String ContextWord { get; set; }
		/// <summary>
		/// No subclass shown overrides this, so each one reports false.
		/// </summary>
		public virtual Boolean IsCollection { get { return false; } }
	}

	internal sealed class DateTimeParameter : SearchParameter
	{
		// возможны типы
		//	double - для дат отсчитанных от начала эпохи. Например - 0 для полуночи 1 января 1900
		//  DateTime
		private Object _data;

		/// <summary>
		/// Parsing tries three things in order. First an invariant number; then an invariant
		/// DateTime, where null or empty gives DateTime.Now; and finally the raw string is kept as
		/// is. A null input fails the number parse and falls through to DateTime.Now.
		/// </summary>
		public DateTimeParameter(String name, String data, FieldType type)
			: base(name)
		{
			try
			{
				_data = Double.Parse(data, NumberFormatInfo.InvariantInfo);
			}
			catch
			{
				try
				{
					_data = String.IsNullOrEmpty(data) ? DateTime.Now : DateTime.Parse(data, CultureInfo.InvariantCulture);
				}
				catch
				{
					_data = data;
				}
			}

			// For Time only the time of day is kept, whichever form was parsed.
			if (type == FieldType.Time)
			{
				if (_data is double)
					_data = Math.Abs((double) _data - checked((Int32) (double) _data));
				else if (_data is DateTime)
				{
					DateTime dt = (DateTime) _data;
					// The clock fields, milliseconds included, are moved onto the fixed base date
					// used here.
					_data = new DateTime(1900, 1, 1, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
				}
			}
		}

		public override String Type
		{
			// Numbers are typed "real". Both DateTime values and the raw-string fallback are typed
			// "datetime".
			get { return _data is double ? "real" : "datetime"; }
		}

		public override System.Data.DbType DbType { get { return _data is double ? System.Data.DbType.Double : System.Data.DbType.DateTime; } }

		public override Object Value
		{
			get { return _data; }
		}

		public override String ToString()
		{
			// DateTime is written at seconds precision by ToSqlDateTime and numbers as invariant
			// text. Any unparsed string is quoted with its single quotes doubled, so a'b becomes
			// 'a''b'.
			if (_data is DateTime)
				return ConvertHelper.ToSqlDateTime((DateTime)_data);
			if (_data is double)
				return Convert.ToString(_data, CultureInfo.InvariantCulture);
			return String.Format("'{0}'", Convert.ToString(_data, CultureInfo.InvariantCulture).Replace("'", "''"));
		}
	}

	internal sealed class IntParameter : SearchParameter
	{
		private Int32 _data;

		public IntParameter(String name, String data) : base(name)
		{
			// Null or empty becomes 0. Other text must parse as Int32, otherwise Parse throws.
			_data = String.IsNullOrEmpty(data) ? 0 : Int32.Parse(data);
		}

		public override String Type { get { return "int"; } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.Int32; } }
		public override Object Value { get { return _data; } }

		public override String ToString()
		{
			return Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	internal sealed class GuidParameter : SearchParameter
	{
		private Guid _data;

		public GuidParameter(String name, String data) : base(name)
		{
			_data = String.IsNullOrEmpty(data) ? Guid.Empty : new Guid(data);
		}
		
		public override String Type { get { return "uniqueidentifier"; } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.Guid; } }
		public override Object Value { get { return _data; } }

		public override String ToString()
		{
			// Guid's "D" format writes lowercase hex, unlike SerializeVariant, which uppercases.
			return String.Format("'{0:D}'", _data);
		}
	}

	internal sealed class FloatParameter : SearchParameter
	{
		private Double _data;

		public FloatParameter(String name, String data) : base(name)
		{
			// Null or empty becomes 0. Other text is parsed with invariant rules, so '.' is the
			// decimal point.
			if (String.IsNullOrEmpty(data))
				_data = 0;
			else
				_data = Double.Parse(data, NumberFormatInfo.InvariantInfo);
		}

		public override String Type { get { return "float"; } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.Double; } }
		public override Object Value { get { return _data; } }

		public override String ToString()
		{
			return Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	internal sealed class BoolParameter : SearchParameter
	{
		private Boolean _data;

		public BoolParameter(String name, String data)
			: base(name)
		{
			// Accepts 1/true/yes and 0/false/no in any case, and treats null or empty as false.
			// Any other text throws with the value in the message.
			if (String.Compare(data, "1", true) == 0 || String.Compare(data, "true", true) == 0 || String.Compare(data, "yes", true) == 0)
				_data = true;
			else if (String.IsNullOrEmpty(data) || String.Compare(data, "0", true) == 0 || String.Compare(data, "false", true) == 0 || String.Compare(data, "no", true) == 0)
				_data = false;
			else throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidBooleanValue, data);
		}

		public override String Type { get { return "bit"; } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.Boolean; } }
		public override Object Value { get { return _data; } }

		public override String ToString()
		{
			return _data ? "1" : "0";
		}
	}

	internal class DecimalParameter : SearchParameter
	{
		private Decimal _data;

		public DecimalParameter(String name, String data) : base(name)
		{
			// Пока без экспоненциальной записи
			_data = String.IsNullOrEmpty(data) ? 0 : Decimal.Parse(data, NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// The SQL type is fixed at precision 19, scale 4, whatever the parsed value.
		/// </summary>
		public override String Type { get { return "decimal(19, 4)"; } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.Decimal; } }
		public override Object Value { get { return _data; } }

		public override String ToString()
		{
			return Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	internal class StringParameter : SearchParameter
	{
		private String _data;

		public StringParameter(String name, String data) : base(name)
		{
			_data = data;
		}

		/// <summary>
		/// The length comes from the value, so "abc" gives char(3) and an empty string gives plain
		/// "char".
		/// </summary>
		public override String Type { get { return _data.Length == 0 ? "char" : String.Format("char({0})", _data.Length); } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.AnsiStringFixedLength; } }
		public override Object Value { get { return _data; } }
		public override Int32 Size { get { return _data.Length; } }

		public override String ToString()
		{
			// Single quotes are doubled so the value stays one quoted literal.
			return String.Format("'{0}'", _data.Replace("'", "''"));
		}
	}

	internal class NStringParameter : SearchParameter
	{
		private String _data;

		public NStringParameter(String name, String data): base(name)
		{
			_data = data;
		}

		/// <summary>
		/// Same length rule as StringParameter, but with nchar for Unicode text.
		/// </summary>
		public override String Type { get { return _data.Length == 0 ? "nchar" : String.Format("nchar({0})", _data.Length); } }
		public override System.Data.DbType DbType { get { return System.Data.DbType.StringFixedLength; } }
		public override Object Value { get { return _data; } }
		public override Int32 Size { get { return _data.Length; } }

		public override String ToString()
		{
			// The N prefix marks the literal as Unicode, and quotes are doubled as in
			// StringParameter.
			return String.Format("N'{0}'", _data.Replace("'", "''"));
		}
	}
}
