/*
 * Holds a cursor's description and converts it to and from the CursorInfo and CursorInfoEx types.
 * Building from CursorInfo marks the cursor Default and leaves PageSize and CurrentPage at zero,
 * while building from CursorInfoEx copies the paging fields and marks it Keyset.
 */
using System;

namespace CalleFen.Platform.StorageServer.Helpers
{
	internal sealed class Cursor
	{
		public Cursor()
		{ }

		public Cursor(CursorInfo cursorInfo)
		{
			FirstPage = cursorInfo.FirstPage;
			ID = cursorInfo.ID;
			PageCount = cursorInfo.PageCount;
			RowCount = cursorInfo.RowCount;
			UsingCompression = cursorInfo.UsingCompression;
			CursorType = CursorTypeEnum.Default;
		}

		public Cursor(CursorInfoEx cursorInfoEx)
		{
			FirstPage = cursorInfoEx.FirstPage;
			ID = cursorInfoEx.ID;
			PageCount = cursorInfoEx.PageCount;
			RowCount = cursorInfoEx.RowCount;
			UsingCompression = cursorInfoEx.UsingCompression;
			PageSize = cursorInfoEx.PageSize;
			CurrentPage = cursorInfoEx.CurrentPage;
			// The type is set to Keyset whatever CursorType the source carries.
			CursorType = CursorTypeEnum.Keyset;
		}

		public String FirstPage { get; set; }

		public Guid ID { get; set; }

		public UInt32 PageCount { get; set; }

		public UInt32 RowCount { get; set; }

		public Boolean UsingCompression { get; set; }

		public UInt32 PageSize { get; set; }

		public UInt32 CurrentPage { get; set; }

		public CursorTypeEnum CursorType { get; set; }

		/// <summary>
		/// PageSize, CurrentPage and CursorType are not carried over, so a round trip through
		/// CursorInfo loses them.
		/// </summary>
		public CursorInfo ToCursorInfo()
		{
			CursorInfo info = new CursorInfo();
			info.FirstPage = FirstPage;
			info.ID = ID;
			info.PageCount = PageCount;
			info.RowCount = RowCount;
			info.UsingCompression = UsingCompression;
			return info;
		}

		public CursorInfoEx ToCursorInfoEx()
		{
			CursorInfoEx info = new CursorInfoEx();
			info.FirstPage = FirstPage;
			info.ID = ID;
			info.PageCount = PageCount;
			info.RowCount = RowCount;
			info.UsingCompression = UsingCompression;
			info.CurrentPage = CurrentPage;
			info.PageSize = PageSize;
			info.CursorType = CursorType;
			return info;
		}
	}
}
