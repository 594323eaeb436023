using System.ComponentModel;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события, связанного с файлом документа.
    /// </summary>
    public class DocumentFileEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentFileEventArgs"/> для файла.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="filePath">Путь к файлу.</param>
        /// <param name="fileType">Тип файла.</param>
        public DocumentFileEventArgs(Document document, string filePath, DocumentFileType fileType)
        {
            // The path overload requires a non-blank path; the file overload leaves File null.
            if (document == null)
                throw ServiceError.ArgumentNull("document");
            if (string.IsNullOrWhiteSpace(filePath))
                throw ServiceError.ArgumentNull("filePath");

            this.Document = document;
            this.FilePath = filePath;
            this.FileType = fileType;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentFileEventArgs" /> для указанной карточки файла.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Файл документа.</param>
        public DocumentFileEventArgs(Document document, DocumentFile file)
        {
            if (document == null)
                throw ServiceError.ArgumentNull("document");
            if (file == null)
                throw ServiceError.ArgumentNull("file");

            // The file overload sets no path: FilePath is empty and FileType comes from the file.
            this.Document = document;
            // Empty rather than null, so handlers can test it without a null check.
            this.FilePath = string.Empty;
            this.FileType = file.FileType;
            this.File = file;
        }

        /// <summary>
        /// Карточка документа.
        /// </summary>
        public Document Document
        {
            get;
            private set;
        }

        /// <summary>
        /// Карточка файла.
        /// </summary>
        public DocumentFile File
        {
            get;
            private set;
        }

        /// <summary>
        /// Путь к файлу документа.
        /// </summary>
        public string FilePath
        {
            get; private set;
        }

        /// <summary>
        /// Тип файла документа.
        /// </summary>
        public DocumentFileType FileType
        {
            get;
            private set;
        }
    }
}
