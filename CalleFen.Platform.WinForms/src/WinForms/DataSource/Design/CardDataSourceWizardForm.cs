/*
 * Runs a designer wizard that configures a CardDataSource in up to three steps: pick a session
 * source, pick a card type, and optionally enter a search query. Each page's Entering handler
 * fills its panel, and the card type and search pages take the session from the source chosen on
 * the first page. The first page's Leaving handler refuses to move on until a session source is
 * set, which the later pages rely on. Nothing is written to the data source until the wizard
 * finishes with a card type selected; the form then closes with OK.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Platform.ObjectManager.SessionElements;
using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal sealed class CardDataSourceWizardForm : Form
    {
        /// <summary>
        /// Receives the user's choices only when the wizard finishes; the constructor never lets it
        /// be null.
        /// </summary>
        private CardDataSource dataSource;
        /// <summary>
        /// Container handed to the session panel each time the first page is entered.
        /// </summary>
        private IContainer container;

        public CardDataSourceWizardForm(CardDataSource dataSource, IContainer container)
        {
            if (dataSource == null)
                throw Error.ArgumentNull("dataSource");

            if (container == null)
                throw Error.ArgumentNull("container");

            this.dataSource = dataSource;
            this.container = container;

            this.InitializeComponent();
        }

        private void sessionPage_BeforeEnter(object sender, EventArgs e)
        {
            // Runs on every entry, so going back to this page initializes the panel again from the
            // container.
            this.sessionSourcePanel.Initialize(this.container);
        }

        private void sessionPage_BeforeLeave(object sender, CancelEventArgs e)
        {
            if (sessionSourcePanel.SessionSource == null)
            {
                UIServiceHelper.ShowError(this.Site, Resources.Error_DataSource_SpecifySessionSource);
                // Cancelling the leave keeps the wizard on this page, so the later pages can read
                // SessionSource without checking it for null.
                e.Cancel = true;
            }
        }

        private void cardTypePage_BeforeEnter(object sender, EventArgs e)
        {
            SessionSource sessionSource = sessionSourcePanel.SessionSource;
            cardsTreeView.Initialize(sessionSource.Session);
        }

        private void chkQuery_CheckedChanged(object sender, EventArgs e)
        {
            // The search page is in the wizard's page list only while the box is checked, so the
            // query step comes and goes with it.
            if (chkQuery.Checked)
            {
                wizardControl.WizardPages.Add(searchPage);
            }
            else
            {
                wizardControl.WizardPages.Remove(searchPage);
            }
        }

        private void searchPage_BeforeEnter(object sender, EventArgs e)
        {
            SessionSource sessionSource = sessionSourcePanel.SessionSource;

            try
            {
                // A failure while loading the query panel is shown to the user instead of being
                // thrown out of the event handler.
                searchQueryPanel.Initialize(sessionSource.Session);
            }
            catch (Exception ex)
            {
                UIServiceHelper.ShowError(this.Site, ex);
            }
        }

        private void wizardControl_WizardFinished(object sender, EventArgs e)
        {
            // Проверка на достаточные данные для генерации наборов.
            if (cardsTreeView.CardTypeId != Guid.Empty)
            {
                dataSource.SessionSource = sessionSourcePanel.SessionSource;
                dataSource.CardTypeId = cardsTreeView.CardTypeId;

                // When the box is unchecked, the data source's existing QueryString is left as it
                // was.
                if (chkQuery.Checked)
                    dataSource.QueryString = searchQueryPanel.Query;

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                // Without a card type nothing is stored and the form stays open, so the user can
                // still pick one.
                UIServiceHelper.ShowError(this.Site, Resources.Error_CardDataSourceWizardForm_SpecifyCardType);
            }
        }

        private void wizardControl_WizardCanceled(object sender, EventArgs e)
        {
            // Cancelling discards every choice; the data source is only changed in the finish
            // handler.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Освобождает все ресурсы, используемые приложением.
        /// </summary>
        /// <param name="disposing">Признак того, что управляемые ресурсы следует
        /// освободить.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CardDataSourceWizardForm));
            this.wizardControl = new CalleFen.Platform.WinForms.Controls.WizardControl();
            this.sessionPage = new CalleFen.Platform.WinForms.Controls.WizardPage();
            this.panel = new System.Windows.Forms.Panel();
            this.sessionSourcePanel = new CalleFen.Platform.WinForms.DataSource.Design.SessionSourcePanel();
            this.cardTypePage = new CalleFen.Platform.WinForms.Controls.WizardPage();
            this.chkQuery = new System.Windows.Forms.CheckBox();
            this.cardsTreeView = new CalleFen.Platform.WinForms.DataSource.Design.CardsTreeView();
            this.searchPage = new CalleFen.Platform.WinForms.Controls.WizardPage();
            this.searchQueryPanel = new CalleFen.Platform.WinForms.DataSource.Design.SearchQueryPanel();
            this.wizardControl.SuspendLayout();
            this.sessionPage.SuspendLayout();
            this.panel.SuspendLayout();
            this.cardTypePage.SuspendLayout();
            this.searchPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl
            // 
            this.wizardControl.Controls.Add(this.sessionPage);
            this.wizardControl.Controls.Add(this.cardTypePage);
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
            // 
            // cardTypePage
            // 
            this.cardTypePage.Controls.Add(this.cardsTreeView);
            this.cardTypePage.Controls.Add(this.chkQuery);
            this.cardTypePage.Name = "cardTypePage";
            resources.ApplyResources(this.cardTypePage, "cardTypePage");
            this.cardTypePage.Entering += new System.EventHandler(this.cardTypePage_BeforeEnter);
            // 
            // chkQuery
            // 
            resources.ApplyResources(this.chkQuery, "chkQuery");
            this.chkQuery.Name = "chkQuery";
            this.chkQuery.UseVisualStyleBackColor = true;
            this.chkQuery.CheckedChanged += new System.EventHandler(this.chkQuery_CheckedChanged);
            // 
            // cardsTreeView 
            // 
            resources.ApplyResources(this.cardsTreeView, "cardsTreeView");
            this.cardsTreeView.HideSelection = false;
            this.cardsTreeView.Name = "cardsTreeView";
            this.cardsTreeView.ShowSections = false;
            // 
            // searchPage
            // 
            this.searchPage.Controls.Add(this.searchQueryPanel);
            this.searchPage.Name = "searchPage";
            resources.ApplyResources(this.searchPage, "searchPage");
            this.searchPage.Entering += new System.EventHandler(this.searchPage_BeforeEnter);
            // 
            // searchQueryPanel
            // 
            resources.ApplyResources(this.searchQueryPanel, "searchQueryPanel");
            this.searchQueryPanel.Name = "searchQueryPanel";
            this.searchQueryPanel.SearchSavedViews = false;
            // 
            // CardDataSourceWizardForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl);
            this.Name = "CardDataSourceWizardForm";
            this.wizardControl.ResumeLayout(false);
            this.sessionPage.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.cardTypePage.ResumeLayout(false);
            this.cardTypePage.PerformLayout();
            this.searchPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion  // Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkQuery;
        private System.Windows.Forms.Panel panel;
        private CalleFen.Platform.WinForms.Controls.WizardControl wizardControl;
        private CalleFen.Platform.WinForms.Controls.WizardPage searchPage;
        private CalleFen.Platform.WinForms.Controls.WizardPage sessionPage;
        private CalleFen.Platform.WinForms.Controls.WizardPage cardTypePage;
        private SearchQueryPanel searchQueryPanel;
        private CardsTreeView cardsTreeView;
        private SessionSourcePanel sessionSourcePanel;
    }
}
