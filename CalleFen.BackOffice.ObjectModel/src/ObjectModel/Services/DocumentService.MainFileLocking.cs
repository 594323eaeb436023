using System;
using System.Linq;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services.Entities;


namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed partial class DocumentService : ContextService, IDocumentService
	{
		#region Lock

		/// <summary>
		/// Блокирует основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕуть к заблокированному файлу</returns>
		[Obsolete("Use method with DocumentMainFile parameter.")]
		public string LockMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			// Only the first main file is used. Any other main files on the document are ignored
			// by this overload.
			return LockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));				
		}
		#region DocumentMainFile

		/// <summary>
		/// Блокирует основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <returns>ѕуть к заблокированному файлу</returns>
		public string LockMainFile(Document document, DocumentFile file)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");

			
			// The true argument is passed on unchanged to CanLockMainFile and to CheckOutMainFile.
			if (!CanLockMainFile(document, file, true))
				throw ServiceError.OperationAccessDenied(Document.MainFileLockOperation.LocalizedName);

			// A null path is passed here. The returned path of the checked-out file is what the
			// caller receives.
			string path = CheckOutMainFile(document, file, true, null);

			var libraryId = LocalizationManager.GetLibraryId();
			var logItemDetailsCollection = new LogItemDetailsCollection();
			// The lock entry names the versioned card, while unlock and cancel entries use the
			// file name.
			logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileLock", new string[] { file.VersionedFileCard.Name });

			LogService.AddLogMessage(document, Document.MainFileLockOperation, logItemDetailsCollection, true);
			return path;
		}
		#endregion

		/// <summary>
		/// Блокирует основной файл дл¤ редактировани¤ до определенного файла
		/// </summary>
        /// <param name="document">—сылка на документ</param>
		/// <param name="path">ѕуть к файлу</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public void LockMainFile(Document document, string path)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			LockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), path);
		}

		#region DocumentMainFile
		/// <summary>
		/// Блокирует основной файл дл¤ редактировани¤ до определенного файла
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="path">ѕуть к файлу</param>
		/// <param name="file">—сылка на файл</param>
		public void LockMainFile(Document document, DocumentFile file, string path)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");
			
			// A null or empty path is rejected before the permission check, so no check-out is
			// attempted.
			if (string.IsNullOrEmpty(path))
				throw ServiceError.ArgumentOutOfRange("path");
			
			if (!CanLockMainFile(document, file, true))
				throw ServiceError.OperationAccessDenied(Document.MainFileLockOperation.LocalizedName);
			
			CheckOutMainFile(document, file, true, path);

			var libraryId = LocalizationManager.GetLibraryId();
			var logItemDetailsCollection = new LogItemDetailsCollection();
			logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileLock", new string[] { file.VersionedFileCard.Name });

			LogService.AddLogMessage(document, Document.MainFileLockOperation, logItemDetailsCollection, true);
		}
		#endregion

		#endregion

		#region Force changes

		/// <summary>
		/// Подставл¤ет текущий файл карточки дл¤ изменений в заблокированный файл таким образом, что продолжение работы с основным файлом производитс¤ с этого момента
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		[Obsolete("Use method with DocumentMainFile parameter.")]
		public void MakeLockedMainFileForceChanged(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			MakeLockedMainFileForceChanged(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}

		#region DocumentMainFile

		/// <summary>
		/// Подставл¤ет текущий файл карточки дл¤ изменений в заблокированный файл таким образом, что продолжение работы с основным файлом производитс¤ с этого момента
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		public void MakeLockedMainFileForceChanged(Document document, DocumentFile file)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");

			// This makes no permission or lock-state check and writes no log entry.
			VersionedFileCardService.MakeLockedInstanceForceChanged(file.VersionedFileCard);
		}
		#endregion
		#endregion

		#region Unlock

		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
		[Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanUnlockMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			string failReason = string.Empty;

			return CanUnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), out failReason);
		}

		#region DocumentMainFile
		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
		public bool CanUnlockMainFile(Document document, DocumentFile file)
		{
			string failReason = string.Empty;

			// The lock status is read lazily through the delegate, so it is fetched only if the
			// shared check asks for it.
			return CanUnlockMainFile(document, file, () => VersionedFileCardService.GetLockStatus(file.VersionedFileCard), out failReason);
		}

		#endregion

		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="failReason">ѕричина невозможности освобождени¤</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanUnlockMainFile(Document document, out string failReason)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			return CanUnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), out failReason);
		}

		#region DocumentMainFile
		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <param name="failReason">ѕричина невозможности освобождени¤</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
		public bool CanUnlockMainFile(Document document, DocumentFile file, out string failReason)
		{
			return CanUnlockMainFile(document, file, () => VersionedFileCardService.GetLockStatus(file.VersionedFileCard), out failReason);
		}
		#endregion

		#region Common

		#region DocumentMainFile
		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <param name="lockStatus">—татус блокировки основного файла дл¤ редактировани¤</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
		public bool CanUnlockMainFile(Document document, DocumentFile file, LockStatus lockStatus)
		{
            string failReason = string.Empty;
			// The status the caller supplies is used as is and is not read again from the card.
			return CanUnlockMainFile(document, file, () => lockStatus, out failReason);
		}
		#endregion

		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="lockStatus">—татус блокировки основного файла дл¤ редактировани¤</param>
		/// <param name="failReason">ѕричина невозможности освобождени¤</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanUnlockMainFile(Document document, LockStatus lockStatus, out string failReason)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			
            return CanUnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), lockStatus, out failReason);
		}

		#region DocumentMainFile
		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <param name="lockStatus">—татус блокировки основного файла дл¤ редактировани¤</param>
		/// <param name="failReason">ѕричина невозможности освобождени¤</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
		public bool CanUnlockMainFile(Document document, DocumentFile file, LockStatus lockStatus, out string failReason)
		{
			return CanUnlockMainFile(document, file, () => lockStatus, out failReason);
		}
		#endregion

		/// <summary>
		/// ќпредел¤ет возможность освобождени¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕризнак возможности освобождени¤ основного файла дл¤ редактировани¤</returns>
		public bool CanUnlockAnyMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			// A document with no main files returns false instead of throwing, unlike the
			// single-file overloads.
			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				return false;

			// Each main file is checked separately, and the method returns true at the first one
			// that can be unlocked. A file whose lock status cannot be read is skipped.
			foreach (DocumentFile file in document.Files.Where(item => item.FileType == DocumentFileType.Main))
			{
				LockStatus lockStatus;
				bool result = GetMainFileLockStatus(file, out lockStatus);

				if (result && CanUnlockMainFile(document, file, lockStatus))
                    return true;
			}

			return false;
		}
		#endregion

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕризнак фактического освобождени¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool UnlockMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			return UnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}

		#region DocumentMainFile
		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <returns>ѕризнак фактического освобождени¤</returns>
		public bool UnlockMainFile(Document document, DocumentFile file)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");
			
			if (file == null)
				throw ServiceError.ArgumentNull("file");

			// This is checked before the permission check, because every later step works through
			// the versioned card.
			if (file.VersionedFileCard == null)
				throw ServiceError.InvalidOperation("Versioned file card was not found.");

			string reason = string.Empty;
			if (!CanUnlockMainFile(document, file, out reason))
				throw ServiceError.OperationAccessDenied(reason);
			
			bool result = false;
			// An unchanged file is not checked in. Its lock is cancelled instead, no unlocking
			// events are raised, and the method returns false.
			if (VersionedFileCardService.CheckFileChanged(file.VersionedFileCard))
			{
				// Automatic versioning starts at level 0 (a new version); any other versioning
				// type starts at -1, which WriteUnlockLogMessage logs as an edit of the current
				// version. Unlocking handlers may change Level before check-in.
				int level = document.MainInfo.VersioningType == DocumentVersioningType.Auto ? 0 : -1;
				DocumentUnlockingEventArgs args = new DocumentUnlockingEventArgs(document, file) { Level = level };
				OnMainFileUnlocking(args);
				// If a handler cancels, the file stays locked, nothing is written to the log, and
				// the method returns false.
				if (args.Cancel == false)
				{
					// Check-in and the version log entry run inside the AutoUpdater scope, so they
					// happen before the general unlock entry and before the unlocked event.
					using (new AutoUpdater(document, file, this))
					{
						// The comment and its target come from the event args, so an unlocking
						// handler is the only way to attach a comment in this overload.
						VersionedFileCardService.CheckIn(file.VersionedFileCard, false, args.Level, args.Comment, args.CommentToVersion);
						result = true;
						WriteUnlockLogMessage(document, file, args.Level);
					}

					var libraryId = LocalizationManager.GetLibraryId();
					var logItemDetailsCollection = new LogItemDetailsCollection();
					logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileUnlock", new string[] { file.FileName });

					LogService.AddLogMessage(document, Document.UnlockFileOperation, logItemDetailsCollection, true);

					// Raised only after check-in and both log entries, so handlers see the file
					// already unlocked.
					OnMainFileUnlocked(new DocumentUnlockedEventArgs(document, file));
				}
			}
			else
				CancelLockMainFile(document, file);

			return result;
		}
		#endregion

		/// <summary>
		/// ѕишет в лог сообщение об изменении версии файла
		/// </summary>
		private void WriteUnlockLogMessage(Document document, DocumentFile file, int level)
		{
			string resName;
			string[] parameters;

			BuiltInOperation operation = Document.MainFileVersionEditOperation;

			DocumentVersioningType type = document.MainInfo.VersioningType;
			// Automatic versioning is logged as a new version whatever the level is. Otherwise
			// level -1, or a document with no versioning, is logged as an edit, and any other
			// level as a manually added version.
			if (type == DocumentVersioningType.Auto)
			{
				operation = Document.MainFileVersionAddOperation;
				resName = "Document_OperationMainFileVersionAddAuto";
				// CurrentVersion is read after check-in, so the logged string is the version that
				// check-in produced.
				parameters = new string[2] { file.FileName, file.VersionedFileCard.CurrentVersion.VersionString };
			}
			else
				if (type == DocumentVersioningType.None || level == -1)
				{
					resName = "Document_OperationMainFileVersionEdit";
					parameters = new string[1] { file.FileName };
					operation = Document.MainFileVersionEditOperation;
				}
				else
				{
					operation = Document.MainFileVersionAddOperation;
					resName = "Document_OperationMainFileVersionAddManual";
					parameters = new string[2] { file.FileName, file.VersionedFileCard.CurrentVersion.VersionString };
				}

			var logItemDetailsCollection = new LogItemDetailsCollection();
			logItemDetailsCollection.Add(LocalizationManager.GetLibraryId(), resName, parameters);
			LogService.AddLogMessage(document, operation, logItemDetailsCollection, true);
		}
		#region Unlock by path

		#region DocumentMainFile

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="path">ѕуть к файлу</param>
		/// <returns>ѕризнак фактического освобождени¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool UnlockMainFile(Document document, string path)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			return UnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), path);
		}

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="path">ѕуть к файлу</param>
		/// <param name="file">—сылка на файл</param>
		/// <returns>ѕризнак фактического освобождени¤</returns>
		public bool UnlockMainFile(Document document, DocumentFile file, string path)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");

			if (file.VersionedFileCard == null)
				throw ServiceError.InvalidOperation("Versioned file card was not found.");

			// A null or empty path is rejected after the card check but before the permission
			// check.
			if (string.IsNullOrEmpty(path))
				throw ServiceError.ArgumentOutOfRange("path");

			string reason = string.Empty;
			if (!CanUnlockMainFile(document, file, out reason))
				throw ServiceError.OperationAccessDenied(reason);

			bool result = false;
			// The cache is refreshed from the given path first, so the change check compares
			// against that file rather than the earlier cached copy.
			VersionedFileCardService.UpdateFileCache(file.VersionedFileCard, path);
			if (VersionedFileCardService.CheckFileChanged(file.VersionedFileCard))
			{
				int level = document.MainInfo.VersioningType == DocumentVersioningType.Auto ? 0 : -1;
				DocumentUnlockingEventArgs args = new DocumentUnlockingEventArgs(document, file) { Level = level };
				OnMainFileUnlocking(args);
				if (args.Cancel == false)
				{
					using (new AutoUpdater(document, file, this))
					{
						VersionedFileCardService.CheckIn(file.VersionedFileCard, false, args.Level, args.Comment, args.CommentToVersion, path);
						result = true;
						WriteUnlockLogMessage(document, file, args.Level);
					}

					var libraryId = LocalizationManager.GetLibraryId();
					var logItemDetailsCollection = new LogItemDetailsCollection();
					logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileUnlock", new string[] { file.FileName });

					LogService.AddLogMessage(document, Document.UnlockFileOperation, logItemDetailsCollection, true);

					OnMainFileUnlocked(new DocumentUnlockedEventArgs(document, file));
				}
			}
			else
				CancelLockMainFile(document, file);

			return result;
		}
		#endregion

		#endregion

		#region Unlock with comment

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="level">”ровень версионности версии</param>
		/// <param name="comment">коментарий к изменению документа</param>
		/// <param name="forVersion">признак добавлени¤ комментари¤ в версию (true - в версию, иначе в журнал)</param>
		/// <returns>Признак фактического освобождени¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool UnlockMainFile(Document document, int level, string comment, bool forVersion)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			return UnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), level, comment, forVersion);
		}

		#region DocumentMainFile

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <param name="level">”ровень версионности версии</param>
		/// <param name="comment">коментарий к изменению документа</param>
		/// <param name="forVersion">признак добавлени¤ комментари¤ в версию (true - в версию, иначе в журнал)</param>
		/// <returns>Признак фактического освобождени¤</returns>
		public bool UnlockMainFile(Document document, DocumentFile file, int level, string comment, bool forVersion)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");

			if (file.VersionedFileCard == null)
				throw ServiceError.InvalidOperation("Versioned file card was not found.");

			string reason = string.Empty;
			if (!CanUnlockMainFile(document, file, out reason))
				throw ServiceError.OperationAccessDenied(reason);

			// A non-empty comment needs its own permission on top of the unlock permission. A null
			// or empty comment skips this check.
			if (!String.IsNullOrEmpty(comment) && !StateService.IsOperationAllowedFull(Document.MainFileVersionAddCommentOperation, document))
				throw ServiceError.OperationAccessDenied(Document.MainFileVersionAddCommentOperation.LocalizedName);

			bool result = false;
			if (VersionedFileCardService.CheckFileChanged(file.VersionedFileCard))
			{
				// Unlike the overloads without a comment, the caller chooses the level here.
				DocumentUnlockingEventArgs args = new DocumentUnlockingEventArgs(document, file) { Level = level };
				OnMainFileUnlocking(args);
				if (args.Cancel == false)
				{
					using (new AutoUpdater(document, file, this))
					{
						// Check-in uses args.Level and the comment passed in, so a handler that
						// changes Level affects both check-in and the log message written next.
						VersionedFileCardService.CheckIn(file.VersionedFileCard, false, args.Level, comment, forVersion);
						result = true;
						WriteUnlockLogMessage(document, file, args.Level);
					}

					var libraryId = LocalizationManager.GetLibraryId();
					var logItemDetailsCollection = new LogItemDetailsCollection();
					logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileUnlock", new string[] { file.FileName });

					LogService.AddLogMessage(document, Document.UnlockFileOperation, logItemDetailsCollection, true);

					// A comment gets a second log entry under the comment operation. Its resource
					// depends on whether the comment went to the version or to the journal.
					if (!String.IsNullOrEmpty(comment))
					{
						string resourceName = forVersion ? "Document_OperationMainFileVersionAddComment" : "Document_OperationMainFileAddComment";
						// The version-comment entry takes two parameters, with the second left
						// empty. The journal entry takes one.
						var parameters = forVersion ? new string[] { file.VersionedFileCard.Name, string.Empty } : new string[] { file.VersionedFileCard.Name };

						var logItemDetailsCollectionComment = new LogItemDetailsCollection();
						logItemDetailsCollectionComment.Add(libraryId, resourceName, parameters);

						LogService.AddLogMessage(document, Document.MainFileVersionAddCommentOperation, logItemDetailsCollectionComment, true);
					}

					OnMainFileUnlocked(new DocumentUnlockedEventArgs(document, file));
				}
			}
			else
				CancelLockMainFile(document, file);

			return result;
		}
		#endregion

		#endregion

		#region Unlock with comment by path

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="level">”ровень версионности версии</param>
		/// <param name="comment">коментарий к изменению документа</param>
		/// <param name="forVersion">признак добавлени¤ комментари¤ в версию (true - в версию, иначе в журнал)</param>
		/// <param name="path">ѕуть к файлу</param>
		/// <returns>ѕризнак фактического освобождени¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool UnlockMainFile(Document document, int level, string comment, bool forVersion, string path)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			return UnlockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), level, comment, forVersion, path);
		}

		#region DocumentMainFile

		/// <summary>
		/// ќсвобождает основной файл дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>
		/// <param name="level">”ровень версионности версии</param>
		/// <param name="comment">коментарий к изменению документа</param>
		/// <param name="forVersion">признак добавлени¤ комментари¤ в версию (true - в версию, иначе в журнал)</param>
		/// <param name="path">ѕуть к файлу</param>
		/// <returns>ѕризнак фактического освобождени¤</returns>
		public bool UnlockMainFile(Document document, DocumentFile file, int level, string comment, bool forVersion, string path)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (file == null)
				throw ServiceError.ArgumentNull("file");

			if (file.VersionedFileCard == null)
				throw ServiceError.InvalidOperation("Versioned file card was not found.");

			if (string.IsNullOrEmpty(path))
				throw ServiceError.ArgumentOutOfRange("path");

			string reason = string.Empty;
			if (!CanUnlockMainFile(document, file, out reason))
				throw ServiceError.OperationAccessDenied(reason);

			if (!String.IsNullOrEmpty(comment) && !StateService.IsOperationAllowedFull(Document.MainFileVersionAddCommentOperation, document))
				throw ServiceError.OperationAccessDenied(Document.MainFileVersionAddCommentOperation.LocalizedName);

			bool result = false;
			// The cache is refreshed from the given path first, so the change check compares
			// against that file rather than the earlier cached copy.
			VersionedFileCardService.UpdateFileCache(file.VersionedFileCard, path);
			if (VersionedFileCardService.CheckFileChanged(file.VersionedFileCard))
			{
				DocumentUnlockingEventArgs args = new DocumentUnlockingEventArgs(document, file) { Level = level };
				OnMainFileUnlocking(args);
				if (args.Cancel == false)
				{
					using (new AutoUpdater(document, file, this))
					{
						// Check-in uses args.Level and the comment passed in, so a handler that
						// changes Level affects both check-in and the log message written next.
						VersionedFileCardService.CheckIn(file.VersionedFileCard, false, args.Level, comment, forVersion, path);
						result = true;
						WriteUnlockLogMessage(document, file, args.Level);
					}

					var libraryId = LocalizationManager.GetLibraryId();
					var logItemDetailsCollection = new LogItemDetailsCollection();
					logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileUnlock", new string[] { file.FileName });

					LogService.AddLogMessage(document, Document.UnlockFileOperation, logItemDetailsCollection, true);

					if (!String.IsNullOrEmpty(comment))
					{
						string resourceName = forVersion ? "Document_OperationMainFileVersionAddComment" : "Document_OperationMainFileAddComment";
						// In this path-based overload, the version-comment entry takes the file
						// name where the overload without a path uses the versioned card name.
						var parameters = forVersion ? new string[] { file.FileName, string.Empty } : new string[] { file.VersionedFileCard.Name };

						var logItemDetailsCollectionComment = new LogItemDetailsCollection();
						logItemDetailsCollectionComment.Add(libraryId, resourceName, parameters);

						LogService.AddLogMessage(document, Document.MainFileVersionAddCommentOperation, logItemDetailsCollectionComment, true);
					}

					OnMainFileUnlocked(new DocumentUnlockedEventArgs(document, file));
				}
			}
			else
				CancelLockMainFile(document, file);

			return result;
		}
		#endregion

		#endregion

		#endregion

		#region Cancel lock

		/// <summary>
		/// ќпредел¤ет возможность отмены блокировки основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕризнак возможности отмены блокировки основного файла дл¤ редактировани¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public bool CanCancelLockMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			DocumentFile mainFile = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main);
			// A document with no main file returns false rather than throwing.
			if (mainFile == null)
				return false;

			return CanCancelLockMainFile(mainFile, VersionedFileCardService.GetLockStatus(mainFile.VersionedFileCard));
		}

		/// <summary>
		/// ќпредел¤ет возможность отмены блокировки основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="lockStatus">—татус блокировки файла</param>
		/// <returns>ѕризнак возможности отмены блокировки основного файла дл¤ редактировани¤</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public bool CanCancelLockMainFile(Document document, LockStatus lockStatus)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			DocumentFile mainFile = document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main);
			if (mainFile == null)
				return false;

			return CanCancelLockMainFile(mainFile, lockStatus);
		}

		#region DocumentMainFile

		/// <summary>
		/// ќпредел¤ет возможность отмены блокировки основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="file">—сылка на файл</param>
		/// <returns>ѕризнак возможности отмены блокировки основного файла дл¤ редактировани¤</returns>
		public bool CanCancelLockMainFile(DocumentFile file)
		{
			return CanCancelLockMainFile(file, VersionedFileCardService.GetLockStatus(file.VersionedFileCard));
		}

		/// <summary>
		/// ќпредел¤ет возможность отмены блокировки основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="file">—сылка на файл</param>
		/// <param name="lockStatus">—татус блокировки файла</param>
		/// <returns>ѕризнак возможности отмены блокировки основного файла дл¤ редактировани¤</returns>
		public bool CanCancelLockMainFile(DocumentFile file, LockStatus lockStatus)
		{
			if (file == null)
				throw ServiceError.ArgumentNull("file");

			// Cancelling is possible only when a versioned card exists and the file is either
			// edited or locked under the given status.
			return file.VersionedFileCard != null && (HasEditedMainFile(file, lockStatus) || HasLockedMainFile(file, lockStatus));
		}

		#endregion

		/// <summary>
		/// ќпредел¤ет возможность отмены блокировани¤ основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕризнак возможности отмены блокировани¤ основного файла дл¤ редактировани¤</returns>
		public bool CanCancelLockAnyMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			// A document with no main files returns false instead of throwing, unlike the
			// single-file overloads.
			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				return false;

			// Each main file is checked separately, and the method returns true at the first one
			// whose lock can be cancelled. A file whose lock status cannot be read is skipped.
			foreach (DocumentFile file in document.Files.Where(item => item.FileType == DocumentFileType.Main))
			{
				LockStatus lockStatus;
				bool result = GetMainFileLockStatus(file, out lockStatus);

				if (result && CanCancelLockMainFile(file, lockStatus))
					return true;
			}

			return false;
		}

		/// <summary>
		/// ќтменит¤ет блокировку основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
		public void CancelLockMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");

			CancelLockMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}

		#region DocumentMainFile

		/// <summary>
		/// ќтменит¤ет блокировку основного файла дл¤ редактировани¤
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="file">—сылка на файл</param>		
		public void CancelLockMainFile(Document document, DocumentFile file)
		{
			// The undo runs inside the AutoUpdater scope. No permission check or null check is
			// made here, so callers must have already validated the document and file.
			using (new AutoUpdater(document, file, this))
			{
				// This also handles the unchanged-file branch of every UnlockMainFile overload, so
				// a plain unlock without edits is logged as a cancel-lock.
				VersionedFileCardService.UndoCheckOut(file.VersionedFileCard);
			}

			var libraryId = LocalizationManager.GetLibraryId();
			var logItemDetailsCollection = new LogItemDetailsCollection();
			logItemDetailsCollection.Add(libraryId, "Document_OperationMainFileCancelLock", new string[] { file.FileName });

			LogService.AddLogMessage(document, Document.CancelLockFileOperation, logItemDetailsCollection, true);
			OnMainFileCancelLocked(new DocumentCancelLockedEventArgs(document, file));
		}
		#endregion

		/// <summary>
		/// ќтменит¤ет блокировку основного файла дл¤ редактировани¤, с учетом проверок
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <param name="mainFile">—сылка на основной файл</param>
		public void CancelLockMainFileIfNeeded(Document document, DocumentFile mainFile)
		{
			// This method does not check mainFile for null. The lock status is read once and
			// reused by both checks below.
			LockStatus status = VersionedFileCardService.GetLockStatus(mainFile.VersionedFileCard);

			// A cancel is attempted only for a file edited under this status or locked in the
			// current session, and only if cancelling is allowed at all. Otherwise the lock is
			// left in place.
			if (HasEditedMainFile(mainFile, status) || HasLockedMainFileInSession(mainFile))
			{
				if (CanCancelLockMainFile(mainFile, status))
					CancelLockMainFile(document, mainFile);
			}

			// The card's pending update is discarded and the changed flag is cleared even when no
			// lock was cancelled, so the file is always left with no pending card changes.
			if (mainFile.VersionedFileCard.InUpdate)
				mainFile.VersionedFileCard.CancelUpdate();

			mainFile.VersionedFileCardChanged = false;
		}
		#endregion

		/// <summary>
		/// —качивает основной файл
		/// </summary>
		/// <param name="document">—сылка на документ</param>
		/// <returns>ѕуть к локальной копии основного файла</returns>
		[Obsolete("Use method with DocumentMainFile parameter.")]
		public string DownloadMainFile(Document document)
		{
			if (document == null)
				throw ServiceError.ArgumentNull("document");

			if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
				throw ServiceError.InvalidOperation("Document does not contains main files.");
			
			return DownloadMainFile(document, document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
		}
	}
}
