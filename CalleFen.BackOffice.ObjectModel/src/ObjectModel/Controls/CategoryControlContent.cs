using System;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Содержимое элемента управления типа категория
    /// </summary>
    [Serializable]
    public class CategoryControlContent
    {
        /// <summary>
        /// Список корневых категорий
        /// </summary>
        public List<CategoryControlItem> RootCategories { get; } = new List<CategoryControlItem>();

        /// <summary>
        /// Список выбранных категорий
        /// </summary>
        public List<CategoryControlItem> SelectedCategories { get; } = new List<CategoryControlItem>();
    }
}
