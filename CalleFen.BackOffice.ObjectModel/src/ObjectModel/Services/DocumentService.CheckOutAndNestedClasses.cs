/*
 * Partial DocumentService members that check out a document's main file, turn Office templates
 * into documents, classify file names by extension, choose the stream to sign for each signature
 * part, and create temporary paths. CheckOutMainFile first reuses a locked version already in the
 * cache. Otherwise it checks the file out inside an AutoUpdater scope and then raises the
 * main-file-locked event. On disposal, AutoUpdater queues the document id in the service's
 * documentsInUpdate, flags the file when its check-in date moved, and pushes the card update.
 * ConvertFromTemplate downloads OpenXML templates through GetTempPath, changes the package type,
 * uploads the result and deletes that temporary folder. GetSignaturePartStream picks a stream by
 * the part's type GUID and the caller's flags, or returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services.Entities;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	#region DocumentService

	/// <summary>
	/// Реализация сервиса для работы с документами.
	/// </summary>
	internal sealed partial class DocumentService : ContextService, IDocumentService
	{
        /// <summary>
        /// Returns the local path of the current version of the main file. hasLockedVersionInCache
        /// is true when that path came from the cache, and in that case no check-out happens and no
        /// locked event is raised.
        /// </summary>
        private string CheckOutMainFile(
            Document document,
            DocumentFile file,
            bool permanently,
            string path,
            out bool hasLockedVersionInCache)
        {
            if (file.VersionedFileCard == null)
            {
                throw Error.InvalidOperation("Versioned file card was not found.");
            }

            // The out parameter has to be assigned before the early cache return below.
            hasLockedVersionInCache = false;
            Guid versionId = file.FileVersionId; // Текущая версия
            // A cache hit needs both the cache entry and the file on disk; a cached version whose
            // file is gone falls through to a fresh check-out.
            if (VersionedFileCardService.CheckVersionInCache(versionId)
                && System.IO.File.Exists(VersionedFileCardService.FindLockedVersionFileName(versionId)))
            {
                hasLockedVersionInCache = true;
                return VersionedFileCardService.FindLockedVersionFileName(versionId);
            }

            string mainFileName = string.Empty;
            // The constructor begins an update on the versioned card, and Dispose runs even if the
            // check-out throws, so the document id is still queued and the card update is still
            // pushed.
            using (AutoUpdater updater = new AutoUpdater(document, file, this))
            {
                // With no path, the versioned file service chooses where to put the file;
                // otherwise the caller's path is passed on.
                if (string.IsNullOrEmpty(path))
                {
                    mainFileName = VersionedFileCardService.CheckOut(file.VersionedFileCard, permanently);
                }
                else
                {
                    mainFileName = VersionedFileCardService.CheckOut(file.VersionedFileCard, permanently, path);
                }
            }

            // Raised after the updater is disposed, so handlers see the card already updated and
            // the document id already queued.
            OnMainFileLocked(new DocumentMainFileEventArgs(document, file));
            return mainFileName;
        }
        /// <summary>
        /// Changes mainFileData in place: for OpenXML templates the stored content is rewritten
        /// first, and then the name is renamed for every file.
        /// </summary>
        private void ConvertFromTemplate(FileData mainFileData)
        {
            // Для файлов OpenXML шаблон используется, как основа документа. 
            // Для преобразования изменяем значение параметра "DocumentType" в файле-пакете "content_types.xml".
            // Для остальных видимых нами форматов файлов заменяем расширение шаблона на файл документа и загружаем обратно.
            if (mainFileData.Name.EndsWith(".dotx") || mainFileData.Name.EndsWith(".dotm"))
            {
                string filePath = DownloadFile(mainFileData);
                // Opened for editing so that ChangeDocumentType can rewrite the package's main
                // content type.
                WordprocessingDocument wordDocument = WordprocessingDocument.Open(filePath, true);
                if (wordDocument.DocumentType == WordprocessingDocumentType.Template)
                {
                    wordDocument.ChangeDocumentType(WordprocessingDocumentType.Document);
                }
                else if (wordDocument.DocumentType == WordprocessingDocumentType.MacroEnabledTemplate)
                {
                    wordDocument.ChangeDocumentType(WordprocessingDocumentType.MacroEnabledDocument);
                }

                // Close comes before Upload so the changed package is written to disk and the file
                // is released.
                wordDocument.Close();
                mainFileData.Upload(filePath);
                // GetTempPath made a fresh folder for this download, so deleting it recursively
                // removes only this temporary copy.
                Directory.Delete(Path.GetDirectoryName(filePath), true);
            }
            else if (mainFileData.Name.EndsWith(".xltx") || mainFileData.Name.EndsWith(".xltm"))
            {
                // Same steps as the Word branch, mapping a template to a workbook and a
                // macro-enabled template to a macro-enabled workbook.
                string filePath = DownloadFile(mainFileData);
                SpreadsheetDocument excelDocument = SpreadsheetDocument.Open(filePath, true);
                if (excelDocument.DocumentType == SpreadsheetDocumentType.Template)
                {
                    excelDocument.ChangeDocumentType(SpreadsheetDocumentType.Workbook);
                }
                else if (excelDocument.DocumentType == SpreadsheetDocumentType.MacroEnabledTemplate)
                {
                    excelDocument.ChangeDocumentType(SpreadsheetDocumentType.MacroEnabledWorkbook);
                }

                excelDocument.Close();
                mainFileData.Upload(filePath);
                Directory.Delete(Path.GetDirectoryName(filePath), true);
            }

            // Runs for every name, converted or not, so "Report.xltx" becomes "Report.xlsx" and
            // "Letter.dotm" becomes "Letter.docm"; a name with neither substring stays unchanged.
            mainFileData.Name = mainFileData.Name.Replace(".xlt", ".xls").Replace(".dot", ".doc");
        }
        /// <summary>
        /// Downloads into a new unique temporary folder and returns the file path; the caller must
        /// delete the folder.
        /// </summary>
        private string DownloadFile(FileData mainFileData)
        {
            string filePath = GetTempPath(mainFileData.Name);
            mainFileData.Download(filePath);
            return filePath;
        }
        /// <summary>
        /// The extension is lowercased before comparing, so "A.DOTX" matches; the list covers Word,
        /// Excel, PowerPoint and OpenDocument template extensions.
        /// </summary>
        private static bool DetectOfficeTemplate(string fileName)
        {
            string extension = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
            return
                extension == ".dot" ||
                extension == ".dotx" ||
                extension == ".dotm" ||
                extension == ".ott" ||
                extension == ".xlt" ||
                extension == ".xltx" ||
                extension == ".xltm" ||
                extension == ".ots" ||
                extension == ".pot" ||
                extension == ".potx" ||
                extension == ".potm";
        }
        /// <summary>
        /// Accepts Word, Excel and OpenDocument text and spreadsheet extensions, including their
        /// templates; presentation extensions are not in this list.
        /// </summary>
        private bool DetectOfficeDocument(string fileName)
        {
            string extension = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
            return
                extension == ".doc" ||
                extension == ".docx" ||
                extension == ".docm" ||
                extension == ".dot" ||
                extension == ".dotx" ||
                extension == ".dotm" ||
                extension == ".odt" ||
                extension == ".ott" ||
                extension == ".xls" ||
                extension == ".xlsx" ||
                extension == ".xlsm" ||
                extension == ".xlt" ||
                extension == ".xltx" ||
                extension == ".xltm" ||
                extension == ".ods" ||
                extension == ".ots";
        }
        /// <summary>
        /// Reads until Read returns 0 and writes only the bytes actually read, so a short last
        /// chunk is copied exactly; neither stream is rewound or closed here.
        /// </summary>
        private static void StreamCopyTo(Stream source, Stream destination, int bufferSize)
        {
            int read;
            byte[] buffer = new byte[bufferSize];
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }
        /// <summary>
        /// Each call creates its own GUID-named folder under the system temp path, so equal file
        /// names from separate calls never collide; only the folder is created, not the file.
        /// </summary>
        private static string GetTempPath(string fileName)
        {
            Guid guid = Guid.NewGuid();
            string tempDir = Path.Combine(Path.GetTempPath(), guid.ToString());
            Directory.CreateDirectory(tempDir);
            string tempFile = Path.Combine(tempDir, fileName);

            return tempFile;
        }
        /// <summary>
        /// True for a Guid value or for a non-empty string that the Guid constructor parses; null,
        /// an empty string and any other type give false.
        /// </summary>
        private bool ObjectIsGuid(object value)
        {
            bool result;
            if ((value is Guid))
            {
                return true;
            }
            if ((value is string) && !string.IsNullOrEmpty((string)value))
            {
                try
                {
                    // The constructor is used only as a parse test, and any exception it throws
                    // means the string is not a Guid.
                    new Guid((string)value);
                    result = true;
                }
                catch
                {
                    result = false;
                }
            }
            else
            {
                return false;
            }
            return result;
        }
        // Идентификатор части подписи, соответствующей файлу.
        public static readonly Guid MainFileSignaturePartType = new Guid("A4A932BB-3D36-42b5-BF75-06E6B5E9041F");
        //Идентификатор части подписи, в которую входит и само содержимое и файл
        public static readonly Guid MainFileWithContentSignaturePartType = new Guid("BC45A961-A2F2-4CE6-8F0F-DCB4B635909F");
        // Идентификатор части подписи, соответствующей подпиываемым прилжениям (в случае, если они заданы явно).
        public static readonly Guid AttachmentsSignaturePartType = new Guid("A302FA60-8E5B-4cf2-A864-11C608748014");
        // Идентификатор части подписи, соответствующей подписываемым полям (в случае, если они выбраны явно).
        public static readonly Guid FieldsSignaturePartType = new Guid("94A407F8-AE72-44e1-BD7C-2E911136D16F");

        /// <summary>
        /// Получить поток части подписи, с указанными полями, присоединениями и основным документом.
        /// </summary>
        /// <param name="document">Документ, для которого создаётся подпись.</param>
        /// <param name="signaturePart">Частб подписи.</param>
        /// <param name="signDocument">Нужно подписывать документ, т. е. сложить в хранилище файл с подписью.</param>
        /// <param name="signAttachments">Нужно подписывать присоединения.</param>
        /// <param name="fields">Подписываемые поля.</param>
        /// <returns>Поток создаваемой подписи или <see langword="null"/>, если нет смысла сохранять подпись.</returns>
        public Stream GetSignaturePartStream(Document document, BaseCardSignaturePart signaturePart, bool signDocument, bool signAttachments, IEnumerable<CardFieldSetting> fields)
        {
            // Each branch needs both a matching type and its flag; when the flag is false, none of
            // the other type checks can match, so the method returns null.
            if ((signaturePart.Type == MainFileSignaturePartType) && signDocument)
            {
                // The file is looked up by the part's file id, and the part's version must exist
                // in the versioned card; otherwise nothing is streamed.
                DocumentFile file = document.Files.FirstOrDefault(item => item.FileId == signaturePart.File);
                if (file != null && file.VersionedFileCard != null &&
                    VersionedFileCardService.HasVersion(file.VersionedFileCard, signaturePart.FileVersion))
                {
                    return GetFileStream(file, signaturePart.FileVersion);
                }
            }
            else if ((signaturePart.Type == MainFileWithContentSignaturePartType) && signDocument)
            {
                //Проверяем есть-ли часть с типом MainFileSignaturePartType
                if (!signaturePart.GetParent<BaseCardSignature>().Parts.Any(item => item.Type == MainFileSignaturePartType))
                {
                    // Reached only when the parent signature has no separate main-file part, so
                    // the file content goes into one part at most.
                    DocumentFile file = document.Files.FirstOrDefault(item => item.FileId == signaturePart.File);
                    if (file != null && file.VersionedFileCard != null &&
                        VersionedFileCardService.HasVersion(file.VersionedFileCard, signaturePart.FileVersion))
                    {
                        return GetFileStream(file, signaturePart.FileVersion);
                    }
                }
            }
            else if ((signaturePart.Type == AttachmentsSignaturePartType) && signAttachments)
            {
                // Определяем, есть ли вложения. Если да, создаём поток для подписи присоединений, сформированный БОВИ.
                if (document.Files.Any(item => item.FileType == DocumentFileType.Additional))
                {
                    // The attachments stream is built only when the document has at least one
                    // Additional file.
                    return GetAttachmentStream(document);
                }
            }
            else if ((signaturePart.Type == FieldsSignaturePartType) && (fields != null) && (fields.Count() > 0))
            {
                // Needs a non-null field list with at least one item; Count() enumerates the
                // sequence to check this.
                return GetFieldsStream(document, fields);
            }

            // Null tells the caller there is nothing to store for this part.
            return null;
        }
        /// <summary>
        /// Same as GetTempPath, but returns the new empty folder itself.
        /// </summary>
        private static string GetTempDir()
        {
            Guid guid = Guid.NewGuid();
            string tempDir = Path.Combine(Path.GetTempPath(), guid.ToString());
            Directory.CreateDirectory(tempDir);
            return tempDir;
        }
        #region Signature structures and classes
        /// <summary>
        /// Вспомогательный класс, обеспечивающий обновление карточки версионного файла документа.
        /// </summary>
        private class AutoUpdater : IDisposable
        {
            private Document document;
            private DocumentFile file;
            private DocumentService service;
            /// <summary>
            /// The check-in date captured at construction; Dispose compares it with the card's
            /// current value to detect a new version.
            /// </summary>
            private readonly DateTime prevCheckinDate;
            public AutoUpdater(Document document, DocumentFile file, DocumentService service)
            {
                if (document == null)
                {
                    throw ServiceError.ArgumentNull("document");
                }
                if (file == null)
                {
                    throw ServiceError.ArgumentNull("file");
                }
                if (service == null)
                {
                    throw ServiceError.ArgumentNull("service");
                }
                this.document = document;
                this.file = file;
                this.service = service;

                this.prevCheckinDate = file.VersionedFileCard.CheckinDate;

                // An update is begun only if none is running, so an update already open elsewhere
                // is not started again.
                if (file.VersionedFileCard != null && !file.VersionedFileCard.InUpdate)
                {
                    file.VersionedFileCard.BeginUpdate();
                }
            }

            /// <summary>
            /// Завершение работы и освобождение занятых ресурсов.
            /// </summary>
            /// <filterpriority>2</filterpriority>
            public void Dispose()
            {
                // The document's id is taken from the service context's object reference.
                Guid documentId = service.Context.GetObjectRef<Document>(document).Id;
                if (file.VersionedFileCard != null)
                {
                    // The queue is used like a set: a document id is enqueued only once, however
                    // many check-outs happen.
                    if (!service.documentsInUpdate.Contains(documentId))
                    {
                        service.documentsInUpdate.Enqueue(documentId);
                    }
                    // A different check-in date means a new version was stored during the scope.
                    if (prevCheckinDate != file.VersionedFileCard.CheckinDate)
                    {
                        // Если версия изменилась, выставляем признак для последующей загрузки файла.
                        this.file.VersionedFileCardChanged = true;
                    }
                    // чтобы обновить таймштамп в карточке версии файла 
                    if (file.VersionedFileCard.InUpdate)
                    {
                        // Pushes the card's changes, including its timestamp, while an update is
                        // open.
                        file.VersionedFileCard.UpdateNow();
                    }
                }
            }
        }

        #region Classes: Service module constants

        /// <summary>
        /// Extension strings, each including the leading dot.
        /// </summary>
        private static class FileExtensions
        {
            public const string Xml = ".xml";
            public const string Htm = ".htm";
            public const string P7SExtension = ".p7s";
            public const string Zip = ".zip";
            public const string Sig = ".sig";
            public const string Sgn = ".sgn";
            public const string Sign = ".sign";
        }

        #endregion

        #endregion

        #region Classes: Events

        /// <summary>
        /// Each field holds its own new object, so the fields stay distinct from one another by
        /// reference.
        /// </summary>
        private static class ClassEvents
        {
            public static object MainFileAdded = new object();
            public static object MainFileRemoved = new object();
            public static object MainFileLocked = new object();
            public static object MainFileUnlocking = new object();
            public static object MainFileUnlocked = new object();
            public static object MainFileCancelLocked = new object();
            public static object MainFileCurrentVersionChanged = new object();
            public static object AdditionalFileAdded = new object();
            public static object AdditionalFileRemoved = new object();
            public static object SignatureAdded = new object();
            public static object SynchronizationFromFileCompleted = new object();
            public static object MainFileCreating = new object();
            public static object AdditionalFileCreating = new object();
        }

        #endregion
    }

    #endregion
}
