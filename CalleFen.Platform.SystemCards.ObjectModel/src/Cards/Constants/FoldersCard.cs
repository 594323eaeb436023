using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the folders card and its sections; they must match the ids the database stores.
	/// </summary>
	public static class FoldersCard
	{
		public static readonly Guid ID = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");

		/// <summary>The folder tree.</summary>
		public static class Folders
		{
			public static readonly Guid ID = new Guid("FE27631D-EEEA-4E2E-A04C-D4351282FB55");
		}
	}
}
