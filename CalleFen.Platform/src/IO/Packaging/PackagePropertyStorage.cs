/*
 * Wraps one XML property part of an OPC package. The base class loads the part's XML once in its
 * constructor, and subclasses read and edit that in-memory document through Names, GetValue and
 * SetValue. Nothing reaches the package until Save rewrites the part.
 * StandardPackagePropertyStorage maps a fixed table of names to child elements of the root, each
 * typed by its table entry, and ExtendedPackagePropertyStorage fills that table for app.xml.
 * CustomPackagePropertyStorage instead finds property elements by their name attribute and keeps
 * each value in a single vt child; its GetValueType also sets the value types used by
 * DocumentPropertyCollection and UserDefinedPropertySet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Runtime.InteropServices;
using System.Xml;

namespace CalleFen.Platform.IO.Packaging
{
	/// <summary>
	/// The properties of one property part of a package (core, extended or custom). Values are read
	/// from and written to the part's XML; Save writes the XML back into the part.
	/// </summary>
	internal abstract class PackagePropertyStorage
	{
		private readonly PackagePart packagePart;
		/// <summary>
		/// Loaded once in the constructor; changes made to the part afterwards by other code are
		/// not seen, and Save overwrites them.
		/// </summary>
		private readonly XmlDocument document;

		protected PackagePropertyStorage(PackagePart packagePart)
		{
			if (packagePart == null)
				throw Error.ArgumentNull("packagePart");

			this.packagePart = packagePart;
			this.document = new XmlDocument();
			using (Stream stream = packagePart.GetStream(FileMode.Open, FileAccess.Read))
				this.document.Load(stream);
		}

		protected XmlElement Root { get { return document.DocumentElement; } }

		/// <summary>
		/// The names of the properties that hold a value.
		/// </summary>
		public abstract IEnumerable<string> Names { get; }

		/// <summary>
		/// Returns null for a property without a value.
		/// </summary>
		public abstract object GetValue(string name);

		/// <summary>
		/// A null value removes the property.
		/// </summary>
		public abstract void SetValue(string name, object value);

		public void Save()
		{
			// FileMode.Create replaces the part's content, so a shorter document leaves none of
			// the old bytes behind.
			using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.Write))
				document.Save(stream);
		}

		protected static PackagePart CreatePart(System.IO.Packaging.Package package, string partName, string contentType, string relType, string rootName, string rootSchema)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			// Package.CreatePart throws when a part with this name already exists, hence GetPart
			// first. The relationship added below starts at the package itself, not at another
			// part.
			Uri partUri = new Uri(partName, UriKind.Relative);
			PackagePart part = package.CreatePart(partUri, contentType);

			XmlDocument doc = new XmlDocument();
			// The root gets rootSchema as its namespace with no prefix, and the vt namespace is
			// declared on it so that later values can use the vt prefix.
			XmlElement docElem = doc.CreateElement(rootName, rootSchema);
			docElem.SetAttribute("xmlns:vt", XmlConstants.DocPropsVTypesSchema);
			doc.AppendChild(docElem);
			using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
				doc.Save(stream);

			package.CreateRelationship(partUri, TargetMode.Internal, relType);
			return part;
		}
	}

	/// <summary>
	/// A property with a fixed name and value type, known to a standard property part.
	/// </summary>
	internal sealed class PackagePropertyInfo
	{
		public PackagePropertyInfo(string name, VarEnum type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; private set; }
		public VarEnum Type { get; private set; }
	}

	/// <summary>
	/// A part whose properties are the child elements of its root, one element per known property.
	/// </summary>
	internal abstract class StandardPackagePropertyStorage : PackagePropertyStorage
	{
		private const string XsiSchema = "http://www.w3.org/2001/XMLSchema-instance";

		/// <summary>
		/// Maps each registered name to its type information and to the namespace its element lives
		/// in; any other name makes GetProperty throw.
		/// </summary>
		private readonly Dictionary<string, KeyValuePair<PackagePropertyInfo, string>> properties = new Dictionary<string, KeyValuePair<PackagePropertyInfo, string>>();

		protected StandardPackagePropertyStorage(PackagePart packagePart)
			: base(packagePart)
		{
		}

		/// <summary>
		/// Registers the properties that live in the namespace ns.
		/// </summary>
		protected void PopulateProperties(PackagePropertyInfo[] props, string ns)
		{
			// Dictionary.Add throws when the same name is registered twice.
			foreach (PackagePropertyInfo prop in props)
				properties.Add(prop.Name, new KeyValuePair<PackagePropertyInfo, string>(prop, ns));
		}

		public override IEnumerable<string> Names
		{
			get
			{
				// Only registered names are tried, so other elements in the part are never listed,
				// and an element whose value parses to DBNull is skipped because GetValue returns
				// null for it.
				foreach (string name in properties.Keys)
					if (GetValue(name) != null)
						yield return name;
			}
		}

		public override object GetValue(string name)
		{
			KeyValuePair<PackagePropertyInfo, string> prop = GetProperty(name);
			// The XmlElement indexer returns the first child element with this local name and
			// namespace; any later duplicates are ignored.
			XmlElement elem = Root[name, prop.Value];
			if (elem == null)
				return null;

			object value = XmlHelper.ParseXmlValue(prop.Key.Type, elem.InnerText);
			return value == DBNull.Value ? null : value;
		}

		public override void SetValue(string name, object value)
		{
			KeyValuePair<PackagePropertyInfo, string> prop = GetProperty(name);
			XmlElement elem = Root[name, prop.Value];

			if (value == null || value == DBNull.Value)
			{
				if (elem != null)
					Root.RemoveChild(elem);
				return;
			}

			if (elem == null)
			{
				// The element takes the prefix that the root declares for the namespace; when
				// there is none, the prefix is empty and the namespace is written as a default
				// declaration on the element.
				elem = Root.OwnerDocument.CreateElement(Root.GetPrefixOfNamespace(prop.Value), name, prop.Value);
				Root.AppendChild(elem);
				// Dates of the dcterms namespace carry their W3C date-time type.
				if (prop.Value == XmlConstants.DcTermsSchema)
				{
					// The xsi declaration is added once, on the root, and only when no prefix is
					// bound to that namespace yet.
					if (string.IsNullOrEmpty(Root.GetPrefixOfNamespace(XsiSchema)))
						Root.SetAttribute("xmlns:xsi", XsiSchema);
					// A root that declares dcterms as "dcterms" gives xsi:type="dcterms:W3CDTF";
					// existing elements keep their attributes as they are.
					elem.SetAttribute("type", XsiSchema, Root.GetPrefixOfNamespace(prop.Value) + ":W3CDTF");
				}
			}
			// Setting InnerText replaces the element's content and keeps its attributes.
			elem.InnerText = XmlHelper.GetXmlValue(prop.Key.Type, value);
		}

		private KeyValuePair<PackagePropertyInfo, string> GetProperty(string name)
		{
			if (name == null)
				throw Error.ArgumentNull("name");

			KeyValuePair<PackagePropertyInfo, string> prop;
			// "Title" on the extended storage throws here, because only the names in extendedProps
			// are registered there.
			if (!properties.TryGetValue(name, out prop))
				throw Error.ArgumentOutOfRange("name", name);
			return prop;
		}
	}

	/// <summary>
	/// The application (extended) properties: docProps/app.xml.
	/// </summary>
	internal sealed class ExtendedPackagePropertyStorage : StandardPackagePropertyStorage
	{
		public ExtendedPackagePropertyStorage(PackagePart packagePart)
			: base(packagePart)
		{
			// The whole table is registered under one namespace, so every element is looked up and
			// created in the extended-properties schema.
			PopulateProperties(extendedProps, XmlConstants.ExtendedPropertiesSchema);
		}

		public static PackagePart GetPart(System.IO.Packaging.Package package)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			return package.GetPartByType(XmlConstants.ExtendedPropertiesRelType);
		}

		/// <summary>
		/// Call only after GetPart returned null.
		/// </summary>
		public static PackagePart CreatePart(System.IO.Packaging.Package package)
		{
			return CreatePart(package, "/docProps/app.xml", XmlConstants.ExtendedPropertiesContentType,
				XmlConstants.ExtendedPropertiesRelType, "Properties", XmlConstants.ExtendedPropertiesSchema);
		}

		/// <summary>
		/// Each entry fixes the variant type used to parse and format that element's text; a name
		/// not listed here can be neither read nor set.
		/// </summary>
		private static readonly PackagePropertyInfo[] extendedProps = new PackagePropertyInfo[] {
			new PackagePropertyInfo("Application", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("AppVersion", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("Characters", VarEnum.VT_I4),
			new PackagePropertyInfo("CharactersWithSpaces", VarEnum.VT_I4),
			new PackagePropertyInfo("Company", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("DocSecurity", VarEnum.VT_I4),
			new PackagePropertyInfo("HiddenSlides", VarEnum.VT_I4),
			new PackagePropertyInfo("HyperlinkBase", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("HyperlinksChanged", VarEnum.VT_BOOL),
			new PackagePropertyInfo("Lines", VarEnum.VT_I4),
			new PackagePropertyInfo("LinksUpToDate", VarEnum.VT_BOOL),
			new PackagePropertyInfo("Manager", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("MMClips", VarEnum.VT_I4),
			new PackagePropertyInfo("Notes", VarEnum.VT_I4),
			new PackagePropertyInfo("Pages", VarEnum.VT_I4),
			new PackagePropertyInfo("Paragraphs", VarEnum.VT_I4),
			new PackagePropertyInfo("PresentationFormat", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("ScaleCrop", VarEnum.VT_BOOL),
			new PackagePropertyInfo("SharedDoc", VarEnum.VT_BOOL),
			new PackagePropertyInfo("Slides", VarEnum.VT_I4),
			new PackagePropertyInfo("Template", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("TotalTime", VarEnum.VT_I4),
			new PackagePropertyInfo("Words", VarEnum.VT_I4),
		};
	}

	/// <summary>
	/// The custom properties: docProps/custom.xml, one property element per name, each holding one
	/// typed vt: value.
	/// </summary>
	internal sealed class CustomPackagePropertyStorage : PackagePropertyStorage
	{
		private const string PropertyElement = "property";
		/// <summary>
		/// Written as the fmtid of every new property element; existing elements keep the fmtid
		/// they already have.
		/// </summary>
		private const string UserDefinedPropertiesFmtId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

		public CustomPackagePropertyStorage(PackagePart packagePart)
			: base(packagePart)
		{
		}

		public static PackagePart GetPart(System.IO.Packaging.Package package)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			return package.GetPartByType(XmlConstants.CustomPropertiesRelType);
		}

		/// <summary>
		/// Call only after GetPart returned null.
		/// </summary>
		public static PackagePart CreatePart(System.IO.Packaging.Package package)
		{
			return CreatePart(package, "/docProps/custom.xml", XmlConstants.CustomPropertiesContentType,
				XmlConstants.CustomPropertiesRelType, "Properties", XmlConstants.CustomPropertiesSchema);
		}

		/// <summary>
		/// The variant type a value is stored with: numbers as i4 or r8, booleans, dates, and text
		/// for everything else.
		/// </summary>
		public static VarEnum GetValueType(object value)
		{
			// Convert.GetTypeCode gives Empty for null, DBNull for DBNull and Object for other
			// types, and all of these fall to VT_LPWSTR, as does Char. UInt32, Int64 and UInt64
			// can exceed the 32-bit range and, like Decimal, go to VT_R8, so a long 5 is stored as
			// the double 5.0.
			switch (Convert.GetTypeCode(value))
			{
				case TypeCode.Boolean:
					return VarEnum.VT_BOOL;
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
					return VarEnum.VT_I4;
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return VarEnum.VT_R8;
				case TypeCode.DateTime:
					return VarEnum.VT_FILETIME;
				default:
					return VarEnum.VT_LPWSTR;
			}
		}

		public override IEnumerable<string> Names
		{
			get
			{
				// Every property element is listed, even one whose value cannot be read, so
				// GetValue may return null for a listed name.
				foreach (XmlElement elem in Properties)
					yield return elem.GetAttribute("name");
			}
		}

		public override object GetValue(string name)
		{
			XmlElement elem = FindProperty(name);
			if (elem == null)
				return null;

			// Only the first element child in the vt namespace counts; whitespace and other
			// children are skipped.
			foreach (XmlNode child in elem.ChildNodes)
				if (child.NodeType == XmlNodeType.Element && child.NamespaceURI == XmlConstants.DocPropsVTypesSchema)
				{
					object value = XmlHelper.ParseXmlValue(XmlHelper.ParseXmlValueType(child.LocalName), child.InnerText);
					return value == DBNull.Value ? null : value;
				}

			return null;
		}

		public override void SetValue(string name, object value)
		{
			XmlElement elem = FindProperty(name);

			if (value == null || value == DBNull.Value)
			{
				if (elem != null)
					Root.RemoveChild(elem);
				return;
			}

			if (elem == null)
			{
				// Property identifiers start at 2; 0 and 1 are reserved by the property set format.
				int pid = 1;
				// The new identifier is one above the highest in use, and gaps are not reused:
				// pids 2, 3 and 7 give 8. A property element without a numeric pid makes
				// XmlConvert.ToInt32 throw.
				foreach (XmlElement other in Properties)
					pid = Math.Max(pid, XmlConvert.ToInt32(other.GetAttribute("pid")));

				// Root.Prefix writes the new element with the same prefix as the root.
				elem = Root.OwnerDocument.CreateElement(Root.Prefix, PropertyElement, XmlConstants.CustomPropertiesSchema);
				elem.SetAttribute("fmtid", UserDefinedPropertiesFmtId);
				elem.SetAttribute("pid", XmlConvert.ToString(pid + 1));
				elem.SetAttribute("name", name);
				Root.AppendChild(elem);
			}

			VarEnum valueType = GetValueType(value);
			string vtPrefix = Root.GetPrefixOfNamespace(XmlConstants.DocPropsVTypesSchema);
			// A root that has no vt prefix, or uses vt only as its default namespace, gets
			// xmlns:vt added, so that valueElem is written with the vt prefix.
			if (string.IsNullOrEmpty(vtPrefix))
			{
				vtPrefix = "vt";
				Root.SetAttribute("xmlns:vt", XmlConstants.DocPropsVTypesSchema);
			}

			XmlElement valueElem = Root.OwnerDocument.CreateElement(vtPrefix, XmlHelper.GetXmlValueType(valueType), XmlConstants.DocPropsVTypesSchema);
			valueElem.InnerText = XmlHelper.GetXmlValue(valueType, value);
			// All old children are removed, so a value that changes type, say from text to number,
			// leaves no stale element; the fmtid, pid and name attributes are kept.
			while (elem.HasChildNodes)
				elem.RemoveChild(elem.FirstChild);
			elem.AppendChild(valueElem);
		}

		private IEnumerable<XmlElement> Properties
		{
			get
			{
				// A new list is built on each call, so callers can remove elements while iterating
				// over it.
				List<XmlElement> result = new List<XmlElement>();
				foreach (XmlNode node in Root.ChildNodes)
				{
					XmlElement elem = node as XmlElement;
					if (elem != null && elem.LocalName == PropertyElement && elem.NamespaceURI == XmlConstants.CustomPropertiesSchema)
						result.Add(elem);
				}
				return result;
			}
		}

		private XmlElement FindProperty(string name)
		{
			if (name == null)
				throw Error.ArgumentNull("name");

			// Comparison is ordinal; when a name repeats, only its first element is found and
			// updated.
			foreach (XmlElement elem in Properties)
				if (string.Equals(elem.GetAttribute("name"), name, StringComparison.Ordinal))
					return elem;
			return null;
		}
	}
}
