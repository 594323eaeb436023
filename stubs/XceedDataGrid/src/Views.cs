// Compile-only stand-in for Xceed's DataGrid for WPF: the table view that part 012's grid shows,
// with the members it calls.
using System.Collections.ObjectModel;
using System.Windows;

namespace Xceed.Wpf.DataGrid.Views
{
	public abstract class ViewBase : DependencyObject
	{
		public ObservableCollection<DataTemplate> FixedHeaders { get; } = new ObservableCollection<DataTemplate>();

		public ObservableCollection<DataTemplate> Headers { get; } = new ObservableCollection<DataTemplate>();

		public ObservableCollection<DataTemplate> Footers { get; } = new ObservableCollection<DataTemplate>();
	}

	public class TableView : ViewBase
	{
		public bool ShowRowSelectorPane { get; set; }

		public double HorizontalGridLineThickness { get; set; }

		public double VerticalGridLineThickness { get; set; }
	}
}
