// Compile-only stand-in for Xceed's DataGrid for WPF: columns, their widths and the group levels
// the grid shows, with the members part 012 calls.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid
{
	/// <summary>
	/// Plain properties here; Xceed declares these as dependency properties, which bindings and
	/// styles can target.
	/// </summary>
	public abstract class ColumnBase : DependencyObject
	{
		public string FieldName { get; set; }

		public object Title { get; set; }

		public bool Visible { get; set; }

		public int VisiblePosition { get; set; }

		public bool IsFirstVisible { get; set; }

		public ColumnWidth Width { get; set; }

		public double ActualWidth { get; set; }

		public double MinWidth { get; set; }

		public double MaxWidth { get; set; }

		public bool HasFixedWidth { get; set; }

		public TextTrimming TextTrimming { get; set; }

		public TextWrapping TextWrapping { get; set; }

		public DataTemplateSelector CellContentTemplateSelector { get; set; }

		public GroupDescription GroupDescription { get; set; }
	}

	public class Column : ColumnBase
	{
	}

	public class ColumnCollection : ObservableCollection<ColumnBase>
	{
	}

	public enum ColumnWidthUnitType
	{
		Pixel,
		Star,
	}

	public struct ColumnWidth
	{
		public ColumnWidth(double value, ColumnWidthUnitType unitType)
		{
			Value = value;
			UnitType = unitType;
		}

		public double Value { get; }

		public ColumnWidthUnitType UnitType { get; }

		public static implicit operator ColumnWidth(double value)
		{
			return new ColumnWidth(value, ColumnWidthUnitType.Pixel);
		}

		public static explicit operator double(ColumnWidth width)
		{
			return width.Value;
		}
	}

	public class GroupLevelDescription
	{
		public string FieldName { get; set; }
	}
}
