/*
 * Provides a Windows Forms tool that turns search XML or a single section query into SQL text
 * through a SearchBuilder and shows the result on a read-only SQL tab. Until a database connection
 * is chosen through the Connect dialog, the fields below stay null and RefreshButtons keeps the
 * Settings and both Translate buttons disabled. Connecting creates a new builder, the Settings
 * dialog edits that builder's options, and each Translate button writes its commands into the SQL
 * tab and switches to it. Tab changes call RefreshButtons, so Enter triggers the Translate button
 * that matches the visible page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Search;
using System.IO;
using CalleFen.Platform.Data.Metadata.SearchModel;
using System.Xml;

namespace CalleFen.Platform.Tools.SearchUtil
{
    internal class Main : Form
    {
        /// <summary>
        /// These indexes must follow the order in which the pages are added to tabMain: SearchXML,
        /// then SectionXML, then SQL.
        /// </summary>
        private const int SearchXmlTabIndex = 0;
        private const int SectionXmlTabIndex = 1;
        private const int SqlTabIndex = 2;

        /// <summary>
        /// Fallback IDs shown at load and used by ReadGuid when a typed ID does not parse.
        /// </summary>
        private static Guid DefaultSectionTypeID = new Guid("00000000-0000-0000-0000-000000000001");
        private static Guid DefaultInstanceID = new Guid("00000000-0000-0000-0000-000000000002");

        private System.ComponentModel.IContainer components = null;
        private Button cmdTranslate;
        private StatusStrip statusBar;
        private ToolStripStatusLabel lblStatus;
        private TabControl tabMain;
        private TabPage pageSearchXml;
        private TabPage pageSql;
        private Button cmdConnect;
        private TextBox txtSearchXml;
        private TextBox txtSql;
        private Button cmdSettings;
        private TabPage pageSectionXml;
        private TextBox txtSectionTypeID;
        private Label lblSectionTypeID;
        private TextBox txtInstanceID;
        private Label lblInstanceID;
        private TextBox txtSectionXml;
        private Button cmdTranslateSection;

        /// <summary>
        /// Stays null until a connection is accepted, and RefreshButtons keys all button states on
        /// it.
        /// </summary>
        private DatabaseParameters m_dbInfo;
        /// <summary>
        /// Replaced on every successful connect, so earlier Settings changes are lost then, except
        /// ForPreview, which is set to true again.
        /// </summary>
        private SearchBuilder m_builder;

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
        /// Sets cmdConnect as the initial AcceptButton and wires the click, tab and Ctrl+A handlers
        /// below.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdTranslate = new Button();
            this.statusBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.tabMain = new TabControl();
            this.pageSearchXml = new TabPage();
            this.txtSearchXml = new TextBox();
            this.pageSectionXml = new TabPage();
            this.txtSectionXml = new TextBox();
            this.txtInstanceID = new TextBox();
            this.lblInstanceID = new Label();
            this.txtSectionTypeID = new TextBox();
            this.lblSectionTypeID = new Label();
            this.pageSql = new TabPage();
            this.txtSql = new TextBox();
            this.cmdConnect = new Button();
            this.cmdSettings = new Button();
            this.cmdTranslateSection = new Button();
            this.statusBar.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.pageSearchXml.SuspendLayout();
            this.pageSectionXml.SuspendLayout();
            this.pageSql.SuspendLayout();
            this.SuspendLayout();
            //
            // cmdTranslate
            //
            this.cmdTranslate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmdTranslate.FlatStyle = FlatStyle.System;
            this.cmdTranslate.Location = new System.Drawing.Point(469, 78);
            this.cmdTranslate.Name = "cmdTranslate";
            this.cmdTranslate.Size = new System.Drawing.Size(117, 24);
            this.cmdTranslate.TabIndex = 10;
            this.cmdTranslate.Text = "&Translate";
            this.cmdTranslate.UseVisualStyleBackColor = true;
            this.cmdTranslate.Click += new EventHandler(this.cmdTranslate_Click);
            //
            // statusBar
            //
            this.statusBar.Items.AddRange(new ToolStripItem[] {
            this.lblStatus});
            this.statusBar.Location = new System.Drawing.Point(0, 351);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(598, 22);
            this.statusBar.TabIndex = 5;
            //
            // lblStatus
            //
            this.lblStatus.BorderStyle = Border3DStyle.SunkenInner;
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 17);
            //
            // tabMain
            //
            this.tabMain.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
            this.tabMain.Controls.Add(this.pageSearchXml);
            this.tabMain.Controls.Add(this.pageSectionXml);
            this.tabMain.Controls.Add(this.pageSql);
            this.tabMain.Location = new System.Drawing.Point(12, 12);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(440, 325);
            this.tabMain.TabIndex = 0;
            this.tabMain.SelectedIndexChanged += new EventHandler(this.tabMain_SelectedIndexChanged);
            //
            // pageSearchXml
            //
            this.pageSearchXml.Controls.Add(this.txtSearchXml);
            this.pageSearchXml.Location = new System.Drawing.Point(4, 22);
            this.pageSearchXml.Name = "pageSearchXml";
            this.pageSearchXml.Padding = new Padding(3);
            this.pageSearchXml.Size = new System.Drawing.Size(432, 299);
            this.pageSearchXml.TabIndex = 0;
            this.pageSearchXml.Text = "SearchXML";
            this.pageSearchXml.UseVisualStyleBackColor = true;
            //
            // txtSearchXml
            //
            this.txtSearchXml.Dock = DockStyle.Fill;
            this.txtSearchXml.Location = new System.Drawing.Point(3, 3);
            this.txtSearchXml.Multiline = true;
            this.txtSearchXml.Name = "txtSearchXml";
            this.txtSearchXml.ScrollBars = ScrollBars.Vertical;
            this.txtSearchXml.Size = new System.Drawing.Size(426, 293);
            this.txtSearchXml.TabIndex = 1;
            this.txtSearchXml.KeyDown += new KeyEventHandler(this.txtSearchXml_KeyDown);
            //
            // pageSectionXml
            //
            this.pageSectionXml.Controls.Add(this.txtSectionXml);
            this.pageSectionXml.Controls.Add(this.txtInstanceID);
            this.pageSectionXml.Controls.Add(this.lblInstanceID);
            this.pageSectionXml.Controls.Add(this.txtSectionTypeID);
            this.pageSectionXml.Controls.Add(this.lblSectionTypeID);
            this.pageSectionXml.Location = new System.Drawing.Point(4, 22);
            this.pageSectionXml.Name = "pageSectionXml";
            this.pageSectionXml.Size = new System.Drawing.Size(432, 299);
            this.pageSectionXml.TabIndex = 2;
            this.pageSectionXml.Text = "SectionXML";
            this.pageSectionXml.UseVisualStyleBackColor = true;
            //
            // txtSectionXml
            //
            this.txtSectionXml.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.txtSectionXml.Location = new System.Drawing.Point(3, 74);
            this.txtSectionXml.Multiline = true;
            this.txtSectionXml.Name = "txtSectionXml";
            this.txtSectionXml.ScrollBars = ScrollBars.Vertical;
            this.txtSectionXml.Size = new System.Drawing.Size(426, 222);
            this.txtSectionXml.TabIndex = 6;
            this.txtSectionXml.KeyDown += new KeyEventHandler(this.txtSectionXml_KeyDown);
            //
            // txtInstanceID
            //
            this.txtInstanceID.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.txtInstanceID.Location = new System.Drawing.Point(99, 41);
            this.txtInstanceID.Name = "txtInstanceID";
            this.txtInstanceID.Size = new System.Drawing.Size(324, 20);
            this.txtInstanceID.TabIndex = 5;
            this.txtInstanceID.KeyDown += new KeyEventHandler(this.txtInstanceID_KeyDown);
            //
            // lblInstanceID
            //
            this.lblInstanceID.AutoSize = true;
            this.lblInstanceID.Location = new System.Drawing.Point(10, 44);
            this.lblInstanceID.Name = "lblInstanceID";
            this.lblInstanceID.Size = new System.Drawing.Size(65, 13);
            this.lblInstanceID.TabIndex = 4;
            this.lblInstanceID.Text = "I&nstance ID:";
            //
            // txtSectionTypeID
            //
            this.txtSectionTypeID.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.txtSectionTypeID.Location = new System.Drawing.Point(99, 12);
            this.txtSectionTypeID.Name = "txtSectionTypeID";
            this.txtSectionTypeID.Size = new System.Drawing.Size(324, 20);
            this.txtSectionTypeID.TabIndex = 3;
            this.txtSectionTypeID.KeyDown += new KeyEventHandler(this.txtSectionTypeID_KeyDown);
            //
            // lblSectionTypeID
            //
            this.lblSectionTypeID.AutoSize = true;
            this.lblSectionTypeID.Location = new System.Drawing.Point(10, 14);
            this.lblSectionTypeID.Name = "lblSectionTypeID";
            this.lblSectionTypeID.Size = new System.Drawing.Size(83, 13);
            this.lblSectionTypeID.TabIndex = 2;
            this.lblSectionTypeID.Text = "S&ection type ID:";
            //
            // pageSql
            //
            this.pageSql.Controls.Add(this.txtSql);
            this.pageSql.Location = new System.Drawing.Point(4, 22);
            this.pageSql.Name = "pageSql";
            this.pageSql.Padding = new Padding(3);
            this.pageSql.Size = new System.Drawing.Size(432, 299);
            this.pageSql.TabIndex = 1;
            this.pageSql.Text = "SQL";
            this.pageSql.UseVisualStyleBackColor = true;
            //
            // txtSql
            //
            this.txtSql.Dock = DockStyle.Fill;
            this.txtSql.Location = new System.Drawing.Point(3, 3);
            this.txtSql.Multiline = true;
            this.txtSql.Name = "txtSql";
            this.txtSql.ReadOnly = true;
            this.txtSql.ScrollBars = ScrollBars.Vertical;
            this.txtSql.Size = new System.Drawing.Size(426, 293);
            this.txtSql.TabIndex = 7;
            this.txtSql.KeyDown += new KeyEventHandler(this.txtSql_KeyDown);
            //
            // cmdConnect
            //
            this.cmdConnect.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmdConnect.FlatStyle = FlatStyle.System;
            this.cmdConnect.Location = new System.Drawing.Point(469, 17);
            this.cmdConnect.Name = "cmdConnect";
            this.cmdConnect.Size = new System.Drawing.Size(117, 24);
            this.cmdConnect.TabIndex = 8;
            this.cmdConnect.Text = "&Connect";
            this.cmdConnect.UseVisualStyleBackColor = true;
            this.cmdConnect.Click += new EventHandler(this.cmdConnect_Click);
            //
            // cmdSettings
            //
            this.cmdSettings.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmdSettings.FlatStyle = FlatStyle.System;
            this.cmdSettings.Location = new System.Drawing.Point(469, 48);
            this.cmdSettings.Name = "cmdSettings";
            this.cmdSettings.Size = new System.Drawing.Size(117, 24);
            this.cmdSettings.TabIndex = 9;
            this.cmdSettings.Text = "&Settings";
            this.cmdSettings.UseVisualStyleBackColor = true;
            this.cmdSettings.Click += new EventHandler(this.cmdSettings_Click);
            //
            // cmdTranslateSection
            //
            this.cmdTranslateSection.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmdTranslateSection.Location = new System.Drawing.Point(469, 108);
            this.cmdTranslateSection.Name = "cmdTranslateSection";
            this.cmdTranslateSection.Size = new System.Drawing.Size(117, 24);
            this.cmdTranslateSection.TabIndex = 11;
            this.cmdTranslateSection.Text = "Tr&anslate section";
            this.cmdTranslateSection.UseVisualStyleBackColor = true;
            this.cmdTranslateSection.Click += new EventHandler(this.cmdTranslateSection_Click);
            //
            // Main
            //
            this.AcceptButton = this.cmdConnect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(598, 373);
            this.Controls.Add(this.cmdTranslateSection);
            this.Controls.Add(this.cmdSettings);
            this.Controls.Add(this.cmdConnect);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.cmdTranslate);
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "Main";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Search Utility";
            this.Load += new EventHandler(this.Main_Load);
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.pageSearchXml.ResumeLayout(false);
            this.pageSearchXml.PerformLayout();
            this.pageSectionXml.ResumeLayout(false);
            this.pageSectionXml.PerformLayout();
            this.pageSql.ResumeLayout(false);
            this.pageSql.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public Main()
        {
            InitializeComponent();
            this.Icon = Resources.Icon_App;
        }

        /// <summary>
        /// Enabling only after a connection keeps cmdSettings_Click and both translate handlers
        /// from using a null m_dbInfo or m_builder. On the SQL tab no case matches, so AcceptButton
        /// keeps the button chosen for the previous tab.
        /// </summary>
        private void RefreshButtons()
        {
            if (m_dbInfo != null)
            {
                this.cmdSettings.Enabled = true;
                this.cmdTranslate.Enabled = true;
                this.cmdTranslateSection.Enabled = true;

                switch (tabMain.SelectedIndex)
                {
                    case SearchXmlTabIndex:
                        this.AcceptButton = this.cmdTranslate;
                        break;
                    case SectionXmlTabIndex:
                        this.AcceptButton = this.cmdTranslateSection;
                        break;
                }
            }
            else
            {
                this.cmdSettings.Enabled = false;
                this.cmdTranslate.Enabled = false;
                this.cmdTranslateSection.Enabled = false;

                this.AcceptButton = this.cmdConnect;
            }
        }

        /// <summary>
        /// Any exception from parsing, such as a malformed string or null text, is swallowed and
        /// defaultValue is returned; for example "abc" yields the default, while a well-formed GUID
        /// string yields that GUID.
        /// </summary>
        private Guid ReadGuid(string text, Guid defaultValue)
        {
            try
            {
                defaultValue = new Guid(text);
            }
            catch
            {
                // Отлавливаем FormatException при задании неверного значения
            }

            return defaultValue;
        }

        /// <summary>
        /// Lets the user paste only the inner XML: if the text does not start with
        /// "&lt;sectionquery" in any letter case, it is wrapped in a SectionQuery root with an
        /// empty SectionTypeID attribute, so "&lt;X/&gt;" becomes "&lt;SectionQuery
        /// SectionTypeID=\"\"&gt;&lt;X/&gt;&lt;/SectionQuery&gt;".
        /// </summary>
        private SectionQuery DeserializeSection(string text)
        {
            if (!text.ToLower().StartsWith("<sectionquery"))
            {
                text = String.Format("<SectionQuery SectionTypeID=\"\">{0}</SectionQuery>", text);
            }

            SectionQuery section = new SectionQuery();
            using (StringReader sr = new StringReader(text))
            {
                using (XmlReader reader = XmlReader.Create(sr))
                {
                    section.Load(reader);
                }
            }

            return section;
        }

        private void Main_Load(object sender, EventArgs e)
        {
            try
            {
                this.lblStatus.Text = Resources.Msg_NoDatabaseConnection;
                // The "D" format writes 32 hex digits in hyphenated groups, which ReadGuid can
                // parse back.
                this.txtSectionTypeID.Text = DefaultSectionTypeID.ToString("D");
                this.txtInstanceID.Text = DefaultInstanceID.ToString("D");

                // With no connection yet, this disables the Settings and Translate buttons and
                // leaves Connect as the Enter button.
                this.RefreshButtons();
            }
            catch (Exception ex)
            {
                Diagnostics.DebugHelper.DisplayError(ex, this);
            }
        }

        private void cmdConnect_Click(object sender, EventArgs e)
        {
            try
            {
                // Pre-fills the dialog with the current connection string when reconnecting, or an
                // empty string on first use; on Cancel the current connection and builder are
                // kept.
                OpenConnection dlg = new OpenConnection(m_dbInfo != null ? m_dbInfo.ConnectionString : String.Empty);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.m_dbInfo = dlg.DbInfo;
                    this.m_builder = new SearchBuilder(m_dbInfo);
                    this.m_builder.ForPreview = true;
                    this.RefreshButtons();

                    this.lblStatus.Text = String.Format(Resources.Msg_DatabaseConnection,
                        m_dbInfo.Name, m_dbInfo.ServerName);
                }
            }
            catch (Exception ex)
            {
                Diagnostics.DebugHelper.DisplayError(ex, this);
            }
        }

        private void cmdSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // Reachable only after a connection, because RefreshButtons disables this button
                // while m_dbInfo is null. The builder's current options are copied into the dialog
                // and written back only when the user presses OK.
                Settings dlg = new Settings(m_dbInfo.FulltextEnabled);
                dlg.PreviewScripts = m_builder.ForPreview;
                dlg.FulltextScripts = m_builder.FulltextEnabled;
                dlg.UseInflection = m_builder.UseInflection;
                dlg.TopNumber = m_builder.TopNumber;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    m_builder.ForPreview = dlg.PreviewScripts;
                    m_builder.FulltextEnabled = dlg.FulltextScripts;
                    m_builder.UseInflection = dlg.UseInflection;
                    m_builder.TopNumber = dlg.TopNumber;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.DebugHelper.DisplayError(ex, this);
            }
        }

        private void cmdTranslate_Click(object sender, EventArgs e)
        {
            try
            {
                // With an empty input box nothing happens and the SQL tab keeps its previous text.
                if (txtSearchXml.TextLength > 0)
                {
                    txtSql.Clear();
                    // Output is the builder's init script and a newline, then each command text
                    // followed by its own newline.
                    txtSql.AppendText(m_builder.GetInitScript());
                    txtSql.AppendText(Environment.NewLine);
                    SearchImpl search = m_builder.GetSqlScript(txtSearchXml.Text);
                    foreach (SearchCommand cmd in search.Commands)
                    {
                        txtSql.AppendText(cmd.Text);
                        txtSql.AppendText(Environment.NewLine);
                    }

                    // Changing the tab raises SelectedIndexChanged, which runs RefreshButtons
                    // again.
                    this.tabMain.SelectedIndex = SqlTabIndex;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.DebugHelper.DisplayError(ex, this);
            }
        }

        private void cmdTranslateSection_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtSectionXml.TextLength > 0)
                {
                    txtSql.Clear();
                    // Unlike cmdTranslate_Click, no init script is written here; unparsable ID
                    // boxes fall back to the default IDs through ReadGuid.
                    SearchImpl search = m_builder.GetSqlScript(
                        DeserializeSection(txtSectionXml.Text),
                        ReadGuid(txtSectionTypeID.Text, DefaultSectionTypeID),
                        ReadGuid(txtInstanceID.Text, DefaultInstanceID));
                    foreach (SearchCommand cmd in search.Commands)
                    {
                        txtSql.AppendText(cmd.Text);
                        txtSql.AppendText(Environment.NewLine);
                    }
                    this.tabMain.SelectedIndex = SqlTabIndex;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.DebugHelper.DisplayError(ex, this);
            }
        }

        private void tabMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshButtons();
        }
        private void txtSearchXml_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects the whole box; marking the event handled stops further processing of
            // the key. The other KeyDown handlers below do the same for their own boxes.
            if (e.Control && (e.KeyCode == Keys.A))
            {
                this.txtSearchXml.SelectAll();
                e.Handled = true;
            }
        }

        private void txtSectionXml_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.A))
            {
                this.txtSectionXml.SelectAll();
                e.Handled = true;
            }
        }

        private void txtSql_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.A))
            {
                this.txtSql.SelectAll();
                e.Handled = true;
            }
        }

        private void txtSectionTypeID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.A))
            {
                this.txtSectionTypeID.SelectAll();
                e.Handled = true;
            }
        }

        private void txtInstanceID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.A))
            {
                this.txtInstanceID.SelectAll();
                e.Handled = true;
            }
        }
    }
}
