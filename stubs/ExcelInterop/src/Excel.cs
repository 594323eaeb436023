// Compile-only stand-in for Excel's interop types (Microsoft.Office.Interop.Excel): the application,
// workbooks, sheets, ranges and the enumerations that part 012's ViewCard export calls, as that code uses
// them. There is no Excel behind them: creating the application throws NotSupportedException, so the
// export stops at its first step.
using System;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>The Excel application that the export starts and hands to the user.</summary>
	public class ApplicationClass
	{
		public ApplicationClass()
		{
			throw new NotSupportedException("Excel is not available here.");
		}

		public Workbooks Workbooks { get { throw new NotSupportedException(); } }

		public bool Visible { get; set; }

		public bool UserControl { get; set; }

		public bool DisplayAlerts { get; set; }

		/// <summary>Ends the Excel process (an export that failed before handing it to the user).</summary>
		public void Quit()
		{
			throw new NotSupportedException();
		}
	}

	public interface Workbooks
	{
		/// <summary>A new workbook, from the template file given, or a blank one.</summary>
		Workbook Add(object template);
	}

	public interface Workbook
	{
		Sheets Sheets { get; }

		/// <summary>Closes the workbook; saveChanges false discards its changes.</summary>
		void Close(object saveChanges, object filename, object routeWorkbook);
	}

	public interface Sheets
	{
		int Count { get; }

		/// <summary>A sheet by its 1-based index.</summary>
		object this[object index] { get; }

		object Add(object before, object after, object count, object type);
	}

	public interface Worksheet
	{
		Range Cells { get; }

		Range get_Range(object cell1, object cell2);
	}

	public interface Range
	{
		/// <summary>The cell at a 1-based row and column of this range.</summary>
		object this[object rowIndex, object columnIndex] { get; }

		object Value2 { get; set; }

		int Row { get; }

		int Column { get; }

		Worksheet Worksheet { get; }

		Borders Borders { get; }

		Font Font { get; }

		Interior Interior { get; }

		object HorizontalAlignment { get; set; }

		object VerticalAlignment { get; set; }

		object WrapText { get; set; }

		object ColumnWidth { get; set; }

		object Width { get; }

		object Insert(object shift, object copyOrigin = null);

		Range Find(object what, object after, object lookIn, object lookAt, object searchOrder,
			XlSearchDirection searchDirection, object matchCase, object matchByte, object searchFormat);

		Range FindNext(object after);
	}

	public interface Borders
	{
		Border this[XlBordersIndex index] { get; }
	}

	public interface Border
	{
		object LineStyle { get; set; }

		object Weight { get; set; }
	}

	public interface Font
	{
		object Bold { get; set; }

		object Italic { get; set; }

		object Color { get; set; }
	}

	public interface Interior
	{
		object Color { get; set; }
	}

	public enum XlBordersIndex
	{
		xlEdgeLeft,
		xlEdgeTop,
		xlEdgeBottom,
		xlEdgeRight
	}

	public enum XlLineStyle
	{
		xlContinuous,
		xlDash,
		xlDot
	}

	public enum XlBorderWeight
	{
		xlMedium
	}

	public enum XlFindLookIn
	{
		xlValues
	}

	public enum XlLookAt
	{
		xlPart
	}

	public enum XlSearchOrder
	{
		xlByRows
	}

	public enum XlSearchDirection
	{
		xlNext
	}

	public enum XlInsertShiftDirection
	{
		xlShiftDown
	}

	public enum XlHAlign
	{
		xlHAlignLeft
	}

	public enum XlVAlign
	{
		xlVAlignTop,
		xlVAlignCenter
	}
}
