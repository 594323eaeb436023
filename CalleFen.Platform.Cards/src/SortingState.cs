using System.ComponentModel;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Класс состояния сортировки.
	/// </summary>
    public sealed class SortingState
    {
        /// <summary>
        /// Системное имя свойства 
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Направление сортировки
        /// </summary>
        public ListSortDirection Direction { get; set; }

    }
}
