/*
 * Opens a form template given as a local path or a downloadable URI, unpacks it with
 * CabinetDecompressor into a fresh folder under the temp directory, and reads its manifest.xsf to
 * answer queries about list property fields and the root document schema. Every file and folder it
 * touches is recorded in one TemplatePartCollection keyed by name. Entries flagged temporary are
 * deleted when that collection is disposed, whether through Close, IDisposable.Dispose, the
 * collection's finalizer or a failed Open. If the template is never closed, the temp folder stays
 * until finalization.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net;

using CalleFen.Platform.IO.Compression;

namespace CalleFen.Platform.IO.InfoPath
{
	internal sealed class InfoPathTemplate : IDisposable
	{
#region Static (factory methods)

		/// <summary>
		/// A local file is used in place and never deleted; any other URI is downloaded into a temp
		/// file marked temporary. Each extracted file is keyed by its bare name, so two files with
		/// the same name make Dictionary.Add throw. Like any other failure here, including a
		/// missing manifest in the constructor, that lands in the catch, which deletes the
		/// temporary parts before rethrowing.
		/// </summary>
		public static InfoPathTemplate Open(Uri uri)
		{
			if (uri == null)
				throw Error.ArgumentNull("uri");

			TemplatePartCollection templateParts = new TemplatePartCollection();

			try
			{
				FileInfo templateFile;

				if (uri.IsFile)
				{
					templateFile = new FileInfo(uri.LocalPath);
					templateParts.Add("$TemplateFile", new TemplatePart(templateFile, false));
				}
				else
				{
					// GetTempFileName creates the file at once, and registering it before the
					// download means a failed download still gets the file removed.
					templateFile = new FileInfo(Path.GetTempFileName());
					templateParts.Add("$TemplateFile", new TemplatePart(templateFile, true));

					using (WebClient webClient = new WebClient())
						webClient.DownloadFile(uri, templateFile.FullName);
				}

				DirectoryInfo templateDir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
				templateDir.Create();
				templateParts.Add("$TemplateDir", new TemplatePart(templateDir, true));

				using (CabinetDecompressor decompressor = new CabinetDecompressor()) {
					decompressor.FileExtracted += (sender, e) => {
						FileInfo extractedFile = new FileInfo(e.FileName);
						// Not temporary: these files live inside templateDir and go when that
						// folder is deleted recursively.
						templateParts.Add(extractedFile.Name, new TemplatePart(extractedFile, false));
					};

					decompressor.Decompress(templateFile.FullName, templateDir.FullName);
				}

				return new InfoPathTemplate(templateParts);
			}
			catch
			{
				templateParts.Dispose();
				throw;
			}
		}

#endregion

#region Dispose, finalize, close

		void IDisposable.Dispose()
		{
			Close();
		}

		public void Close()
		{
			this.templateParts.Dispose();
		}

#endregion

#region Constructor

		private InfoPathTemplate(TemplatePartCollection templateParts)
		{
			if (templateParts == null)
				throw Error.ArgumentNull("templateParts");

			this.templateParts = templateParts;

			// OpenFile throws KeyNotFoundException if no extracted file is named manifest.xsf.
			this.manifest = new XmlDocument();
			using (Stream manifestStream = templateParts.OpenFile(ManifestFile, FileMode.Open, FileAccess.Read))
				manifest.Load(manifestStream);

			// The xsf prefix used in the XPath queries below is bound here to the manifest schema
			// namespace.
			this.namespaceManager = new XmlNamespaceManager(manifest.NameTable);
			this.namespaceManager.AddNamespace("xsf", ManifestSchema);
		}

#endregion

#region Methods

		public ReadOnlyCollection<InfoPathPropertyInfo> GetProperties()
		{
			List<InfoPathPropertyInfo> props = new List<InfoPathPropertyInfo>();

			// Absent attributes come back as empty strings, and a manifest with no fields yields
			// an empty list.
			foreach (XmlElement fieldElem in manifest.DocumentElement.SelectNodes("xsf:listProperties/xsf:fields/xsf:field", namespaceManager))
			{
				string name = fieldElem.GetAttribute("name");
				string node = fieldElem.GetAttribute("node");
				string type = fieldElem.GetAttribute("type");
				props.Add(new InfoPathPropertyInfo(name, node, type));
			}

			return props.AsReadOnly();
		}
		public string GetDocumentSchema()
		{
			XmlNodeList documentSchemaElems = manifest.DocumentElement.SelectNodes("xsf:documentSchemas/xsf:documentSchema", namespaceManager);

			// Only the first element whose rootSchema equals "yes", in any letter case, counts;
			// with none, an empty string is returned.
			foreach (XmlElement documentSchemaElem in documentSchemaElems)
				if (string.Compare(documentSchemaElem.GetAttribute("rootSchema"), "yes", StringComparison.OrdinalIgnoreCase) == 0)
				{
					string location = documentSchemaElem.GetAttribute("location");
					// A location such as "urn:a b.xsd" yields "urn:a", and a location without
					// spaces comes back whole.
					string[] locationSplit = location.Split(new char[] { ' ' });

					return locationSplit[0];
				}

			return string.Empty;
		}

#endregion

#region Private types

		private sealed class TemplatePartCollection : Dictionary<string, TemplatePart>, IDisposable
		{
			public TemplatePartCollection()
			{
			}

			/// <summary>
			/// Still deletes the temporary parts when Close was never called.
			/// </summary>
			~TemplatePartCollection()
			{
				Dispose(false);
			}

			public Stream OpenFile(string name, FileMode mode, FileAccess access)
			{
				TemplatePart templatePart = base[name];
				return File.Open(templatePart.Path.FullName, mode, access);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
			private void Dispose(bool disposing)
			{
				foreach (TemplatePart templatePart in this.Values)
					if (templatePart.Temporary) {
						// Only IOException is swallowed, so one locked entry does not stop the
						// rest; other exceptions propagate.
						// The extracted files are not temporary parts of their own: they go with
						// their folder, so a folder is deleted with its content.
						try { if (templatePart.Path is DirectoryInfo) ((DirectoryInfo)templatePart.Path).Delete(true); else templatePart.Path.Delete(); }
						catch (IOException) { }
					}
			}
		}

		/// <summary>
		/// Pairs a path with whether the collection owns it and must delete it.
		/// </summary>
		private sealed class TemplatePart
		{
			public TemplatePart(FileSystemInfo path, bool temporary)
			{
				this.Path = path;
				this.Temporary = temporary;
			}

			public FileSystemInfo Path { get; set; }
			public bool Temporary { get; set; }
		}

#endregion

		private const string ManifestFile = "manifest.xsf";
		private const string ManifestSchema = "http://schemas.microsoft.com/office/infopath/2003/solutionDefinition";

		private TemplatePartCollection templateParts;
		private XmlDocument manifest;
		private XmlNamespaceManager namespaceManager;
	}
}
