using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CardSection = CalleFen.Platform.ObjectManager.Metadata.Section;
using CalleFen.Platform.WinForms.Controls;
using System.Collections.Generic;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
	internal sealed class RowDataSourceWizardForm : Form
	{
		#region Переменные
		private RowDataSource dataSource;
		private IContainer container;
		private Guid cardInstanceId;
		private bool showConnectionError;
		#endregion

		#region Конструкторы
		public RowDataSourceWizardForm(RowDataSource dataSource, IContainer container)
		{
			if (dataSource == null)
				throw Error.ArgumentNull("dataSource");
			if (container == null)
				throw Error.ArgumentNull("container");

			this.dataSource = dataSource;
			this.container = container;
			this.InitializeComponent();
		}
		#endregion

		#region События
		#region sessionPage_BeforeEnter
		private void sessionPage_BeforeEnter(object sender, EventArgs e)
		{
			this.sessionSourcePanel.Initialize(this.container);
		}
		#endregion

		#region sessionPage_BeforeLeave
		private void sessionPage_BeforeLeave(object sender, CancelEventArgs e)
		{
			SessionSource sessionSource = this.sessionSourcePanel.SessionSource;
			if (sessionSource == null)
			{
				UIServiceHelper.ShowError(this.Site, global::CalleFen.Platform.Resources.Error_DataSource_SpecifySessionSource);
				e.Cancel = true;
				return;
			}
			this.showConnectionError = sessionSource.Session == null;
		}
		#endregion

		#region sectionPage_BeforeEnter
		private void sectionPage_BeforeEnter(object sender, System.EventArgs e)
		{
			SessionSource source = this.sessionSourcePanel.SessionSource;
			this.helperPanel.Enabled = source.Session != null;

			if (source.Session != null)
			{
				this.cardsTreeView.Initialize(source.Session);
			}
			else if (this.showConnectionError)
			{
				UIServiceHelper.ShowMessage(this.Site, global::CalleFen.Platform.Resources.Error_RowDataSourceWizardForm_InvalidConnectionSettings);
				this.showConnectionError = false;
			}
		}
		#endregion

		#region sectionPage_BeforeLeave
		private void sectionPage_BeforeLeave(object sender, CancelEventArgs e)
		{
			if ((this.sessionSourcePanel.SessionSource.Session != null) && (this.cardsTreeView.SectionTypeId == Guid.Empty))
			{
				UIServiceHelper.ShowError(this.Site, global::CalleFen.Platform.Resources.Error_RowDataSourceWizardForm_SpecifyCardSection);
				e.Cancel = true;
			}
		}
		#endregion

		#region chkQuery_CheckedChanged
		private void chkQuery_CheckedChanged(object sender, EventArgs e)
		{
			if (this.chkQuery.Checked)
				this.wizardControl.WizardPages.Add(this.queryPage);
			else
				this.wizardControl.WizardPages.Remove(this.queryPage);
		}
		#endregion

		#region cardInstancePage_BeforeEnter
		private void cardInstancePage_BeforeEnter(object sender, System.EventArgs e)
		{
			this.infoPanel.Enabled = this.sessionSourcePanel.SessionSource.Session != null;
			this.grpCardInstance.Enabled = !this.cardsTreeView.DictionarySelected;

			this.lblCaption.Text = this.cardsTreeView.DictionarySelected
				? global::CalleFen.Platform.Resources.RowDataSource_DictionarySelected
				: global::CalleFen.Platform.Resources.RowDataSource_CardSelected;

			if (this.cardsTreeView.DictionarySelected)
			{
				UserSession session = this.sessionSourcePanel.SessionSource.Session;
				if (session != null)
				{
					CardType cardType = session.CardManager.CardTypes[this.cardsTreeView.CardTypeId];
					this.txtInstance.Text = cardType.Name;
					this.txtCardId.Text = ConvertHelper.GuidToString(this.cardsTreeView.CardTypeId);
				}
			}
		}
		#endregion

		#region btnSelectCard_Click
		private void btnSelectCard_Click(object sender, EventArgs e)
		{
			try
			{
				SessionSource sessionSource = this.sessionSourcePanel.SessionSource;
				UserSession session = sessionSource.Session;

				string filter = string.Format(CultureInfo.InvariantCulture,
				   global::CalleFen.Platform.Resources.RowDataSource_CardTypeFilter,
				   ConvertHelper.GuidToString(this.cardsTreeView.CardTypeId));

			    this.cardInstanceId = sessionSource.CardHost.SelectCard(
			        global::CalleFen.Platform.Resources.RowDataSource_SelectCard, filter);

			    if (this.cardInstanceId != Guid.Empty)
				{
					CardData cardData = session.CardManager.GetCardData(this.cardInstanceId);
					this.txtInstance.Text = cardData.Description;
					this.txtCardId.Text = ConvertHelper.GuidToString(this.cardInstanceId);
				}
				else
				{
					this.txtInstance.Text = this.txtCardId.Text = string.Empty;
				}
			}
			catch (Exception ex)
			{
				UIServiceHelper.ShowError(this.Site, ex);
			}
		}
		#endregion

		#region queryPage_BeforeEnter
		private void queryPage_BeforeEnter(object sender, System.EventArgs e)
		{
			SessionSource sessionSource = this.sessionSourcePanel.SessionSource;
			this.searchQueryPanel.Enabled = sessionSource.Session != null;
			if (sessionSource.Session != null)
			{
				try
				{
					this.searchQueryPanel.Initialize(sessionSource.Session);
				}
				catch (Exception ex)
				{
					UIServiceHelper.ShowError(this.Site, ex);
				}
			}
		}
		#endregion

		#region wizardControl_WizardFinished
		private void wizardControl_WizardFinished(object sender, System.EventArgs e)
		{
			bool okToClose = true;

			if (this.sessionSourcePanel.SessionSource.Session != null)
			{
				if ((this.cardInstanceId == Guid.Empty) && (!this.cardsTreeView.DictionarySelected) && (!this.chkRuntimeCard.Checked))
				{
					UIServiceHelper.ShowError(this.Site, global::CalleFen.Platform.Resources.Error_RowDataSourceWizardForm_SpecifyCardId);
					okToClose = false;
				}
				else if (this.cardsTreeView.SectionTypeId == Guid.Empty)
				{
					UIServiceHelper.ShowError(this.Site, global::CalleFen.Platform.Resources.Error_RowDataSourceWizardForm_SpecifyCardSection);
					okToClose = false;
				}
			}

			this.dataSource.CardInstanceId = this.cardInstanceId;
			this.dataSource.SessionSource = this.sessionSourcePanel.SessionSource;
			this.dataSource.SectionTypeId = this.cardsTreeView.SectionTypeId;
			this.dataSource.CardTypeId = this.cardsTreeView.CardTypeId;
			this.dataSource.FromDictionary = this.cardsTreeView.DictionarySelected;
			this.dataSource.GetAllRows = this.chkGetAllRows.Checked;

			this.dataSource.UseRuntimeCard = this.chkRuntimeCard.Checked;

			if (this.chkQuery.Checked)
				this.dataSource.SearchQuery = this.searchQueryPanel.Query;

			if (this.sessionSourcePanel.SessionSource.Session == null)
				okToClose = UIServiceHelper.ShowMessage(Site, Resources.Error_RowDataSourceWizardForm_InvalidDataSourceSettings,
				  Resources.MessageBox_WarningCaption, MessageBoxButtons.YesNo) == DialogResult.Yes;

			if (okToClose)
			{
				DialogResult = DialogResult.OK;
				this.Close();
			}
		}
		#endregion

		#region wizardControl_WizardCanceled
		private void wizardControl_WizardCanceled(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
                components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(RowDataSourceWizardForm));
            this.wizardControl = new global::CalleFen.Platform.WinForms.Controls.WizardControl();
            this.sessionPage = new global::CalleFen.Platform.WinForms.Controls.WizardPage();
            this.panel = new global::System.Windows.Forms.Panel();
            this.sessionSourcePanel = new global::CalleFen.Platform.WinForms.DataSource.Design.SessionSourcePanel();
            this.sectionPage = new global::CalleFen.Platform.WinForms.Controls.WizardPage();
            this.helperPanel = new global::System.Windows.Forms.Panel();
            this.chkGetAllRows = new global::System.Windows.Forms.CheckBox();
            this.cardsTreeView = new global::CalleFen.Platform.WinForms.DataSource.Design.CardsTreeView();
            this.chkQuery = new global::System.Windows.Forms.CheckBox();
            this.cardInstancePage = new global::CalleFen.Platform.WinForms.Controls.WizardPage();
            this.infoPanel = new global::System.Windows.Forms.Panel();
            this.lblCaption = new global::System.Windows.Forms.Label();
            this.grpCardInstance = new global::System.Windows.Forms.GroupBox();
            this.lblCardId = new global::System.Windows.Forms.Label();
            this.lblDigest = new global::System.Windows.Forms.Label();
            this.txtCardId = new global::System.Windows.Forms.TextBox();
            this.btnSelectCard = new global::System.Windows.Forms.Button();
            this.txtInstance = new global::System.Windows.Forms.TextBox();
            this.chkRuntimeCard = new global::System.Windows.Forms.CheckBox();
            this.queryPage = new global::CalleFen.Platform.WinForms.Controls.WizardPage();
            this.searchQueryPanel = new global::CalleFen.Platform.WinForms.DataSource.Design.SearchQueryPanel();

            this.wizardControl.SuspendLayout();
            this.sessionPage.SuspendLayout();
            this.panel.SuspendLayout();
            this.sectionPage.SuspendLayout();
            this.helperPanel.SuspendLayout();
            this.cardInstancePage.SuspendLayout();
            this.infoPanel.SuspendLayout();
            this.grpCardInstance.SuspendLayout();
            this.queryPage.SuspendLayout();
            this.SuspendLayout();

            // wizardControl
            this.wizardControl.Controls.Add(this.sessionPage);
            this.wizardControl.Controls.Add(this.sectionPage);
            this.wizardControl.Controls.Add(this.cardInstancePage);
            resources.ApplyResources(this.wizardControl, "wizardControl");
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.WizardCanceled += new global::System.EventHandler(this.wizardControl_WizardCanceled);
            this.wizardControl.WizardFinished += new global::System.EventHandler(this.wizardControl_WizardFinished);

            // sessionPage
            this.sessionPage.Controls.Add(this.panel);
            this.sessionPage.Name = "sessionPage";
            resources.ApplyResources(this.sessionPage, "sessionPage");
            this.sessionPage.Leaving += new global::System.ComponentModel.CancelEventHandler(this.sessionPage_BeforeLeave);
            this.sessionPage.Entering += new global::System.EventHandler(this.sessionPage_BeforeEnter);

            // panel
            this.panel.Controls.Add(this.sessionSourcePanel);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";

            // sessionSourcePanel
            resources.ApplyResources(this.sessionSourcePanel, "sessionSourcePanel");
            this.sessionSourcePanel.Name = "sessionSourcePanel";
            this.sessionSourcePanel.Tag = "";

            // sectionPage
            this.sectionPage.Controls.Add(this.helperPanel);
            this.sectionPage.Name = "sectionPage";
            resources.ApplyResources(this.sectionPage, "sectionPage");
            this.sectionPage.Leaving += new global::System.ComponentModel.CancelEventHandler(this.sectionPage_BeforeLeave);
            this.sectionPage.Entering += new global::System.EventHandler(this.sectionPage_BeforeEnter);

            // helperPanel
            this.helperPanel.Controls.Add(this.chkGetAllRows);
            this.helperPanel.Controls.Add(this.cardsTreeView);
            this.helperPanel.Controls.Add(this.chkQuery);
            resources.ApplyResources(this.helperPanel, "helperPanel");
            this.helperPanel.Name = "helperPanel";

            // chkGetAllRows
            resources.ApplyResources(this.chkGetAllRows, "chkGetAllRows");
            this.chkGetAllRows.Name = "chkGetAllRows";
            this.chkGetAllRows.UseVisualStyleBackColor = true;

            // cardsTreeView
            resources.ApplyResources(this.cardsTreeView, "cardsTreeView");
            this.cardsTreeView.HideSelection = false;
            this.cardsTreeView.Name = "cardsTreeView";
            this.cardsTreeView.ShowSections = true;

            // chkQuery
            resources.ApplyResources(this.chkQuery, "chkQuery");
            this.chkQuery.Name = "chkQuery";
            this.chkQuery.UseVisualStyleBackColor = true;
            this.chkQuery.CheckedChanged += new global::System.EventHandler(this.chkQuery_CheckedChanged);

            // cardInstancePage
            this.cardInstancePage.Controls.Add(this.infoPanel);
            this.cardInstancePage.Name = "cardInstancePage";
            resources.ApplyResources(this.cardInstancePage, "cardInstancePage");
            this.cardInstancePage.Entering += new global::System.EventHandler(this.cardInstancePage_BeforeEnter);

            // infoPanel
            this.infoPanel.Controls.Add(this.lblCaption);
            this.infoPanel.Controls.Add(this.grpCardInstance);
            this.infoPanel.Controls.Add(this.chkRuntimeCard);
            resources.ApplyResources(this.infoPanel, "infoPanel");
            this.infoPanel.Name = "infoPanel";

            // lblCaption
            this.lblCaption.AutoEllipsis = true;
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";

            // grpCardInstance
            resources.ApplyResources(this.grpCardInstance, "grpCardInstance");
            this.grpCardInstance.Controls.Add(this.lblCardId);
            this.grpCardInstance.Controls.Add(this.lblDigest);
            this.grpCardInstance.Controls.Add(this.txtCardId);
            this.grpCardInstance.Controls.Add(this.btnSelectCard);
            this.grpCardInstance.Controls.Add(this.txtInstance);
            this.grpCardInstance.Name = "grpCardInstance";
            this.grpCardInstance.TabStop = false;

            // lblCardId
            resources.ApplyResources(this.lblCardId, "lblCardId");
            this.lblCardId.Name = "lblCardId";

            // lblDigest
            resources.ApplyResources(this.lblDigest, "lblDigest");
            this.lblDigest.Name = "lblDigest";

            // txtCardId
            resources.ApplyResources(this.txtCardId, "txtCardId");
            this.txtCardId.Name = "txtCardId";
            this.txtCardId.ReadOnly = true;

            // btnSelectCard
            resources.ApplyResources(this.btnSelectCard, "btnSelectCard");
            this.btnSelectCard.Name = "btnSelectCard";
            this.btnSelectCard.UseVisualStyleBackColor = true;
            this.btnSelectCard.Click += new global::System.EventHandler(this.btnSelectCard_Click);

            // txtInstance
            resources.ApplyResources(this.txtInstance, "txtInstance");
            this.txtInstance.Name = "txtInstance";
            this.txtInstance.ReadOnly = true;

            // chkRuntimeCard
            resources.ApplyResources(this.chkRuntimeCard, "chkRuntimeCard");
            this.chkRuntimeCard.Checked = true;
            this.chkRuntimeCard.CheckState = global::System.Windows.Forms.CheckState.Checked;
            this.chkRuntimeCard.Name = "chkRuntimeCard";
            this.chkRuntimeCard.UseVisualStyleBackColor = true;

            // queryPage
            this.queryPage.Controls.Add(this.searchQueryPanel);
            this.queryPage.Name = "queryPage";
            resources.ApplyResources(this.queryPage, "queryPage");
            this.queryPage.Entering += new global::System.EventHandler(this.queryPage_BeforeEnter);

            // searchQueryPanel
            resources.ApplyResources(this.searchQueryPanel, "searchQueryPanel");
            this.searchQueryPanel.Name = "searchQueryPanel";
            this.searchQueryPanel.SearchSavedViews = false;

            // RowDataSourceWizardForm
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl);
            this.Name = "RowDataSourceWizardForm";

            this.wizardControl.ResumeLayout(false);
            this.sessionPage.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.sectionPage.ResumeLayout(false);
            this.helperPanel.ResumeLayout(false);
            this.helperPanel.PerformLayout();
            this.cardInstancePage.ResumeLayout(false);
            this.infoPanel.ResumeLayout(false);
            this.infoPanel.PerformLayout();
            this.grpCardInstance.ResumeLayout(false);
            this.grpCardInstance.PerformLayout();
            this.queryPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }


		private System.Windows.Forms.CheckBox chkQuery;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Panel helperPanel;
        private System.Windows.Forms.Panel infoPanel;
		private System.Windows.Forms.TextBox txtInstance;
		private System.Windows.Forms.CheckBox chkRuntimeCard;
		private System.Windows.Forms.Button btnSelectCard;
		private System.Windows.Forms.TextBox txtCardId;
		private System.Windows.Forms.Label lblCardId;
		private System.Windows.Forms.Label lblDigest;
		private System.Windows.Forms.GroupBox grpCardInstance;
		private System.Windows.Forms.Label lblCaption;
		private WizardControl wizardControl;
		private WizardPage sectionPage;
		private WizardPage queryPage;
		private WizardPage sessionPage;
		private WizardPage cardInstancePage;
		private SearchQueryPanel searchQueryPanel;
		private CardsTreeView cardsTreeView;
		private SessionSourcePanel sessionSourcePanel;
		private CheckBox chkGetAllRows;
        private IContainer components;
        #endregion
	}
}
