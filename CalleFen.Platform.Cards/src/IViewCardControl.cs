using System.Collections;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.Cards
{
	/// <summary>
	/// What the Navigator asks of its view card (ViewCard, the default interface's first version):
	/// the current and selected rows, counts, grid panes, refresh, printing, export and group
	/// expansion. Rows and views go out as their native objects.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IViewCardControl
	{
		object CurrentItem { get; }

		object CurrentView { get; }

		int ItemCount { get; }

		int ViewCount { get; }

		int TotalCount { get; }

		IList SelectedItems { get; }

		bool GroupByBoxVisible { get; set; }

		bool ShowRowSelectorPane { get; set; }

		void Refresh();

		void SelectAll();

		void PageSetup();

		void Print();

		void ExportToExcel(string fileName);

		void ExpandAllGroups();

		void CollapseAllGroups();

		void CollapseLastGroup();

		void ShowMoreItems();

		bool FindNext(string findWhat, bool isSearchDown);
	}

	/// <summary>
	/// The view card's default interface: IViewCardControl's members in the same order, then row
	/// updates and client-side paging.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IViewCardControl2
	{
		object CurrentItem { get; }

		object CurrentView { get; }

		int ItemCount { get; }

		int ViewCount { get; }

		int TotalCount { get; }

		IList SelectedItems { get; }

		bool GroupByBoxVisible { get; set; }

		bool ShowRowSelectorPane { get; set; }

		void Refresh();

		void SelectAll();

		void PageSetup();

		void Print();

		void ExportToExcel(string fileName);

		void ExpandAllGroups();

		void CollapseAllGroups();

		void CollapseLastGroup();

		void ShowMoreItems();

		bool FindNext(string findWhat, bool isSearchDown);

		void UpdateViewRow(string instanceId);

		bool UsePaging { get; }

		bool PagingEnabled { get; set; }

		int PageSize { get; }

		int PageCount { get; }

		int PageCurrent { get; }

		void MoveFirstPage();

		void MovePreviousPage();

		void MoveNextPage();

		void MoveLastPage();

		void MoveToPage(int pageIndex);
	}

	/// <summary>
	/// The events the view card raises to the Navigator (its COM source interface). Positions are
	/// in the card's coordinates; rows go out as their native objects.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IViewCardEvents
	{
		[DispId(1)]
		void DoubleClick(int x, int y, object item);

		[DispId(2)]
		void StartDrag(int x, int y, object item, ref int dragOptions);

		[DispId(3)]
		void ShowContextMenu(int x, int y, object item, bool isSelected);

		[DispId(4)]
		void SelectedItemChanged(object item);

		[DispId(5)]
		void KeyDownPressed(int keyCode);

		[DispId(6)]
		void ItemCountChanged();
	}

	public delegate void DoubleClickDelegate(int x, int y, object item);

	public delegate void StartDragDelegate(int x, int y, object item, ref int dragOptions);

	public delegate void ShowContextMenuDelegate(int x, int y, object item, bool isSelected);

	public delegate void SelectedItemChangedDelegate(object item);

	public delegate void KeyDownPressedDelegate(int keyCode);

	public delegate void ItemCountChangedDelegate();
}
