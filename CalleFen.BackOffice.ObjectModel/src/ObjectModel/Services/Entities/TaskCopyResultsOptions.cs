using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Параметры копирования результатов выполнения поручения.
    /// </summary>
    public sealed class TaskCopyResultsOptions
    {
        private readonly List<ReferenceListReference> references;

        public TaskCopyResultsOptions()
        {
            // Never null; callers add to this list rather than replacing it.
            references = new List<ReferenceListReference>();
        }
        
        /// <summary>
        /// Копировать отчет о выполнении.
        /// </summary>
        public bool CopyReport { get; set; }

        /// <summary>
        /// Копировать ссылки из карточки задания.
        /// </summary>
        [System.Obsolete("Property is obsolete. Use CopyReferencesBehavior property")]
        public bool CopyReferences { get; set; }

        /// <summary>
        /// Специальный режим копирования ссылок из карточки задания.
        /// </summary>
        public CopyReferencesBehaviorMode CopyReferencesBehavior { get; set; }

        /// <summary>
        /// Гиперссылки из карточки задания для копирования.
        /// </summary>
        public List<ReferenceListReference> References
        {
            get { return this.references; }
        }
    }
}
