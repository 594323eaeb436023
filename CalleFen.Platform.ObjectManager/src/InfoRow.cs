using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// Rows of information the server gives as XML: search results, report data, the results of
	/// extension methods. When the answer carries its XDR schema, the values have the schema's
	/// types; otherwise they are text.
	/// </summary>
	public sealed partial class InfoRowCollection : IEnumerable<InfoRow>
	{
		private const string DataTypes = "urn:schemas-microsoft-com:datatypes";

		private readonly List<InfoRow> rows = new List<InfoRow>();

		internal InfoRowCollection(UserSession session, string xml)
			: this(session, xml, Guid.Empty)
		{
		}

		internal InfoRowCollection(UserSession session, string xml, Guid cursorId)
		{
			Session = session;
			CursorID = cursorId;

			XmlDocument document = ServerXml.Load("<Root>" + StripRoot(xml) + "</Root>");
			Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			List<string> fields = new List<string>();
			foreach (XmlElement attribute in document.GetElementsByTagName("AttributeType", "urn:schemas-microsoft-com:xml-data").Cast<XmlElement>())
			{
				// A view read page by page has the schema on each page of a keyset cursor.
				if (!types.ContainsKey(attribute.GetAttribute("name")))
					fields.Add(attribute.GetAttribute("name"));
				types[attribute.GetAttribute("name")] = attribute.GetAttribute("type", DataTypes);
			}

			foreach (XmlElement row in document.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "row"))
			{
				List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
				foreach (XmlAttribute attribute in row.Attributes)
				{
					if (attribute.Name == "xmlns" || attribute.Prefix == "xmlns")
						continue;
					if (!fields.Contains(attribute.LocalName, StringComparer.OrdinalIgnoreCase))
						fields.Add(attribute.LocalName);
					string type;
					types.TryGetValue(attribute.LocalName, out type);
					values.Add(new KeyValuePair<string, object>(attribute.LocalName, Parse(attribute.Value, type)));
				}
				rows.Add(new InfoRow(values));
			}
			Fields = fields.AsReadOnly();
		}

		public UserSession Session { get; private set; }

		/// <summary>The names of the rows' values (the schema's columns, then any others the rows hold).</summary>
		public ReadOnlyCollection<string> Fields { get; private set; }

		public int Count
		{
			get { return rows.Count; }
		}

		public InfoRow this[int index]
		{
			get { return rows[index]; }
		}

		/// <summary>The server cursor the rows were read from; Guid.Empty when it held one page.</summary>
		public Guid CursorID { get; private set; }

		/// <summary>The page of the cursor the server made current (a view's: that of its first selected row).</summary>
		public int CurrentPage { get; internal set; }

		public IEnumerator<InfoRow> GetEnumerator()
		{
			return rows.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private static string StripRoot(string xml)
		{
			if (String.IsNullOrEmpty(xml))
				return String.Empty;
			xml = xml.Trim();
			if (xml.StartsWith("<Root>", StringComparison.Ordinal) && xml.EndsWith("</Root>", StringComparison.Ordinal))
				return xml.Substring(6, xml.Length - 13);
			return xml.StartsWith("<Root/>", StringComparison.Ordinal) ? String.Empty : xml;
		}

		private static object Parse(string text, string type)
		{
			switch (type)
			{
				case "ui1":
				case "i2":
				case "i4":
					return Int32.Parse(text, CultureInfo.InvariantCulture);
				case "i8":
					return Int64.Parse(text, CultureInfo.InvariantCulture);
				case "boolean":
					return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				case "uuid":
					return new Guid(text);
				case "number":
				case "fixed.14.4":
					return Decimal.Parse(text, CultureInfo.InvariantCulture);
				case "r4":
				case "r8":
					return Double.Parse(text, CultureInfo.InvariantCulture);
				case "bin.base64":
					return Convert.FromBase64String(text);
				case "dateTime":
				case "date":
				case "time":
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				default:
					return text;
			}
		}
	}

	/// <summary>
	/// One row of information: its values by name or by position (null for a value the row lacks).
	/// </summary>
	public sealed class InfoRow
	{
		private readonly List<KeyValuePair<string, object>> values;

		internal InfoRow(List<KeyValuePair<string, object>> values)
		{
			this.values = values;
		}

		public object this[string name]
		{
			get { return values.Where(v => String.Equals(v.Key, name, StringComparison.OrdinalIgnoreCase)).Select(v => v.Value).FirstOrDefault(); }
		}

		public object this[int index]
		{
			get { return index < values.Count ? values[index].Value : null; }
		}

		public object GetObject(string name)
		{
			return this[name];
		}

		public string GetString(string name)
		{
			object value = this[name];
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public Guid? GetGuid(string name)
		{
			object value = this[name];
			return value == null ? (Guid?)null : value is Guid ? (Guid)value : new Guid(value.ToString());
		}

		public int? GetInt32(string name)
		{
			object value = this[name];
			return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public long? GetInt64(string name)
		{
			object value = this[name];
			return value == null ? (long?)null : Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		public bool? GetBoolean(string name)
		{
			object value = this[name];
			return value == null ? (bool?)null : value is bool ? (bool)value : value.ToString() == "1" || Convert.ToBoolean(value, CultureInfo.InvariantCulture);
		}

		public DateTime? GetDateTime(string name)
		{
			object value = this[name];
			return value == null ? (DateTime?)null : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
		}
	}
}
