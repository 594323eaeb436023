namespace CalleFen.Platform.WinForms.DataSource.Design
{
    internal partial class SessionSourcePanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionSourcePanel));
            this.lblSource = new System.Windows.Forms.Label();
            this.cmbSource = new System.Windows.Forms.ComboBox();
            this.btnNewSource = new System.Windows.Forms.Button();
            this.lblConnection = new System.Windows.Forms.Label();
            this.txtConnection = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblSource
            // 
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // cmbSource
            // 
            resources.ApplyResources(this.cmbSource, "cmbSource");
            this.cmbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSource.FormattingEnabled = true;
            this.cmbSource.Name = "cmbSource";
            this.cmbSource.SelectedIndexChanged += new System.EventHandler(this.cmbSource_SelectedIndexChanged);
            // 
            // btnNewSource
            // 
            resources.ApplyResources(this.btnNewSource, "btnNewSource");
            this.btnNewSource.Name = "btnNewSource";
            this.btnNewSource.UseVisualStyleBackColor = true;
            this.btnNewSource.Click += new System.EventHandler(this.btnNewSource_Click);
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            // 
            // txtConnection
            // 
            resources.ApplyResources(this.txtConnection, "txtConnection");
            this.txtConnection.Name = "txtConnection";
            this.txtConnection.ReadOnly = true;
            // 
            // SessionSourcePanel
            // 
            this.Controls.Add(this.txtConnection);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.btnNewSource);
            this.Controls.Add(this.cmbSource);
            this.Controls.Add(this.lblSource);
            this.Name = "SessionSourcePanel";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.ComboBox cmbSource;
        private System.Windows.Forms.Button btnNewSource;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.TextBox txtConnection;
    }
}
