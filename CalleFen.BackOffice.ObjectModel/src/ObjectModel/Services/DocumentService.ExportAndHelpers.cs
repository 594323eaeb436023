/*
 * Exports a document's card data as XML, either raw or passed through an XSLT, packs streams into
 * a zip file, and sends main or additional files to a printer through the shell "printto" verb.
 * Once OnInitialized has hooked the context events, a commit or rollback drains the shared
 * documentsInUpdate queue: on commit, properties are synced from edited main files or their locks
 * are released; on rollback, locks are cancelled, and errors are only traced. Signature helpers
 * sign the main file, field values and attachments in that order, and drop a partly built
 * signature on failure. The remaining helpers check whether a main file may be attached, checked
 * out or unlocked, and attach it, unwrapping .p7s-signed input first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Xsl;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using ICSharpCode.SharpZipLib.Zip;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    internal sealed partial class DocumentService : ContextService, IDocumentService
	{
		/// <summary>
		/// Saves the document's card data as XML into a memory buffer, then either runs the XSLT
		/// held in transform.Text over it or copies it unchanged into exportStream. A null
		/// transform or one with empty text counts as no transformation.
		/// </summary>
		public void ExportFromTransform(Document document, Stream exportStream, CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.DocumentExportTransformSetting transform)
		{
			var cardData = Context.GetService<UserSession>().CardManager.GetCardData(Context.GetObjectRef(document).Id);
			using (var stream = new MemoryStream())
			{
				var flags = ExportFlags.Cards | ExportFlags.StaticRows | ExportFlags.CardData;
				if (transform == null || String.IsNullOrEmpty(transform.Text))
				{
					//При наличии трансформации не должно выгружаться содержимое файлов,
					//при отсутствии трансформации в выгрузку включаются файлы,
					//для регулирования состава файлов необходимо использовать экспортные трансформации.
					flags |= ExportFlags.Content;
				}
				cardData.SaveXml(stream, flags);
				// SaveXml leaves the buffer positioned at its end, so it is rewound before it is
				// transformed or copied.
				stream.Position = 0;
				if (transform != null && !String.IsNullOrEmpty(transform.Text))
				{
					var xmlSetting = new XmlWriterSettings();
					xmlSetting.OmitXmlDeclaration = false;
					xmlSetting.ConformanceLevel = ConformanceLevel.Document;
					xmlSetting.Indent = false;
					// CloseOutput false keeps exportStream open for the caller after the writer is
					// disposed.
					xmlSetting.CloseOutput = false;
					using (var writer = XmlWriter.Create(exportStream, xmlSetting))
					{
						var cmp = new XslCompiledTransform();
						var doc = new XmlDocument();
						doc.InnerXml = transform.Text;
						// With both settings false, the stylesheet cannot call the document()
						// function or run embedded script blocks, and the null resolver passed to
						// Load leaves external resources unresolved.
						var xsltSettings = new XsltSettings(false, false);
						cmp.Load(doc, xsltSettings, null);
						using (var reader = new StreamReader(stream))
						{
							// The whole saved XML is read into a string and parsed into an
							// XmlDocument before the transform, so memory use grows with the size
							// of the card data.
							var inXml = reader.ReadToEnd();
							var inDocument = new XmlDocument();
							inDocument.LoadXml(inXml);
							cmp.Transform(inDocument, null, writer);
						}
					}
				}
				else
                {
					// Without a transformation the XML, which then includes file content, is
					// copied as is.
					StreamHelper.Copy(stream, exportStream);
                }
			}
		}

		/// <summary>
		/// Creates or overwrites the file at zipPath and writes each stream as a zip entry named by
		/// its dictionary key, then returns zipPath. An empty path, a null dictionary or an empty
		/// dictionary throws. Every input stream is disposed once it has been written, so callers
		/// cannot reuse them.
		/// </summary>
		public string ExportToZip(string zipPath, Dictionary<string, Stream> files)
		{
			if (String.IsNullOrEmpty(zipPath))
				throw ServiceError.ArgumentNull("zipPath");

			if (files == null || files.Count == 0)
				throw ServiceError.ArgumentNull("files");

			using (ZipOutputStream zo = new ZipOutputStream(File.Create(zipPath)))
			{
				// Level 9 is the strongest compression SharpZipLib offers.
				zo.SetLevel(9);
				using (var writer = new BinaryWriter(zo))
				{
					foreach (var fileName in files.Keys)
					{
						using (Stream stream = files[fileName])
						{
							// MemoryStreams that a caller has just filled are rewound so that
							// their whole content is written.
							if (stream is MemoryStream mem)
								mem.Position = 0;

							using (BinaryReader reader = new BinaryReader(files[fileName]))
							{
								var zipEntry = new ZipEntry(fileName);
								// The entry size is taken from the stream length before
								// PutNextEntry, so the entry header carries it.
								zipEntry.Size = stream.Length;
								zo.PutNextEntry(zipEntry);
								// The whole stream is read in a single call; the cast to int
								// limits one entry to int.MaxValue bytes.
								var buffer = reader.ReadBytes((int)reader.BaseStream.Length);
								// The bytes go through the BinaryWriter into the current entry of
								// zo; the next PutNextEntry closes that entry.
								writer.Write(buffer);
							}
						}
					}
				}
			}

			return zipPath;
		}

		/// <summary>
		/// Prints every main file of the document to the named printer. Only when at least one main
		/// file exists is an export log entry written, with "PDF" as its detail.
		/// </summary>
		public bool ExportToPDF(string printer, Document document)
		{
			if (String.IsNullOrEmpty(printer))
				throw ServiceError.ArgumentNull("printer");

			if (document == null)
				throw ServiceError.ArgumentNull("document");

			// The Where query is lazy; the overload below evaluates it twice, once to count and
			// once to iterate.
			bool result = ExportToPDF(printer, document, document.Files.Where(item => item.FileType == DocumentFileType.Main));
			if (result)
			{
				var logItems = new LogItemDetailsCollection();
				logItems.Add(LocalizationManager.GetLibraryId(), "Document_OperationDocumentExported", "PDF");
				LogService.AddLogMessage(document, Document.ExportDocumentOperation, logItems);
			}

			return result;
		}

		/// <summary>
		/// Returns false for an empty sequence. Otherwise it prints each file and returns true,
		/// because the single-file overload always reports true.
		/// </summary>
		public bool ExportToPDF(string printer, Document document, IEnumerable<DocumentFile> files)
		{
			if (String.IsNullOrEmpty(printer))
				throw ServiceError.ArgumentNull("printer");

			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (files == null)
				throw ServiceError.ArgumentNull("additionalFiles");

			if (files.Count() > 0)
			{
				foreach (var @file in files)
				{
					ExportToPDF(printer, document, file);
				}

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Downloads the file to a local path according to its type and prints that path. Files of
		/// any other type are skipped silently, and true is still returned.
		/// </summary>
		public bool ExportToPDF(string printer, Document document, DocumentFile @file)
		{
			if (String.IsNullOrEmpty(printer))
				throw ServiceError.ArgumentNull("printer");

			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (@file == null)
				throw ServiceError.ArgumentNull("file");

			string loadedFile = string.Empty;
			switch (@file.FileType)
			{
				case DocumentFileType.Main:
					loadedFile = DownloadMainFile(document, @file);
					break;
				case DocumentFileType.Additional:
					loadedFile = DownloadAdditionalFile(document, @file);
					break;
				default:
					break;
			}

			// An empty path means nothing was downloaded, so no print job is started.
			if (!String.IsNullOrEmpty(loadedFile))
			{
				PrintFile(loadedFile, printer);
			}

			return true;
		}

		protected override void OnInitialized()
		{
			// The registered synchronizer joins propertySyncronizers, which SaveProperties loops
			// over.
			RegisterPropertySyncronizer(new DocumentPropertySyncronizer(Context));

			// Both handlers depend on documentsInUpdate having been filled during the transaction;
			// they are the only shown code that drains it.
			Context.Accepted += Context_Accepted;
			Context.Rollback += Context_Rollback;
		}

		/// <summary>
		/// After a commit, takes each queued document and walks its main files in reverse order. A
		/// file that is checked out for editing and may be unlocked has its properties synced and
		/// its card left in update. Otherwise the lock is cancelled when that is possible. Every
		/// file that was not synced gets EndUpdate, and its change flag is cleared.
		/// </summary>
		private void Context_Accepted(object sender, EventArgs e)
		{
			try
			{
				while (documentsInUpdate.Count > 0)
				{
					try
					{
						// Peek rather than Dequeue, so the Dequeue in finally removes the document
						// even when processing throws; a failing document therefore cannot stall
						// the loop.
						var document = Context.GetObject<Document>(documentsInUpdate.Peek());
						if (document.Files.Any(item => item.FileType == DocumentFileType.Main))
						{
							foreach (var mainFile in document.Files.Where(item => item.FileType == DocumentFileType.Main).Reverse())
							{
								var lockStatus = VersionedFileCardService.GetLockStatus(mainFile.VersionedFileCard);
								// This flag stays true unless a sync happened, so files whose lock
								// was cancelled also have their update ended.
								bool unlockNotRequired = true;
								if (HasEditedMainFile(mainFile, lockStatus)) //Если файл взят на редактирование.
								{
									string failReason;
									if (CanUnlockMainFile(document, mainFile, out failReason))
									{
										SyncProperties(document, mainFile);
										unlockNotRequired = false;
									}
									else if (CanCancelLockMainFile(mainFile, lockStatus))
									{
										CancelLockMainFile(document, mainFile);
									}
								}
								if (unlockNotRequired)
								{
									if (mainFile.VersionedFileCard.InUpdate)
									{
										mainFile.VersionedFileCard.EndUpdate();
									}
									mainFile.VersionedFileCardChanged = false;
								}
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.ToString());
					}
					finally
					{
						documentsInUpdate.Dequeue();
					}
				}

			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Reads property values from the checked-out main file into the document, using the
		/// property settings of the document's card kind. A document without a kind, or a kind
		/// without settings, is left untouched, and any error is only traced.
		/// </summary>
		private void SyncProperties(Document document, DocumentFile mainFile)
		{
			try
			{
				if (document.SystemInfo.CardKind != null)
				{
					var documentSetting = GetKindSettings(document.SystemInfo.CardKind);
					if (documentSetting != null)
					{
						var propertySettings = documentSetting.Properties.Cast<IDocumentPropertySetting>().ToList();
						string tempFile = string.Empty;
						string tempFile2 = string.Empty;
						// CheckoutPath is the local working copy of the main file that is being
						// edited.
						var saveFilePath = mainFile.VersionedFileCard.CheckoutPath;
						try
						{
							if (CalleFen.BackOffice.ObjectModel.Services.VersionedFileCardService.IsExclusiveAccess(mainFile.VersionedFileCard.CheckoutPath))
							{
								//Копируем файл, чтобы не открывать в монопольном режиме и вносить зменения.
								tempFile = System.IO.Path.GetTempFileName();
								// GetTempFileName creates an empty .tmp file; a second name with
								// the checkout file's extension is derived from it (for example
								// tmpA1.tmp becomes tmpA1.docx), and the copy is written there.
								tempFile2 = System.IO.Path.ChangeExtension(tempFile, new FileInfo(saveFilePath).Extension);
								System.IO.File.Copy(saveFilePath, tempFile2);
								saveFilePath = tempFile2;
							}

							SyncPropertiesFromFile(document, propertySettings, saveFilePath);
						}
						finally
						{
							// Both temporary names are deleted, and delete errors are swallowed so
							// that cleanup cannot replace an exception from the sync.
							try
							{
								if (!string.IsNullOrEmpty(tempFile)) System.IO.File.Delete(tempFile);
								if (!string.IsNullOrEmpty(tempFile2)) System.IO.File.Delete(tempFile2);
							}
							catch { }
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// After a rollback, empties the queue and cancels any lock still needed on each main file
		/// of every queued document.
		/// </summary>
		private void Context_Rollback(object sender, EventArgs e)
		{
			try
			{
				while (documentsInUpdate.Count > 0)
				{
					try
					{
						// The document is dequeued before processing, so one that throws is still
						// removed and the loop moves on.
						var document = Context.GetObject<Document>(documentsInUpdate.Dequeue());
						if (document.Files.Any(item => item.FileType == DocumentFileType.Main))
						{
							foreach (var mainFile in document.Files.Where(item => item.FileType == DocumentFileType.Main))
							{
								CancelLockMainFileIfNeeded(document, mainFile);
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Signs the main file only if signDocument is set, then the field values always, then the
		/// attachments only if signAttachments is set. On any exception the partly filled signature
		/// is removed from the document's signature list. A cancellation by the user makes the
		/// method return false; any other error is rethrown. Success returns true.
		/// </summary>
		private bool ComputeSignature(Document document, BaseCardSignature signature, X509Certificate2 certificate, bool signDocument, bool signAttachments,
			ICollection<CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.CardFieldSetting> fields, DigitalSignatureKind signatureKind, bool skipOCSPCheck)
		{
			var result = true;
			try
			{
				if (signDocument)
				{
					ComputeMainFileSignature(document, signature, certificate, signatureKind, skipOCSPCheck);
				}
				ComputeFieldsSignature(document, signature, certificate, fields, signatureKind, skipOCSPCheck);
				if (signAttachments)
				{
					ComputeAttachmentSignature(document, signature, certificate, signatureKind, skipOCSPCheck);
				}
			}
			catch (Exception ex)
			{
				if (IsActionWasCanceledByUser(ex))
				{
					result = false;
				}
				BaseCardService.RemoveSignature(document.MainInfo.SignatureList, signature);
				if (result)
				{
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Treats two cases as a user cancellation: a CryptographicException carrying one specific
		/// HRESULT, or any exception whose message matches the fixed English text, ignoring case
		/// under the invariant culture.
		/// </summary>
		private bool IsActionWasCanceledByUser(Exception exception)
		{
			var cryptographicException = exception as CryptographicException;
			if (cryptographicException != null && Marshal.GetHRForException(cryptographicException) == unchecked((Int32)0x8010006E))
			{
				return true;
			}
			if (string.Compare(exception.Message, "The action was cancelled by the user.", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Guid.Empty selects the current version; any other id downloads that version. The caller
		/// owns the returned stream and must dispose it.
		/// </summary>
		private Stream GetFileStream(DocumentFile file, Guid versionId)
		{
			return File.OpenRead(versionId == Guid.Empty
				? VersionedFileCardService.Download(file.VersionedFileCard)
				: VersionedFileCardService.Download(file.VersionedFileCard, versionId));
		}

        /// <summary>
        /// Serializes each non-null value of the configured fields, taken row by row, into one
        /// memory stream with BinaryFormatter and rewinds it. The bytes depend on the order of the
        /// fields and rows. A null fields collection gives an empty stream.
        /// </summary>
        private Stream GetFieldsStream(Document document, IEnumerable<CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.CardFieldSetting> fields)
        {
            var stream = new MemoryStream();
            if (fields != null)
            {
                foreach (var fieldSetting in fields)
                {
                    IEnumerable<BaseCardSectionRow> rows;
                    // A setting whose only section is Numbers reads document.Numbers directly; any
                    // other setting resolves its rows through GetBaseCardSectionRows.
                    if (fieldSetting.Sections.Count == 1 &&
                        fieldSetting.Sections.Peek() == CardDocument.Numbers.ID)
                        rows = document.Numbers;
                    else
                        rows = BaseCardService.GetBaseCardSectionRows(document, fieldSetting.Sections);
                    foreach (var row in rows)
                    {
                        if (row != null && row[fieldSetting.FieldAlias] != null)
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            object data = row[fieldSetting.FieldAlias];
                            if (data is DateTime)
                            {
                                //Serialized in BinaryFormat DateTime insert step Seconds
                                var tmpDateTime = (DateTime)data;
                                // Rounds to whole seconds: 10:15:42.600 becomes 10:15:43, and
                                // 10:15:42.499 becomes 10:15:42. The rebuilt value also has no
                                // Kind and no ticks below one second.
                                int tmpS = tmpDateTime.Second;
                                if (tmpDateTime.Millisecond >= 500) tmpS++;
                                data = new DateTime(tmpDateTime.Year, tmpDateTime.Month, tmpDateTime.Day, tmpDateTime.Hour, tmpDateTime.Minute, 0).AddSeconds(tmpS);
                            }
                            else if (ObjectIsGuid(data))
                            {
                                // Values that ObjectIsGuid accepts are rebuilt from their string
                                // form, so the serialized type is always Guid.
                                data = new Guid(data.ToString());
                            }
                            if (data != null && typeof(ObjectBase).IsAssignableFrom(data.GetType()))
                            {
                                // Object references are serialized as their object id, not as the
                                // object itself.
                                data = Context.GetObjectRef((ObjectBase)data).Id;
                            }
                            formatter.Serialize(stream, data);
                        }
                    }
                }
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Joins the content of every additional file, in the order of document.Files, into one
        /// rewound memory stream. Each card is opened by FileId and downloaded before it is copied.
        /// </summary>
        private Stream GetAttachmentStream(Document document)
		{
			var stream = new MemoryStream();
			foreach (var attachment in document.Files.Where(item => item.FileType == DocumentFileType.Additional))
			{
				var versionedFileCard = VersionedFileCardService.OpenCard(attachment.FileId);
				using (var fileStream = File.OpenRead(VersionedFileCardService.Download(versionedFileCard)))
				{
					StreamCopyTo(fileStream, stream, 1000);
				}
			}
			stream.Position = 0;
			return stream;
		}

        /// <summary>
        /// Prefers the signed signing-time attribute, converted to local time. Without one, it
        /// decodes the raw timestamp token through ITspService when that service is present.
        /// Otherwise TimeStamp is left unchanged.
        /// </summary>
        private void SetSignatureTimestamp(SignerInfo signerInfo, BaseCardSignature signature)
		{
			var timestamp = SignatureHelper.GetSignerAttribute<Pkcs9SigningTime>(signerInfo.SignedAttributes);
			if (timestamp != null)
			{
				signature.TimeStamp = timestamp.SigningTime.ToLocalTime();
			}
			else
			{
				var data = SignatureHelper.GetTimestampRawData(signerInfo);
				if (data != null)
				{
					var tspSrv = this.Context.FindService<ITspService>();
					if (tspSrv != null)
						signature.TimeStamp = tspSrv.GetTimestampDateTime(data);
				}
			}
		}

		/// <summary>
		/// The label is stored as its object id; nothing is added when the signature has no label.
		/// </summary>
		private void AddSignatureLabelAttribute(BaseCardSignature signature, List<Pkcs9AttributeObject> attributes)
		{
			if (signature.Label != null)
			{
				attributes.Add(new Pkcs9SignatureLabel(Context.GetObjectRef(signature.Label).Id));
			}
		}

		/// <summary>
		/// Starts the shell "printto" verb on the file with the quoted printer name as its
		/// argument. Quotes inside the name are stripped first, so My "HP" becomes "My HP". The
		/// method returns once the process has started and does not wait for printing to finish.
		/// </summary>
		private void PrintFile(string loadedFile, string printer)
		{
			var processStartInfo = new ProcessStartInfo(loadedFile)
			{
				Verb = "printto",
				CreateNoWindow = true,
				WindowStyle = ProcessWindowStyle.Minimized,
				UseShellExecute = true,
				ErrorDialog = false,
				Arguments = "\"" + printer?.Replace("\"", string.Empty) + "\""
			};
			Process.Start(processStartInfo);
		}

		/// <summary>
		/// Appends an index to the base name until the name is not a key in files. The suffixes add
		/// up: with "a.txt" and "a1.txt" taken and index 0, it tries "a1.txt" and then "a12.txt".
		/// </summary>
		private string GetUniqueFileName(Dictionary<string, Stream> files, string name, int index)
		{
			if (!files.ContainsKey(name))
			{
				return name;
			}
			index++;
			return GetUniqueFileName(files, Path.GetFileNameWithoutExtension(name) + index.ToString() + Path.GetExtension(name), index);
		}

		/// <summary>
		/// Same scheme as the overload above, but it checks for files on disk in directory. It
		/// returns the bare name, not the full path.
		/// </summary>
		private string GetUniqueFileName(string directory, string name, int index)
		{
			string fullName = Path.Combine(directory, name);
			if (!File.Exists(fullName))
			{
				return name;
			}
			index++;
			return GetUniqueFileName(directory, Path.GetFileNameWithoutExtension(name) + index.ToString() + Path.GetExtension(name), index);
		}

		/// <summary>
		/// True only when the current version is in the local cache, its locked copy exists on
		/// disk, and the lock is either local or a server lock held by the current user (compared
		/// ignoring case). Because &amp;&amp; binds tighter than ||, the owner check applies only
		/// to ServerLocked.
		/// </summary>
		private bool HasLockedMainFileInSession(DocumentFile file)
		{
			if (file == null)
				throw ServiceError.ArgumentNull("file");

			if (!HasMainFile(file))
				return false;

			return VersionedFileCardService.CheckVersionInCache(file.VersionedFileCard.CurrentVersion.VersionId)
				&& File.Exists(VersionedFileCardService.FindLockedVersionFileName(file.VersionedFileCard.CurrentVersion.VersionId))
				&& (VersionedFileCardService.GetLockStatus(file.VersionedFileCard) == LockStatus.LocalLocked
				|| VersionedFileCardService.GetLockStatus(file.VersionedFileCard) == LockStatus.ServerLocked
				&& !string.IsNullOrEmpty(Context.UserAccount)
				&& string.Equals(Context.UserAccount, VersionedFileCardService.GetLockOwner(file.VersionedFileCard), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Acts only on Office documents. A load failure is traced, and the synchronizers then run
		/// on an empty collection. The file is rewritten only when a synchronizer reports a change.
		/// A save failure is only traced, so true can still be returned for a file that was not
		/// written.
		/// </summary>
		private bool SaveProperties(Document document, string file, IList<IDocumentPropertySetting> propertySettings)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!File.Exists(file))
				throw ServiceError.FileNotFound(file);

			bool fileChanged = false;

			if (DetectOfficeDocument(file))
			{
				var propertyCollection = new DocumentPropertyCollection();
				try
				{
					propertyCollection.Load(file, true);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.Message);
				}

				foreach (var propertySyncronizer in propertySyncronizers.Values)
				{
					// Every synchronizer is called; the file changed if any of them changed it.
					fileChanged = propertySyncronizer.Save(document, propertyCollection, propertySettings) || fileChanged;
				}

				if (fileChanged)
				{
					try
					{
						propertyCollection.Save(file, false);
					}
					catch (Exception ex)
					{
						Trace.WriteLine(ex.Message);
					}
				}
			}
			return fileChanged;
		}

		/// <summary>
		/// True when a plain checkout is allowed. Otherwise it is true when a checkout is allowed
		/// with the flag set and the file's version is cached with its locked copy on disk.
		/// </summary>
		private bool CanCheckOutMainFile(DocumentFile file, bool forceUnlock)
		{
			if (file.VersionedFileCard == null)
				return false;

			if (VersionedFileCardService.CanCheckOut(file.VersionedFileCard, false))
				return true;

			if (VersionedFileCardService.CanCheckOut(file.VersionedFileCard, true))
			{
				var versionId = file.FileVersionId;
				if (VersionedFileCardService.CheckVersionInCache(versionId) && File.Exists(VersionedFileCardService.FindLockedVersionFileName(versionId)))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Checks the read permission first, then the permission that the versioning type needs
		/// (Manual and Select accept either add or edit), then the edit or lock permission
		/// according to the lock state. It returns false with an empty failReason when the file is
		/// neither edited nor locked.
		/// </summary>
		private bool CanUnlockMainFile(Document document, DocumentFile file, Func<LockStatus> getLockStatus,
			out string failReason)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");

			if (!HasMainFile(file))
				throw ServiceError.InvalidOperation(Resources.DocumentService_MainFileRequired);

			failReason = string.Empty;

			if (!StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document))
			{
				failReason = string.Format(Resources.DocumentService_CanNotUnlockMainFileReason, Document.MainFileReadOperation.LocalizedName);
				return false;
			}

			switch (document.MainInfo.VersioningType)
			{
				case DocumentVersioningType.Auto:
					if (!StateService.IsOperationAllowedFull(Document.MainFileVersionAddOperation, document))
					{
						failReason = string.Format(Resources.DocumentService_CanNotUnlockMainFileReason, Document.MainFileVersionAddOperation.LocalizedName);
						return false;
					}
					break;
				case DocumentVersioningType.None:
					if (!StateService.IsOperationAllowedFull(Document.MainFileVersionEditOperation, document))
					{
						failReason = string.Format(Resources.DocumentService_CanNotUnlockMainFileReason, Document.MainFileVersionEditOperation.LocalizedName);
						return false;
					}
					break;
				case DocumentVersioningType.Manual:
				case DocumentVersioningType.Select:
					if (!StateService.IsOperationAllowedFull(Document.MainFileVersionAddOperation, document) && !StateService.IsOperationAllowedFull(Document.MainFileVersionEditOperation, document))
					{
						failReason = string.Format(Resources.DocumentService_CanNotUnlockMainFileReason, Document.MainFileVersionAddOperation.LocalizedName + Environment.NewLine + Document.MainFileVersionEditOperation.LocalizedName);
						return false;
					}
					break;
			}

			// The lock status is fetched only after the permission checks have passed.
			var lockStatus = ((Func<LockStatus>)getLockStatus)();
			if (HasEditedMainFile(file, lockStatus))
			{
				if (!StateService.IsOperationAllowedFull(Document.MainFileEditOperation, document))
				{
					failReason = string.Format(Resources.DocumentService_CanNotUnlockMainFileReason, Document.MainFileEditOperation.LocalizedName);
					return false;
				}
				return true;
			}
			else if (HasLockedMainFile(file, lockStatus))
			{
				if (!StateService.IsOperationAllowedFull(Document.MainFileLockOperation, document))
				{
					failReason = string.Format(Resources.DocumentService_CanNotUnlockMainFileReason, Document.MainFileLockOperation.LocalizedName);
					return false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reports problems through exception instead of throwing. When no signedCms is given, the
		/// file is tried as a .p7s container; for attached content, fileName switches to the
		/// decoded file. Detached signatures skip the name, restriction and permission checks.
		/// </summary>
		private bool CanAttachMainFile(Document document, string fileName, SignedCms signedCms, bool ignoreFileExists, out Exception exception)
		{
			exception = null;

			if (document == null)
			{
				exception = ServiceError.ArgumentNull("document");
				return false;
			}

			if (!File.Exists(fileName))
			{
				exception = ServiceError.FileNotFound(fileName);
				return false;
			}

			if (signedCms == null)
			{
				// Проверяем формате .p7s
				string decodedFileName = DecodeSignedDocument(fileName, document, out signedCms);
				if (signedCms != null)
				{
					// A container whose embedded content is empty holds no file to attach.
					if (signedCms.ContentInfo.Content.Length == 0)
					{
						exception = ServiceError.InvalidOperation(Resources.DocumentService_P7sNotContainsFile);
						return false;
					}
					fileName = decodedFileName;
				}
			}

			if (!ignoreFileExists)
			{
				if (signedCms == null || !signedCms.Detached)
				{
					string name = Path.GetFileName(fileName);
					// Names are compared ignoring case, so "Report.DOCX" clashes with
					// "report.docx".
					bool fileExists = document.Files.Any(item => item.FileType == DocumentFileType.Main && item.FileName.Equals(name, StringComparison.OrdinalIgnoreCase));
					if (fileExists)
					{
						exception = ServiceError.InvalidOperation(string.Format(Resources.DocumentService_FileWithTheSameNameHasAlreadyBeenAdded, name));
						return false;
					}
				}
			}

			if (signedCms == null || !signedCms.Detached)
			{
				string errorMessage = string.Empty;
				if (!FileRestrictionsService.CanAttachFile(document, fileName, out errorMessage))
				{
					exception = ServiceError.InvalidOperation(errorMessage);
					return false;
				}

				if (!StateService.IsOperationAllowedFull(Document.MainFileAddOperation, document))
				{
					exception = ServiceError.OperationAccessDenied(Document.MainFileAddOperation.LocalizedName);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same checks as above for an existing versioned file card, compared by the name of its
		/// current version; there is no .p7s handling.
		/// </summary>
		private bool CanAttachMainFile(Document document, VersionedFileCard versionedFileCard, out Exception exception)
		{
			exception = null;

			if (document == null)
			{
				exception = ServiceError.ArgumentNull("document");
				return false;
			}

			if (versionedFileCard == null)
			{
				exception = ServiceError.ArgumentNull("versionedFileCard");
				return false;
			}

			bool fileExists = document.Files.Any(item => item.FileType == DocumentFileType.Main &&
				item.FileName.Equals(versionedFileCard.CurrentVersion.Name, StringComparison.OrdinalIgnoreCase));

			if (fileExists)
			{
				exception = ServiceError.InvalidOperation(
					string.Format(Resources.DocumentService_FileWithTheSameNameHasAlreadyBeenAdded, versionedFileCard.CurrentVersion.Name));
				return false;
			}

			string errorMessage = string.Empty;
			if (!FileRestrictionsService.CanAttachFile(document, versionedFileCard, out errorMessage))
			{
				exception = ServiceError.InvalidOperation(errorMessage);
				return false;
			}

			if (!StateService.IsOperationAllowedFull(Document.MainFileAddOperation, document))
			{
				exception = ServiceError.OperationAccessDenied(Document.MainFileAddOperation.LocalizedName);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unwraps .p7s input so that the decoded file is attached together with its signatures;
		/// other files are attached as they are.
		/// </summary>
		private DocumentFile AttachMainFileCore(Document document, string fileName)
		{
			SignedCms signedCms;
			string decodedFileName = DecodeSignedDocument(fileName, document, out signedCms);
			if (signedCms != null)
			{
				return AttachMainFile(document, decodedFileName, signedCms);
			}
			else
			{
				return AttachMainFile(document, fileName, null);
			}
		}

		/// <summary>
		/// A detached signature is matched to an existing main file whose name is fileName without
		/// its last extension, so "report.docx.p7s" matches "report.docx"; no new card is created.
		/// Otherwise a card is prepared, MainFileCreating is raised before the card is initialized,
		/// and the file is attached. Signatures are added last.
		/// </summary>
		private DocumentFile AttachMainFile(Document document, string fileName, SignedCms signedCms, bool verifySignatures = false, Stack<VerificationResult> verificationResults = null)
		{
			DocumentFile file = null;
			if (signedCms != null)
			{
				if (signedCms.Detached)
				{
					var encodedFileName = Path.GetFileNameWithoutExtension(fileName);
					file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main && item.FileName.Equals(encodedFileName, StringComparison.OrdinalIgnoreCase));
				}
				else
				{
					var versionedFileCard = VersionedFileCardService.PrepareFileCard(fileName);
					OnMainFileCreating(new DocumentFileCreatingEventArgs(document, versionedFileCard, fileName));
					VersionedFileCardService.InitializeFileCard(versionedFileCard, fileName);
					file = AttachMainFileCore(document, versionedFileCard);
				}
				AddSignaturesInternal(document, file, signedCms, verifySignatures, verificationResults);
			}
			else
			{
				var versionedFileCard = VersionedFileCardService.PrepareFileCard(fileName);
				OnMainFileCreating(new DocumentFileCreatingEventArgs(document, versionedFileCard, fileName));
				VersionedFileCardService.InitializeFileCard(versionedFileCard, fileName);
				file = AttachMainFileCore(document, versionedFileCard);
			}
			return file;
		}

		/// <summary>
		/// Adds the file entry to the document, raises MainFileAdded, then writes a main-file-add
		/// log entry carrying the card name.
		/// </summary>
		private DocumentFile AttachMainFileCore(Document document, VersionedFileCard versionedFileCard)
		{
			DocumentFile file = new DocumentFile
			{
				FileId = versionedFileCard.Id,
				FileType = DocumentFileType.Main,
				VersionedFileCard = versionedFileCard
			};
			document.Files.Add(file);

			OnMainFileAdded(new DocumentMainFileEventArgs(document, file));

			var logItems = new LogItemDetailsCollection();
			logItems.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileAdd", versionedFileCard.Name);
			LogService.AddLogMessage(document, Document.MainFileAddOperation, logItems);

			return file;
		}

		/// <summary>
		/// Calls the full overload and discards whether the file content changed.
		/// </summary>
		private string CheckOutMainFile(Document document, DocumentFile file, bool permanently, string path)
		{
			bool fileContentChanged = false;
			return CheckOutMainFile(document, file, permanently, path, out fileContentChanged);
		}
	}

}
