/*
 * Turns a method call parameter, whose value arrives as text tagged with a
 * MethodCallParameterType, into a typed .NET value plus the DbType and size needed to bind it as a
 * database parameter. The constructor names unnamed parameters by position and parses the text
 * once, so Value, DbType and Size all read from the same stored type. The static
 * SerializeMethodParameter goes the other way: it infers a parameter type from a runtime object,
 * serializes the value through ConvertHelper and wraps the result as MethodCallParameter XML.
 */
using System;
using System.Data;
using System.Globalization;
using CalleFen.Platform.Xml.Schemas;
namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Представляет информацию о параметре метода.
	/// </summary>
	internal sealed class MethodParameterInfo
	{
		private string m_name;
		private MethodCallParameterType m_type;
		private object m_value;
		#region .ctor
		/// <summary>
		/// Инициализирует экземпляр <see cref="MethodParameterInfo"/>.
		/// </summary>
		/// <param name="param">Параметр вызова метода.</param>
		public MethodParameterInfo(MethodCallParameter param, int number)
		{
			// A null or empty name becomes Param followed by the caller's number, so number 3
			// gives Param3.
			m_name = string.IsNullOrEmpty(param.Name) ? string.Format("Param{0}", number) : param.Name;
			m_type = param.Type;
			// Parsing happens here, so malformed text, such as "abc" for an integer, throws out of
			// the constructor.
			m_value = Parse(param.Value, param.Type);
		}
		#endregion
		#region properties
		/// <summary>
		/// Возвращает имя параметра вызова.
		/// </summary>
		public string Name
		{
			get { return m_name; }
		}
		/// <summary>
		/// Возвращает тип параметра вызова.
		/// </summary>
		public MethodCallParameterType Type
		{
			get { return m_type; }
		}
		/// <summary>
		/// Возвращает значение параметра вызова.
		/// </summary>
		public object Value
		{
			get { return m_value; }
		}
		/// <summary>
		/// Возвращает <see cref="System.Data.DbType"/> соответствующий заданному <see cref="MethodCallParameterType"/>
		/// </summary>
		public DbType DbType
		{
			get
			{
				// The char type maps to fixed-length DbType.StringFixedLength, while string and
				// text both map to DbType.String.
				switch (m_type)
				{
					case MethodCallParameterType.@bool: return DbType.Boolean;
					case MethodCallParameterType.@byte: return DbType.Byte;
					case MethodCallParameterType.@short: return DbType.Int16;
					case MethodCallParameterType.integer: return DbType.Int32;
					case MethodCallParameterType.@long: return DbType.Int64;
					case MethodCallParameterType.single: return DbType.Single;
					case MethodCallParameterType.@double: return DbType.Double;
					case MethodCallParameterType.@decimal: return DbType.Decimal;
					case MethodCallParameterType.datetime: return DbType.DateTime;
					case MethodCallParameterType.uniqueidentifier: return DbType.Guid;
					case MethodCallParameterType.@char: return DbType.StringFixedLength;
					case MethodCallParameterType.@string: return DbType.String;
					case MethodCallParameterType.text: return DbType.String;
					case MethodCallParameterType.binary: return DbType.Binary;
					// Any enum value not listed above, including an undefined number cast to the
					// enum, throws the InvalidParameterType error.
					default: throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidParameterType);
				}
			}
		}
		public int Size
		{
			get
			{
				// Only a binary value reports a length: a 16-byte array gives 16. Every other
				// type, and a null binary value, gives 0.
				if (m_type == MethodCallParameterType.binary && m_value != null)
				{
					return ((Byte[])m_value).Length;
				}
				return 0;
			}
		}
		#endregion
		#region static methods
		/// <summary>
		/// Сериализует значение параметра хранимой процедуры в представление, поля
		/// Value которого помещается в поле MethodCallParameter.Value 
		/// слоя данных.
		/// </summary>
		/// <param name="paramValue">Значение параметра сохраняемой процедуры</param>
		/// <returns>Значение параметра, сериализованного в XML.</returns>
		/// <remarks>Упакованный XML, возвращаемый в данном методе, в последующем 
		/// передается в слой данных в MethodCallParameter.Value. Name заполняется автоматически</remarks>
		public static string SerializeMethodParameter(object paramValue)
		{
			MethodCallParameter mp = new MethodCallParameter();
			// A null value has no runtime type to inspect, so it is sent as a string-typed
			// parameter whose value is null.
			if (paramValue != null)
			{
				VariantDataType vartype = ConvertHelper.GetVariantType(paramValue.GetType());
				mp.Type = GetMethodCallType(vartype);
				mp.Value = ConvertHelper.SerializeVariant(vartype, paramValue);
			}
			else
			{
				mp.Type = MethodCallParameterType.@string;
				mp.Value = null;
			}
			// Name is left unset in the produced XML.
			return XmlHelper<MethodCallParameter>.Serialize(mp);
		}
		#endregion
		#region priate methods
		private object Parse(string data, MethodCallParameterType type)
		{
			// Missing text yields the type's default rather than null, except for binary, whose
			// default is null.
			if (data == null)
			{
				return GetDefaultValue(type);
			}
			object res = null;
			switch (type)
			{
				// Accepts 1, -1, true or yes in any letter case. Any other text, including "0" or
				// garbage, becomes false instead of throwing.
				case MethodCallParameterType.@bool: res = string.Compare(data, "1", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(data, "-1", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(data, "true", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(data, "yes", StringComparison.OrdinalIgnoreCase) == 0; break;
				case MethodCallParameterType.@byte: res = Byte.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.@short: res = Int16.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.integer: res = Int32.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.@long: res = Int64.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.single: res = Single.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.@double: res = Double.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.@decimal: res = Decimal.Parse(data, CultureInfo.InvariantCulture); break;
				// Numbers and dates use the invariant culture, so "1.5" parses as one and a half
				// whatever the server locale is.
				case MethodCallParameterType.datetime: res = DateTime.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.uniqueidentifier: res = new Guid(data); break;
				case MethodCallParameterType.@char: res = Char.Parse(data); break;
				case MethodCallParameterType.@string: res = data; break;
				case MethodCallParameterType.text: res = data; break;
				// Binary text is Base64, and text that is not valid Base64 throws a
				// FormatException.
				case MethodCallParameterType.binary: res = System.Convert.FromBase64String(data); break;
				default: throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidParameterType);
			}
			return res;
		}
		private object GetDefaultValue(MethodCallParameterType type)
		{
			switch (type)
			{
				case MethodCallParameterType.@bool: return false;
				case MethodCallParameterType.@char: return Char.MinValue;
				// Each numeric default here is a boxed int 0. For example, a null long parameter
				// yields an Int32 value, not an Int64.
				case MethodCallParameterType.@byte: return 0;
				case MethodCallParameterType.@short: return 0;
				case MethodCallParameterType.integer: return 0;
				case MethodCallParameterType.@long: return 0;
				case MethodCallParameterType.single: return 0;
				case MethodCallParameterType.@double: return 0;
				case MethodCallParameterType.@decimal: return 0;
				// A missing datetime becomes the current local time at the moment of construction,
				// not DateTime.MinValue.
				case MethodCallParameterType.datetime: return DateTime.Now;
				case MethodCallParameterType.uniqueidentifier: return Guid.Empty;
				case MethodCallParameterType.@string: return string.Empty;
				case MethodCallParameterType.text: return string.Empty;
				case MethodCallParameterType.binary: return null;
				default: throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidParameterType);
			}
		}
		private static MethodCallParameterType GetMethodCallType(VariantDataType variantType)
		{
			switch (variantType)
			{
				case VariantDataType.boolean: return MethodCallParameterType.@bool;
				case VariantDataType.@byte: return MethodCallParameterType.@byte;
				// Signed and unsigned variants share one parameter type: sbyte and byte both map
				// to byte, and uint32 maps to integer.
				case VariantDataType.@sbyte: return MethodCallParameterType.@byte;
				case VariantDataType.int16: return MethodCallParameterType.@short;
				case VariantDataType.uint16: return MethodCallParameterType.@short;
				case VariantDataType.int32: return MethodCallParameterType.integer;
				case VariantDataType.uint32: return MethodCallParameterType.integer;
				case VariantDataType.int64: return MethodCallParameterType.@long;
				case VariantDataType.uint64: return MethodCallParameterType.@long;
				case VariantDataType.@decimal: return MethodCallParameterType.@decimal;
				case VariantDataType.single: return MethodCallParameterType.single;
				case VariantDataType.@double: return MethodCallParameterType.@double;
				case VariantDataType.datetime: return MethodCallParameterType.datetime;
				case VariantDataType.guid: return MethodCallParameterType.uniqueidentifier;
				case VariantDataType.@char: return MethodCallParameterType.@char;
				case VariantDataType.@string: return MethodCallParameterType.@string;
				case VariantDataType.binary: return MethodCallParameterType.binary;
				// Variant types not listed above fall back to string instead of throwing.
				default: return MethodCallParameterType.@string;
			}
		}
		#endregion
	}
}
