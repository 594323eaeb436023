/*
 * Turns string search values into typed SQL parameters that each report an alias, an SQL type
 * name, a DbType, a value, a size and a literal form through ToString. There is one subclass per
 * value kind, and each parses its string in the constructor. Two factory overloads pick the
 * subclass: one from a field type and subtype pair, the other from a search-model parameter
 * definition. Numbers, decimals and dates are parsed with invariant culture. Collection parameters
 * keep the raw string and describe their member type separately.
 */
using System;
using System.Data;
using System.Globalization;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Abstract search parameter
	/// </summary>
	internal abstract class SearchParameter
	{
		public readonly string Alias;
		/// <summary>
		/// SQL type name of the parameter, for example "int", "char(3)" or "nvarchar(4000)".
		/// </summary>
		public abstract string Type { get; }
		public abstract DbType DbType { get; }
		public abstract object Value { get; }

		protected SearchParameter(string alias)
		{
			Alias = alias;
		}

		/// <summary>
		/// Zero unless overridden. The string parameters return their text length and the
		/// collection parameter returns 4000.
		/// </summary>
		public virtual int Size
		{
			get { return 0; }
		}

		/// <summary>
		/// Set only by the definition-based factory, where it holds the same raw value string when
		/// the ContextWord flag is present and null otherwise.
		/// </summary>
		public string ContextWord { get; set; }

		/// <summary>
		/// Only CollectionParameter overrides these three members, so the uniqueidentifier and Guid
		/// defaults describe no real member for other kinds.
		/// </summary>
		public virtual bool IsCollection { get { return false; } }
		public virtual string CollectionMemberType { get { return "uniqueidentifier";} }
		public virtual DbType DbCollectionMemberType { get { return DbType.Guid; } }

		//--------------------------------------------------------------------
		public static SearchParameter CreateParameter(string name, FieldType type, FieldSubtype subType, string data)
		{
			// The subtype wins, and the field type is consulted only when the subtype is None. For
			// example, an Int field with subtype String becomes an NStringParameter.
			switch (subType)
			{
				case FieldSubtype.None:
					switch (type)
					{
						case FieldType.UniqueId:
						case FieldType.RefId:
						case FieldType.FileId:
						case FieldType.RefCardId:
						case FieldType.Sdid:
						case FieldType.UserId:
							return new GuidParameter(name, data);
						case FieldType.Int:
						case FieldType.Bitmask:
						case FieldType.Enum:
							return new IntParameter(name, data);
						case FieldType.Date:
						case FieldType.DateTime:
						case FieldType.Time:
							return new DateTimeParameter(name, data, type);
						case FieldType.String:
						case FieldType.Text:
							return new StringParameter(name, data);
						case FieldType.Unistring:
						case FieldType.Unitext:
							return new NStringParameter(name, data);
						case FieldType.Bool:
							return new BoolParameter(name, data);
						case FieldType.Float:
							return new FloatParameter(name, data);
						case FieldType.Decimal:
							return new DecimalParameter(name, data);
					}
					// Reached for any field type the inner switch does not list, because the
					// matching cases return and the rest fall out of the switch.
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldType);
				case FieldSubtype.String:
					return new NStringParameter(name, data);
				case FieldSubtype.Date:
					return new DateTimeParameter(name, data, FieldType.Date);
				case FieldSubtype.Time:
					return new DateTimeParameter(name, data, FieldType.Time);
				case FieldSubtype.DateTime:
					return new DateTimeParameter(name, data, FieldType.DateTime);
				case FieldSubtype.Int:
					return new IntParameter(name, data);
				case FieldSubtype.Double:
					return new FloatParameter(name, data);
				case FieldSubtype.Bool:
					return new BoolParameter(name, data);
				// All reference-like subtypes carry an identifier and so become GuidParameter.
				case FieldSubtype.CardRef:
				case FieldSubtype.Employee:
				case FieldSubtype.Group:
				case FieldSubtype.Universal:
				case FieldSubtype.CardState:
				case FieldSubtype.Role:
				case FieldSubtype.Department:
				case FieldSubtype.PartnerEmployee:
				case FieldSubtype.PartnerDepartment:
				case FieldSubtype.CardType:
					return new GuidParameter(name, data);
				default:
					throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldSubType);
			}
		}

		public static SearchParameter CreateParameter(CalleFen.Platform.Data.Metadata.SearchModel.SearchParameter paramDef)
		{
			SearchParameter sqlParam = null;
			// The Collection flag is checked before the type, so a collection of any DataType
			// keeps its value as one raw string.
			if ((paramDef.Flags & SearchParameterFlags.Collection) != 0)
			{
				sqlParam = new CollectionParameter(paramDef.Name, paramDef.Value, paramDef.Type);
			}
			else
			{
				switch (paramDef.Type)
				{
					case DataType.Bool:
						sqlParam = new BoolParameter(paramDef.Name, paramDef.Value);		   
						break;		  
					case DataType.Int:
						sqlParam = new IntParameter(paramDef.Name, paramDef.Value);
						break;			  
					case DataType.Float:
						sqlParam = new FloatParameter(paramDef.Name, paramDef.Value);  
						break;		   
					case DataType.Decimal:
						sqlParam = new DecimalParameter(paramDef.Name, paramDef.Value);
						break;
					case DataType.DateTime:
						sqlParam = new DateTimeParameter(paramDef.Name, paramDef.Value, FieldType.DateTime);
						break;		 
					case DataType.UniqueId:
						sqlParam = new GuidParameter(paramDef.Name, paramDef.Value);
						break;
					case DataType.String:
						sqlParam = new StringParameter(paramDef.Name, paramDef.Value);
						break;		  
					case DataType.Unistring:
						sqlParam = new NStringParameter(paramDef.Name, paramDef.Value);
						break;
					default:
						throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidFieldSubType);
				}
			}
			sqlParam.ContextWord = (paramDef.Flags & SearchParameterFlags.ContextWord) != 0 ? paramDef.Value : null;
			return sqlParam;
		}
	}

	//--------------------------------------------------------------------
	internal sealed class DateTimeParameter : SearchParameter
	{
		/// <summary>
		/// Holds a double, a DateTime, or the original string when neither parse succeeds.
		/// </summary>
		private object _data;

		public DateTimeParameter(string name, string data, FieldType type)
			: base(name)
		{
			try
			{
				// Numeric text is tried first. For example, "40000.5" becomes the double 40000.5
				// and the parameter reports the type "real".
				_data = double.Parse(data, NumberFormatInfo.InvariantInfo);
			}
			catch
			{
				try
				{
					// A null or empty value fails double.Parse and then becomes the current local
					// time. Other text is parsed as an invariant-culture date, and if that also
					// fails, the raw string is kept.
					_data = string.IsNullOrEmpty(data) ?
						DateTime.Now : DateTime.Parse(data, CultureInfo.InvariantCulture);
				}
				catch
				{
					_data = data;
				}
			}
			if (type == FieldType.Time)
				if (_data is double)
				{
					// For a time, only the fractional part is kept as a positive value: 40000.75
					// gives 0.75, and -1.25 gives 0.25.
					_data = Math.Abs(((double) _data) - Math.Truncate((double) _data));
				}
				else
					if (_data is DateTime)
					{
						DateTime value = (DateTime) _data;
						// For a time, the date is replaced by 1 January 1900 while the time of
						// day, down to milliseconds, is kept.
						_data = new DateTime(1900, 1, 1, value.Hour, value.Minute, value.Second, value.Millisecond);
					}
		}

		public override string Type
		{
			// A kept raw string also reports "datetime", because only a double gives "real".
			get { return (_data is double) ? "real" : "datetime"; }
		}

		public override DbType DbType
		{
			get { return (_data is double) ? DbType.Double : DbType.DateTime; }
		}
		public override object Value
		{
			get { return _data; }
		}

		public override string ToString()
		{
			// Dates go through ConvertHelper.ToSqlDateTime. Doubles and raw strings use invariant
			// text, so a decimal point is always a dot.
			return (_data is DateTime) ?
			       ConvertHelper.ToSqlDateTime((DateTime) _data) :
			       Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	//--------------------------------------------------------------------
	internal sealed class IntParameter : SearchParameter
	{
		private int _data;

		public IntParameter(string name, string data)
			: base(name)
		{
			// A null or empty value gives 0. Any other text must parse as an int, or int.Parse
			// throws.
			_data = (string.IsNullOrEmpty(data)) ? 0 : int.Parse(data);
		}

		public override string Type
		{
			get { return "int"; }
		}

		public override DbType DbType
		{
			get { return DbType.Int32; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override string ToString()
		{
			return Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	//--------------------------------------------------------------------
	internal sealed class GuidParameter : SearchParameter
	{
		private Guid _data;

		public GuidParameter(string name, string data)
			: base(name)
		{
			// A null or empty value gives Guid.Empty. Other text must be a valid Guid, or the
			// constructor throws.
			_data = (string.IsNullOrEmpty(data)) ? Guid.Empty : new Guid(data);
		}

		public override string Type
		{
			get { return "uniqueidentifier"; }
		}

		public override DbType DbType
		{
			get { return DbType.Guid; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override string ToString()
		{
			// Format D writes the hyphenated 36-character form, wrapped in single quotes as an SQL
			// literal.
			return string.Format("'{0:D}'", _data);
		}
	}

	//--------------------------------------------------------------------
	internal sealed class FloatParameter : SearchParameter
	{
		private double _data;

		public FloatParameter(string name, string data)
			: base(name)
		{
			// Invariant culture means "1.5" parses as one and a half whatever the server culture
			// is.
			_data = (string.IsNullOrEmpty(data)) ? 0 : double.Parse(data, NumberFormatInfo.InvariantInfo);
		}

		public override string Type
		{
			get { return "float"; }
		}

		public override DbType DbType
		{
			get { return DbType.Double; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override string ToString()
		{
			return Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	//--------------------------------------------------------------------
	internal sealed class BoolParameter : SearchParameter
	{
		private bool _data;

		public BoolParameter(string name, string data)
			: base(name)
		{
			// Comparisons ignore case, so "Yes" and "TRUE" are true. A null value fails these
			// three tests and then matches IsNullOrEmpty, giving false. Any other text, such as
			// "2", throws.
			if (string.Compare(data, "1", true) == 0 || string.Compare(data, "true", true) == 0 ||
				string.Compare(data, "yes", true) == 0)
				_data = true;
			else if (string.IsNullOrEmpty(data) || string.Compare(data, "0", true) == 0 ||
				string.Compare(data, "false", true) == 0 || string.Compare(data, "no", true) == 0)
				_data = false;
			else
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidBooleanValue, data);
		}

		public override string Type
		{
			get { return "bit"; }
		}

		public override DbType DbType
		{
			get { return DbType.Boolean; }
		}
		public override object Value
		{
			get { return _data; }
		}

		public override string ToString()
		{
			return (_data) ? "1" : "0";
		}
	}

	//--------------------------------------------------------------------
	internal class DecimalParameter : SearchParameter
	{
		private decimal _data;

		public DecimalParameter(string name, string data)
			: base(name)
		{
			_data = (string.IsNullOrEmpty(data)) ? 0 : decimal.Parse(data, NumberFormatInfo.InvariantInfo);
		}

		public override string Type
		{
			// Fixed precision 19 and scale 4, matching the decimal member type CollectionParameter
			// reports.
			get { return "decimal(19, 4)"; }
		}

		public override DbType DbType
		{
			get { return DbType.Decimal; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override string ToString()
		{
			return Convert.ToString(_data, CultureInfo.InvariantCulture);
		}
	}

	//--------------------------------------------------------------------
	internal class StringParameter : SearchParameter
	{
		private string _data;

		public StringParameter(string name, string data)
			: base(name)
		{
			_data = data;
		}

		public override string Type
		{
			// The length is taken from the value: "abc" gives char(3), and an empty value gives
			// plain "char".
			get { return (_data.Length == 0) ? "char" : String.Format("char({0})", _data.Length); }
		}

		public override DbType DbType
		{
			get { return DbType.AnsiStringFixedLength; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override int Size
		{
			get { return _data.Length; }
		}

		public override string ToString()
		{
			// Single quotes are doubled so the literal stays closed: it's becomes 'it''s'.
			return String.Format("'{0}'", _data.Replace("'", "''"));
		}
	}

	//--------------------------------------------------------------------
	internal class NStringParameter : SearchParameter
	{
		private string _data;

		public NStringParameter(string name, string data)
			: base(name)
		{
			_data = data;
		}

		public override string Type
		{
			// The same length rule as StringParameter, but for the Unicode nchar type.
			get { return (_data.Length == 0) ? "nchar" : String.Format("nchar({0})", _data.Length); }
		}

		public override DbType DbType
		{
			get { return DbType.StringFixedLength; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override int Size
		{
			get { return _data.Length; }
		}

		public override string ToString()
		{
			// The N prefix marks a Unicode literal, and quotes are doubled as in StringParameter.
			return String.Format("N'{0}'", _data.Replace("'", "''"));
		}
	}

	//--------------------------------------------------------------------
	internal class CollectionParameter : SearchParameter
	{
		private string _data;
		/// <summary>
		/// The member type, fixed at construction from the DataType of the definition.
		/// </summary>
		private readonly DbType _type;

		public CollectionParameter(string name, string data, DataType type)
			: base(name)
		{
			_data = data;
			_type = DataTypeToDbType(type);
		}

		public override string Type
		{
			// The whole collection travels as one nvarchar(4000) string, whatever its member type.
			get { return "nvarchar(4000)"; }
		}

		public override string CollectionMemberType
		{
			get { return DbTypeToString(_type); }
		}

		public override DbType DbCollectionMemberType
		{
			get { return _type; }
		}

		public override DbType DbType
		{
			get { return DbType.String; }
		}

		/// <summary>
		/// На стороне сервера коллекции аккумулируются с длиной 4000 символов, в этом случае она игнорируется
		/// </summary>
		public override int Size
		{
			get { return 4000; }
		}

		public override object Value
		{
			get { return _data; }
		}

		public override bool IsCollection { get { return true; } }
		
		public override string ToString()
		{
			// Returns the raw data without quoting, unlike the string parameters.
			return _data;
		}

		//private methods
		private DbType DataTypeToDbType(DataType type)
		{
			// Maps the DataType to a DbType. String, Unistring and any unlisted type fall to
			// DbType.String.
			switch (type)
			{
				case DataType.Bool:
					return DbType.Boolean;
				case DataType.Int:
					return DbType.Int32;
				case DataType.Float:
					return DbType.Double;
				case DataType.Decimal:
					return DbType.Decimal;
				case DataType.DateTime:
					return DbType.DateTime;
				case DataType.UniqueId:
					return DbType.Guid;
				default:
					return DbType.String;
			}
		}

		private static string DbTypeToString(DbType type)
		{
			// Maps the DbType back to an SQL type name. DbType.String and every unlisted type fall
			// to nvarchar(4000), the same width as the collection itself.
			switch (type)
			{
				case DbType.DateTime:
					return "datetime";
				case DbType.Double:
					return "float";
				case DbType.Guid:
					return "uniqueidentifier";
				case DbType.Int32:
					return "int";
				case DbType.Decimal:
					return "decimal(19, 4)";
				case DbType.Boolean:
					return "bit";
				// string types and default
				default:				
					return "nvarchar(4000)";
			}
		}
	}
}
