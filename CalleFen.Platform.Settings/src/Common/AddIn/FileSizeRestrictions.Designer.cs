using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalleFen.Platform.Cards.Session;
using CalleFen.Platform.Cards.Session.ObjectModel;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Platform.WinForms.ObjectModel;

namespace CalleFen.Platform.Settings.Common.AddIn
{
	partial class FileSizeRestrictions
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileSizeRestrictions));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gvFileTypeLimitsSettings = new System.Windows.Forms.DataGridView();
            this.colFileLimitFileTypeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFileTypeLimitFileExt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFileTypeLimitFileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFileTypeLimitForbidAddFile = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.cbDepartment = new CalleFen.Platform.WinForms.Controls.RowChooseBox();
            this.cbGroup = new CalleFen.Platform.WinForms.Controls.RowChooseBox();
            this.checkHasExclusiveGroup = new System.Windows.Forms.CheckBox();
            this.panDepartment = new System.Windows.Forms.Panel();
            this.optAllDepartments = new System.Windows.Forms.RadioButton();
            this.optDepartment = new System.Windows.Forms.RadioButton();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.numAllFilesSize = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numSingleFileSize = new System.Windows.Forms.NumericUpDown();
            this.Label2 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.Label8 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gvFileTypeLimitsSettings)).BeginInit();
            this.panDepartment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAllFilesSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSingleFileSize)).BeginInit();
            this.SuspendLayout();
            // 
            // gvFileTypeLimitsSettings
            // 
            resources.ApplyResources(this.gvFileTypeLimitsSettings, "gvFileTypeLimitsSettings");
            this.gvFileTypeLimitsSettings.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.gvFileTypeLimitsSettings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvFileTypeLimitsSettings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFileLimitFileTypeName,
            this.colFileTypeLimitFileExt,
            this.colFileTypeLimitFileSize,
            this.colFileTypeLimitForbidAddFile});
            this.gvFileTypeLimitsSettings.Name = "gvFileTypeLimitsSettings";
            this.gvFileTypeLimitsSettings.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.fileTypeLimitsSettings_EditingControlShowing);
            // 
            // colFileLimitFileTypeName
            // 
            this.colFileLimitFileTypeName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFileLimitFileTypeName.FillWeight = 66.66667F;
            resources.ApplyResources(this.colFileLimitFileTypeName, "colFileLimitFileTypeName");
            this.colFileLimitFileTypeName.MaxInputLength = 100;
            this.colFileLimitFileTypeName.Name = "colFileLimitFileTypeName";
            // 
            // colFileTypeLimitFileExt
            // 
            this.colFileTypeLimitFileExt.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFileTypeLimitFileExt.FillWeight = 133.3333F;
            resources.ApplyResources(this.colFileTypeLimitFileExt, "colFileTypeLimitFileExt");
            this.colFileTypeLimitFileExt.MaxInputLength = 10;
            this.colFileTypeLimitFileExt.Name = "colFileTypeLimitFileExt";
            this.colFileTypeLimitFileExt.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colFileTypeLimitFileSize
            // 
            this.colFileTypeLimitFileSize.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = "0";
            this.colFileTypeLimitFileSize.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.colFileTypeLimitFileSize, "colFileTypeLimitFileSize");
            this.colFileTypeLimitFileSize.MaxInputLength = 6;
            this.colFileTypeLimitFileSize.Name = "colFileTypeLimitFileSize";
            this.colFileTypeLimitFileSize.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colFileTypeLimitForbidAddFile
            // 
            this.colFileTypeLimitForbidAddFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colFileTypeLimitForbidAddFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.colFileTypeLimitForbidAddFile, "colFileTypeLimitForbidAddFile");
            this.colFileTypeLimitForbidAddFile.Name = "colFileTypeLimitForbidAddFile";
            this.colFileTypeLimitForbidAddFile.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // cbDepartment
            // 
            resources.ApplyResources(this.cbDepartment, "cbDepartment");
            this.cbDepartment.CardInstanceId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbDepartment.CardTypeId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbDepartment.Filter = null;
            this.cbDepartment.Name = "cbDepartment";
            this.cbDepartment.ParentRowId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbDepartment.SearchIndex = 3;
            this.cbDepartment.SectionTypeId = new System.Guid("00000000-0000-0000-0000-000000000000");
            // 
            // cbGroup
            // 
            resources.ApplyResources(this.cbGroup, "cbGroup");
            this.cbGroup.CardInstanceId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbGroup.CardTypeId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbGroup.Filter = null;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.ParentRowId = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbGroup.SearchIndex = 3;
            this.cbGroup.SectionTypeId = new System.Guid("00000000-0000-0000-0000-000000000000");
            // 
            // checkHasExclusiveGroup
            // 
            resources.ApplyResources(this.checkHasExclusiveGroup, "checkHasExclusiveGroup");
            this.checkHasExclusiveGroup.Name = "checkHasExclusiveGroup";
            this.checkHasExclusiveGroup.UseVisualStyleBackColor = true;
            this.checkHasExclusiveGroup.CheckedChanged += new System.EventHandler(this.checkHasExclusiveGroup_CheckedChanged);
            // 
            // panDepartment
            // 
            resources.ApplyResources(this.panDepartment, "panDepartment");
            this.panDepartment.Controls.Add(this.optAllDepartments);
            this.panDepartment.Controls.Add(this.optDepartment);
            this.panDepartment.Name = "panDepartment";
            // 
            // optAllDepartments
            // 
            resources.ApplyResources(this.optAllDepartments, "optAllDepartments");
            this.optAllDepartments.Name = "optAllDepartments";
            this.optAllDepartments.CheckedChanged += new System.EventHandler(this.optAllDepartments_CheckedChanged);
            // 
            // optDepartment
            // 
            resources.ApplyResources(this.optDepartment, "optDepartment");
            this.optDepartment.Name = "optDepartment";
            this.optDepartment.CheckedChanged += new System.EventHandler(this.optDepartment_CheckedChanged);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // numAllFilesSize
            // 
            resources.ApplyResources(this.numAllFilesSize, "numAllFilesSize");
            this.numAllFilesSize.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numAllFilesSize.Name = "numAllFilesSize";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // numSingleFileSize
            // 
            resources.ApplyResources(this.numSingleFileSize, "numSingleFileSize");
            this.numSingleFileSize.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numSingleFileSize.Name = "numSingleFileSize";
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.Name = "Label2";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // Label7
            // 
            resources.ApplyResources(this.Label7, "Label7");
            this.Label7.Name = "Label7";
            // 
            // Label8
            // 
            resources.ApplyResources(this.Label8, "Label8");
            this.Label8.Name = "Label8";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // FileSizeRestrictions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.numAllFilesSize);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numSingleFileSize);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.panDepartment);
            this.Controls.Add(this.cbGroup);
            this.Controls.Add(this.checkHasExclusiveGroup);
            this.Controls.Add(this.cbDepartment);
            this.Controls.Add(this.gvFileTypeLimitsSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileSizeRestrictions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.gvFileTypeLimitsSettings)).EndInit();
            this.panDepartment.ResumeLayout(false);
            this.panDepartment.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numAllFilesSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSingleFileSize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
        private CardControl CardControl
        {
            get { return cardControl ?? (cardControl = CardControl.GetActiveCard()); }
        }

        DataGridView gvFileTypeLimitsSettings;
		DataGridViewTextBoxColumn colFileLimitFileTypeName;
        DataGridViewTextBoxColumn colFileTypeLimitFileExt;
        DataGridViewTextBoxColumn colFileTypeLimitFileSize;
        DataGridViewCheckBoxColumn colFileTypeLimitForbidAddFile;
	    readonly int ExtNameIndex = 1;
	    readonly int FileSizeIndex = 2;
	    readonly int DenyAddingIndex = 3;
        Button cmdCancel;
		Button cmdOK;
        NumericUpDown numAllFilesSize;
		Label label6;
        NumericUpDown numSingleFileSize;
		Label Label2;
		TextBox txtName;
		Label Label7;
		Label Label8;
		Label label1;
        CalleFen.Platform.WinForms.Controls.RowChooseBox cbDepartment;
		Panel panDepartment;
		RadioButton optAllDepartments;
		RadioButton optDepartment;
		Label label3;
	    private CardControl cardControl;
	    private RowChooseBox cbGroup;
	    private CheckBox checkHasExclusiveGroup;
	}
}
