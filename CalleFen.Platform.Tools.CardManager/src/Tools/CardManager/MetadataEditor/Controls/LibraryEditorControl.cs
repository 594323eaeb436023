/*
 * Edits one CardLibrary: SetContent copies its fields into the text boxes and the nested name
 * editor, and SaveChanges writes them back, showing any failure through the UI service and
 * returning false. The isUpdate flag is raised while SetContent fills the boxes, so their
 * TextChanged handlers do not mark the editor dirty. User edits, the two command buttons and the
 * child name editor's own change notifications all set IsChanged, which raises PropertyChanged for
 * the host. Initialize should come first so errors can be shown, and SetContent must precede
 * SaveChanges and the icon picker, which both read cardLibrary.
 */
namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls {
	using System;
	using System.Drawing;
	using System.ComponentModel;
    using System.IO;
	using System.Windows.Forms;

	using CalleFen.Platform.Data.Metadata.CardModel;
    using Resources = CalleFen.Platform.Tools.CardManager.Properties.CardManagerResources;

	internal sealed class LibraryEditorControl : UserControl, IEditorControl, INotifyPropertyChanged {
        private IServiceProvider serviceProvider;
        private CardLibrary cardLibrary;
		private bool isChanged;
        /// <summary>
        /// True only while SetContent is filling controls, so the TextChanged handlers can tell
        /// programmatic text from user typing.
        /// </summary>
        private Boolean isUpdate;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
                components.Dispose();
            }
			base.Dispose(disposing);
        }

		public LibraryEditorControl() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent because ctlNames exists only once the designer code
			// has created it.
			SubscribeOnChildChanges();
        }
		#region IEditorControl Members
		public string Caption {
			get { return Resources.Caption_LibraryEditor; }
		}

		public bool IsChanged {
			get { return isChanged; }
			set {
				if (isChanged != value) {
					isChanged = value;
					// Pushes the flag down so clearing it also clears the child; the child then
					// raises PropertyChanged, but the subscription only reacts when the child is
					// dirty and IsChanged already holds that value, so there is no loop.
					ctlNames.IsChanged = value;  
					NotifyPropertyChanged("IsChanged");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void Initialize(IServiceProvider serviceProvider) {
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");

			this.serviceProvider = serviceProvider;
			ctlNames.Initialize(serviceProvider);
		}

		public void SetContent(object content) {
			// The cast throws InvalidCastException for anything other than a CardLibrary, and a
			// null content gets through the cast but fails on the first field read; the finally
			// still resets isUpdate in both cases.
			try {
				cardLibrary = (CardLibrary) content;

				isUpdate = true;
				txtAlias.Text = cardLibrary.Name;
				ctlNames.SetContent(cardLibrary.DisplayName);
				// Format "D" gives 32 hex digits in five hyphen-separated groups, uppercased here
				// to match what cmdNewID_Click produces.
				txtID.Text = cardLibrary.Id.ToString("D").ToUpper();
				txtActivationString.Text = cardLibrary.ControlInfo;
				txtIcon.Text = cardLibrary.IconFile;

				txtVersion.Text = cardLibrary.Version.ToString();
				txtMSIPackageName.Text = cardLibrary.MsiPackageName;
				txtMSIProductCode.Text = cardLibrary.MsiProductCode;
			}
			finally {
				isUpdate = false;
			}
		}

		public bool SaveChanges() {
			bool result = true;
			// Fields are assigned in order and the first failure stops the rest, so earlier ones
			// stay written: with txtVersion holding "1.2" or "", Convert.ToInt32 throws
			// FormatException after Name through IconFile are already stored, the error is shown
			// and false is returned.
			try {
				cardLibrary.Name = ControlHelper.GetNonEmptyValue(txtAlias, "ErrCardLibAlias");
				// Throws if a grid cell holds a bad culture name, after the grid has moved focus
				// to it.
				cardLibrary.DisplayName = ctlNames.GetLocalizedString();
				cardLibrary.Id = ConvertHelper.ParseGuid(txtID.Text);
				cardLibrary.ControlInfo = txtActivationString.Text;
				cardLibrary.IconFile = txtIcon.Text;
			    cardLibrary.Version = Convert.ToInt32(txtVersion.Text);
			    cardLibrary.MsiPackageName = txtMSIPackageName.Text;
			    cardLibrary.MsiProductCode = txtMSIProductCode.Text;
			}
			catch(Exception ex) {
				UIServiceHelper.ShowError(serviceProvider, ex);
				result = false;
			}
			
			return result;
		}
		public void ShowContextMenu(int x, int y){
		}
		#endregion

		private void NotifyPropertyChanged(string info) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
		/// <summary>
		/// Only a dirty child marks this editor dirty; the child becoming clean never clears the
		/// parent.
		/// </summary>
		private void SubscribeOnChildChanges() {
			this.ctlNames.PropertyChanged += delegate(
				object sender, PropertyChangedEventArgs e) {
				if (ctlNames.IsChanged) {
					IsChanged = true;
				}
			};
		}

		#region Event handlers
		private void textBox_TextChanged(object sender, System.EventArgs e) {
			if (!isUpdate) {
				IsChanged = true;
			}
		}

		private void txtProgID_TextChanged(object sender, System.EventArgs e) {
			// The activation-string button is enabled only while the ProgID box has non-whitespace
			// text.
			cmdGetActivationString.Enabled = (txtProgID.Text.Trim().Length > 0);

			if (!isUpdate) {
				IsChanged = true;
			}
		}

		private void cmdNewID_Click(object sender, System.EventArgs e) {
			// The default Guid format matches the "D" format used by SetContent, so the box looks
			// the same either way.
			txtID.Text = Guid.NewGuid().ToString().ToUpper();
			IsChanged = true;
		}

		private void cmdGetActivationString_Click(object sender, System.EventArgs e) {
			try {
				try {
					// Text that parses as a GUID goes to the Guid overload; a FormatException
					// means it is treated as a plain string and passed to the string overload
					// instead.
					Guid guid = new Guid(txtProgID.Text);
					txtActivationString.Text = LicenseGenerator.GetLicense(guid);
				}

				catch (FormatException) {
					txtActivationString.Text = LicenseGenerator.GetLicense(txtProgID.Text);
				}
			}
			catch (Exception ex) {
				UIServiceHelper.ShowError(serviceProvider, ex);
			}
			// Marked changed even when generation failed and the error was shown.
			IsChanged = true;
		}
		#endregion

		private void btnSelectICO_Click(object sender, System.EventArgs e) {
			try {
				fileDialog.Filter = Resources.Res_IcoFileFilter;
				fileDialog.FilterIndex = 1;
				// Select ICO file with interface
				if (fileDialog.ShowDialog() == DialogResult.OK) {
					FileInfo fileCtrl = new FileInfo(fileDialog.FileName);
					// Needs UserData["fileName"] to hold the library's file path; if it is
					// missing, FileInfo throws ArgumentNullException, which the catch below shows.
					FileInfo libraryFile = new FileInfo(((string)cardLibrary.UserData["fileName"]));
					// The icon is stored relative to the library file's directory, with the icon's
					// file name appended.
					txtIcon.Text = ControlHelper.GetRelativePath(fileCtrl.DirectoryName, libraryFile.DirectoryName) + fileCtrl.Name;
				}
			}
			catch(Exception ex) {
				UIServiceHelper.ShowError(serviceProvider, ex);
			}

		}

		private System.ComponentModel.IContainer components = null;
		private NameEditorControl ctlNames;
		private System.Windows.Forms.TextBox txtMSIPackageName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtMSIProductCode;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtVersion;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtProgID;
		private System.Windows.Forms.Label lblProgID;
		private System.Windows.Forms.Button cmdGetActivationString;
		private System.Windows.Forms.TextBox txtActivationString;
		private System.Windows.Forms.Label lblActivationString;
		private System.Windows.Forms.TextBox txtAlias;
		private System.Windows.Forms.Label lblAlias;
		private System.Windows.Forms.Button btnSelectICO;
		private System.Windows.Forms.TextBox txtIcon;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblID;
		private System.Windows.Forms.Button cmdNewID;
		private System.Windows.Forms.TextBox txtID;
		private System.Windows.Forms.OpenFileDialog fileDialog;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryEditorControl));
            this.ctlNames = new CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls.NameEditorControl();
            this.txtMSIPackageName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtMSIProductCode = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtProgID = new System.Windows.Forms.TextBox();
            this.lblProgID = new System.Windows.Forms.Label();
            this.cmdGetActivationString = new System.Windows.Forms.Button();
            this.txtActivationString = new System.Windows.Forms.TextBox();
            this.lblActivationString = new System.Windows.Forms.Label();
            this.txtAlias = new System.Windows.Forms.TextBox();
            this.lblAlias = new System.Windows.Forms.Label();
            this.btnSelectICO = new System.Windows.Forms.Button();
            this.txtIcon = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblID = new System.Windows.Forms.Label();
            this.cmdNewID = new System.Windows.Forms.Button();
            this.txtID = new System.Windows.Forms.TextBox();
            this.fileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // ctlNames
            // 
            this.ctlNames.Title = null;
            this.ctlNames.IsChanged = false;
            resources.ApplyResources(this.ctlNames, "ctlNames");
            this.ctlNames.Name = "ctlNames";
            // 
            // txtMSIPackageName
            // 
            resources.ApplyResources(this.txtMSIPackageName, "txtMSIPackageName");
            this.txtMSIPackageName.Name = "txtMSIPackageName";
            this.txtMSIPackageName.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtMSIProductCode
            // 
            resources.ApplyResources(this.txtMSIProductCode, "txtMSIProductCode");
            this.txtMSIProductCode.Name = "txtMSIProductCode";
            this.txtMSIProductCode.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtVersion
            // 
            resources.ApplyResources(this.txtVersion, "txtVersion");
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtProgID
            // 
            resources.ApplyResources(this.txtProgID, "txtProgID");
            this.txtProgID.Name = "txtProgID";
            this.txtProgID.TextChanged += new System.EventHandler(this.txtProgID_TextChanged);
            // 
            // lblProgID
            // 
            resources.ApplyResources(this.lblProgID, "lblProgID");
            this.lblProgID.Name = "lblProgID";
            // 
            // cmdGetActivationString
            // 
            resources.ApplyResources(this.cmdGetActivationString, "cmdGetActivationString");
            this.cmdGetActivationString.Name = "cmdGetActivationString";
            this.cmdGetActivationString.Click += new System.EventHandler(this.cmdGetActivationString_Click);
            // 
            // txtActivationString
            // 
            resources.ApplyResources(this.txtActivationString, "txtActivationString");
            this.txtActivationString.Name = "txtActivationString";
            this.txtActivationString.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblActivationString
            // 
            resources.ApplyResources(this.lblActivationString, "lblActivationString");
            this.lblActivationString.Name = "lblActivationString";
            // 
            // txtAlias
            // 
            resources.ApplyResources(this.txtAlias, "txtAlias");
            this.txtAlias.Name = "txtAlias";
            this.txtAlias.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // lblAlias
            // 
            resources.ApplyResources(this.lblAlias, "lblAlias");
            this.lblAlias.Name = "lblAlias";
            // 
            // btnSelectICO
            // 
            resources.ApplyResources(this.btnSelectICO, "btnSelectICO");
            this.btnSelectICO.Name = "btnSelectICO";
            this.btnSelectICO.Click += new System.EventHandler(this.btnSelectICO_Click);
            // 
            // txtIcon
            // 
            resources.ApplyResources(this.txtIcon, "txtIcon");
            this.txtIcon.Name = "txtIcon";
            this.txtIcon.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblID
            // 
            resources.ApplyResources(this.lblID, "lblID");
            this.lblID.Name = "lblID";
            // 
            // cmdNewID
            // 
            resources.ApplyResources(this.cmdNewID, "cmdNewID");
            this.cmdNewID.Name = "cmdNewID";
            this.cmdNewID.Click += new System.EventHandler(this.cmdNewID_Click);
            // 
            // txtID
            // 
            resources.ApplyResources(this.txtID, "txtID");
            this.txtID.Name = "txtID";
            this.txtID.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // fileDialog
            // 
            resources.ApplyResources(this.fileDialog, "dlgSelectFile");
            // 
            // LibraryEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctlNames);
            this.Controls.Add(this.txtMSIPackageName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtMSIProductCode);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtProgID);
            this.Controls.Add(this.lblProgID);
            this.Controls.Add(this.cmdGetActivationString);
            this.Controls.Add(this.txtActivationString);
            this.Controls.Add(this.lblActivationString);
            this.Controls.Add(this.txtAlias);
            this.Controls.Add(this.lblAlias);
            this.Controls.Add(this.btnSelectICO);
            this.Controls.Add(this.txtIcon);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblID);
            this.Controls.Add(this.cmdNewID);
            this.Controls.Add(this.txtID);
            this.Name = "LibraryEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
