/*
 * Holds constant string aliases and Guid identifiers for CardBaseUniversalItem and its MainInfo
 * and System sections, with no state or logic beyond parsing the Guids.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class CardBaseUniversalItem
	{
		public const string Alias = "CardBaseUniversalItem";
		public static readonly Guid ID = new Guid("E898C387-0162-4F37-A93C-13BAA07FF183");

		#region MainInfo sub-class
		public static class MainInfo
		{
			public const string Alias = "MainInfo";
			public const string Item = "Item";
			public static readonly Guid ID = new Guid("F5641A7E-83AF-4C20-9C60-EA2973C4F135");
		}
		#endregion
		#region System sub-class
		/// <summary>
		/// Inside CardBaseUniversalItem this class hides the System namespace, so the Guid fields
		/// here depend on the using directive and could not be written as System.Guid.
		/// </summary>
		public static class System
		{
			public const string Alias = "System";
			public const string State = "State";
			public const string Kind = "Kind";
			public static readonly Guid ID = new Guid("0345F68C-9E2D-4675-B22D-DFC67DF94333");
		}
		#endregion
	}
}
