/*
 * Keeps a data grid's layout and session state so it can be put back on a later grid: column
 * settings, sorting, grouping, expanded and collapsed groups, current and selected rows, and
 * auto-filter values. Each public Save method reads one aspect from an Xceed DataGridControl or
 * its DataGridCollectionView into private collections, and the matching Load method writes it
 * back. FromLayoutState and ToLayoutState carry only columns, sorting, grouping, panel flags,
 * width and paging. Most Save methods append to what is already stored rather than replacing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xceed.Wpf.DataGrid;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.Cards
{
    internal sealed class ViewState
    {
        private Dictionary<string, ColumnState> columnStates = new Dictionary<string, ColumnState>();
		private List<SortingState> sortingStates = new List<SortingState>();
		private List<GroupingState> groupingStates = new List<GroupingState>();
		private Dictionary<string, StringCollection> expandedGroups = new Dictionary<string, StringCollection>();
		private Dictionary<string, StringCollection> collapsedGroups = new Dictionary<string, StringCollection>();
		private List<Guid> selectedItems = new List<Guid>();
		private Dictionary<string, List<object>> filterValues = new Dictionary<string, List<object>>();
        private Guid currentId;

		/// <summary>
		/// Columns are keyed by FieldName, so a later entry with the same FieldName replaces an
		/// earlier one. The sorting and grouping lists are shared by reference, not copied, so
		/// later Save calls also add to the LayoutState's lists. PagingEnabled overwrites the
		/// constructor's default of true.
		/// </summary>
		public static ViewState FromLayoutState( LayoutState layoutState )
		{
			ViewState viewState = new ViewState();

			foreach ( ColumnState columnState in layoutState.columnStates )
			{
				viewState.columnStates[ columnState.FieldName ] = columnState;
			}

			viewState.sortingStates = layoutState.sortingStates;
			viewState.groupingStates = layoutState.groupingStates;

			viewState.GroupByBoxVisible = layoutState.GroupByBoxVisible;
			viewState.RowSelectorPaneVisible = layoutState.RowSelectorPaneVisible;

			viewState.Width = layoutState.Width;
            viewState.PagingEnabled = layoutState.PagingEnabled;

			return viewState;
		}

        /// <summary>
        /// Column states come out in dictionary enumeration order, not sorted by VisiblePosition.
        /// Offsets, PageCurrent, ViewData, group expansion, selection and filters are not carried
        /// over.
        /// </summary>
        public LayoutState ToLayoutState()
		{
			LayoutState layoutState = new LayoutState();

            foreach(string fieldName in columnStates.Keys)
            {
				layoutState.columnStates.Add(columnStates[fieldName]);
			}

			layoutState.sortingStates = sortingStates;
			layoutState.groupingStates = groupingStates;

            layoutState.GroupByBoxVisible = this.GroupByBoxVisible;
            layoutState.RowSelectorPaneVisible = this.RowSelectorPaneVisible;

			layoutState.Width = this.Width;
            layoutState.PagingEnabled = PagingEnabled;

			return layoutState;
        }
        
		public ViewState()
		{
            PagingEnabled = true;
            PageCurrent = 0;
        }

        public bool GroupByBoxVisible { get; set; }

		public bool RowSelectorPaneVisible { get; set; }

        public double Width { get; set; }
        
        public double HorizontalOffset { get; set; }
        
		public double VerticalOffset { get; set; }
		
		public int PageCurrent { get; set; }
        
		public bool PagingEnabled { get; set; }
        
		/// <summary>
		/// Returns the live list, so changes made through it also reach the LayoutState that
		/// ToLayoutState hands out.
		/// </summary>
		public List<SortingState> Sortings
		{
			get { return sortingStates; }
		}
		
		public List<GroupingState> Groupings
		{
			get { return groupingStates; }
		}
		
		#region Save & Load
		/// <summary>
		/// Stores ActualWidth, the rendered width, and replaces any earlier state with the same
		/// FieldName.
		/// </summary>
		public void SaveColumnState( ColumnBase column )
		{
			ColumnState columnState = new ColumnState();
			columnState.FieldName = column.FieldName;
			columnState.Title = column.Title;
			columnState.Visible = column.Visible;
			columnState.VisiblePosition = column.VisiblePosition;
			columnState.Width = column.ActualWidth;
			columnState.HasFixedWidth = column.HasFixedWidth;
            columnState.TextTrimming = column.TextTrimming;
            columnState.TextWrapping = column.TextWrapping;
			columnStates[ column.FieldName ] = columnState;
		}

		/// <summary>
		/// Applies the saved settings but does not move the column; the saved VisiblePosition is
		/// returned for the caller to apply. A column with no saved state is left unchanged and
		/// gets 0, the same value as a saved first position.
		/// </summary>
		public int LoadColumnState( ColumnBase column )
		{
			ColumnState columnState;

			if (columnStates.TryGetValue(column.FieldName, out columnState))
			{
				column.Title = columnState.Title;
				column.Visible = columnState.Visible;
				column.Width = columnState.Width;
                column.TextTrimming = columnState.TextTrimming;
                column.TextWrapping = columnState.TextWrapping;
				// Equal MinWidth and MaxWidth pin the column, e.g. a saved width of 120 gives Min
				// = Max = 120.
				if ( columnState.HasFixedWidth )
				{
					column.MinWidth = column.MaxWidth = columnState.Width;
				}
				return columnState.VisiblePosition;
			}

			return 0;
		}

		/// <summary>
		/// Nothing stored is cleared first, so a second call on the same state duplicates the
		/// entries.
		/// </summary>
		public void SaveSortingState( DataGridCollectionView collectionView )
		{
			foreach ( SortDescription description in collectionView.SortDescriptions )
			{
				SortingState sortingState = new SortingState();
				sortingState.Direction = description.Direction;
				sortingState.PropertyName = description.PropertyName;
				sortingStates.Add( sortingState );
			}
		}

		/// <summary>
		/// Adds to the view's existing sort descriptions without clearing them, in the saved order.
		/// </summary>
		public void LoadSortingState( DataGridCollectionView collectionView, ViewSettings viewSettings )
		{
			foreach ( SortingState state in sortingStates )
			{
				collectionView.SortDescriptions.Add( new SortDescription( state.PropertyName, state.Direction ) );
			}
		}
		
		public void SaveGroupingState( DataGridCollectionView collectionView )
		{
			foreach ( DataGridGroupDescription description in collectionView.GroupDescriptions )
			{
				GroupingState groupingState = new GroupingState();
				groupingState.PropertyName = description.PropertyName;
				groupingStates.Add( groupingState );
			}
		}
		
		/// <summary>
		/// Each group description is built by the card from the saved property name.
		/// </summary>
		public void LoadGroupingState( DataGridCollectionView collectionView, ViewSettings viewSettings, ViewCard card )
		{
			foreach ( GroupingState state in groupingStates )
			{
				collectionView.GroupDescriptions.Add( card.GetColumnGroupDescription( collectionView, state.PropertyName, viewSettings ) );
			}
		}
		
		public void SaveGroupExpanding( DataGridControl grid )
		{
			DoSaveGroupExpanding( grid, null, 0, string.Empty );
		}
		
		/// <summary>
		/// Walks the group tree depth first, recording each group's path in the expanded or
		/// collapsed set of the field that groups its level. A path is the parent path followed by
		/// the group's name with no separator, e.g. group "B" under top-level "A" is stored as
		/// "AB". Descent stops at a level with no group description or no groups.
		/// </summary>
		private void DoSaveGroupExpanding( DataGridControl grid, CollectionViewGroup parentGroup, int level, string parentName )
		{
			ReadOnlyObservableCollection<object> items = ( parentGroup != null ) ? parentGroup.Items : grid.Items.Groups;
			
			if ( ( grid.GroupLevelDescriptions != null ) && ( grid.GroupLevelDescriptions.Count > level ) && ( items != null ) && ( items.Count > 0 ) )
			{
				GroupLevelDescription description = grid.GroupLevelDescriptions[ level ];
				
				if ( description != null )
				{
					StringCollection files;
					
					if ( !expandedGroups.TryGetValue( description.FieldName, out files ) )
					{
						expandedGroups.Add( description.FieldName, files = new StringCollection() );
					}
					
					StringCollection fellest;
					
					if ( !collapsedGroups.TryGetValue( description.FieldName, out fellest ) )
					{
						collapsedGroups.Add( description.FieldName, fellest = new StringCollection() );
					}
					
					foreach ( object item in items )
					{
						CollectionViewGroup group = item as CollectionViewGroup;
						if ( group != null )
						{
							string curName = parentName + group.Name;
							
							DoSaveGroupExpanding( grid, group, level + 1, curName );
							
							if ( grid.IsGroupExpanded( group ) )
							{
								files.Add( curName );
							}
							else
							{
								fellest.Add( curName );
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Paths and field names are matched against the groups the grid shows now, so the grouping
		/// must be the same as when SaveGroupExpanding ran.
		/// </summary>
		public void LoadGroupExpanding( DataGridControl grid )
		{
			DoLoadGroupExpanding( grid, null, 0, string.Empty );
		}

		/// <summary>
		/// Rebuilds each path as DoSaveGroupExpanding does; groups found in neither set keep their
		/// current state.
		/// </summary>
		private void DoLoadGroupExpanding( DataGridControl grid, CollectionViewGroup parentGroup, int level, string parentName )
		{
			ReadOnlyObservableCollection<object> items = ( parentGroup != null ) ? parentGroup.Items : grid.Items.Groups;
			
			if ( ( grid.GroupLevelDescriptions != null ) && ( grid.GroupLevelDescriptions.Count > level ) && ( items != null ) && ( items.Count > 0 ) )
			{
				GroupLevelDescription description = grid.GroupLevelDescriptions[ level ];
				
				if ( description != null )
				{
					StringCollection files;
					StringCollection fellest;
					bool filesFound = expandedGroups.TryGetValue( description.FieldName, out files );
					bool fellestFound = collapsedGroups.TryGetValue( description.FieldName, out fellest );
					
					foreach ( object item in items )
					{
						CollectionViewGroup group = item as CollectionViewGroup;
						
						if ( group != null )
						{
							string curName = parentName + group.Name;
							
							DoLoadGroupExpanding( grid, group, level + 1, curName );

							if ( filesFound && files.Contains( curName ) )
							{
								grid.ExpandGroup( group );
							}

							// Collapse runs after expand, so a path found in both sets ends up
							// collapsed.
							if ( fellestFound && fellest.Contains( curName ) )
							{
								grid.CollapseGroup( group );
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A row is identified by _ShortcutID when that is a non-empty Guid, otherwise by
		/// _InstanceID; rows with neither are skipped.
		/// </summary>
		private void SaveSelectedItem( ViewInfoRow item )
		{
			if ( item != null )
			{
                Guid shortcutId = ConvertHelper.ToGuid( item["_ShortcutID"] ) ?? Guid.Empty;

				if(shortcutId != Guid.Empty)
                {
					selectedItems.Add( shortcutId );
				}
                else
                {
                    Guid instanceId = ConvertHelper.ToGuid( item["_InstanceID"] ) ?? Guid.Empty;

                    if ( instanceId != Guid.Empty )
                    {
					    selectedItems.Add( instanceId );
				    }
                }
			}
		}
		
		/// <summary>
		/// The parameter shadows the field, hence this.selectedItems for the saved ids. Rows
		/// already in the grid's list are not added twice, and none are removed.
		/// </summary>
		private void LoadSelectedItem( ViewInfoRow item, System.Collections.IList selectedItems )
		{
			if ( item != null )
			{
			    Guid shortcutId = ConvertHelper.ToGuid( item["_ShortcutID"] ) ?? Guid.Empty;

				if( shortcutId != Guid.Empty)
                {
					if ( this.selectedItems.Contains( shortcutId ) && !selectedItems.Contains( item ) )
					{
						selectedItems.Add( item );
					}
				}
                else
                {
                    Guid instanceId = ConvertHelper.ToGuid( item["_InstanceID"] ) ?? Guid.Empty;

                    if ( instanceId != Guid.Empty )
                    {
                        if ( this.selectedItems.Contains( instanceId ) && !selectedItems.Contains( item ) )
                        {
                            selectedItems.Add( item );
                        }                      
                    }
                }
			}
		}
		
		/// <summary>
		/// currentId stays Guid.Empty until SaveCurrentItem finds an id, and rows without a
		/// non-empty id never set the flag, so no row matches when nothing was saved.
		/// </summary>
		private bool IsCurrentItem( ViewInfoRow item )
		{
			bool flag = false;
			
            if ( item != null )
			{
                Guid shortcutId = ConvertHelper.ToGuid( item["_ShortcutID"] ) ?? Guid.Empty;

				if(shortcutId != Guid.Empty)
                {
					flag = shortcutId == currentId;
				}
                else
                {
                    Guid instanceId = ConvertHelper.ToGuid( item["_InstanceID"] ) ?? Guid.Empty;

                    if ( instanceId != Guid.Empty )
                    {
                        flag = instanceId == currentId;
                    }                  
                }
			}
			
			return flag;
		}

		/// <summary>
		/// A null row or one without an id leaves currentId unchanged.
		/// </summary>
		private void SaveCurrentItem( ViewInfoRow item )
		{
			if ( item != null )
			{
				Guid shortcutId = ConvertHelper.ToGuid( item["_ShortcutID"] ) ?? Guid.Empty;

				if(shortcutId != Guid.Empty)
                {
					currentId = shortcutId;
				}
                else
                {
                    Guid instanceId = ConvertHelper.ToGuid( item["_InstanceID"] ) ?? Guid.Empty;

                    if ( instanceId != Guid.Empty )
                    {
					    currentId = instanceId;
				    }
                }
			}
		}

		/// <summary>
		/// The foreach casts each selected item to ViewInfoRow and throws for any other type.
		/// </summary>
		public void SaveSelection( DataGridControl grid )
		{
			SaveCurrentItem( grid.GlobalCurrentItem as ViewInfoRow );
			
			foreach ( ViewInfoRow item in grid.GlobalSelectedItems )
			{
				SaveSelectedItem( item );
			}
		}

		/// <summary>
		/// The current row is set in a full first pass, so if several rows share the saved id the
		/// last one wins; selection is added in a second pass.
		/// </summary>
		public void LoadSelection( DataGridControl grid )
		{
			if ( !grid.Items.IsEmpty )
			{
				foreach ( ViewInfoRow item in grid.Items )
				{
					if ( IsCurrentItem( item ) )
					{
						grid.CurrentItem = item;
					}
				}
			
				foreach ( ViewInfoRow item in grid.Items )
				{
					LoadSelectedItem( item, grid.SelectedItems );
				}
			}
		}
		
		public InfoRowCollection ViewData { get; set; }
		
		public void SaveFiltering( DataGridCollectionView collectionView )
		{
			foreach ( string property in collectionView.AutoFilterValues.Keys )
			{
				List<object> list;
				
				if ( !filterValues.TryGetValue( property, out list ) )
				{
					filterValues.Add( property, list = new List<object>() );
				}
				
				foreach ( object value in collectionView.AutoFilterValues[ property ] )
				{
					list.Add( value );
				}
			}
		}
		
		/// <summary>
		/// Only properties that already have an AutoFilterValues entry are restored, each list
		/// cleared and refilled; properties not saved keep their current filter.
		/// </summary>
		public void LoadFiltering( DataGridCollectionView collectionView )
		{
			foreach ( string property in filterValues.Keys )
			{
				System.Collections.IList list;
				
				if ( collectionView.AutoFilterValues.TryGetValue( property, out list ) )
				{
					list.Clear();
					
					foreach ( object value in filterValues[ property ] )
					{
						list.Add( value );
					}
				}
			}
		}
		#endregion
    }
}
