// Compile-only stand-in for Xceed's DataGrid for WPF: the row, cell, statistics-row and group-by
// elements that part 012's templates and handlers name, with the members it calls.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid
{
	public abstract class Row : Control
	{
	}

	public class DataRow : Row
	{
		public CellCollection Cells { get; } = new CellCollection();
	}

	public class StatRow : Row
	{
	}

	public abstract class Cell : ContentControl
	{
		public string FieldName { get; set; }

		public ColumnBase ParentColumn { get; set; }

		public Row ParentRow { get; set; }
	}

	public class DataCell : Cell
	{
	}

	public class CellCollection
	{
		private readonly Dictionary<string, Cell> cells = new Dictionary<string, Cell>();

		public Cell this[string fieldName]
		{
			get { return cells[fieldName]; }
		}
	}

	public class HierarchicalGroupByControl : Control
	{
		public static readonly DependencyProperty NoGroupContentProperty =
			DependencyProperty.Register("NoGroupContent", typeof(object), typeof(HierarchicalGroupByControl));
	}
}
