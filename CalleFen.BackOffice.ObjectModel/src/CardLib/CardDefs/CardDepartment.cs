/*
 * Provides aliases and Guid identifiers for CardDepartment and its Main and System sections.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class CardDepartment
	{
		public const string Alias = "CardDepartment";
		public static readonly Guid ID = new Guid("70F092A3-5D8F-463A-99DD-1CDEF9E5AD00");

		#region Main sub-class
		public static class Main
		{
			public const string Alias = "Main";
			/// <summary>
			/// C# forbids a member named like its enclosing type, so this identifier is Main1 while
			/// its value stays "Main".
			/// </summary>
			public const string Main1 = "Main";
			public static readonly Guid ID = new Guid("B28660BF-BADE-4084-802A-03B1536291D0");
		}
		#endregion
		#region System sub-class
		public static class System
		{
			public const string Alias = "System";
			public const string State = "State";
			public const string Kind = "Kind";
			public static readonly Guid ID = new Guid("77A67CB8-3F2D-4CD9-8863-C397FC677B20");
		}
		#endregion
	}
}
