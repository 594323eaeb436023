using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the dictionary of extended folder types and its sections. They are given nowhere
	/// else; these fixed values are used everywhere the same.
	/// </summary>
	public static class FolderTypesCard
	{
		public static readonly Guid ID = new Guid("CC8F5542-89C9-41C1-8D54-41BDFB1CAF81");

		/// <summary>The folder types.</summary>
		public static class FolderTypes
		{
			public static readonly Guid ID = new Guid("B1D0E6A4-5F27-4C3B-9E8A-2D41F7C90A01");
		}

		/// <summary>The templates a folder type allows (a subsection of FolderTypes).</summary>
		public static class AllowedTemplates
		{
			public static readonly Guid ID = new Guid("B1D0E6A4-5F27-4C3B-9E8A-2D41F7C90A02");
		}

		/// <summary>The card types a folder type allows (a subsection of FolderTypes).</summary>
		public static class AllowedCardTypes
		{
			public static readonly Guid ID = new Guid("B1D0E6A4-5F27-4C3B-9E8A-2D41F7C90A03");
		}

		/// <summary>The views a folder type allows (a subsection of FolderTypes).</summary>
		public static class AllowedViews
		{
			public static readonly Guid ID = new Guid("B1D0E6A4-5F27-4C3B-9E8A-2D41F7C90A04");
		}
	}
}
