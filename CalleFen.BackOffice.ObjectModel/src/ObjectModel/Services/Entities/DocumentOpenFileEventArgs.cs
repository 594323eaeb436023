using System.ComponentModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события отмены открытия файла на просмотр.
    /// </summary>
    public class DocumentOpenFileEventArgs : DocumentFileEventArgs
    {
        /// <summary>
        /// Initializes new instance of the <see cref="DocumentOpenFileEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Файл документа</param>
        /// <param name="readOnly">Открывать на просмотр (true) или на редактирование (false).</param>
        public DocumentOpenFileEventArgs(Document document, DocumentFile file, bool readOnly) : base(document, file)
        {
            // Document and file checks happen in the base constructor.
            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// Открывать на просмотр (true) или на редактирование (false).
        /// </summary>
        public bool ReadOnly
        {
            get;
            private set;
        }
    }
}
