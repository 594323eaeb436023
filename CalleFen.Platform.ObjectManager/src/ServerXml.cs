using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// What the client reads from the storage server's answers: compressed text, the pages of a
	/// cursor, and the &lt;row&gt; elements of its XML results.
	/// </summary>
	internal static class ServerXml
	{
		/// <summary>
		/// Text as the server sends it: when compressed, Base64 of the UTF-16 bytes packed as a 4-byte
		/// length, a 2-byte header, deflate data and a 4-byte checksum.
		/// </summary>
		public static string Decompress(string data, bool compressed)
		{
			return compressed ? Encoding.Unicode.GetString(Decompress(Convert.FromBase64String(data))) : data;
		}

		public static byte[] Decompress(byte[] data, bool compressed)
		{
			return compressed ? Decompress(data) : data;
		}

		private static byte[] Decompress(byte[] data)
		{
			int length = data[0] | data[1] << 8 | data[2] << 16 | data[3] << 24;
			byte[] result = new byte[length];
			using (DeflateStream stream = new DeflateStream(new MemoryStream(data, 6, data.Length - 10), CompressionMode.Decompress))
			{
				int read = 0, count;
				while (read < length && (count = stream.Read(result, read, length - read)) > 0)
					read += count;
				if (read != length)
					throw new InvalidDataException();
			}
			return result;
		}

		/// <summary>The whole text of a cursor (its pages joined), which is then closed.</summary>
		public static string ReadCursor(UserSession session, CursorInfo cursor)
		{
			StringBuilder text = new StringBuilder(Decompress(cursor.FirstPage ?? String.Empty, cursor.UsingCompression));
			if (cursor.ID != Guid.Empty)
			{
				try
				{
					for (uint page = 1; page < cursor.PageCount; page++)
					{
						string data;
						bool compressed;
						session.Server.CursorReadPage(session.Id, cursor.ID, page, out data, out compressed);
						text.Append(Decompress(data, compressed));
					}
				}
				finally
				{
					session.Server.CursorClose(session.Id, cursor.ID);
				}
			}
			return text.ToString();
		}

		/// <summary>The document of an XML answer; an empty answer gives an empty &lt;Root/&gt;.</summary>
		public static XmlDocument Load(string xml)
		{
			XmlDocument document = new XmlDocument { XmlResolver = null };
			document.LoadXml(String.IsNullOrEmpty(xml) ? "<Root/>" : xml);
			return document;
		}

		/// <summary>The &lt;row&gt; elements of an answer, at any depth.</summary>
		public static IEnumerable<XmlElement> Rows(string xml)
		{
			foreach (XmlNode node in Load(xml).GetElementsByTagName("row"))
				yield return (XmlElement)node;
		}

		/// <summary>The attribute's text; null when the row has no such attribute (a null value).</summary>
		public static string Value(XmlElement row, string name)
		{
			XmlAttribute attribute = row.Attributes[name];
			return attribute != null ? attribute.Value : null;
		}

		public static Guid GuidValue(XmlElement row, string name)
		{
			string text = Value(row, name);
			return String.IsNullOrEmpty(text) ? Guid.Empty : new Guid(text);
		}

		/// <summary>An element's outer XML without the namespace declarations XmlDocument would add.</summary>
		public static string ElementXml(string name, IEnumerable<KeyValuePair<string, string>> attributes)
		{
			StringBuilder text = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement(name);
				foreach (KeyValuePair<string, string> attribute in attributes)
					writer.WriteAttributeString(attribute.Key, attribute.Value);
				writer.WriteEndElement();
			}
			return text.ToString();
		}

		public static string GuidText(Guid id)
		{
			return id.ToString("D").ToUpperInvariant();
		}
	}
}
