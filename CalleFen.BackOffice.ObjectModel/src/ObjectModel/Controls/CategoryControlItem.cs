using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Элемент управления типа категория
    /// </summary>
    [Serializable]
    public class CategoryControlItem
    {
        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Идентификатор категории
        /// </summary>
        public Guid CategoryId { get; set; }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Путь
        /// </summary>
        public string Path { get; set; }
    }
}
