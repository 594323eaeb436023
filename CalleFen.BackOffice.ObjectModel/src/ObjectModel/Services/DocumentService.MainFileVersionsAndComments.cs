namespace CalleFen.BackOffice.ObjectModel.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using CalleFen.BackOffice.ObjectModel.Services.Entities;
    using CalleFen.Platform.ObjectManager.SystemCards;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.BackOffice.Localization;
    using CalleFen.BackOffice.Xml.Schemas;
    using CalleFen.BackOffice.ObjectModel;
    using CalleFen.Platform.ObjectManager;

    /// <summary>
    /// Класс для работы с документами.
    /// </summary>
    internal sealed partial class DocumentService : ContextService, IDocumentService
    {
        #region Methods

        /// <summary>
        /// Получает путь к файлу с последней версией основного исполняемого файла по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Исполняемый файл документа.</param>
        /// <returns>Путь к файлу. Пустая строка, если у документа нет основного исполняемого файла.</returns>
        public string DownloadMainFile(Document document, DocumentFile file)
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
                throw Platform.Error.InvalidOperation("Versioned file card was not found.");
            }

            // Checked after the argument checks, so a null or card-less file fails with an
            // argument error even when access would be denied.
            if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileReadOperation.LocalizedName);
            }

            // The file is downloaded before the log entry is written, so a failed download leaves
            // no log record.
            var result = this.VersionedFileCardService.Download(file.VersionedFileCard);
            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileRead",
                new[] { file.VersionedFileCard.Name });

            this.LogService.AddLogMessage(document, Document.MainFileReadOperation, items, true);

            return result;
        }

        /// <summary>
        /// Получает путь к файлу с последней версией основного исполняемого файла по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void DownloadMainFile(Document document, string path)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            // The obsolete overloads act on the first main file only; a document with several main
            // files has the others ignored.
            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            // The first main file is found twice, once by Any and once by FirstOrDefault; both use
            // the same predicate, so the result here is never null.
            this.DownloadMainFile(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                path);
        }

        /// <summary>
        /// Получает путь к файлу с последней версией основного исполняемого файла по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Исполняемый файл документа.</param>
        public void DownloadMainFile(Document document, DocumentFile file, string path)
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
                throw Platform.Error.InvalidOperation("Versioned file card was not found.");
            }

            // An empty or null target path is reported as out of range, not as a null argument.
            if (string.IsNullOrEmpty(path))
            {
                throw ServiceError.ArgumentOutOfRange(nameof(path));
            }

            if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileReadOperation.LocalizedName);
            }

            // Always downloads the card's current version, read at call time, into the given path.
            this.VersionedFileCardService.Download(file.VersionedFileCard, file.VersionedFileCard.CurrentVersion.VersionId, path);
            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileRead",
                new[] { file.VersionedFileCard.Name });

            this.LogService.AddLogMessage(document, Document.MainFileReadOperation, items, true);
        }

        /// <summary>
        /// Получает путь к файлу с версией основного исполняемого файла с указанным идентификатором по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <returns>Путь к файлу с указанной версией.</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public string DownloadMainFileVersion(Document document, Guid versionId)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            return this.DownloadMainFileVersion(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), 
                versionId);
        }

        /// <summary>
        /// Получает путь к файлу с версией основного исполняемого файла с указанным идентификатором по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документ исполняемого файла документа.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <returns>Путь к файлу с указанной версией.</returns>
        public string DownloadMainFileVersion(Document document, DocumentFile file, Guid versionId)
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
                throw Platform.Error.InvalidOperation("Versioned file card was not found.");
            }

            if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileReadOperation.LocalizedName);
            }

            // The version id is passed through as given; this method does not check it against
            // Guid.Empty.
            var result = this.VersionedFileCardService.Download(file.VersionedFileCard, versionId);
            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileRead",
                new[] { file.VersionedFileCard.Name });

            this.LogService.AddLogMessage(document, Document.MainFileReadOperation, items, true);

            return result;
        }

        /// <summary>
        /// Получает путь к файлу с версией основного исполняемого файла с указанным идентификатором по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <param name="path">Путь к файлу с указанной версией.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void DownloadMainFileVersion(Document document, Guid versionId, string path)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            this.DownloadMainFileVersion(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                versionId,
                path);
        }

        /// <summary>
        /// Получает путь к файлу с версией основного исполняемого файла с указанным идентификатором по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документ исполняемого файла документа.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <param name="path">Путь к файлу с указанной версией.</param>
        public void DownloadMainFileVersion(Document document, DocumentFile file, Guid versionId, string path)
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
                throw Platform.Error.InvalidOperation("Versioned file card was not found.");
            }

            if (string.IsNullOrEmpty(path))
            {
                throw ServiceError.ArgumentOutOfRange(nameof(path));
            }

            if (!this.StateService.IsOperationAllowedFull(Document.MainFileReadOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileReadOperation.LocalizedName);
            }

            this.VersionedFileCardService.Download(file.VersionedFileCard, versionId, path);
            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileRead",
                new[] { file.VersionedFileCard.Name });

            this.LogService.AddLogMessage(document, Document.MainFileReadOperation, items, true);
        }

        /// <summary>
        /// Делает указанную версию текущей версией файла в карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="versionId">Идентификатор версии файла.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void MakeCurrentMainFileVersion(Document document, Guid versionId)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            this.MakeCurrentMainFileVersion(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                versionId);
        }

        /// <summary>
        /// Делает указанную версию текущей версией файла в карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документ исполняемого файла документа.</param>
        /// <param name="versionId">Идентификатор версии файла.</param>
        public void MakeCurrentMainFileVersion(Document document, DocumentFile file, Guid versionId)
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
                throw Platform.Error.InvalidOperation("Versioned file card was not found.");
            }

            if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionMakeCurrentOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileVersionMakeCurrentOperation.LocalizedName);
            }

            // The current version is captured before MakeCurrent so the log entry can record both
            // the old and the new version strings.
            var currentVersion = file.VersionedFileCard.CurrentVersion;
            var newVersion = file.VersionedFileCard.GetVersion(versionId);
            // The AutoUpdater scope wraps only the card change; the log entry and the change event
            // come after the scope closes, so they run only if the change inside did not throw.
            using (new AutoUpdater(document, file, this))
            {
                newVersion.MakeCurrent();
                // The card is renamed only when the extension differs, compared
                // case-insensitively: moving from "report.docx" to "report.DOCX" keeps the current
                // name, while moving to "report.pdf" takes the new version's name.
                var currentExtension = Path.GetExtension(currentVersion.Name);
                var newExtension = Path.GetExtension(newVersion.Name);
                if (!currentExtension.Equals(newExtension, StringComparison.OrdinalIgnoreCase))
                {
                    file.VersionedFileCard.Name = newVersion.Name;
                }
            }

            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileVersionMakeCurrent",
                new[] { newVersion.Name, currentVersion.VersionString, newVersion.VersionString });

            // Unlike the download methods, this log call passes no fourth argument.
            this.LogService.AddLogMessage(document, Document.MainFileVersionMakeCurrentOperation, items);

            // Subscribers are notified only after the change has been logged; an exception thrown
            // by the log call means the event is not raised.
            this.OnMainFileCurrentVersionChanged(new DocumentMainFileEventArgs(document, file));
        }

        /// <summary>
        /// Получает номер версии из версионированного основного исполняемого файла.
        /// </summary>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <returns>Номер версии.</returns>
        public string GetMainFileVersionNumber(DocumentFile file, Guid versionId)
        {
            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            // Guid.Empty is treated as a missing argument and reported through ArgumentNull.
            if (versionId == Guid.Empty)
            {
                throw ServiceError.ArgumentNull(nameof(versionId));
            }

            // The file's versioned card is passed through unchecked; this method makes no
            // permission check and writes no log entry.
            return this.VersionedFileCardService.GetVersionNumber(file.VersionedFileCard, versionId);
        }

        /// <summary>
        /// Проверяет, можно ли удалить основной исполняемый файл документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <returns>True, если основной исполняемый файл можно удалить.</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public bool CanRemoveMainFile(Document document)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            // With no main file this returns false instead of throwing, unlike most other obsolete
            // overloads.
            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                return false;
            }

            return this.CanRemoveMainFile(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
        }

        /// <summary>
        /// Проверяет, можно ли удалить основные исполняемые файлы документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="files">Коллекция исполняемых файлов.</param>
        /// <returns>True, если все основные исполняемые файлы можно удалить.</returns>
        public bool CanRemoveMainFiles(Document document, IEnumerable<DocumentFile> files)
        {
            if (files == null)
            {
                throw ServiceError.ArgumentNull(nameof(files));
            }
            
            // An empty collection yields true, since All holds for no items; the document is not
            // null-checked here unless the collection is non-empty.
            return files.All(item => this.CanRemoveMainFile(document, item));
        }

        /// <summary>
        /// Проверяет, можно ли удалить основной исполняемый файл документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        public bool CanRemoveMainFile(Document document, DocumentFile file)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            // Lacking permission and having no versioned file card both yield false rather than an
            // exception, so callers can use this as a plain yes/no check.
            if (!this.StateService.IsOperationAllowedFull(Document.MainFileRemoveOperation, document)
                || file.VersionedFileCard == null)
            {
                return false;
            }

            // Removal also requires that the file could be checked out; the flag passed here is
            // part of that check.
            return this.CanCheckOutMainFile(file, true);
        }

        /// <summary>
        /// Удаляет основное исполняемый файл из документа и удаляет все файлы и версии из карточки файла.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void RemoveMainFile(Document document)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            // With no main file nothing happens and no error is raised.
            if (document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                this.RemoveMainFile(
                    document, 
                    document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main));
            }
        }

        /// <summary>
        /// Удаляет основное исполняемый файл из документа и удаляет все файлы и версии из карточки файла.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        public void RemoveMainFile(Document document, DocumentFile file)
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
                throw ServiceError.InvalidOperation("Versioned file card not found.");
            }

            if (!this.StateService.IsOperationAllowedFull(Document.MainFileRemoveOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileRemoveOperation.LocalizedName);
            }

            // An existing lock is undone only when CanCancelLockMainFile allows it for the current
            // lock status; otherwise the file is removed from the document without touching the
            // lock.
            if (this.CanCancelLockMainFile(file, this.VersionedFileCardService.GetLockStatus(file.VersionedFileCard)))
            {
                using (new AutoUpdater(document, file, this))
                {
                    this.VersionedFileCardService.UndoCheckOut(file.VersionedFileCard);
                }
            }

            // The file is removed from the document's list first, then the removal event is
            // raised, then the action is logged; a handler that throws leaves the file removed but
            // unlogged.
            document.Files.Remove(file);
            this.OnMainFileRemoved(new DocumentMainFileEventArgs(document, file));
            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileRemove",
                new[] { file.FileName });

            this.LogService.AddLogMessage(document, Document.MainFileRemoveOperation, items);
        }

        /// <summary>
        /// Удаляет указанную версию версионированного файла из карточки документа.
        /// Не удаляются версии, если в версионированном файле только одна версия.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="versionId">Идентификатор версии файла.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void RemoveMainFileVersion(Document document, Guid versionId)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }
            
            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            this.RemoveMainFileVersion(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                versionId);
        }

        /// <summary>
        /// Удаляет указанную версию версионированного файла из карточки документа.
        /// Не удаляются версии, если в версионированном файле только одна версия.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="versionId">Идентификатор версии файла.</param>
        public void RemoveMainFileVersion(Document document, DocumentFile file, Guid versionId)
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
                throw ServiceError.InvalidOperation("Versioned file card not found.");
            }

            if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionRemoveOldOperation, document))
            {
                throw ServiceError.OperationAccessDenied(Document.MainFileVersionRemoveOldOperation.LocalizedName);
            }
            
            var version = file.VersionedFileCard.GetVersion(versionId);
            // The version string is saved before DeleteVersion because the version is gone once
            // the scope closes, and the log entry needs its number.
            var savedVersionString = version.VersionString;
            using (new AutoUpdater(document, file, this))
            {
                file.VersionedFileCard.DeleteVersion(version.VersionId);
            }

            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_Document_OperationMainFileVersionRemoveOld",
                new[] { savedVersionString });

            this.LogService.AddLogMessage(document, Document.MainFileVersionRemoveOldOperation, items);            
        }
        
        /// <summary>
        /// Возвращает перечень основных исполняемых файлов в заданном документе.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <returns>Перечень основных исполняемых файлов.</returns>
        public IEnumerable<DocumentFile> GetMainFiles(Document document)
        {
            CheckDocument(document);

            // The sequence is lazy: it is evaluated when enumerated, so later changes to
            // document.Files show up in it.
            return document.Files.Where(file => file.FileType == DocumentFileType.Main);
        }

        /// <summary>
        /// Получает версионированный файл с последней версией основного исполняемого файла по карточке документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <returns>Карточка версионированного файла. Null, если у документа нет основного исполняемого файла.</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public VersionedFileCard GetMainFile(Document document)
        {
            CheckDocument(document);

            var item = document.Files.FirstOrDefault(file => file.FileType == DocumentFileType.Main);
            // Returns null when the document has no main file.
            return item != null ? this.GetMainFile(item) : null;
        }

        /// <summary>
        /// Получает версионированный файл с последней версией основного исполняемого файла по карточке документа.
        /// </summary>
        /// <param name="file">Основного исполняемый файл.</param>
        /// <returns>Карточка версионированного файла.</returns>
        public VersionedFileCard GetMainFile(DocumentFile file)
        {
            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            return file.VersionedFileCard;
        }

        /// <summary>
        /// Возвращает, изменен ли был основной исполняемый файл карточки документа, без перезагрузки карточки.
        /// </summary>
        /// <param name="document">Проверяемый основной исполняемый файл.</param>
        /// <returns>True, если основной исполняемый файл карточки документа был изменен.</returns>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public bool GetMainFileChanged(Document document)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            var item = document.Files.FirstOrDefault(file => file.FileType == DocumentFileType.Main);
            // False when the document has no main file.
            return item != null && this.GetMainFileChanged(item);
        }

        /// <summary>
        /// Возвращает, изменен ли был хоть один основный исполняемый файл карточки документа, без перезагрузки карточки.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <returns>True, если хоть один основный исполняемый файл карточки документа был изменен.</returns>
        public bool HasAnyMainFileChanged(Document document)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            // Stops at the first changed main file; a document with no main files yields false.
            return document.Files.Any(item => item.FileType == DocumentFileType.Main && this.GetMainFileChanged(item));
        }

        /// <summary>
        /// Возвращает, изменился ли был версионированный файл, без перезагрузки карточки.
        /// </summary>
        /// <param name="file">Документоснованный файл.</param>
        /// <returns>True, если версионированный файл карточки документа был изменен.</returns>
        public bool GetMainFileChanged(DocumentFile file)
        {
            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            // Reports the file's own change flag without reloading the card.
            return file.VersionedFileCardChanged;
        }

        /// <summary>
        /// Добавляет комментарий к основному исполняемому файлу документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="comment">Текст добавляемого комментария.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public bool AddMainFileComment(Document document, string comment)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (string.IsNullOrEmpty(comment))
            {
                throw Platform.Error.ArgumentNull(nameof(comment));
            }

            // With no main file this returns false rather than throwing, after the comment text
            // has already been validated.
            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                return false;
            }

            return this.AddMainFileComment(
                document, 
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main), 
                comment);
        }

        /// <summary>
        /// Добавляет комментарий к основному исполняемому файлу документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="comment">Текст добавляемого комментария.</param>        
        public bool AddMainFileComment(Document document, DocumentFile file, string comment)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            if (string.IsNullOrEmpty(comment))
            {
                throw Platform.Error.ArgumentNull(nameof(comment));
            }

            // As with the removal check, no permission or no card gives false instead of throwing,
            // and nothing is logged.
            if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionAddCommentOperation, document)
                || file.VersionedFileCard == null)
            {
                return false;
            }

            using (new AutoUpdater(document, file, this))
            {
                // The author is stored as the id of the current employee's object reference; edits
                // and removals below compare against this same id.
                file.VersionedFileCard.Comments.AddNew(
                    comment,
                    this.Context.GetObjectRef<StaffEmployee>(this.StaffService.GetCurrentEmployee()).Id);
            }

            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileAddComment",
                new[] { file.FileName });

            this.LogService.AddLogMessage(document, Document.MainFileVersionAddCommentOperation, items);
            return true;
        }

        /// <summary>
        /// Добавляет комментарий к версии основного исполняемого файла документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <param name="comment">Текст добавляемого комментария.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public bool AddMainFileVersionComment(Document document, Guid versionId, string comment)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (string.IsNullOrEmpty(comment))
            {
                throw Platform.Error.ArgumentNull(nameof(comment));
            }

            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                return false;
            }

            return this.AddMainFileVersionComment(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                versionId,
                comment);
        }

        /// <summary>
        /// Добавляет комментарий к версии основного исполняемого файла документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <param name="comment">Текст добавляемого комментария.</param>
        public bool AddMainFileVersionComment(Document document, DocumentFile file, Guid versionId, string comment)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            if (string.IsNullOrEmpty(comment))
            {
                throw Platform.Error.ArgumentNull(nameof(comment));
            }

            // Returns false without logging when the operation is not allowed or the file has no
            // versioned card.
            if (!this.StateService.IsOperationAllowedFull(Document.MainFileVersionAddCommentOperation, document)
                || file.VersionedFileCard == null)
            {
                return false;
            }
            
            // The version is declared outside the scope so its version string is still available
            // for the log entry after the update completes.
            FileVersion version;
            using (new AutoUpdater(document, file, this))
            {
                version = file.VersionedFileCard.GetVersion(versionId);
                version.Comments.AddNew(
                    comment,
                    this.Context.GetObjectRef<StaffEmployee>(this.StaffService.GetCurrentEmployee()).Id);
            }

            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileVersionAddComment",
                new[] { file.FileName, version.VersionString });

            this.LogService.AddLogMessage(document, Document.MainFileVersionAddCommentOperation, items);
            return true;
        }

        /// <summary>
        /// Редактирует комментарий к основному исполняемому файлу документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="comment">Комментарий.</param>
        /// <param name="text">Новый текст комментария.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void EditMainFileComment(Document document, FileComment comment, string text)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            this.EditMainFileComment(
                document, 
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                comment, 
                text);
        }

        /// <summary>
        /// Редактирует комментарий к основному исполняемому файлу документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="comment">Комментарий.</param>
        /// <param name="text">Новый текст комментария.</param>
        public void EditMainFileComment(Document document, DocumentFile file, FileComment comment, string text)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            if (comment == null)
            {
                throw Platform.Error.ArgumentNull(nameof(comment));
            }

            if (string.IsNullOrEmpty(text))
            {
                throw Platform.Error.ArgumentNull(nameof(text));
            }

            // Only the comment's author may edit it; no state-service permission check is made for
            // editing, the authorship check alone decides.
            var currentEmployeeId = this.Context.GetObjectRef<StaffEmployee>(this.StaffService.GetCurrentEmployee()).Id;
            if (comment.AuthorId != currentEmployeeId)
            {
                throw ServiceError.OperationAccessDenied(Document.EditFileCommentOperation.LocalizedName);
            }

            // The old text is kept because the log records what the comment said before the edit,
            // not the new text.
            var previousText = comment.Comment;
            using (new AutoUpdater(document, file, this))
            {
                comment.Comment = text;
            }

            var items = new LogItemDetailsCollection();
            items.Add(
                LocalizationManager.GetLibraryId(),
                "Document_OperationMainFileEditComment",
                new[] { previousText });

            // This log call passes false as the fourth argument, where the read operations pass
            // true.
            this.LogService.AddLogMessage(document, Document.EditFileCommentOperation, items, false);            
        }

        /// <summary>
        /// Удаляет комментарии к основному исполняемому файлу документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="collection">Коллекция комментариев.</param>
        /// <param name="comments">Комментарии.</param>
        [Obsolete("Use method with DocumentMainFile parameter.")]
        public void RemoveMainFileComments(Document document, FileCommentCollection collection, IEnumerable<FileComment> comments)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (!document.Files.Any(item => item.FileType == DocumentFileType.Main))
            {
                throw ServiceError.InvalidOperation("Document does not contains main files.");
            }

            this.RemoveMainFileComments(
                document,
                document.Files.FirstOrDefault(item => item.FileType == DocumentFileType.Main),
                collection,
                comments);
        }

        /// <summary>
        /// Удаляет комментарии к основному исполняемому файлу документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="collection">Коллекция комментариев.</param>
        /// <param name="comments">Комментарии.</param>
        public void RemoveMainFileComments(Document document, DocumentFile file, FileCommentCollection collection, IEnumerable<FileComment> comments)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            if (collection == null)
            {
                throw Platform.Error.ArgumentNull(nameof(collection));
            }

            if (comments == null)
            {
                throw Platform.Error.ArgumentNull(nameof(comments));
            }
            
            var currentEmployeeId = this.Context.GetObjectRef<StaffEmployee>(this.StaffService.GetCurrentEmployee()).Id;
            // Comments written by other employees are skipped silently, with no error and no log
            // entry; an empty or fully foreign set changes nothing.
            foreach (var comment in comments.Where(item => item.AuthorId == currentEmployeeId))
            {
                // Each comment is removed in its own AutoUpdater scope and logged on its own, so a
                // failure part way leaves earlier removals applied and logged.
                using (new AutoUpdater(document, file, this))
                {
                    // The comment is removed by id from the collection given by the caller; the
                    // code does not check that this collection belongs to the file passed in.
                    collection.Remove(comment.Id);
                }

                var items = new LogItemDetailsCollection();
                items.Add(
                    LocalizationManager.GetLibraryId(),
                    "Document_OperationMainFileRemoveComment",
                    new[] { file.FileName, comment.Comment });

                this.LogService.AddLogMessage(document, Document.RemoveFileCommentOperation, items, false);
            }            
        }

        /// <summary>
        /// Удаляет комментарии к версии основного исполняемого файла документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Документоснованный файл.</param>
        /// <param name="versionId">Идентификатор версии.</param>
        /// <param name="comments">Коллекция удаляемых комментариев.</param>
        public void RemoveMainFileVersionComments(Document document, DocumentFile file, Guid versionId, IEnumerable<FileComment> comments)
        {
            if (document == null)
            {
                throw ServiceError.ArgumentNull(nameof(document));
            }

            if (file == null)
            {
                throw ServiceError.ArgumentNull(nameof(file));
            }

            if (versionId == Guid.Empty)
            {
                throw ServiceError.ArgumentNull(nameof(versionId));
            }

            if (comments == null)
            {
                throw Platform.Error.ArgumentNull(nameof(comments));
            }

            // A versionId of Guid.Empty is rejected above, but file.VersionedFileCard is used here
            // without a null check.
            var currentEmployeeId = this.Context.GetObjectRef<StaffEmployee>(this.StaffService.GetCurrentEmployee()).Id;
            var version = file.VersionedFileCard.GetVersion(versionId);
            // When the version is not found nothing is removed and nothing is logged.
            if (version != null)
            {
                foreach (var comment in comments.Where(item => item.AuthorId == currentEmployeeId))
                {
                    using (new AutoUpdater(document, file, this))
                    {
                        version.Comments.Remove(comment.Id);
                    }

                    var items = new LogItemDetailsCollection();
                    items.Add(
                        LocalizationManager.GetLibraryId(),
                        "Document_OperationMainFileVersionRemoveComment",
                        new[] { file.FileName, version.VersionString, comment.Comment });

                    this.LogService.AddLogMessage(document, Document.RemoveFileCommentOperation, items, false);
                }
            }
        }
        
        /// <summary>
        /// Очищает кэш файлов документа.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        public void PurgeFileCache(Document document)
        {
            // Files with no versioned card, or null entries, are skipped; the document itself is
            // not null-checked and no permission check or log entry is made.
            foreach (var file in document.Files)
            {
                if (file?.VersionedFileCard != null)
                {
                    this.VersionedFileCardService.PurgeCache(file.VersionedFileCard);
                }
            }
        }

        #endregion
    }
}
