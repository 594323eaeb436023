/*
 * Manages a document's main files: attaching them from paths, versioned file cards or signed
 * containers, replacing and uploading new content, checking them out for editing, and reporting
 * lock and edit status. The edit, lock and upload paths first ask StateService whether the
 * document's current state allows the read, edit, lock or version operations. Only after that do
 * they call VersionedFileCardService, which answers for each card's lock status, version cache and
 * checkout path. Overloads taking only a Document act on its first main file and forward to the
 * DocumentFile overloads. Attach methods run a CanAttachMainFile check first and throw the
 * exception it reports before calling the attaching code.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography.Pkcs;
	using CalleFen.BackOffice.DigitalSignature;
	using CalleFen.BackOffice.Localization;
	using CalleFen.BackOffice.ObjectModel.Services.Entities;
	using CalleFen.BackOffice.Xml.Schemas;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectManager.SystemCards;
	using CalleFen.Platform.ObjectModel;
	#pragma warning disable CS1591

	internal sealed partial class DocumentService : ContextService, IDocumentService
	{
		#region IDocumentService

		public string DownloadFile(Guid versionedFileCardId)
		{
			// An empty id is reported as a null argument, so callers get the same error type as
			// for a missing reference.
			if (versionedFileCardId == Guid.Empty)
			{
				throw ServiceError.ArgumentNull(nameof(versionedFileCardId));
			}

			// The explicit cast throws InvalidCastException if the id belongs to a card of another
			// type.
			VersionedFileCard card = (VersionedFileCard)this.Session.CardManager.GetCard(versionedFileCardId);
			return this.VersionedFileCardService.Download(card);
		}

		public string GetFileTypeLocalizedName(DocumentFile file)
		{
			if (file == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull(nameof(file));
			}

			switch (file.FileType)
			{
				case DocumentFileType.Main:
					return Resources.DocumentService_MainFileType;
				case DocumentFileType.Additional:
					return Resources.DocumentService_AdditionalFileType;
				default:
					// Types other than Main and Additional have no localized text and fall back to
					// the enum member name.
					return file.FileType.ToString();
			}
		}

		#region Main file

		#region Exist

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool HasMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			// Only the first main file is examined, so a document whose first main file lacks a
			// card returns false even if a later main file has one.
			return document.Files.Any(item => item.FileType == DocumentFileType.Main) && document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main).VersionedFileCard != null;
		}

		public bool HasMainFile(DocumentFile file)
		{
			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			return file.VersionedFileCard != null;
		}

		#endregion

		#region IsNotEmpty

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool IsMainFileNotEmpty(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			// Unlike HasMainFile, a document with no main file is an error here rather than a
			// false result.
			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			return IsFileNotEmpty(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}

		public bool IsFileNotEmpty(Document document, DocumentFile file)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (file.VersionedFileCard == null)
			{
				throw ServiceError.InvalidOperation("Versioned file card was not found.");
			}

			// A card whose size is zero reports the file as empty, so a zero-byte upload gives
			// false, not an exception.
			return file.LongFileSize > 0;
		}

		#endregion

		#region Add

		bool IDocumentService.CanAttachMainFile(Document document, string fileName, SignedCms signedCms)
		{
			Exception exception;
			// The fourth argument is false here, while ReplaceMainFile passes true when it checks
			// the replacement.
			return CanAttachMainFile(document, fileName, signedCms, false, out exception);
		}

		public bool CanAttachMainFile(Document document, VersionedFileCard versionedFileCard)
		{
			Exception exception;
			return CanAttachMainFile(document, versionedFileCard, out exception);
		}

		public DocumentFile AttachMainFile(Document document, string fileName)
		{
			Exception exception;
			// No signature container is involved on this path, so null is passed for it.
			if (!CanAttachMainFile(document, fileName, null, false, out exception))
			{
				throw exception;
			}

			// The exception built by the check is thrown unchanged, so callers see the specific
			// reason for refusal.
			return AttachMainFileCore(document, fileName);
		}

		DocumentFile IDocumentService.AttachMainFile(Document document, string fileName, SignedCms signedCms)
		{
			Exception exception;
			if (!CanAttachMainFile(document, fileName, signedCms, false, out exception))
			{
				throw exception;
			}

			// No verification is requested, so null is passed where verification results would go.
			return AttachMainFile(document, fileName, signedCms, false, null);
		}

		DocumentFile IDocumentService.AttachMainFile(Document document, string fileName, SignedCms signedCms, bool verifySignatures)
		{
			Exception exception;
			if (!CanAttachMainFile(document, fileName, signedCms, false, out exception))
			{
				throw exception;
			}

			#region Проверка подписей 

			// A stack is used, so results are popped in the reverse of the SignerInfos order. When
			// verifySignatures is false an empty stack, not null, reaches the attaching overload.
			var validAndInvalidSignatures = new Stack<VerificationResult>();
			if (verifySignatures)
			{
				// The file is read into memory once, and the same stream is handed to the
				// verification of every signer in the container.
				using (var memoryStream = new MemoryStream())
				{
					using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
					{
						fileStream.CopyTo(memoryStream);
					}
					// Rewinding after the copy is required, because CopyTo leaves the position at
					// the end and the first verification would otherwise see no data.
					memoryStream.Position = 0;

					foreach (System.Security.Cryptography.Pkcs.SignerInfo signerInfo in signedCms.SignerInfos)
					{
						VerificationResult verificationResult = VerifyFileSignature(signedCms, signerInfo, memoryStream, fileName);
						validAndInvalidSignatures.Push(verificationResult);
					}
				}
			}

			#endregion

			return AttachMainFile(document, fileName, signedCms, verifySignatures, validAndInvalidSignatures);
		}
		/// <summary>
		/// Paths are split by IsEncodedSignedDocument into plain files and signature files, and
		/// every plain file is attached before any signature file is handled. Both out lists hold
		/// items in processing order. If any step throws, the method leaves without assigning the
		/// out parameters.
		/// </summary>
		public void AddMainFilesAndSignatures(Document document, IEnumerable<string> filePaths, bool verifySignatures,
			out IEnumerable<DocumentFile> files, out IEnumerable<BaseCardSignature> signatures)
		{
			var fileList = new List<DocumentFile>();
			var signatureList = new List<BaseCardSignature>();
			List<string> simpleFilePaths;
			List<string> p7sFilePaths;
			PartitionFileName(filePaths, out simpleFilePaths, out p7sFilePaths);

			foreach (var simpleFilePath in simpleFilePaths)
			{
				// Each plain path goes through the checked AttachMainFile, so one refused file
				// aborts the whole batch.
				var docFile = AttachMainFile(document, simpleFilePath);
				fileList.Add(docFile);
			}
			foreach (var p7sFilePath in p7sFilePaths)
			{
				SignedCms signedCms;
				// DecodeSignedDocument yields the path to work with and the parsed container. The
				// rest of the loop depends on whether that path is still a signed document.
				var path = DecodeSignedDocument(p7sFilePath, document, out signedCms);

				// A path that is still encoded gets its signatures added to the document itself,
				// with no file attached.
				if (IsEncodedSignedDocument(path))
				{
					signatureList.AddRange(AddSignatures(document, signedCms, verifySignatures));
				}
				else
				{
					DocumentFile docFile;

					// When no existing main file matches the signature, a new card is prepared,
					// OnMainFileCreating is raised, and only then is the card initialized from the
					// path. Handlers therefore see the card before its content is set.
					if (!TryGetMainFileFromSignature(document, signedCms, out docFile))
					{
						#region ==========  Создание новой версионной карточки  ==========

						// создать новую версионную карточку

						var newFileCard = VersionedFileCardService.PrepareFileCard(path);

						// подготовить параметры для присоединения файла
						OnMainFileCreating(new DocumentFileCreatingEventArgs(document, newFileCard, path));

						#region Checkin file card

						VersionedFileCardService.InitializeFileCard(newFileCard, path);

						#endregion

						#region Attach file

						var newDocFile = AttachMainFileCore(document, newFileCard);
						fileList.Add(newDocFile);
						// Signatures are bound to the newly attached file, not to the document as
						// in the encoded branch.
						signatureList.AddRange(AddSignatures(document, newDocFile, signedCms, verifySignatures));

						#endregion

						#endregion
					}
					else
					{
						// A matching file gets a new version only under Auto versioning. It is
						// locked, then unlocked with the new path, and the signatures are attached
						// to it afterwards. Under any other versioning type the batch stops with
						// an exception.
						if (document.MainInfo.VersioningType == DocumentVersioningType.Auto)
						{
							LockMainFile(document, docFile);
							UnlockMainFile(document, docFile, path);
							signatureList.AddRange(AddSignatures(document, docFile, signedCms, verifySignatures));
						}
						else
						{
							throw new InvalidOperationException("File " + docFile.FileName + " already exists in the document and document versioning type is not auto");
						}
					}
				}
				// Runs after every branch. When the container carries embedded content, the whole
				// directory containing path is deleted recursively. A null container or an empty
				// content array leaves the files on disk untouched.
				bool fileLoadedFromSignature = signedCms != null && signedCms.ContentInfo.Content.Length != 0;
				if (fileLoadedFromSignature)
				{
					Directory.Delete(Path.GetDirectoryName(path), true);
				}
			}

			files = fileList;
			signatures = signatureList;
		}
		/// <summary>
		/// Keeps the input order within each list and puts every path into exactly one of them.
		/// </summary>
		private void PartitionFileName(IEnumerable<string> fileNames, out List<string> files, out List<string> p7sFiles)
		{
			files = new List<string>();
			p7sFiles = new List<string>();
			foreach (var fileName in fileNames)
			{
				if (IsEncodedSignedDocument(fileName))
				{
					p7sFiles.Add(fileName);
				}
				else
				{
					files.Add(fileName);
				}
			}
		}

		public DocumentFile AttachMainFile(Document document, VersionedFileCard versionedFileCard)
		{
			Exception exception;
			if (!CanAttachMainFile(document, versionedFileCard, out exception))
			{
				throw exception;
			}

			// Unlike the path overload, the card is already prepared, so it is attached directly
			// once the card-based check passes.
			return AttachMainFileCore(document, versionedFileCard);
		}

		#endregion

		#region Replace

		public DocumentFile ReplaceMainFile(Document document, DocumentFile oldFile, string newFileName, SignedCms signedCms)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (oldFile == null)
			{
				throw ServiceError.ArgumentNull(nameof(oldFile));
			}

			if (newFileName == null)
			{
				throw ServiceError.ArgumentNull(nameof(newFileName));
			}

			if (!document.Files.Contains(oldFile))
			{
				throw ServiceError.FileNotFound(nameof(oldFile));
			}

			// The comparison is ordinal and case-sensitive, and it accepts either the full new
			// path or its file-name part. For example, an old name "report.docx" matches
			// "C:\tmp\report.docx" through Path.GetFileName, while "Report.docx" is rejected.
			if (!oldFile.FileName.Equals(newFileName) && !oldFile.FileName.Equals(Path.GetFileName(newFileName)))
			{
				throw ServiceError.InvalidOperation("New file has other name.");
			}

			Exception exception;
			// The replacement is validated before the old file is removed, so a refused file
			// leaves the document unchanged.
			if (!CanAttachMainFile(document, newFileName, signedCms, true, out exception))
			{
				throw exception;
			}

			RemoveMainFile(document, oldFile);
			// The new file is attached without signature verification and with no verification
			// results.
			return AttachMainFile(document, newFileName, signedCms, false, null);
		}

		public void UploadMainFile(Document document, DocumentFile file, string filePath, StaffEmployee employee)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (file.VersionedFileCard == null)
			{
				throw ServiceError.InvalidOperation("Versioned file card was not found.");
			}

			if (string.IsNullOrEmpty(filePath))
			{
				throw ServiceError.ArgumentNull(nameof(filePath));
			}

			if (!File.Exists(filePath))
			{
				throw ServiceError.FileNotFound(filePath);
			}

			if (employee == null)
			{
				throw ServiceError.ArgumentNull(nameof(employee));
			}

			// Read and edit permissions are required regardless of versioning type. The version
			// permissions checked below depend on it.
			if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document))
			{
				throw ServiceError.OperationAccessDenied(Document.MainFileReadOperation.LocalizedName);
			}

			if (!this.StateService.IsOperationAllowedFull(Document.MainFileEditOperation, document))
			{
				throw ServiceError.OperationAccessDenied(Document.MainFileEditOperation.LocalizedName);
			}

			// Auto needs only VersionAdd and None needs only VersionEdit. Manual and Select need
			// both. Any other value adds no version check.
			switch (document.MainInfo.VersioningType)
			{
				case DocumentVersioningType.Auto:
					if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionAddOperation, document))
					{
						throw ServiceError.OperationAccessDenied(Document.MainFileVersionAddOperation.LocalizedName);
					}
					break;
				case DocumentVersioningType.None:
					if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionEditOperation, document))
					{
						throw ServiceError.OperationAccessDenied(Document.MainFileVersionEditOperation.LocalizedName);
					}
					break;
				case DocumentVersioningType.Manual:
				case DocumentVersioningType.Select:
					if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionAddOperation, document))
					{
						throw ServiceError.OperationAccessDenied(Document.MainFileVersionAddOperation.LocalizedName);
					}
					if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionEditOperation, document))
					{
						throw ServiceError.OperationAccessDenied(Document.MainFileVersionEditOperation.LocalizedName);
					}
					break;
			}

			string errorMessage = string.Empty;
			// File restrictions are applied last, so a permission error is reported before a size
			// or type restriction.
			if (!this.FileRestrictionsService.CanAttachFile(document, filePath, out errorMessage))
			{
				throw ServiceError.InvalidOperation(errorMessage);
			}

			// The employee is turned into an object reference, and its Id is passed along with the
			// upload.
			this.VersionedFileCardService.Upload(file.VersionedFileCard, filePath, this.Context.GetObjectRef<StaffEmployee>(employee).Id);
		}

		#endregion

		#endregion

		#region IDocumentService.(Can)EditMainFile

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanEditMainFile(Document document) => CanEditMainFile(document, false);

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanEditMainFile(Document document, bool forceUnlock)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				return false;
			}

			// Returns false, not an exception, when the document has no main file, unlike the lock
			// and edit overloads.
			return CanEditMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), forceUnlock);
		}

		public bool CanEditAnyMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			// Short-circuits on the first editable main file and gives false when there are no
			// main files.
			return document.Files.Any(item => item.FileType == DocumentFileType.Main && CanEditMainFile(document, item, false));
		}

		public bool CanEditMainFile(Document document, DocumentFile file, bool forceUnlock)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			// A file without a card is never editable, even when both operations are allowed.
			if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document) ||
				!this.StateService.IsOperationAllowedFull(Document.MainFileEditOperation, document) ||
				file.VersionedFileCard == null)
			{
				return false;
			}

			// Once the state allows the operations, the answer depends only on whether the file
			// can be checked out.
			return CanCheckOutMainFile(file, forceUnlock);
		}

		#endregion

		#region IDocumentService.HasFreeMainFile(s)

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool HasFreeMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			return HasFreeMainFile(document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}

		public bool HasFreeMainFiles(IEnumerable<DocumentFile> files)
		{
			// All returns true for an empty sequence, so no files counts as all free.
			return files.All(item => HasFreeMainFile(item));
		}

		public bool HasFreeMainFile(DocumentFile file)
		{
			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			// A file counts as free only if it has a card and that card's lock status is
			// Available.
			return HasMainFile(file) && this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard) == LockStatus.Available;
		}

		#endregion

		#region IDocumentService.HasEditedMainFile

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool HasEditedMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			// Here the first main file that has a card is chosen, whereas other Document overloads
			// take the first main file regardless of its card.
			DocumentFile docFile = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main && item.VersionedFileCard != null);
			return docFile != null && HasEditedMainFile(docFile, this.VersionedFileCardService.GetLockStatus(docFile.VersionedFileCard));
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool HasEditedMainFile(Document document, LockStatus lockStatus)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			DocumentFile docFile = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main && item.VersionedFileCard != null);
			return docFile != null && HasEditedMainFile(docFile, lockStatus);
		}

		public bool HasEditedMainFile(DocumentFile file)
		{
			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}
			if (file.VersionedFileCard == null)
			{
				return false;
			}
			return HasEditedMainFile(file, this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard));
		}

		public bool HasEditedMainFile(DocumentFile file, LockStatus lockStatus)
		{
			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}
			if (file.VersionedFileCard == null)
			{
				return false;
			}

			FileVersion version = file.VersionedFileCard.CurrentVersion;
			// All four must hold: a current version exists, the status is CheckedOut
			// (CheckedOutLocal does not count), that version is in the cache, and the checkout
			// file still exists on disk.
			return version != null &&
				lockStatus == LockStatus.CheckedOut &&
				this.VersionedFileCardService.CheckVersionInCache(version.VersionId) &&
				File.Exists(file.VersionedFileCard.CheckoutPath);
		}

		#endregion

		#region IDocumentService.EditMainFile

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public string EditMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			return EditMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}

		public string EditMainFile(Document document, DocumentFile file)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (file.VersionedFileCard == null)
			{
				throw ServiceError.InvalidOperation("Versioned file card was not found.");
			}

			// Permission is checked with forceUnlock true, while the checkout itself is called
			// with false.
			if (!CanEditMainFile(document, file, true))
			{
				throw ServiceError.OperationAccessDenied(Document.MainFileEditOperation.LocalizedName);
			}

			// With a null path argument the checkout path is the returned value, which is handed
			// back to the caller.
			var path = CheckOutMainFile(document, file, false, null);

			var logMessage = new LogItemDetailsCollection();
			logMessage.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileEdit", new[] { file.VersionedFileCard.Name });
			// The log entry is written only after the checkout returns, so a failed checkout
			// leaves no edit record.
			this.LogService.AddLogMessage(document, Document.MainFileEditOperation, logMessage, true);

			return path;
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public void EditMainFile(Document document, string path)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			EditMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), path);
		}

		public void EditMainFile(Document document, DocumentFile file, string path)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (file.VersionedFileCard == null)
			{
				throw ServiceError.InvalidOperation("Versioned file card was not found.");
			}

			if (!CanEditMainFile(document, file, true))
			{
				throw ServiceError.OperationAccessDenied(Document.MainFileEditOperation.LocalizedName);
			}

			// The caller supplies the target path here, so the checkout's return value is not
			// used.
			CheckOutMainFile(document, file, false, path);

			var logMessage = new LogItemDetailsCollection();
			logMessage.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileEdit", new[] { file.VersionedFileCard.Name });
			this.LogService.AddLogMessage(document, Document.MainFileEditOperation, logMessage, true);
		}

		#endregion

		#region IDocumentService.GetMainFileLockStatus

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool GetMainFileLockStatus(Document document, out LockStatus lockStatus, out string lockOwner)
		{
			if (document != null)
			{
				// Only the first main file is read. If it has no card the result is false with
				// Available and no owner, even when later main files have cards.
				DocumentFile file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main);
				if (file != null && file.VersionedFileCard != null)
				{
					lockStatus = this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard);
					// The owner is reported only for a file that is not Available, so an available
					// file never exposes a stale owner.
					lockOwner = lockStatus == LockStatus.Available ? null : file.VersionedFileCard.LockOwner;
					return true;
				}
			}
			lockStatus = LockStatus.Available;
			lockOwner = null;
			return false;
		}

		public bool GetMainFileLockStatus(DocumentFile file, out LockStatus lockStatus, out string lockOwner)
		{
			if (file != null && file.VersionedFileCard != null)
			{
				lockStatus = this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard);
				lockOwner = lockStatus == LockStatus.Available ? null : file.VersionedFileCard.LockOwner;
				return true;
			}

			lockStatus = LockStatus.Available;
			lockOwner = null;
			return false;
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool GetMainFileLockStatus(Document document, out LockStatus lockStatus)
		{
			if (document != null)
			{
				DocumentFile file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main);
				if (file != null && file.VersionedFileCard != null)
				{
					lockStatus = this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard);
					return true;
				}
			}
			lockStatus = LockStatus.Available;
			return false;
		}

		public bool GetMainFileLockStatus(DocumentFile file, out LockStatus lockStatus)
		{
			// Unlike the other overloads, this one tests FileId instead of the card and asks for
			// the status by that id.
			if (file != null && file.FileId != Guid.Empty)
			{
				lockStatus = this.VersionedFileCardService.GetLockStatus(file.FileId);
				return true;
			}

			lockStatus = LockStatus.Available;
			return false;
		}

		#endregion

		#region IDocumentService.(Can)LockMainFile

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanLockMainFile(Document document) => CanLockMainFile(document, false);

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanLockMainFile(Document document, bool forceUnlock)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			return CanLockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), forceUnlock);
		}

		public bool CanLockMainFile(Document document, DocumentFile file, bool forceUnlock)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (file.VersionedFileCard == null)
			{
				throw ServiceError.InvalidOperation("Versioned file card was not found.");
			}

			if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document) ||
				!this.StateService.IsOperationAllowedFull(Document.MainFileLockOperation, document))
			{
				return false;
			}

			// Whether locking is possible is decided by the checkout test, not by the current lock
			// status.
			return CanCheckOutMainFile(file, forceUnlock);
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanLockMainFile(Document document, LockStatus lockStatus)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			}

			return CanLockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), lockStatus);
		}

		public bool CanLockMainFile(Document document, DocumentFile file, LockStatus lockStatus)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (file.VersionedFileCard == null)
			{
				throw ServiceError.InvalidOperation("Versioned file card was not found.");
			}

			if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document) ||
				!this.StateService.IsOperationAllowedFull(Document.MainFileLockOperation, document))
			{
				return false;
			}

			// In this overload the caller supplies the status, and only Available allows locking;
			// CanCheckOutMainFile is not consulted.
			return lockStatus == LockStatus.Available;
		}

		public bool CanLockAnyMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}
			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
			{
				return false;
			}

			// Files whose status cannot be read, because their FileId is empty, are skipped. The
			// first lockable file ends the loop with true.
			foreach (DocumentFile file in document.Files.Where(item => item.FileType == DocumentFileType.Main))
			{
				LockStatus existingLockStatus = LockStatus.Available;
				if (GetMainFileLockStatus(file, out existingLockStatus) && CanLockMainFile(document, file, existingLockStatus))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region IDocumentService.HasLockedMainFile

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool HasLockedMainFile(Document document)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			DocumentFile file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main);
			if (file == null)
			{
				return false;
			}

			return HasLockedMainFile(file);
		}

		public bool HasLockedMainFile(DocumentFile file)
		{
			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			return HasLockedMainFile(file, this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard));
		}

		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool HasLockedMainFile(Document document, LockStatus lockStatus)
		{
			if (document == null)
			{
				throw ServiceError.ArgumentNull(nameof(document));
			}

			DocumentFile file = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main);
			if (file == null)
			{
				return false;
			}

			return HasLockedMainFile(file, lockStatus);
		}

		public bool HasLockedMainFile(DocumentFile file, LockStatus lockStatus)
		{
			if (file == null)
			{
				throw ServiceError.ArgumentNull(nameof(file));
			}

			if (!HasMainFile(file))
			{
				return false;
			}
			// CheckedOutLocal and CheckedOut always count as locked. Locked counts only when the
			// current user account is non-empty and equals the lock owner, ignoring case. For
			// example, "ab" and "AB" match, while an empty account never matches.
			return
				lockStatus == LockStatus.CheckedOutLocal ||
				lockStatus == LockStatus.CheckedOut ||
				(lockStatus == LockStatus.Locked &&
				!string.IsNullOrEmpty(this.Context.UserAccount) &&
				string.Equals(this.Context.UserAccount, this.VersionedFileCardService.GetLockOwner(file.VersionedFileCard), StringComparison.OrdinalIgnoreCase));
		}

		#endregion

		#endregion
	}
}
