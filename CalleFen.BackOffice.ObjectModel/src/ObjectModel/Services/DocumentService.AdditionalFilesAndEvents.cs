/*
 * Validates and performs file operations on a document: adding main and additional files from disk
 * paths or file cards, renaming, downloading and removing them, and exporting the document through
 * a transformation to a string or a temporary file. Each public operation first checks its
 * arguments and asks StateService whether the document's operation is allowed. It then changes
 * document.Files or calls VersionedFileCardService, raises the matching event and writes a log
 * entry through LogService. Events are stored in the shared eventList keyed by ClassEvents
 * members, and each raising method invokes whatever handlers are registered under its key. Adding
 * from disk runs in a fixed order: validate, prepare the card, raise the creating event,
 * initialize the card, attach it, raise the added event, then log.
 */
namespace CalleFen.BackOffice.ObjectModel.Services {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Text;

	using CalleFen.BackOffice.ObjectModel.Services.Entities;
	using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
	using CalleFen.BackOffice.Xml;
	using CalleFen.BackOffice.Xml.Schemas;
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectManager.SystemCards;
	using CalleFen.Platform.ObjectModel;
	using System.IO.Compression;
	using CalleFen.BackOffice.Localization;

	/// <summary>
	/// Сервис для работы с документом
	/// </summary>
	internal sealed partial class DocumentService : ContextService, IDocumentService {
		/// <summary>Переименовать основной файл. В том числе и расширением.</summary>
		/// <param name="document">Документ к который принадлежит файл.</param>
		/// <param name="file">Файл, который нужно переименовать.</param>
		/// <param name="newFileName">Новое имя файла.</param>
		public void RenameMainFile(Document document, DocumentFile file, string newFileName) {
			// Argument checks run before the permission check, so a null argument fails with an
			// argument error even when renaming is not allowed.
			if (document == null) throw Error.ArgumentNull("document");
			if (file == null) throw Error.ArgumentNull("file");
			if (String.IsNullOrEmpty(newFileName)) throw Error.ArgumentNull("newFileName");
			// IsNullOrEmpty above has already passed, so this catches names made only of spaces,
			// e.g. "   ", and names holding a character invalid in file names, such as '/'. Both
			// are reported as invalid characters.
			if (String.IsNullOrWhiteSpace(newFileName) || newFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw ServiceError.FileNameContainsInvalidCharacters(newFileName);

			// Renaming of main and additional files shares one operation, so the same permission
			// governs both methods.
			if (!StateService.IsOperationAllowedFull(Document.FilesRenamingOperation, document))
				throw ServiceError.OperationAccessDenied(Document.FilesRenamingOperation.LocalizedName);

			// Ordinal comparison is case-sensitive, so renaming "a.txt" to "A.txt" counts as a
			// change and is carried out and logged. An identical name, or a file without a card,
			// does nothing and writes no log.
			if (file.VersionedFileCard != null && String.Compare(file.VersionedFileCard.Name, newFileName, StringComparison.Ordinal) != 0) {
				// The old name must be read before RenameFile, since afterwards the card holds the
				// new one and the log would show the same name twice.
				string primaryName = file.VersionedFileCard.Name;
				VersionedFileCardService.RenameFile(file.VersionedFileCard, newFileName);

				var log = new LogItemDetailsCollection();
				// The log details carry the old name first and the new name second, e.g. {
				// "draft.docx", "final.docx" }.
				log.Add(LocalizationManager.GetLibraryId(), "Document_FilesRenamingOperation", new string[]{ primaryName, newFileName });
				LogService.AddLogMessage(document, Document.FilesRenamingOperation, log);
			}
		}

		/// <summary>Переименовать вторичный файл. В том числе и расширением.</summary>
		/// <param name="document">Документ к который принадлежит файл.</param>
		/// <param name="file">Файл, который нужно переименовать.</param>
		/// <param name="newFileName">Новое имя файла.</param>
		public void RenameAdditionalFile(Document document, DocumentFile file, string newFileName) {
			// Runs the same checks, permission, comparison and logging as RenameMainFile, and logs
			// under the same renaming operation.
			if (document == null) throw Error.ArgumentNull("document");
			if (file == null) throw Error.ArgumentNull("file");
			if (String.IsNullOrEmpty(newFileName)) throw Error.ArgumentNull("newFileName");
			if (String.IsNullOrWhiteSpace(newFileName) || newFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				throw ServiceError.FileNameContainsInvalidCharacters(newFileName);

			if (!StateService.IsOperationAllowedFull(Document.FilesRenamingOperation, document))
				throw ServiceError.OperationAccessDenied(Document.FilesRenamingOperation.LocalizedName);

			if (file.VersionedFileCard != null && String.Compare(file.VersionedFileCard.Name, newFileName, StringComparison.Ordinal) != 0) {
				string primaryName = file.VersionedFileCard.Name;
				VersionedFileCardService.RenameFile(file.VersionedFileCard, newFileName);

				var log = new LogItemDetailsCollection();
				log.Add(LocalizationManager.GetLibraryId(), "Document_FilesRenamingOperation", new string[] { primaryName , newFileName });
				LogService.AddLogMessage(document, Document.FilesRenamingOperation, log);
			}
		}

		#region Events implementation

		/// <summary>
		/// Положить основной файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentMainFileEventArgs> MainFileAdded {
			// Handlers are kept in the shared eventList under a ClassEvents key rather than in a
			// field of their own; the raising method must read the same key or it will find no
			// handlers.
			add { eventList.AddHandler(ClassEvents.MainFileAdded, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileAdded, value); }
		}

		/// <summary>
		/// Положить основной файл
		/// </summary>
		/// <param name="args"></param>
		public void OnMainFileAdded(DocumentMainFileEventArgs args) {
			// The lookup yields null when no handler is registered under the key, and the null
			// check turns that into a no-op. Handlers run synchronously on the caller's thread, so
			// an exception from one propagates into the operation that raised the event.
			var eh = (EventHandler<DocumentMainFileEventArgs>)eventList[ClassEvents.MainFileAdded];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Удалить основной файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentMainFileEventArgs> MainFileRemoved {
			add { eventList.AddHandler(ClassEvents.MainFileRemoved, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileRemoved, value); }
		}

		/// <summary>
		/// Удалить основной файл
		/// </summary>
		/// <param name="args"></param>
		public void OnMainFileRemoved(DocumentMainFileEventArgs args) {
			var eh = (EventHandler<DocumentMainFileEventArgs>)eventList[ClassEvents.MainFileRemoved];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Залочить основной файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentMainFileEventArgs> MainFileLocked {
			add { eventList.AddHandler(ClassEvents.MainFileLocked, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileLocked, value); }
		}

		/// <summary>
		/// Залочить основной файл
		/// </summary>
		/// <param name="args"></param>
		public void OnMainFileLocked(DocumentMainFileEventArgs args) {
			var eh = (EventHandler<DocumentMainFileEventArgs>)eventList[ClassEvents.MainFileLocked];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Разлочить основной файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentUnlockingEventArgs> MainFileUnlocking {
			// Unlocking uses its own argument type, separate from the unlocked and cancel-locked
			// events, so handlers for these stages are registered with different signatures.
			add { eventList.AddHandler(ClassEvents.MainFileUnlocking, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileUnlocking, value); }
		}

		/// <summary>
		/// Разлочить основной файл
		/// </summary>
		/// <param name="args"></param>
		public void OnMainFileUnlocking(DocumentUnlockingEventArgs args) {
			var eh = (EventHandler<DocumentUnlockingEventArgs>)eventList[ClassEvents.MainFileUnlocking];

			if (eh != null) {
				eh(this, args);
			}
		}


		/// <summary>
		/// Разлочить основной файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentUnlockedEventArgs> MainFileUnlocked {
			add { eventList.AddHandler(ClassEvents.MainFileUnlocked, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileUnlocked, value); }
		}

		/// <summary>
		/// Разлочить основной файл
		/// </summary>
		/// <param name="args"></param>
		public void OnMainFileUnlocked(DocumentUnlockedEventArgs args) {
			var eh = (EventHandler<DocumentUnlockedEventArgs>)eventList[ClassEvents.MainFileUnlocked];

			if (eh != null) {
				eh(this, args);
			}
		}

		[Localizable(false)]
		public event EventHandler<DocumentCancelLockedEventArgs> MainFileCancelLocked {
			add { eventList.AddHandler(ClassEvents.MainFileCancelLocked, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileCancelLocked, value); }
		}

		/// <summary>
		/// Разлочить основной файл
		/// </summary>
		/// <param name="args"></param>
		public void OnMainFileCancelLocked(DocumentCancelLockedEventArgs args) {
			var eh = (EventHandler<DocumentCancelLockedEventArgs>)eventList[ClassEvents.MainFileCancelLocked];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Вызываются при изменении версии основного файла.
		/// </summary>
		public event EventHandler<DocumentMainFileEventArgs> MainFileCurrentVersionChanged {
			add { eventList.AddHandler(ClassEvents.MainFileCurrentVersionChanged, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileCurrentVersionChanged, value); }
		}

		/// <summary>
		/// Вызываются при изменении версии основного файла.
		/// </summary>
		/// <param name="args">Параметры, описывающие событие.</param>
		public void OnMainFileCurrentVersionChanged(DocumentMainFileEventArgs args) {
			var eh = (EventHandler<DocumentMainFileEventArgs>)eventList[ClassEvents.MainFileCurrentVersionChanged];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Положить вторичный файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentAdditionalFileEventArgs> AdditionalFileAdded {
			add { eventList.AddHandler(ClassEvents.AdditionalFileAdded, value); }
			remove { eventList.RemoveHandler(ClassEvents.AdditionalFileAdded, value); }
		}

		/// <summary>
		/// Положить вторичный файл
		/// </summary>
		/// <param name="args"></param>
		public void OnAdditionalFileAdded(DocumentAdditionalFileEventArgs args) {
			var eh = (EventHandler<DocumentAdditionalFileEventArgs>)eventList[ClassEvents.AdditionalFileAdded];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Удалить вторичный файл
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentAdditionalFileEventArgs> AdditionalFileRemoved {
			add { eventList.AddHandler(ClassEvents.AdditionalFileRemoved, value); }
			remove { eventList.RemoveHandler(ClassEvents.AdditionalFileRemoved, value); }
		}

		/// <summary>
		/// Удалить вторичный файл
		/// </summary>
		/// <param name="args"></param>
		public void OnAdditionalFileRemoved(DocumentAdditionalFileEventArgs args) {
			var eh = (EventHandler<DocumentAdditionalFileEventArgs>)eventList[ClassEvents.AdditionalFileRemoved];

			if (eh != null) {
				eh(this, args);
			}
		}


		/// <summary>
		/// Добавить подпись
		/// </summary>
		[Localizable(false)]
		public event EventHandler<DocumentSignatureEventArgs> SignatureAdded {
			add { eventList.AddHandler(ClassEvents.SignatureAdded, value); }
			remove { eventList.RemoveHandler(ClassEvents.SignatureAdded, value); }
		}

		/// <summary>
		/// Добавить подпись
		/// </summary>
		/// <param name="args"></param>
		public void OnSignatureAdded(DocumentSignatureEventArgs args) {
			var eh = (EventHandler<DocumentSignatureEventArgs>)eventList[ClassEvents.SignatureAdded];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Возникает после выполнения синхронизации метаданных из файлов документа.
		/// </summary>
		public event EventHandler<EventArgs> SynchronizationFromFileCompleted {
			add { eventList.AddHandler(ClassEvents.SynchronizationFromFileCompleted, value); }
			remove { eventList.RemoveHandler(ClassEvents.SynchronizationFromFileCompleted, value); }
		}

		/// <summary>
		/// Вызывается после выполнения синхронизации метаданных из файлов документа.
		/// </summary>
		/// <param name="args">Параметры события.</param>
		private void OnSynchronizationFromFileCompleted(EventArgs args) {
			// This raiser is private, unlike the others here, so outside code can subscribe to
			// SynchronizationFromFileCompleted but only the class itself can raise it.
			var eh = (EventHandler<EventArgs>)eventList[ClassEvents.SynchronizationFromFileCompleted];

			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Вызывается перед созданием файловой карточки основного файла из указанного файла.
		/// </summary>
		public event EventHandler<DocumentFileCreatingEventArgs> MainFileCreating {
			add { eventList.AddHandler(ClassEvents.MainFileCreating, value); }
			remove { eventList.RemoveHandler(ClassEvents.MainFileCreating, value); }
		}

		/// <summary>
		/// Вызывается перед созданием файловой карточки основного файла из указанного файла.
		/// </summary>
		/// <param name="args">Параметры, описывающие событие.</param>
		public void OnMainFileCreating(DocumentFileCreatingEventArgs args) {
			// Invoked by AddMainFileCore after the card is prepared but before InitializeFileCard,
			// so handlers receive the prepared card together with the source path.
			var eh = (EventHandler<DocumentFileCreatingEventArgs>)eventList[ClassEvents.MainFileCreating];
			if (eh != null) {
				eh(this, args);
			}
		}

		/// <summary>
		/// Вызывается перед созданием файловой карточки вторичного файла из указанного файла.
		/// </summary>
		public event EventHandler<DocumentFileCreatingEventArgs> AdditionalFileCreating {
			add { eventList.AddHandler(ClassEvents.AdditionalFileCreating, value); }
			remove { eventList.RemoveHandler(ClassEvents.AdditionalFileCreating, value); }
		}

		/// <summary>
		/// Вызывается перед созданием файловой карточки вторичного файла из указанного файла.
		/// </summary>
		/// <param name="args">Параметры, описывающие событие.</param>
		public void OnAdditionalFileCreating(DocumentFileCreatingEventArgs args) {
			// Invoked by the path-based AddAdditionalFileCore at the same point as the main-file
			// variant: after preparation, before initialization.
			var eh = (EventHandler<DocumentFileCreatingEventArgs>)eventList[ClassEvents.AdditionalFileCreating];
			if (eh != null) {
				eh(this, args);
			}
		}

		#endregion

		#region Входные параметры

		/// <summary>
		/// Validates a whole batch before anything is attached. It either returns true with
		/// exception null, or false with the first failure in exception, so callers can throw it
		/// and leave the document untouched.
		/// </summary>
		private bool CanAddFiles(Document document, IEnumerable<string> filePaths, DocumentFileType fileType, out Exception exception) {
			exception = null;

			if (document == null) {
				exception = ServiceError.ArgumentNull("document");
				return false;
			}

			if (filePaths == null) {
				exception = ServiceError.ArgumentNull("attachedFileNames");
				return false;
			}

			// The operation checked depends on fileType: Main uses MainFileAddOperation, and every
			// other type uses ExtraFileAddOperation.
			BuiltInOperation fileAddOperation = fileType == DocumentFileType.Main ? Document.MainFileAddOperation : Document.ExtraFileAddOperation;
			if(!StateService.IsOperationAllowedFull(fileAddOperation, document)) {
				exception = ServiceError.OperationAccessDenied(String.Format(Resources.MessageNotEnoughRightsOperation, fileAddOperation.LocalizedName));
				return false;
			}

			// Stops at the first path that fails. With three paths where the second is restricted,
			// none of the three is added.
			foreach (var filePath in filePaths) {
				string restrictionMessage;
				// FileRestrictionsService decides from the document and path, and its message
				// becomes the text of the InvalidOperation error.
				if (!FileRestrictionsService.CanAttachFile(document, filePath, out restrictionMessage)) {
					exception = ServiceError.InvalidOperation(restrictionMessage);
					return false;
				}

				// Only the name part is compared, so C:\a\report.pdf and D:\b\REPORT.PDF count as
				// the same file when one of them is already attached.
				var fileName = Path.GetFileName(filePath);
				// The check covers only files already on the document with the same type. A main
				// file and an additional file may share a name, and paths within one call are not
				// compared with one another.
				if(document.Files.Any(item => item.FileType == fileType && item.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase))) {
					exception = ServiceError.InvalidOperation(String.Format(Resources.DocumentService_FileWithTheSameNameHasAlreadyBeenAdded, fileName));
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Card-based counterpart of CanAddFiles for additional files only, with the same result
		/// contract: true and null, or false and the first failure.
		/// </summary>
		private bool CanAddAdditionalFile(Document document, VersionedFileCard versionedFileCard, out Exception exception) {
			exception = null;

			if (document == null) {
				exception = ServiceError.ArgumentNull("document");
				return false;
			}

			if(versionedFileCard == null) {
				exception = ServiceError.ArgumentNull("versionedFileCard");
				return false;
			}

			if(!StateService.IsOperationAllowedFull(Document.ExtraFileAddOperation, document)) {
				exception = ServiceError.OperationAccessDenied(String.Format(Resources.MessageNotEnoughRightsOperation, Document.ExtraFileAddOperation.LocalizedName));
				return false;
			}

			string restrictionMessage = string.Empty;
			if(!FileRestrictionsService.CanAttachFile(document, versionedFileCard, out restrictionMessage)) {
				exception = ServiceError.InvalidOperation(restrictionMessage);
				return false;
			}

			// The duplicate check uses the name of the card's current version, whereas the log
			// written when adding uses the card's own Name.
			var fileName = versionedFileCard.CurrentVersion.Name;
			if(document.Files.Any(item => item.FileType == DocumentFileType.Additional && item.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase))) {
				exception = ServiceError.InvalidOperation(String.Format(Resources.DocumentService_FileWithTheSameNameHasAlreadyBeenAdded, fileName));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Attaches an already initialized card as an additional file. It is added to
		/// document.Files first, so AdditionalFileAdded handlers already see it in the collection;
		/// the addition is then logged under ExtraFileAddOperation.
		/// </summary>
		private DocumentFile AddAdditionalFileCore(Document document, VersionedFileCard versionedFileCard) {
			var attachedFile = new DocumentFile {
				FileId = versionedFileCard.Id, 
				FileType = DocumentFileType.Additional,
				VersionedFileCard = versionedFileCard,
			};

			document.Files.Add(attachedFile);
			OnAdditionalFileAdded(new DocumentAdditionalFileEventArgs(document, attachedFile));

			var log = new LogItemDetailsCollection();
			log.Add(LocalizationManager.GetLibraryId(), "Document_OperationExtraFileAdd", new string[]{ versionedFileCard.Name });
			LogService.AddLogMessage(document, Document.ExtraFileAddOperation, log);

			return attachedFile;
		}

		#endregion

		/// <summary>
		/// Добавить вторичные файлы на основании существующих файлов с диска
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="filePaths">Пути к файлам на диске</param>
		/// <returns>Созданные DocumentFile</returns>
		public IEnumerable<DocumentFile> AddAdditionalFiles(Document document, IEnumerable<string> filePaths) {
			Exception ex;
			if (!CanAddFiles(document, filePaths, DocumentFileType.Additional, out ex))
				throw ex;

			// ToArray forces every file to be added now; a lazy Select would attach nothing until
			// enumerated and would attach again on each further enumeration. A path whose file
			// does not exist yields a null entry in the array.
			return filePaths.Select(attachedFileName => AddAdditionalFileCore(document, attachedFileName)).ToArray();
		}

		private DocumentFile AddAdditionalFileCore(Document document, string attachedFileName) {
			// Returns null rather than throwing when the path does not exist, for example if the
			// file was deleted after validation, so results must be checked for null.
			if (!File.Exists(attachedFileName))
				return null;

			// The card is prepared from the path and AdditionalFileCreating handlers are raised
			// with it. Only then is it initialized from the file and attached.
			var versionedFileCard = VersionedFileCardService.PrepareFileCard(attachedFileName);
			OnAdditionalFileCreating(new DocumentFileCreatingEventArgs(document, versionedFileCard, attachedFileName));
			VersionedFileCardService.InitializeFileCard(versionedFileCard, attachedFileName);

			return AddAdditionalFileCore(document, versionedFileCard);
		}

		/// <summary>
		/// Добавить вторичный файл на основании существующих файлов с диска
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="filePath">Пути к файлам на диске</param>
		/// <returns>Созданный DocumentFile</returns>
		public DocumentFile AddAdditionalFile(Document document, string filePath) {
			Exception ex;
			// The single path is wrapped in an array so it goes through the same batch validation,
			// including the restriction and duplicate-name checks.
			if (!CanAddFiles(document, new[] { filePath }, DocumentFileType.Additional, out ex))
				throw ex;

			// Unlike the batch method, this returns the single result directly, which is null when
			// the file is missing.
			return AddAdditionalFileCore(document, filePath);
		}

		/// <summary>
		/// Добавить основные файлы на основании существующих файлов с диска
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="filePaths">Пути к файлам на диске</param>
		/// <returns>Созданные DocumentFile</returns>
		public IEnumerable<DocumentFile> AddMainFiles(Document document, IEnumerable<string> filePaths) {
			Exception ex;
			if (!CanAddFiles(document, filePaths, DocumentFileType.Main, out ex))
				throw ex;

			// Main files follow the same eager, validate-then-attach flow as AddAdditionalFiles,
			// but raise MainFileCreating and MainFileAdded and log under MainFileAddOperation.
			return filePaths.Select(attachedFileName => AddMainFileCore(document, attachedFileName)).ToArray();
		}

		private DocumentFile AddMainFileCore(Document document, string attachedFileName) {
			if (!File.Exists(attachedFileName))
				return null;

			var versionedFileCard = VersionedFileCardService.PrepareFileCard(attachedFileName);
			OnMainFileCreating(new DocumentFileCreatingEventArgs(document, versionedFileCard, attachedFileName));
			VersionedFileCardService.InitializeFileCard(versionedFileCard, attachedFileName);

			// Resolves to the private card overload, not the public path overload of the same
			// name. Passing a string here would go through validation a second time.
			return AddMainFile(document, versionedFileCard);
		}

		/// <summary>
		/// Attaches without any permission or duplicate check, relying on callers to have
		/// validated. The file is added before MainFileAdded is raised and before the log entry is
		/// written.
		/// </summary>
		private DocumentFile AddMainFile(Document document, VersionedFileCard versionedFileCard) {
			var attachedFile = new DocumentFile {
				FileId = versionedFileCard.Id, 
				FileType = DocumentFileType.Main,
				VersionedFileCard = versionedFileCard,
			};

			document.Files.Add(attachedFile);
			OnMainFileAdded(new DocumentMainFileEventArgs(document, attachedFile));

			var log = new LogItemDetailsCollection();
			log.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileAdd", new string[]{ versionedFileCard.Name });
			LogService.AddLogMessage(document, Document.MainFileAddOperation, log);

			return attachedFile;
		}

		/// <summary>
		/// Добавить основной файл на основании существующего файла с диска
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="filePath">Пути к файлам на диске</param>
		/// <returns>Созданный DocumentFile</returns>
		public DocumentFile AddMainFile(Document document, string filePath) {
			Exception ex;
			if (!CanAddFiles(document, new[] { filePath }, DocumentFileType.Main, out ex))
				throw ex;

			return AddMainFileCore(document, filePath);
		}

		/// <summary>
		/// Добавить вторичный файл на основании файловой карточки
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="versionedFileCard">Файловая карточка</param>
		/// <returns>Созданный DocumentFile</returns>
		public DocumentFile AddAdditionalFile(Document document, VersionedFileCard versionedFileCard) {
			Exception ex;
			// Cards go through CanAddAdditionalFile instead of CanAddFiles, since there is no disk
			// path to check against restrictions or to take a name from.
			if (!CanAddAdditionalFile(document, versionedFileCard, out ex))
				throw ex;

			return AddAdditionalFileCore(document, versionedFileCard);
		}

		/// <summary>
		/// Скачивание вторичного файла
		/// </summary>
		/// <param name="document"></param>
		/// <param name="additionalFile"></param>
		/// <returns></returns>
		public string DownloadAdditionalFile(Document document, DocumentFile additionalFile) {
			if (additionalFile == null) throw ServiceError.ArgumentNull("additionalFile");

			if(!StateService.IsOperationAllowedFull(Document.ExtraFileReadOperation, document))
				throw ServiceError.OperationAccessDenied(Document.ExtraFileReadOperation.LocalizedName);

			// The log entry is written only after Download returns, so if Download throws, no read
			// is recorded.
			string result = VersionedFileCardService.Download(additionalFile.VersionedFileCard);

			var log = new LogItemDetailsCollection();
			log.Add(LocalizationManager.GetLibraryId(), "Document_OperationExtraFileRead", new string[]{ additionalFile.FileName });
			LogService.AddLogMessage(document, Document.ExtraFileReadOperation, log);

			return result;
		}

		/// <summary>
		/// Скачивание вторичного файла
		/// </summary>
		/// <param name="document"></param>
		/// <param name="additionalFile"></param>
		/// <param name="path"></param>
		public void DownloadAdditionalFile(Document document, DocumentFile additionalFile, string path) {
			if (additionalFile == null) throw ServiceError.ArgumentNull("additionalFile");
			// An empty or null path is reported as out of range rather than as a null argument.
			if (String.IsNullOrEmpty(path)) throw ServiceError.ArgumentOutOfRange("path");

			if(!StateService.IsOperationAllowedFull(Document.ExtraFileReadOperation, document))
				throw ServiceError.OperationAccessDenied(Document.ExtraFileReadOperation.LocalizedName);

			// Passes the current version's VersionId explicitly, so the version written to path is
			// the one current at this call.
			VersionedFileCardService.Download(additionalFile.VersionedFileCard, additionalFile.VersionedFileCard.CurrentVersion.VersionId, path);

			var log = new LogItemDetailsCollection();
			log.Add(LocalizationManager.GetLibraryId(), "Document_OperationExtraFileRead", new string[]{ additionalFile.FileName });
			LogService.AddLogMessage(document, Document.ExtraFileReadOperation, log);
		}

		/// <summary>
		/// Удалить вторичный файл из документа
		/// </summary>
		/// <param name="document"></param>
		/// <param name="additionalFile"></param>
		public void RemoveAdditionalFile(Document document, DocumentFile additionalFile) {
			if (document == null) throw ServiceError.ArgumentNull("document");
			if (additionalFile == null) throw ServiceError.ArgumentNull("additionalFile");

			if(!StateService.IsOperationAllowedFull(Document.ExtraFileRemoveOperation, document))
				throw ServiceError.OperationAccessDenied(Document.ExtraFileRemoveOperation.LocalizedName);

			// The file is removed before AdditionalFileRemoved is raised, so handlers see the
			// collection without it. Its name for the log is taken from the removed object.
			document.Files.Remove(additionalFile);
			OnAdditionalFileRemoved(new DocumentAdditionalFileEventArgs(document, additionalFile));

			var log = new LogItemDetailsCollection();
			log.Add(LocalizationManager.GetLibraryId(), "Document_OperationExtraFileRemove", new string[]{ additionalFile.FileName });
			LogService.AddLogMessage(document, Document.ExtraFileRemoveOperation, log);
		}

		/// <summary>
		/// Получить коллекцию вторичных файлов
		/// </summary>
		/// <param name="document"></param>
		/// <returns></returns>
		public IEnumerable<DocumentFile> GetAdditionalFiles(Document document) {
			CheckDocument(document);

			// Where is lazy: the sequence reads document.Files at enumeration time, so files added
			// or removed later show up in it.
			return document.Files.Where(file => file.FileType == DocumentFileType.Additional);
		}

		/// <summary>
		/// метод получения вторичного файла конкретной версии (по карточке вторичного файла)
		/// </summary>
		/// <param name="additionalFile">Вторичный файл документа</param>
		/// <returns></returns>
		public VersionedFileCard GetAdditionalFile(DocumentFile additionalFile) {
			// Returns the card held by the document file as it is, with no permission check and no
			// log entry.
			return additionalFile.VersionedFileCard;
		}

		/// <summary>
		/// Экспортировать CalleFen-документ в HTML-файл с использованием преобразования по умолчанию
		/// </summary>
		/// <param name="document"></param>
		/// <returns></returns>
		public string ExportToHtml(Document document) {
			CheckDocument(document);

			// May be null when the document kind defines no transformation marked Default; a null
			// value is passed on to ExportFromTransform unchanged.
			DocumentExportTransformSetting defaultExportTransform = GetDefaultTransformation(document);

			// The whole output is buffered in memory and then decoded as UTF-8, so the
			// transformation's output is read as UTF-8 text.
			using (MemoryStream stream = new MemoryStream()) {
				ExportFromTransform(document, stream, defaultExportTransform);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private DocumentExportTransformSetting GetDefaultTransformation(Document document) {
			DocumentSetting documentSetting;
			try {
				// Any failure to get settings for the document's card kind becomes an
				// InvalidOperationException, with the original kept as its inner exception.
				documentSetting = GetKindSettings(document.SystemInfo.CardKind);
			} catch(Exception exception) {
				throw new InvalidOperationException(Resources.DocumentService_ExportDocumentToHtml_No_CardKind, exception);
			}

			// Picks the first transformation flagged Default in list order; if several are
			// flagged, the later ones are not used.
			return documentSetting.Export.Transformations.FirstOrDefault(item => item.Default);
		}

		private static void CheckDocument(Document document) {
			if (document == null) throw ServiceError.ArgumentNull("document");
		}

		/// <summary>
		/// Экспортировать CalleFen-документ в HTML-файл с использованием преобразования по умолчанию
		/// </summary>
		/// <param name="document"></param>
		/// <returns>Местоположение временного файла, созданного с помощью преобразования</returns>
		public string ExportToHtmlFile(Document document) {
			CheckDocument(document);
			DocumentExportTransformSetting transformation = GetDefaultTransformation(document);
			// With a non-null default transformation, the .htm argument is not used, because
			// GetFileName names the file from the transformation.
			return ExportToFileCore(document, transformation, ".htm");
		}

		private string ExportToFileCore(Document document, DocumentExportTransformSetting transformation, string fileExtension) {
			// Each export gets a fresh folder, so two exports that produce the same file name do
			// not overwrite each other.
			string fileName = GetFileName(document, transformation, fileExtension);
			string tempDirectory = CreateTempFolder();

			string filePath = Path.Combine(tempDirectory, fileName);
			// File.Create overwrites any existing file of that name. The stream is closed before
			// the path is returned, so the finished file can be opened by others.
			using (FileStream stream = File.Create(filePath)) {
				ExportFromTransform(document, stream, transformation);
			}
			return filePath;
		}

		private string GetFileName(Document document, DocumentExportTransformSetting transformation, string defaultFileExtension) {
			// An explicit OutputFileName wins. Otherwise the name is the transformation's Name
			// plus .htm, e.g. "Card" gives "Card.htm", even when called from Export. With no
			// transformation at all, the line below is used.
			if(transformation != null) {
				if(string.IsNullOrEmpty(transformation.OutputFileName)) {
					return transformation.Name + ".htm";
				} else {
					return transformation.OutputFileName;
				}
			}
			// The "B" format writes the document's object id as 32 hex digits with hyphens
			// enclosed in braces, followed by defaultFileExtension, e.g. .xml when called from
			// Export.
			return Context.GetObjectRef(document).Id.ToString("B") + defaultFileExtension;
		}

		private static string CreateTempFolder() {
			// The folder name is a new GUID in braces, upper-cased, under the user's temp path;
			// nothing here deletes it afterwards.
			string tempDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("B").ToUpper());
			Directory.CreateDirectory(tempDirectory);
			return tempDirectory;
		}

		/// <summary>
		/// Экспортировать CalleFen-документ в HTML или XML в файловое представление с использованием указанного преобразования
		/// </summary>
		/// <param name="document"></param>
		/// <param name="transform">Параметры преобразования</param>
		/// <returns>Местоположение временного файла, созданного с помощью преобразования</returns>
		public string Export(Document document, DocumentExportTransformSetting transform) {
			CheckDocument(document);
			// The default extension .xml is used only when transform is null; otherwise
			// GetFileName takes the name from the transformation.
			return ExportToFileCore(document, transform, ".xml");
		}
	}
}
