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
			// A missing or empty name becomes "Param" plus the position number, so the third
			// unnamed parameter is named "Param3".
			m_name = string.IsNullOrEmpty(param.Name) ? string.Format("Param{0}", number) : param.Name;
			m_type = param.Type;
			// Parsing happens here, so a malformed value fails when the parameter info is built,
			// not later when the command runs.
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
				switch (m_type)
				{
					case MethodCallParameterType.Boolean: return DbType.Boolean;
					case MethodCallParameterType.Byte: return DbType.Byte;
					case MethodCallParameterType.Int16: return DbType.Int16;
					case MethodCallParameterType.Int32: return DbType.Int32;
					case MethodCallParameterType.Int64: return DbType.Int64;
					case MethodCallParameterType.Float: return DbType.Single;
					case MethodCallParameterType.Double: return DbType.Double;
					case MethodCallParameterType.Decimal: return DbType.Decimal;
					case MethodCallParameterType.DateTime: return DbType.DateTime;
					case MethodCallParameterType.Guid: return DbType.Guid;
					case MethodCallParameterType.Char: return DbType.StringFixedLength;
					case MethodCallParameterType.String: return DbType.String;
					case MethodCallParameterType.RawText: return DbType.String;
					case MethodCallParameterType.Binary: return DbType.Binary;
					// Types with no mapping fail here the same way they fail in Parse and
					// GetDefaultValue, so a new parameter type needs a case in all three switches.
					default: throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidParameterType);
				}
			}
		}
		/// <summary>
		/// Only a non-null Binary value reports a size, its byte count. Every other type, and a
		/// null binary, gives 0.
		/// </summary>
		public int Size
		{
			get
			{
				if (m_type == MethodCallParameterType.Binary && m_value != null)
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
			// Name is left unset here because the data layer fills it in from the position, as the
			// constructor does.
			MethodCallParameter mp = new MethodCallParameter();
			if (paramValue != null)
			{
				VariantDataType vartype = ConvertHelper.GetVariantType(paramValue.GetType());
				mp.Type = GetMethodCallType(vartype);
				mp.Value = ConvertHelper.SerializeVariant(vartype, paramValue);
			}
			else
			{
				// A null value is sent as a String with no value. On the reading side Parse turns
				// that into an empty string, not null.
				mp.Type = MethodCallParameterType.String;
				mp.Value = null;
			}
			return XmlHelper<MethodCallParameter>.Serialize(mp);
		}
		#endregion
		#region priate methods
		private object Parse(string data, MethodCallParameterType type)
		{
			if (data == null)
			{
				return GetDefaultValue(type);
			}
			object res = null;
			switch (type)
			{
				// Only "1", "-1", "true" and "yes" give true, ignoring case. Any other text,
				// including "0" and "no", gives false without an error.
				case MethodCallParameterType.Boolean: res = string.Compare(data, "1", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(data, "-1", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(data, "true", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(data, "yes", StringComparison.OrdinalIgnoreCase) == 0; break;
				// Numbers and dates are parsed with the invariant culture, so the decimal
				// separator is always '.' whatever the server locale.
				case MethodCallParameterType.Byte: res = Byte.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.Int16: res = Int16.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.Int32: res = Int32.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.Int64: res = Int64.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.Float: res = Single.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.Double: res = Double.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.Decimal: res = Decimal.Parse(data, CultureInfo.InvariantCulture); break;
				case MethodCallParameterType.DateTime: res = DateTime.Parse(data, CultureInfo.InvariantCulture); break;
				// A Guid is built from the text directly, so malformed text throws here instead of
				// falling back to Guid.Empty.
				case MethodCallParameterType.Guid: res = new Guid(data); break;
				case MethodCallParameterType.Char: res = Char.Parse(data); break;
				case MethodCallParameterType.String: res = data; break;
				case MethodCallParameterType.RawText: res = data; break;
				// Binary data travels as Base64 text and comes out here as a byte array.
				case MethodCallParameterType.Binary: res = System.Convert.FromBase64String(data); break;
				default: throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidParameterType);
			}
			return res;
		}
		private object GetDefaultValue(MethodCallParameterType type)
		{
			switch (type)
			{
				case MethodCallParameterType.Boolean: return false;
				case MethodCallParameterType.Char: return Char.MinValue;
				// These zeros are boxed as int for every numeric type, not as Byte, Int16, Int64,
				// Single, Double or Decimal, so the boxed type does not match DbType.
				case MethodCallParameterType.Byte: return 0;
				case MethodCallParameterType.Int16: return 0;
				case MethodCallParameterType.Int32: return 0;
				case MethodCallParameterType.Int64: return 0;
				case MethodCallParameterType.Float: return 0;
				case MethodCallParameterType.Double: return 0;
				case MethodCallParameterType.Decimal: return 0;
				// A missing date becomes the server's current local time, so two calls with the
				// same input can get different values.
				case MethodCallParameterType.DateTime: return DateTime.Now;
				case MethodCallParameterType.Guid: return Guid.Empty;
				case MethodCallParameterType.String: return string.Empty;
				case MethodCallParameterType.RawText: return string.Empty;
				// Binary is the only type whose missing value stays null, which Size reports as 0.
				case MethodCallParameterType.Binary: return null;
				default: throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidParameterType);
			}
		}
		private static MethodCallParameterType GetMethodCallType(VariantDataType variantType)
		{
			switch (variantType)
			{
				case VariantDataType.boolean: return MethodCallParameterType.Boolean;
				case VariantDataType.@byte: return MethodCallParameterType.Byte;
				// Unsigned and signed variants share the signed parameter type of the same width.
				// For example, uint32 becomes Int32.
				case VariantDataType.@sbyte: return MethodCallParameterType.Byte;
				case VariantDataType.int16: return MethodCallParameterType.Int16;
				case VariantDataType.uint16: return MethodCallParameterType.Int16;
				case VariantDataType.int32: return MethodCallParameterType.Int32;
				case VariantDataType.uint32: return MethodCallParameterType.Int32;
				case VariantDataType.int64: return MethodCallParameterType.Int64;
				case VariantDataType.uint64: return MethodCallParameterType.Int64;
				case VariantDataType.@decimal: return MethodCallParameterType.Decimal;
				case VariantDataType.single: return MethodCallParameterType.Float;
				case VariantDataType.@double: return MethodCallParameterType.Double;
				case VariantDataType.datetime: return MethodCallParameterType.DateTime;
				case VariantDataType.guid: return MethodCallParameterType.Guid;
				case VariantDataType.@char: return MethodCallParameterType.Char;
				case VariantDataType.@string: return MethodCallParameterType.String;
				case VariantDataType.binary: return MethodCallParameterType.Binary;
				// Any variant type not listed here is sent as String instead of being rejected.
				default: return MethodCallParameterType.String;
			}
		}
		#endregion
	}
}
