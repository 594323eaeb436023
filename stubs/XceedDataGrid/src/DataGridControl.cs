// Compile-only stand-in for Xceed's DataGrid for WPF: DataGridControl, its selection event and
// Licenser, with the members part 012 calls. The grid methods throw NotSupportedException; nothing
// here lays out, groups or prints rows.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;

namespace Xceed.Wpf.DataGrid
{
	public static class Licenser
	{
		public static string LicenseKey { get; set; }
	}

	public class DataGridControl : ItemsControl
	{
		private readonly ColumnCollection columns = new ColumnCollection();

		public ColumnCollection Columns
		{
			get { return columns; }
		}

		/// <summary>
		/// Gives every column, in collection order; Xceed gives only the visible ones, ordered by
		/// visible position.
		/// </summary>
		public ReadOnlyObservableCollection<ColumnBase> VisibleColumns
		{
			get { return new ReadOnlyObservableCollection<ColumnBase>(columns); }
		}

		public ViewBase View { get; set; }

		public bool AutoCreateColumns { get; set; }

		public ObservableCollection<GroupLevelDescription> GroupLevelDescriptions { get; } = new ObservableCollection<GroupLevelDescription>();

		public ObservableCollection<DetailConfiguration> DetailConfigurations { get; } = new ObservableCollection<DetailConfiguration>();

		public object CurrentItem { get; set; }

		public object SelectedItem { get; set; }

		public IList SelectedItems { get; } = new ArrayList();

		public object GlobalCurrentItem { get; set; }

		public IList GlobalSelectedItems { get; } = new ArrayList();

		public event DataGridSelectionChangedEventHandler SelectionChanged;

		public bool ExpandGroup(CollectionViewGroup group)
		{
			throw new NotSupportedException();
		}

		public bool CollapseGroup(CollectionViewGroup group)
		{
			throw new NotSupportedException();
		}

		public bool IsGroupExpanded(CollectionViewGroup group)
		{
			throw new NotSupportedException();
		}

		public void ToggleDetailExpansion(object dataItem)
		{
			throw new NotSupportedException();
		}

		public void Print()
		{
			throw new NotSupportedException();
		}
	}

	public delegate void DataGridSelectionChangedEventHandler(object sender, DataGridSelectionChangedEventArgs e);

	public class DataGridSelectionChangedEventArgs : EventArgs
	{
	}
}
