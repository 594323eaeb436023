/*
 * String constants naming the navigator settings: an outer Name and one nested static class per
 * section, each giving the section's Name and the names of its entries.
 */
namespace CalleFen.Platform.Settings.Navigator
{
	public static class NavigatorSettings
	{
		public const string Name = "NavigatorSettings";

		/// <summary>
		/// Each section class pairs its own Name with its entry names, the same layout as the
		/// common settings constants.
		/// </summary>
		public static class Additional
		{
			public const string Name = "AdditionalSettings";

			public const string ThinClientServerAddress = "ThinClientServerAddress";
		}

		public static class Cards
		{
			public const string Name = "CardsSettings";

			public const string OpenReadOnlyByDefault = "OpenReadOnlyByDefault";

			public const string FirstCardCreateTryByClsid = "FirstCardCreateTryByClsid";

			public const string PreCacheCardTypes = "PreCacheCardTypes";
		}

		public static class SearchBox
		{
			public const string Name = "SearchBoxSettings";

			public const string SavedSearchQueriesCount = "SavedSearchQueriesCount";

			public const string QuickSearchMode = "QuickSearchMode";

			public const string SearchInCardsOfSelectedType = "SearchInCardsOfSelectedType";

			public const string SearchableCardTypes = "SearchableCardTypes";

			public const string ForbidUserChanges = "ForbidUserChanges";
		}

		public static class Folders
		{
			public const string Name = "FoldersSettings";

			public const string RefreshUnreadCountInVirtualFolders = "RefreshUnreadCountInVirtualFolders";

			/// <summary>
			/// The value ends in RefreshTimer and so differs from the field name; a name built from
			/// the field name would not match it.
			/// </summary>
			public const string VirtualFoldersRefreshUnreadCountTimer = "VirtualFoldersRefreshUnreadCountRefreshTimer";

			public const string UserHomeFolder = "UserHomeFolder";
		}

		public static class Feedback
		{
			public const string Name = "FeedbackSettings";

			public const string DoNotShowFeedbackForm = "DoNotShowFeedbackForm";
		}
	}
}
