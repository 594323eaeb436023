/*
 * Runs a view through a keyset cursor. The view's generated stored procedures fill a keyset table
 * for a new cursor, rows the caller may not see are taken out of the order, and the first page is
 * read and returned with page and row counts. Execute copies the request settings into fields and
 * derives every procedure and table name from the view ID. For a search source it first stores the
 * search results under a fresh ID, which then serves as the source. PrepareView builds or checks
 * the view, prepares the keyset and access-checks it through ViewRowVisitor, and ReadDataToCursor
 * reads the page. A view built from XML and any stored search results are removed even when a step
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Search;

namespace CalleFen.Platform.StorageServer.View
{
	internal sealed class ViewKeySetRequest : ViewRequestBase
	{
		private List<MethodParameterInfo> m_params;
		private int viewKeysetRowLimit;
		private Guid cursorId;
		private string prepareProcName;
		private string useProcName;
		private string deleteProcName;
		private string setOrderProcName;
		private string getSdidsProcName;
		private string keysetTableName;
		private string fetchProcName;

		private bool isSimpleView;
		private int pageSize;
		/// <summary>
		/// This is the requested page, which PrepareView replaces with the page of the first
		/// visible selected row.
		/// </summary>
		private int currentPage;
		/// <summary>
		/// These are the cursor and item IDs of an earlier selection, and both are needed before
		/// the selection is carried into the new cursor.
		/// </summary>
		private Guid? selectionCursorId;
		private List<int> selectionItemIds;

		public ViewKeySetRequest()
		{
		}

		public override Cursor Execute(ViewParameters viewParameters)
		{
			// PrepareView and ReadDataToCursor read the fields set here rather than taking
			// arguments, so these assignments must come first.
			Guid viewId = viewParameters.ViewId;
			Guid SourceID = viewParameters.SourceId;
			m_params = viewParameters.UserParams;
			viewKeysetRowLimit = viewParameters.RowLimit;
			isSimpleView = viewParameters.IsSimpleView;
			pageSize = viewParameters.PageSize;
			currentPage = viewParameters.CurrentPage;
			selectionCursorId = viewParameters.SelectionCursorId;
			selectionItemIds = viewParameters.SelectionItemIds;
			bool includeArchived = (viewParameters.Flags & ViewFlagEnum.IncludeArchived) == ViewFlagEnum.IncludeArchived;

			prepareProcName = GetPrepareKeySetCursorProcName(viewId, isSimpleView);
			useProcName = GetUseKeySetCursorProcName(viewId, includeArchived);
			deleteProcName = GetDeleteKeySetCursorProcName(viewId);
			setOrderProcName = GetKeySet_SetOrderName(viewId);
			getSdidsProcName = GetKeySet_GetSdidsName(viewId);
			keysetTableName = GetKeysetTableName(viewId);
			fetchProcName = GetFetchProcName(viewId);

			Guid searchViewId = Guid.Empty;
			try
			{
				if (viewParameters.ViewSource == ViewSourceEnum.Search)
				{
					// Without search XML the source ID names a saved query; otherwise the XML
					// itself is the query.
					SearchCardsRequest searchRequest = string.IsNullOrEmpty(viewParameters.SearchXml)
						? new SearchCardsRequest(viewParameters.SourceId.ToString(), SearchFlagEnum.SavedQuery, null)
						: new SearchCardsRequest(viewParameters.SearchXml, SearchFlagEnum.None, null);

					searchViewId = Guid.NewGuid();
					// The new ID replaces SourceID, so the prepare step reads the stored search
					// results instead of the original source.
					SourceID = searchViewId;

					searchRequest.ExecuteCardsToStore(searchViewId);
				}

				// создаём представление, заполняем его данными, 
				// выбираем количество удовлетворяющих записей
				int rowCount = PrepareView(viewId, viewParameters.ViewXml, SourceID, viewParameters.ViewSource, viewParameters.Flags);

				return ReadDataToCursor(rowCount, viewParameters.ViewSource, viewParameters.Flags);
			}
			finally
			{
				// A view created from XML is dropped after use, while a view given without XML is
				// left in place.
				if (!string.IsNullOrEmpty(viewParameters.ViewXml))
				{
					DeleteView(viewId);
				}

				if (searchViewId != Guid.Empty)
				{
					SearchCardsRequest.ClearResults(searchViewId);
				}
			}
		}

		protected override IViewGenerator CreateViewGenerator(CalleFen.Platform.Data.Metadata.ViewModel.View view)
		{
			// The view argument is not used here; keyset requests always use the Keyset generator.
			return CreateViewGenerator(ViewGeneratorTypeEnum.Keyset);
		}

		private static string GetPrepareKeySetCursorProcName(Guid viewId, bool isSimpleView)
		{
			// The "B" format puts the GUID in braces, so every view gets its own names, and simple
			// and hierarchical views use different prepare procedures.
			return string.Format("dvsp_view_{0}_keyset_prepare_{1}", viewId.ToString("B"), isSimpleView ? "simple" : "hierarchy" );
		}

		private static string GetKeysetTableName(Guid viewId)
		{
			return string.Format("[dvtable_view_{0}_keyset]", viewId.ToString("B"));
		}

		private static string GetKeySet_SetOrderName(Guid viewId)
		{
			return string.Format("dvsp_view_{0}_keyset_set_order", viewId.ToString("B"));
		}

		private string GetKeySet_GetSdidsName(Guid viewId)
		{
			return string.Format("dvsp_view_{0}_keyset_get_sdids", viewId.ToString("B"));
		}

		private static string GetUseKeySetCursorProcName(Guid viewId, bool includeArchived)
		{
			return string.Format("dvsp_view_{0}_keyset_use{1}", viewId.ToString("B"), includeArchived ? "_archive" : string.Empty);
		}

		private static string GetDeleteKeySetCursorProcName(Guid viewId)
		{
			return string.Format("dvsp_view_{0}_keyset_delete", viewId.ToString("B"));
		}

		private static string GetFetchProcName(Guid viewId)
		{
			return string.Format("[dvsp_view_{0}_fetch_selection]", viewId.ToString("B"));
		}

		// создаёт временный курсор к представлению и заполняет keyset-таблицу сразу для этого курсора
		// возвращает количество записей, удовлетворяющих запросу
		private int PrepareView(Guid viewId, string viewXml, Guid sourceID, ViewSourceEnum viewSource, ViewFlagEnum flags)
		{
			// A view given as XML is created now; otherwise the prepare procedure must already
			// exist for this view.
			if (!string.IsNullOrEmpty(viewXml))
			{
				CreateView(viewId, ViewSerializer.Deserialize(viewXml));
			}
			else
			{
				ValidateViewProc(prepareProcName, viewId);
			}
			
			// Each call makes a new cursor, and it is registered with its use and delete
			// procedures, table name and page size before any rows are written.
			cursorId = Guid.NewGuid();
			ViewMethods.StoreKeysetCursorInformation(cursorId, useProcName, keysetTableName, pageSize, deleteProcName);
			
			// The earlier selection is fetched into the new cursor before the keyset is prepared.
			if (selectionCursorId.HasValue && selectionItemIds.Count > 0)
			{
				ViewMethods.FetchSelection(fetchProcName, cursorId, selectionCursorId.Value, selectionItemIds);
			}

			ExecutePrepareKeySetProc(viewId, sourceID, viewSource, flags);

			// учёт лимита строк для представления. Если лимита нет - ограничение не действует
			ViewRowVisitor rowVisitor = new ViewRowVisitor(viewKeysetRowLimit);
			// The visitor stops counting allowed rows at the row limit, and a limit of zero or
			// less means there is no limit.
			ViewMethods.KeysetCheckRowsAccess(cursorId, getSdidsProcName, rowVisitor);

			List<int> failedRows = rowVisitor.FailedRows;
			List<int> selectedRows = rowVisitor.SelectedRows;

			if (failedRows.Count > 0)
			{
				// Denied rows are passed to the set-order procedure so they are left out of the
				// keyset order.
				ViewMethods.KeysetSetOrder(cursorId, setOrderProcName, failedRows);
			}

			if(selectedRows.Count > 0)
			{
				currentPage = GetPageOfFirstSelectedRow(selectedRows, failedRows, pageSize);
			}

			// The count covers only the allowed rows, not every row the prepare procedure
			// produced.
			return rowVisitor.AllowedRowsCount;
		}

		private static int GetPageOfFirstSelectedRow(List<int> selectedRowsOrder, List<int> failedRowsOrder, int pageSize)
		{			
			// For example, with selected orders {7, 12}, failed orders {2, 5, 9} and page size 3:
			// one failed row comes before 7, so 7 becomes position 6, and (6-1)/3 gives page 1.
			// Order 1 maps to page 0.
			int firstSelectedRowOrder = selectedRowsOrder.Min();
			int pageOrder = firstSelectedRowOrder - failedRowsOrder.Count(order => order < firstSelectedRowOrder);			
			return (pageOrder - 1)/pageSize;
		}

		private void ExecutePrepareKeySetProc(Guid viewID, Guid sourceID, ViewSourceEnum viewSource, ViewFlagEnum flags)
		{
			bool isNullExist = (flags & ViewFlagEnum.NullCheckOnly) == ViewFlagEnum.NullCheckOnly;
			// nullExist is either true or null and is never false.
			bool? nullExist = null;
			if (isNullExist)
			{
				nullExist = true;
			}

			// This stays null for simple views, so the procedure receives no autofilter value.
			bool? withAutofilters = null;
			if (!isSimpleView)
			{
				withAutofilters = ((flags & ViewFlagEnum.WithAutofilters) == ViewFlagEnum.WithAutofilters);
			}

            bool isDistinct = (flags & ViewFlagEnum.Distinct) == ViewFlagEnum.Distinct;

			ViewMethods.ExecutePrepareKeySetProc(cursorId, sourceID, viewSource, withAutofilters, nullExist, isDistinct, prepareProcName, m_params);
		}
	
		private Cursor ReadDataToCursor(int rowCount, ViewSourceEnum viewSource, ViewFlagEnum flags)
		{
			// This reads the page chosen in PrepareView when a selected row is visible, or the
			// requested page otherwise.
			string firstPage = KeySetCursor.Read(pageSize, cursorId, useProcName, (uint) currentPage);

			// The page count is rounded up: 25 rows at 10 per page gives 2 + 1 = 3 pages, and 0
			// rows gives 0. pageSize must be nonzero here and in GetPageOfFirstSelectedRow.
			int pageCount = rowCount/pageSize + (rowCount%pageSize > 0 ? 1 : 0);

			CursorMethods.CreateStaticCursor(
				cursorId, 
				CursorFlagEnum.DbPageStorage | CursorFlagEnum.KeySetCursor, 
				pageCount);

			return new Cursor
			{
				FirstPage = firstPage,
				ID = cursorId,
				PageCount = (uint) pageCount,
				RowCount = (uint) rowCount,
				UsingCompression = false,
				PageSize = (uint) pageSize,
				CurrentPage = (uint) currentPage,
				CursorType = CursorTypeEnum.DbStaticCursor
			};
		}
	}

	/// <summary>
	/// Sorts keyset rows by access check into allowed, denied and selected rows, holding back
	/// undecided rows for a second check, and stops counting at a positive row limit.
	/// </summary>
	internal sealed class ViewRowVisitor
	{
		private readonly List<ViewRowInfo> unknownRows;
		private readonly List<int> failedRows;
		private readonly List<int> selectedRows;
		private readonly int viewKeysetRowLimit;
		private int allowedRows;

		public ViewRowVisitor(int viewKeysetRowLimit)
		{
			this.viewKeysetRowLimit = viewKeysetRowLimit;
			failedRows = new List<int>();
			selectedRows = new List<int>();  
			unknownRows = new List<ViewRowInfo>();
		}

		public List<int> FailedRows
		{
			get { return failedRows; }
		}

		public List<int> SelectedRows
		{
			get { return selectedRows; }
		}

		public int AllowedRowsCount
		{
			get { return allowedRows; }
		}

		/// <summary>
		/// This does not clear unknownRows, which is emptied at the end of EndRowRead.
		/// </summary>
		public void BeginRowVisit()
		{
			failedRows.Clear();
			selectedRows.Clear();
			allowedRows = 0;
		}

		public bool OnRowRead(ViewRowInfo rowInfo)
		{
			// Allowed rows are counted, and noted as selected when marked; denied rows go to
			// failedRows, and any other result is held back for EndRowRead.
			AccessCheckResult accessCheckResult = rowInfo.AccessCheck(true);

			if (accessCheckResult == AccessCheckResult.Allowed)
			{
				allowedRows++;
				if (rowInfo.IsSelected)
				{
					selectedRows.Add(rowInfo.Order);
				}
			}
			else if (accessCheckResult == AccessCheckResult.Denied)
			{
				failedRows.Add(rowInfo.Order);
			}
			else
			{
				unknownRows.Add(rowInfo);
			}

			// Returns false once the allowed count reaches a positive limit. This check runs after
			// every row, including denied ones.
			if (allowedRows == viewKeysetRowLimit && viewKeysetRowLimit > 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// FailedRows, SelectedRows and AllowedRowsCount include the held-back rows only after this
		/// runs.
		/// </summary>
		public void EndRowRead()
		{
			foreach (ViewRowInfo rowInfo in unknownRows)
			{
				// Once the limit is reached, the remaining undecided rows are not checked and are
				// treated as denied, so they are excluded from the keyset order.
				if (allowedRows == viewKeysetRowLimit && viewKeysetRowLimit > 0)
				{
					failedRows.Add(rowInfo.Order);
					continue;
				}
				// On the second check, any result other than Denied counts as allowed.
				if (rowInfo.AccessCheck(false) == AccessCheckResult.Denied)
				{
					failedRows.Add(rowInfo.Order);
				}
				else
				{
					allowedRows++;
					if (rowInfo.IsSelected)
					{
						selectedRows.Add(rowInfo.Order);
					}
				}
			}
			unknownRows.Clear();
		}
	}
}
