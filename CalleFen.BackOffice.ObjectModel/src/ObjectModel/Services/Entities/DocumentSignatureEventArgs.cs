using System;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события подписания файла документа.
    /// </summary>
    public class DocumentSignatureEventArgs : EventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentSignatureEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        public DocumentSignatureEventArgs(Document document)
        {
            // Only the document is required; no file is carried.
            if (document == null)
                throw Error.ArgumentNull("document");
            this.Document = document;
        }
        
        /// <summary>
        /// Карточка документа.
        /// </summary>
        public Document Document
        {
            get;
            private set;
        }
    }
}
