using System;

namespace CalleFen.Platform.Cards.Constants
{
	/// <summary>
	/// Ids of the saved views card and its sections. The section ids are given nowhere else; these
	/// fixed values are used everywhere the same.
	/// </summary>
	public static class SavedViewCard
	{
		public static readonly Guid ID = new Guid("17F8F0B3-7E93-45E9-B250-EED4E93F3FA3");

		/// <summary>The tree of view groups.</summary>
		public static class Groups
		{
			public static readonly Guid ID = new Guid("CBADFD53-9EE9-4CCA-B1FC-1F15C147BCD9");
		}

		/// <summary>The saved views of a group.</summary>
		public static class Views
		{
			public static readonly Guid ID = new Guid("6E74FA7E-B667-4816-BCBF-03B304C6F162");
		}
	}
}
