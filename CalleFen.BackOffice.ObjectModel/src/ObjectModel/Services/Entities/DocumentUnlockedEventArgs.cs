using System;
using System.ComponentModel;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события удаления прав на редактирование файла документа.
    /// </summary>
    public class DocumentUnlockedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentUnlockedEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        [System.Obsolete("Use constructor with DocumentMainFile parameter.")]
        public DocumentUnlockedEventArgs(Document document)
        {
            // This overload leaves File null.
            this.Document = document;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentUnlockedEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Модифицируемый файл документа.</param>
        public DocumentUnlockedEventArgs(Document document, DocumentFile file)
        {
            // Neither argument is checked.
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
        /// Модифицируемый файл документа.
        /// </summary>
        public DocumentFile File
        {
            get;
            private set;
        }
    }
}
