/*
 * Provides the page that edits barcode settings: the code order, the code format, a server name of
 * up to five characters and a list of print entries. Initialize builds the controls, fills both
 * combo boxes and copies the settings into them through RefreshControls. ApplyChanges runs
 * UpdateControls, which checks the server name, maps the combo indexes back to enum values and
 * serializes the settings. Print entries are added, edited and removed directly in
 * settings.BarcodePrint, and their list rows are kept in step with it. Department and
 * document-type names for the rows come from dictionary cards that are loaded when first needed
 * and dropped when the card closes.
 */
using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.Cards.Extensibility;
using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Settings.Common.AddIn
{
    internal sealed class BarcodeSettingsPage : ExtensionPage
    {
        /// <summary>
        /// The server name may contain only these characters; txtServerName_TextChanged rejects any
        /// other character. The set has no lower-case letters, and the text box converts typed
        /// letters to upper case to match.
        /// </summary>
        private const string BarcodeSymbols = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-+/.%$* ";
        private BarcodeSettings settings;
        /// <summary>
        /// Set in Initialize from the service container; the CardControl property fetches it from
        /// the parent card only if it is still null.
        /// </summary>
        private CardControl cardControl = null;
        /// <summary>
        /// Cached staff and kinds dictionaries, loaded on first use by RefStaffDict and
        /// RefKindsDict and cleared by OnCardClosed.
        /// </summary>
        private CardData refStaff;
        private CardData refKinds;

        private Label lblCaption;
        private ToolStrip toolStripBarcodePrint;
        private ToolStripButton tbAddPrint;
        private ToolStripButton tbEditPrint;
        private ToolStripButton tbRemovePrint;
        private ListView lvBarcodePrint;
        private ColumnHeader colPrintName;
        private ColumnHeader colPrintDep;
        private ComboBox cmbBarcodeOrder;
        private ComboBox cmbBarcodeFormat;
        private Label label1;
        private Label label3;
        private Label label4;
        private ColumnHeader colPrintDocType;
        private ColumnHeader colDocCrDefault;

        private IContainer components;
        private ContextMenuStrip mnuPrint;
        private ToolStripMenuItem mnuPrintAdd;
        private ToolStripMenuItem mnuPrintEdit;
        private Label label2;
        private TextBox txtServerName;
        private ToolStripMenuItem mnuPrintRemove;

        /// <summary>
        /// Creates and lays out every control and wires its event handlers; Initialize calls it, so
        /// no control exists before Initialize has run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodeSettingsPage));
            this.lblCaption = new System.Windows.Forms.Label();
            this.toolStripBarcodePrint = new System.Windows.Forms.ToolStrip();
            this.tbAddPrint = new System.Windows.Forms.ToolStripButton();
            this.tbEditPrint = new System.Windows.Forms.ToolStripButton();
            this.tbRemovePrint = new System.Windows.Forms.ToolStripButton();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbBarcodeOrder = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbBarcodeFormat = new System.Windows.Forms.ComboBox();
            this.lvBarcodePrint = new System.Windows.Forms.ListView();
            this.colPrintName = new System.Windows.Forms.ColumnHeader();
            this.colPrintDep = new System.Windows.Forms.ColumnHeader();
            this.colPrintDocType = new System.Windows.Forms.ColumnHeader();
            this.mnuPrint = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuPrintAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrintEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrintRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.label4 = new System.Windows.Forms.Label();
            this.colDocCrDefault = new System.Windows.Forms.ColumnHeader();
            this.label2 = new System.Windows.Forms.Label();
            this.txtServerName = new System.Windows.Forms.TextBox();
            this.toolStripBarcodePrint.SuspendLayout();
            this.mnuPrint.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.lblCaption.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblCaption.Name = "lblCaption";
            // 
            // toolStripBarcodePrint
            // 
            resources.ApplyResources(this.toolStripBarcodePrint, "toolStripBarcodePrint");
            this.toolStripBarcodePrint.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBarcodePrint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbAddPrint,
            this.tbEditPrint,
            this.tbRemovePrint});
            this.toolStripBarcodePrint.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStripBarcodePrint.Name = "toolStripBarcodePrint";
            // 
            // tbAddPrint
            // 
            resources.ApplyResources(this.tbAddPrint, "tbAddPrint");
            this.tbAddPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbAddPrint.Name = "tbAddPrint";
            this.tbAddPrint.Click += new System.EventHandler(this.tbAddPrint_Click);
            // 
            // tbEditPrint
            // 
            resources.ApplyResources(this.tbEditPrint, "tbEditPrint");
            this.tbEditPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbEditPrint.Name = "tbEditPrint";
            this.tbEditPrint.Click += new System.EventHandler(this.tbEditPrint_Click);
            // 
            // tbRemovePrint
            // 
            resources.ApplyResources(this.tbRemovePrint, "tbRemovePrint");
            this.tbRemovePrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRemovePrint.Name = "tbRemovePrint";
            this.tbRemovePrint.Click += new System.EventHandler(this.tbRemovePrint_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbBarcodeOrder
            // 
            resources.ApplyResources(this.cmbBarcodeOrder, "cmbBarcodeOrder");
            this.cmbBarcodeOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBarcodeOrder.FormattingEnabled = true;
            this.cmbBarcodeOrder.Name = "cmbBarcodeOrder";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbBarcodeFormat
            // 
            resources.ApplyResources(this.cmbBarcodeFormat, "cmbBarcodeFormat");
            this.cmbBarcodeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBarcodeFormat.FormattingEnabled = true;
            this.cmbBarcodeFormat.Name = "cmbBarcodeFormat";
            // 
            // lvBarcodePrint
            // 
            resources.ApplyResources(this.lvBarcodePrint, "lvBarcodePrint");
            this.lvBarcodePrint.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colPrintName,
            this.colPrintDep,
            this.colPrintDocType});
            this.lvBarcodePrint.ContextMenuStrip = this.mnuPrint;
            this.lvBarcodePrint.FullRowSelect = true;
            this.lvBarcodePrint.HideSelection = false;
            this.lvBarcodePrint.Name = "lvBarcodePrint";
            this.lvBarcodePrint.UseCompatibleStateImageBehavior = false;
            this.lvBarcodePrint.View = System.Windows.Forms.View.Details;
            this.lvBarcodePrint.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvBarcodePrint_ColumnClick);
            this.lvBarcodePrint.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvBarcodePrint_ItemSelectionChanged);
            this.lvBarcodePrint.DoubleClick += new System.EventHandler(this.lvBarcodePrint_DoubleClick);
            this.lvBarcodePrint.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvBarcodePrint_KeyDown);
            // 
            // colPrintName
            // 
            resources.ApplyResources(this.colPrintName, "colPrintName");
            // 
            // colPrintDep
            // 
            resources.ApplyResources(this.colPrintDep, "colPrintDep");
            // 
            // colPrintDocType
            // 
            resources.ApplyResources(this.colPrintDocType, "colPrintDocType");
            // 
            // mnuPrint
            // 
            resources.ApplyResources(this.mnuPrint, "mnuPrint");
            this.mnuPrint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPrintAdd,
            this.mnuPrintEdit,
            this.mnuPrintRemove});
            this.mnuPrint.Name = "mnuList";
            this.mnuPrint.Opening += new System.ComponentModel.CancelEventHandler(this.mnuPrint_Opening);
            // 
            // mnuPrintAdd
            // 
            resources.ApplyResources(this.mnuPrintAdd, "mnuPrintAdd");
            this.mnuPrintAdd.Name = "mnuPrintAdd";
            this.mnuPrintAdd.Click += new System.EventHandler(this.mnuPrintAdd_Click);
            // 
            // mnuPrintEdit
            // 
            resources.ApplyResources(this.mnuPrintEdit, "mnuPrintEdit");
            this.mnuPrintEdit.Name = "mnuPrintEdit";
            this.mnuPrintEdit.Click += new System.EventHandler(this.mnuPrintEdit_Click);
            // 
            // mnuPrintRemove
            // 
            resources.ApplyResources(this.mnuPrintRemove, "mnuPrintRemove");
            this.mnuPrintRemove.Name = "mnuPrintRemove";
            this.mnuPrintRemove.Click += new System.EventHandler(this.mnuPrintRemove_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.label4.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.label4.Name = "label4";
            // 
            // colDocCrDefault
            // 
            resources.ApplyResources(this.colDocCrDefault, "colDocCrDefault");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtServerName
            // 
            resources.ApplyResources(this.txtServerName, "txtServerName");
            this.txtServerName.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.TextChanged += new System.EventHandler(this.txtServerName_TextChanged);
            // 
            // BarcodeSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.txtServerName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbBarcodeFormat);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbBarcodeOrder);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lvBarcodePrint);
            this.Controls.Add(this.toolStripBarcodePrint);
            this.Name = "BarcodeSettingsPage";
            this.toolStripBarcodePrint.ResumeLayout(false);
            this.toolStripBarcodePrint.PerformLayout();
            this.mnuPrint.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ListViewColumnSorter scanSorter = new ListViewColumnSorter();
        /// <summary>
        /// printSorter is the sorter attached to lvBarcodePrint; SortByColumn changes its column
        /// and order before each sort.
        /// </summary>
        private ListViewColumnSorter printSorter = new ListViewColumnSorter();
        private ListViewColumnSorter docCreationSorter = new ListViewColumnSorter();

        
        /// <summary>
        /// Only stores the settings; the controls are built later, in Initialize.
        /// </summary>
        public BarcodeSettingsPage(BarcodeSettings barcodeSettings)
        {
            this.settings = barcodeSettings;
        }


        /// <summary>
        /// Loads the staff dictionary on the first read and returns the cached copy after that,
        /// until OnCardClosed clears it.
        /// </summary>
        private CardData RefStaffDict
        {
            get
            {
                if (this.refStaff == null)
                {
                    this.refStaff = this.cardControl.Session.CardManager.GetDictionaryData(RefStaff.ID);
                }

                return this.refStaff;
            }
        }

        /// <summary>
        /// Loads the kinds dictionary on the first read and caches it the same way as RefStaffDict.
        /// </summary>
        private CardData RefKindsDict
        {
            get
            {
                if (this.refKinds == null)
                {
                    this.refKinds = this.cardControl.Session.CardManager.GetDictionaryData(Constants.RefKinds.CardId);
                }

                return this.refKinds;
            }
        }
        
        /// <summary>
        /// Finds the parent card control if the field is still null, and subscribes to its
        /// CardClosed event at that point so the cached dictionaries are cleared when the card
        /// closes.
        /// </summary>
        private CardControl CardControl
        {
            get
            {
                if (this.cardControl == null)
                {
                    this.cardControl = CardControl.GetParentCard(this);
                    this.cardControl.CardClosed += OnCardClosed;
                }

                return this.cardControl;
            }
        }


        #region Initialize and Apply Changes

        protected override void Initialize(ExtensionNode extensionNode)
        {
            base.Initialize(extensionNode);

            // Controls are created here rather than in the constructor, so every step below that
            // touches a control must come after this call.
            InitializeComponent();

            // The sorter is attached before any rows are added, so column clicks sort through
            // printSorter.
            this.lvBarcodePrint.ListViewItemSorter = this.printSorter;

            this.cardControl = (CardControl)this.GetService(typeof(CardControl));
            this.cardControl.CardClosed += OnCardClosed;

            // The item order in both combo boxes is the index mapping used in UpdateControls and
            // RefreshControls; if items are reordered here, both switches must be changed to
            // match.
            this.cmbBarcodeOrder.Items.Clear();
            this.cmbBarcodeOrder.Items.Add(Resources.Description_NumeratorType_DocumentType);
            this.cmbBarcodeOrder.Items.Add(Resources.Description_NumeratorType_Department);

            this.cmbBarcodeFormat.Items.Clear();
            this.cmbBarcodeFormat.Items.Add(Resources.Description_BarcodeFormat_Number);
            this.cmbBarcodeFormat.Items.Add(Resources.Description_BarcodeFormat_DateNumber);
            this.cmbBarcodeFormat.Items.Add(Resources.Description_BarcodeFormat_NumberDate);
            this.cmbBarcodeFormat.Items.Add(Resources.Description_BarcodeFormat_ServerNumber);
            this.cmbBarcodeFormat.Items.Add(Resources.Description_BarcodeFormat_ServerDateNumber);
            this.cmbBarcodeFormat.Items.Add(Resources.Description_BarcodeFormat_ServerNumberDate);

            // The combo boxes must be filled before this call, because RefreshControls selects
            // items by index.
            this.RefreshControls();
        }


        /// <summary>
        /// The page reports success only if UpdateControls validated and saved the settings.
        /// </summary>
        protected override bool ApplyChanges()
        {
            base.ApplyChanges();
            return this.UpdateControls();
        }

        #endregion

        /// <summary>
        /// An empty id stands for every department. Any other id is looked up in the Units section
        /// of the staff dictionary, and an id with no matching row gives the NotFound text.
        /// </summary>
        private string GetDepartmentName(Guid DepartmentId)
        {
            if (DepartmentId == Guid.Empty)
            {
                return Resources.AllDepartments;
            }

            if (this.RefStaffDict.Sections[RefStaff.Units.ID].RowExists(DepartmentId))
            {
                return this.RefStaffDict.Sections[RefStaff.Units.ID].GetRow(DepartmentId).DisplayString;
            }

            return Resources.NotFound;
        }


        /// <summary>
        /// An empty id stands for every type. Other ids are first looked up among the card types
        /// and then among the rows of the card kinds section, read by their "Name" field; an id in
        /// neither gives the NotFound text.
        /// </summary>
        private string GetDocTypeName(Guid DocTypeId)
        {
            if (DocTypeId == Guid.Empty)
            {
                return Resources.AllTypes;
            }

            if (this.cardControl.Session.CardManager.CardTypes.Contains(DocTypeId))
            {
                return this.cardControl.Session.CardManager.CardTypes[DocTypeId].Name;
            }
            else if (this.RefKindsDict.Sections[Constants.RefKinds.CardKinds.SectionId].RowExists(DocTypeId))
            {
                return this.RefKindsDict.Sections[Constants.RefKinds.CardKinds.SectionId].GetRow(DocTypeId).GetString("Name");
            }

            return Resources.NotFound;
        }


        /// <summary>
        /// Copies the controls into the settings and serializes them. It returns true when the page
        /// is read-only (nothing is saved) or when saving succeeds, and false when the server name
        /// is too long or an exception is thrown.
        /// </summary>
        internal bool UpdateControls()
        {
            try
            {
                if (this.ReadOnly) { return true; }
                // Only the length is checked here; the characters themselves are checked as they
                // are typed, in txtServerName_TextChanged.
                if (txtServerName.Text.Length > 5)
                {
                    this.CardControl.ShowMessage("Длина имени сервера не должна превышать 5 символов", string.Empty, MessageType.Information, MessageButtons.Ok);
                    return false;
                }
                // For example, selected index 4 gives ServerDateNumber. Index -1 (nothing
                // selected) falls to the default and saves Number.
                switch (this.cmbBarcodeFormat.SelectedIndex)
                {
                    case 0:
                        settings.BarcodeFormat = BarcodeFormat.Number;
                        break;
                    case 1:
                        settings.BarcodeFormat = BarcodeFormat.DateNumber;
                        break;
                    case 2:
                        settings.BarcodeFormat = BarcodeFormat.NumberDate;
                        break;
                    case 3:
                        settings.BarcodeFormat = BarcodeFormat.ServerNumber;
                        break;
                    case 4:
                        settings.BarcodeFormat = BarcodeFormat.ServerDateNumber;
                        break;
                    case 5:
                        settings.BarcodeFormat = BarcodeFormat.ServerNumberDate;
                        break;
                    default:
                        settings.BarcodeFormat = BarcodeFormat.Number;
                        break;
                }
                // Any index other than 0, including -1, saves Department.
                switch (this.cmbBarcodeOrder.SelectedIndex)
                {
                    case 0:
                        settings.BarcodeOrder = BarcodeOrder.DocumentType;
                        break;
                    case 1:
                    default:
                        settings.BarcodeOrder = BarcodeOrder.Department;
                        break;
                }
                settings.ServerName = txtServerName.Text;
                // The settings are serialized before the extension's close-message flag is set, so
                // the flag is set only after a save that threw nothing.
                this.settings.Serialize();

                ((CommonExtension)this.ExtensionNode.Extension).CloseMessageRequired = true;

                return true;
            }
            catch (Exception ex)
            {
                // Save errors are reported through the card frame and turned into a false result,
                // so ApplyChanges does not throw.
                this.cardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.UnableToSave, ex.Message, MessageType.Error, MessageButtons.Ok);
                return false;
            }
        }


        /// <summary>
        /// Copies the settings into the controls, using the reverse of the index mapping in
        /// UpdateControls; any value with no case of its own selects Department for the order and
        /// Number for the format.
        /// </summary>
        internal void RefreshControls()
        {
            switch (settings.BarcodeOrder)
            {
                case BarcodeOrder.DocumentType:
                    this.cmbBarcodeOrder.SelectedIndex = 0;
                    break;
                case BarcodeOrder.Department:
                default:
                    this.cmbBarcodeOrder.SelectedIndex = 1;
                    break;
            }
            switch (settings.BarcodeFormat)
            {
                case BarcodeFormat.Number:
                    this.cmbBarcodeFormat.SelectedIndex = 0;
                    break;
                case BarcodeFormat.DateNumber:
                    this.cmbBarcodeFormat.SelectedIndex = 1;
                    break;
                case BarcodeFormat.NumberDate:
                    this.cmbBarcodeFormat.SelectedIndex = 2;
                    break;
                case BarcodeFormat.ServerNumber:
                    this.cmbBarcodeFormat.SelectedIndex = 3;
                    break;
                case BarcodeFormat.ServerDateNumber:
                    this.cmbBarcodeFormat.SelectedIndex = 4;
                    break;
                case BarcodeFormat.ServerNumberDate:
                    this.cmbBarcodeFormat.SelectedIndex = 5;
                    break;
                default:
                    this.cmbBarcodeFormat.SelectedIndex = 0;
                    break;
            }
            // Setting the text raises TextChanged, so a stored name that contains characters
            // outside BarcodeSymbols is reported as soon as the page loads.
            txtServerName.Text = settings.ServerName;

            this.RefreshPrint();

            // Only Add is set here; Edit and Remove depend on the selection and are set by
            // SetPrintButtons.
            this.tbAddPrint.Enabled = !this.ReadOnly;
        }

        #region Barcode Print

        /// <summary>
        /// Rebuilds every row from settings.BarcodePrint, looking up the display names for each
        /// entry, and then updates the Edit and Remove buttons for the now empty selection.
        /// </summary>
        private void RefreshPrint()
        {
            lvBarcodePrint.Items.Clear();
            foreach (BarcodePrintSettings item in settings.BarcodePrint)
            {
                lvBarcodePrint.Items.Add(new PrintListItem(item, this.GetDepartmentName(item.Department), this.GetDocTypeName(item.DocumentType)));
            }
            SetPrintButtons();
        }


        /// <summary>
        /// Gets a new entry from settings.BarcodePrint.AddNew and opens the dialog on it. On OK the
        /// entry gets a row, which becomes the only selection and is scrolled into view; on any
        /// other result the entry is passed back to Remove.
        /// </summary>
        private void AddPrint()
        {
            try
            {
                if (this.ReadOnly) { return; }

                BarcodePrintSettings barcodePrint = settings.BarcodePrint.AddNew();
                // The dialog gets the whole collection as well as the entry being edited.
                BarcodePrint dialog = new BarcodePrint(barcodePrint, this.settings.BarcodePrint);

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    ListViewItem item = lvBarcodePrint.Items.Add(new PrintListItem(barcodePrint, this.GetDepartmentName(barcodePrint.Department), this.GetDocTypeName(barcodePrint.DocumentType)));
                    lvBarcodePrint.SelectedItems.Clear();
                    item.Selected = true;
                    item.EnsureVisible();
                    SetPrintButtons();
                }
                else
                {
                    settings.BarcodePrint.Remove(barcodePrint);
                }
            }
            catch (Exception ex)
            {
                this.cardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.UnableToLoad, ex.Message, MessageType.Error, MessageButtons.Ok);
            }
        }


        /// <summary>
        /// Opens the dialog on the settings of the first selected row only and changes that entry
        /// in place. On OK the row is redrawn with names looked up again, because the department or
        /// type may have changed.
        /// </summary>
        private void EditPrint()
        {
            try
            {
                if (this.ReadOnly) { return; }

                // Nothing happens without a selection, for example when the list is double-clicked
                // on empty space.
                if (lvBarcodePrint.SelectedItems.Count == 0) { return; }
                PrintListItem listItem = (PrintListItem)lvBarcodePrint.SelectedItems[0];
                BarcodePrint dialog = new BarcodePrint(listItem.ItemSettings, this.settings.BarcodePrint);

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    listItem.Refresh(this.GetDepartmentName(listItem.ItemSettings.Department), this.GetDocTypeName(listItem.ItemSettings.DocumentType));
                }
            }
            catch (Exception ex)
            {
                this.cardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.UnableToLoad, ex.Message, MessageType.Error, MessageButtons.Ok);
            }
        }


        /// <summary>
        /// Asks for confirmation (the default answer is No) and then removes each selected entry
        /// from both the settings and the list.
        /// </summary>
        private void RemovePrint()
        {
            try
            {
                if (this.ReadOnly) { return; }

                if (this.cardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.RemoveSetting, null, MessageType.Warning, MessageButtons.DefaultNo) != MessageResult.Yes)
                {
                    return;
                }

                foreach (PrintListItem item in lvBarcodePrint.SelectedItems)
                {
                    settings.BarcodePrint.Remove(item.ItemSettings);
                    lvBarcodePrint.Items.Remove(item);
                }
            }
            catch (Exception ex)
            {
                this.cardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.UnableToSave, ex.Message, MessageType.Error, MessageButtons.Ok);
            }
            // Reached after the removal loop or after an error, but not after the early returns
            // inside the try block.
            SetPrintButtons();
        }


        /// <summary>
        /// Edit and Remove are enabled only when the page is editable and at least one row is
        /// selected; Remove always follows Edit.
        /// </summary>
        private void SetPrintButtons()
        {
            tbEditPrint.Enabled = !this.ReadOnly && lvBarcodePrint.SelectedItems.Count > 0;
            tbRemovePrint.Enabled = tbEditPrint.Enabled;
        }


        /// <summary>
        /// Clicking the column already sorted switches the order; clicking another column sorts it
        /// ascending. The sorter starts at column 0 with no order, so the first click on column 0
        /// gives Ascending and a second gives Descending.
        /// </summary>
        private void SortByColumn(ListView ListView, ListViewColumnSorter Sorter, int Column)
        {
            if (Column == Sorter.SortColumn)
            {
                Sorter.Order = Sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                Sorter.SortColumn = Column;
                Sorter.Order = SortOrder.Ascending;
            }

            ListView.Sort();
        }
        
        #endregion

        /// <summary>
        /// Clearing the caches makes the next RefStaffDict or RefKindsDict read load the
        /// dictionaries again.
        /// </summary>
        private void OnCardClosed(object sender, EventArgs e)
        {
            this.refStaff = null;
            this.refKinds = null;
        }

        private void tbAddPrint_Click(object sender, EventArgs e)
        {
            this.AddPrint();
        }

        private void tbEditPrint_Click(object sender, EventArgs e)
        {
            this.EditPrint();
        }

        private void tbRemovePrint_Click(object sender, EventArgs e)
        {
            this.RemovePrint();
        }

        private void lvBarcodePrint_DoubleClick(object sender, EventArgs e)
        {
            this.EditPrint();
        }

        private void lvBarcodePrint_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            this.SetPrintButtons();
        }

        private void mnuPrintAdd_Click(object sender, EventArgs e)
        {
            this.AddPrint();
        }

        private void mnuPrintEdit_Click(object sender, EventArgs e)
        {
            this.EditPrint();
        }

        private void mnuPrintRemove_Click(object sender, EventArgs e)
        {
            this.RemovePrint();
        }

        /// <summary>
        /// On a read-only page the menu does not open at all; otherwise Edit and Remove are enabled
        /// only when a row is selected.
        /// </summary>
        private void mnuPrint_Opening(object sender, CancelEventArgs e)
        {
            if (this.ReadOnly)
            {
                e.Cancel = true;
                return;
            }

            this.mnuPrintEdit.Enabled = lvBarcodePrint.SelectedItems.Count > 0;
            this.mnuPrintRemove.Enabled = this.mnuPrintEdit.Enabled;
        }

        /// <summary>
        /// Insert adds an entry; Delete removes the selected entries, but only when at least one
        /// row is selected.
        /// </summary>
        private void lvBarcodePrint_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Insert:
                    this.AddPrint();
                    break;

                case Keys.Delete:
                    if (lvBarcodePrint.SelectedItems.Count > 0)
                        this.RemovePrint();
                    break;
            }
        }

        private void lvBarcodePrint_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.SortByColumn(lvBarcodePrint, this.printSorter, e.Column);
        }

        /// <summary>
        /// Runs on every change to the text. If any character is not in BarcodeSymbols, the
        /// extension is marked as not closable with the same message that is shown; for example
        /// "SRV_1" fails on '_', while "SRV-1" passes and clears the block.
        /// </summary>
        private void txtServerName_TextChanged(object sender, EventArgs e)
        {
            if (this.txtServerName.Text.Distinct().Except(BarcodeSymbols).Any())
            {
                (this.ExtensionNode.Extension as CommonExtension).SetCanBeClosed(false, Resources.BarcodeSettings_ServerName_InvalidSymbols);
                this.CardControl.CardHost.ShowMessage(Resources.MessageCaption, Resources.BarcodeSettings_ServerName_InvalidSymbols, string.Empty, MessageType.Information, MessageButtons.Ok, this.CardControl.Handle);
            }
            else
            {
                (this.ExtensionNode.Extension as CommonExtension).SetCanBeClosed(true, null);
            }
        }

        /// <summary>
        /// A list row that keeps a reference to its BarcodePrintSettings, so edits and removals act
        /// on the entry behind the row.
        /// </summary>
        internal class PrintListItem : ListViewItem
        {
            private BarcodePrintSettings settings;
            public PrintListItem(BarcodePrintSettings printSettings, string DepartmentName, string DocTypeName)
            {
                this.settings = printSettings;
                this.Refresh(DepartmentName, DocTypeName);
            }

            public BarcodePrintSettings ItemSettings
            {
                get { return this.settings; }
            }

            /// <summary>
            /// The sub-items are cleared and rebuilt, so calling this again replaces the department
            /// and type columns instead of adding more. The setting name goes in the first column
            /// and the two names follow in the order the list's columns are declared.
            /// </summary>
            public void Refresh(string DepartmentName, string DocTypeName)
            {
                this.SubItems.Clear();
                this.Text = settings.SettingName;
                this.SubItems.Add(DepartmentName);
                this.SubItems.Add(DocTypeName);
            }
        }


        /// <summary>
        /// Compares rows by the text in one column, ignoring case, and flips the result for
        /// descending order.
        /// </summary>
        internal class ListViewColumnSorter : IComparer
        {
            private int columnToSort;
            private SortOrder orderOfSort;


            public ListViewColumnSorter()
            {
                this.columnToSort = 0;
                this.orderOfSort = SortOrder.None;
            }


            public int Compare(object x, object y)
            {
                ListViewItem itemX = x as ListViewItem;
                // If either object is not a ListViewItem, the two count as equal.
                if (itemX == null) { return 0; }
                ListViewItem itemY = y as ListViewItem;
                if (itemY == null) { return 0; }

                // The text is compared as plain strings, so numbers sort as text: "10" comes
                // before "9".
                int compareResult = String.Compare(itemX.SubItems[this.columnToSort].Text, itemY.SubItems[this.columnToSort].Text, true);

                if (this.orderOfSort == SortOrder.Ascending)
                {
                    return compareResult;
                }
                else if (this.orderOfSort == SortOrder.Descending)
                {
                    return -compareResult;
                }

                // With SortOrder.None every pair counts as equal, and the rows are not put in any
                // order.
                return 0;
            }

            public int SortColumn
            {
                get { return this.columnToSort; }
                set { this.columnToSort = value; }
            }

            public SortOrder Order
            {
                get { return this.orderOfSort; }
                set { this.orderOfSort = value; }
            }
        }
    }
}
