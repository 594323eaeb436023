namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события удаления прав на редактирование файла документа.
    /// </summary>
    /// <remarks>
    /// Позволяет установить метаданные версии файла документа.
    /// </remarks>
    public class DocumentUnlockingEventArgs : DocumentUnlockedEventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentUnlockingEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        [System.Obsolete("Use constructor with DocumentMainFile parameter.")]
        public DocumentUnlockingEventArgs(Document document) : base(document)
        {
            
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="DocumentUnlockingEventArgs"/>.
        /// </summary>
        /// <param name="document">Карточка документа.</param>
        /// <param name="file">Модифицируемый файл документа.</param>
        public DocumentUnlockingEventArgs(Document document, DocumentFile file) : base(document, file)
        {
        }

        /// <summary>
        /// Уровень версии.
        /// </summary>
        public int Level
        {
            // No range is enforced here; zero is the default when no handler sets it.
            get;
            set;
        }

        /// <summary>
        /// Комментарий к версии.
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// Перенести комментарий в версию.
        /// </summary>
        public bool CommentToVersion
        {
            get;
            set;
        }
    }
}
