/*
 * Wizard dialog that edits an InfoRowDataSource over three pages: choosing a session source,
 * choosing a view, then choosing where rows come from (card type, folder, recycle bin or search)
 * along with the archived, deleted and hidden flags. Page and radio-button handlers set up the
 * later controls from the session held by sessionSourcePanel, so the session page must be
 * completed first, and leaving it is cancelled until a source is chosen. Nothing is written to the
 * data source until the wizard finishes, when the chosen values are copied over and the dialog
 * closes with OK; cancelling closes with Cancel.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	/// <summary>
	/// Форма мастера конфигурирования RowDataSource.
	/// </summary>
    internal sealed class InfoRowDataSourceWizardForm : Form
    {
		#region Constructors

		/// <summary>
		/// Создает новый экземпляр <see cref="InfoRowDataSourceWizardForm"/>.
		/// </summary>
		/// <param name="dataSource">Редактируемый источник данных</param>
		/// <param name="container">Контейнер источникова данных</param>
		/// <exception cref="ArgumentNullException">Если один из параметров равен <b>null</b></exception>
		public InfoRowDataSourceWizardForm(InfoRowDataSource dataSource, IContainer container)
		{
			// Both arguments are checked before InitializeComponent, so a null never reaches the
			// handlers that use these fields.
			if (dataSource == null)
				throw Error.ArgumentNull("dataSource");
			if (container == null)
				throw Error.ArgumentNull("container");

			this.dataSource = dataSource;
			this.container = container;

			InitializeComponent();
		}

		#endregion

		#region Event handlers

		private void sessionPage_BeforeEnter(object sender, EventArgs e)
		{
			// Loads the session source panel from the container each time this page is shown.
			sessionSourcePanel.Initialize(container);
		}

		private void sessionPage_BeforeLeave(object sender, CancelEventArgs e)
		{
			// Later pages read sessionSourcePanel.SessionSource without a null check, so leaving
			// this page is cancelled and an error is shown until a source is chosen.
			if (sessionSourcePanel.SessionSource == null)
			{
                UIServiceHelper.ShowError(Site, Resources.Error_DataSource_SpecifySessionSource);
				e.Cancel = true;
			}
		}

		private void viewPage_BeforeEnter(object sender, EventArgs e)
		{
			// A failure while loading views is shown to the user instead of escaping the
			// page-enter event.
			try
			{
				SessionSource sessionSource = sessionSourcePanel.SessionSource;
				viewSearch.Initialize(sessionSource.Session);
			}
            catch (Exception ex)
			{
                UIServiceHelper.ShowError(Site, ex);
			}
		}

        private void viewSourcePage_BeforeEnter(object sender, EventArgs e)
        {
            // Each entry into this page resets the choice to card type; if that button is already
            // checked, no CheckedChanged fires and the panels keep their state.
            rbtnCardType.Checked = true;
        }

		private void rbtnCardType_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshControls();
			// CheckedChanged also fires when the button is unchecked; the empty-tree guard means
			// card types are loaded from the session only while the tree has no nodes.
			if (cardsTreeView.Nodes.Count == 0)
			{
				try
				{
					SessionSource sessionSource = sessionSourcePanel.SessionSource;
					cardsTreeView.Initialize(sessionSource.Session);
				}
                catch (Exception ex)
				{
                    UIServiceHelper.ShowError(Site, ex);
				}
			}
		}

		private void rbtnFolder_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshControls();
		}

		private void rbtnRecycleBin_CheckedChanged(object sender, System.EventArgs e)
		{
			RefreshControls();
		}

		private void rbtnSearch_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unlike the card tree, the search panel is initialized on every change of this
			// button, whether it is being checked or unchecked.
			RefreshControls();
			try
			{
				SessionSource sessionSource = sessionSourcePanel.SessionSource;
				searchQueryPanel.Initialize(sessionSource.Session);
			}
            catch (Exception ex)
			{
                UIServiceHelper.ShowError(Site, ex);
			}
		}

		private void btnSelectFolder_Click(object sender, System.EventArgs e)
		{
			try
			{
				SessionSource sessionSource = sessionSourcePanel.SessionSource;
				Guid selectedFolder = sessionSource.CardHost.SelectFolder(Resources.InfoRowDataSource_SelectFolder);
				// An empty Guid from SelectFolder is taken as no selection, leaving the text box
				// and its tag as they were.
				if (selectedFolder != Guid.Empty)
				{
					// Walks the folder card's dictionary data by card type, section and row ids to
					// reach the root folder row, whose descendants GetFolderName searches.
					ObjectManager.RowData foldersData = sessionSource.Session.CardManager.GetDictionaryData(FolderCardInfo.CardTypeId).Sections[FolderCardInfo.SectionFoldersId].Rows[FolderCardInfo.FoldersId];
					txtFolderItem.Text = GetFolderName(selectedFolder, foldersData);
					// The Guid kept in Tag is what the finish handler stores as ItemId; the text
					// is only for display.
					txtFolderItem.Tag = selectedFolder;
				}
			}
            catch (Exception ex)
			{
                UIServiceHelper.ShowError(Site, ex);
			}
		}

		private void wizardControl_WizardFinished(object sender, System.EventArgs e)
		{
			dataSource.ShowArchived = chkShowArchived.Checked;
			dataSource.ShowDeleted = chkShowDeleted.Checked;
			dataSource.ShowHidden = chkShowHidden.Checked;
			dataSource.SessionSource = sessionSourcePanel.SessionSource;
			dataSource.ViewId = viewSearch.Id;
			dataSource.ViewQuery = viewSearch.Query;
			if (rbtnCardType.Checked)
			{
				dataSource.ViewSourceType = ViewSourceType.CardType;
				dataSource.ItemId = cardsTreeView.CardTypeId;
			}
			else if (rbtnFolder.Checked)
			{
				dataSource.ViewSourceType = ViewSourceType.Folder;
				// If no folder was picked through the button, Tag holds no Guid and the id is
				// parsed from the text box instead.
				dataSource.ItemId = txtFolderItem.Tag is Guid ? (Guid)txtFolderItem.Tag : ConvertHelper.StringToGuid(txtFolderItem.Text);
			}
			else if (rbtnRecycleBin.Checked)
			{
				// The recycle bin needs no item, so ItemId keeps whatever value it had before.
				dataSource.ViewSourceType = ViewSourceType.RecycleBin;
			}
			else if (rbtnSearch.Checked)
			{
				dataSource.ViewSourceType = ViewSourceType.Search;
				dataSource.SearchQuery = searchQueryPanel.Query;
				dataSource.SearchQueryId = searchQueryPanel.Id;
			}
			// Setting DialogResult before Close makes ShowDialog in the callers return OK.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void wizardControl_WizardCanceled(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void sessionSourcePanel_SessionSourceChanged(object sender, System.EventArgs e)
		{
			// Views and search queries belong to the previous session, so both query panels are
			// reset when the source changes.
			viewSearch.Reset();
			searchQueryPanel.Reset();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Depth-first search below foldersData for the row whose Id equals selectedFolder,
		/// returning its Name value, or an empty string if no descendant matches. For root, A, B
		/// nested in that order, looking for B checks A, recurses into A, finds B and returns its
		/// name, and the non-empty result stops the loop at each level.
		/// </summary>
		private string GetFolderName(Guid selectedFolder, ObjectManager.RowData foldersData)
		{
			string result = string.Empty;
			foreach (ObjectManager.RowData innerData in foldersData.ChildRows)
			{
				result = innerData.Id.Equals(selectedFolder) ? (string)innerData[FolderCardInfo.FolderName] : GetFolderName(selectedFolder, innerData);
				if (!string.IsNullOrEmpty(result))
					break;
			}
			return result;
		}

		private void RefreshControls()
		{
			// Only the panel matching the checked source button is shown; the others are hidden.
			panelCardType.Visible = rbtnCardType.Checked;
			panelFolder.Visible = rbtnFolder.Checked;
			panelRecycleBin.Visible = rbtnRecycleBin.Checked;
			panelSearch.Visible = rbtnSearch.Checked;
		}

		/// <summary>
		/// Освобождение ресурсов экземпляра <see cref="InfoRowDataSourceWizardForm"/>.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Private stuff

		/// <summary>
		/// The data source being edited; its properties are assigned only in
		/// wizardControl_WizardFinished.
		/// </summary>
		private InfoRowDataSource dataSource;
		/// <summary>
		/// Designer container handed to sessionSourcePanel.Initialize whenever the session page is
		/// entered.
		/// </summary>
		private IContainer container;

		#endregion

		#region Auto-generated stuff

		private IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoRowDataSourceWizardForm));
			this.panelFolder = new CalleFen.Platform.WinForms.DataSource.Design.ViewSourcePanel();
			this.txtFolderItem = new System.Windows.Forms.TextBox();
			this.btnSelectFolder = new System.Windows.Forms.Button();
			this.panelRecycleBin = new CalleFen.Platform.WinForms.DataSource.Design.ViewSourcePanel();
			this.panelSearch = new CalleFen.Platform.WinForms.DataSource.Design.ViewSourcePanel();
			this.searchQueryPanel = new CalleFen.Platform.WinForms.DataSource.Design.SearchQueryPanel();
			this.wizardControl = new CalleFen.Platform.WinForms.Controls.WizardControl();
			this.sessionPage = new CalleFen.Platform.WinForms.Controls.WizardPage();
			this.panel = new System.Windows.Forms.Panel();
			this.sessionSourcePanel = new CalleFen.Platform.WinForms.DataSource.Design.SessionSourcePanel();
			this.viewPage = new CalleFen.Platform.WinForms.Controls.WizardPage();
			this.viewSearch = new CalleFen.Platform.WinForms.DataSource.Design.SearchQueryPanel();
			this.viewSourcePage = new CalleFen.Platform.WinForms.Controls.WizardPage();
			this.panelCardType = new CalleFen.Platform.WinForms.DataSource.Design.ViewSourcePanel();
			this.cardsTreeView = new CalleFen.Platform.WinForms.DataSource.Design.CardsTreeView();
			this.panelOptions = new System.Windows.Forms.Panel();
			this.chkShowArchived = new System.Windows.Forms.CheckBox();
			this.chkShowDeleted = new System.Windows.Forms.CheckBox();
			this.chkShowHidden = new System.Windows.Forms.CheckBox();
			this.grpViewSource = new System.Windows.Forms.GroupBox();
			this.rbtnSearch = new System.Windows.Forms.RadioButton();
			this.rbtnFolder = new System.Windows.Forms.RadioButton();
			this.rbtnRecycleBin = new System.Windows.Forms.RadioButton();
			this.rbtnCardType = new System.Windows.Forms.RadioButton();
			this.panelFolder.SuspendLayout();
			this.panelSearch.SuspendLayout();
			this.wizardControl.SuspendLayout();
			this.sessionPage.SuspendLayout();
			this.panel.SuspendLayout();
			this.viewPage.SuspendLayout();
			this.viewSourcePage.SuspendLayout();
			this.panelCardType.SuspendLayout();
			this.panelOptions.SuspendLayout();
			this.grpViewSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelFolder
			// 
			resources.ApplyResources(this.panelFolder, "panelFolder");
			this.panelFolder.Controls.Add(this.txtFolderItem);
			this.panelFolder.Controls.Add(this.btnSelectFolder);
			this.panelFolder.Name = "panelFolder";
			// 
			// txtFolderItem
			// 
			resources.ApplyResources(this.txtFolderItem, "txtFolderItem");
			this.txtFolderItem.Name = "txtFolderItem";
			this.txtFolderItem.ReadOnly = true;
			// 
			// btnSelectFolder
			// 
			resources.ApplyResources(this.btnSelectFolder, "btnSelectFolder");
			this.btnSelectFolder.Name = "btnSelectFolder";
			this.btnSelectFolder.UseVisualStyleBackColor = true;
			this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
			// 
			// panelRecycleBin
			// 
			resources.ApplyResources(this.panelRecycleBin, "panelRecycleBin");
			this.panelRecycleBin.Name = "panelRecycleBin";
			// 
			// panelSearch
			// 
			resources.ApplyResources(this.panelSearch, "panelSearch");
			this.panelSearch.Controls.Add(this.searchQueryPanel);
			this.panelSearch.Name = "panelSearch";
			// 
			// searchQueryPanel
			// 
			resources.ApplyResources(this.searchQueryPanel, "searchQueryPanel");
			this.searchQueryPanel.Name = "searchQueryPanel";
			this.searchQueryPanel.SearchSavedViews = false;
			// 
			// wizardControl
			// 
			this.wizardControl.Controls.Add(this.sessionPage);
			this.wizardControl.Controls.Add(this.viewPage);
			this.wizardControl.Controls.Add(this.viewSourcePage);
			resources.ApplyResources(this.wizardControl, "wizardControl");
			this.wizardControl.Name = "wizardControl";
			this.wizardControl.WizardCanceled += new System.EventHandler(this.wizardControl_WizardCanceled);
			this.wizardControl.WizardFinished += new System.EventHandler(this.wizardControl_WizardFinished);
			// 
			// sessionPage
			// 
			this.sessionPage.Controls.Add(this.panel);
			this.sessionPage.Name = "sessionPage";
			resources.ApplyResources(this.sessionPage, "sessionPage");
			this.sessionPage.Leaving += new System.ComponentModel.CancelEventHandler(this.sessionPage_BeforeLeave);
			this.sessionPage.Entering += new System.EventHandler(this.sessionPage_BeforeEnter);
			// 
			// panel
			// 
			this.panel.Controls.Add(this.sessionSourcePanel);
			resources.ApplyResources(this.panel, "panel");
			this.panel.Name = "panel";
			// 
			// sessionSourcePanel
			// 
			resources.ApplyResources(this.sessionSourcePanel, "sessionSourcePanel");
			this.sessionSourcePanel.Name = "sessionSourcePanel";
			this.sessionSourcePanel.Tag = "";
			this.sessionSourcePanel.SessionSourceChanged += new System.EventHandler(this.sessionSourcePanel_SessionSourceChanged);
			// 
			// viewPage
			// 
			this.viewPage.Controls.Add(this.viewSearch);
			this.viewPage.Name = "viewPage";
			resources.ApplyResources(this.viewPage, "viewPage");
			this.viewPage.Entering += new System.EventHandler(this.viewPage_BeforeEnter);
			// 
			// viewSearch
			// 
			resources.ApplyResources(this.viewSearch, "viewSearch");
			this.viewSearch.Name = "viewSearch";
			this.viewSearch.SearchSavedViews = true;
			// 
			// viewSourcePage
			// 
			this.viewSourcePage.Controls.Add(this.panelCardType);
			this.viewSourcePage.Controls.Add(this.panelFolder);
			this.viewSourcePage.Controls.Add(this.panelRecycleBin);
			this.viewSourcePage.Controls.Add(this.panelSearch);
			this.viewSourcePage.Controls.Add(this.panelOptions);
			this.viewSourcePage.Controls.Add(this.grpViewSource);
			this.viewSourcePage.Name = "viewSourcePage";
			resources.ApplyResources(this.viewSourcePage, "viewSourcePage");
			this.viewSourcePage.Entering += new System.EventHandler(this.viewSourcePage_BeforeEnter);
			// 
			// panelCardType
			// 
			resources.ApplyResources(this.panelCardType, "panelCardType");
			this.panelCardType.Controls.Add(this.cardsTreeView);
			this.panelCardType.Name = "panelCardType";
			// 
			// cardsTreeView
			// 
			resources.ApplyResources(this.cardsTreeView, "cardsTreeView");
			this.cardsTreeView.HideSelection = false;
			this.cardsTreeView.Name = "cardsTreeView";
			this.cardsTreeView.ShowSections = false;
			// 
			// panelOptions
			// 
			resources.ApplyResources(this.panelOptions, "panelOptions");
			this.panelOptions.Controls.Add(this.chkShowArchived);
			this.panelOptions.Controls.Add(this.chkShowDeleted);
			this.panelOptions.Controls.Add(this.chkShowHidden);
			this.panelOptions.Name = "panelOptions";
			// 
			// chkShowArchived
			// 
			resources.ApplyResources(this.chkShowArchived, "chkShowArchived");
			this.chkShowArchived.Name = "chkShowArchived";
			this.chkShowArchived.UseVisualStyleBackColor = true;
			// 
			// chkShowDeleted
			// 
			resources.ApplyResources(this.chkShowDeleted, "chkShowDeleted");
			this.chkShowDeleted.Name = "chkShowDeleted";
			this.chkShowDeleted.UseVisualStyleBackColor = true;
			// 
			// chkShowHidden
			// 
			resources.ApplyResources(this.chkShowHidden, "chkShowHidden");
			this.chkShowHidden.Name = "chkShowHidden";
			this.chkShowHidden.UseVisualStyleBackColor = true;
			// 
			// grpViewSource
			// 
			resources.ApplyResources(this.grpViewSource, "grpViewSource");
			this.grpViewSource.Controls.Add(this.rbtnSearch);
			this.grpViewSource.Controls.Add(this.rbtnFolder);
			this.grpViewSource.Controls.Add(this.rbtnRecycleBin);
			this.grpViewSource.Controls.Add(this.rbtnCardType);
			this.grpViewSource.Name = "grpViewSource";
			this.grpViewSource.TabStop = false;
			// 
			// rbtnSearch
			// 
			resources.ApplyResources(this.rbtnSearch, "rbtnSearch");
			this.rbtnSearch.Name = "rbtnSearch";
			this.rbtnSearch.TabStop = true;
			this.rbtnSearch.UseVisualStyleBackColor = true;
			this.rbtnSearch.CheckedChanged += new System.EventHandler(this.rbtnSearch_CheckedChanged);
			// 
			// rbtnFolder
			// 
			resources.ApplyResources(this.rbtnFolder, "rbtnFolder");
			this.rbtnFolder.Name = "rbtnFolder";
			this.rbtnFolder.TabStop = true;
			this.rbtnFolder.UseVisualStyleBackColor = true;
			this.rbtnFolder.CheckedChanged += new System.EventHandler(this.rbtnFolder_CheckedChanged);
			// 
			// rbtnRecycleBin
			// 
			resources.ApplyResources(this.rbtnRecycleBin, "rbtnRecycleBin");
			this.rbtnRecycleBin.Name = "rbtnRecycleBin";
			this.rbtnRecycleBin.TabStop = true;
			this.rbtnRecycleBin.UseVisualStyleBackColor = true;
			this.rbtnRecycleBin.CheckedChanged += new System.EventHandler(this.rbtnRecycleBin_CheckedChanged);
			// 
			// rbtnCardType
			// 
			resources.ApplyResources(this.rbtnCardType, "rbtnCardType");
			this.rbtnCardType.Name = "rbtnCardType";
			this.rbtnCardType.TabStop = true;
			this.rbtnCardType.UseVisualStyleBackColor = true;
			this.rbtnCardType.CheckedChanged += new System.EventHandler(this.rbtnCardType_CheckedChanged);
			// 
			// InfoRowDataSourceWizardForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.wizardControl);
			this.Name = "InfoRowDataSourceWizardForm";
			this.panelFolder.ResumeLayout(false);
			this.panelFolder.PerformLayout();
			this.panelSearch.ResumeLayout(false);
			this.panelSearch.PerformLayout();
			this.wizardControl.ResumeLayout(false);
			this.sessionPage.ResumeLayout(false);
			this.panel.ResumeLayout(false);
			this.viewPage.ResumeLayout(false);
			this.viewSourcePage.ResumeLayout(false);
			this.panelCardType.ResumeLayout(false);
			this.panelCardType.PerformLayout();
			this.panelOptions.ResumeLayout(false);
			this.panelOptions.PerformLayout();
			this.grpViewSource.ResumeLayout(false);
			this.grpViewSource.PerformLayout();
			this.ResumeLayout(false);
		}

		private CheckBox chkShowArchived;
		private CheckBox chkShowDeleted;
		private CheckBox chkShowHidden;
		private GroupBox grpViewSource;
		private Button btnSelectFolder;
		private RadioButton rbtnSearch;
		private RadioButton rbtnFolder;
		private RadioButton rbtnRecycleBin;
		private RadioButton rbtnCardType;
		private TextBox txtFolderItem;
		private Panel panelOptions;
		private Panel panel;
        private Controls.WizardControl wizardControl;
        private Controls.WizardPage viewSourcePage;
        private Controls.WizardPage viewPage;
        private Controls.WizardPage sessionPage;
		private ViewSourcePanel panelFolder;
		private ViewSourcePanel panelRecycleBin;
		private ViewSourcePanel panelSearch;
        private ViewSourcePanel panelCardType;
        private CardsTreeView cardsTreeView;
        private SearchQueryPanel viewSearch;
        private SearchQueryPanel searchQueryPanel;
        private SessionSourcePanel sessionSourcePanel;
		#endregion

        /// <summary>
        /// Ids used to reach the folder rows in the dictionary data, and the column name read from
        /// each folder row.
        /// </summary>
        private static class FolderCardInfo
        {
            public const string FolderName = "Name";
            public static readonly Guid
                CardTypeId = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2"),
                SectionFoldersId = new Guid("FE27631D-EEEA-4E2E-A04C-D4351282FB55"),
                FoldersId = new Guid("FFFFFFFF-FFFF-0003-FFFF-000000000000");
        }
    }
}
