/*
 * Holds a licence's contents and writes them to XML. The constructor copies the given features and
 * languages, so later changes to the caller's collections do not reach this object. Save emits one
 * License element with a Feature child for each feature and a Language child for each language.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;

namespace CalleFen.Platform.StorageServer.Licensing
{
	/// <summary>
	/// Содержание лицензии: общее число подключений, сроки, функции и языки.
	/// </summary>
	[Serializable]
	public sealed class License
	{
		private readonly List<Feature> features;
		private readonly Dictionary<int, string> languages;

		public License(int allowedConnections, DateTime expiration, DateTime updateLimit,
			IEnumerable<Feature> features, IDictionary<int, string> languages)
		{
			AllowedConnections = allowedConnections;
			Expiration = expiration;
			UpdateLimit = updateLimit;
			// The List and Dictionary copy constructors throw ArgumentNullException on a null
			// argument.
			this.features = new List<Feature>(features);
			this.languages = new Dictionary<int, string>(languages);
		}

		/// <summary>Допустимое число подключений; -1 -- без ограничения.</summary>
		public int AllowedConnections { get; private set; }

		/// <summary>Дата окончания действия лицензии.</summary>
		public DateTime Expiration { get; private set; }

		/// <summary>Последняя дата выпуска версий, на которые распространяется лицензия.</summary>
		public DateTime UpdateLimit { get; private set; }

		/// <summary>Лицензируемые функции.</summary>
		public ReadOnlyCollection<Feature> Features
		{
			// Each call returns a new read-only wrapper, so callers cannot add or remove features
			// through it.
			get { return features.AsReadOnly(); }
		}

		/// <summary>Лицензированные языки: код локали и название.</summary>
		public IDictionary<int, string> Languages
		{
			// Returns the dictionary itself, not a copy, so a change made through it shows in a
			// later Save.
			get { return languages; }
		}

		/// <summary>
		/// Записывает лицензию в XML: элемент License с атрибутами и элементами Feature и Language.
		/// </summary>
		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("License");
			// The invariant culture writes numbers such as -1 (no limit) without culture-specific
			// signs or separators.
			writer.WriteAttributeString("AllowedConnections", AllowedConnections.ToString(CultureInfo.InvariantCulture));
			// Unspecified mode writes the date without a time zone offset.
			writer.WriteAttributeString("Expiration", XmlConvert.ToString(Expiration, XmlDateTimeSerializationMode.Unspecified));
			writer.WriteAttributeString("UpdateLimit", XmlConvert.ToString(UpdateLimit, XmlDateTimeSerializationMode.Unspecified));
			foreach (Feature feature in features)
			{
				writer.WriteStartElement("Feature");
				// Format B puts the GUID in braces, and ToUpper makes its hex digits upper case.
				writer.WriteAttributeString("ID", feature.Id.ToString("B").ToUpper());
				writer.WriteAttributeString("Connections", feature.Connections.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("Expiration", XmlConvert.ToString(feature.Expiration, XmlDateTimeSerializationMode.Unspecified));
				writer.WriteEndElement();
			}
			foreach (KeyValuePair<int, string> language in languages)
			{
				writer.WriteStartElement("Language");
				writer.WriteAttributeString("LCID", language.Key.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("Name", language.Value);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			// Flush pushes buffered output to the underlying writer without closing it, so the
			// caller can keep writing.
			writer.Flush();
		}
	}
}
