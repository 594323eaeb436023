/*
 * Extension helpers over System.IO.Packaging.Package. They provide a probe that tells whether a
 * file opens as a non-empty package, a thumbnail reader, and accessors for the core, extended and
 * custom property parts. Each accessor asks its storage class for the part, optionally creates it,
 * and wraps it. GetPartByType resolves a package-level relationship of a given type to its target
 * part.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Drawing;

namespace CalleFen.Platform.IO.Packaging
{
	internal static class PackageHelper
	{
		/// <summary>
		/// File.Open sits outside the try, so a missing or locked file throws to the caller; only
		/// failures while reading the file as a package become false. A package with neither parts
		/// nor relationships also gives false.
		/// </summary>
		public static bool IsPackageFile(string fileName)
		{
			if (fileName == null)
				throw Error.ArgumentNull("fileName");

			using (Stream s = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				try
				{
					using (System.IO.Packaging.Package p = System.IO.Packaging.Package.Open(s, FileMode.Open, FileAccess.Read))
					{
						int ptCount = 0;

						foreach (System.IO.Packaging.PackagePart pt in p.GetParts())
							ptCount++;
						foreach (System.IO.Packaging.PackageRelationship rel in p.GetRelationships())
							ptCount++;

						return ptCount > 0;
					}
				}
				catch (FileFormatException)
				{
					return false;
				}
				catch (IOException)
				{
					return false;
				}
				finally
				{
					s.Close();
				}
			}
		}

		public static Image GetThumbnailImage(this System.IO.Packaging.Package package)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			const string thumbnailRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail";

			// Returns null if no thumbnail relationship exists; otherwise Image.FromStream decodes
			// the image from the part stream.
			System.IO.Packaging.PackagePart pt = package.GetPartByType(thumbnailRelType);
			if (pt != null)
				return Image.FromStream(pt.GetStream(FileMode.Open, FileAccess.Read));

			return null;
		}
		public static PackagePropertyStorage GetCoreProperties(this System.IO.Packaging.Package package, bool create)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			// With create false a missing part yields null; with create true the part is added and
			// then wrapped. The extended and custom accessors below follow the same pattern.
			System.IO.Packaging.PackagePart pt = CorePackagePropertyStorage.GetPart(package);
			if (pt == null)
				if (create)
					pt = CorePackagePropertyStorage.CreatePart(package);

			if (pt != null)
				return new CorePackagePropertyStorage(pt);
			else
				return null;
		}
		public static PackagePropertyStorage GetExtendedProperties(this System.IO.Packaging.Package package, bool create)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			System.IO.Packaging.PackagePart pt = ExtendedPackagePropertyStorage.GetPart(package);
			if (pt == null)
				if (create)
					pt = ExtendedPackagePropertyStorage.CreatePart(package);

			if (pt != null)
				return new ExtendedPackagePropertyStorage(pt);
			else
				return null;
		}
		public static PackagePropertyStorage GetCustomProperties(this System.IO.Packaging.Package package, bool create)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			System.IO.Packaging.PackagePart pt = CustomPackagePropertyStorage.GetPart(package);
			if (pt == null)
				if (create)
					pt = CustomPackagePropertyStorage.CreatePart(package);

			if (pt != null)
				return new CustomPackagePropertyStorage(pt);
			else
				return null;
		}

		public static System.IO.Packaging.PackagePart GetPartByType(this System.IO.Packaging.Package package, string relType)
		{
			if (package == null)
				throw Error.ArgumentNull("package");

			if (relType == null)
				throw Error.ArgumentNull("relType");

			// Only the first relationship of the type is used. A relative target such as
			// "docProps/core.xml" resolves against the root to "/docProps/core.xml", and
			// Package.GetPart throws if no part has that URI.
			foreach (System.IO.Packaging.PackageRelationship rel in package.GetRelationshipsByType(relType))
				{
					System.Uri ptUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(new System.Uri("/", UriKind.Relative), rel.TargetUri);
					System.IO.Packaging.PackagePart pt = package.GetPart(ptUri);

					return pt;
				}

			return null;
		}
	}
}
