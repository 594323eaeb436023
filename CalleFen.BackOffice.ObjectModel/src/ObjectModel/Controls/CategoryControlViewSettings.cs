using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Настройки представления элемента управления категория
    /// </summary>
    [Serializable]
    public class CategoryControlViewSettings
    {
        /// <summary>
        /// Идентификатор корневой категории
        /// </summary>
        public Guid RootCategoryId { get; set; }
    }
}
