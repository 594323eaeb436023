/*
 * Caches one XmlSerializer per closed type T, creating it on first use, and routes string, writer,
 * reader and stream round trips through it. Each closed generic type, such as XmlHelper<Foo>, has
 * its own static field.
 */
using System.IO;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.Helpers
{
	internal static class XmlHelper<T>
	{
		private static XmlSerializer serializer;

		public static XmlSerializer Serializer
		{
			// The lazy creation takes no lock, so concurrent first calls may each build a
			// serializer, and the last assignment is kept.
			get { return serializer ?? (serializer = new XmlSerializer(typeof (T))); }
		}

		public static void Serialize(T objInstance, TextWriter writer)
		{
			Serializer.Serialize(writer, objInstance);
		}

		public static string Serialize(T objInstance)
		{
			using (var writer = new StringWriter())
			{
				Serializer.Serialize(writer, objInstance);
				return writer.ToString();
			}
		}

		public static T Deserialize(TextReader reader)
		{
			return (T) Serializer.Deserialize(reader);
		}

		public static T Deserialize(Stream stream)
		{
			return (T) Serializer.Deserialize(stream);
		}

		public static T Deserialize(string xmlData)
		{
			using (var reader = new StringReader(xmlData))
			{
				return Deserialize(reader);
			}
		}
	}
}
