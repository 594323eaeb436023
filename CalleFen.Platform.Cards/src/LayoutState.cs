using System.Windows;
using System.Collections.Generic;

using Xceed.Wpf.DataGrid;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Класс состояния колонок.
	/// </summary>
    public sealed class LayoutState
    {
		/// <summary>
		/// Состояние колонок.
		/// </summary>
        public List<ColumnState> columnStates = new List<ColumnState>();
        
		/// <summary>
		/// Состояние сортировки.
		/// </summary>
        public List<SortingState> sortingStates = new List<SortingState>();
        
		/// <summary>
		/// Состояние группировки.
		/// </summary>
		public List<GroupingState> groupingStates = new List<GroupingState>();

        /// <summary>
        /// Признак "Отображается панель просмотра данных по столбцам"
        /// </summary>
        public bool GroupByBoxVisible;

        /// <summary>
        /// Признак "Отображается панель маркеров строк"
        /// </summary>
        public bool RowSelectorPaneVisible;
        
		/// <summary>
		/// Ширина представления
		/// </summary>
		public double Width;

		/// <summary>
		/// Признак постраничного отображения
		/// </summary>
		public bool PagingEnabled;
    }
}
