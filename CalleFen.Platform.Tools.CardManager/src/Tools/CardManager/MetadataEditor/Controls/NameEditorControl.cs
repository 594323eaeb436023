/*
 * Edits a LocalizedString as grid rows bound to a DataTable named "Names", with a Name column and
 * a Language column that is the primary key. SetContent refills the table from the given value, or
 * from a default with "en" and "ru" rows when it is null. GetLocalizedString commits any pending
 * cell edit and builds a new LocalizedString from rows whose cells are both non-empty. IsChanged
 * raises PropertyChanged when its value changes and is set whenever the current cell moves;
 * SaveChanges does nothing, so data leaves only through GetLocalizedString.
 */
namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	using CalleFen.Platform.Data.Metadata.CardModel;

	using Resources = CalleFen.Platform.Tools.CardManager.Properties.CardManagerResources;

	internal sealed class NameEditorControl : UserControl, IEditorControl, INotifyPropertyChanged {
		/// <summary>
		/// Width left over beside the two columns when dgrNames_Resize sizes the Name column.
		/// </summary>
		private const int freeSpaceWidth = 30;
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (NameEditorControl));
			this.lblName = new System.Windows.Forms.Label();
			this.dgrNames = new System.Windows.Forms.DataGrid();
			this.tsNames = new System.Windows.Forms.DataGridTableStyle();
			this.tbcName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tbcLanguage = new System.Windows.Forms.DataGridTextBoxColumn();
			((System.ComponentModel.ISupportInitialize) (this.dgrNames)).BeginInit();
			this.SuspendLayout();
			// 
			// lblName
			// 
			resources.ApplyResources(this.lblName, "lblName");
			this.lblName.Name = "lblName";
			// 
			// dgrNames
			// 
			resources.ApplyResources(this.dgrNames, "dgrNames");
			this.dgrNames.CaptionVisible = false;
			this.dgrNames.DataMember = "";
			this.dgrNames.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgrNames.Name = "dgrNames";
			this.dgrNames.ParentRowsVisible = false;
			this.dgrNames.PreferredColumnWidth = 100;
			this.dgrNames.RowHeaderWidth = 19;
			this.dgrNames.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {this.tsNames});
			this.dgrNames.Resize += new System.EventHandler(this.dgrNames_Resize);
			this.dgrNames.CurrentCellChanged += new System.EventHandler(this.dgrNames_CurrentCellChanged);
			// 
			// tsNames
			// 
			this.tsNames.DataGrid = this.dgrNames;
			this.tsNames.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																	   this.tbcName,
																	   this.tbcLanguage});
			this.tsNames.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.tsNames.MappingName = "Names";
			resources.ApplyResources(this.tsNames, "tsNames");
			// 
			// tbcName
			// 
			this.tbcName.Format = "";
			this.tbcName.FormatInfo = null;
			resources.ApplyResources(this.tbcName, "tbcName");
			// 
			// tbcLanguage
			// 
			this.tbcLanguage.Format = "";
			this.tbcLanguage.FormatInfo = null;
			resources.ApplyResources(this.tbcLanguage, "tbcLanguage");
			// 
			// NameEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dgrNames);
			this.Controls.Add(this.lblName);
			this.Name = "NameEditorControl";
			((System.ComponentModel.ISupportInitialize) (this.dgrNames)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		public NameEditorControl() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The table must exist before SetContent is called, and it is built after
			// InitializeComponent.
			CreateNamesDataTable();
		}

		#region IEditorControl Members
		public string Title {
			get;
			set;
		}

		public string Caption {
			get { return Resources.Caption_NameEditor; }
		}

		private bool isChanged;

		public bool IsChanged {
			get { return isChanged; }
			set {
				if (isChanged != value) {
					isChanged = value;
					NotifyPropertyChanged("IsChanged");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void Initialize(IServiceProvider serviceProvider) {
			if (serviceProvider == null)
				throw Error.ArgumentNull("serviceProvider");

			this.serviceProvider = serviceProvider;
		}

		public void SetContent(object content) {
			LocalizedString locStrings = (LocalizedString) content;
			// Rows are cleared first, because re-adding a language already present would break the
			// Language primary key and throw ConstraintException.
			table.Rows.Clear();
			AddDataTableRows(locStrings ?? CreateDefaultLocalStrings());
			// Rebinding makes the grid show the refilled table.
			dgrNames.SetDataBinding(table, "");
		}

		public bool SaveChanges() {
			return true;
		}

		public void ShowContextMenu(int x, int y) {
		}

		#endregion

		private void NotifyPropertyChanged(string info) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		//=============================================================
		public LocalizedString GetLocalizedString() {
			LocalizedString result = new LocalizedString();
			try {
				// Commits in-progress text in both columns of the current row, so a value still
				// being typed is included in the result.
				dgrNames.EndEdit(tbcName, dgrNames.CurrentCell.RowNumber, false);
				dgrNames.EndEdit(tbcLanguage, dgrNames.CurrentCell.RowNumber, false);
				AddLocalizedStrings(result);
			}
			catch (Exception) {
				// Come to the cell which has wrong value
				dgrNames.Select(dgrNames.CurrentCell.RowNumber);
				dgrNames.Focus();
				// Before rethrowing, the row holding the current cell is selected and the grid
				// focused, so the caller's error message points the user at the grid.
				throw;
			}
			return result;
		}

		#region Data Table logic


		public static LocalizedString CreateDefaultLocalStrings() {
			LocalizedString result = new LocalizedString();
			// The single-space names pass the IsNullOrEmpty check in AddLocalizedStrings, so
			// untouched default rows still survive a save.
			result.AddLocalization(new CultureInfo("en"), " ");
			result.AddLocalization(new CultureInfo("ru"), " ");
			return result;
		}

		private void CreateNamesDataTable() {
			table = new DataTable("Names");
			// Declare DataColumn variable.
			DataColumn column;

			// Create new DataColumn, set DataType, ColumnName and add to DataTable.    
			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Name";
			column.ReadOnly = false;
			column.Unique = false;
			// Add the Column to the DataColumnCollection.
			table.Columns.Add(column);

			// Create second column.
			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Language";
			column.ReadOnly = false;
			// Unique plus primary key means entering a second row with the same language throws
			// ConstraintException while editing.
			column.Unique = true;

			// Add the column to the table.
			table.Columns.Add(column);
			// Make the Language column the primary key column.
			DataColumn[] PrimaryKeyColumns = new DataColumn[1];
			PrimaryKeyColumns[0] = table.Columns["Language"];
			table.PrimaryKey = PrimaryKeyColumns;
			//выставляем флаг измения в false
			this.IsChanged = false;
		}

		private void AddLocalizedStrings(LocalizedString localizedString) {
			foreach (DataRow r in table.Rows) {
				string name = r["Name"] as string;
				string language = r["Language"] as string;
				// Blank cells read as DBNull, which "as string" turns into null, so new rows left
				// empty are dropped instead of failing.
				if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(language)) {
					localizedString.AddLocalization(new CultureInfo(language), name);
				}
			}
		}
		private void AddDataTableRows(LocalizedString localizedString) {
			DataRow r;
			foreach (KeyValuePair<CultureInfo, string> localization in localizedString.GetLocalizations()) {
				r = table.NewRow();
				r["Name"] = localization.Value ?? "";
				// Culture names round-trip: CultureInfo("en").Name is "en", while the invariant
				// culture's empty name gives a row that AddLocalizedStrings later skips.
				r["Language"] = localization.Key.Name ?? "";
				table.Rows.Add(r);
			}
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Merely moving to another cell counts as a change, even without editing.
		/// </summary>
		private void dgrNames_CurrentCellChanged(object sender, EventArgs e) {
			// Some value the in dgrNames current cell have changed
			IsChanged = true;
		}

		private void dgrNames_Resize(object sender, EventArgs e) {
			try {
				DataGridColumnStyle tbcNameL = dgrNames.TableStyles[0].GridColumnStyles[0];
				DataGridColumnStyle tbcLanguageL = dgrNames.TableStyles[0].GridColumnStyles[1];
				// Name takes the width left after Language and the free space: a 300-wide grid
				// with a 100-wide Language column gives Name 170; any exception is swallowed, so
				// resizing never fails.
				tbcNameL.Width = (dgrNames.Width - tbcLanguageL.Width - freeSpaceWidth);
			}
				catch {}
		}
		#endregion

		#region Fields
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.DataGrid dgrNames;
		private System.Windows.Forms.DataGridTableStyle tsNames;
		private System.Windows.Forms.DataGridTextBoxColumn tbcName;
		private System.Windows.Forms.DataGridTextBoxColumn tbcLanguage;
		private IServiceProvider serviceProvider;

		private DataTable table;
		#endregion
	}
}
