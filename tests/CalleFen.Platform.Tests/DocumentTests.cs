/*
 * Tests the document property helpers on real files in a random temporary folder. The constructor
 * creates that folder for each test instance and Dispose deletes it with all its contents. Three
 * builders write a minimal OOXML package, an OLE compound file and an OpenDocument zip. One test
 * reads and writes core, extended and custom package properties through PackageHelper. The theory
 * loads, changes and saves custom properties through DocumentPropertyCollection in all three
 * formats and reloads them, and the last test checks how an unknown format is handled.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using CalleFen.Platform.IO;
using CalleFen.Platform.IO.Packaging;
using OpenMcdf;
using Xunit;

namespace CalleFen.Platform.Tests
{
	public sealed class DocumentTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public DocumentTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Builds a package with one XML part, linked from the package by an officeDocument
		/// relationship.
		/// </summary>
		private string CreatePackage()
		{
			string path = Path.Combine(folder, "doc.docx");
			using (Package package = Package.Open(path, FileMode.Create))
			{
				PackagePart part = package.CreatePart(new Uri("/word/document.xml", UriKind.Relative), "application/xml");
				using (var writer = new StreamWriter(part.GetStream()))
					writer.Write("<document/>");
				package.CreateRelationship(part.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
			}
			return path;
		}

		/// <summary>
		/// Builds a version 3 compound file with a single 600-byte stream of zeros named
		/// WordDocument.
		/// </summary>
		private string CreateCompoundFile()
		{
			string path = Path.Combine(folder, "doc.doc");
			using (RootStorage root = RootStorage.Create(path, OpenMcdf.Version.V3, StorageModeFlags.None))
			using (CfbStream stream = root.CreateStream("WordDocument"))
				stream.Write(new byte[600], 0, 600);
			return path;
		}

		/// <summary>
		/// The mimetype entry comes first, uncompressed and without a byte order mark. meta.xml
		/// carries one user-defined property, "Old", which must survive the round trip.
		/// </summary>
		private string CreateOpenDocument()
		{
			string path = Path.Combine(folder, "doc.odt");
			using (var archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
			{
				using (var writer = new StreamWriter(archive.CreateEntry("mimetype", CompressionLevel.NoCompression).Open(), new UTF8Encoding(false)))
					writer.Write("application/vnd.oasis.opendocument.text");
				using (var writer = new StreamWriter(archive.CreateEntry("meta.xml").Open()))
					writer.Write("<office:document-meta xmlns:office='urn:oasis:names:tc:opendocument:xmlns:office:1.0' xmlns:meta='urn:oasis:names:tc:opendocument:xmlns:meta:1.0'>" +
						"<office:meta><meta:generator>test</meta:generator><meta:user-defined meta:name='Old'>x</meta:user-defined></office:meta></office:document-meta>");
			}
			return path;
		}

		[Fact]
		public void PackageHelper_WritesAndReadsCoreExtendedAndCustomProperties()
		{
			string path = CreatePackage();
			var created = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			using (Package package = Package.Open(path, FileMode.Open, FileAccess.ReadWrite))
			{
				// A fresh package has no custom properties, and passing false does not create
				// them.
				Assert.Null(package.GetCustomProperties(false));
				PackagePropertyStorage core = package.GetCoreProperties(true);
				core.SetValue("title", "Report");
				core.SetValue("created", created);
				core.Save();
				PackagePropertyStorage extended = package.GetExtendedProperties(true);
				extended.SetValue("Company", "CalleFen");
				extended.SetValue("Pages", 3);
				extended.Save();
				PackagePropertyStorage custom = package.GetCustomProperties(true);
				custom.SetValue("Number", 42);
				custom.SetValue("Flag", true);
				// Setting "Number" a second time replaces its value but keeps its first position,
				// so it reads back as 43, ahead of Flag.
				custom.SetValue("Number", 43);
				custom.Save();
			}

			Assert.True(PackageHelper.IsPackageFile(path));
			using (Package package = Package.Open(path, FileMode.Open, FileAccess.Read))
			{
				PackagePropertyStorage core = package.GetCoreProperties(false);
				Assert.Equal("Report", core.GetValue("title"));
				// The created time is compared in UTC, the kind it was written with.
				Assert.Equal(created, ((DateTime)core.GetValue("created")).ToUniversalTime());
				// A known property that was never set reads as null, while an unknown name throws.
				Assert.Null(core.GetValue("subject"));
				Assert.Equal(3, package.GetExtendedProperties(false).GetValue("Pages"));
				PackagePropertyStorage custom = package.GetCustomProperties(false);
				Assert.Equal(new[] { "Number", "Flag" }, custom.Names.ToArray());
				Assert.Equal(43, custom.GetValue("Number"));
				Assert.Equal(true, custom.GetValue("Flag"));
			}
			Assert.Throws<ArgumentOutOfRangeException>(() =>
			{
				using (Package package = Package.Open(path, FileMode.Open, FileAccess.Read))
					package.GetCoreProperties(false).GetValue("NoSuchProperty");
			});
		}

		[Theory]
		[InlineData("ooxml")]
		[InlineData("ole")]
		[InlineData("odf")]
		public void DocumentPropertyCollection_LoadsChangesAndSavesCustomProperties(string format)
		{
			// The format argument picks which builder makes the file.
			string path = format == "ooxml" ? CreatePackage() : format == "ole" ? CreateCompoundFile() : CreateOpenDocument();
			var date = new DateTime(2021, 2, 3, 4, 5, 6, DateTimeKind.Local);

			var properties = new DocumentPropertyCollection();
			properties.Load(path, false);
			properties.Add("@Id", Guid.Empty.ToString());
			properties.Add("Count", 7);
			properties.Add("Date", date);
			properties.Add(new DocumentProperty("Gone") { Value = "x" });
			// "Gone" is removed before the first save, so it is never written.
			properties.Remove("Gone");
			properties.Save(path, false);

			properties = new DocumentPropertyCollection();
			properties.Load(path, false);
			properties["@Id"].Value = "changed";
			// The int indexer is one-based: index Count is the last property, Date. Setting its
			// value to DBNull drops it on save, as the checks below confirm.
			properties[properties.Count].Value = DBNull.Value;
			properties.Save(path);

			properties = new DocumentPropertyCollection();
			properties.Load(path, false);
			Assert.Equal("changed", properties["@Id"].Value);
			Assert.Equal(7, Convert.ToInt32(properties["Count"].Value));
			// The name indexer gives null for a property that is not there.
			Assert.Null(properties["Date"]);
			// OpenDocument keeps the "Old" property from meta.xml ahead of the added ones.
			Assert.Equal(format == "odf" ? new[] { "Old", "@Id", "Count" } : new[] { "@Id", "Count" }, properties.Select(p => p.Name).ToArray());
			// Adding a name that already exists throws.
			Assert.Throws<ArgumentException>(() => properties.Add("Count", 1));
		}

		[Fact]
		public void DocumentPropertyCollection_TreatsUnknownFormatsByIgnoreSpecial()
		{
			string path = Path.Combine(folder, "doc.txt");
			File.WriteAllText(path, "plain text file");
			var properties = new DocumentPropertyCollection();
			// Passing true to Load leaves an unknown format with an empty collection, while
			// passing false makes the same file throw NotSupportedException.
			properties.Load(path, true);
			Assert.Equal(0, properties.Count);
			Assert.Throws<NotSupportedException>(() => properties.Load(path, false));
		}
	}
}
