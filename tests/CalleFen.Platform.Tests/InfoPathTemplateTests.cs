/*
 * Builds a real form template on disk with the gcab tool, then checks that InfoPathTemplate.Open
 * reads the field list and the root schema from its manifest and refuses a file that is not a
 * cabinet. Each test works in its own temporary folder, which the constructor makes and Dispose
 * removes with all its contents.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CalleFen.Platform.IO.InfoPath;
using Xunit;

namespace CalleFen.Platform.Tests
{
	/// <summary>
	/// Form templates (.xsn) are cabinet files, extracted through cabinet.dll FDI (served by the
	/// Win32 stand-in under Mono); the test makes them with gcab.
	/// </summary>
	public sealed class InfoPathTemplateTests : IDisposable
	{
		/// <summary>
		/// The two fields are what the first test expects back as name, node path and type; the
		/// schema location holds a namespace and a file name separated by a space.
		/// </summary>
		private const string Manifest =
			"<xsf:xDocumentClass xmlns:xsf='http://schemas.microsoft.com/office/infopath/2003/solutionDefinition'>" +
			"<xsf:documentSchemas>" +
			"<xsf:documentSchema location='urn:example:order order.xsd' rootSchema='yes' />" +
			"</xsf:documentSchemas>" +
			"<xsf:listProperties><xsf:fields>" +
			"<xsf:field name='Customer' node='/my:order/my:customer' type='xsd:string' />" +
			"<xsf:field name='Total' node='/my:order/my:total' type='xsd:double' />" +
			"</xsf:fields></xsf:listProperties>" +
			"</xsf:xDocumentClass>";

		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets a fresh random folder.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public InfoPathTemplateTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private string CreateTemplate()
		{
			File.WriteAllText(Path.Combine(folder, "manifest.xsf"), Manifest);
			File.WriteAllText(Path.Combine(folder, "order.xsd"), "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' />");
			// Packs the two files, compressed, into form.xsn in the working folder; a nonzero exit
			// code fails the test before Open is reached.
			using (Process gcab = Process.Start(new ProcessStartInfo("gcab", "-c -z -n form.xsn manifest.xsf order.xsd")
				{ WorkingDirectory = folder, UseShellExecute = false }))
			{
				gcab.WaitForExit();
				Assert.Equal(0, gcab.ExitCode);
			}
			return Path.Combine(folder, "form.xsn");
		}

		[Fact]
		public void Open_ReadsTheFieldsAndSchemaOfTheTemplatesManifest()
		{
			InfoPathTemplate template = InfoPathTemplate.Open(new Uri(CreateTemplate()));
			try
			{
				Assert.Equal(new[] { "Customer /my:order/my:customer xsd:string", "Total /my:order/my:total xsd:double" },
					template.GetProperties().Select(p => p.Name + " " + p.NodePath + " " + p.ValueType));
				// Only the namespace before the space in the location attribute comes back.
				Assert.Equal("urn:example:order", template.GetDocumentSchema());
			}
			finally
			{
				template.Close();
			}
		}

		[Fact]
		public void Open_RefusesAFileThatIsNoCabinet()
		{
			string path = Path.Combine(folder, "form.xsn");
			File.WriteAllText(path, "not a cabinet");

			Assert.Throws<InvalidDataException>(() => InfoPathTemplate.Open(new Uri(path)));
		}
	}
}
