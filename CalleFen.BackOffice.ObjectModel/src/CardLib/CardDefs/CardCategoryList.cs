/*
 * Names CardCategoryList and its single Categories section, whose only field constant is
 * CategoryID, together with a Guid identifier for each.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class CardCategoryList
	{
		public const string Alias = "CardCategoryList";
		public static readonly System.Guid ID = new System.Guid("337CC874-BF87-4C70-A29B-F099F630B9F2");

		#region Categories sub-class
		public static class Categories
		{
			public const string Alias = "Categories";
			public const string CategoryID = "CategoryID";
			public static readonly System.Guid ID = new System.Guid("3412EAF0-AC33-429B-9E83-AE581AFB1D1E");
		}
		#endregion
	}
}
