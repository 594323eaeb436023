using System;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события отмены прав на редактирование.
    /// </summary>
    public class DocumentCancelLockedEventArgs : EventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentCancelLockedEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        [System.Obsolete("Use constructor with DocumentMainFile parameter.")]
        public DocumentCancelLockedEventArgs(Document document)
        {
            // This overload leaves File null; handlers must allow for that.
            this.Document = document;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentCancelLockedEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Файл документа, который не нужно разблокировать/вернуть в основную систему карточек.</param>
        public DocumentCancelLockedEventArgs(Document document, DocumentFile file)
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
        /// Файл документа, который не нужно разблокировать/вернуть в основную систему карточек.
        /// </summary>
        public DocumentFile File
        {
            get;
            private set;
        }
    }
}
