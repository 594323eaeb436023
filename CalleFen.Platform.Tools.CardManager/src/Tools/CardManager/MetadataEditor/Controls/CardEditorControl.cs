/*
 * A WinForms editor that shows one Card's metadata, lets the user change it and writes the changes
 * back to that same Card. SetContent copies the card's values into the controls and must come
 * before SaveChanges, since both work on the stored card. While isUpdate is true, the text-box and
 * combo handlers ignore change events. Otherwise any edit sets IsChanged. SaveChanges checks the
 * values, copies them back into the card and reports failures through a message rather than by
 * throwing. Flags are shown in a checked list whose check marks do not always match the stored
 * bits, so PopulateListBox and SaveFlagChanges must stay mirror images of each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
    internal sealed class CardEditorControl : EditorControl
    {
        #region Класс FlagItem

        /// <summary>
        /// Pairs a CardFlags value with its display caption for the checked list. ToString returns
        /// the caption, so that is the text the list box shows for each item.
        /// </summary>
        private sealed class FlagItem
        {
            public FlagItem(string caption, CardFlags flag)
            {
                Flag = flag;
                Caption = caption;
            }

            public CardFlags Flag { get; set; }

            public string Caption { get; set; }

            public override string ToString()
            {
                return Caption;
            }
        }

        #endregion
        #region Поля и Свойства

        /// <summary>
        /// The card passed to the last SetContent call. SaveChanges and the button handlers change
        /// this object directly.
        /// </summary>
        private Card card;
        /// <summary>
        /// Set while values are being written into controls, so the guarded TextChanged and
        /// SelectedIndexChanged handlers do not treat that as a user edit. It starts as true and
        /// stays true until the first SetContent finishes, so edits made before then do not set
        /// IsChanged.
        /// </summary>
        private bool isUpdate;

        private IContainer components;
        private ComboBox cboFetchMode;
        private Label lblFetchMode;
        private Button btnSelectICO;
        private TextBox txtIcon;
        private Label label1;
        private TextBox txtProgID;
        private Label lblProgID;
        private Button cmdGetActivationString;
        private TextBox txtActivationString;
        private Label lblActivationString;
        private TextBox txtLibraryID;
        private Button btnIncVer;
        private Label lblCategory;
        private Button cmdNewID;
        private TextBox txtID;
        private TextBox txtVersion;
        private Label lblID;
        private Label lblAlias;
        private OpenFileDialog fileDialog;
        private TextBox txtName;
        private Label lblVersion;
        private NameEditorControl ctlNames;
        private CheckedListBox lbFlags;
        private Label label2;
        private TextBox txtDefaultSecurity;

        public override string Caption
        {
            get { return Resources.Caption_CardEditor; }
        }

        //---------------------------------------------------------------------

        public override bool IsChanged
        {
            get { return base.IsChanged; }
            // Passes the flag on to the names control as well, so setting false after a load or
            // save also clears that control's flag.
            set
            {
                ctlNames.IsChanged = value;
                base.IsChanged = value;
            }
        }

        #endregion
        #region Конструкторы и методы

        public CardEditorControl()
        {
            InitializeComponent();
            // Must come before InitFetchModes, because binding the combo's DataSource can raise
            // SelectedIndexChanged, and that handler only sets IsChanged when isUpdate is false.
            isUpdate = true;
            InitFetchModes();
            SubscribeOnChildChanges();
        }

        //---------------------------------------------------------------------

        public override void Initialize(IServiceProvider serviceProvider)
        {
            base.Initialize(serviceProvider);

            ctlNames.Initialize(serviceProvider);
        }

        //---------------------------------------------------------------------

        public override void SetContent(object content)
        {
            try
            {
                card = (Card)content;
                isUpdate = true;

                // Uses the "D" format: 32 hex digits in hyphenated groups, shown in uppercase.
                txtID.Text = card.Id.ToString("D").ToUpper();
                ctlNames.SetContent(card.DisplayName);
                txtName.Text = card.Name;
                txtVersion.Text = card.Version.ToString();
                // An empty library id is shown as a blank box rather than a zero GUID.
                txtLibraryID.Text = (card.LibraryId == Guid.Empty) ? string.Empty : card.LibraryId.ToString().ToUpper();
                txtActivationString.Text = card.ProgId;

                txtIcon.Text = card.IconFile;

                txtDefaultSecurity.Text = card.DefaultSecurity;

                PopulateListBox();

                // The match uses the combo's ValueMember ("Data"), so the value must be one of the
                // FetchMode values added in InitFetchModes.
                cboFetchMode.SelectedValue = card.FetchMode;

                PopulateListBox();

                // IsChanged is cleared last because lbFlags_ItemCheck does not check isUpdate, so
                // filling the flag list can set IsChanged during the load.
                RefreshControls();
                IsChanged = false;
            }
            finally
            {
                isUpdate = false;
            }
        }

        //---------------------------------------------------------------------

        public override bool SaveChanges()
        {
            var result = true;
            try
            {
                // Steps run in order, and any exception skips the rest. Card properties assigned
                // before the failing step keep their new values, and the method returns false.
                card.Id = ConvertHelper.ParseGuid(txtID.Text);
                ControlHelper.CheckForValidXmlName(txtName);
                var metadataProvider = ServiceUtil.GetService<IMetadataProvider>(this);
                // The library is looked up by the card's current LibraryId, before the library id
                // text box is copied back, so name uniqueness is checked among the cards of that
                // library.
                var library = metadataProvider.GetLibrary(card.LibraryId);
                // The uniqueness check runs only when the trimmed name differs from the stored
                // one. Otherwise the card would match its own name in library.Cards.
                if (txtName.Text.Trim() != card.Name)
                {
                    ControlHelper.CheckUniqueName(txtName, library.Cards, c => c.Name);
                }
                card.Name = txtName.Text.Trim();
                card.DisplayName = ctlNames.GetLocalizedString();
                card.LibraryId = ConvertHelper.ParseGuid(txtLibraryID.Text);
                card.ProgId = txtActivationString.Text;

                card.IconFile = txtIcon.Text;

                card.DefaultSecurity = txtDefaultSecurity.Text;

                // With no selection the card's existing FetchMode is kept.
                if (cboFetchMode.SelectedValue != null)
                {
                    card.FetchMode = (FetchMode)cboFetchMode.SelectedValue;
                }

                SaveFlagChanges();
            }
            catch (Exception ex)
            {
                UIServiceHelper.ShowError(this, ex);
                result = false;
            }

            return result;
        }

        //---------------------------------------------------------------------

        public override void ShowContextMenu(int x, int y)
        {
        }

        //---------------------------------------------------------------------

        private void PopulateListBox()
        {
            // Builds new items on each call, so the list always shows all nineteen flags in this
            // order, whatever the card holds.
            FlagItem[] itemsArray =
            {
                new FlagItem(Resources.CardFlag_AlwaysRead, CardFlags.AlwaysRead),
                new FlagItem(Resources.CardFlag_CanBeTemplate, CardFlags.CanBeTemplate),
                new FlagItem(Resources.CardFlag_Copyable, CardFlags.Copyable),
                new FlagItem(Resources.CardFlag_CustomXmlExport, CardFlags.CustomXmlExport),
                new FlagItem(Resources.CardFlag_Dictionary, CardFlags.Dictionary),
                new FlagItem(Resources.CardFlag_FolderCard, CardFlags.FolderCard),
                new FlagItem(Resources.CardFlag_ItemsSelectable, CardFlags.ItemsSelectable),
                new FlagItem(Resources.CardFlag_NoHardShortcuts, CardFlags.NoHardShortcuts),
                new FlagItem(Resources.CardFlag_NoLockOnOpen, CardFlags.NoLockOnOpen),
                new FlagItem(Resources.CardFlag_NonArchivable, CardFlags.NonArchivable),
                new FlagItem(Resources.CardFlag_NonCreatable, CardFlags.NonCreatable),
                new FlagItem(Resources.CardFlag_NonDeletable, CardFlags.NonDeletable),
                new FlagItem(Resources.CardFlag_NonReplicable, CardFlags.NonReplicable),
                new FlagItem(Resources.CardFlag_NonSearchable, CardFlags.NonSearchable),
                new FlagItem(Resources.CardFlag_NonViewable, CardFlags.NonViewable),
                new FlagItem(Resources.CardFlag_ReplicateTemplatesOnly, CardFlags.ReplicateTemplatesOnly),
                new FlagItem(Resources.CardFlag_ShowLinked, CardFlags.ShowLinked),
                new FlagItem(Resources.CardFlag_SimpleSecurity, CardFlags.SimpleSecurity),
                new FlagItem(Resources.CardFlag_UIExtention, CardFlags.UIExtention),
            };

            lbFlags.Items.Clear();
            lbFlags.Items.AddRange(itemsArray);
            for (int i = 0; i < itemsArray.Length; i++)
            {
                // The NonArchivable item shows as checked when the card has either Dictionary or
                // NonArchivable set. SaveFlagChanges adds NonArchivable whenever Dictionary is
                // set.
                if ((itemsArray[i].Flag & CardFlags.NonArchivable) != 0)
                {
                    var isChecked = (card.CardFlags & CardFlags.Dictionary) != 0 | (card.CardFlags & CardFlags.NonArchivable) != 0;
                    lbFlags.SetItemChecked(i, isChecked);
                }
                else if ((itemsArray[i].Flag & CardFlags.SimpleSecurity) != 0)
                {
                    // This item's check mark is the inverse of the stored bit: it is checked when
                    // SimpleSecurity is not set. SaveFlagChanges inverts it back.
                    var isChecked = (card.CardFlags & CardFlags.SimpleSecurity) == 0;
                    lbFlags.SetItemChecked(i, isChecked);
                }
                else
                {
                    lbFlags.SetItemChecked(i, ((card.CardFlags & itemsArray[i].Flag) != 0));
                }
            }
        }

        //---------------------------------------------------------------------

        private void SaveFlagChanges()
        {
            // Rebuilds the flags only from the checked items, so any bits on the card that have no
            // list item are cleared.
            card.CardFlags = CardFlags.None;
            for (int i = 0; i < lbFlags.CheckedItems.Count; i++)
            {
                card.CardFlags |= ((FlagItem)lbFlags.CheckedItems[i]).Flag;
            }

            // Undoes the inverted display of SimpleSecurity. Example: checking Dictionary and the
            // SimpleSecurity item gives Dictionary|SimpleSecurity here, then SimpleSecurity is
            // removed, and the step below adds NonArchivable, storing Dictionary|NonArchivable.
            if ((card.CardFlags & CardFlags.SimpleSecurity) != 0)
            {
                card.CardFlags &= ~CardFlags.SimpleSecurity;
            }
            else
            {
                card.CardFlags |= CardFlags.SimpleSecurity;
            }

            // Dictionary always brings NonArchivable with it, even if the user unchecked that
            // item.
            if ((card.CardFlags & CardFlags.Dictionary) != 0)
            {
                card.CardFlags |= CardFlags.NonArchivable;
            }
        }

        //---------------------------------------------------------------------

        private void SubscribeOnChildChanges()
        {
            // Only ever raises this editor's flag to true when the names control reports a change;
            // clearing it is left to the IsChanged setter.
            ctlNames.PropertyChanged += (s, e) => 
            {
                if (ctlNames.IsChanged)
                {
                    IsChanged = true;
                }
            };
        }

        //---------------------------------------------------------------------

        private void InitFetchModes()
        {
            // Each entry pairs the FetchMode value (exposed as "Data") with the caption shown in
            // the drop-down.
            var data = new List<ComboItem<FetchMode>>();

            data.Add(new ComboItem<FetchMode>(FetchMode.Card, "FETCH_CARD (Entire card)"));
            data.Add(new ComboItem<FetchMode>(FetchMode.Section, "FETCH_SECTION (Entire section)"));
            data.Add(new ComboItem<FetchMode>(FetchMode.SubSection, "FETCH_SUBSECTION (By subsections)"));
            data.Add(new ComboItem<FetchMode>(FetchMode.Level, "FETCH_LEVEL (By tree levels)"));
            data.Add(new ComboItem<FetchMode>(FetchMode.Row, "FETCH_ROW (By each row)"));

            cboFetchMode.DataSource = data;
            cboFetchMode.DisplayMember = "Caption";
            cboFetchMode.ValueMember = "Data";
        }

        //---------------------------------------------------------------------

        private void RefreshControls()
        {
            // The activation string can only be requested when the ProgID box holds non-blank
            // text.
            cmdGetActivationString.Enabled = (txtProgID.Text.Trim().Length > 0);
        }

        #endregion
        #region Обработчики событий

        private void chkDictionary_CheckedChanged(object sender, EventArgs e)
        {
            RefreshControls();
            IsChanged = true;
        }

        //---------------------------------------------------------------------

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            IsChanged = true;
        }

        //---------------------------------------------------------------------

        private void txtProgID_TextChanged(object sender, EventArgs e)
        {
            // Also keeps the activation button state in step with the ProgID text, but only for
            // user edits.
            if (!isUpdate)
            {
                RefreshControls();
                IsChanged = true;
            }
        }

        //---------------------------------------------------------------------

        private void txtDefaultSecurity_TextChanged(object sender, EventArgs e)
        {
            if (!isUpdate)
            {
                IsChanged = true;
            }
        }

        //---------------------------------------------------------------------

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (!isUpdate)
            {
                IsChanged = true;
            }
        }

        //---------------------------------------------------------------------

        private void cboFetchMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isUpdate)
            {
                IsChanged = true;
            }
        }

        //---------------------------------------------------------------------

        private void btnIncVer_Click(object sender, EventArgs e)
        {
            // Changes the card's version at once rather than in SaveChanges, so the increment
            // stays on the card even if the edit is never saved.
            card.Version += 1;
            txtVersion.Text = card.Version.ToString();
            IsChanged = true;
        }

        //---------------------------------------------------------------------

        private void cmdNewID_Click(object sender, EventArgs e)
        {
            // Only the text box changes here. SaveChanges parses it into card.Id.
            txtID.Text = Guid.NewGuid().ToString().ToUpper();
            IsChanged = true;
        }

        //---------------------------------------------------------------------

        private void cmdGetActivationString_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Text that parses as a GUID uses the GUID overload. Any other text falls back
                    // to the string overload below.
                    var id = new Guid(txtProgID.Text);
                    txtActivationString.Text = LicenseGenerator.GetLicense(id);
                }
                catch (FormatException)
                {
                    // если передали строку, то используем GetLicense со строковым ид.
                    txtActivationString.Text = LicenseGenerator.GetLicense(txtProgID.Text);
                }

                // Reached only when one of the two GetLicense calls succeeds. Other failures are
                // shown to the user and leave IsChanged as it was.
                IsChanged = true;
            }
            catch (Exception ex)
            {
                UIServiceHelper.ShowError(this, ex);
            }
        }

        //---------------------------------------------------------------------

        private void btnSelectICO_Click(object sender, EventArgs e)
        {
            try
            {
                fileDialog.FilterIndex = 3;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    var icoFile = new FileInfo(fileDialog.FileName);

                    var metadataProvider = ServiceUtil.GetService<IMetadataProvider>(this);
                    var library = metadataProvider.GetLibrary(card.LibraryId);
                    // The library's file path is read from its UserData under "fileName". It is
                    // the base for the relative icon path.
                    var libraryFile = new FileInfo((string)library.UserData["fileName"]);

                    // Stores the icon as a path relative to the library file's folder, followed by
                    // the icon's file name, rather than as an absolute path.
                    txtIcon.Text = ControlHelper.GetRelativePath(icoFile.DirectoryName, libraryFile.DirectoryName) + icoFile.Name;

                    RefreshControls();
                    IsChanged = true;
                }
            }
            catch (Exception ex)
            {
                UIServiceHelper.ShowError(this, ex);
            }
        }

        //---------------------------------------------------------------------

        private void lbFlags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Not guarded by isUpdate, so programmatic check changes during PopulateListBox also
            // land here.
            IsChanged = true;
        }

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container when it exists, then lets the base class
        /// release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //---------------------------------------------------------------------

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CardEditorControl));
            this.cboFetchMode = new ComboBox();
            this.lblFetchMode = new Label();
            this.btnSelectICO = new Button();
            this.txtIcon = new TextBox();
            this.label1 = new Label();
            this.txtProgID = new TextBox();
            this.lblProgID = new Label();
            this.cmdGetActivationString = new Button();
            this.txtActivationString = new TextBox();
            this.lblActivationString = new Label();
            this.txtLibraryID = new TextBox();
            this.btnIncVer = new Button();
            this.lblCategory = new Label();
            this.cmdNewID = new Button();
            this.txtID = new TextBox();
            this.txtVersion = new TextBox();
            this.lblID = new Label();
            this.lblAlias = new Label();
            this.fileDialog = new OpenFileDialog();
            this.txtName = new TextBox();
            this.lblVersion = new Label();
            this.ctlNames = new NameEditorControl();
            this.lbFlags = new CheckedListBox();
            this.label2 = new Label();
            this.txtDefaultSecurity = new TextBox();
            this.SuspendLayout();
            // 
            // cboFetchMode
            // 
            this.cboFetchMode.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboFetchMode, "cboFetchMode");
            this.cboFetchMode.Name = "cboFetchMode";
            this.cboFetchMode.SelectedIndexChanged += new EventHandler(this.cboFetchMode_SelectedIndexChanged);
            // 
            // lblFetchMode
            // 
            resources.ApplyResources(this.lblFetchMode, "lblFetchMode");
            this.lblFetchMode.Name = "lblFetchMode";
            // 
            // btnSelectICO
            // 
            resources.ApplyResources(this.btnSelectICO, "btnSelectICO");
            this.btnSelectICO.Name = "btnSelectICO";
            this.btnSelectICO.Click += new EventHandler(this.btnSelectICO_Click);
            // 
            // txtIcon
            // 
            resources.ApplyResources(this.txtIcon, "txtIcon");
            this.txtIcon.Name = "txtIcon";
            this.txtIcon.TextChanged += new EventHandler(this.textBox_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtProgID
            // 
            resources.ApplyResources(this.txtProgID, "txtProgID");
            this.txtProgID.Name = "txtProgID";
            this.txtProgID.TextChanged += new EventHandler(this.txtProgID_TextChanged);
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
            this.cmdGetActivationString.Click += new EventHandler(this.cmdGetActivationString_Click);
            // 
            // txtActivationString
            // 
            resources.ApplyResources(this.txtActivationString, "txtActivationString");
            this.txtActivationString.Name = "txtActivationString";
            this.txtActivationString.TextChanged += new EventHandler(this.textBox_TextChanged);
            // 
            // lblActivationString
            // 
            resources.ApplyResources(this.lblActivationString, "lblActivationString");
            this.lblActivationString.Name = "lblActivationString";
            // 
            // txtLibraryID
            // 
            resources.ApplyResources(this.txtLibraryID, "txtLibraryID");
            this.txtLibraryID.Name = "txtLibraryID";
            this.txtLibraryID.TextChanged += new EventHandler(this.textBox_TextChanged);
            // 
            // btnIncVer
            // 
            resources.ApplyResources(this.btnIncVer, "btnIncVer");
            this.btnIncVer.Name = "btnIncVer";
            this.btnIncVer.Click += new EventHandler(this.btnIncVer_Click);
            // 
            // lblCategory
            // 
            resources.ApplyResources(this.lblCategory, "lblCategory");
            this.lblCategory.Name = "lblCategory";
            // 
            // cmdNewID
            // 
            resources.ApplyResources(this.cmdNewID, "cmdNewID");
            this.cmdNewID.Name = "cmdNewID";
            this.cmdNewID.Click += new EventHandler(this.cmdNewID_Click);
            // 
            // txtID
            // 
            resources.ApplyResources(this.txtID, "txtID");
            this.txtID.Name = "txtID";
            this.txtID.TextChanged += new EventHandler(this.textBox_TextChanged);
            // 
            // txtVersion
            // 
            resources.ApplyResources(this.txtVersion, "txtVersion");
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.ReadOnly = true;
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
            // fileDialog
            // 
            resources.ApplyResources(this.fileDialog, "fileDialog");
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.TextChanged += new EventHandler(this.textBox_TextChanged);
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // ctlNames
            // 
            this.ctlNames.IsChanged = false;
            resources.ApplyResources(this.ctlNames, "ctlNames");
            this.ctlNames.Name = "ctlNames";
            this.ctlNames.Title = null;
            // 
            // lbFlags
            // 
            this.lbFlags.FormattingEnabled = true;
            resources.ApplyResources(this.lbFlags, "lbFlags");
            this.lbFlags.Name = "lbFlags";
            this.lbFlags.ItemCheck += new ItemCheckEventHandler(this.lbFlags_ItemCheck);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtDefaultSecurity
            // 
            resources.ApplyResources(this.txtDefaultSecurity, "txtDefaultSecurity");
            this.txtDefaultSecurity.Name = "txtDefaultSecurity";
            this.txtDefaultSecurity.TextChanged += new EventHandler(this.txtDefaultSecurity_TextChanged);
            // 
            // CardEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtDefaultSecurity);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbFlags);
            this.Controls.Add(this.ctlNames);
            this.Controls.Add(this.cboFetchMode);
            this.Controls.Add(this.lblFetchMode);
            this.Controls.Add(this.btnSelectICO);
            this.Controls.Add(this.txtIcon);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtProgID);
            this.Controls.Add(this.lblProgID);
            this.Controls.Add(this.cmdGetActivationString);
            this.Controls.Add(this.txtActivationString);
            this.Controls.Add(this.lblActivationString);
            this.Controls.Add(this.txtLibraryID);
            this.Controls.Add(this.btnIncVer);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.cmdNewID);
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.lblID);
            this.Controls.Add(this.lblAlias);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblVersion);
            this.Name = "CardEditorControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
