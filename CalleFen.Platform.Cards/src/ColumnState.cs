using System.Windows;
using Xceed.Wpf.DataGrid;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// Класс состояния колонки.
	/// </summary>
    public sealed class ColumnState
    {
		/// <summary>
		/// Системное имя колонки.
		/// </summary>
        public string FieldName { get; set; }
		
		/// <summary>
		/// Заголовок колонки.
		/// </summary>
		public object Title { get; set; }
		
		/// <summary>
		/// Признак видимости колонки.
		/// </summary>
		public bool Visible { get; set; }
		
		/// <summary>
		/// Позиция колонки.
		/// </summary>
		public int VisiblePosition { get; set; }
		
		/// <summary>
		/// Ширина колонки.
		/// </summary>
		public double Width { get; set; }
		
		/// <summary>
		/// Признак фиксированной ширины колонки.
		/// </summary>
		public bool HasFixedWidth { get; set; }

	    /// <summary>
	    /// Способ обрезки содержимого на границе ячейки.
	    /// </summary>
	    public TextTrimming TextTrimming { get; set; }

	    /// <summary>
	    /// Способ переноса содержимого ячейки на новую строку.
	    /// </summary>
	    public TextWrapping TextWrapping { get; set; }
    }
}
