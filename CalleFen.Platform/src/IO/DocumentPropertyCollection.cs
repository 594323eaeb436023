/*
 * Keeps an ordered in-memory list of named properties and moves it to and from three file formats.
 * Load and Save both call GetDocumentFormat, which checks the file's leading bytes and, for zip
 * files, their entries, to choose the package, OLE compound or OpenDocument path. Each Load*
 * method returns name/value pairs that then replace the list. Each Save* method writes what
 * GetValues returns and deletes file properties that are not in it. Package files go through
 * PackagePropertyStorage and OLE compound files through UserDefinedPropertySet, while OpenDocument
 * files have meta.xml rewritten inside the zip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

using CalleFen.Platform.IO.Packaging;
using CalleFen.Platform.IO.StructuredStorage;
using OpenMcdf;

namespace CalleFen.Platform.IO
{
	/// <summary>
	/// Коллекция пользовательских свойств документа.
	/// </summary>
	/// <remarks>
	/// Reads and writes the custom properties of Office Open XML packages (docProps/custom.xml),
	/// OLE compound documents (the user-defined section of "\005DocumentSummaryInformation") and
	/// OpenDocument files (meta:user-defined in meta.xml). Load replaces the properties of the
	/// collection; Save writes exactly the properties of the collection into the file.
	/// </remarks>
	[Guid(Guids.CLSID_DocumentPropertyCollection),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(ICustomPropertyCollection)),
	ComVisible(true)]
	public sealed class DocumentPropertyCollection : ICustomPropertyCollection, IEnumerable<DocumentProperty>
	{
		private const string OpenDocumentOfficeSchema = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";
		private const string OpenDocumentMetaSchema = "urn:oasis:names:tc:opendocument:xmlns:meta:1.0";
		private const string OpenDocumentMimeTypePrefix = "application/vnd.oasis.opendocument.";
		private const string OpenDocumentMetaFile = "meta.xml";

		/// <summary>
		/// Compared as a whole against the first bytes of the file in GetDocumentFormat; a match
		/// selects the OLE compound path before any zip check is made.
		/// </summary>
		private static readonly byte[] OleSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

		/// <summary>
		/// Unknown covers both unrecognised files and zip files that are neither an accepted
		/// package nor an OpenDocument file; Load and Save then decide by ignoreSpecial.
		/// </summary>
		private enum DocumentFormat { Unknown, Package, OleCompound, OpenDocument }

		/// <summary>
		/// Insertion order is kept; it is the order Save writes in and the order numbered access
		/// counts from. Names stay unique because every addition goes through
		/// Add(DocumentProperty).
		/// </summary>
		private readonly List<DocumentProperty> properties = new List<DocumentProperty>();

		public int Count { get { return properties.Count; } }

		/// <summary>
		/// The property with the given name, or with the given number counted from 1; null when
		/// there is none.
		/// </summary>
		public DocumentProperty this[object index]
		{
			get
			{
				// Unknown names and numbers outside 1..Count give null here, while Remove throws
				// for the same input; a null index throws inside IndexOf.
				int i = IndexOf(index);
				return i < 0 ? null : properties[i];
			}
		}

		/// <summary>
		/// The value is set before the duplicate check runs, so a duplicate name throws without
		/// changing the collection.
		/// </summary>
		public DocumentProperty Add(string name, object value)
		{
			DocumentProperty property = new DocumentProperty(name);
			property.Value = value;
			Add(property);
			return property;
		}

		public void Add(DocumentProperty property)
		{
			if (property == null)
				throw Error.ArgumentNull("property");
			// IndexOf compares names ordinally and case-sensitively, so "Author" and "author" can
			// both be added.
			if (IndexOf(property.Name) >= 0)
				throw IOError.DuplicatePropertyName("property", property.Name);

			properties.Add(property);
		}

		public void Remove(object index)
		{
			// Later properties shift down after removal, so the number 3 then refers to what was
			// number 4.
			int i = IndexOf(index);
			if (i < 0)
				throw Error.ArgumentOutOfRange("index", index);

			properties.RemoveAt(i);
		}

		public IEnumerator<DocumentProperty> GetEnumerator()
		{
			return properties.GetEnumerator();
		}

		/// <summary>
		/// Loads the custom properties of the document. A document of a format that the collection
		/// does not read leaves it empty when ignoreSpecial is true and throws otherwise.
		/// </summary>
		public void Load(string fileName, bool ignoreSpecial)
		{
			if (fileName == null)
				throw Error.ArgumentNull("fileName");

			// Values are read completely before the Clear below, so a read or parse failure leaves
			// the current properties untouched.
			List<KeyValuePair<string, object>> values;
			switch (GetDocumentFormat(fileName))
			{
				case DocumentFormat.Package:
					values = LoadPackage(fileName);
					break;
				case DocumentFormat.OleCompound:
					values = LoadOleCompound(fileName);
					break;
				case DocumentFormat.OpenDocument:
					values = LoadOpenDocument(fileName);
					break;
				default:
					if (!ignoreSpecial)
						throw IOError.UnsupportedDocument(fileName);
					values = new List<KeyValuePair<string, object>>();
					break;
			}

			// Add checks every name again; a name repeated in the file throws after the properties
			// before it were added.
			properties.Clear();
			foreach (KeyValuePair<string, object> value in values)
				Add(value.Key, value.Value);
		}

		public void Save(string fileName)
		{
			Save(fileName, false);
		}

		/// <summary>
		/// Saves the properties into the document. A document of a format that the collection does
		/// not write is left unchanged when ignoreSpecial is true and throws otherwise.
		/// </summary>
		public void Save(string fileName, bool ignoreSpecial)
		{
			if (fileName == null)
				throw Error.ArgumentNull("fileName");

			// The format is detected again on every save, so one collection can be saved into
			// files of different formats.
			switch (GetDocumentFormat(fileName))
			{
				case DocumentFormat.Package:
					SavePackage(fileName);
					break;
				case DocumentFormat.OleCompound:
					SaveOleCompound(fileName);
					break;
				case DocumentFormat.OpenDocument:
					SaveOpenDocument(fileName);
					break;
				default:
					if (!ignoreSpecial)
						throw IOError.UnsupportedDocument(fileName);
					break;
			}
		}

		#region ICustomPropertyCollection

		/// <summary>
		/// Both non-generic enumerators return the list's generic enumerator, so COM callers and
		/// typed callers see the same order.
		/// </summary>
		IEnumerator ICustomPropertyCollection.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// COM callers get the same null for a missing property as the typed indexer.
		/// </summary>
		ICustomProperty ICustomPropertyCollection.this[object index]
		{
			get { return this[index]; }
		}

		ICustomProperty ICustomPropertyCollection.Add(string name, object value)
		{
			return Add(name, value);
		}

		#endregion

		#region Private members

		/// <summary>
		/// A string is looked up as a name; anything else goes through Convert.ToInt32 as a 1-based
		/// number. With three properties, 1 gives 0, 3 gives 2, and 0 or 4 give -1. A value that
		/// Convert cannot turn into an int throws from Convert instead of returning -1.
		/// </summary>
		private int IndexOf(object index)
		{
			if (index == null)
				throw Error.ArgumentNull("index");

			string name = index as string;
			if (name != null)
				return properties.FindIndex(p => p.Name == name);

			int number = Convert.ToInt32(index, CultureInfo.InvariantCulture);
			return number >= 1 && number <= properties.Count ? number - 1 : -1;
		}

		/// <summary>
		/// Null and DBNull values are left out. Each Save* treats a missing name as deleted, so
		/// such a property disappears from the file and is gone after the next Load.
		/// </summary>
		private List<KeyValuePair<string, object>> GetValues()
		{
			List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
			foreach (DocumentProperty property in properties)
				if (property.Value != null && property.Value != DBNull.Value)
					values.Add(new KeyValuePair<string, object>(property.Name, property.Value));
			return values;
		}

		private static DocumentFormat GetDocumentFormat(string fileName)
		{
			// A file shorter than the signature matches neither format and is reported as Unknown.
			byte[] signature = new byte[OleSignature.Length];
			using (Stream stream = File.OpenRead(fileName))
				if (stream.Read(signature, 0, signature.Length) < signature.Length)
					return DocumentFormat.Unknown;

			if (((IStructuralEquatable)signature).Equals(OleSignature, StructuralComparisons.StructuralEqualityComparer))
				return DocumentFormat.OleCompound;
			// Zip archives begin with the letters PK; a file that is neither OLE nor zip is
			// Unknown.
			if (signature[0] != 'P' || signature[1] != 'K')
				return DocumentFormat.Unknown;

			// The file is opened a second time, this time as a zip; the first stream was closed by
			// the using above. A zip with [Content_Types].xml is decided by PackageHelper alone
			// and never reaches the OpenDocument check.
			using (ZipArchive archive = new ZipArchive(File.OpenRead(fileName), ZipArchiveMode.Read))
			{
				if (archive.GetEntry("[Content_Types].xml") != null)
					return PackageHelper.IsPackageFile(fileName) ? DocumentFormat.Package : DocumentFormat.Unknown;

				ZipArchiveEntry mimeType = archive.GetEntry("mimetype");
				// Only the prefix of the mimetype text is compared, so any subtype after it
				// qualifies.
				if (mimeType != null)
					using (StreamReader reader = new StreamReader(mimeType.Open()))
						if (reader.ReadToEnd().StartsWith(OpenDocumentMimeTypePrefix, StringComparison.Ordinal))
							return DocumentFormat.OpenDocument;
			}
			return DocumentFormat.Unknown;
		}

		private static List<KeyValuePair<string, object>> LoadPackage(string fileName)
		{
			List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
			using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(fileName, FileMode.Open, FileAccess.Read))
			{
				// Loading passes false and checks for null, while SavePackage passes true and uses
				// the result without a check.
				PackagePropertyStorage storage = package.GetCustomProperties(false);
				if (storage != null)
					foreach (string name in storage.Names)
						values.Add(new KeyValuePair<string, object>(name, storage.GetValue(name)));
			}
			return values;
		}

		private void SavePackage(string fileName)
		{
			using (System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(fileName, FileMode.Open, FileAccess.ReadWrite))
			{
				PackagePropertyStorage storage = package.GetCustomProperties(true);
				List<KeyValuePair<string, object>> values = GetValues();
				// The names are copied into a list so that SetValue(name, null) removes elements
				// while a fixed snapshot is iterated. Stale names are removed first, then the
				// current values are set; existing elements are updated in place.
				foreach (string name in new List<string>(storage.Names))
					if (!values.Exists(v => v.Key == name))
						storage.SetValue(name, null);
				foreach (KeyValuePair<string, object> value in values)
					storage.SetValue(value.Key, value.Value);
				// The edits stay in the storage's XML until this Save; disposing the package then
				// writes them to the file.
				storage.Save();
			}
		}

		private static List<KeyValuePair<string, object>> LoadOleCompound(string fileName)
		{
			using (RootStorage root = RootStorage.OpenRead(fileName, StorageModeFlags.None))
			{
				CfbStream stream;
				// A compound file without the summary information stream yields no custom
				// properties.
				if (!root.TryOpenStream(UserDefinedPropertySet.StreamName, out stream))
					return new List<KeyValuePair<string, object>>();

				using (stream)
					return UserDefinedPropertySet.Read(ReadAll(stream));
			}
		}

		private void SaveOleCompound(string fileName)
		{
			using (RootStorage root = RootStorage.Open(fileName, FileMode.Open, FileAccess.ReadWrite, StorageModeFlags.None))
			{
				// oldData stays null when the stream is missing; Write then builds a new summary
				// section, and the stream is created instead of opened.
				byte[] oldData = null;
				CfbStream stream;
				if (root.TryOpenStream(UserDefinedPropertySet.StreamName, out stream))
					using (stream)
						oldData = ReadAll(stream);

				byte[] data = UserDefinedPropertySet.Write(oldData, GetValues());
				using (stream = oldData != null ? root.OpenStream(UserDefinedPropertySet.StreamName) : root.CreateStream(UserDefinedPropertySet.StreamName))
				{
					// Truncating first keeps bytes of a longer old stream from trailing after the
					// new data.
					stream.SetLength(0);
					stream.Write(data, 0, data.Length);
				}
				root.Flush(false);
			}
		}

		private static List<KeyValuePair<string, object>> LoadOpenDocument(string fileName)
		{
			List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
			using (ZipArchive archive = new ZipArchive(File.OpenRead(fileName), ZipArchiveMode.Read))
			{
				ZipArchiveEntry entry = archive.GetEntry(OpenDocumentMetaFile);
				if (entry == null)
					return values;

				XmlDocument meta = new XmlDocument();
				using (Stream stream = entry.Open())
					meta.Load(stream);

				// GetElementsByTagName searches the whole document, so user-defined elements are
				// found at any depth. A missing meta:value-type gives an empty string, and the
				// element text is then kept as a string.
				foreach (XmlElement elem in meta.GetElementsByTagName("user-defined", OpenDocumentMetaSchema))
					values.Add(new KeyValuePair<string, object>(elem.GetAttribute("name", OpenDocumentMetaSchema),
						ParseOpenDocumentValue(elem.GetAttribute("value-type", OpenDocumentMetaSchema), elem.InnerText)));
			}
			return values;
		}

		private void SaveOpenDocument(string fileName)
		{
			// Update mode allows entries to be deleted and added; ZipArchive writes the changes
			// when it is disposed.
			using (ZipArchive archive = new ZipArchive(File.Open(fileName, FileMode.Open, FileAccess.ReadWrite), ZipArchiveMode.Update))
			{
				XmlDocument meta = new XmlDocument();
				ZipArchiveEntry entry = archive.GetEntry(OpenDocumentMetaFile);
				if (entry != null)
				{
					using (Stream stream = entry.Open())
						meta.Load(stream);
					// The old entry is deleted, and an entry with the same name is created at the
					// end, so the saved XML fully replaces the old content.
					entry.Delete();
				}
				else
				{
					// A document without meta.xml gets a minimal root with the meta namespace
					// declared, so the user-defined elements added below can use the meta prefix.
					XmlElement root = meta.CreateElement("office", "document-meta", OpenDocumentOfficeSchema);
					root.SetAttribute("xmlns:meta", OpenDocumentMetaSchema);
					meta.AppendChild(root);
				}

				// Item(0) is null when there is no office:meta element; a new one is then appended
				// to the root.
				XmlElement metaElem = (XmlElement)meta.DocumentElement.GetElementsByTagName("meta", OpenDocumentOfficeSchema).Item(0);
				if (metaElem == null)
					metaElem = (XmlElement)meta.DocumentElement.AppendChild(meta.CreateElement("office", "meta", OpenDocumentOfficeSchema));

				// ToList takes a snapshot because the node list returned by GetElementsByTagName
				// is live and would shift as elements are removed.
				foreach (XmlElement elem in metaElem.GetElementsByTagName("user-defined", OpenDocumentMetaSchema).Cast<XmlElement>().ToList())
					elem.ParentNode.RemoveChild(elem);

				// New elements are appended in collection order; FormatOpenDocumentValue picks the
				// value type before the text and the type attribute are set.
				foreach (KeyValuePair<string, object> value in GetValues())
				{
					XmlElement elem = meta.CreateElement("meta", "user-defined", OpenDocumentMetaSchema);
					elem.SetAttribute("name", OpenDocumentMetaSchema, value.Key);
					string valueType;
					elem.InnerText = FormatOpenDocumentValue(value.Value, out valueType);
					elem.SetAttribute("value-type", OpenDocumentMetaSchema, valueType);
					metaElem.AppendChild(elem);
				}

				using (Stream stream = archive.CreateEntry(OpenDocumentMetaFile).Open())
					meta.Save(stream);
			}
		}

		/// <summary>
		/// Only float, boolean and date are converted; string and any other value type return the
		/// raw text. Malformed text makes XmlConvert throw, which stops Load before the collection
		/// is cleared.
		/// </summary>
		private static object ParseOpenDocumentValue(string valueType, string text)
		{
			switch (valueType)
			{
				case "float":
					return XmlConvert.ToDouble(text);
				case "boolean":
					return XmlConvert.ToBoolean(text);
				case "date":
					return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
				default:
					return text;
			}
		}

		/// <summary>
		/// Integers and doubles both become float, so an int 5 is written as "5" with value-type
		/// float and reads back as the double 5.0.
		/// </summary>
		private static string FormatOpenDocumentValue(object value, out string valueType)
		{
			switch (CustomPackagePropertyStorage.GetValueType(value))
			{
				case VarEnum.VT_BOOL:
					valueType = "boolean";
					return XmlConvert.ToString(Convert.ToBoolean(value, CultureInfo.InvariantCulture));
				case VarEnum.VT_I4:
				case VarEnum.VT_R8:
					valueType = "float";
					return XmlConvert.ToString(Convert.ToDouble(value, CultureInfo.InvariantCulture));
				case VarEnum.VT_FILETIME:
					valueType = "date";
					// RoundtripKind keeps the DateTime's Kind: a UTC value is written with Z, and
					// an unspecified one without an offset.
					return XmlConvert.ToString(Convert.ToDateTime(value, CultureInfo.InvariantCulture), XmlDateTimeSerializationMode.RoundtripKind);
				// Every other value, including char and values with no type code, is written as a
				// string through the invariant culture.
				default:
					valueType = "string";
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Copies the rest of the stream into memory because UserDefinedPropertySet works on a byte
		/// array with absolute offsets.
		/// </summary>
		private static byte[] ReadAll(Stream stream)
		{
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			return buffer.ToArray();
		}

		#endregion
	}
}
