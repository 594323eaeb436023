// Compile-only stand-in for Xceed's DataGrid for WPF: the collection view that feeds the grid,
// its item properties, group and detail descriptions, with the members part 012 calls. The view
// is WPF's own CollectionView over the source; nothing here computes statistics, auto-filters or
// details.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Xceed.Wpf.DataGrid.Stats;

namespace Xceed.Wpf.DataGrid
{
	public enum AutoFilterMode
	{
		None,
		And,
		Or,
	}

	public enum DistinctValuesConstraint
	{
		All,
		Filtered,
	}

	public abstract class DataGridCollectionViewBase : CollectionView
	{
		protected DataGridCollectionViewBase(IEnumerable collection)
			: base(collection)
		{
		}

		public AutoFilterMode AutoFilterMode { get; set; }

		public DistinctValuesConstraint DistinctValuesConstraint { get; set; }

		public ObservableCollection<DataGridItemProperty> ItemProperties { get; } = new ObservableCollection<DataGridItemProperty>();

		public StatFunctionCollection StatFunctions { get; } = new StatFunctionCollection();

		public ObservableCollection<DataGridDetailDescription> DetailDescriptions { get; } = new ObservableCollection<DataGridDetailDescription>();

		public IDictionary<string, IList> AutoFilterValues { get; } = new Dictionary<string, IList>();
	}

	public class DataGridCollectionView : DataGridCollectionViewBase
	{
		public DataGridCollectionView(IEnumerable collection, Type itemType, bool autoCreateItemProperties, bool autoCreateDetailDescriptions)
			: base(collection)
		{
		}
	}

	public class DataGridItemProperty
	{
		public DataGridItemProperty(string name, string valuePath, Type dataType, bool isReadOnly)
		{
			// Only the name is kept here; Xceed's class also keeps the value path, data type and
			// read-only flag.
			Name = name;
		}

		public string Name { get; }

		public IValueConverter Converter { get; set; }

		public IComparer SortComparer { get; set; }

		public IComparer DistinctValuesSortComparer { get; set; }

		public IEqualityComparer DistinctValuesEqualityComparer { get; set; }
	}

	public class DataGridGroupDescription : GroupDescription
	{
		public DataGridGroupDescription(string propertyName)
		{
			PropertyName = propertyName;
		}

		public string PropertyName { get; }

		public GroupConfiguration GroupConfiguration { get; set; }

		public IComparer SortComparer { get; set; }

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		protected object GetPropertyValue(object item)
		{
			throw new NotSupportedException();
		}
	}

	public abstract class DataGridDetailDescription
	{
		public string RelationName { get; set; }

		protected internal abstract IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem);
	}
}
