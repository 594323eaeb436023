using System.IO;
using System.Xml.Serialization;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Вспомогательные методы для чтения и записи объекта типа T в XML.
	/// </summary>
	/// <typeparam name="T">Тип объекта, для которого нужно получить вспомогательный метод записи или чтения из XML.</typeparam>
	internal static class XmlHelper<T>
	{
		/// <summary>
		/// Built once per closed type T and shared by every call for that type.
		/// </summary>
		private static readonly XmlSerializer s_serializer = new XmlSerializer(typeof(T));

		public static void Serialize(T objInstance, TextWriter writer)
		{
			s_serializer.Serialize(writer, objInstance);
		}

		/// <summary>
		/// A StringWriter reports UTF-16, so the XML declaration in the returned text names utf-16.
		/// </summary>
		public static string Serialize(T objInstance)
		{
			using (StringWriter writer = new StringWriter())
			{
				s_serializer.Serialize(writer, objInstance);
				return writer.ToString();
			}
		}

		public static T Deserialize(TextReader reader)
		{
			return (T)s_serializer.Deserialize(reader);
		}

		public static T Deserialize(Stream stream)
		{
			return (T)s_serializer.Deserialize(stream);
		}

		/// <summary>
		/// The string must be a complete XML document for T; invalid input throws from the
		/// serializer.
		/// </summary>
		public static T Deserialize(string xmlData)
		{
			using (StringReader reader = new StringReader(xmlData))
			{
				return Deserialize(reader);
			}
		}
	}
}
