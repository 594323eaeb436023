using System;
using System.ComponentModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Navigator
{
	/// <summary>
	/// The settings of the navigator's search box (group <see cref="NavigatorSettings.SearchBox.Name"/>).
	/// </summary>
	public sealed class SearchBoxSettings : PropertyObject
	{
		private int savedFullTextSearchQueriesCount = 10;
		private string searchableCardTypes = String.Empty;

		public SearchBoxSettings(SettingGroup group) : base(group) { }

		/// <summary>How many full-text queries the search box keeps.</summary>
		[ExtensionSetting(NavigatorSettings.SearchBox.SavedSearchQueriesCount)]
		[DefaultValue(10)]
		public int SavedFullTextSearchQueriesCount
		{
			get { return savedFullTextSearchQueriesCount; }
			set { savedFullTextSearchQueriesCount = value; }
		}

		/// <summary>Whether the quick search finds values that start with the text (else those that contain it).</summary>
		[ExtensionSetting(NavigatorSettings.SearchBox.QuickSearchMode)]
		[DefaultValue(false)]
		public bool QuickSearchMode { get; set; }

		/// <summary>Whether the full-text search looks only in the cards of <see cref="SearchableCardTypes"/>.</summary>
		[ExtensionSetting(NavigatorSettings.SearchBox.SearchInCardsOfSelectedType)]
		[DefaultValue(false)]
		public bool SearchInCardsOfSelectedType { get; set; }

		/// <summary>The card types the full-text search looks in, each id in braces followed by "|".</summary>
		[ExtensionSetting(NavigatorSettings.SearchBox.SearchableCardTypes)]
		public string SearchableCardTypes
		{
			get { return searchableCardTypes; }
			set { searchableCardTypes = value ?? String.Empty; }
		}

		/// <summary>Whether users may not change these settings for themselves.</summary>
		[ExtensionSetting(NavigatorSettings.SearchBox.ForbidUserChanges)]
		[DefaultValue(false)]
		public bool ForbidUserChanges { get; set; }
	}
}
