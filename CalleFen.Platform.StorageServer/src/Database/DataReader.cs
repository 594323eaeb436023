using System;
using System.Xml;
using System.Text;
using System.Xml.Schema;
using System.Globalization;
using System.Collections.Generic;
using System.Data.Common;

using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Metadata;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Database
{
	/// <summary>
	/// Провайдер чтения данных.
	/// </summary>
	public sealed class DataReader : IDisposable
	{
		/// <summary>
		/// Members mirror server type names; the @ prefix lets C# keywords serve as names.
		/// </summary>
		private enum SqlDataType
		{
			tinyint, smallint, @int, bigint,
			bit,
			uniqueidentifier,
			@decimal, money, smallmoney, real, @float,
			datetime, smalldatetime,
			@char, nchar, varchar, nvarchar, text, ntext,
			binary, varbinary, image,
			timestamp,
			sql_variant,
		}

		/// <summary>
		/// Shared zero-length array returned for NULL or empty binary values; callers must not rely
		/// on a distinct instance.
		/// </summary>
		private static readonly byte[] NullBuffer = new byte[0];
		private DbDataReader m_reader;
		private CardSection m_section;
		/// <summary>
		/// Binary values at or above this size are Base64-encoded block by block through an XML
		/// writer.
		/// </summary>
		private const int BlockSize = 65536;	// 64*1024

		/// <summary>
		/// One buffer per thread, so concurrent readers don't overwrite each other's timestamp
		/// bytes.
		/// </summary>
		[System.ThreadStatic]
		private static byte[] TimestampBuffer;
		private static readonly Dictionary<string, SqlDataType> SqlTypes = BuildSqlTypesTable();

		private Dictionary<string, int> m_ordinals;
		private List<KeyValuePair<string, string>> m_fields;

		internal DataReader(DbDataReader reader, CardSection section)
		{
			m_reader = reader;
			m_section = section;
			m_ordinals = new Dictionary<string, int>();
			m_fields = new List<KeyValuePair<string, string>>();
			BuildOrdinals();
		}

		/// <summary>
		/// When a result set has duplicate column names, only the first ordinal is kept, so name
		/// lookups reach the leftmost column.
		/// </summary>
		void BuildOrdinals()
		{
			m_ordinals.Clear();

			for (int i = 0; i < m_reader.FieldCount; ++i)
			{
				string name = m_reader.GetName(i);
				if (!m_ordinals.ContainsKey(name))
					m_ordinals.Add(name, i);
			}
		}

		public void Dispose()
		{
			if (m_reader != null)
			{
				m_reader.Dispose();
				m_reader = null;
			}
		}

		#region Методы, обертывающие методы объекта-читателя

		/// <summary>
		/// Продвижение указателя в рамках текущего набора записей.
		/// </summary>
		public bool Read()
		{
			return m_reader.Read();
		}

		/// <summary>
		/// Билдим ordinals заново для следующего набора записей.
		/// </summary>
		public bool NextResult()
		{
			// Ordinals are rebuilt only when another result set exists; otherwise the old map
			// stays in place.
			bool result = m_reader.NextResult();
			if (result)
				BuildOrdinals();
			return result;
		}

		/// <summary>
		/// Вернуть порядковый индекс поля по его имени.
		/// </summary>
		public int GetOrdinal(string name)
		{
			int ordinal;
			// An unknown column name throws a service error instead of returning -1.
			if (!m_ordinals.TryGetValue(name, out ordinal))
			{
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidFieldName);
			}
			return ordinal;
		}

		/// <summary>
		/// Try get field ordinal.
		/// </summary>
		/// <param name="name">Field name.</param>
		/// <param name="ordinal">Field ordinal if successful.</param>
		/// <returns>True if field is found.</returns>
		public bool TryGetOrdinal(string name, out int ordinal)
		{
			return m_ordinals.TryGetValue(name, out ordinal);
		}

		/// <summary>
		/// Возвращает секцию карточки.
		/// </summary>
		public CardSection Section
		{
			get { return m_section; }
		}

		/// <summary>
		/// Вернуть байт по его индексу.
		/// </summary>
		public byte GetByte(int ordinal, byte defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetByte(ordinal));
		}

		/// <summary>
		/// Вернуть байт по его индексу.
		/// </summary>
		public byte GetByte(int ordinal)
		{
			return GetByte(ordinal, 0);
		}

		/// <summary>
		/// Вернуть байт по его имени.
		/// </summary>
		public byte GetByte(string name, byte defValue)
		{
			return GetByte(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть байт по его имени.
		/// </summary>
		public byte GetByte(string name)
		{
			return GetByte(name, 0);
		}

		/// <summary>
		/// Вернуть 16-битное целое по его индексу.
		/// </summary>
		public short GetInt16(int ordinal, short defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetInt16(ordinal));
		}

		/// <summary>
		/// Вернуть 16-битное целое по его индексу.
		/// </summary>
		public short GetInt16(int ordinal)
		{
			return GetInt16(ordinal, 0);
		}

		/// <summary>
		/// Вернуть 16-битное целое по его имени.
		/// </summary>
		public short GetInt16(string name, short defValue)
		{
			return GetInt16(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть 16-битное целое по его имени.
		/// </summary>
		public short GetInt16(string name)
		{
			return GetInt16(name, 0);
		}

		/// <summary>
		/// Вернуть 32-битное зацелое по его индексу.
		/// </summary>
		public int GetInt32(int ordinal, int defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetInt32(ordinal));
		}

		/// <summary>
		/// Вернуть 32-битное зацелое по его индексу.
		/// </summary>
		public int GetInt32(int ordinal)
		{
			return GetInt32(ordinal, 0);
		}

		/// <summary>
		/// Вернуть 32-битное зацелое по его имени.
		/// </summary>
		public int GetInt32(string name, int defValue)
		{
			return GetInt32(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть 32-битное зацелое по его имени.
		/// </summary>
		public int GetInt32(string name)
		{
			return GetInt32(name, 0);
		}

		/// <summary>
		/// Вернуть 64-битное зацелое по его индексу.
		/// </summary>
		public long GetInt64(int ordinal, long defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetInt64(ordinal));
		}

		/// <summary>
		/// Вернуть 64-битное зацелое по его индексу.
		/// </summary>
		public long GetInt64(int ordinal)
		{
			return GetInt64(ordinal, 0);
		}

		/// <summary>
		/// Вернуть 64-битное зацелое по его имени.
		/// </summary>
		public long GetInt64(string name, long defValue)
		{
			return GetInt64(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть 64-битное зацелое по его имени.
		/// </summary>
		public long GetInt64(string name)
		{
			return GetInt64(name, 0);
		}

		/// <summary>
		/// Вернуть логическое значение по его индексу.
		/// </summary>
		public bool GetBoolean(int ordinal, bool defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetBoolean(ordinal));
		}

		/// <summary>
		/// Вернуть логическое значение по его индексу.
		/// </summary>
		public bool GetBoolean(int ordinal)
		{
			return GetBoolean(ordinal, false);
		}

		/// <summary>
		/// Вернуть логическое значение по его имени.
		/// </summary>
		public bool GetBoolean(string name, bool defValue)
		{
			return GetBoolean(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть логическое значение по его имени.
		/// </summary>
		public bool GetBoolean(string name)
		{
			return GetBoolean(name, false);
		}

		/// <summary>
		/// Вернуть DateTime по его индексу.
		/// </summary>
		public System.DateTime GetDateTime(int ordinal, System.DateTime defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetDateTime(ordinal));
		}

		/// <summary>
		/// Вернуть DateTime по его индексу.
		/// </summary>
		public System.DateTime GetDateTime(int ordinal)
		{
			// A NULL date yields the current local time, not DateTime.MinValue, when no default is
			// given.
			return GetDateTime(ordinal, System.DateTime.Now);
		}

		/// <summary>
		/// Вернуть DateTime по его имени.
		/// </summary>
		public System.DateTime GetDateTime(string name, System.DateTime defValue)
		{
			return GetDateTime(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть DateTime по его имени.
		/// </summary>
		public System.DateTime GetDateTime(string name)
		{
			return GetDateTime(name, System.DateTime.Now);
		}

		/// <summary>
		/// Вернуть строку по его индексу.
		/// </summary>
		public string GetString(int ordinal, string defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetString(ordinal));
		}

		/// <summary>
		/// Вернуть строку по его индексу.
		/// </summary>
		public string GetString(int ordinal)
		{
			// A NULL string becomes string.Empty here; pass null as defValue to tell NULL from
			// empty.
			return GetString(ordinal, string.Empty);
		}

		/// <summary>
		/// Вернуть строку по его имени.
		/// </summary>
		public string GetString(string name, string defValue)
		{
			return GetString(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть строку по его имени.
		/// </summary>
		public string GetString(string name)
		{
			return GetString(name, string.Empty);
		}

		/// <summary>
		/// Вернуть GUID по его индексу.
		/// </summary>
		public System.Guid GetGuid(int ordinal, System.Guid defValue)
		{
			return (m_reader.IsDBNull(ordinal) ? defValue : m_reader.GetGuid(ordinal));
		}

		/// <summary>
		/// Вернуть GUID по его индексу.
		/// </summary>
		public System.Guid GetGuid(int ordinal)
		{
			return GetGuid(ordinal, System.Guid.Empty);
		}

		/// <summary>
		/// Вернуть GUID по его имени.
		/// </summary>
		public System.Guid GetGuid(string name, System.Guid defValue)
		{
			return GetGuid(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть GUID по его имени.
		/// </summary>
		public System.Guid GetGuid(string name)
		{
			return GetGuid(name, System.Guid.Empty);
		}

		/// <summary>
		/// Вернуть список GUID-ов.
		/// </summary>
		public IList<System.Guid> GetGuidList(int ordinal)
		{
			// Consumes every remaining row of the current result set; afterwards the reader is
			// positioned past the last row.
			List<System.Guid> result = new List<System.Guid>();

			while (Read())
			{
				// NULL values in the column are added as Guid.Empty.
				result.Add(GetGuid(ordinal));
			}

			return result;
		}

		/// <summary>
		/// Вернуть список GUID-ов.
		/// </summary>
		public IList<System.Guid> GetGuidList(string name)
		{
			return GetGuidList(GetOrdinal(name));
		}

		/// <summary>
		/// Вернуть строку по ее индексу. Строка хранится в виде Base64.
		/// </summary>
		public byte[] GetEncodedBytes(int ordinal, byte[] defValue)
		{
			if (m_reader.IsDBNull(ordinal)) return defValue;

			string s = GetString(ordinal);
			// An empty string is treated like NULL and returns defValue. Malformed Base64 throws
			// FormatException.
			if (s.Length == 0) return defValue;

			return System.Convert.FromBase64String(s);
		}

		/// <summary>
		/// Вернуть строку по ее индексу. Строка хранится в виде Base64.
		/// </summary>
		public byte[] GetEncodedBytes(int ordinal)
		{
			return GetEncodedBytes(ordinal, NullBuffer);
		}

		/// <summary>
		/// Вернуть строку по ее имени. Строка хранится в виде Base64.
		/// </summary>
		public byte[] GetEncodedBytes(string name, byte[] defValue)
		{
			return GetEncodedBytes(GetOrdinal(name), defValue);
		}

		/// <summary>
		/// Вернуть строку по ее имени. Строка хранится в виде Base64.
		/// </summary>
		public byte[] GetEncodedBytes(string name)
		{
			return GetEncodedBytes(name, NullBuffer);
		}

		/// <summary>
		/// Вернуть массив байт по его индексу.
		/// </summary>
		public byte[] GetBytes(int ordinal)
		{
			if (m_reader.IsDBNull(ordinal))
				return NullBuffer;

			// Calling with a null buffer returns only the field length. The cast assumes the value
			// fits in an int.
			int bufferSize = (int)m_reader.GetBytes(ordinal, 0, null, 0, 0);
			if (bufferSize == 0)
				return NullBuffer;

			var buffer = new byte[bufferSize];
			m_reader.GetBytes(ordinal, 0, buffer, 0, bufferSize);
			return buffer;
		}

		/// <summary>
		/// Вернуть массив байт по его имени.
		/// </summary>
		public byte[] GetBytes(string name)
		{
			return GetBytes(GetOrdinal(name));
		}

		/// <summary>
		/// Вернуть часть массива байт.
		/// </summary>
		public long ReadBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			// Passes straight through to the underlying reader; the caller owns the buffer and the
			// offsets.
			return m_reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		/// <summary>
		/// Вернуть часть массива байт.
		/// </summary>
		public long ReadBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return ReadBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
		}

		#endregion

		#region XML retrieval

		/// <summary>
		/// Вернуть XML-схему.
		/// </summary>
		public string GetXmlSchema()
		{
			// Produces an XDR schema named Schema1; GetXmlData rows refer to it as
			// x-schema:#Schema1.
			XmlDocument doc = new XmlDocument();
			XmlElement schema = doc.CreateElement("Schema");
			schema.SetAttribute("name", "Schema1");
			schema.SetAttribute("xmlns", "urn:schemas-microsoft-com:xml-data");
			schema.SetAttribute("xmlns:dt", "urn:schemas-microsoft-com:datatypes");
			doc.AppendChild(schema);

			XmlElement elementType = doc.CreateElement("ElementType");
			elementType.SetAttribute("name", "row");
			elementType.SetAttribute("content", "empty");
			elementType.SetAttribute("model", "closed");
			schema.AppendChild(elementType);

			// Учёт типов.
			for (int i = 0; i < m_reader.FieldCount; ++i)
			{
				SqlDataType sqlType = GetSqlType(m_reader.GetDataTypeName(i));
				XmlElement columnType = doc.CreateElement("AttributeType");
				columnType.SetAttribute("name", m_reader.GetName(i));
				// date and time columns resolve their XDR type through card section metadata, so
				// the section affects the schema.
				columnType.SetAttribute("type", "urn:schemas-microsoft-com:datatypes", GetXsdType(sqlType, m_reader.GetName(i)));
				elementType.AppendChild(columnType);
			}

			// Добавление тегов <attribute/>.
			for (int i = 0; i < m_reader.FieldCount; ++i)
			{
				XmlElement attribute = doc.CreateElement("attribute");
				attribute.SetAttribute("type", m_reader.GetName(i));
				elementType.AppendChild(attribute);
			}

			return schema.OuterXml;
		}

		/// <summary>
		/// Вернуть XML-данные.
		/// </summary>
		/// <param name="includeSchema">Добавлять ли ссылку на схему.</param>
		public string GetXmlData(bool includeSchema)
		{
			// Returns one row element for the current record only, so Read must already have
			// returned true.
			XmlElement row = new XmlDocument() { PreserveWhitespace = true }.CreateElement("row");
			if (includeSchema)
				row.SetAttribute("xmlns", "x-schema:#Schema1");

			// m_fields is reused across rows to avoid new allocations; it is cleared first so
			// values from the previous row don't carry over.
			m_fields.Clear();

			// Получение значений
			for (int i = 0; i < m_reader.FieldCount; ++i)
				AddFieldValue(m_fields, i);

			// Добавление в запись
			foreach (var field in m_fields)
				row.SetAttribute(field.Key, field.Value);

			return row.OuterXml;
		}

		/// <summary>
		/// NULL columns add no entry, so the attribute is absent from the row rather than empty.
		/// </summary>
		public void AddFieldValue(List<KeyValuePair<string, string>> fields, int i)
		{
			if (!m_reader.IsDBNull(i))
			{
				string value = null;
				string fieldName = m_reader.GetName(i);

				SqlDataType sqlType = GetSqlType(m_reader.GetDataTypeName(i));
				switch (sqlType)
				{
					case SqlDataType.bit:
						value = m_reader.GetBoolean(i) ? "1" : "0";
						break;
					case SqlDataType.uniqueidentifier:
						// GUIDs are written in upper-case "D" form.
						value = m_reader.GetGuid(i).ToString("D").ToUpper();
						break;
					case SqlDataType.datetime:
					case SqlDataType.smalldatetime:
						value = SerializeDateTime(m_reader.GetDateTime(i), fieldName);
						break;
					case SqlDataType.timestamp:
						value = SerializeTimestamp(m_reader, i);
						break;
					case SqlDataType.binary:
					case SqlDataType.varbinary:
					case SqlDataType.image:
						value = SerializeBinary(m_reader, i);
						break;
					case SqlDataType.sql_variant:
						var v = m_reader.GetValue(i);
						VariantDataType variantType = ConvertHelper.GetVariantType(v.GetType());

						value = ConvertHelper.SerializeVariant(variantType, v);

						// A sql_variant column also emits a companion attribute "_Type_<name>"
						// that carries its runtime type, added before the value itself.
						fields.Add(new KeyValuePair<string, string>("_Type_" + fieldName, GetXsdType(variantType)));
						break;
					default:
						// Invariant culture keeps the decimal separator as "." whatever the server
						// locale.
						value = System.Convert.ToString(m_reader.GetValue(i), CultureInfo.InvariantCulture);
						break;
				}
				var keyValueValue = new KeyValuePair<string, string>(fieldName, value);

				fields.Add(keyValueValue);
			}
		}

		public void AddFieldValue(List<KeyValuePair<string, string>> fields, string name)
		{
			AddFieldValue(fields, GetOrdinal(name));
		}

		#endregion

		#region Static helpers

		/// <summary>
		/// The 8 timestamp bytes are reversed before BitConverter reads them, so on a little-endian
		/// machine the value comes out as a number in the same order as the stored big-endian
		/// bytes.
		/// </summary>
		private static string SerializeTimestamp(DbDataReader reader, int ordinal)
		{
			// Форматирование значения поля
			if (TimestampBuffer == null)
				TimestampBuffer = new byte[8];
			reader.GetBytes(ordinal, 0, TimestampBuffer, 0, 8);
			System.Array.Reverse(TimestampBuffer, 0, 8);
			return System.Convert.ToString(System.BitConverter.ToInt64(TimestampBuffer, 0), CultureInfo.InvariantCulture);
		}

		private static string SerializeBinary(DbDataReader reader, int ordinal)
		{
			byte[] readBuffer;

			long length = reader.GetBytes(ordinal, 0, null, 0, 0);
			// A value shorter than 64 KiB is read in one call; 100 bytes give a 136-character
			// Base64 string.
			if (length < BlockSize)
			{
				readBuffer = new byte[length];
				reader.GetBytes(ordinal, 0, readBuffer, 0, (int)length);
				return System.Convert.ToBase64String(readBuffer);
			}
			else
			{
				// Писатель "прямо накоротке" в строку
				Utf8StringWriter writer = new Utf8StringWriter();

				using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
				{
					readBuffer = new byte[BlockSize];

					long position = 0;

					do
					{
						// The final block takes only the remainder: 150000 bytes are read as
						// 65536, 65536 and 18928.
						int count = (length - position) > BlockSize ? BlockSize : (int)(length - position);

						reader.GetBytes(ordinal, position, readBuffer, 0, count);

						// Писатель "в строку"
						xmlWriter.WriteBase64(readBuffer, 0, count);

						position += count;
					} while (position < length);
				}

				// Писатель "из строки"
				return writer.ToString();
			}
		}

		#endregion

		#region SqlType management

		private static Dictionary<string, SqlDataType> BuildSqlTypesTable()
		{
			Dictionary<string, SqlDataType> result = new Dictionary<string, SqlDataType>();
			result["tinyint"] = SqlDataType.tinyint;
			result["smallint"] = SqlDataType.smallint;
			result["int"] = SqlDataType.@int;
			result["bigint"] = SqlDataType.bigint;
			result["bit"] = SqlDataType.bit;
			result["uniqueidentifier"] = SqlDataType.uniqueidentifier;
			result["decimal"] = SqlDataType.@decimal;
			result["money"] = SqlDataType.money;
			result["smallmoney"] = SqlDataType.smallmoney;
			result["real"] = SqlDataType.real;
			result["float"] = SqlDataType.@float;
			result["datetime"] = SqlDataType.datetime;
			result["smalldatetime"] = SqlDataType.smalldatetime;
			result["char"] = SqlDataType.@char;
			result["nchar"] = SqlDataType.nchar;
			result["varchar"] = SqlDataType.varchar;
			result["nvarchar"] = SqlDataType.nvarchar;
			result["text"] = SqlDataType.text;
			result["ntext"] = SqlDataType.ntext;
			result["binary"] = SqlDataType.binary;
			result["varbinary"] = SqlDataType.varbinary;
			result["image"] = SqlDataType.image;
			result["timestamp"] = SqlDataType.timestamp;
			result["sql_variant"] = SqlDataType.sql_variant;
			return result;
		}

		private static SqlDataType GetSqlType(string dataType)
		{
			dataType = dataType.ToLower();
			// A type name with a bracketed suffix is cut at the "[", so "nvarchar[...]" becomes
			// "nvarchar". A "[" at position 0 is not cut.
			int align = dataType.IndexOf('[');
			if (align > 0)
				dataType = dataType.Substring(0, align);

			SqlDataType sqlType;
			// Unknown server types fall back to varchar and are written as invariant strings.
			if (!SqlTypes.TryGetValue(dataType, out sqlType))
				return SqlDataType.varchar;

			return sqlType;
		}

		private string GetXsdType(SqlDataType sqlType, string columnName)
		{
			switch (sqlType)
			{
				case SqlDataType.tinyint:
					return "ui1";
				case SqlDataType.smallint:
					return "i2";
				case SqlDataType.@int:
					return "i4";
				case SqlDataType.bigint:
					return "i8";
				case SqlDataType.bit:
					return "boolean";
				case SqlDataType.uniqueidentifier:
					return "uuid";
				case SqlDataType.@decimal:
					return "number";
				case SqlDataType.money:
				case SqlDataType.smallmoney:
					// XDR fixed.14.4: at most 14 digits before the decimal point and 4 after.
					return "fixed.14.4";
				case SqlDataType.real:
					return "r4";
				case SqlDataType.@float:
					return "r8";
				case SqlDataType.@char:
				case SqlDataType.nchar:
				case SqlDataType.varchar:
				case SqlDataType.nvarchar:
				case SqlDataType.text:
				case SqlDataType.ntext:
					return "string";
				case SqlDataType.binary:
				case SqlDataType.varbinary:
				case SqlDataType.image:
					return "bin.base64";
				case SqlDataType.timestamp:
					return "i8";
				case SqlDataType.sql_variant:
					return "anyType";
				case SqlDataType.datetime:
				case SqlDataType.smalldatetime:
					return GetDateTimeXsdType(columnName);
				default:
					return "string";
			}
		}

		private string GetDateTimeXsdType(string columnName)
		{
			// datetime columns may hold a date only or a time only; card metadata decides which
			// XDR type is emitted.
			switch (GetFieldType(columnName, FieldType.DateTime))
			{
				case FieldType.Time:
					return "time";
				case FieldType.Date:
					return "date";
				default:
					return "dateTime";
			}
		}

		private static string GetXsdType(VariantDataType variantType)
		{
			switch (variantType)
			{
				case VariantDataType.boolean:
					return "boolean";
				case VariantDataType.@byte:
					return "ui1";
				case VariantDataType.@sbyte:
					return "i1";
				case VariantDataType.int16:
					return "i2";
				case VariantDataType.uint16:
					return "ui2";
				case VariantDataType.int32:
					return "i4";
				case VariantDataType.uint32:
					return "ui4";
				case VariantDataType.int64:
					return "i8";
				case VariantDataType.uint64:
					return "ui8";
				case VariantDataType.@decimal:
					return "number";
				case VariantDataType.single:
					return "r4";
				case VariantDataType.@double:
					return "r8";
				case VariantDataType.datetime:
					return "dateTime";
				case VariantDataType.guid:
					return "uuid";
				case VariantDataType.@char:
					return "nchar";
				case VariantDataType.@string:
					return "string";
				case VariantDataType.binary:
					return "bin.base64";
				default:
					return "string";
			}
		}
		#endregion

		private FieldType GetFieldType(string columnName, FieldType defaultType)
		{
			if (m_section != null)
			{
				// Direct section fields are checked before linked fields.
				SectionField field = m_section.FindField(columnName);
				if (field != null)
					return field.FieldType;

				LinkedField linkedField = m_section.FindLinkedField(columnName);
				if (linkedField != null)
				{
					var card = m_section.GetParent<Card>();
					// A linked field needs an IMetadataProvider stored in the parent card's
					// UserData under its type key.
					var metaProvider = (IMetadataProvider) card.UserData[typeof (IMetadataProvider)];
					return SchemaHelper.GetLinkedFieldType(metaProvider, linkedField);
				}
			}

			return defaultType;
		}

		/// <summary>
		/// Formatting uses the invariant culture, so the fixed patterns keep the layout the same
		/// whatever the server locale is.
		/// </summary>
		private string SerializeDateTime(System.DateTime dateTime, string columnName)
		{
			switch (GetFieldType(columnName, FieldType.DateTime))
			{
				case FieldType.Date:
					return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd}", dateTime);
				case FieldType.Time:
					return string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff}", dateTime);
				default:
					return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss.fff}", dateTime);
			}
		}
	}
}
