/*
 * Shows the rows of a card-system view in an Xceed DataGridControl and exposes it to COM hosts
 * through IViewCardControl and IViewCardControl2, raising the IViewCardEvents events from grid
 * input. On activation the control saves the outgoing layout, clears the grid, reads the new
 * activation parameters, builds a ViewReadRequest for the folder kind, reads an InfoRowCollection
 * through Session.CardManager and binds it through a ViewInfoRowCollection inside a
 * DataGridCollectionView. Columns are then laid out from saved per-(folder, view) state, from a
 * stored user layout, from the view's ViewSettings or from fixed defaults, in that order of
 * preference. The viewStates dictionary carries layout, paging and sometimes the read data itself
 * between activations, and whoever holds an InfoRowCollection must release it through
 * ReleaseViewData. A separate export path writes the visible columns, groups and row colours into
 * an Excel workbook through COM interop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.ViewModel;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.Wpf;
using Excel = Microsoft.Office.Interop.Excel;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Stats;
using Xceed.Wpf.DataGrid.Views;

namespace CalleFen.Platform.Cards
{
	#region class ViewCard
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("4749AED3-2D24-41A9-A172-93B5DA1D12FA")]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IViewCardControl2))]
	[ComSourceInterfaces(typeof(IViewCardEvents))]
	public partial class ViewCard : CardControl, IViewCardControl, IViewCardControl2
	{
		/// <summary>
		/// Win32 key-state query; LoadViewState reads the sign of the result, because a negative
		/// value means the key is currently held down.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "GetKeyState", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = false)]
		public static extern short GetKeyState(int keyCode);

		#region Экспорт в MS Excel

		/// <summary>
		/// Starts Excel, adds a workbook from fileName and fills its first sheet. With an empty
		/// fileName the grid goes to the top-left corner of the sheet; otherwise every cell whose
		/// text contains "dvdata" is an anchor for ExportToRange. On success Excel is left visible
		/// and under user control; on failure an Excel that was never shown is closed without
		/// saving and the exception is rethrown.
		/// </summary>
		private void ExportGrid(string fileName)
		{
			var oldCI = Thread.CurrentThread.CurrentCulture;
			// All Excel calls below run under en-US; the caller's culture is put back in the
			// finally block whatever happens.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			Excel.ApplicationClass excelApp = null;
			Excel.Workbook workbook = null;
			Excel.Worksheet worksheet = null;
			try
			{
			excelApp = new Excel.ApplicationClass();
			if (excelApp != null)
			{
				excelApp.DisplayAlerts = false;
				workbook = excelApp.Workbooks.Add(fileName);
				if (workbook != null)
				{
					// Uses the first sheet of the workbook, or adds one when the workbook has
					// none.
					worksheet = (workbook.Sheets.Count > 0 ? workbook.Sheets[1] : workbook.Sheets.Add(Type.Missing, Type.Missing, 1, Type.Missing)) as Excel.Worksheet;
					if (worksheet != null)
					{
						ViewSettings viewSettings = null;
						// Settings are found only for a saved view; with null settings
						// ExportColumnRow skips grid-line borders and the card-type icon rule.
						if ((viewCurrent != null) && NavigatorSysCard.ViewSettings.Contains(viewCurrent.Id))
						{
							viewSettings = NavigatorSysCard.ViewSettings[viewCurrent.Id];
						}

						if (string.IsNullOrEmpty(fileName))
						{
							// ExportColumn returns the first free row below what it wrote, and
							// every column gets the same number of rows, so the last return value
							// bounds the frame. Example: three visible columns, ten rows, no
							// groups: header in row 1, data in rows 2 to 11, the loop ends with
							// row 12 and col 4, and the frame spans A1:C11.
							int row = 1;
							int col = 1;
							int oldRow = row;
							int oldCol = col;

							foreach (Column column in grid.VisibleColumns)
							{
								// Only the first column (col == 1) gets the group caption text;
								// the other columns get empty bold cells on the same rows. Rows
								// are not inserted because the sheet starts empty.
								row = ExportColumn(column, (Excel.Range)worksheet.Cells[oldRow, col], true, col == 1, false, viewSettings);
								col++;
							}

							var ra = worksheet.get_Range(worksheet.Cells[oldRow, oldCol], worksheet.Cells[row - 1, col - 1]);
							ra.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
							ra.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
							ra.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
							ra.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
						}
						else
						{
							// Matching is partial and case-insensitive, so any cell text that
							// contains the marker counts, including texts with the suffixes and
							// column title that ExportToRange parses.
							string dvdataString = "dvdata";
							var found = worksheet.Cells.Find(dvdataString, Type.Missing,
								Excel.XlFindLookIn.xlValues, Excel.XlLookAt.xlPart,
								Excel.XlSearchOrder.xlByRows, Excel.XlSearchDirection.xlNext, false,
								Type.Missing, Type.Missing);

							// Group captions are written only at the first marker found; later
							// markers receive empty caption cells.
							bool includeGroups = true;
							List<Excel.Range> foundedRanges = new List<Excel.Range>();
							// FindNext wraps back to the first match after the last one, so the
							// loop stops as soon as it returns to a cell already collected in
							// foundedRanges.
							do
							{
								if (found != null)
								{
									foundedRanges.Add(found);
									ExportToRange(found, viewSettings, includeGroups);
									includeGroups = false;
									found = worksheet.Cells.FindNext(found);
								}
							}
							while ((found != null) && !IsRangeFounded(foundedRanges, found));
						}
						// Released and nulled here so the finally block does not release the same
						// object a second time.
						Marshal.ReleaseComObject(worksheet);
						worksheet = null;
					}
					Marshal.ReleaseComObject(workbook);
					workbook = null;
				}
				excelApp.DisplayAlerts = true;
				excelApp.Visible = true;
				excelApp.UserControl = true;
				Marshal.ReleaseComObject(excelApp);
				excelApp = null;
			}
			}
			catch
			{
				// A visible Excel means the workbook was already handed to the user, so it is left
				// open; otherwise the partial workbook is discarded and Excel is quit before the
				// exception propagates.
				if ((excelApp != null) && !excelApp.Visible)
				{
					if (workbook != null)
					{
						workbook.Close(false, Type.Missing, Type.Missing);
					}
					excelApp.Quit();
				}
				throw;
			}
			finally
			{
				if (worksheet != null)
				{
					Marshal.ReleaseComObject(worksheet);
				}
				if (workbook != null)
				{
					Marshal.ReleaseComObject(workbook);
				}
				if (excelApp != null)
				{
					Marshal.ReleaseComObject(excelApp);
				}
				Thread.CurrentThread.CurrentCulture = oldCI;
			}
		}

		/// <summary>
		/// Compares ranges by row and column instead of object identity, which is what lets the
		/// marker loop notice that FindNext has wrapped around.
		/// </summary>
		private bool IsRangeFounded(List<Excel.Range> ranges, Excel.Range rangeFound)
		{
			foreach (Excel.Range range in ranges)
			{
				if (range.Column == rangeFound.Column && range.Row == rangeFound.Row)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Marker text rules: "_nh" anywhere suppresses the header cell, "_ns" writes over existing
		/// cells instead of inserting them, and text after the first colon names a single column by
		/// title. Example: "dvdata_ns:Amount" writes only the column titled "Amount" at the marker,
		/// with a header and without shifting the cells below.
		/// </summary>
		private void ExportToRange(Excel.Range range, ViewSettings viewSettings, bool includeGroups)
		{
			if (range == null)
			{
				return;
			}

			string rangevalue = range.Value2.ToString();
			if (String.IsNullOrEmpty(rangevalue))
			{
				return;
			}

			bool includeHeader = !rangevalue.Contains("_nh");
			bool insertRows = !rangevalue.Contains("_ns");

			string columnTitle = string.Empty;
			// The column title is everything after the first colon and must match column.Title
			// exactly, case included.
			int idx = rangevalue.IndexOf(':');
			if (idx != -1)
			{
				columnTitle = rangevalue.Substring(idx + 1);
			}
			// No title: all visible columns go out left to right from the marker cell and the
			// block is framed like the blank-sheet export.
			if (string.IsNullOrEmpty(columnTitle))
			{
				int row = range.Row;
				int col = range.Column;
				int oldRow = row;
				int oldCol = range.Column;
				Excel.Worksheet worksheet = range.Worksheet;

				foreach (Column column in grid.VisibleColumns)
				{
					// col == oldCol passes group captions only to the first exported column,
					// mirroring the blank-sheet case.
					row = ExportColumn(column, (Excel.Range)worksheet.Cells[oldRow, col], includeHeader, col == oldCol, insertRows, viewSettings);
					col++;
				}

				var ra = worksheet.get_Range(worksheet.Cells[oldRow, oldCol], worksheet.Cells[row - 1, col - 1]);
				ra.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
				ra.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
				ra.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
				ra.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
			}
			else
			{
				Column foundColumn = null;
				foreach (Column column in grid.VisibleColumns)
				{
					if (column.Title.ToString() == columnTitle)
					{
						foundColumn = column;
						break;
					}
				}
				// When no visible column has the requested title, the marker cell is left as it
				// was.
				if (foundColumn != null)
				{
					ExportColumn(foundColumn, range, includeHeader, includeGroups, insertRows, viewSettings);
				}
			}
		}

		/// <summary>
		/// Chooses the grouped walk when the grid currently has groups, else the flat item list;
		/// both start with isFirstItem true so the first cell written overwrites the marker instead
		/// of being inserted.
		/// </summary>
		private int ExportColumn(Column column, Excel.Range range, bool includeHeader, bool includeGroups, bool insertRows, ViewSettings viewSettings)
		{
			if (grid.Items.Groups != null && (grid.Items.Groups.Count > 0))
			{
				return ExportColumnGroups(column, range, includeHeader, includeGroups, insertRows, true, grid.Items.Groups, viewSettings);
				
			}
			else
			{
				return ExportColumnItems(column, range, includeHeader, includeGroups, insertRows, true, grid.Items, viewSettings);
			}
		}

		/// <summary>
		/// Writes one column of a grouped grid, recursing through nested groups, and returns the
		/// next free row. Each cell after the first is inserted with xlShiftDown when insertRows is
		/// set, which pushes only this column's cells below it downward. Example with a header, one
		/// expanded group "A" of two rows, starting at row r: header r, caption r+1, rows r+2 and
		/// r+3, return r+4.
		/// </summary>
		private int ExportColumnGroups(Column column, Excel.Range range, bool includeHeader, bool includeGroups, bool insertRows, bool isFirstItem, ReadOnlyObservableCollection<object> items, ViewSettings viewSettings)
		{
			int row = range.Row;
			int col = range.Column;
			Excel.Worksheet worksheet = range.Worksheet;
			if (includeHeader)
			{
				if (insertRows && !isFirstItem)
				{
					range.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
				}
				// After the header the marker cell is used, so every later cell must be inserted
				// rather than overwrite template content.
				isFirstItem = false;
				ExportColumnHeader(column, range, viewSettings);
				++row;
			}
			if (items != null && items.Count > 0)
			{
				foreach (object item in items)
				{
					var group = item as CollectionViewGroup;
					if (group != null)
					{
						if (insertRows && !isFirstItem)
						{
							((Excel.Range)worksheet.Cells[row, col]).Insert(Excel.XlInsertShiftDirection.xlShiftDown);
						}
						isFirstItem = false;
						// Caption cells get top and bottom borders; ExportColumnRow later keeps
						// these continuous borders instead of overwriting them with the grid-line
						// style.
						ExportColumnGroup(group, (Excel.Range)worksheet.Cells[row, col], viewSettings, includeGroups);
						((Excel.Range)worksheet.Cells[row, col]).Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
						((Excel.Range)worksheet.Cells[row, col]).Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
						++row;
						if (!group.IsBottomLevel)
						{
							// Recursive calls pass includeHeader false so the header appears once
							// per column, and they return the next free row after the nested
							// groups.
							row = ExportColumnGroups(column, (Excel.Range)worksheet.Cells[row, col], false, includeGroups, insertRows, isFirstItem, group.Items, viewSettings);
						}
						else
						if (grid.IsGroupExpanded(group))
						{
							foreach (ViewInfoRow infoRow in group.Items)
							{
								if (infoRow != null)
								{
									if (insertRows && !isFirstItem)
									{
										((Excel.Range)worksheet.Cells[row, col]).Insert(Excel.XlInsertShiftDirection.xlShiftDown);
									}
									ExportColumnRow(column, (Excel.Range)worksheet.Cells[row, col], infoRow, viewSettings);
									++row;
								}
							}
						}
					}
				}
			}
			return row;
		}

		/// <summary>
		/// Flat counterpart of ExportColumnGroups: it walks grid.Items, so rows come out in the
		/// grid's current sort and filter order, with the same insert-after-first rule.
		/// </summary>
		private int ExportColumnItems(Column column, Excel.Range range, bool includeHeader, bool includeGroups, bool insertRows, bool isFirstItem, ItemCollection items, ViewSettings viewSettings)
		{
			int row = range.Row;
			int col = range.Column;
			Excel.Worksheet worksheet = range.Worksheet;
			if (includeHeader)
			{
				if (insertRows && !isFirstItem)
				{
					range.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
				}
				isFirstItem = false;
				ExportColumnHeader(column, range, viewSettings);
				++row;
			}
			if ((items != null) && (items.Count > 0))
			{
				foreach (ViewInfoRow infoRow in items)
				{
					if (infoRow != null)
					{
						if (insertRows && !isFirstItem)
						{
							((Excel.Range)worksheet.Cells[row, col]).Insert(Excel.XlInsertShiftDirection.xlShiftDown);
						}
						isFirstItem = false;
						Excel.Range rangeItem = worksheet.Cells[row, col] as Excel.Range;
						if (rangeItem != null)
						{
							ExportColumnRow(column, rangeItem, infoRow, viewSettings);
							++row;
						}
					}
				}
			}
			return row;
		}

		/// <summary>
		/// Writes the bold header and sets the Excel column width in proportion to the grid column.
		/// Excel's ColumnWidth and Width are in different units, so their ratio converts width to
		/// ColumnWidth units. Example: ColumnWidth 8.43, Width 48, grid column 120 wide gives 8.43
		/// * 120 / 48 ≈ 21.1.
		/// </summary>
		private void ExportColumnHeader(Column column, Excel.Range range, ViewSettings viewSettings)
		{
			range.Value2 = column.Title;
			range.WrapText = true;
			range.Font.Bold = true;
			range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
			range.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
			// Border failures are swallowed so the header text and width are still written.
			try
			{
				range.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
				range.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
				range.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
				range.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlMedium;
			}
			catch(Exception)
			{
			}			
			// A zero Width would make the division undefined, so the column width is left
			// unchanged.
			if ((double)range.Width != 0)
			{
				range.ColumnWidth = ((double)range.ColumnWidth * (double)column.ActualWidth) / (double)range.Width;
			}
		}

		/// <summary>
		/// Counts leaf rows under a group: bottom-level groups report ItemCount, and higher groups
		/// add their child groups recursively. Example: a parent with subgroups of 3 and 4 rows
		/// gives 7.
		/// </summary>
		private int GetGroupItemCount(CollectionViewGroup group)
		{
			int res = 0;
			if (group.IsBottomLevel)
			{
				res = group.ItemCount;
			}
			else
			{
				foreach (object child in group.Items)
				{
					CollectionViewGroup childGroup = child as CollectionViewGroup;
					if (childGroup != null)
					{
						res += GetGroupItemCount(childGroup);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Dash and Dot map to their Excel styles; every other grid line style becomes a continuous
		/// line.
		/// </summary>
		private Excel.XlLineStyle GetGridLineStyle(ViewSettings viewSettings)
		{
			switch (viewSettings.GridLineStyle)
			{
				case CalleFen.Platform.ObjectManager.SystemCards.GridLineStyle.Dash:
					return Excel.XlLineStyle.xlDash;

				case CalleFen.Platform.ObjectManager.SystemCards.GridLineStyle.Dot:
					return Excel.XlLineStyle.xlDot;

				default:
					return Excel.XlLineStyle.xlContinuous;
			}
		}

		/// <summary>
		/// The caption is the group name followed by the localized total label and the leaf count,
		/// for example "Open (TotalItemsText: 7)" with the resource text in place of the label;
		/// columns with includeGroups false get an empty cell with the same bold italic style.
		/// </summary>
		private void ExportColumnGroup(CollectionViewGroup group, Excel.Range range, ViewSettings viewSettings, bool includeGroups)
		{
			if (includeGroups)
			{
				StringBuilder groupText = new StringBuilder(group.Name.ToString());
				groupText.AppendFormat(" ({0}: {1})", CalleFen.Platform.Cards.Resources.TotalItemsText, GetGroupItemCount(group));
				range.Value2 = groupText.ToString();
			}
			else
			{
				range.Value2 = string.Empty;
			}
			range.Font.Bold = true;
			range.Font.Italic = true;
			range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
			range.VerticalAlignment = Excel.XlVAlign.xlVAlignCenter;
		}

		/// <summary>
		/// Writes one data cell from ViewInfoRow.ExportField, applies the row's fore and back
		/// colours when present, and draws grid lines from the view settings.
		/// </summary>
		private void ExportColumnRow(Column column, Excel.Range range, ViewInfoRow row, ViewSettings viewSettings)
		{
			object rowValue = row.ExportField(column.FieldName);
			range.Value2 = (rowValue != null ? rowValue.ToString() : string.Empty);
			range.WrapText = true;
			range.Font.Bold = false;
			range.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
			range.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
			if (row.HasForeColor)
			{
				range.Font.Color = ExportConvertColor(row.ForeColor);
			}
			if (row.HasBackColor)
			{
				range.Interior.Color = ExportConvertColor(row.BackColor);
			}
			if ((viewSettings != null))
			{
				GridLineModes gridLineMode = viewSettings.GridLineMode;
				Excel.XlLineStyle gridLineStyle = GetGridLineStyle(viewSettings);
				// Root counts as both horizontal and vertical, the same rule ApplyViewSettings
				// uses for the on-screen grid.
				if (gridLineMode == GridLineModes.Horizontal || gridLineMode == GridLineModes.Both || gridLineMode == GridLineModes.Root)
				{
					// Borders that are already continuous, such as those under the header or
					// around group captions, are kept instead of being replaced by the dashed or
					// dotted grid-line style.
					if (((Excel.XlLineStyle)range.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle) != (Excel.XlLineStyle.xlContinuous))
					{
						range.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = gridLineStyle;
					}
				}
				if (gridLineMode == GridLineModes.Vertical || gridLineMode == GridLineModes.Both || gridLineMode == GridLineModes.Root)
				{
					if (((Excel.XlLineStyle)range.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle) != (Excel.XlLineStyle.xlContinuous))
					{
						range.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = gridLineStyle;
					}
				}
				// With the card-type icon flag the on-screen column holds an icon, so the exported
				// cell is cleared.
				if ((column.FieldName == "_CardTypeID") && ((viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.CardTypeIcon) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.CardTypeIcon))
				{
					range.Value2 = null;
				}
			}
		}

		/// <summary>
		/// Turns a stored colour into the number Excel's Color expects. Two special values are
		/// replaced by the current Window and WindowText system colours packed as R + (G &lt;&lt;
		/// 8) + (B &lt;&lt; 16); any other value passes through unchanged. Example: a white window
		/// colour (255, 255, 255) gives 16777215.
		/// </summary>
		private double ExportConvertColor(object value)
		{
			uint retColor;
			// A null or unconvertible value becomes 0. In the default unchecked context a negative
			// Int32 keeps its bit pattern when cast, so values with the top bit set can match the
			// case labels.
			uint currColor = (uint)(ConvertHelper.ToInt32(value) ?? 0);
			switch (currColor)
			{
				case 0x80000005:
					System.Drawing.Color windowColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);
					retColor = (uint)(windowColor.R + (windowColor.G << 8) + (windowColor.B << 16));
					break;

				case 0x80000008:
					System.Drawing.Color windowTextColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowText);
					retColor = (uint)(windowTextColor.R + (windowTextColor.G << 8) + (windowTextColor.B << 16));
					break;

				default:
					retColor = (uint)currColor;
					break;
			}
			return retColor;
		}
		#endregion

		#region Обработка событий таблицы

		/// <summary>
		/// Raised on a double click on a data row with the click position and the row's native
		/// object.
		/// </summary>
		public event DoubleClickDelegate DoubleClick;

		/// <summary>
		/// Raised once the mouse moves past the system drag distance with the left button down on a
		/// data row.
		/// </summary>
		public event StartDragDelegate StartDrag;

		/// <summary>
		/// Raised with a row and its selection state on right-button release over a row, and with a
		/// null item when a context menu opens elsewhere.
		/// </summary>
		public event ShowContextMenuDelegate ShowContextMenu;

		/// <summary>
		/// Carries the first selected row, or null when nothing is selected.
		/// </summary>
		public event SelectedItemChangedDelegate SelectedItemChanged;

		/// <summary>
		/// Carries the WPF Key value cast to int.
		/// </summary>
		public event KeyDownPressedDelegate KeyDownPressed;

		/// <summary>
		/// Raised after auto-filter changes and after a sort change has re-read paged data.
		/// </summary>
		public event ItemCountChangedDelegate ItemCountChanged;
		#endregion

		#region Просмотр данных

		/// <summary>
		/// Saved layouts keyed by (folderId, viewId). An entry's ViewData, when set, owns an
		/// InfoRowCollection that must go through ReleaseViewData before the entry is dropped or
		/// the data is replaced.
		/// </summary>
		private Dictionary<ViewStateKey, ViewState> viewStates = new Dictionary<ViewStateKey, ViewState>();

		private NavFolderControlType folderType;
		private Guid folderId;
		private Guid viewId;
		private Guid cardTypeId;
		private string viewXml;
		private bool showDeleted;
		private bool showArchived;
		private bool showHidden;
		/// <summary>
		/// Set by Refresh so InsertViewItems releases cached data instead of reusing it;
		/// ResetViewParams clears it on the next activation.
		/// </summary>
		private bool forceRefresh;
		/// <summary>
		/// Set once ClearUserLayout has dropped a state in this activation; it stops the Shift-key
		/// check and a timestamp mismatch from clearing the layout a second time.
		/// </summary>
		private bool checkViewState;
		private enum ViewRefreshType
		{
			Unknown = 0,
			Init = 1,
			Auto = 2,
			Manual = 3
		}
		private ViewRefreshType refreshType;
		private string viewTheme;

		/// <summary>
		/// Request behind the current data, reused for sort re-reads and single-row updates;
		/// ClearAll sets it to null.
		/// </summary>
		private ViewReadRequest viewRequest;
		/// <summary>
		/// Derived from view settings flags in PreApplyViewSettings, before column setup reads
		/// them.
		/// </summary>
		private bool doNotFitColumns;
		private bool showCardTypeIcon;
		private bool showGroupedColumns;

		/// <summary>
		/// usePaging says whether paging applies to the loaded data; pagingEnabled is whether it is
		/// on now and can be toggled through IViewCardControl2. pageCurrent is zero-based and
		/// pageCount is the rounded-up row count divided by pageSize.
		/// </summary>
		private bool usePaging;
		private bool pagingEnabled;
		private int pageCount;
		private int pageCurrent;
		private int pageSize;

		/// <summary>
		/// Saved view for the current folder, taken from ViewSysCard; ClearAll disposes it.
		/// </summary>
		private SavedView viewCurrent;

		/// <summary>
		/// System dictionaries cached by the lazy properties below and disposed in OnCardClosed.
		/// </summary>
		private NavigatorCard navigatorCard;
		private FolderCard folderCard;
		private CalleFen.Platform.ObjectManager.SystemCards.ViewCard viewCard;
		private SearchCard searchCard;
		private UserProfileCard userProfile;

		private ScrollViewer scrollViewer;

		/// <summary>
		/// Last mouse position relative to the control, updated by every preview mouse handler; it
		/// is the origin for the drag threshold and the position reported in events.
		/// </summary>
		private Point startPoint;
		/// <summary>
		/// Row under the last left press, which becomes the payload of the next drag.
		/// </summary>
		private ViewInfoRow dragInfoRow;

		private bool isDragging;

		/// <summary>
		/// Last usable grid width; zero until the first width change, which only records it.
		/// </summary>
		private double totalWidth;

		/// <summary>
		/// Paging starts off with the default page size and a single page at index 0, the same
		/// state ClearAll returns to.
		/// </summary>
		public ViewCard()
		{
			usePaging = false;
			pagingEnabled = usePaging;
			pageSize = CalleFen.Platform.Cards.Constants.ViewCard.DefaultViewPageSize;
			pageCount = 1;
			pageCurrent = 0;
		}

		#region Инициализация и закрытие контрола

		/// <summary>
		/// The grid library's license key is assigned before InitializeComponent creates the grid.
		/// </summary>
		protected override void OnCardInitialized(EventArgs e)
		{
			base.OnCardInitialized(e);

			// Авторизация доступа для NativeGrid 
			Licenser.LicenseKey = "YOUR-XCEED-LICENSE-KEY";

			this.InitializeComponent();
			this.InitializeGrid();
		}

		/// <summary>
		/// Order matters: SaveViewState and ClearAll key by folderId and viewId, so the outgoing
		/// state must be saved and its data released before ActivateViewParams overwrites those
		/// fields.
		/// </summary>
		protected override void OnCardActivated(CardActivatedEventArgs e)
		{
			base.OnCardActivated(e);
			this.SaveViewState();
			this.ClearAll();
			this.ActivateViewParams(e.ActivateParams as ParameterCollection);
			this.LoadViewData();
		}

		/// <summary>
		/// Closing stores the current layout, which also writes the user layout into the view
		/// settings.
		/// </summary>
		protected override void OnCardClosing(CardClosingEventArgs e)
		{
			base.OnCardClosing(e);
			this.SaveViewState();
		}

		/// <summary>
		/// Disposes the cached dictionaries, detaches the handlers added in InitializeGrid, clears
		/// the grid and releases every cached InfoRowCollection.
		/// </summary>
		protected override void OnCardClosed(EventArgs e)
		{
			base.OnCardClosed(e);

			scrollViewer = null;

			// Освобождение кэшей
			if (navigatorCard != null)
			{
				((IDisposable)navigatorCard).Dispose();
				navigatorCard = null;
			}
			if (folderCard != null)
			{
				((IDisposable)folderCard).Dispose();
				folderCard = null;
			}
			if (viewCard != null)
			{
				((IDisposable)viewCard).Dispose();
				viewCard = null;
			}
			if (searchCard != null)
			{
				((IDisposable)searchCard).Dispose();
				searchCard = null;
			}
			if (userProfile != null)
			{
				((IDisposable)userProfile).Dispose();
				userProfile = null;
			}

			var dpd = DependencyPropertyDescriptor.FromProperty(DataGridControl.WidthProperty, typeof(DataGridControl));
			dpd.RemoveValueChanged(grid, OnGridWidthChanged);
			((INotifyCollectionChanged)grid.GroupLevelDescriptions).CollectionChanged -= OnGroupLevelDescriptionsChanged;

			this.ClearAll();
			this.ClearViewState();
		}

		/// <summary>
		/// Loaded from Session.CardManager on first use and cached; the cast yields null when the
		/// dictionary is of another type. The properties below follow the same pattern.
		/// </summary>
		private NavigatorCard NavigatorSysCard
		{
			get
			{
				if (navigatorCard == null)
				{
					navigatorCard = Session.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.ViewCard.NavigatorCardId) as NavigatorCard;
				}
				return navigatorCard;
			}
		}

		private FolderCard FolderSysCard
		{
			get
			{
				if (folderCard == null)
				{
					folderCard = Session.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.ViewCard.FolderCardId) as FolderCard;
				}
				return folderCard;
			}
		}

		private CalleFen.Platform.ObjectManager.SystemCards.ViewCard ViewSysCard
		{
			get
			{
				if (viewCard == null)
				{
					viewCard = Session.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.ViewCard.ViewCardId) as CalleFen.Platform.ObjectManager.SystemCards.ViewCard;
				}
				return viewCard;
			}
		}

		private SearchCard SearchSysCard
		{
			get
			{
				if (searchCard == null)
				{
					searchCard = Session.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.ViewCard.SearchCardId) as SearchCard;
				}
				return searchCard;
			}
		}

		private UserProfileCard UserProfile
		{
			get
			{
				if (userProfile == null)
				{
					userProfile = Session.CardManager.GetCard(Session.ProfileManager.GetProfileId("")) as UserProfileCard;
				}
				return userProfile;
			}
		}

		/// <summary>
		/// Looked up by template part name, so it stays null until the grid template is applied;
		/// the cached value is reset on close.
		/// </summary>
		private ScrollViewer ScrollViewer
		{
			get
			{
				if (scrollViewer == null)
				{
					scrollViewer = grid.Template.FindName("PART_ScrollViewer", grid) as ScrollViewer;
				}
				return scrollViewer;
			}
		}
		#endregion

		/// <summary>
		/// Columns are created by hand from the data fields; width changes rescale columns
		/// proportionally, and group-level changes hide or show grouped columns.
		/// </summary>
		private void InitializeGrid()
		{
			grid.AutoCreateColumns = false;

			var dpd = DependencyPropertyDescriptor.FromProperty(DataGridControl.WidthProperty, typeof(DataGridControl));
			dpd.AddValueChanged(grid, OnGridWidthChanged);
			((INotifyCollectionChanged)grid.GroupLevelDescriptions).CollectionChanged += OnGroupLevelDescriptionsChanged;
		}

		/// <summary>
		/// Unless grouped columns are to be shown, a column whose field is added to grouping is
		/// hidden and shown again when its grouping is removed.
		/// </summary>
		private void OnGroupLevelDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (!showGroupedColumns)
			{
				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:
						foreach (Column column in grid.Columns)
						{
							foreach (GroupLevelDescription groupLevelDescription in e.NewItems)
							{
								if (groupLevelDescription.FieldName == column.FieldName)
								{
									column.Visible = false;
								}
							}
						}
						break;
					case NotifyCollectionChangedAction.Remove:
						foreach (Column column in grid.Columns)
						{
							foreach (GroupLevelDescription groupLevelDescription in e.OldItems)
							{
								if (groupLevelDescription.FieldName == column.FieldName)
								{
									column.Visible = true;
								}
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// Copies grid sort descriptions into server sortings, numbering Order from startingIndex.
		/// The topic fields are skipped because they are bound to ViewInfoRow properties, not data
		/// fields. Example: Name descending added at index 1 gives a sorting with Ascending false
		/// and Order 1. Returns whether anything was added.
		/// </summary>
		private bool AddSortDescriptions(ViewReadRequest request, IList items, int startingIndex)
		{
			bool isAdded = false;
			foreach (SortDescription item in items)
			{
				switch (item.PropertyName)
				{
					case "_TopicChain":
					case "_TopicIndent":
						break;

					default:
						ViewDataSorting viewSorting = request.Sortings.AddNew(item.PropertyName);
						viewSorting.Ascending = (item.Direction == ListSortDirection.Ascending);
						viewSorting.Order = startingIndex++;
						isAdded = true;
						break;
				}
			}
			return isAdded;
		}

		private void RemoveSortDescriptions(ViewReadRequest request, IList items)
		{
			foreach (SortDescription item in items)
			{
				if (request.Sortings.Contains(item.PropertyName))
				{
					request.Sortings.Remove(item.PropertyName);
				}
			}
		}

		private void ResetSortDescriptions(ViewReadRequest request)
		{
			request.Sortings.Clear();
		}

		/// <summary>
		/// Runs only when paging is on with at least two pages, where one page holds only part of
		/// the rows and sorting must cover all of them. Only an addition triggers a re-read;
		/// removals and resets just edit the request for the next read.
		/// </summary>
		private void OnSortDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (!pagingEnabled || pageCount < 2)
			{
				return;
			}

			bool needToRefresh = false;
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					needToRefresh = AddSortDescriptions(viewRequest, e.NewItems, e.NewStartingIndex);
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveSortDescriptions(viewRequest, e.OldItems);
					break;
				case NotifyCollectionChangedAction.Reset:
					ResetSortDescriptions(viewRequest);
					break;
			}

			if (!needToRefresh)
			{
				return;
			}

			var collectionView = grid.ItemsSource as DataGridCollectionView;
			if (collectionView == null)
			{
				return;
			}

			var viewInfoRows = collectionView.SourceCollection as ViewInfoRowCollection;
			if (viewInfoRows == null)
			{
				return;
			}

			InfoRowCollection oldViewData = viewInfoRows.SourceCollection;
			// The old cursor and the Order of each selected row go with the request, and the new
			// data reports which page holds the selection.
			viewRequest.SelectionCursorId = oldViewData.CursorID;
			var selectionIds = new List<int>();
			foreach (ViewInfoRow row in grid.GlobalSelectedItems)
			{
				selectionIds.Add(row.Order);
			}
			viewRequest.SelectionItemIds = selectionIds.ToArray();

			InfoRowCollection newViewData = Session.CardManager.ReadViewData(viewRequest);
			// The source is swapped before the old data is released, so the grid never points at
			// disposed rows.
			viewInfoRows.SourceCollection = newViewData;
			ReleaseViewData(oldViewData);

			((IViewCardControl2)this).MoveToPage(newViewData.CurrentPage);

			// Selection is restored at ApplicationIdle, after the grid has rebuilt its items for
			// the new data.
			grid.Dispatcher.BeginInvoke(new Func<bool>(this.NotifySortDescriptionsChanged), DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Reselects rows whose Selected flag came back from the server, ignoring selection errors,
		/// then reports the new item count; the bool return fits the Func delegate used with
		/// BeginInvoke.
		/// </summary>
		private bool NotifySortDescriptionsChanged()
		{
			try
			{
				foreach (ViewInfoRow infoRow in grid.Items)
				{
					if (infoRow.Selected)
					{
						grid.SelectedItems.Add(infoRow);
					}
				}
			}
			catch (Exception)
			{
			}
			if (ItemCountChanged != null)
			{
				ItemCountChanged();
			}
			return true;
		}

		/// <summary>
		/// ToggleDetailExpansion flips each row that has preview text, so the outcome depends on
		/// each row's state when called.
		/// </summary>
		private bool ExpandDetails()
		{
			if (grid.Items != null && grid.Items.Count > 0)
			{
				foreach (var item in grid.Items)
				{
					ViewInfoRow row = item as ViewInfoRow;
					if ((row != null) && (!String.IsNullOrEmpty(row.Preview)))
					{
						grid.ToggleDetailExpansion(row);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// cardTypeId and viewTheme are not reset here, so they keep earlier values when a later
		/// activation omits those keys.
		/// </summary>
		private void ResetViewParams()
		{
			folderType = 0;
			folderId = Guid.Empty;
			viewId = Guid.Empty;
			viewXml = String.Empty;
			showDeleted = false;
			showArchived = false;
			showHidden = false;
			forceRefresh = false;
			checkViewState = false;
			refreshType = ViewRefreshType.Unknown;
			doNotFitColumns = false;
			showCardTypeIcon = false;
			showGroupedColumns = false;
		}

		/// <summary>
		/// Every key is optional; absent keys leave the defaults from ResetViewParams, and
		/// unconvertible values fall back to empty, false or 0.
		/// </summary>
		private void ActivateViewParams(ParameterCollection activateParams)
		{
			ResetViewParams();

			if (activateParams != null)
			{
				if (activateParams.Contains("CurrentFolderType"))
				{
					folderType = (NavFolderControlType)activateParams["CurrentFolderType"];
				}
				if (activateParams.Contains("CurrentFolderID"))
				{
					folderId = ConvertHelper.ToGuid(activateParams["CurrentFolderID"]) ?? Guid.Empty;
				}
				if (activateParams.Contains("CurrentViewID"))
				{
					viewId = ConvertHelper.ToGuid(activateParams["CurrentViewID"]) ?? Guid.Empty;
				}
				if (activateParams.Contains("CardTypeID"))
				{
					cardTypeId = ConvertHelper.ToGuid(activateParams["CardTypeID"]) ?? Guid.Empty;
				}
				if (activateParams.Contains("CurrentViewQueryText"))
				{
					viewXml = activateParams["CurrentViewQueryText"].ToString();
				}
				if (activateParams.Contains("ShowDeleted"))
				{
					showDeleted = ConvertHelper.ToBoolean(activateParams["ShowDeleted"]) ?? false;
				}
				if (activateParams.Contains("ShowArchived"))
				{
					showArchived = ConvertHelper.ToBoolean(activateParams["ShowArchived"]) ?? false;
				}
				if (activateParams.Contains("ShowHidden"))
				{
					showHidden = ConvertHelper.ToBoolean(activateParams["ShowHidden"]) ?? false;
				}
				if (activateParams.Contains("ForceRefresh"))
				{
					forceRefresh = ConvertHelper.ToBoolean(activateParams["ForceRefresh"]) ?? false;
				}
				if (activateParams.Contains("ViewRefreshType"))
				{
					refreshType = (ViewRefreshType)(ConvertHelper.ToInt32(activateParams["ViewRefreshType"]) ?? 0);
				}
				if (activateParams.Contains("ViewTheme"))
				{
					viewTheme = activateParams["ViewTheme"].ToString();
				}
			}
		}

		private void ApplyViewTheme()
		{
			string themeResource = viewTheme;
			switch (themeResource)
			{
				case "Office2007BlackTheme":
					break;

				case "AeroNormalColorTheme":
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Dispatches on folder type. View and cycling-view folders load only when the folder
		/// exists and is not erased; other types build their requests directly. When nothing ends
		/// up selected and rows exist, the first row becomes current.
		/// </summary>
		private void LoadViewData()
		{
			this.ApplyViewTheme();
			switch (folderType)
			{
				case NavFolderControlType.ViewFolder:
				case NavFolderControlType.CyclingView:
					if ((FolderSysCard != null) && (FolderSysCard.GetFolderState(folderId) != ObjectState.Erased))
					{
						Folder folder = FolderSysCard.GetFolder(folderId);
						if (folder != null)
						{
							this.LoadViewDataForFolder(folder);
						}
					}
					break;
				case NavFolderControlType.Cards:
					this.LoadViewDataForCards();
					break;
				case NavFolderControlType.CardLibFolder:
					this.LoadViewDataForCardLibrary(folderId);
					break;
				case NavFolderControlType.CardTypeFolder:
					this.LoadViewDataForCardType(cardTypeId);
					break;
				case NavFolderControlType.References:
					this.LoadViewDataForReferences();
					break;
				case NavFolderControlType.RecycleBin:
					this.LoadViewDataForRecycleBin();
					break;
				default:
					this.ShowNone();
					break;
			}
			if ((grid.SelectedItems.Count == 0) && (grid.Items.Count != 0))
			{
				grid.CurrentItem = grid.Items[0];
			}
		}

		private void LoadViewDataForCards()
		{
			this.ShowCardsView();
		}

		private void LoadViewDataForCardLibrary(Guid cardLibId)
		{
			this.ShowCardLibView(cardLibId);
		}

		private void LoadViewDataForCardType(Guid cardTypeId)
		{
			this.ShowCardTypeView(cardTypeId);
		}

		private void LoadViewDataForReferences()
		{
			this.ShowReferencesView();
		}

		private void LoadViewDataForRecycleBin()
		{
			this.ShowRecycleBinView();
		}

		/// <summary>
		/// Picks the saved view, the paging settings and the request by folder type; a cycling-view
		/// copy takes paging from its parent folder. These paging values only shape the request,
		/// because InsertViewItems resets them and InsertItems recomputes them.
		/// </summary>
		private void LoadViewDataForFolder(Folder folder)
		{
			if (!viewId.Equals(Guid.Empty) && ViewSysCard.ViewExists(viewId))
			{
				viewCurrent = ViewSysCard.GetView(viewId);
			}

			usePaging = folder.ViewCyclingEnabled;
			pageSize = folder.ViewCycleCount;
			pagingEnabled = usePaging;

			ViewReadRequest request = null;
			switch (folder.Type)
			{
				case FolderTypes.ViewFolder:
					request = Session.CardManager.GetViewRequestFromFolder(folderId);
					break;
				case FolderTypes.SearchFolder:
					request = Session.CardManager.GetViewRequestFromSearchFolder(folderId);
					break;
				case FolderTypes.CyclingViewCopy:
					usePaging = folder.ParentFolder.ViewCyclingEnabled;
					pageSize = folder.ParentFolder.ViewCycleCount;
					pagingEnabled = usePaging;
					request = Session.CardManager.GetViewRequestFromSearchResults(folderId);
					break;
			}

			// Folder types with no request builder reach ShowNone, leaving the grid empty.
			if (request != null)
			{
				if (usePaging)
				{
					request.PageSize = pageSize;
				}
				this.ShowFolderView(request);
			}
			else
			{
				ShowNone();
			}
		}

		private void ShowNone()
		{
		}

		/// <summary>
		/// A non-empty query text from activation replaces the folder's own request.
		/// </summary>
		private void ShowFolderView(ViewReadRequest request)
		{
			this.InsertViewItems(String.IsNullOrEmpty(viewXml) ? request : Session.CardManager.GetViewRequestFromSearch(viewXml));
		}

		private void ShowCardTypeView(Guid cardTypeId)
		{
			this.InsertCardTypeViewItems(cardTypeId);
		}

		private void ShowReferencesView()
		{
			this.InsertReferencesViewItems();
		}

		private void ShowRecycleBinView()
		{
			this.InsertRecycleBinViewItems();
		}

		private void ShowCardsView()
		{
			this.InsertCardsViewItems();
		}

		private void ShowCardLibView(Guid cardLibId)
		{
			this.InsertCardLibViewItems(cardLibId);
		}

		/// <summary>
		/// Unbinds and empties the grid. Sort and filter handlers are detached before their
		/// collections are cleared so clearing cannot start a re-read. The source data is released
		/// unless the saved state for the current key holds it as ViewData, because that entry owns
		/// it. Paging returns to the constructor defaults.
		/// </summary>
		private void ClearAll()
		{
			var tableView = grid.View as TableView;
			if (tableView != null)
			{
				tableView.Headers.Clear();
				tableView.Footers.Clear();
			}
			this.ShowGroupByBox(false);
			this.ShowRowSelectorPane(false);

			if (viewCurrent != null)
			{
				((IDisposable)viewCurrent).Dispose();
				viewCurrent = null;
			}

			var collectionView = grid.ItemsSource as DataGridCollectionView;
			if (collectionView != null)
			{
				((INotifyCollectionChanged)collectionView.SortDescriptions).CollectionChanged -= this.OnSortDescriptionsChanged;
				collectionView.SortDescriptions.Clear();
				collectionView.GroupDescriptions.Clear();
				collectionView.DetailDescriptions.Clear();

				foreach (INotifyCollectionChanged autoFilterValues in collectionView.AutoFilterValues.Values)
				{
					autoFilterValues.CollectionChanged -= this.OnAutoFilterChanged;
				}

				var viewInfoRows = collectionView.SourceCollection as ViewInfoRowCollection;
				if (viewInfoRows != null)
				{
					ViewState viewState;
					if (!viewStates.TryGetValue(new ViewStateKey(folderId, viewId), out viewState) || viewState.ViewData == null)
					{
						ReleaseViewData(viewInfoRows.SourceCollection);
					}
				}
			}

			if (dragInfoRow != null)
			{
				dragInfoRow = null;
			}
			viewRequest = null;

			grid.CurrentItem = null;
			grid.SelectedItem = null;	
			grid.SelectedItems.Clear();
			grid.Columns.Clear();
			grid.DetailConfigurations.Clear();
			grid.ItemsSource = null;

			usePaging = false;
			pagingEnabled = usePaging;
			pageSize = CalleFen.Platform.Cards.Constants.ViewCard.DefaultViewPageSize;
			pageCount = 1;
			pageCurrent = 0;
		}

		private void InsertCardTypeViewItems(Guid cardTypeId)
		{
			this.InsertViewItems(Session.CardManager.GetViewRequestFromCardType(cardTypeId));
		}

		private void InsertReferencesViewItems()
		{
			this.InsertViewItems(Session.CardManager.GetViewRequestFromReferences());
		}

		private void InsertRecycleBinViewItems()
		{
			this.InsertViewItems(Session.CardManager.GetViewRequestFromRecycleBin());
		}

		private void InsertCardsViewItems()
		{
			this.InsertViewItems(Session.CardManager.GetViewRequestFromCards());
		}

		private void InsertCardLibViewItems(Guid cardLibId)
		{
			this.InsertViewItems(Session.CardManager.GetViewRequestFromCardLib(cardLibId));
		}

		/// <summary>
		/// Fills the read flags on the request: stepping cursor, first page, default page size when
		/// none is set, and the show flags. Folder and link levels come from view settings only
		/// when their flags are set. With paging on and a saved state, the saved sortings go into
		/// the request in order. Example: saved Date descending then Name ascending become Order 0
		/// and 1.
		/// </summary>
		private void PrepareViewReadRequest(ViewReadRequest request)
		{
			// Установка флагов чтения данных
			request.CursorType = ObjectManager.CursorType.Step;
			request.CurrentPage = 0;
			if (request.PageSize <= 0)
			{
				request.PageSize = CalleFen.Platform.Cards.Constants.ViewCard.DefaultViewPageSize;
			}
			request.ShowDeleted = showDeleted;
			request.ShowArchived = showArchived;
			request.ShowHidden = showHidden;

			ViewState viewState = null;
			viewStates.TryGetValue(new ViewStateKey(folderId, viewId), out viewState);

			// Установка типа вида, сортировки и уровней навигации
			if (viewCurrent != null)
			{
				request.ViewId = viewCurrent.Id;

				if (NavigatorSysCard.ViewSettings.Contains(viewCurrent.Id))
				{
					ViewSettings viewSettings = NavigatorSysCard.ViewSettings[viewCurrent.Id];
					if ((viewSettings != null))
					{
						if ((viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.FolderLevel) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.FolderLevel)
						{
							request.FolderLevel = viewSettings.FolderLevel;
						}
						if ((viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.LinkLevel) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.LinkLevel)
						{
							request.LinkLevel = viewSettings.LinkLevel;
						}

						if (pagingEnabled && viewState != null)
						{
							int sortOrder = 0;
							foreach (SortingState sorting in viewState.Sortings)
							{
								if (!request.Sortings.Contains(sorting.PropertyName))
								{
									switch (sorting.PropertyName)
									{
										case "_TopicChain":
										case "_TopicIndent":
											break;

										default:
											ViewDataSorting viewSorting = request.Sortings.AddNew(sorting.PropertyName);
											viewSorting.Ascending = (sorting.Direction == ListSortDirection.Ascending);
											viewSorting.Order = sortOrder++;
											break;
									}
								}
							}
						}
					}
				}
			}
			else
			{
				request.ViewId = Guid.Empty;

				if (pagingEnabled && viewState != null)
				{
					int sortOrder = 0;
					foreach (SortingState sorting in viewState.Sortings)
					{
						ViewDataSorting viewSorting = request.Sortings.AddNew(sorting.PropertyName);
						viewSorting.Ascending = (sorting.Direction == ListSortDirection.Ascending);
						viewSorting.Order = sortOrder++;
					}
				}
			}
		}

		/// <summary>
		/// Reuses data kept in the saved state unless forceRefresh is set, in which case that data
		/// is released and read again. ViewData is cleared from the state either way, so ownership
		/// passes to the grid and ClearAll later releases it. Paging is reset here and recomputed
		/// by InsertItems.
		/// </summary>
		private void InsertViewItems(ViewReadRequest request)
		{
			viewRequest = request;
			this.PrepareViewReadRequest(viewRequest);

			InfoRowCollection viewData = null;
			ViewState viewState;
			if (viewStates.TryGetValue(new ViewStateKey(folderId, viewId), out viewState))
			{
				if (forceRefresh)
				{
					ReleaseViewData(viewState.ViewData);
				}
				else
				{
					viewData = viewState.ViewData;
				}
				viewState.ViewData = null;
			}
			if (viewData == null)
			{
				viewData = Session.CardManager.ReadViewData(viewRequest);
			}

			usePaging = false;
			pagingEnabled = usePaging;
			pageSize = CalleFen.Platform.Cards.Constants.ViewCard.DefaultViewPageSize;
			pageCount = 1;
			// The page index comes from the data, which knows the page the server placed the
			// selection on.
			if (viewData != null)
			{
				pageCurrent = viewData.CurrentPage;
			}

			// With view settings the exported view model supplies column data types; otherwise
			// every non-system field is typed as a string.
			if ((viewCurrent != null) && NavigatorSysCard.ViewSettings.Contains(viewCurrent.Id))
			{
				ViewSettings viewSettings = NavigatorSysCard.ViewSettings[viewCurrent.Id];
				SavedView savedView = viewCurrent;
				View xmlView = savedView.Export();
				this.InsertItems(viewData, xmlView, viewSettings);
			}
			else
			{
				this.InsertItems(viewData);
			}
		}

		private void ReleaseViewData(InfoRowCollection viewData)
		{
			if (viewData != null)
			{
				((IDisposable)viewData).Dispose();
			}
		}

		/// <summary>
		/// The value path "[field]" reads the value through the row's indexer, and the property is
		/// read-only.
		/// </summary>
		private DataGridItemProperty CreateDataGridItemProperty(string field, Type dataType)
		{
			return new DataGridItemProperty(field, "[" + field + "]", dataType, true);
		}

		/// <summary>
		/// System fields get fixed types and converters; _TopicChain and _TopicIndent bind to
		/// ViewInfoRow properties. Other fields are strings unless the view declares a type, for
		/// example Money maps to Decimal with DecimalConverter. View columns get comparers built
		/// from their settings, and card type and library sort by name through CardManager.
		/// </summary>
		private DataGridItemProperty GetDataGridItemProperty(string field, CalleFen.Platform.ObjectManager.ViewModel.View view, ViewSettings viewSettings)
		{
			DataGridItemProperty itemProperty = null;
			switch (field)
			{
				case "_InstanceID":
				case "_ShortcutID":
				case "_CardTypeID":
				case "_CardLibID":
				case "_TopicID":
				case "_TopicParentID":
				case "_SDID":
					itemProperty = this.CreateDataGridItemProperty(field, typeof(Guid));
					itemProperty.Converter = new GuidConverter();
					break;
				case "_CreationDateTime":
				case "_ChangeDateTime":
					itemProperty = this.CreateDataGridItemProperty(field, typeof(DateTime));
					itemProperty.Converter = new DateTimeConverter();
					itemProperty.DistinctValuesSortComparer = new DateTimeFilterComparer();
					itemProperty.DistinctValuesEqualityComparer = new DateTimeFilterComparer();
					break;
				case "_ArchiveState":
				case "_WasRead":
				case "_ForeColor":
				case "_BackColor":
				case "_TopicIndex":
				case "_TopicOrder":
				case "_Order":
					itemProperty = this.CreateDataGridItemProperty(field, typeof(Int32));
					itemProperty.Converter = new IntegerConverter();
					break;
				case "_TemplateCard":
				case "_HardLink":
				case "_DeletedCard":
				case "_DeletedShortcut":
				case "_Selected":
					itemProperty = this.CreateDataGridItemProperty(field, typeof(Boolean));
					itemProperty.Converter = new BooleanConverter();
					break;
				case "_Description":
				case "_Topic":
					itemProperty = this.CreateDataGridItemProperty(field, typeof(String));
					itemProperty.Converter = new StringConverter();
					break;
				case "_TopicChain":
					itemProperty = new DataGridItemProperty(field, "TopicChain", typeof(String), true);
					itemProperty.Converter = new StringConverter();
					break;
				case "_TopicIndent":
					itemProperty = new DataGridItemProperty(field, "TopicIndent", typeof(Int32), true);
					itemProperty.Converter = new IntegerConverter();
					break;
				default:
					itemProperty = this.CreateDataGridItemProperty(field, typeof(String));
					itemProperty.Converter = new StringConverter();

					if ((view != null) && view.Columns.Contains(field))
					{
						var column = view.Columns[field];
						if (column != null)
						{
							switch (column.DataType)
							{
								case CalleFen.Platform.ObjectManager.ViewModel.DataType.Bool:
									itemProperty = this.CreateDataGridItemProperty(field, typeof(Boolean));
									itemProperty.Converter = new BooleanConverter();
									break;
								case CalleFen.Platform.ObjectManager.ViewModel.DataType.Int:
									itemProperty = this.CreateDataGridItemProperty(field, typeof(Int32));
									itemProperty.Converter = new IntegerConverter();
									break;
								case CalleFen.Platform.ObjectManager.ViewModel.DataType.Money:
									itemProperty = this.CreateDataGridItemProperty(field, typeof(Decimal));
									itemProperty.Converter = new DecimalConverter();
									break;
								case CalleFen.Platform.ObjectManager.ViewModel.DataType.Double:
									itemProperty = this.CreateDataGridItemProperty(field, typeof(Double));
									itemProperty.Converter = new DoubleConverter();
									break;
								case CalleFen.Platform.ObjectManager.ViewModel.DataType.Uniqueidentifier:
									itemProperty = this.CreateDataGridItemProperty(field, typeof(Guid));
									itemProperty.Converter = new GuidConverter();
									break;
								case CalleFen.Platform.ObjectManager.ViewModel.DataType.Date:
									itemProperty = this.CreateDataGridItemProperty(field, typeof(DateTime));
									itemProperty.Converter = new DateTimeConverter();
									break;
								default:
									break;
							}
							// Settings may be null when the view settings lack the column; the
							// comparers receive that null as is.
							itemProperty.SortComparer = new ViewColumnComparer(this.GetViewColumnSettings(field, viewSettings));
							itemProperty.DistinctValuesSortComparer = new ViewColumnFilterComparer(this.GetViewColumnSettings(field, viewSettings));
							itemProperty.DistinctValuesEqualityComparer = new ViewColumnFilterComparer(this.GetViewColumnSettings(field, viewSettings));
						}
					}
					break;
			}

			switch (field)
			{
				case "_CardTypeID":
					itemProperty.SortComparer = new CardTypeNameComparer(Session.CardManager);
					break;
				case "_CardLibID":
					itemProperty.SortComparer = new CardLibNameComparer(Session.CardManager);
					break;
				default:
					break;
			}

			return itemProperty;
		}

		private void InsertItems(InfoRowCollection infoRows)
		{
			this.InsertItems(infoRows, null, null);
		}

		/// <summary>
		/// Builds the collection view, one column and item property per field, then applies layout.
		/// Paging follows the folder, or its parent for a cycling-view copy; an oversized non-paged
		/// view asks the user, and Yes turns paging on with the default size. Example: 250 rows,
		/// page size 100 gives (250 + 99) / 100 = 3 pages. A null infoRows throws
		/// ArgumentNullException.
		/// </summary>
		private void InsertItems(InfoRowCollection infoRows, View view, ViewSettings viewSettings)
		{
			if (infoRows == null)
			{
				throw new ArgumentNullException("infoRows");
			}

			bool folderViewCyclingEnabled = false;
			int folderViewCycleCount = 0;
			bool folderPreview = false;
			if (FolderSysCard.GetFolderState(folderId) != ObjectState.Erased)
			{
				Folder folder = FolderSysCard.GetFolder(folderId);
				if (folder != null)
				{
					folderViewCyclingEnabled = folder.ViewCyclingEnabled;
					folderViewCycleCount = folder.ViewCycleCount;
					if ((folder.Type == FolderTypes.CyclingViewCopy) && (folder.ParentFolder != null))
					{
						folderViewCyclingEnabled = folder.ParentFolder.ViewCyclingEnabled;
						folderViewCycleCount = folder.ParentFolder.ViewCycleCount;
					}
					if (!folderViewCyclingEnabled && (infoRows.Count > CalleFen.Platform.Cards.Constants.ViewCard.MaxNonPagedViewSize))
					{
						MessageResult res = CardHost.ShowMessage(
								"CalleFen Navigator",
								CalleFen.Platform.Cards.Resources.MaxNonPagedViewSizeExceed,
								string.Empty,
								MessageType.Warning,
								MessageButtons.YesNo,
								IntPtr.Zero);
						if (res == MessageResult.Yes)
						{
							folderViewCyclingEnabled = true;
							folderViewCycleCount = CalleFen.Platform.Cards.Constants.ViewCard.DefaultViewPageSize;
						}
					}
					usePaging = folderViewCyclingEnabled;
					pagingEnabled = usePaging;
					if (usePaging)
					{
						pageSize = folderViewCycleCount;
						// A folder page size of 0 would divide by zero in the page count, so the
						// default size is used.
						if (pageSize == 0)
						{
							pageSize = CalleFen.Platform.Cards.Constants.ViewCard.DefaultViewPageSize;
						}
						pageCount = (infoRows.Count + pageSize - 1) / pageSize;
					}
					// The folder's HideCardsPreview flag is passed to ViewInfoRowCollection.
					folderPreview = (folder.Flags & CalleFen.Platform.ObjectManager.SystemCards.FolderFlags.HideCardsPreview) == CalleFen.Platform.ObjectManager.SystemCards.FolderFlags.HideCardsPreview;
				}
			}
			// Saved page index and paging switch override the computed ones, and the index is
			// clamped to the last page; for 3 pages a saved index of 5 becomes 2.
			if (usePaging)
			{
				LoadPagingSettings();
				if (pageCount > 0)
				{
					pageCurrent = Math.Min(pageCurrent, pageCount - 1);
				}
				else
				{
					pageCurrent = 0;
				}
			}

			var collectionView = new DataGridCollectionView(new ViewInfoRowCollection(infoRows, Session, pagingEnabled, pageSize, pageCurrent, folderPreview, viewSettings), typeof(ViewInfoRow), false, false);
			collectionView.AutoFilterMode = AutoFilterMode.And;
			collectionView.DistinctValuesConstraint = DistinctValuesConstraint.Filtered;

			foreach (string field in infoRows.Fields)
			{
				var column = new Column();
				column.FieldName = field;
				column.Title = field;
				grid.Columns.Add(column);
				collectionView.ItemProperties.Add(GetDataGridItemProperty(field, view, viewSettings));
			}
			// Topic data gets two extra computed columns so SetupViewSorting can sort rows in
			// thread order.
			if (infoRows.Fields.Contains("_Topic"))
			{
				var column1 = new Column();
				column1.FieldName = "_TopicChain";
				column1.Title = "_TopicChain";
				grid.Columns.Add(column1);
				collectionView.ItemProperties.Add(GetDataGridItemProperty("_TopicChain", view, viewSettings));

				var column2 = new Column();
				column2.FieldName = "_TopicIndent";
				column2.Title = "_TopicIndent";
				grid.Columns.Add(column2);
				collectionView.ItemProperties.Add(GetDataGridItemProperty("_TopicIndent", view, viewSettings));
			}

			foreach (INotifyCollectionChanged autoFilterValues in collectionView.AutoFilterValues.Values)
			{
				autoFilterValues.CollectionChanged += this.OnAutoFilterChanged;
			}

			grid.ItemsSource = collectionView;

			// PreApplyViewSettings must run first because LoadViewState and SetupView read the
			// flags it sets. Saved state wins over fresh setup, ApplyViewSettings always runs, and
			// the sort handler is attached last so the initial sort setup does not trigger a
			// re-read.
			this.PreApplyViewSettings(collectionView, viewSettings);
			if (!this.LoadViewState(collectionView, viewSettings))
			{
				this.SetupView(collectionView, viewSettings);
			}
			this.ApplyViewSettings(collectionView, viewSettings);

			((INotifyCollectionChanged)collectionView.SortDescriptions).CollectionChanged += this.OnSortDescriptionsChanged;
		}

		/// <summary>
		/// A filter change alters the visible row count and rebuilds rows, so listeners are told
		/// and preview details are toggled again.
		/// </summary>
		private void OnAutoFilterChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (ItemCountChanged != null)
			{
				ItemCountChanged();
			}
			this.ExpandDetails();
		}
		#endregion

		#region Работа с состоянием

		/// <summary>
		/// Releases every cached InfoRowCollection before dropping all entries.
		/// </summary>
		private void ClearViewState()
		{
			foreach (var viewState in viewStates.Values)
			{
				ReleaseViewData(viewState.ViewData);
				viewState.ViewData = null;
			}
			viewStates.Clear();
		}

		/// <summary>
		/// Nothing is saved without a folder, for an erased folder, or when no column is visible.
		/// The stored width subtracts the scrollbar and one pixel, the same formula LoadViewState
		/// uses, so the saved and current widths compare directly. Data is kept only for view
		/// folders with the PreserveView flag, which stops ClearAll from releasing it.
		/// </summary>
		private void SaveViewState()
		{
			if ((folderId == Guid.Empty) || (FolderSysCard.GetFolderState(folderId) == ObjectState.Erased) || (grid.VisibleColumns.Count == 0))
			{
				return;
			}

			ViewState viewState = new ViewState();
			viewState.PageCurrent = ((IViewCardControl2)this).PageCurrent;
			viewState.PagingEnabled = ((IViewCardControl2)this).PagingEnabled;

			viewState.GroupByBoxVisible = ((IViewCardControl)this).GroupByBoxVisible;
			viewState.RowSelectorPaneVisible = ((IViewCardControl)this).ShowRowSelectorPane;

			foreach (Column column in grid.Columns)
			{
				viewState.SaveColumnState(column);
			}

			var collectionView = grid.ItemsSource as DataGridCollectionView;
			if (collectionView != null)
			{
				viewState.SaveGroupingState(collectionView);
				viewState.SaveSortingState(collectionView);
				viewState.SaveFiltering(collectionView);
			}

			viewState.Width = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			var scrollViewer = this.ScrollViewer;
			if (scrollViewer != null)
			{
				viewState.HorizontalOffset = scrollViewer.HorizontalOffset;
				viewState.VerticalOffset = scrollViewer.VerticalOffset;
			}

			viewState.SaveGroupExpanding(grid);
			viewState.SaveSelection(grid);

			if (folderType == NavFolderControlType.ViewFolder)
			{
				Folder folder = FolderSysCard.GetFolder(folderId);
				if ((folder != null) && ((folder.Flags & CalleFen.Platform.ObjectManager.SystemCards.FolderFlags.PreserveView) == CalleFen.Platform.ObjectManager.SystemCards.FolderFlags.PreserveView))
				{
					var infoRows = collectionView.SourceCollection as ViewInfoRowCollection;
					if (infoRows != null)
					{
						viewState.ViewData = infoRows.SourceCollection;
					}
				}
			}

			// The entry for the current (folderId, viewId) is overwritten.
			viewStates[new ViewStateKey(folderId, viewId)] = viewState;

			SaveUserLayout(viewState);
		}

		/// <summary>
		/// Returns false, so the caller falls back to SetupView, when no state exists, when the
		/// view settings changed after the layout was stored, or when Shift is held on the first
		/// check of an activation, which also discards the stored user layout. Any exception also
		/// returns false.
		/// </summary>
		private bool LoadViewState(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			bool result = false;
			try
			{
				ViewState viewState;
				if (!viewStates.TryGetValue(new ViewStateKey(folderId, viewId), out viewState))
				{
					return result;
				}

				if ((viewSettings != null) && (viewSettings.Timestamp != viewSettings.UserLayoutTimestamp))
				{
					return result;
				}

				if ((viewSettings != null) && !checkViewState && (GetKeyState((int)NativeConstants.VK_SHIFT) < 0))
				{
					this.ClearUserLayout(viewSettings);
					return result;
				}

				this.ShowGroupByBox(viewState.GroupByBoxVisible);
				this.ShowRowSelectorPane(viewState.RowSelectorPaneVisible);
				// Columns are hidden first and shown again by LoadColumnState; when two columns
				// claim the same position, the first keeps it.
				var visiblePositions = new SortedList<int, Column>();
				foreach (Column column in grid.Columns)
				{
					column.Visible = false;
					int visiblePosition = viewState.LoadColumnState(column);
					if (!visiblePositions.ContainsKey(visiblePosition))
					{
						visiblePositions.Add(visiblePosition, column);
					}
					column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName, viewSettings);
					column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, this.GetViewColumnSettings(column.FieldName, viewSettings), folderType == NavFolderControlType.CardTypeFolder);
				}
				// Widths are scaled from the saved usable width before positions are assigned.
				// Example: saved 800, now 1000: every visible column is multiplied by 1.25.
				double width = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
				if ((width != 0) && (viewState.Width != 0))
				{
					AdjustColumnWidths(width, viewState.Width);
				}
				foreach (KeyValuePair<int, Column> visiblePosition in visiblePositions)
				{
					visiblePosition.Value.VisiblePosition = visiblePosition.Key;
				}

				viewState.LoadGroupingState(collectionView, viewSettings, this);
				viewState.LoadSortingState(collectionView, viewSettings);
				viewState.LoadFiltering(collectionView);

				viewState.LoadGroupExpanding(grid);
				viewState.LoadSelection(grid);

				// Layout is forced before scrolling so the saved offsets apply to the laid-out
				// content.
				this.UpdateLayout();
				var scrollViewer = this.ScrollViewer;
				if (scrollViewer != null)
				{
					scrollViewer.CanContentScroll = true;
					scrollViewer.ScrollToHorizontalOffset(viewState.HorizontalOffset);
					scrollViewer.ScrollToVerticalOffset(viewState.VerticalOffset);
				}
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Restores the saved page index and paging switch for the current key; without a saved
		/// state the computed values stay.
		/// </summary>
		private void LoadPagingSettings()
		{
			ViewState viewState;
			if (!viewStates.TryGetValue(new ViewStateKey(folderId, viewId), out viewState))
			{
				return;
			}
			pageCurrent = viewState.PageCurrent;
			pagingEnabled = viewState.PagingEnabled;
		}

		private void PreApplyViewSettings(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			if (viewSettings != null)
			{
				doNotFitColumns = (viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.ColumnPercentWidth) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.ColumnPercentWidth;
				showCardTypeIcon = (viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.CardTypeIcon) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.CardTypeIcon;
				showGroupedColumns = (viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.ShowGroupedColumns) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.ShowGroupedColumns;
			}
			else
			{
				doNotFitColumns = false;
				showCardTypeIcon = false;
				showGroupedColumns = false;
			}
		}

		/// <summary>
		/// Root and Both draw lines in both directions. A table aggregation adds a stat function
		/// and a header template, and a preview column becomes a detail configuration with one
		/// star-width wrapping column. Without settings only horizontal lines are drawn.
		/// </summary>
		private void ApplyViewSettings(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			var tableView = grid.View as TableView;
			if (tableView == null)
			{
				return;
			}

			if (viewSettings != null)
			{
				GridLineModes gridLineMode = viewSettings.GridLineMode;
				tableView.HorizontalGridLineThickness = ((gridLineMode == GridLineModes.Horizontal || gridLineMode == GridLineModes.Both || gridLineMode == GridLineModes.Root) ? 1 : 0);
				tableView.VerticalGridLineThickness = ((gridLineMode == GridLineModes.Vertical || gridLineMode == GridLineModes.Both || gridLineMode == GridLineModes.Root) ? 1 : 0);

				if (viewSettings.Aggregation != 0)
				{
					SetupAggregation(collectionView, viewSettings.Aggregation, viewSettings.AggregationColumn, true);
					if (collectionView != null)
					{
						var infoRows = collectionView.SourceCollection as ViewInfoRowCollection;
						if (infoRows != null)
						{
							infoRows.TableAggregationText = viewSettings.AggregationText;
						}
					}
					tableView.Headers.Add(this.FindResource("tableViewHeaderAggregation") as System.Windows.DataTemplate);
				}

				if (!String.IsNullOrEmpty(viewSettings.PreviewColumn))
				{
					PreviewDetailDescription previewDetails = new PreviewDetailDescription(viewSettings.PreviewColumn);
					collectionView.DetailDescriptions.Add(previewDetails);

					DetailConfiguration dgd = new DetailConfiguration();
					dgd.RelationName = viewSettings.PreviewColumn;
					dgd.UseDefaultHeadersFooters = false;
					dgd.ItemContainerStyle = this.FindResource("previewTableViewDataRowStyle") as Style;

					Column column = new Column();
					column.FieldName = "Preview";
					column.Width = new ColumnWidth(1, ColumnWidthUnitType.Star);
					column.TextWrapping = TextWrapping.Wrap;

					dgd.Columns.Add(column);
					grid.DetailConfigurations.Add(dgd);

					ExpandDetails();
				}
			}
			else
			{
				tableView.HorizontalGridLineThickness = 1;
				tableView.VerticalGridLineThickness = 0;
			}
		}

		/// <summary>
		/// View, card-type and cycling-view folders use the view's settings when present, otherwise
		/// the digest layout; the other folder types have fixed layouts, and unknown types are left
		/// untouched.
		/// </summary>
		private void SetupView(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			switch (folderType)
			{
				case NavFolderControlType.ViewFolder:
				case NavFolderControlType.CardTypeFolder:
				case NavFolderControlType.CyclingView:
					if (viewSettings != null)
					{
						this.SetupViewFolderView(collectionView, viewSettings);
					}
					else
					{
						this.SetupViewFolderDigest(collectionView);
					}
					break;
				case NavFolderControlType.Cards:
					this.SetupViewCards(collectionView);
					break;
				case NavFolderControlType.CardLibFolder:
					this.SetupViewCardLib(collectionView);
					break;
				case NavFolderControlType.References:
					this.SetupViewReferences(collectionView);
					break;
				case NavFolderControlType.RecycleBin:
					this.SetupViewRecycleBin(collectionView);
					break;
			}
		}

		/// <summary>
		/// A stored layout applies only while the view settings timestamp equals the one recorded
		/// with the layout. When they differ, the new timestamp is recorded and the stale layout is
		/// cleared unless already cleared in this activation. The XML is read with DTD processing
		/// prohibited and no resolver; any failure returns false.
		/// </summary>
		private bool LoadUserLayout(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			bool res = false;
			if (viewSettings.Timestamp == viewSettings.UserLayoutTimestamp)
			{
				object userLayoutData = viewSettings.UserLayout;
				if (userLayoutData != null)
				{
					try
					{
						using (MemoryStream stream = new MemoryStream((byte[])userLayoutData))
						{
							System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(LayoutState));
							LayoutState layoutState = (LayoutState)xmlSerializer.Deserialize(System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }));
							ViewState viewState = ViewState.FromLayoutState(layoutState);
							if (viewState != null)
							{
								// The deserialized state becomes the saved state for the current
								// key, so LoadViewState applies it through the same path as an
								// in-memory state.
								viewStates[new ViewStateKey(folderId, viewId)] = viewState;
								this.LoadViewState(collectionView, viewSettings);
								res = true;
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
			else
			{
				viewSettings.UserLayoutTimestamp = viewSettings.Timestamp;
				if (!checkViewState)
				{
					this.ClearUserLayout(viewSettings);
				}
			}
			return res;
		}

		/// <summary>
		/// Stores the layout as XML bytes on the current view's settings; serialization errors are
		/// swallowed and the previous bytes stay.
		/// </summary>
		private void SaveUserLayout(ViewState state)
		{
			if ((viewCurrent != null) && (NavigatorSysCard.ViewSettings.Contains(viewCurrent.Id)))
			{
				var viewSettings = NavigatorSysCard.ViewSettings[viewCurrent.Id];

				try
				{
					using (MemoryStream stream = new MemoryStream())
					{
						TextWriter writer = new StreamWriter(stream);
						System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(LayoutState));
						x.Serialize(writer, state.ToLayoutState());
						viewSettings.UserLayout = stream.ToArray();
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// checkViewState is set only when a saved state existed and was dropped, with its cached
		/// data released first.
		/// </summary>
		private void ClearUserLayout(ViewSettings viewSettings)
		{
			viewSettings.UserLayout = null;
			ViewState viewState;
			viewStates.TryGetValue(new ViewStateKey(folderId, viewId), out viewState);
			if (viewState != null)
			{
				ReleaseViewData(viewState.ViewData);
				viewState.ViewData = null;

				viewStates.Remove(new ViewStateKey(folderId, viewId));
				checkViewState = true;
			}
		}

		/// <summary>
		/// Applies the stored user layout if possible; otherwise each column takes caption,
		/// visibility, position and width from the view's column settings. Columns missing from the
		/// settings are hidden, except the card-type icon column, which is fixed at 22 wide in
		/// position 0. Then grouping, sorting, group box and row selector are set.
		/// </summary>
		private void SetupViewFolderView(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			if (this.LoadUserLayout(collectionView, viewSettings))
			{
				return;
			}

			double viewWidth = grid.Width;
			double scrollWidth = SystemParameters.VerticalScrollBarWidth;
			var columnsByPosition = new SortedList<int, Column>();

			foreach (Column column in grid.Columns)
			{
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName, viewSettings);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, this.GetViewColumnSettings(column.FieldName, viewSettings), folderType == NavFolderControlType.CardTypeFolder);
			}
			foreach (Column column in grid.Columns)
			{
				ViewColumnSettings viewColumnSettings = null;
				if (viewSettings.Columns.Contains(column.FieldName))
				{
					viewColumnSettings = viewSettings.Columns[column.FieldName];
					if (viewColumnSettings != null)
					{
						column.Title = viewColumnSettings.Caption;
						column.Visible = !viewColumnSettings.Hidden;
						if (!String.IsNullOrEmpty(viewSettings.PreviewColumn) && viewColumnSettings.Caption == viewSettings.PreviewColumn)
						{
							column.Visible = false;
						}
						if (column.Visible)
						{
							// Position 0 is reserved for the icon column, so orders shift by one
							// when it is shown. Keys must be distinct, because SortedList.Add
							// throws on a repeated position.
							columnsByPosition.Add(viewColumnSettings.Order + ((showCardTypeIcon) ? 1 : 0), column);
							if (viewColumnSettings.Width > 0)
							{
								// Widths are stored in twips; example: 1500 twips at 15 twips per
								// pixel gives 100.
								column.Width = (viewColumnSettings.Width / this.TwipsPerPixelX);
							}
						}
					}
				}
				else
				{
					column.Visible = false;
					if (column.FieldName == "_CardTypeID" && showCardTypeIcon)
					{
						column.Title = string.Empty;
						column.MaxWidth = column.MinWidth = (double)(column.Width = 22);
						column.Visible = true;
						columnsByPosition.Add(0, column);

					}
				}
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName, viewSettings);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, viewColumnSettings, folderType == NavFolderControlType.CardTypeFolder);
				// The row-selector flag also turns on text wrapping for every column.
				column.TextWrapping = ((viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.RowSelector) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.RowSelector) ? TextWrapping.Wrap : TextWrapping.NoWrap;
			}

			foreach (KeyValuePair<int, Column> column in columnsByPosition)
			{
				column.Value.VisiblePosition = column.Key;
			}

			this.SetupViewGrouping(collectionView, viewSettings);
			this.SetupViewSorting(collectionView, viewSettings);

			this.ShowGroupByBox((viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.GroupByBox) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.GroupByBox);
			this.ShowRowSelectorPane((viewSettings.Flags & CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.RowSelector) == CalleFen.Platform.ObjectManager.SystemCards.ViewSettings.Flag.RowSelector);
		}

		/// <summary>
		/// Default layout for view folders without settings: card type, description and the two
		/// dates take 20, 40, 20 and 20 percent of the usable width, so 800 gives 160, 320, 160 and
		/// 160; newest rows first.
		/// </summary>
		private void SetupViewFolderDigest(DataGridCollectionView collectionView)
		{
			double viewWidth = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			foreach (Column column in grid.Columns)
			{
				switch (column.FieldName)
				{
					case "_CardTypeID":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardType;
						column.Width = viewWidth * 0.2;
						break;
					case "_Description":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardDescription;
						column.Width = viewWidth * 0.4;
						break;
					case "_CreationDateTime":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCreationTime;
						column.Width = viewWidth * 0.2;
						break;
					case "_ChangeDateTime":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleChangeTime;
						column.Width = viewWidth * 0.2;
						break;
					default:
						column.Visible = false;
						break;
				}
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, folderType == NavFolderControlType.CardTypeFolder);
			}

			collectionView.SortDescriptions.Add(new SortDescription("_CreationDateTime", ListSortDirection.Descending));

			this.ShowGroupByBox(false);
			this.ShowRowSelectorPane(false);
		}

		/// <summary>
		/// Only the card library column is shown, at full width, sorted by library.
		/// </summary>
		private void SetupViewCards(DataGridCollectionView collectionView)
		{
			double viewWidth = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			foreach (Column column in grid.Columns)
			{
				switch (column.FieldName)
				{
					case "_CardLibID":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardLibrary;
						column.Width = viewWidth;
						break;
					default:
						column.Visible = false;
						break;
				}
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, true);
			}

			collectionView.SortDescriptions.Add(new SortDescription("_CardLibID", ListSortDirection.Ascending));

			this.ShowGroupByBox(false);
			this.ShowRowSelectorPane(false);
		}

		/// <summary>
		/// Only the card type column is shown, at full width, sorted by type.
		/// </summary>
		private void SetupViewCardLib(DataGridCollectionView collectionView)
		{
			double viewWidth = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			foreach (Column column in grid.Columns)
			{
				switch (column.FieldName)
				{
					case "_CardTypeID":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardType;
						column.Width = viewWidth;
						break;
					default:
						column.Visible = false;
						break;
				}
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, true);
			}

			collectionView.SortDescriptions.Add(new SortDescription("_CardTypeID", ListSortDirection.Ascending));

			this.ShowGroupByBox(false);
			this.ShowRowSelectorPane(false);
		}

		/// <summary>
		/// Reference type and card library share the width equally; rows sort by library, then
		/// type.
		/// </summary>
		private void SetupViewReferences(DataGridCollectionView collectionView)
		{
			double viewWidth = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			foreach (Column column in grid.Columns)
			{
				switch (column.FieldName)
				{
					case "_CardTypeID":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleReferenceType;
						column.Width = viewWidth * 0.5;
						break;
					case "_CardLibID":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardLibrary;
						column.Width = viewWidth * 0.5;
						break;
					default:
						column.Visible = false;
						break;
				}
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, true);
			}

			collectionView.SortDescriptions.Add(new SortDescription("_CardLibID", ListSortDirection.Ascending));
			collectionView.SortDescriptions.Add(new SortDescription("_CardTypeID", ListSortDirection.Ascending));

			this.ShowGroupByBox(false);
			this.ShowRowSelectorPane(false);
		}

		/// <summary>
		/// Same split as the digest, but the change time is titled as deletion time and rows sort
		/// by it, most recent first.
		/// </summary>
		private void SetupViewRecycleBin(DataGridCollectionView collectionView)
		{
			double viewWidth = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			foreach (Column column in grid.Columns)
			{
				switch (column.FieldName)
				{
					case "_CardTypeID":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardType;
						column.Width = viewWidth * 0.2;
						break;
					case "_Description":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCardDescription;
						column.Width = viewWidth * 0.4;
						break;
					case "_CreationDateTime":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleCreationTime;
						column.Width = viewWidth * 0.2;
						break;
					case "_ChangeDateTime":
						column.Title = CalleFen.Platform.Cards.Resources.ColumnTitleDeleteTime;
						column.Width = viewWidth * 0.2;
						break;
					default:
						column.Visible = false;
						break;
				}
				column.GroupDescription = this.GetColumnGroupDescription(collectionView, column.FieldName);
				column.CellContentTemplateSelector = this.GetColumnCellContentTemplateSelector(column.FieldName, false);
			}

			collectionView.SortDescriptions.Add(new SortDescription("_ChangeDateTime", ListSortDirection.Descending));

			this.ShowGroupByBox(false);
			this.ShowRowSelectorPane(false);
		}

		/// <summary>
		/// Topic data is sorted by _TopicChain first so rows keep their thread order; then each of
		/// the four sorting slots that names a column is added in slot order.
		/// </summary>
		private void SetupViewSorting(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			var infoRows = collectionView.SourceCollection as ViewInfoRowCollection;
			if (infoRows != null)
			{
				InfoRowCollection oldViewData = infoRows.SourceCollection;
				if (oldViewData != null && oldViewData.Fields.Contains("_Topic"))
				{
					collectionView.SortDescriptions.Add(new SortDescription("_TopicChain", ListSortDirection.Ascending));
				}
			}
			for (int i = 0; i < 4; ++i)
			{
				ViewSorting viewSorting = viewSettings.GetSorting(i);
				if ((viewSorting != null) && !String.IsNullOrEmpty(viewSorting.ColumnName))
				{
					collectionView.SortDescriptions.Add(new SortDescription(viewSorting.ColumnName, (viewSorting.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending));
				}
			}
		}

		/// <summary>
		/// Runs before SetupViewSorting, so each active grouping's sort description precedes the
		/// view's own sortings and groups appear in the grouping's direction.
		/// </summary>
		private void SetupViewGrouping(DataGridCollectionView collectionView, ViewSettings viewSettings)
		{
			for (int i = 0; i < 4; ++i)
			{
				ViewGrouping viewGrouping = viewSettings.GetGrouping(i);
				if ((viewGrouping != null)
					&& !String.IsNullOrEmpty(viewGrouping.ColumnName)
					&& viewGrouping.Active)
				{
					collectionView.GroupDescriptions.Add(this.GetColumnGroupDescription(collectionView, viewGrouping.ColumnName, viewSettings));
					collectionView.SortDescriptions.Add(new SortDescription(viewGrouping.ColumnName, (viewGrouping.Ascending) ? ListSortDirection.Ascending : ListSortDirection.Descending));
				}
			}
		}

		/// <summary>
		/// Returns null when there are no settings or the column is not listed.
		/// </summary>
		private ViewColumnSettings GetViewColumnSettings(string columnName, ViewSettings viewSettings)
		{
			ViewColumnSettings columnSettings = null;
			if ((viewSettings != null) && (viewSettings.Columns.Contains(columnName)))
			{
				columnSettings = viewSettings.Columns[columnName];
			}
			return columnSettings;
		}

		/// <summary>
		/// Returns the first of the four grouping slots that names the column, whether active or
		/// not.
		/// </summary>
		private ViewGrouping GetViewColumnGrouping(string columnName, ViewSettings viewSettings)
		{
			ViewGrouping viewGrouping = null;
			for (int i = 0; i < 4; ++i)
			{
				ViewGrouping grouping = viewSettings.GetGrouping(i);
				if ((grouping != null) && (grouping.ColumnName == columnName))
				{
					viewGrouping = grouping;
					break;
				}
			}
			return viewGrouping;
		}

		internal GroupDescription GetColumnGroupDescription(DataGridCollectionView collectionView, string columnName)
		{
			return this.GetColumnGroupDescription(collectionView, columnName, null);
		}

		/// <summary>
		/// Without settings, card type, card library and date columns get their own group
		/// descriptions and others a default one. With settings the choice is replaced by a topic
		/// or view group description, and a grouping defined for the column also registers its
		/// group-level aggregation.
		/// </summary>
		internal GroupDescription GetColumnGroupDescription(DataGridCollectionView collectionView, string columnName, ViewSettings viewSettings)
		{
			GroupDescription groupDescription = null;
			switch (columnName)
			{
				case "_CardTypeID":
					groupDescription = new CardTypeGroupDescription(Session.CardManager);
					break;
				case "_CardLibID":
					groupDescription = new CardLibGroupDescription(Session.CardManager);
					break;
				case "_CreationDateTime":
				case "_ChangeDateTime":
					groupDescription = new DateTimeGroupDescription(columnName);
					break;
				default:
					groupDescription = new DefaultGroupDescription(columnName);
					break;
			}

			if (viewSettings != null)
			{
				var columnSettings = this.GetViewColumnSettings(columnName, viewSettings);
				var columnGrouping = this.GetViewColumnGrouping(columnName, viewSettings);

				groupDescription = columnName == "_Topic" ? new TopicGroupDescription() : new ViewGroupDescription(columnName, columnSettings, columnGrouping);
				if (columnGrouping != null)
				{
					this.SetupAggregation(collectionView, columnGrouping.Aggregation, columnGrouping.AggregationColumn, false);
				}
			}
			return groupDescription;
		}

		/// <summary>
		/// Registers a stat function once per name. Table aggregations are always named
		/// "TableAggregation"; group ones are column plus aggregation name, for example
		/// "AmountSum". An empty column falls back to _InstanceID. Count and DistinctCount differ
		/// only in the last CountFunction argument.
		/// </summary>
		private void SetupAggregation(DataGridCollectionView collectionView, AggregationType aggregation, string aggregationColumn, bool isTableAggregation)
		{
			if (AggregationType.None != aggregation)
			{
				string xAggregationColumn = string.IsNullOrEmpty(aggregationColumn) ? "_InstanceID" : aggregationColumn;
				String statFunctionName = isTableAggregation ? "TableAggregation" : String.Concat(xAggregationColumn, aggregation.ToString());
				if (!collectionView.StatFunctions.Contains(statFunctionName))
				{
					switch (aggregation)
					{
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.Count:
							collectionView.StatFunctions.Add(new CountFunction(statFunctionName, xAggregationColumn, true));
							break;
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.Sum:
							collectionView.StatFunctions.Add(new SumFunction(statFunctionName, xAggregationColumn));
							break;
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.Average:
							collectionView.StatFunctions.Add(new AverageFunction(statFunctionName, xAggregationColumn));
							break;
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.Minimum:
							collectionView.StatFunctions.Add(new MinimumFunction(statFunctionName, xAggregationColumn));
							break;
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.Maximum:
							collectionView.StatFunctions.Add(new MaximumFunction(statFunctionName, xAggregationColumn));
							break;
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.StandardDeviation:
							collectionView.StatFunctions.Add(new StandardDeviationFunction(statFunctionName, xAggregationColumn));
							break;
						case CalleFen.Platform.ObjectManager.SystemCards.AggregationType.DistinctCount:
							collectionView.StatFunctions.Add(new CountFunction(statFunctionName, xAggregationColumn, false));
							break;
						default:
							break;
					}
				}
			}
		}

		private System.Windows.Controls.DataTemplateSelector GetColumnCellContentTemplateSelector(string columnName, bool forceHardLink)
		{
			return GetColumnCellContentTemplateSelector(columnName, null, forceHardLink);
		}

		/// <summary>
		/// Card type and library columns get their dedicated selectors; the card-type one is told
		/// whether the icon is hidden. Other columns get the view selector when settings exist,
		/// else the digest selector.
		/// </summary>
		private System.Windows.Controls.DataTemplateSelector GetColumnCellContentTemplateSelector(string columnName, ViewColumnSettings columnSettings, bool forceHardLink)
		{
			System.Windows.Controls.DataTemplateSelector templateSelector = null;
			switch (columnName)
			{
				case "_CardTypeID":
					templateSelector = new CardTypeCellContentTemplateSelector(Session.CardManager, !showCardTypeIcon, forceHardLink);
					break;
				case "_CardLibID":
					templateSelector = new CardLibCellContentTemplateSelector(Session.CardManager, forceHardLink);
					break;
				default:
					if (columnSettings != null)
					{
						templateSelector = new ViewCellContentTemplateSelector(grid.VisibleColumns, columnSettings, showCardTypeIcon);
					}
					else
					{
						templateSelector = new DigestCellContentTemplateSelector();
					}
					break;
			}
			return templateSelector;
		}

		private void ShowRowSelectorPane(bool visible)
		{
			var tableView = grid.View as TableView;
			if (tableView == null)
			{
				return;
			}
			tableView.ShowRowSelectorPane = visible;
		}

		/// <summary>
		/// The group-by box is the fixed header whose template root is a
		/// HierarchicalGroupByControl. Showing returns early when one exists, hiding removes the
		/// first one found and stops before enumerating further, and a new box is inserted at the
		/// top of the fixed headers.
		/// </summary>
		private void ShowGroupByBox(bool visible)
		{
			var tableView = grid.View as TableView;
			if (tableView == null)
			{
				return;
			}
			foreach (var template in tableView.FixedHeaders)
			{
				if ((template.VisualTree != null)
					&& (template.VisualTree.Type == typeof(HierarchicalGroupByControl)))
				{
					if (visible)
					{
						return;
					}
					else
					{
						tableView.FixedHeaders.Remove(template);
						break;
					}
				}
			}
			if (visible)
			{
				var groupByControlElementFactory = new FrameworkElementFactory(typeof(HierarchicalGroupByControl));
				groupByControlElementFactory.SetValue(HierarchicalGroupByControl.NoGroupContentProperty, CalleFen.Platform.Cards.Resources.NoGroupContentText);

				var groupByBoxTemplate = new System.Windows.DataTemplate();
				groupByBoxTemplate.VisualTree = groupByControlElementFactory;

				tableView.FixedHeaders.Insert(0, groupByBoxTemplate);
			}
		}

		/// <summary>
		/// Pushes the page index into the source collection, refreshes the view and toggles preview
		/// details once the UI is idle.
		/// </summary>
		private void RefreshPageCurrent()
		{
			var collectionView = grid.ItemsSource as DataGridCollectionView;
			if (collectionView != null)
			{
				var viewInfoRows = collectionView.SourceCollection as ViewInfoRowCollection;
				if (viewInfoRows != null)
				{
					viewInfoRows.PageCurrent = pageCurrent;
				}
				collectionView.Refresh();
				grid.Dispatcher.BeginInvoke(new Func<bool>(this.ExpandDetails), DispatcherPriority.ApplicationIdle);
			}
		}

		/// <summary>
		/// Same refresh path as RefreshPageCurrent for the paging switch.
		/// </summary>
		private void RefreshPagingEnabled()
		{
			var collectionView = grid.ItemsSource as DataGridCollectionView;
			if (collectionView != null)
			{
				var viewInfoRows = collectionView.SourceCollection as ViewInfoRowCollection;
				if (viewInfoRows != null)
				{
					viewInfoRows.PagingEnabled = pagingEnabled;
				}
				collectionView.Refresh();
				grid.Dispatcher.BeginInvoke(new Func<bool>(this.ExpandDetails), DispatcherPriority.ApplicationIdle);
			}
		}
		#endregion

		#region Обработка событий

		/// <summary>
		/// Remembers the pressed row for dragging; a second click reports a double click and marks
		/// the event handled.
		/// </summary>
		private void OnDataRowPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.startPoint = e.GetPosition(this);
			var dataRow = sender as DataRow;
			if (dataRow != null)
			{
				this.dragInfoRow = dataRow.DataContext as ViewInfoRow;
				if (this.dragInfoRow != null)
				{
					if (e.ClickCount == 2)
					{
						if (DoubleClick != null)
						{
							DoubleClick((int)this.startPoint.X, (int)this.startPoint.Y, ComFactory.GetNativeObject(this.dragInfoRow.Native));
						}
						e.Handled = true;
					}
				}
			}
		}

		private void OnDataRowPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.startPoint = e.GetPosition(this);
			var dataRow = sender as DataRow;
			if (dataRow != null)
			{
				ViewInfoRow row = dataRow.DataContext as ViewInfoRow;
				if (row != null)
				{
					if (ShowContextMenu != null)
					{
						ShowContextMenu((int)this.startPoint.X, (int)this.startPoint.Y, ComFactory.GetNativeObject(row.Native), ((IViewCardControl)this).SelectedItems.Contains(row));
					}
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// A drag starts once the pointer moves past the system distance with the left button down.
		/// StartDrag is raised synchronously, isDragging blocks re-entry while it runs, and
		/// dragInfoRow is cleared so the next drag needs a new press on a row.
		/// </summary>
		private void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if ((e.LeftButton == MouseButtonState.Pressed) && (!this.isDragging))
			{
				Point position = e.GetPosition(this);

				if ((Math.Abs(position.X - this.startPoint.X) > SystemParameters.MinimumHorizontalDragDistance)
					|| (Math.Abs(position.Y - this.startPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
				{
					this.isDragging = true;
					if (this.dragInfoRow != null)
					{
						int dragOptions = 0;
						if (StartDrag != null)
						{
							StartDrag((int)position.X, (int)position.Y, ComFactory.GetNativeObject(dragInfoRow.Native), ref dragOptions);
						}
					}
					this.isDragging = false;
					this.dragInfoRow = null;
				}
			}
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.startPoint = e.GetPosition(this);
		}

		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.startPoint = e.GetPosition(this);
		}

		private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.startPoint = e.GetPosition(this);
		}

		private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.startPoint = e.GetPosition(this);
		}

		/// <summary>
		/// The built-in context menu is suppressed; hosts are told with a null item and show their
		/// own menu.
		/// </summary>
		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			if (ShowContextMenu != null)
			{
				ShowContextMenu((int)this.startPoint.X, (int)this.startPoint.Y, null, false);
			}
			e.Handled = true;
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.IsDown)
			{
				if (KeyDownPressed != null)
				{
					KeyDownPressed((int)e.Key);
				}
			}
		}

		private void OnSelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
		{
			IList items = ((IViewCardControl)this).SelectedItems;
			if (SelectedItemChanged != null)
			{
				SelectedItemChanged(items != null && items.Count > 0 ? items[0] : null);
			}
		}

		private void OnGridWidthChanged(object sender, EventArgs args)
		{
			this.AdjustColumnWidths();
		}
		#endregion

		#region Настройки просмотра данных

		/// <summary>
		/// The first call only records the width; later calls rescale from the recorded one.
		/// Example: 600 to 900 multiplies each visible column by 1.5.
		/// </summary>
		private void AdjustColumnWidths()
		{
			double width = grid.Width - SystemParameters.VerticalScrollBarWidth - 1;
			if (width > 0)
			{
				if (totalWidth != 0d)
				{
					AdjustColumnWidths(width, totalWidth);
				}
				totalWidth = width;
			}
		}

		private void AdjustColumnWidths(double newWidth, double oldWidth)
		{
			double scale = newWidth / oldWidth;
			foreach (Column column in grid.Columns)
			{
				if (column.Visible)
				{
					column.Width = (double)column.Width * scale;
				}
			}
		}

		/// <summary>
		/// Subgroups are expanded before their parent group.
		/// </summary>
		private void ExpandGroups(ReadOnlyObservableCollection<object> items)
		{
			if (items != null && items.Count > 0)
			{
				foreach (object item in items)
				{
					var group = item as CollectionViewGroup;
					if (group != null)
					{
						if (!group.IsBottomLevel)
						{
							ExpandGroups(group.Items);
						}
						grid.ExpandGroup(group);
					}
				}
			}
		}

		private void CollapseGroups(ReadOnlyObservableCollection<object> items)
		{
			if ((items != null) && (items.Count > 0))
			{
				foreach (object item in items)
				{
					var group = item as CollectionViewGroup;
					if (group != null)
					{
						if (!group.IsBottomLevel)
						{
							CollapseGroups(group.Items);
						}
						grid.CollapseGroup(group);
					}
				}
			}
		}

		/// <summary>
		/// Leaf-level groups are collapsed and every higher group is expanded, so only the rows
		/// inside the lowest groups are hidden.
		/// </summary>
		private void CollapseLastGroups(ReadOnlyObservableCollection<object> items)
		{
			if ((items != null) && (items.Count > 0))
			{
				foreach (object item in items)
				{
					var group = item as CollectionViewGroup;
					if (group != null)
					{
						if (group.IsBottomLevel)
						{
							grid.CollapseGroup(group);
						}
						else
						{
							CollapseLastGroups(group.Items);
							grid.ExpandGroup(group);
						}
					}
				}
			}
		}
		#endregion

		#region Реализация интерфейса IViewCardControl

		object IViewCardControl.CurrentItem
		{
			get 
			{
				var ret = grid.GlobalCurrentItem as ViewInfoRow;
				return ret != null ? ComFactory.GetNativeObject(ret.Native) : null;
			}
		}

		object IViewCardControl.CurrentView
		{
			get
			{
				return viewCurrent != null ? ComFactory.GetNativeObject(viewCurrent) : null;
			}
		}

		int IViewCardControl.ItemCount
		{
			get { return grid.Items.Count; }
		}

		/// <summary>
		/// Falls back to the grid item count when no ViewInfoRowCollection is bound; TotalCount
		/// below uses the row count of the underlying InfoRowCollection in the same way.
		/// </summary>
		int IViewCardControl.ViewCount
		{
			get
			{
				int result = ((IViewCardControl)this).ItemCount;
				var collectionView = grid.ItemsSource as DataGridCollectionView;
				if (collectionView != null)
				{
					var infoRows = collectionView.SourceCollection as ViewInfoRowCollection;
					if (infoRows != null)
					{
						result = infoRows.Count;
					}
				}
				return result;
			}
		}

		int IViewCardControl.TotalCount
		{
			get
			{
				int result = ((IViewCardControl)this).ViewCount;
				var collectionView = grid.ItemsSource as DataGridCollectionView;
				if (collectionView != null)
				{
					var infoRows = collectionView.SourceCollection as ViewInfoRowCollection;
					if (infoRows != null)
					{
						result = infoRows.SourceCollection.Count;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns a snapshot wrapper of the global selection, which later selection changes do not
		/// affect.
		/// </summary>
		IList IViewCardControl.SelectedItems
		{
			get 
			{
				return new InfoRowCollectionWrapper(grid.GlobalSelectedItems.Cast<ViewInfoRow>().ToList());
			}
		}

		bool IViewCardControl.GroupByBoxVisible
		{
			get
			{
				var tableView = grid.View as TableView;
				if (tableView != null)
				{
					foreach (var template in tableView.FixedHeaders)
					{
						if ((template.VisualTree != null)
							&& (template.VisualTree.Type == typeof(HierarchicalGroupByControl)))
						{
							return true;
						}
					}
				}
				return false;
			}
			set
			{
				this.ShowGroupByBox(value);
			}
		}

		bool IViewCardControl.ShowRowSelectorPane
		{
			get
			{
				var tableView = grid.View as TableView;
				if (tableView == null)
				{
					return false;
				}
				else
				{
					return tableView.ShowRowSelectorPane;
				}
			}
			set
			{
				this.ShowRowSelectorPane(value);
			}
		}

		/// <summary>
		/// Reloads with the same parameters; forceRefresh makes InsertViewItems release cached data
		/// instead of reusing it, and it stays set until the next activation resets it.
		/// </summary>
		void IViewCardControl.Refresh()
		{
			this.SaveViewState();
			this.ClearAll();
			forceRefresh = true;
			this.LoadViewData();
		}

		void IViewCardControl.SelectAll()
		{
			foreach (var item in grid.Items)
			{
				grid.SelectedItems.Add(item);
			}
		}

		void IViewCardControl.PageSetup()
		{
		}

		void IViewCardControl.Print()
		{
			grid.Print();
		}

		void IViewCardControl.ExportToExcel(string fileName)
		{
			this.ExportGrid(fileName);
		}

		void IViewCardControl.ExpandAllGroups()
		{
			this.ExpandGroups(grid.Items.Groups);
		}

		void IViewCardControl.CollapseAllGroups()
		{
			this.CollapseGroups(grid.Items.Groups);
		}

		void IViewCardControl.CollapseLastGroup()
		{
			this.CollapseLastGroups(grid.Items.Groups);
		}

		void IViewCardControl.ShowMoreItems()
		{
		}

		/// <summary>
		/// Searches the source rows in source order for a case-insensitive substring in any visible
		/// column; rows are identified by instance and shortcut id. Down keeps the first match
		/// after the current row and does not wrap; up stops at the current row and keeps the last
		/// match before it. Example: rows A, B (current), C, D with matches A and D: down finds D,
		/// up finds A.
		/// </summary>
		bool IViewCardControl.FindNext(string findWhat, bool isSearchDown)
		{
			var collectionView = grid.ItemsSource as DataGridCollectionView;
			ViewInfoRowCollection infoRows = collectionView.SourceCollection as ViewInfoRowCollection;

			ViewInfoRow currItem = grid.CurrentItem as ViewInfoRow;
			Guid currItemInstanceId = currItem != null ? currItem.InstanceId : Guid.Empty;
			Guid currItemShortcutId = currItem != null ? currItem.ShortcutId : Guid.Empty;

			Guid foundItemInstanceId = Guid.Empty;
			Guid foundItemShortcutId = Guid.Empty;

			bool foundState = false;
			foreach (ViewInfoRow item in infoRows)
			{
				if (!isSearchDown && item.InstanceId == currItemInstanceId && item.ShortcutId == currItemShortcutId)
				{
					break;
				}
				foreach (Column column in grid.VisibleColumns)
				{
					var itemValue = item[column.FieldName];
					if (itemValue != null)
					{
						string itemText = itemValue.ToString();
						if (!String.IsNullOrEmpty(itemText) && itemText.IndexOf(findWhat, StringComparison.CurrentCultureIgnoreCase) != -1)
						{
							foundItemInstanceId = item.InstanceId;
							foundItemShortcutId = item.ShortcutId;
							break;
						}
					}
				}
				if (isSearchDown && foundState && foundItemInstanceId != Guid.Empty)
				{
					break;
				}
				// Passing the current row discards matches found before it, so a downward search
				// continues from there.
				if (item.InstanceId == currItemInstanceId && item.ShortcutId == currItemShortcutId)
				{
					foundState = true;
					foundItemInstanceId = Guid.Empty;
					foundItemShortcutId = Guid.Empty;
				}
			}

			// The match is selected only if it is among grid.Items; otherwise the search returns
			// false.
			if (foundItemInstanceId != Guid.Empty)
			{
				grid.SelectedItem = null;
				grid.SelectedItems.Clear();
				grid.CurrentItem = null;
				foreach (ViewInfoRow item in grid.Items)
				{
					if ((item.InstanceId == foundItemInstanceId) && (item.ShortcutId == foundItemShortcutId))
					{
						grid.SelectedItem = item;
						grid.SelectedItems.Add(item);
						grid.CurrentItem = item;
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		#region Реализация интерфейса IViewCardControl2

		/// <summary>
		/// The IViewCardControl2 members below forward to IViewCardControl, except UpdateViewRow
		/// and the paging members.
		/// </summary>
		object IViewCardControl2.CurrentItem
		{
			get { return ((IViewCardControl)this).CurrentItem; }
		}

		object IViewCardControl2.CurrentView
		{
			get { return ((IViewCardControl)this).CurrentView; }
		}

		int IViewCardControl2.ItemCount
		{
			get { return ((IViewCardControl)this).ItemCount; }
		}

		int IViewCardControl2.ViewCount
		{
			get { return ((IViewCardControl)this).ViewCount; }
		}

		int IViewCardControl2.TotalCount
		{
			get { return ((IViewCardControl)this).TotalCount; }
		}

		IList IViewCardControl2.SelectedItems
		{
			get { return ((IViewCardControl)this).SelectedItems; }
		}

		bool IViewCardControl2.GroupByBoxVisible
		{
			get { return ((IViewCardControl)this).GroupByBoxVisible; }
			set { ((IViewCardControl)this).GroupByBoxVisible = value; }
		}

		bool IViewCardControl2.ShowRowSelectorPane
		{
			get { return ((IViewCardControl)this).ShowRowSelectorPane; }
			set { ((IViewCardControl)this).ShowRowSelectorPane = value; }
		}

		void IViewCardControl2.Refresh()
		{
			((IViewCardControl)this).Refresh();
		}

		void IViewCardControl2.SelectAll()
		{
			((IViewCardControl)this).SelectAll();
		}

		void IViewCardControl2.PageSetup()
		{
			((IViewCardControl)this).PageSetup();
		}

		void IViewCardControl2.Print()
		{
			((IViewCardControl)this).Print();
		}

		void IViewCardControl2.ExportToExcel(string fileName)
		{
			((IViewCardControl)this).ExportToExcel(fileName);
		}

		void IViewCardControl2.ExpandAllGroups()
		{
			((IViewCardControl)this).ExpandAllGroups();
		}

		void IViewCardControl2.CollapseAllGroups()
		{
			((IViewCardControl)this).CollapseAllGroups();
		}

		void IViewCardControl2.CollapseLastGroup()
		{
			((IViewCardControl)this).CollapseLastGroup();
		}

		void IViewCardControl2.ShowMoreItems()
		{
			((IViewCardControl)this).ShowMoreItems();
		}

		bool IViewCardControl2.FindNext(string findWhat, bool isSearchDown)
		{
			return ((IViewCardControl)this).FindNext(findWhat, isSearchDown);
		}

		/// <summary>
		/// Saves group expansion and selection, re-reads one row through the current request,
		/// refreshes the view, restores the saved state and toggles preview details. The text must
		/// parse as a Guid or the Guid constructor throws.
		/// </summary>
		void IViewCardControl2.UpdateViewRow(string instanceId)
		{
			if (!string.IsNullOrEmpty(instanceId))
			{
				var collectionControl = grid.ItemsSource as DataGridCollectionView;
				if (collectionControl != null)
				{
					var infoRows = collectionControl.SourceCollection as ViewInfoRowCollection;
					if (infoRows != null)
					{
						ViewState viewState = new ViewState();
						viewState.SaveGroupExpanding(grid);
						viewState.SaveSelection(grid);
						infoRows.SourceCollection.UpdateRow(new Guid(instanceId), viewRequest);
						collectionControl.Refresh();
						viewState.LoadGroupExpanding(grid);
						viewState.LoadSelection(grid);

						this.ExpandDetails();
					}
				}
			}
		}

		bool IViewCardControl2.UsePaging
		{
			get { return usePaging; }
		}

		bool IViewCardControl2.PagingEnabled
		{
			get { return pagingEnabled; }
			// Setting the switch pushes it into the bound collection and refreshes the view.
			set
			{
				pagingEnabled = value;
				this.RefreshPagingEnabled();
			}
		}

		int IViewCardControl2.PageSize
		{
			get { return pageSize; }
		}

		int IViewCardControl2.PageCount
		{
			get { return pageCount; }
		}

		int IViewCardControl2.PageCurrent
		{
			get { return pageCurrent; }
		}

		/// <summary>
		/// Page moves do nothing while pageCount is 0; otherwise the index stays within 0 and
		/// pageCount - 1.
		/// </summary>
		void IViewCardControl2.MoveFirstPage()
		{
			if (pageCount > 0)
			{
				pageCurrent = 0;
				this.RefreshPageCurrent();
			}
		}

		void IViewCardControl2.MovePreviousPage()
		{
			if (pageCount > 0)
			{
				--pageCurrent;
				pageCurrent = Math.Max(pageCurrent, 0);
				this.RefreshPageCurrent();
			}
		}

		void IViewCardControl2.MoveNextPage()
		{
			if (pageCount > 0)
			{
				++pageCurrent;
				pageCurrent = Math.Min(pageCurrent, pageCount - 1);
				this.RefreshPageCurrent();
			}
		}

		void IViewCardControl2.MoveLastPage()
		{
			if (pageCount > 0)
			{
				pageCurrent = pageCount - 1;
				this.RefreshPageCurrent();
			}
		}

		/// <summary>
		/// Clamps to the valid range; with 3 pages, 7 becomes 2 and -1 becomes 0.
		/// </summary>
		void IViewCardControl2.MoveToPage(int pageIndex)
		{
			if (pageCount > 0)
			{
				pageCurrent = pageIndex;
				pageCurrent = Math.Max(pageCurrent, 0);
				pageCurrent = Math.Min(pageCurrent, pageCount - 1);
				this.RefreshPageCurrent();
			}
		}
		#endregion
	}
	#endregion
}
