using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события, связанного с основным файлом документа.
    /// </summary>
    public class DocumentMainFileEventArgs : EventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentMainFileEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Карточка файла.</param>
        public DocumentMainFileEventArgs(Document document, DocumentFile file)
        {
            // Neither argument is checked; both may be null.
            this.Document = document;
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
    }
}
