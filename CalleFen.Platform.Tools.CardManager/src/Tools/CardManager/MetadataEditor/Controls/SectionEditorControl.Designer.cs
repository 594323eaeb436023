namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	partial class SectionEditorControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectionEditorControl));
			this.lblPropType = new System.Windows.Forms.Label();
			this.cboPropType = new System.Windows.Forms.ComboBox();
			this.cboPropDispValue = new System.Windows.Forms.ComboBox();
			this.txtSingular = new System.Windows.Forms.TextBox();
			this.lblPropDisplayValue = new System.Windows.Forms.Label();
			this.lstSingular = new System.Windows.Forms.Label();
			this.chkLogOptional = new System.Windows.Forms.CheckBox();
			this.chkProps = new System.Windows.Forms.CheckBox();
			this.chkNonCopyable = new System.Windows.Forms.CheckBox();
			this.chkSectionHasSelection = new System.Windows.Forms.CheckBox();
			this.lblFormatString = new System.Windows.Forms.Label();
			this.txtFormatString = new System.Windows.Forms.TextBox();
			this.lblDisplayFields = new System.Windows.Forms.Label();
			this.cmdDisplayFields = new System.Windows.Forms.Button();
			this.lblPropValue = new System.Windows.Forms.Label();
			this.lvwDisplayFields = new System.Windows.Forms.ListView();
			this.clhColumnAlias = new System.Windows.Forms.ColumnHeader();
			this.lblPropName = new System.Windows.Forms.Label();
			this.cboPropValue = new System.Windows.Forms.ComboBox();
			this.chkNoSearch = new System.Windows.Forms.CheckBox();
			this.cboPropName = new System.Windows.Forms.ComboBox();
			this.chkAccess = new System.Windows.Forms.CheckBox();
			this.cmdDeleteConstraint = new System.Windows.Forms.Button();
			this.lvwSortFields = new System.Windows.Forms.ListView();
			this.clhAlias = new System.Windows.Forms.ColumnHeader();
			this.clhOrder = new System.Windows.Forms.ColumnHeader();
			this.cboType = new System.Windows.Forms.ComboBox();
			this.lblID = new System.Windows.Forms.Label();
			this.lblAlias = new System.Windows.Forms.Label();
			this.cmdNewID = new System.Windows.Forms.Button();
			this.txtID = new System.Windows.Forms.TextBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblType = new System.Windows.Forms.Label();
			this.cmdEditConstraint = new System.Windows.Forms.Button();
			this.cmdAddConstraint = new System.Windows.Forms.Button();
			this.lblConstraints = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.clhFields = new System.Windows.Forms.ColumnHeader();
			this.clhConstraintType = new System.Windows.Forms.ColumnHeader();
			this.lvwConstraints = new System.Windows.Forms.ListView();
			this.lblSortFields = new System.Windows.Forms.Label();
			this.cmdSortFields = new System.Windows.Forms.Button();
			this.ctlNames = new NameEditorControl();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.mnuSecAddFld = new System.Windows.Forms.MenuItem();
			this.mnuSecAddSec = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuPaste = new System.Windows.Forms.MenuItem();
			this.mnuSecDel = new System.Windows.Forms.MenuItem();
			this.chkSecurable = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblPropType
			// 
			resources.ApplyResources(this.lblPropType, "lblPropType");
			this.lblPropType.Name = "lblPropType";
			// 
			// cboPropType
			// 
			this.cboPropType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPropType.FormattingEnabled = true;
			resources.ApplyResources(this.cboPropType, "cboPropType");
			this.cboPropType.Name = "cboPropType";
			this.cboPropType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// cboPropDispValue
			// 
			this.cboPropDispValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboPropDispValue, "cboPropDispValue");
			this.cboPropDispValue.Name = "cboPropDispValue";
			this.cboPropDispValue.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// txtSingular
			// 
			resources.ApplyResources(this.txtSingular, "txtSingular");
			this.txtSingular.Name = "txtSingular";
			this.txtSingular.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// lblPropDisplayValue
			// 
			resources.ApplyResources(this.lblPropDisplayValue, "lblPropDisplayValue");
			this.lblPropDisplayValue.Name = "lblPropDisplayValue";
			// 
			// lstSingular
			// 
			resources.ApplyResources(this.lstSingular, "lstSingular");
			this.lstSingular.Name = "lstSingular";
			// 
			// chkLogOptional
			// 
			resources.ApplyResources(this.chkLogOptional, "chkLogOptional");
			this.chkLogOptional.Name = "chkLogOptional";
			this.chkLogOptional.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// chkProps
			// 
			resources.ApplyResources(this.chkProps, "chkProps");
			this.chkProps.Name = "chkProps";
			this.chkProps.CheckedChanged += new System.EventHandler(this.chkProps_CheckedChanged);
			// 
			// chkNonCopyable
			// 
			resources.ApplyResources(this.chkNonCopyable, "chkNonCopyable");
			this.chkNonCopyable.Name = "chkNonCopyable";
			this.chkNonCopyable.UseVisualStyleBackColor = true;
			this.chkNonCopyable.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// chkSectionHasSelection
			// 
			resources.ApplyResources(this.chkSectionHasSelection, "chkSectionHasSelection");
			this.chkSectionHasSelection.Name = "chkSectionHasSelection";
			this.chkSectionHasSelection.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// lblFormatString
			// 
			resources.ApplyResources(this.lblFormatString, "lblFormatString");
			this.lblFormatString.Name = "lblFormatString";
			// 
			// txtFormatString
			// 
			resources.ApplyResources(this.txtFormatString, "txtFormatString");
			this.txtFormatString.Name = "txtFormatString";
			this.txtFormatString.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// lblDisplayFields
			// 
			resources.ApplyResources(this.lblDisplayFields, "lblDisplayFields");
			this.lblDisplayFields.Name = "lblDisplayFields";
			// 
			// cmdDisplayFields
			// 
			resources.ApplyResources(this.cmdDisplayFields, "cmdDisplayFields");
			this.cmdDisplayFields.Name = "cmdDisplayFields";
			this.cmdDisplayFields.Click += new System.EventHandler(this.cmdDisplayFields_Click);
			// 
			// lblPropValue
			// 
			resources.ApplyResources(this.lblPropValue, "lblPropValue");
			this.lblPropValue.Name = "lblPropValue";
			// 
			// lvwDisplayFields
			// 
			this.lvwDisplayFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clhColumnAlias});
			this.lvwDisplayFields.FullRowSelect = true;
			this.lvwDisplayFields.HideSelection = false;
			resources.ApplyResources(this.lvwDisplayFields, "lvwDisplayFields");
			this.lvwDisplayFields.MultiSelect = false;
			this.lvwDisplayFields.Name = "lvwDisplayFields";
			this.lvwDisplayFields.UseCompatibleStateImageBehavior = false;
			this.lvwDisplayFields.View = System.Windows.Forms.View.Details;
			// 
			// clhColumnAlias
			// 
			resources.ApplyResources(this.clhColumnAlias, "clhColumnAlias");
			// 
			// lblPropName
			// 
			resources.ApplyResources(this.lblPropName, "lblPropName");
			this.lblPropName.Name = "lblPropName";
			// 
			// cboPropValue
			// 
			this.cboPropValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboPropValue, "cboPropValue");
			this.cboPropValue.Name = "cboPropValue";
			this.cboPropValue.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// chkNoSearch
			// 
			resources.ApplyResources(this.chkNoSearch, "chkNoSearch");
			this.chkNoSearch.Name = "chkNoSearch";
			this.chkNoSearch.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// cboPropName
			// 
			this.cboPropName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboPropName, "cboPropName");
			this.cboPropName.Name = "cboPropName";
			this.cboPropName.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// chkAccess
			// 
			resources.ApplyResources(this.chkAccess, "chkAccess");
			this.chkAccess.Name = "chkAccess";
			this.chkAccess.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// cmdDeleteConstraint
			// 
			resources.ApplyResources(this.cmdDeleteConstraint, "cmdDeleteConstraint");
			this.cmdDeleteConstraint.Name = "cmdDeleteConstraint";
			this.cmdDeleteConstraint.Click += new System.EventHandler(this.cmdDeleteConstraint_Click);
			// 
			// lvwSortFields
			// 
			this.lvwSortFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clhAlias,
			this.clhOrder});
			this.lvwSortFields.FullRowSelect = true;
			this.lvwSortFields.HideSelection = false;
			resources.ApplyResources(this.lvwSortFields, "lvwSortFields");
			this.lvwSortFields.MultiSelect = false;
			this.lvwSortFields.Name = "lvwSortFields";
			this.lvwSortFields.UseCompatibleStateImageBehavior = false;
			this.lvwSortFields.View = System.Windows.Forms.View.Details;
			// 
			// clhAlias
			// 
			resources.ApplyResources(this.clhAlias, "clhAlias");
			// 
			// clhOrder
			// 
			resources.ApplyResources(this.clhOrder, "clhOrder");
			// 
			// cboType
			// 
			this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cboType, "cboType");
			this.cboType.Items.AddRange(new object[] {
			resources.GetString("cboType.Items"),
			resources.GetString("cboType.Items1"),
			resources.GetString("cboType.Items2")});
			this.cboType.Name = "cboType";
			this.cboType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// lblID
			// 
			resources.ApplyResources(this.lblID, "lblID");
			this.lblID.Name = "lblID";
			// 
			// lblAlias
			// 
			resources.ApplyResources(this.lblAlias, "lblAlias");
			this.lblAlias.Name = "lblAlias";
			// 
			// cmdNewID
			// 
			resources.ApplyResources(this.cmdNewID, "cmdNewID");
			this.cmdNewID.Name = "cmdNewID";
			this.cmdNewID.TabStop = false;
			this.cmdNewID.Click += new System.EventHandler(this.cmdNewID_Click);
			// 
			// txtID
			// 
			resources.ApplyResources(this.txtID, "txtID");
			this.txtID.Name = "txtID";
			this.txtID.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.TextChanged += new System.EventHandler(this.textBox_TextChanged);
			// 
			// lblType
			// 
			resources.ApplyResources(this.lblType, "lblType");
			this.lblType.Name = "lblType";
			// 
			// cmdEditConstraint
			// 
			resources.ApplyResources(this.cmdEditConstraint, "cmdEditConstraint");
			this.cmdEditConstraint.Name = "cmdEditConstraint";
			this.cmdEditConstraint.Click += new System.EventHandler(this.cmdEditConstraint_Click);
			// 
			// cmdAddConstraint
			// 
			resources.ApplyResources(this.cmdAddConstraint, "cmdAddConstraint");
			this.cmdAddConstraint.Name = "cmdAddConstraint";
			this.cmdAddConstraint.Click += new System.EventHandler(this.cmdAddConstraint_Click);
			// 
			// lblConstraints
			// 
			resources.ApplyResources(this.lblConstraints, "lblConstraints");
			this.lblConstraints.Name = "lblConstraints";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lblPropType);
			this.groupBox1.Controls.Add(this.cboPropType);
			this.groupBox1.Controls.Add(this.cboPropDispValue);
			this.groupBox1.Controls.Add(this.lblPropDisplayValue);
			this.groupBox1.Controls.Add(this.chkProps);
			this.groupBox1.Controls.Add(this.lblPropValue);
			this.groupBox1.Controls.Add(this.lblPropName);
			this.groupBox1.Controls.Add(this.cboPropValue);
			this.groupBox1.Controls.Add(this.cboPropName);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// clhFields
			// 
			resources.ApplyResources(this.clhFields, "clhFields");
			// 
			// clhConstraintType
			// 
			resources.ApplyResources(this.clhConstraintType, "clhConstraintType");
			// 
			// lvwConstraints
			// 
			this.lvwConstraints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clhConstraintType,
			this.clhFields});
			this.lvwConstraints.FullRowSelect = true;
			this.lvwConstraints.HideSelection = false;
			resources.ApplyResources(this.lvwConstraints, "lvwConstraints");
			this.lvwConstraints.MultiSelect = false;
			this.lvwConstraints.Name = "lvwConstraints";
			this.lvwConstraints.UseCompatibleStateImageBehavior = false;
			this.lvwConstraints.View = System.Windows.Forms.View.Details;
			this.lvwConstraints.SelectedIndexChanged += new System.EventHandler(this.lvwConstraints_SelectedIndexChanged);
			this.lvwConstraints.DoubleClick += new System.EventHandler(this.lvwConstraints_DoubleClick);
			// 
			// lblSortFields
			// 
			resources.ApplyResources(this.lblSortFields, "lblSortFields");
			this.lblSortFields.Name = "lblSortFields";
			// 
			// cmdSortFields
			// 
			resources.ApplyResources(this.cmdSortFields, "cmdSortFields");
			this.cmdSortFields.Name = "cmdSortFields";
			this.cmdSortFields.Click += new System.EventHandler(this.cmdSortFields_Click);
			// 
			// ctlNames
			// 
			this.ctlNames.IsChanged = false;
			resources.ApplyResources(this.ctlNames, "ctlNames");
			this.ctlNames.Name = "ctlNames";
			this.ctlNames.Title = null;
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuSecAddFld,
			this.mnuSecAddSec,
			this.menuItem1,
			this.mnuCopy,
			this.mnuPaste,
			this.mnuSecDel});
			// 
			// mnuSecAddFld
			// 
			this.mnuSecAddFld.Index = 0;
			resources.ApplyResources(this.mnuSecAddFld, "mnuSecAddFld");
			this.mnuSecAddFld.Click += new System.EventHandler(this.mnuSecAddFld_Click);
			// 
			// mnuSecAddSec
			// 
			this.mnuSecAddSec.Index = 1;
			resources.ApplyResources(this.mnuSecAddSec, "mnuSecAddSec");
			this.mnuSecAddSec.Click += new System.EventHandler(this.mnuSecAddSec_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// mnuCopy
			// 
			this.mnuCopy.Index = 3;
			resources.ApplyResources(this.mnuCopy, "mnuCopy");
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuPaste
			// 
			this.mnuPaste.Index = 4;
			resources.ApplyResources(this.mnuPaste, "mnuPaste");
			this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
			// 
			// mnuSecDel
			// 
			this.mnuSecDel.Index = 5;
			resources.ApplyResources(this.mnuSecDel, "mnuSecDel");
			this.mnuSecDel.Click += new System.EventHandler(this.mnuSecDel_Click);
			// 
			// chkSecurable
			// 
			resources.ApplyResources(this.chkSecurable, "chkSimpleSecurity");
			this.chkSecurable.Name = "chkSimpleSecurity";
			this.chkSecurable.UseVisualStyleBackColor = true;
			this.chkSecurable.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// SectionEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkSecurable);
			this.Controls.Add(this.ctlNames);
			this.Controls.Add(this.txtSingular);
			this.Controls.Add(this.lstSingular);
			this.Controls.Add(this.chkLogOptional);
			this.Controls.Add(this.chkNonCopyable);
			this.Controls.Add(this.chkSectionHasSelection);
			this.Controls.Add(this.lblFormatString);
			this.Controls.Add(this.txtFormatString);
			this.Controls.Add(this.lblDisplayFields);
			this.Controls.Add(this.cmdDisplayFields);
			this.Controls.Add(this.lvwDisplayFields);
			this.Controls.Add(this.chkNoSearch);
			this.Controls.Add(this.chkAccess);
			this.Controls.Add(this.cmdDeleteConstraint);
			this.Controls.Add(this.lvwSortFields);
			this.Controls.Add(this.cboType);
			this.Controls.Add(this.lblID);
			this.Controls.Add(this.lblAlias);
			this.Controls.Add(this.cmdNewID);
			this.Controls.Add(this.txtID);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.cmdEditConstraint);
			this.Controls.Add(this.cmdAddConstraint);
			this.Controls.Add(this.lblConstraints);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lvwConstraints);
			this.Controls.Add(this.lblSortFields);
			this.Controls.Add(this.cmdSortFields);
			this.Name = "SectionEditorControl";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblPropType;
		private System.Windows.Forms.ComboBox cboPropType;
		private System.Windows.Forms.ComboBox cboPropDispValue;
		private System.Windows.Forms.TextBox txtSingular;
		private System.Windows.Forms.Label lblPropDisplayValue;
		private System.Windows.Forms.Label lstSingular;
		private System.Windows.Forms.CheckBox chkLogOptional;
		private System.Windows.Forms.CheckBox chkProps;
		private System.Windows.Forms.CheckBox chkNonCopyable;
		private System.Windows.Forms.CheckBox chkSectionHasSelection;
		private System.Windows.Forms.Label lblFormatString;
		private System.Windows.Forms.TextBox txtFormatString;
		private System.Windows.Forms.Label lblDisplayFields;
		private System.Windows.Forms.Button cmdDisplayFields;
		private System.Windows.Forms.Label lblPropValue;
		private System.Windows.Forms.ListView lvwDisplayFields;
		private System.Windows.Forms.ColumnHeader clhColumnAlias;
		private System.Windows.Forms.Label lblPropName;
		private System.Windows.Forms.ComboBox cboPropValue;
		private System.Windows.Forms.CheckBox chkNoSearch;
		private System.Windows.Forms.ComboBox cboPropName;
		private System.Windows.Forms.CheckBox chkAccess;
		private System.Windows.Forms.Button cmdDeleteConstraint;
		private System.Windows.Forms.ListView lvwSortFields;
		private System.Windows.Forms.ColumnHeader clhAlias;
		private System.Windows.Forms.ColumnHeader clhOrder;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.Label lblID;
		private System.Windows.Forms.Label lblAlias;
		private System.Windows.Forms.Button cmdNewID;
		private System.Windows.Forms.TextBox txtID;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Button cmdEditConstraint;
		private System.Windows.Forms.Button cmdAddConstraint;
		private System.Windows.Forms.Label lblConstraints;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ColumnHeader clhFields;
		private System.Windows.Forms.ColumnHeader clhConstraintType;
		private System.Windows.Forms.ListView lvwConstraints;
		private System.Windows.Forms.Label lblSortFields;
		private System.Windows.Forms.Button cmdSortFields;
		private NameEditorControl ctlNames;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem mnuSecDel;
		private System.Windows.Forms.MenuItem mnuSecAddSec;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuPaste;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuSecAddFld;
		private System.Windows.Forms.CheckBox chkSecurable;
	}
}
