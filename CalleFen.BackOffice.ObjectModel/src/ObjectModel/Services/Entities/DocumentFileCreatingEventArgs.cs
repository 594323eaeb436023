using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события создания файла документа.
    /// </summary>
    public class DocumentFileCreatingEventArgs : EventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentFileCreatingEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="versionedFileCard">Карточка версионного файла.</param>
        /// <param name="filePath">Путь к файлу.</param>
        public DocumentFileCreatingEventArgs(Document document, VersionedFileCard versionedFileCard, string filePath)
        {
            // No null or empty checks: any argument may be null.
            this.Document = document;
            this.VersionedFileCard = versionedFileCard;
            // Path at the moment the file is being created; it may be null or empty.
            this.FilePath = filePath;
        }

        /// <summary>
        /// Карточка документа.
        /// </summary>
        public Document Document
        {
            get;
        }

        /// <summary>
        /// Карточка версионного файла.
        /// </summary>
        public VersionedFileCard VersionedFileCard
        {
            get;
        }

        /// <summary>
        /// Путь к файлу.
        /// </summary>
        public string FilePath
        {
            get;
        }
    }
}
