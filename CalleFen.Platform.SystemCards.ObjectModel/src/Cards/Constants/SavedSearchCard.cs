using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the saved searches card and its sections. The Groups and Layouts ids are given nowhere
	/// else; these fixed values are used everywhere the same.
	/// </summary>
	public static class SavedSearchCard
	{
		public static readonly Guid ID = new Guid("05E4BE46-6304-42A7-A780-FD07F7541AF0");

		/// <summary>The tree of query groups.</summary>
		public static class Groups
		{
			public static readonly Guid ID = new Guid("5336288A-47C2-446D-A45C-B3A68C74E6BA");
		}

		/// <summary>The saved queries of a group.</summary>
		public static class Queries
		{
			public static readonly Guid ID = new Guid("FB2AC41F-1911-4F7C-B631-18CFAEB311BD");
		}

		/// <summary>The report layouts of a query.</summary>
		public static class Layouts
		{
			public static readonly Guid ID = new Guid("DE608F98-B04A-4917-8AC9-B317225F87BA");
		}
	}
}
