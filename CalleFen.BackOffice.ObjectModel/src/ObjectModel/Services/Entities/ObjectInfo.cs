using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Информация об идентификаторе и дате изменения объекта.
    /// </summary>
    public sealed class ObjectInfo
    {
        /// <summary>
        /// Id объекта.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Дата изменения объекта.
        /// </summary>
        public DateTime ChangeDate { get; set; }
    }
}
