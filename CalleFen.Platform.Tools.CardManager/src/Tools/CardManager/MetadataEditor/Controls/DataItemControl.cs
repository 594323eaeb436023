/*
 * Edits one DataItem in a Windows Forms user control: its value type, whether the value comes from
 * a section field (a join plus a field name, with optional null protection and a default) or from
 * a constant, and an optional function with up to two arguments. The host calls Initialize and
 * sets Joins and ServiceProvider before the control loads. The Load event then fills the combo
 * boxes, copies the item into the controls and calls RefreshControls to enable and show the
 * matching inputs. Save writes the controls back into the same item, or into a new one, after
 * clearing the item's earlier contents.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Metadata.CardModel;
using System.Globalization;
using CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
    internal sealed class DataItemControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private ComboBox cboValueTypes;
        private Label lblValueType;
        private ComboBox cboDateParts;
        private TextBox txtArg2;
        private TextBox txtArg1;
        private NumericUpDown numArg2;
        private Label lblArg2;
        private NumericUpDown numArg1;
        private Label lblArg1;
        private ComboBox cboFunctions;
        private Label lblFunction;
        private TextBox txtValue;
        private TextBox txtDefalut;
        private Label lblDefault;
        private CheckBox chkProtectNull;
        private Button cmdSectionField;
        private TextBox txtField;
        private Label lblField;
        private TextBox txtSection;
        private Label lblSection;
        private RadioButton optConstant;
        private RadioButton optSectionField;

        /// <summary>
        /// The item being edited, or null. Load reads it to fill the controls, and Save overwrites
        /// it in place so a caller holding the same reference sees the result.
        /// </summary>
        private DataItem dataItem;
        /// <summary>
        /// True while DoLoadControl fills the controls, so that change events raised by binding and
        /// by assigning values neither refresh the layout early nor raise DataChanged.
        /// </summary>
        private bool isUpdate;

        public DataItemControl()
        {
            InitializeComponent();
            this.isUpdate = false;
        }

        /// <summary>
        /// Used to show the section dialog and to report errors; it is passed on unchecked.
        /// </summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Joins used to turn the stored SectionName back into a JoinInfo at load time and offered
        /// as choices in the section dialog.
        /// </summary>
        public List<JoinInfo> Joins { get; set; }

        public DataType Type
        {
            get
            {
                // Before Load fills the combo nothing is selected, so Unistring is reported.
                if (cboValueTypes.SelectedValue == null)
                    return DataType.Unistring;
                else
                    return (DataType)cboValueTypes.SelectedValue;
            }
        }

        /// <summary>
        /// Section-field mode is valid once a JoinInfo sits in txtSection.Tag, whatever the field
        /// text is. Constant mode needs only one character, so whitespace alone passes.
        /// </summary>
        public bool IsValid
        {
            get
            {
                bool valid = false;
                if (optSectionField.Checked)
                {
                    valid = ((JoinInfo)txtSection.Tag) != null;
                }
                else if (optConstant.Checked)
                {
                    valid = txtValue.TextLength > 0;
                }
                return valid;
            }
        }

        public event EventHandler DataChanged;

        /// <summary>
        /// DataChanged is raised only from the two option clicks, a confirmed section dialog and
        /// edits to the constant text. Changes to the type, function, arguments or default do not
        /// raise it.
        /// </summary>
        private void FireChanged()
        {
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only stores the item. DoLoadControl reads it once when the control loads, so call this
        /// before the control is shown; a later call does not update what is displayed.
        /// </summary>
        public void Initialize(DataItem dataItem)
        {
            this.dataItem = dataItem;
        }

        /// <summary>
        /// Builds the result from the current control state and returns the same instance that was
        /// passed to Initialize, or a new DataItem when none was given.
        /// </summary>
        public DataItem Save()
        {
            if (this.dataItem == null)
                this.dataItem = new DataItem();
            else
            {
                // Clearing every field first keeps values from the other mode from lingering; for
                // example, switching to constant mode leaves SectionName null. It also empties
                // Parameters, which the indexed writes below rely on.
                this.dataItem.Type = DataType.Unistring;
                this.dataItem.SectionName = null;
                this.dataItem.Value = null;
                this.dataItem.ProtectNull = false;
                this.dataItem.Parameters.Clear();
                this.dataItem.Function = DataItemFunction.None;
                this.dataItem.FetchName = false;
                this.dataItem.Default = null;
            }

            this.dataItem.Type = (DataType)cboValueTypes.SelectedValue;
            // Section-field mode stores the join name in SectionName and the trimmed field name in
            // Value. Constant mode stores the text normalized for the chosen type and leaves
            // SectionName null, which Load uses to tell the two modes apart.
            if (optSectionField.Checked)
            {
                // Stores the join's Name, while Load displays its Description and looks the join
                // up again by this name.
                this.dataItem.SectionName = ((JoinInfo)txtSection.Tag).Name;
                this.dataItem.Value = txtField.Text.Trim();
                if (chkProtectNull.Checked)
                {
                    this.dataItem.ProtectNull = true;
                    // The default is normalized with the same type as the value. When protect null
                    // is unchecked, Default stays null from the reset.
                    this.dataItem.Default = ConvertHelper.Normalize(this.dataItem.Type, txtDefalut.Text);
                }
            }
            else
                this.dataItem.Value = ConvertHelper.Normalize(this.dataItem.Type, txtValue.Text);

            // GetDate, Negate and any other function not listed in the switch are saved with no
            // parameters.
            DataItemFunction func = (DataItemFunction)cboFunctions.SelectedValue;
            if (func != DataItemFunction.None)
            {
                this.dataItem.Function = func;

                // Parameters are written in positional order as invariant-culture strings. For
                // example, Substring with start 3 and count 5 yields the parameters "3" and "5".
                // DateAdd takes its first parameter from the date-part combo and its second from
                // numArg2, the same controls RefreshControls shows for it.
                switch (func)
                {
                    case DataItemFunction.Left:
                    case DataItemFunction.Right:
                        this.dataItem.Parameters.AddRange(CreateParamArray(1));
                        this.dataItem.Parameters[0].Value =
                            Convert.ToString((int)numArg1.Value, CultureInfo.InvariantCulture);
                        break;
                    case DataItemFunction.Substring:
                        this.dataItem.Parameters.AddRange(CreateParamArray(2));
                        this.dataItem.Parameters[0].Value =
                            Convert.ToString((int)numArg1.Value, CultureInfo.InvariantCulture);
                        this.dataItem.Parameters[1].Value =
                            Convert.ToString((int)numArg2.Value, CultureInfo.InvariantCulture);
                        break;
                    case DataItemFunction.Replace:
                        this.dataItem.Parameters.AddRange(CreateParamArray(2));
                        this.dataItem.Parameters[0].Value = txtArg1.Text;
                        this.dataItem.Parameters[1].Value = txtArg2.Text;
                        break;
                    case DataItemFunction.DatePart:
                        this.dataItem.Parameters.AddRange(CreateParamArray(1));
                        // Stores the bound key, such as "month", not the localized caption, and
                        // Load selects the combo entry by that key.
                        this.dataItem.Parameters[0].Value = (string)cboDateParts.SelectedValue;
                        break;
                    case DataItemFunction.DateAdd:
                        this.dataItem.Parameters.AddRange(CreateParamArray(2));
                        this.dataItem.Parameters[0].Value = (string)cboDateParts.SelectedValue;
                        this.dataItem.Parameters[1].Value =
                            Convert.ToString((int)numArg2.Value, CultureInfo.InvariantCulture);
                        break;
                }
            }

            return this.dataItem;
        }

        /// <summary>
        /// The combo boxes are bound before any SelectedValue is assigned, because a selection by
        /// value can only match items already in the data source.
        /// </summary>
        private void DoLoadControl()
        {
            try
            {
                // Suppresses the SelectedIndexChanged and TextChanged handlers while the data
                // sources and values below are set; RefreshControls runs once at the end instead.
                this.isUpdate = true;

                List<ComboItem<DataType>> types = new List<ComboItem<DataType>>();
                types.Add(new ComboItem<DataType>(DataType.Int, "int"));
                types.Add(new ComboItem<DataType>(DataType.Bool, "bool"));
                types.Add(new ComboItem<DataType>(DataType.DateTime, "datetime"));
                types.Add(new ComboItem<DataType>(DataType.UniqueId, "uniqueid"));
                types.Add(new ComboItem<DataType>(DataType.String, "string"));
                types.Add(new ComboItem<DataType>(DataType.Unistring, "unistring"));
                types.Add(new ComboItem<DataType>(DataType.Float, "float"));
                types.Add(new ComboItem<DataType>(DataType.Decimal, "decimal"));
                types.Add(new ComboItem<DataType>(DataType.Binary, "binary"));
                this.cboValueTypes.DataSource = types;
                this.cboValueTypes.DisplayMember = "Name";
                this.cboValueTypes.ValueMember = "Data";

                List<ComboItem<DataItemFunction>> funcs = new List<ComboItem<DataItemFunction>>();
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.None, Resources.Caption_FunctionNone));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.Left, Resources.Caption_FunctionLeft));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.Right, Resources.Caption_FunctionRight));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.Substring, Resources.Caption_FunctionSubstring));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.Replace, Resources.Caption_FunctionReplace));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.DateAdd, Resources.Caption_FunctionDateAdd));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.DatePart, Resources.Caption_FunctionDatePart));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.GetDate, Resources.Caption_FunctionGetDate));
                funcs.Add(new ComboItem<DataItemFunction>(DataItemFunction.Negate, Resources.Caption_FunctionNegate));
                cboFunctions.DataSource = funcs;
                cboFunctions.DisplayMember = "Name";
                cboFunctions.ValueMember = "Data";

                List<ComboItem<string>> dateParts = new List<ComboItem<string>>();
                dateParts.Add(new ComboItem<string>("second", Resources.Caption_DatePartSecond));
                dateParts.Add(new ComboItem<string>("minute", Resources.Caption_DatePartMinute));
                dateParts.Add(new ComboItem<string>("hour", Resources.Caption_DatePartHour));
                dateParts.Add(new ComboItem<string>("weekday", Resources.Caption_DatePartWeekDay));
                dateParts.Add(new ComboItem<string>("week", Resources.Caption_DatePartWeek));
                dateParts.Add(new ComboItem<string>("day", Resources.Caption_DatePartDay));
                dateParts.Add(new ComboItem<string>("month", Resources.Caption_DatePartMonth));
                dateParts.Add(new ComboItem<string>("quarter", Resources.Caption_DatePartQuarter));
                dateParts.Add(new ComboItem<string>("year", Resources.Caption_DatePartYear));
                cboDateParts.DataSource = dateParts;
                cboDateParts.DisplayMember = "Name";
                cboDateParts.ValueMember = "Data";

                // With no item, the controls keep the designer's state: section-field mode with
                // protect null checked.
                if (this.dataItem != null)
                {
                    cboValueTypes.SelectedValue = this.dataItem.Type;
                    // An empty SectionName marks a constant, matching the way Save writes the two
                    // modes.
                    if (string.IsNullOrEmpty(this.dataItem.SectionName))
                    {
                        optConstant.Checked = true;
                        txtValue.Text = this.dataItem.Value;
                    }
                    else
                    {
                        optSectionField.Checked = true;
                        // If the join is not found, Tag is null and the section box is empty, so
                        // IsValid reports false until a section is picked again.
                        JoinInfo join = ViewHelper.FindJoin(this.Joins, this.dataItem.SectionName);
                        txtSection.Tag = join;
                        txtSection.Text = join != null ? join.Description : string.Empty;
                        txtField.Text = this.dataItem.Value;
                        chkProtectNull.Checked = this.dataItem.ProtectNull;
                        txtDefalut.Text = this.dataItem.Default;
                    }

                    // Only the arguments of the selected function are copied. GetParameter
                    // supplies an empty string for any parameter the item lacks.
                    cboFunctions.SelectedValue = this.dataItem.Function;
                    switch (this.dataItem.Function)
                    {
                        case DataItemFunction.Left:
                        case DataItemFunction.Right:
                            // Setting NumericUpDown.Value outside the designer's Minimum and
                            // Maximum throws ArgumentOutOfRangeException, which ends up in the
                            // catch below.
                            numArg1.Value = ConvertHelper.ParseInt32(GetParameter(this.dataItem.Parameters, 0));
                            break;
                        case DataItemFunction.Substring:
                            numArg1.Value = ConvertHelper.ParseInt32(GetParameter(this.dataItem.Parameters, 0));
                            numArg2.Value = ConvertHelper.ParseInt32(GetParameter(this.dataItem.Parameters, 1));
                            break;
                        case DataItemFunction.Replace:
                            txtArg1.Text = GetParameter(this.dataItem.Parameters, 0);
                            txtArg2.Text = GetParameter(this.dataItem.Parameters, 1);
                            break;
                        case DataItemFunction.DateAdd:
                            cboDateParts.SelectedValue = GetParameter(this.dataItem.Parameters, 0);
                            numArg2.Value = ConvertHelper.ParseInt32(GetParameter(this.dataItem.Parameters, 1));
                            break;
                        case DataItemFunction.DatePart:
                            cboDateParts.SelectedValue = GetParameter(this.dataItem.Parameters, 0);
                            break;
                    }
                }

                // Runs with isUpdate still true, so the enabled and visible state matches the
                // loaded values before any user input.
                RefreshControls();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than rethrown, because this runs inside the
                // Load event. Controls filled before the failure keep their values.
                UIServiceHelper.ShowError(ServiceProvider, ex);
            }
            finally
            {
                // Cleared even on failure, so later user edits are handled normally.
                this.isUpdate = false;
            }
        }

        /// <summary>
        /// Returns an empty string instead of throwing when the item has fewer parameters than the
        /// function expects. For example, index 1 of a one-element list gives "".
        /// </summary>
        private string GetParameter(ViewObjectCollection<DataItemParameter> parameters, int idx)
        {
            if (idx >= parameters.Count)
                return string.Empty;

            return parameters[idx].Value;
        }

        /// <summary>
        /// Each element is created explicitly because a new array holds only nulls, and Save
        /// assigns Value on each element right after adding them.
        /// </summary>
        private DataItemParameter[] CreateParamArray(int length)
        {
            DataItemParameter[] arr = new DataItemParameter[length];
            for (int i = 0; i < length; i++)
            {
                arr[i] = new DataItemParameter();
            }

            return arr;
        }

        /// <summary>
        /// Derives enabled and visible state from the two options, the protect-null box and the
        /// selected function; it changes no data.
        /// </summary>
        private void RefreshControls()
        {
            if (optSectionField.Checked)
            {
                txtSection.Enabled = true;
                txtField.Enabled = true;
                cmdSectionField.Enabled = true;
                chkProtectNull.Enabled = true;
                // The default box is editable only in section-field mode with protect null
                // checked.
                txtDefalut.Enabled = chkProtectNull.Checked;
                txtValue.Enabled = false;
            }
            else
            {
                txtSection.Enabled = false;
                txtField.Enabled = false;
                cmdSectionField.Enabled = false;
                chkProtectNull.Enabled = false;
                txtDefalut.Enabled = false;
                txtValue.Enabled = true;
            }

            // Hides every argument control first. The first-argument controls share one spot, and
            // numArg2 and txtArg2 share another, so only the ones for the current function may be
            // visible.
            lblArg1.Visible = false;
            lblArg2.Visible = false;
            txtArg1.Visible = false;
            txtArg2.Visible = false;
            numArg1.Visible = false;
            numArg2.Visible = false;
            cboDateParts.Visible = false;

            // Functions not listed, such as None, GetDate and Negate, leave every argument control
            // hidden.
            switch ((DataItemFunction)cboFunctions.SelectedValue)
            {
                case DataItemFunction.Left:
                case DataItemFunction.Right:
                    lblArg1.Text = Resources.Caption_CharCount;
                    lblArg1.Visible = true;
                    numArg1.Visible = true;
                    break;
                case DataItemFunction.Substring:
                    lblArg1.Text = Resources.Caption_StartPos;
                    lblArg2.Text = Resources.Caption_CharCount;
                    lblArg1.Visible = true;
                    lblArg2.Visible = true;
                    numArg1.Visible = true;
                    numArg2.Visible = true;
                    break;
                case DataItemFunction.Replace:
                    lblArg1.Text = Resources.Caption_SearchString;
                    lblArg2.Text = Resources.Caption_ReplaceWithString;
                    lblArg1.Visible = true;
                    lblArg2.Visible = true;
                    txtArg1.Visible = true;
                    txtArg2.Visible = true;
                    break;
                case DataItemFunction.DateAdd:
                    lblArg1.Text = Resources.Caption_DatePartString;
                    lblArg2.Text = Resources.Caption_DatePartNumber;
                    lblArg1.Visible = true;
                    lblArg2.Visible = true;
                    cboDateParts.Visible = true;
                    numArg2.Visible = true;
                    break;
                case DataItemFunction.DatePart:
                    lblArg1.Text = Resources.Caption_DatePartString;
                    lblArg1.Visible = true;
                    cboDateParts.Visible = true;
                    break;
            }
        }

        private void DataItemControl_Load(object sender, EventArgs e)
        {
            DoLoadControl();
        }

        /// <summary>
        /// Opens the section dialog seeded with the current join and field. The text, the Tag and
        /// DataChanged change only when the user confirms with OK.
        /// </summary>
        private void cmdSectionField_Click(object sender, EventArgs e)
        {
            try
            {
                using (SectionTreeDialog dlg = new SectionTreeDialog(this.ServiceProvider, SectionTreeType.Field))
                {
                    dlg.JoinInfo = (JoinInfo)txtSection.Tag;
                    dlg.Field = txtField.Text;
                    dlg.InitDialog(this.Joins);

                    if (UIServiceHelper.ShowDialog(this.ServiceProvider, dlg) == DialogResult.OK)
                    {
                        // The Tag receives the JoinInfo itself, which IsValid and Save read, while
                        // the text shows only its description.
                        txtSection.Text = dlg.JoinInfo.Description;
                        txtSection.Tag = dlg.JoinInfo;
                        txtField.Text = dlg.Field;
                        FireChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                UIServiceHelper.ShowError(this.ServiceProvider, ex);
            }
        }

        /// <summary>
        /// Only the default box's enabled state depends on this check, so no DataChanged is raised.
        /// </summary>
        private void chkProtectNull_Click(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void optSectionField_Click(object sender, EventArgs e)
        {
            RefreshControls();
            FireChanged();
        }

        private void optConstant_Click(object sender, EventArgs e)
        {
            RefreshControls();
            FireChanged();
        }

        /// <summary>
        /// Skipped during loading, when binding and assigning SelectedValue also raise this event;
        /// DoLoadControl refreshes once at the end.
        /// </summary>
        private void cboFunctions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isUpdate)
                RefreshControls();
        }

        /// <summary>
        /// Skipped during loading so that filling txtValue from the item does not report a user
        /// change.
        /// </summary>
        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            if (!isUpdate)
                FireChanged();
        }

        /// <summary>
        /// Disposes the designer component container when there is one, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the child controls and wires their events. It leaves optSectionField
        /// and chkProtectNull checked, which is the state of a control loaded without an item, and
        /// bounds numArg1 and numArg2 by their Minimum and Maximum.
        /// </summary>
        private void InitializeComponent()
        {
            this.cboValueTypes = new System.Windows.Forms.ComboBox();
            this.lblValueType = new System.Windows.Forms.Label();
            this.cboDateParts = new System.Windows.Forms.ComboBox();
            this.txtArg2 = new System.Windows.Forms.TextBox();
            this.txtArg1 = new System.Windows.Forms.TextBox();
            this.numArg2 = new System.Windows.Forms.NumericUpDown();
            this.lblArg2 = new System.Windows.Forms.Label();
            this.numArg1 = new System.Windows.Forms.NumericUpDown();
            this.lblArg1 = new System.Windows.Forms.Label();
            this.cboFunctions = new System.Windows.Forms.ComboBox();
            this.lblFunction = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.txtDefalut = new System.Windows.Forms.TextBox();
            this.lblDefault = new System.Windows.Forms.Label();
            this.chkProtectNull = new System.Windows.Forms.CheckBox();
            this.cmdSectionField = new System.Windows.Forms.Button();
            this.txtField = new System.Windows.Forms.TextBox();
            this.lblField = new System.Windows.Forms.Label();
            this.txtSection = new System.Windows.Forms.TextBox();
            this.lblSection = new System.Windows.Forms.Label();
            this.optConstant = new System.Windows.Forms.RadioButton();
            this.optSectionField = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.numArg2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numArg1)).BeginInit();
            this.SuspendLayout();
            // 
            // cboValueTypes
            // 
            this.cboValueTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.cboValueTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboValueTypes.FormattingEnabled = true;
            this.cboValueTypes.Location = new System.Drawing.Point(117, 10);
            this.cboValueTypes.Name = "cboValueTypes";
            this.cboValueTypes.Size = new System.Drawing.Size(333, 21);
            this.cboValueTypes.TabIndex = 21;
            // 
            // lblValueType
            // 
            this.lblValueType.AutoSize = true;
            this.lblValueType.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblValueType.Location = new System.Drawing.Point(19, 10);
            this.lblValueType.Name = "lblValueType";
            this.lblValueType.Size = new System.Drawing.Size(60, 13);
            this.lblValueType.TabIndex = 20;
            this.lblValueType.Text = "&Value type:";
            // 
            // cboDateParts
            // 
            this.cboDateParts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDateParts.FormattingEnabled = true;
            this.cboDateParts.Location = new System.Drawing.Point(117, 232);
            this.cboDateParts.Name = "cboDateParts";
            this.cboDateParts.Size = new System.Drawing.Size(120, 21);
            this.cboDateParts.TabIndex = 38;
            // 
            // txtArg2
            // 
            this.txtArg2.Location = new System.Drawing.Point(330, 233);
            this.txtArg2.Name = "txtArg2";
            this.txtArg2.Size = new System.Drawing.Size(120, 20);
            this.txtArg2.TabIndex = 40;
            // 
            // txtArg1
            // 
            this.txtArg1.Location = new System.Drawing.Point(117, 233);
            this.txtArg1.Name = "txtArg1";
            this.txtArg1.Size = new System.Drawing.Size(120, 20);
            this.txtArg1.TabIndex = 37;
            // 
            // numArg2
            // 
            this.numArg2.Location = new System.Drawing.Point(330, 234);
            this.numArg2.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numArg2.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numArg2.Name = "numArg2";
            this.numArg2.Size = new System.Drawing.Size(120, 20);
            this.numArg2.TabIndex = 41;
            // 
            // lblArg2
            // 
            this.lblArg2.AutoSize = true;
            this.lblArg2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblArg2.Location = new System.Drawing.Point(255, 236);
            this.lblArg2.Name = "lblArg2";
            this.lblArg2.Size = new System.Drawing.Size(32, 13);
            this.lblArg2.TabIndex = 39;
            this.lblArg2.Text = "Arg2:";
            // 
            // numArg1
            // 
            this.numArg1.Location = new System.Drawing.Point(117, 233);
            this.numArg1.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numArg1.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numArg1.Name = "numArg1";
            this.numArg1.Size = new System.Drawing.Size(120, 20);
            this.numArg1.TabIndex = 35;
            // 
            // lblArg1
            // 
            this.lblArg1.AutoSize = true;
            this.lblArg1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblArg1.Location = new System.Drawing.Point(38, 235);
            this.lblArg1.Name = "lblArg1";
            this.lblArg1.Size = new System.Drawing.Size(32, 13);
            this.lblArg1.TabIndex = 36;
            this.lblArg1.Text = "Arg1:";
            // 
            // cboFunctions
            // 
            this.cboFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.cboFunctions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFunctions.FormattingEnabled = true;
            this.cboFunctions.Location = new System.Drawing.Point(117, 200);
            this.cboFunctions.Name = "cboFunctions";
            this.cboFunctions.Size = new System.Drawing.Size(333, 21);
            this.cboFunctions.TabIndex = 34;
            this.cboFunctions.SelectedIndexChanged += new System.EventHandler(this.cboFunctions_SelectedIndexChanged);
            // 
            // lblFunction
            // 
            this.lblFunction.AutoSize = true;
            this.lblFunction.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblFunction.Location = new System.Drawing.Point(19, 203);
            this.lblFunction.Name = "lblFunction";
            this.lblFunction.Size = new System.Drawing.Size(51, 13);
            this.lblFunction.TabIndex = 33;
            this.lblFunction.Text = "F&unction:";
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValue.Location = new System.Drawing.Point(117, 167);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(333, 20);
            this.txtValue.TabIndex = 32;
            this.txtValue.TextChanged += new System.EventHandler(this.txtValue_TextChanged);
            // 
            // txtDefalut
            // 
            this.txtDefalut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefalut.Location = new System.Drawing.Point(117, 136);
            this.txtDefalut.Name = "txtDefalut";
            this.txtDefalut.Size = new System.Drawing.Size(333, 20);
            this.txtDefalut.TabIndex = 30;
            // 
            // lblDefault
            // 
            this.lblDefault.AutoSize = true;
            this.lblDefault.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDefault.Location = new System.Drawing.Point(38, 139);
            this.lblDefault.Name = "lblDefault";
            this.lblDefault.Size = new System.Drawing.Size(73, 13);
            this.lblDefault.TabIndex = 29;
            this.lblDefault.Text = "&Default value:";
            // 
            // chkProtectNull
            // 
            this.chkProtectNull.AutoSize = true;
            this.chkProtectNull.Checked = true;
            this.chkProtectNull.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkProtectNull.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkProtectNull.Location = new System.Drawing.Point(41, 115);
            this.chkProtectNull.Name = "chkProtectNull";
            this.chkProtectNull.Size = new System.Drawing.Size(79, 17);
            this.chkProtectNull.TabIndex = 28;
            this.chkProtectNull.Text = "&Protect null";
            this.chkProtectNull.UseVisualStyleBackColor = true;
            this.chkProtectNull.Click += new System.EventHandler(this.chkProtectNull_Click);
            // 
            // cmdSectionField
            // 
            this.cmdSectionField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSectionField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cmdSectionField.Location = new System.Drawing.Point(456, 88);
            this.cmdSectionField.Name = "cmdSectionField";
            this.cmdSectionField.Size = new System.Drawing.Size(27, 20);
            this.cmdSectionField.TabIndex = 27;
            this.cmdSectionField.Text = "...";
            this.cmdSectionField.UseVisualStyleBackColor = true;
            this.cmdSectionField.Click += new System.EventHandler(this.cmdSectionField_Click);
            // 
            // txtField
            // 
            this.txtField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtField.Location = new System.Drawing.Point(117, 89);
            this.txtField.Name = "txtField";
            this.txtField.Size = new System.Drawing.Size(333, 20);
            this.txtField.TabIndex = 26;
            // 
            // lblField
            // 
            this.lblField.AutoSize = true;
            this.lblField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblField.Location = new System.Drawing.Point(38, 92);
            this.lblField.Name = "lblField";
            this.lblField.Size = new System.Drawing.Size(32, 13);
            this.lblField.TabIndex = 25;
            this.lblField.Text = "&Field:";
            // 
            // txtSection
            // 
            this.txtSection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSection.Location = new System.Drawing.Point(117, 61);
            this.txtSection.Name = "txtSection";
            this.txtSection.ReadOnly = true;
            this.txtSection.Size = new System.Drawing.Size(333, 20);
            this.txtSection.TabIndex = 24;
            // 
            // lblSection
            // 
            this.lblSection.AutoSize = true;
            this.lblSection.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSection.Location = new System.Drawing.Point(38, 64);
            this.lblSection.Name = "lblSection";
            this.lblSection.Size = new System.Drawing.Size(46, 13);
            this.lblSection.TabIndex = 23;
            this.lblSection.Text = "S&ection:";
            // 
            // optConstant
            // 
            this.optConstant.AutoSize = true;
            this.optConstant.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.optConstant.Location = new System.Drawing.Point(17, 167);
            this.optConstant.Name = "optConstant";
            this.optConstant.Size = new System.Drawing.Size(67, 17);
            this.optConstant.TabIndex = 31;
            this.optConstant.Text = "&Constant";
            this.optConstant.UseVisualStyleBackColor = true;
            this.optConstant.Click += new System.EventHandler(this.optConstant_Click);
            // 
            // optSectionField
            // 
            this.optSectionField.AutoSize = true;
            this.optSectionField.Checked = true;
            this.optSectionField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.optSectionField.Location = new System.Drawing.Point(17, 35);
            this.optSectionField.Name = "optSectionField";
            this.optSectionField.Size = new System.Drawing.Size(83, 17);
            this.optSectionField.TabIndex = 22;
            this.optSectionField.TabStop = true;
            this.optSectionField.Text = "&Section field";
            this.optSectionField.UseVisualStyleBackColor = true;
            this.optSectionField.Click += new System.EventHandler(this.optSectionField_Click);
            // 
            // DataItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboValueTypes);
            this.Controls.Add(this.lblValueType);
            this.Controls.Add(this.cboDateParts);
            this.Controls.Add(this.txtArg2);
            this.Controls.Add(this.txtArg1);
            this.Controls.Add(this.numArg2);
            this.Controls.Add(this.lblArg2);
            this.Controls.Add(this.numArg1);
            this.Controls.Add(this.lblArg1);
            this.Controls.Add(this.cboFunctions);
            this.Controls.Add(this.lblFunction);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.txtDefalut);
            this.Controls.Add(this.lblDefault);
            this.Controls.Add(this.chkProtectNull);
            this.Controls.Add(this.cmdSectionField);
            this.Controls.Add(this.txtField);
            this.Controls.Add(this.lblField);
            this.Controls.Add(this.txtSection);
            this.Controls.Add(this.lblSection);
            this.Controls.Add(this.optConstant);
            this.Controls.Add(this.optSectionField);
            this.MinimumSize = new System.Drawing.Size(500, 250);
            this.Name = "DataItemControl";
            this.Size = new System.Drawing.Size(500, 265);
            this.Load += new System.EventHandler(this.DataItemControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numArg2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numArg1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
