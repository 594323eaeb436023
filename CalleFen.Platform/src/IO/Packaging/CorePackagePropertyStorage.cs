/*
 * Reads and creates the core-properties part of an Open Packaging Conventions package. GetPart and
 * CreatePart locate or add the part through a package-level relationship of the core-properties
 * type. The constructor hands the base class three tables of known properties, each with the XML
 * namespace its elements live in.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.IO.Packaging
{
	internal sealed class CorePackagePropertyStorage : StandardPackagePropertyStorage
	{
		public CorePackagePropertyStorage(PackagePart packagePart) : base(packagePart)
		{
			// Each table is paired with its own namespace, so "title" is looked up under the
			// Dublin Core elements namespace and "created" under the terms namespace.
			PopulateProperties(cpProps, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
			PopulateProperties(dcProps, "http://purl.org/dc/elements/1.1/");
			PopulateProperties(dcTermsProps, "http://purl.org/dc/terms/");
		}

		public static PackagePart GetPart(System.IO.Packaging.Package package)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			const string corePropsRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

			// Returns null when the package has no relationship of this type.
			return package.GetPartByType(corePropsRelType);
		}
		public static PackagePart CreatePart(System.IO.Packaging.Package package)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			const string corePropsRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

			Uri corePropsUri = new Uri("/docProps/core.xml", UriKind.Relative);
			// Package.CreatePart throws if /docProps/core.xml already exists; GetCoreProperties
			// calls this only after GetPart returned null.
			PackagePart corePropsPart = package.CreatePart(corePropsUri, "application/vnd.openxmlformats-package.core-properties+xml");

			XmlDocument doc = new XmlDocument();
			// The new part holds only an empty cp:coreProperties root, with the dc, dcterms and
			// dcmitype prefixes declared on it so elements added later under the root can use
			// them.
			XmlElement docElem = doc.CreateElement("cp", "coreProperties", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
			docElem.SetAttribute("xmlns:cp", "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
			docElem.SetAttribute("xmlns:dc", "http://purl.org/dc/elements/1.1/");
			docElem.SetAttribute("xmlns:dcterms", "http://purl.org/dc/terms/");
			docElem.SetAttribute("xmlns:dcmitype", "http://purl.org/dc/dcmitype/");
			doc.AppendChild(docElem);

			// The relationship added after the XML is what lets GetPart find this part later;
			// without it the part would exist but stay invisible to GetPart.
			doc.Save(corePropsPart.GetStream(FileMode.Create, FileAccess.Write));

			package.CreateRelationship(corePropsUri, TargetMode.Internal, corePropsRelType);

			return corePropsPart;
		}

		/// <summary>
		/// Each entry names an element and its variant type: VT_LPWSTR for text, VT_FILETIME for a
		/// date and time, VT_I4 for a 32-bit integer.
		/// </summary>
		private static readonly PackagePropertyInfo[] cpProps = new PackagePropertyInfo[] {
			new PackagePropertyInfo("category", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("contentStatus", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("contentType", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("keywords", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("lastModifiedBy", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("lastPrinted", VarEnum.VT_FILETIME),
			new PackagePropertyInfo("revision", VarEnum.VT_I4),
			new PackagePropertyInfo("version", VarEnum.VT_I4),
		};
		private static readonly PackagePropertyInfo[] dcProps = new PackagePropertyInfo[] {
			new PackagePropertyInfo("creator", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("description", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("identifier", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("language", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("subject", VarEnum.VT_LPWSTR),
			new PackagePropertyInfo("title", VarEnum.VT_LPWSTR),
		};
		private static readonly PackagePropertyInfo[] dcTermsProps = new PackagePropertyInfo[] {
			new PackagePropertyInfo("created", VarEnum.VT_FILETIME),
			new PackagePropertyInfo("modified", VarEnum.VT_FILETIME),
		};
	}
}
