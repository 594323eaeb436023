// Compile-only stand-in for Xceed's DataGrid for WPF: group and detail configurations and the
// group object that group headers bind to, with the members part 012 calls.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Xceed.Wpf.DataGrid
{
	public class GroupConfiguration : DependencyObject
	{
		public bool InitiallyExpanded { get; set; }
	}

	public class GroupConfigurationSelector
	{
		public virtual GroupConfiguration SelectGroupConfiguration(int groupLevel, CollectionViewGroup collectionViewGroup, GroupDescription groupDescription)
		{
			return null;
		}
	}

	public class Group
	{
		public GroupConfiguration GroupConfiguration { get; set; }

		public object StatContext { get; set; }

		public int ItemCount { get; set; }
	}

	public class DetailConfiguration : DependencyObject
	{
		public string RelationName { get; set; }

		public Style ItemContainerStyle { get; set; }

		public bool UseDefaultHeadersFooters { get; set; }

		public ColumnCollection Columns { get; } = new ColumnCollection();
	}
}
