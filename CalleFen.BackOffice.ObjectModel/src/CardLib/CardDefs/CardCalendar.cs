/*
 * Gathers alias strings and Guid identifiers for CardCalendar and its five sections. The string
 * constants are compiled into callers, while each ID is parsed once, when its own class is first
 * initialized.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class CardCalendar
	{
		public const string Alias = "CardCalendar";
		/// <summary>
		/// A malformed string here would throw during type initialization and surface as a
		/// TypeInitializationException on first use of ID, not as a compile error.
		/// </summary>
		public static readonly System.Guid ID = new System.Guid("F31B9F60-F81F-4825-8216-FC3C1FF15222");

		#region MainInfo sub-class
		public static class MainInfo
		{
			public const string Alias = "MainInfo";
			public const string Name = "Name";
			public static readonly System.Guid ID = new System.Guid("B788061D-B569-4C44-8F30-EC6C0E791EA9");
		}
		#endregion
		#region Years sub-class
		public static class Years
		{
			public const string Alias = "Years";
			public const string Year = "Year";
			public static readonly System.Guid ID = new System.Guid("D8B0DEB3-FAE7-4C06-8728-B495985183C9");
		}
		#endregion
		#region Days sub-class
		public static class Days
		{
			public const string Alias = "Days";
			public const string DayNumber = "DayNumber";
			public const string Type = "Type";
			public static readonly System.Guid ID = new System.Guid("F12C1136-B351-4037-9DC9-21C042A238AF");
		}
		#endregion
		#region WorkTime sub-class
		public static class WorkTime
		{
			public const string Alias = "WorkTime";
			public const string StartTime = "StartTime";
			public const string EndTime = "EndTime";
			public static readonly System.Guid ID = new System.Guid("BF6C7A87-F8F5-4707-98E0-A33E10AE7EF2");
		}
		#endregion
		#region DefaultWorkTime sub-class
		/// <summary>
		/// Uses the same StartTime and EndTime strings as WorkTime, so only the section Alias or ID
		/// tells the two apart.
		/// </summary>
		public static class DefaultWorkTime
		{
			public const string Alias = "DefaultWorkTime";
			public const string StartTime = "StartTime";
			public const string EndTime = "EndTime";
			public static readonly System.Guid ID = new System.Guid("6A95F4B5-E86D-4464-99DA-BAFF7264453C");
		}
		#endregion
	}
}
