/*
 * A modal dialog that lets the user choose between the standard picker and one of the supplied
 * picker extensions, and set a checkbox flag. The constructor stores the collection and the
 * default, builds the controls, then fills the combo box. It preselects the default picker if the
 * collection contains it, otherwise the first item. The radio buttons switch the combo box and the
 * OK button on or off. After an OK close, the caller reads SelectedPicker and HidePickerSelection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms.Controls
{
	internal sealed class AccountPickerForm : Form
	{
		private INavExtensionCollection<INavPickerExtension> pickers;
		private INavPickerExtension defaultPicker;

		private IContainer components;
		private GroupBox grpPickers;
		private ComboBox cmbPickers;
		private RadioButton rbtnCustom;
		private RadioButton rbtnStandard;
		private Button btnOk;
		private Button btnCancel;
		private CheckBox cbShowOnlyShiftPressed;

		public AccountPickerForm(INavExtensionCollection<INavPickerExtension> pickers, INavPickerExtension defaultPicker, bool hidePickerSelection)
		{
			if (pickers == null)
				throw new ArgumentNullException("pickers");

			this.pickers = pickers;
			this.defaultPicker = defaultPicker;

			// InitializeComponent must run first because FillPickers writes to the controls it
			// creates.
			InitializeComponent();

			FillPickers(hidePickerSelection);
		}

		public INavPickerExtension SelectedPicker
		{
			get
			{
				// Null means the standard option is chosen, even when the combo box still shows a
				// selection.
				if (rbtnCustom.Checked && cmbPickers.SelectedItem != null)
					return ((PickerDescription)cmbPickers.SelectedItem).Picker;
				return null;
			}
		}

		public bool HidePickerSelection
		{
			get { return cbShowOnlyShiftPressed.Checked; }
		}

		private void AllowCustomPicker(bool allow)
		{
			cmbPickers.Enabled = allow;
			// With the custom option on and an empty list, OK is disabled so the dialog cannot be
			// confirmed without a picker. With the standard option, OK is always enabled.
			btnOk.Enabled = allow ? cmbPickers.Items.Count > 0 : true;
		}

		private void FillPickers(bool hidePickerSelection)
		{
			cbShowOnlyShiftPressed.Checked = hidePickerSelection;

			cmbPickers.Items.Clear();
			cmbPickers.DisplayMember = "Name";


			PickerDescription defaultPickerDescription = null;
			foreach (INavPickerExtension picker in pickers)
			{
				// Extensions report their name for the Picker type; any other picker falls back to
				// ToString.
				INavExtension extension = picker as INavExtension;
				string name = string.Empty;
				if (extension != null)
				{
					name = extension.GetName(NavExtensionTypes.Picker);
				}
				else
				{
					name = picker.ToString();
				}
				PickerDescription pickerDescription = 
					new PickerDescription { 
						Picker = picker,
						Name = name
					};
				cmbPickers.Items.Add(pickerDescription);
				// This is a reference comparison, and only the first match is kept if a picker
				// appears twice.
				if( defaultPickerDescription == null && 
					defaultPicker == pickerDescription.Picker)
				{
					defaultPickerDescription = pickerDescription;
				}
			}

			// A null or unlisted default falls back to index 0. An empty list leaves nothing
			// selected.
			if (defaultPickerDescription == null)
			{
				if (cmbPickers.Items.Count > 0)
					cmbPickers.SelectedIndex = 0;
			}
			else
			{
				cmbPickers.SelectedItem = defaultPickerDescription;
			}
		}

		private void rbtnStandard_CheckedChanged(object sender, EventArgs e)
		{
			this.AllowCustomPicker(false);
		}

		private void rbtnCustom_CheckedChanged(object sender, EventArgs e)
		{
			this.AllowCustomPicker(true);
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// btnOk has no DialogResult set in InitializeComponent, so OK is set here before
			// closing.
			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AccountPickerForm));
			this.grpPickers = new GroupBox();
			this.cmbPickers = new ComboBox();
			this.rbtnCustom = new RadioButton();
			this.rbtnStandard = new RadioButton();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.cbShowOnlyShiftPressed = new CheckBox();
			this.grpPickers.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpPickers
			// 
			this.grpPickers.Controls.Add(this.cmbPickers);
			this.grpPickers.Controls.Add(this.rbtnCustom);
			this.grpPickers.Controls.Add(this.rbtnStandard);
			resources.ApplyResources(this.grpPickers, "grpPickers");
			this.grpPickers.Name = "grpPickers";
			this.grpPickers.TabStop = false;
			// 
			// cmbPickers
			// 
			this.cmbPickers.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbPickers, "cmbPickers");
			this.cmbPickers.FormattingEnabled = true;
			this.cmbPickers.Name = "cmbPickers";
			// 
			// rbtnCustom
			// 
			resources.ApplyResources(this.rbtnCustom, "rbtnCustom");
			this.rbtnCustom.Name = "rbtnCustom";
			this.rbtnCustom.UseVisualStyleBackColor = true;
			this.rbtnCustom.CheckedChanged += new EventHandler(this.rbtnCustom_CheckedChanged);
			// 
			// rbtnStandard
			// 
			resources.ApplyResources(this.rbtnStandard, "rbtnStandard");
			this.rbtnStandard.Checked = true;
			this.rbtnStandard.Name = "rbtnStandard";
			this.rbtnStandard.TabStop = true;
			this.rbtnStandard.UseVisualStyleBackColor = true;
			this.rbtnStandard.CheckedChanged += new EventHandler(this.rbtnStandard_CheckedChanged);
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// cbShowOnlyShiftPressed
			// 
			resources.ApplyResources(this.cbShowOnlyShiftPressed, "cbShowOnlyShiftPressed");
			this.cbShowOnlyShiftPressed.Name = "cbShowOnlyShiftPressed";
			this.cbShowOnlyShiftPressed.UseVisualStyleBackColor = true;
			// 
			// AccountPickerForm
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.cbShowOnlyShiftPressed);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.grpPickers);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AccountPickerForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.grpPickers.ResumeLayout(false);
			this.grpPickers.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Pairs a picker with its display name, so the combo box shows Name through DisplayMember
		/// while SelectedPicker gets the extension back.
		/// </summary>
		private class PickerDescription
		{
			public INavPickerExtension Picker { get; set; }
			public string Name { get; set; }
		}
	}
}
