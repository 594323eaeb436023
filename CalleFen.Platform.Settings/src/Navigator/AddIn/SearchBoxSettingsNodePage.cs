/*
 * Settings page for the search box. Initialize copies the shared SearchBoxSettings into the
 * controls and fills tvCardTypes from the user session. It disables controls when the page is
 * read-only, and disables the full-text group unless session properties turn full-text search on.
 * The tree's two adding handlers hide system libraries, libraries with no ordinary types, and
 * group, default or system types. They also pre-check the types found in the stored list.
 * ApplyChanges copies the controls back, rebuilds the list of searchable type ids and serializes
 * the settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.CardHost;
using ConvertHelper = CalleFen.Platform.Interop.ConvertHelper;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.Settings.Navigator.AddIn
{
	#region Private classes

	/// <summary>
	/// Страница узла расширения иерархии настройки, отображающая параметры строки поиска навигатора.
	/// </summary>
	internal sealed class SearchBoxSettingsNodePage : ExtensionPage
	{
		#region Private methods

		/// <summary>
		/// The settings object shared with SearchBoxSettingsNode; ApplyChanges writes edits
		/// straight into it.
		/// </summary>
		private SearchBoxSettings settings;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="settings">Параметры SearchBox.</param>
		public SearchBoxSettingsNodePage(SearchBoxSettings settings)
		{
			if (settings == null)
				throw Error.ArgumentNull("settings");

			this.settings = settings;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Инициализирует страницу расширения каталога.
		/// </summary>
		/// <param name="extensionNode">Узел расширения каталога, который вызывает страницу.</param>
		protected override void Initialize(ExtensionNode extensionNode)
		{
			base.Initialize(extensionNode);

			InitializeComponent();

			// NumericUpDown throws if the stored count falls outside the Minimum–Maximum range
			// applied from resources.
			numNumOfSavedSearchQueries.Value = settings.SavedFullTextSearchQueriesCount;
			// Each boolean drives a pair of radio buttons, one set to the value and the other to
			// its inverse, so exactly one button in each pair is checked.
			rbtnSearchByContains.Checked = !settings.QuickSearchMode;
			rbtnSearchByStartsWith.Checked = settings.QuickSearchMode;
			rbtnAllCardTypes.Checked = !settings.SearchInCardsOfSelectedType;
			rbtnSelectedCardTypes.Checked = settings.SearchInCardsOfSelectedType;
		    chkForbidUserChanges.Checked = settings.ForbidUserChanges;

			// tvCardTypes.Initialize throws if this service lookup returns null.
			var session = (UserSession) ExtensionNode.GetService(typeof(UserSession));

			// Building the tree raises the adding events handled below, which read settings to
			// choose the visible nodes and their check states.
			tvCardTypes.Initialize(session);

			Enabled = !ReadOnly;
			// A missing property counts as off; a present value that is not a bool makes the cast
			// throw.
			grpFulltextSearch.Enabled = !ReadOnly && session.Properties.Contains("FullTextSearchEnabled") &&
				(bool) session.Properties["FullTextSearchEnabled"].Value &&
				session.Properties.Contains("FullTextSearchCards") &&
				(bool) session.Properties["FullTextSearchCards"].Value;
		}

		/// <summary>
		/// Сохраняет изменения в параметрах.
		/// </summary>
		protected override bool ApplyChanges()
		{
			base.ApplyChanges();

			settings.SavedFullTextSearchQueriesCount = (int) numNumOfSavedSearchQueries.Value;
			settings.QuickSearchMode = rbtnSearchByStartsWith.Checked;
			settings.SearchInCardsOfSelectedType = rbtnSelectedCardTypes.Checked;
		    settings.ForbidUserChanges = chkForbidUserChanges.Checked;

			// For example, two checked types give "id1|id2|" with a trailing separator; with all
			// card types chosen, the string stays empty.
			var searchableCardTypes = new System.Text.StringBuilder();

			if (rbtnSelectedCardTypes.Checked)
			{
				foreach (TreeNode libraryNode in tvCardTypes.Nodes)
					foreach (TreeNode cardNode in libraryNode.Nodes)
						if (cardNode.Checked)
							searchableCardTypes.AppendFormat("{0}|", ConvertHelper.GuidToString(((CardType) cardNode.Tag).Id));
			}

			// Always overwritten, so switching to all types clears any list stored earlier.
			settings.SearchableCardTypes = searchableCardTypes.ToString();

			// Writes the settings to their group, then returns true to report success.
			settings.Serialize();
			return true;
		}

		private void rbtnAllCardTypes_CheckedChanged(object sender, EventArgs e)
		{
			// Together with the handler below, this keeps the tree usable only in selected-types
			// mode.
			tvCardTypes.Enabled = !rbtnAllCardTypes.Checked;
		}

		private void rbtnSelectedCardTypes_CheckedChanged(object sender, EventArgs e)
		{
			tvCardTypes.Enabled = rbtnSelectedCardTypes.Checked;
		}

		private void tvCardTypes_CardTypeTreeNodeAdding(object sender, CardTypeTreeNodeAddingEventArgs e)
		{
			// A type carrying any of the Group, Default or System flags is never shown; the others
			// start checked only in selected-types mode when the stored string contains their id.
			e.Cancel = (e.CardType.Flags & (CardTypeFlags.Group | CardTypeFlags.Default | CardTypeFlags.System)) != 0;
			if (!e.Cancel)
				e.Checked = settings.SearchInCardsOfSelectedType && settings.SearchableCardTypes.Contains(ConvertHelper.GuidToString(e.CardType.Id));
		}

		private void tvCardTypes_CardLibraryTreeNodeAdding(object sender, CardLibraryTreeNodeAddingEventArgs e)
		{
			// Libraries with either of the two system library ids are hidden.
			e.Cancel = (e.CardLibrary.Id == Constants.CardLibraries.SystemCardLibraryId
				|| e.CardLibrary.Id == Constants.CardLibraries.SystemManagedCardLibraryId);

			if (!e.Cancel)
			{
				// A library is kept only if at least one of its types passes the same flag test
				// used for types, so no empty library node appears.
				var existsCardType = false;

				foreach (CardType cardType in e.CardLibrary.CardTypes)
					if ((cardType.Flags & (CardTypeFlags.Group | CardTypeFlags.Default | CardTypeFlags.System)) == 0)
					{
						existsCardType = true;
						break;
					}

				if (!existsCardType)
					e.Cancel = true;
			}
		}
		#endregion

		#region Component designer generated code

		private GroupBox grpGeneralSettings;
		private NumericUpDown numNumOfSavedSearchQueries;
		private GroupBox grpQuickSearchMode;
		private RadioButton rbtnSearchByStartsWith;
		private RadioButton rbtnSearchByContains;
		private TableLayoutPanel tlpQuickSearchMode;
		private TableLayoutPanel tlpSearchString;
		private TableLayoutPanel tlpMain;
		private Label lblNumOfSavedSearchQueries;
		private GroupBox grpFulltextSearch;
		/// <summary>
		/// Filled in Initialize and read in ApplyChanges; InitializeComponent wires its two adding
		/// events to the handlers above.
		/// </summary>
		private CardsTreeView tvCardTypes;
		private RadioButton rbtnSelectedCardTypes;
		private RadioButton rbtnAllCardTypes;
		private CheckBox chkForbidUserChanges;
		private IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SearchBoxSettingsNodePage));
			this.grpGeneralSettings = new GroupBox();
			this.tlpSearchString = new TableLayoutPanel();
			this.lblNumOfSavedSearchQueries = new Label();
			this.numNumOfSavedSearchQueries = new NumericUpDown();
			this.grpQuickSearchMode = new GroupBox();
			this.tlpQuickSearchMode = new TableLayoutPanel();
			this.rbtnSearchByContains = new RadioButton();
			this.rbtnSearchByStartsWith = new RadioButton();
			this.tlpMain = new TableLayoutPanel();
			this.grpFulltextSearch = new GroupBox();
			this.chkForbidUserChanges = new CheckBox();
			this.rbtnSelectedCardTypes = new RadioButton();
			this.rbtnAllCardTypes = new RadioButton();
			this.tvCardTypes = new CardsTreeView();
			this.grpGeneralSettings.SuspendLayout();
			this.tlpSearchString.SuspendLayout();
			((ISupportInitialize) this.numNumOfSavedSearchQueries).BeginInit();
			this.grpQuickSearchMode.SuspendLayout();
			this.tlpQuickSearchMode.SuspendLayout();
			this.tlpMain.SuspendLayout();
			this.grpFulltextSearch.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpGeneralSettings
			// 
			resources.ApplyResources(this.grpGeneralSettings, "grpGeneralSettings");
			this.grpGeneralSettings.Controls.Add(this.tlpSearchString);
			this.grpGeneralSettings.Name = "grpGeneralSettings";
			this.grpGeneralSettings.TabStop = false;
			// 
			// tlpSearchString
			// 
			resources.ApplyResources(this.tlpSearchString, "tlpSearchString");
			this.tlpSearchString.Controls.Add(this.lblNumOfSavedSearchQueries, 0, 0);
			this.tlpSearchString.Controls.Add(this.numNumOfSavedSearchQueries, 1, 0);
			this.tlpSearchString.Name = "tlpSearchString";
			// 
			// lblNumOfSavedSearchQueries
			// 
			resources.ApplyResources(this.lblNumOfSavedSearchQueries, "lblNumOfSavedSearchQueries");
			this.lblNumOfSavedSearchQueries.Name = "lblNumOfSavedSearchQueries";
			// 
			// numNumOfSavedSearchQueries
			// 
			resources.ApplyResources(this.numNumOfSavedSearchQueries, "numNumOfSavedSearchQueries");
			this.numNumOfSavedSearchQueries.Name = "numNumOfSavedSearchQueries";
			// 
			// grpQuickSearchMode
			// 
			resources.ApplyResources(this.grpQuickSearchMode, "grpQuickSearchMode");
			this.grpQuickSearchMode.Controls.Add(this.tlpQuickSearchMode);
			this.grpQuickSearchMode.Name = "grpQuickSearchMode";
			this.grpQuickSearchMode.TabStop = false;
			// 
			// tlpQuickSearchMode
			// 
			resources.ApplyResources(this.tlpQuickSearchMode, "tlpQuickSearchMode");
			this.tlpQuickSearchMode.Controls.Add(this.rbtnSearchByContains, 0, 0);
			this.tlpQuickSearchMode.Controls.Add(this.rbtnSearchByStartsWith, 1, 0);
			this.tlpQuickSearchMode.Name = "tlpQuickSearchMode";
			// 
			// rbtnSearchByContains
			// 
			resources.ApplyResources(this.rbtnSearchByContains, "rbtnSearchByContains");
			this.rbtnSearchByContains.Name = "rbtnSearchByContains";
			this.rbtnSearchByContains.UseVisualStyleBackColor = true;
			// 
			// rbtnSearchByStartsWith
			// 
			resources.ApplyResources(this.rbtnSearchByStartsWith, "rbtnSearchByStartsWith");
			this.rbtnSearchByStartsWith.Name = "rbtnSearchByStartsWith";
			this.rbtnSearchByStartsWith.UseVisualStyleBackColor = true;
			// 
			// tlpMain
			// 
			resources.ApplyResources(this.tlpMain, "tlpMain");
			this.tlpMain.Controls.Add(this.grpGeneralSettings, 0, 0);
			this.tlpMain.Controls.Add(this.grpQuickSearchMode, 0, 2);
			this.tlpMain.Controls.Add(this.grpFulltextSearch, 0, 4);
			this.tlpMain.Name = "tlpMain";
			// 
			// grpFulltextSearch
			// 
			resources.ApplyResources(this.grpFulltextSearch, "grpFulltextSearch");
			this.grpFulltextSearch.Controls.Add(this.chkForbidUserChanges);
			this.grpFulltextSearch.Controls.Add(this.rbtnSelectedCardTypes);
			this.grpFulltextSearch.Controls.Add(this.rbtnAllCardTypes);
			this.grpFulltextSearch.Controls.Add(this.tvCardTypes);
			this.grpFulltextSearch.Name = "grpFulltextSearch";
			this.grpFulltextSearch.TabStop = false;
			// 
			// chkForbidUserChanges
			// 
			resources.ApplyResources(this.chkForbidUserChanges, "chkForbidUserChanges");
			this.chkForbidUserChanges.Name = "chkForbidUserChanges";
			this.chkForbidUserChanges.UseVisualStyleBackColor = true;
			// 
			// rbtnSelectedCardTypes
			// 
			resources.ApplyResources(this.rbtnSelectedCardTypes, "rbtnSelectedCardTypes");
			this.rbtnSelectedCardTypes.Name = "rbtnSelectedCardTypes";
			this.rbtnSelectedCardTypes.TabStop = true;
			this.rbtnSelectedCardTypes.UseVisualStyleBackColor = true;
			this.rbtnSelectedCardTypes.CheckedChanged += new EventHandler(this.rbtnSelectedCardTypes_CheckedChanged);
			// 
			// rbtnAllCardTypes
			// 
			resources.ApplyResources(this.rbtnAllCardTypes, "rbtnAllCardTypes");
			this.rbtnAllCardTypes.Name = "rbtnAllCardTypes";
			this.rbtnAllCardTypes.TabStop = true;
			this.rbtnAllCardTypes.UseVisualStyleBackColor = true;
			this.rbtnAllCardTypes.CheckedChanged += new EventHandler(this.rbtnAllCardTypes_CheckedChanged);
			// 
			// tvCardTypes
			// 
			resources.ApplyResources(this.tvCardTypes, "tvCardTypes");
			this.tvCardTypes.CheckBoxes = true;
			this.tvCardTypes.Name = "tvCardTypes";
			this.tvCardTypes.CardLibraryTreeNodeAdding += new EventHandler<CardLibraryTreeNodeAddingEventArgs>(this.tvCardTypes_CardLibraryTreeNodeAdding);
			this.tvCardTypes.CardTypeTreeNodeAdding += new EventHandler<CardTypeTreeNodeAddingEventArgs>(this.tvCardTypes_CardTypeTreeNodeAdding);
			// 
			// SearchBoxSettingsNodePage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tlpMain);
			this.Name = "SearchBoxSettingsNodePage";
			this.grpGeneralSettings.ResumeLayout(false);
			this.tlpSearchString.ResumeLayout(false);
			((ISupportInitialize) this.numNumOfSavedSearchQueries).EndInit();
			this.grpQuickSearchMode.ResumeLayout(false);
			this.tlpQuickSearchMode.ResumeLayout(false);
			this.tlpMain.ResumeLayout(false);
			this.grpFulltextSearch.ResumeLayout(false);
			this.grpFulltextSearch.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}



	#endregion
}
