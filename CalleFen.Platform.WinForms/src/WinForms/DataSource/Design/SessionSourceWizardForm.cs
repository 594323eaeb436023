/*
 * Dialog that edits a SessionSource's connection fields and card-session flag. SyncControls moves
 * values in either direction between the text boxes and the source's ConnectionString. Load fills
 * the boxes, and Test, Advanced and OK each write them back first, so their work uses what the
 * user typed. Test connects through a SessionManager and stores the created session on the source.
 * Advanced opens a connection-string editor and, on OK, replaces the string and reloads the boxes.
 * Cancel writes nothing back, but an earlier Test or Advanced may already have changed the source.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    partial class SessionSourceWizardForm : Form
    {
        /// <summary>
        /// The source being edited; every write-back goes to this object's ConnectionString.
        /// </summary>
        private SessionSource sessionSource;

        public SessionSourceWizardForm(SessionSource sessionSource)
        {
            this.sessionSource = sessionSource;

            InitializeComponent();

            // Overrides the designer default, where the box starts checked, with the source's
            // current flag.
            chkCardSession.Checked = sessionSource.UseCardSession;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The fields show the source's connection string, which OK writes back.
            SyncControls(true);
        }

        /// <summary>
        /// true loads the boxes from the connection string; false writes the boxes into it.
        /// </summary>
        private void SyncControls(bool loadControls)
        {
            var connectionString = sessionSource.ConnectionString;

            if (loadControls)
            {
                txtConnectAddress.Text = connectionString.ConnectAddress;
                txtBaseName.Text = connectionString.BaseName;
                txtUsername.Text = connectionString.UserName;
                txtPassword.Text = connectionString.Password;

                // Basic logon is checked only for a non-empty user name; its CheckedChanged
                // handler then unlocks the user and password boxes, which the designer makes
                // read-only.
                chkUseBasic.Checked = ((connectionString.UserName != null) && (connectionString.UserName.Length > 0));
            }
            else
            {
                // All four fields are written whatever chkUseBasic shows, so a read-only user or
                // password box is still copied.
                connectionString.ConnectAddress = txtConnectAddress.Text;
                connectionString.BaseName = txtBaseName.Text;
                connectionString.UserName = txtUsername.Text;
                connectionString.Password = txtPassword.Text;
            }
        }

        private void cmdTest_Click(object sender, EventArgs e)
        {
            try
            {
                // Disposing the WaitCursor ends the wait cursor whether the test succeeds or
                // throws.
                using (new WaitCursor(this))
                {
                    // The typed values are written first so the test connects with them; they stay
                    // on the source even if the dialog is later cancelled.
                    SyncControls(false);

                    SessionManager manager = SessionManager.CreateInstance();
                    manager.Connect(sessionSource.ConnectionString.ToString());

                    // A successful test leaves the new session on the source.
                    sessionSource.Session = manager.CreateSession();

                    UIServiceHelper.ShowMessage(Site, Resources.Status_ConnSuccess);
                }
            }
            catch (Exception ex)
            {
                // Every failure, from writing the fields, connecting or creating the session, is
                // reported as a connection error, and the dialog stays open.
                UIServiceHelper.ShowError(Site, ex, Resources.Status_ConnError);
            }
        }

        private void cmdAdvanced_Click(object sender, EventArgs e)
        {
            // Writing back first lets the editor start from what the user typed, not from the
            // state at load time.
            SyncControls(false);
            using (ConnectionStringEditorForm dialog = new ConnectionStringEditorForm(sessionSource.ConnectionString))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    sessionSource.ConnectionString = dialog.ConnectionString;
                    // Reloading shows the edited string's parts, including the recomputed
                    // basic-logon check.
                    SyncControls(true);
                }
            }
        }

        private void chkUseBasic_CheckedChanged(object sender, EventArgs e)
        {
            // User name and password are editable only while basic logon is checked.
            txtUsername.ReadOnly = !chkUseBasic.Checked;
            txtPassword.ReadOnly = !chkUseBasic.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The flag and fields are written before DialogResult is set, so callers that see OK
            // find the source already updated.
            sessionSource.UseCardSession = chkCardSession.Checked;
            SyncControls(false);

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }


        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionSourceWizardForm));
            this.txtConnectAddress = new System.Windows.Forms.TextBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.ttlPassword = new System.Windows.Forms.Label();
            this.txtBaseName = new System.Windows.Forms.TextBox();
            this.lblDataBase = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.ttlUsername = new System.Windows.Forms.Label();
            this.cmdAdvanced = new System.Windows.Forms.Button();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.cmdTest = new System.Windows.Forms.Button();
            this.chkUseBasic = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpLogon = new System.Windows.Forms.GroupBox();
            this.grpSever = new System.Windows.Forms.GroupBox();
            this.lblSplit = new System.Windows.Forms.Label();
            this.chkCardSession = new System.Windows.Forms.CheckBox();
            this.grpLogon.SuspendLayout();
            this.grpSever.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtConnectAddress
            // 
            resources.ApplyResources(this.txtConnectAddress, "txtConnectAddress");
            this.txtConnectAddress.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtConnectAddress.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtConnectAddress.Name = "txtConnectAddress";
            // 
            // lblAddress
            // 
            resources.ApplyResources(this.lblAddress, "lblAddress");
            this.lblAddress.Name = "lblAddress";
            // 
            // ttlPassword
            // 
            resources.ApplyResources(this.ttlPassword, "ttlPassword");
            this.ttlPassword.Name = "ttlPassword";
            // 
            // txtBaseName
            // 
            resources.ApplyResources(this.txtBaseName, "txtBaseName");
            this.txtBaseName.Name = "txtBaseName";
            // 
            // lblDataBase
            // 
            resources.ApplyResources(this.lblDataBase, "lblDataBase");
            this.lblDataBase.Name = "lblDataBase";
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.ReadOnly = true;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // ttlUsername
            // 
            resources.ApplyResources(this.ttlUsername, "ttlUsername");
            this.ttlUsername.Name = "ttlUsername";
            // 
            // cmdAdvanced
            // 
            resources.ApplyResources(this.cmdAdvanced, "cmdAdvanced");
            this.cmdAdvanced.Name = "cmdAdvanced";
            this.cmdAdvanced.UseVisualStyleBackColor = true;
            this.cmdAdvanced.Click += new System.EventHandler(this.cmdAdvanced_Click);
            // 
            // txtUsername
            // 
            resources.ApplyResources(this.txtUsername, "txtUsername");
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.ReadOnly = true;
            // 
            // cmdTest
            // 
            resources.ApplyResources(this.cmdTest, "cmdTest");
            this.cmdTest.Name = "cmdTest";
            this.cmdTest.UseVisualStyleBackColor = true;
            this.cmdTest.Click += new System.EventHandler(this.cmdTest_Click);
            // 
            // chkUseBasic
            // 
            resources.ApplyResources(this.chkUseBasic, "chkUseBasic");
            this.chkUseBasic.Name = "chkUseBasic";
            this.chkUseBasic.UseVisualStyleBackColor = true;
            this.chkUseBasic.CheckedChanged += new System.EventHandler(this.chkUseBasic_CheckedChanged);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpLogon
            // 
            resources.ApplyResources(this.grpLogon, "grpLogon");
            this.grpLogon.Controls.Add(this.chkUseBasic);
            this.grpLogon.Controls.Add(this.txtUsername);
            this.grpLogon.Controls.Add(this.ttlUsername);
            this.grpLogon.Controls.Add(this.txtPassword);
            this.grpLogon.Controls.Add(this.ttlPassword);
            this.grpLogon.Name = "grpLogon";
            this.grpLogon.TabStop = false;
            // 
            // grpSever
            // 
            resources.ApplyResources(this.grpSever, "grpSever");
            this.grpSever.Controls.Add(this.lblAddress);
            this.grpSever.Controls.Add(this.lblDataBase);
            this.grpSever.Controls.Add(this.txtBaseName);
            this.grpSever.Controls.Add(this.txtConnectAddress);
            this.grpSever.Name = "grpSever";
            this.grpSever.TabStop = false;
            // 
            // lblSplit
            // 
            resources.ApplyResources(this.lblSplit, "lblSplit");
            this.lblSplit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSplit.Name = "lblSplit";
            // 
            // chkCardSession
            // 
            resources.ApplyResources(this.chkCardSession, "chkCardSession");
            this.chkCardSession.Checked = true;
            this.chkCardSession.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCardSession.Name = "chkCardSession";
            this.chkCardSession.UseVisualStyleBackColor = true;
            // 
            // SessionSourceWizardForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkCardSession);
            this.Controls.Add(this.lblSplit);
            this.Controls.Add(this.grpSever);
            this.Controls.Add(this.grpLogon);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cmdAdvanced);
            this.Controls.Add(this.cmdTest);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SessionSourceWizardForm";
            this.grpLogon.ResumeLayout(false);
            this.grpLogon.PerformLayout();
            this.grpSever.ResumeLayout(false);
            this.grpSever.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtConnectAddress;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.Label ttlPassword;
        private System.Windows.Forms.TextBox txtBaseName;
        private System.Windows.Forms.Label lblDataBase;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label ttlUsername;
        private System.Windows.Forms.Button cmdAdvanced;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Button cmdTest;
        private System.Windows.Forms.CheckBox chkUseBasic;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpLogon;
        private System.Windows.Forms.GroupBox grpSever;
        private System.Windows.Forms.Label lblSplit;
        private System.Windows.Forms.CheckBox chkCardSession;
    }
}
