using System.ComponentModel;

namespace CalleFen.Platform.WinForms.DataSource
{
	/// <summary>
	/// A bindable list whose items form a hierarchy: each item may have a parent and a list of
	/// children of the same kind.
	/// </summary>
	public interface IHierarchyList : IBindingList
	{
		/// <summary>
		/// The item's parent, or null for a top-level item.
		/// </summary>
		object GetParent(object item);

		bool HasChildren(object item);

		/// <summary>
		/// The item's children, or null when it has none.
		/// </summary>
		IHierarchyList GetChildren(object item);
	}

	/// <summary>
	/// Where the rows of a view come from.
	/// </summary>
	public enum ViewSourceType
	{
		CardType,
		Folder,
		RecycleBin,
		Search,
	}
}
