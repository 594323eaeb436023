/*
 * Edits one BarcodePrintSettings entry in a modal dialog. RefreshControls copies the entry into
 * the controls. OK runs UpdateControls, which validates the input, checks sibling entries in
 * parentCollection for a clash, and only then writes the controls back into the entry. The
 * document type can be a card type or a row of a card-kinds dictionary, and RefreshDocumentType
 * turns either into display text and cardTypeId. The font button writes its result into the entry
 * at once rather than on OK. Host services come through a lazily taken active card, and when that
 * card closes the cached editor form and dictionary data are dropped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.ComponentModel;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.WinForms.Controls;

namespace CalleFen.Platform.Settings.Common.AddIn
{
    internal class BarcodePrint : Form
    {
        #region Fields.

        /// <summary>
        /// Entry edited in place; the caller holds the same object and sees every change, including
        /// font changes made before the dialog is cancelled.
        /// </summary>
        private BarcodePrintSettings settings;
        /// <summary>
        /// Sibling entries, read only by CheckSettingName to find entries with the same department
        /// and document-type scope.
        /// </summary>
        private PropertyObjectCollection<BarcodePrintSettings> parentCollection;

        /// <summary>
        /// Filled by the CardControl property on first use; read it through that property, since
        /// the field stays null until then.
        /// </summary>
        private CardControl cardControl;
        /// <summary>
        /// Card-kinds dictionary data, fetched on first need by RefreshDocumentType and dropped in
        /// OnCardClosed.
        /// </summary>
        private CardData refKinds;
        /// <summary>
        /// Created on first use and reused by SelectDocumentType; disposed and cleared when the
        /// card closes.
        /// </summary>
        private Design.DocumentTypeEditorForm docTypeEditorForm;
        /// <summary>
        /// Current document-type choice, either a card type id or a card-kinds row id; Guid.Empty
        /// means no type is chosen.
        /// </summary>
        private Guid selectedDocType;
        /// <summary>
        /// Card type behind selectedDocType, set by RefreshDocumentType; stays Guid.Empty when
        /// nothing is chosen or the id is not found.
        /// </summary>
        private Guid cardTypeId;

        #endregion

        #region Constructors.

        public BarcodePrint(BarcodePrintSettings printSettings, PropertyObjectCollection<BarcodePrintSettings> printCollection)
        {
            // Controls must exist before the department chooser is configured and before
            // RefreshControls fills them.
            InitializeComponent();

            // Limits the department chooser to the section named by these constants, so its Value
            // is a row id from that section.
            cbDepartment.CardTypeId = Cards.Constants.RefStaff.ID;
            cbDepartment.SectionTypeId = Cards.Constants.RefStaff.Units.ID;

            settings = printSettings;
            parentCollection = printCollection;

            // Runs after settings is assigned, since it reads every field from it.
            RefreshControls();
        }

        #endregion

        #region Properties.

        /// <summary>
        /// The first read takes the active card and subscribes OnCardClosed once; later reads
        /// return the same instance.
        /// </summary>
        private CardControl CardControl
        {
            get
            {
                if (cardControl == null)
                {
                    cardControl = CardControl.GetActiveCard();
                    cardControl.CardClosed += OnCardClosed;
                }

                return cardControl;
            }
        }

        #endregion

        #region Methods.

        /// <summary>
        /// An empty Department or DocumentType stands for "all", so each radio pair is set from
        /// whether that Guid is empty.
        /// </summary>
        private void RefreshControls()
        {
            txtName.Text = settings.SettingName;
            cbDepartment.Value = settings.Department;
            optAllDepartments.Checked = (settings.Department == Guid.Empty);
            optDepartment.Checked = (settings.Department != Guid.Empty);

            selectedDocType = settings.DocumentType;
            // Fills txtDocType and sets cardTypeId before the format lookup at the end reads it.
            RefreshDocumentType();

            optAllDocTypes.Checked = (settings.DocumentType == Guid.Empty);
            optDocType.Checked = (settings.DocumentType != Guid.Empty);
            chkNoPrintBarcode.Checked = settings.SkipBarcode;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside Minimum and
            // Maximum, so stored positions must lie in -100000..100000 and width and length in
            // 0..100000.
            numBarcodeLeft.Value = settings.BarcodePositionX;
            numBarcodeTop.Value = settings.BarcodePositionY;
            chkBarcodeVertical.Checked = settings.BarcodeIsVertical;
            numFontWidth.Value = settings.BarcodeFontWidth;
            numBarcodeLength.Value = settings.BarcodeLength;

            // Set explicitly because the CheckedChanged handlers only fire when a radio's state
            // actually changes.
            cbDepartment.Enabled = optDepartment.Checked;
            EnableDocType();
            ReadCustomFormat();
        }

        /// <summary>
        /// txtDocType is read-only, so its back colour is switched by hand to look disabled.
        /// </summary>
        private void EnableDocType()
        {
            cmdSelectDocType.Enabled = optDocType.Checked;
            txtDocType.Enabled = optDocType.Checked;
            txtDocType.BackColor = (txtDocType.Enabled ? SystemColors.Window : SystemColors.Control);
        }

        private void ReadCustomFormat()
        {
            Guid key = cardTypeId;

            if (CardControl.Session.CardManager.CardTypes.Contains(key))
            {
                var cardType = CardControl.Session.CardManager.CardTypes[key];
            }
        }

        /// <summary>
        /// Resolves selectedDocType in three steps. Guid.Empty clears the text. An id found among
        /// card types shows that type's name and becomes cardTypeId. Otherwise the id is looked up
        /// as a card-kinds row: it shows the row's Name and takes cardTypeId from the parent row's
        /// CardTypeId when a parent row with a value exists. An id found nowhere shows
        /// Resources.NotFound and leaves cardTypeId empty.
        /// </summary>
        private void RefreshDocumentType()
        {
            // Reset first so a value from an earlier selection never survives an early return.
            cardTypeId = Guid.Empty;
            
            if (selectedDocType == Guid.Empty)
            {
                txtDocType.Text = null;
                return;
            }

            // Задается карточка.
            if (CardControl.Session.CardManager.CardTypes.Contains(selectedDocType))
            {
                cardTypeId = selectedDocType;
                txtDocType.Text = CardControl.Session.CardManager.CardTypes[selectedDocType].Name;
                return;
            }

            // Задается просмотровая форма.
            if (refKinds == null)
            {
                // Fetched once and kept in refKinds until the card closes.
                refKinds = CardControl.Session.CardManager.GetDictionaryData(Constants.RefKinds.CardId);
                refKinds.FetchMode = FetchMode.All;
            }

            if (refKinds.Sections[Constants.RefKinds.CardKinds.SectionId].RowExists(selectedDocType))
            {
                RowData row = refKinds.Sections[Constants.RefKinds.CardKinds.SectionId].GetRow(selectedDocType);
                txtDocType.Text = row.GetString("Name");

                if (row.SubSection.ParentRow != null)
                {
                    Guid? cardTypeIdUntyped = row.SubSection.ParentRow.GetGuid("CardTypeId");

                    if (cardTypeIdUntyped.HasValue)
                        cardTypeId = cardTypeIdUntyped.Value;
                }
            }
            else
                txtDocType.Text = Resources.NotFound;
        }

        /// <summary>
        /// Collects every failed rule into one message, one per line, so the user sees all problems
        /// in a single warning. validateError stays null when all rules pass, and += on null
        /// behaves as on an empty string.
        /// </summary>
        private bool ValidateControls()
        {
            string validateError = null;

            if (string.IsNullOrEmpty(txtName.Text.Trim()))
                validateError += Resources.NoName + Environment.NewLine;

            if (optDepartment.Checked && cbDepartment.Value == Guid.Empty)
                validateError += Resources.NoDepartment + Environment.NewLine;

            if (optDocType.Checked && selectedDocType == Guid.Empty)
                validateError += Resources.NoDocType + Environment.NewLine;

            if (validateError != null)
            {
                CardControl.CardFrame.ShowMessage((string)Resources.Name_CommonExtension, validateError, null, MessageType.Warning, MessageButtons.OK);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Looks for another entry with the department and document-type scope chosen in the form,
        /// skipping entries whose Name equals the edited entry's Name. Only the first such entry is
        /// checked. The same SettingName (case-sensitive String.Compare) refuses the save; a
        /// different one asks the user whether to go on. For example, an existing all-departments,
        /// all-types entry named "Main" blocks another all-scope entry named "Main", while "Spare"
        /// gets the yes/no question.
        /// </summary>
        private bool CheckSettingName()
        {
            // Empty stands for "all", matching how UpdateControls stores the scope.
            Guid key = (optDepartment.Checked ? cbDepartment.Value : Guid.Empty);
            Guid key2 = (optDocType.Checked ? selectedDocType : Guid.Empty);
            string name = txtName.Text.Trim();

            foreach (BarcodePrintSettings item in parentCollection)
            {
                // Если сохраняем существующую настройку.
                if (item.Department == key && item.DocumentType == key2 && item.Name != settings.Name)
                {
                    // Запрещаем добавление настроек с одинаковым именем.
                    if (String.Compare(item.SettingName, name) == 0)
                    {
                        CardControl.CardFrame.ShowMessage((string)Resources.Name_CommonExtension, String.Format(Resources.AlreadyExistsDepTypeName, name),
                            null, MessageType.Information, MessageButtons.OK);

                        return false;
                    }

                    MessageResult result = CardControl.CardFrame.ShowMessage(
                        Resources.Name_CommonExtension,
                        Resources.AlreadyExistsDepType,
                        null,
                        MessageType.Question,
                        MessageButtons.YESNO);

                    return result == MessageResult.Yes;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes nothing unless both checks pass. If an assignment throws, fields already assigned
        /// keep their new values and the dialog stays open showing the error.
        /// </summary>
        private bool UpdateControls()
        {
            try
            {
                if (!ValidateControls())
                    return false;

                if (!CheckSettingName())
                    return false;

                settings.SettingName = txtName.Text.Trim();

                if (optAllDepartments.Checked)
                    settings.Department = Guid.Empty;
                else
                    settings.Department = cbDepartment.Value;

                if (optAllDocTypes.Checked)
                    settings.DocumentType = Guid.Empty;
                else
                    settings.DocumentType = selectedDocType;

                settings.SkipBarcode = chkNoPrintBarcode.Checked;
                // Decimal control values are cast to int; the ranges set in InitializeComponent
                // keep them well inside int.
                settings.BarcodePositionX = (int)numBarcodeLeft.Value;
                settings.BarcodePositionY = (int)numBarcodeTop.Value;
                settings.BarcodeIsVertical = chkBarcodeVertical.Checked;
                settings.BarcodeFontWidth = (int)numFontWidth.Value;
                settings.BarcodeLength = (int)numBarcodeLength.Value;

                return true;
            }
            catch (Exception exception)
            {
                CardControl.CardFrame.ShowMessage((string)Resources.Name_CommonExtension, Resources.UnableToSave, exception.Message, MessageType.Error, MessageButtons.OK);
                return false;
            }
        }

        #endregion

        #region Events handlers.

        /// <summary>
        /// Preloads the current choice into the reused editor; on Cancel, selectedDocType and
        /// cardTypeId are left as they were.
        /// </summary>
        private void SelectDocumentType()
        {
            if (docTypeEditorForm == null)
                docTypeEditorForm = new Design.DocumentTypeEditorForm();

            docTypeEditorForm.SelectedDocumentType = selectedDocType;

            if (docTypeEditorForm.ShowDialog() == DialogResult.OK)
            {
                selectedDocType = docTypeEditorForm.SelectedDocumentType;
                RefreshDocumentType();
                ReadCustomFormat();
            }
        }

        /// <summary>
        /// Drops cached objects so the next use fetches fresh ones through CardControl.
        /// </summary>
        private void OnCardClosed(Object sender, EventArgs e)
        {
            if (docTypeEditorForm != null)
            {
                docTypeEditorForm.Dispose();
                docTypeEditorForm = null;
            }

            refKinds = null;
        }

        #endregion

        #region Events.

        /// <summary>
        /// Closes only after a successful save; cmdCancel closes through its own DialogResult
        /// without reaching this method.
        /// </summary>
        private void cmdOK_Click(Object sender, EventArgs e)
        {
            if (UpdateControls())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Both radios of a pair raise CheckedChanged on a switch, and each handler reads
        /// optDepartment, so the chooser ends in the same state whichever fires.
        /// </summary>
        private void optDepartment_CheckedChanged(Object sender, EventArgs e)
        {
            cbDepartment.Enabled = optDepartment.Checked;
        }

        private void optAllDepartments_CheckedChanged(Object sender, EventArgs e)
        {
            cbDepartment.Enabled = optDepartment.Checked;
        }

        private void optDocType_CheckedChanged(Object sender, EventArgs e)
        {
            EnableDocType();
        }

        private void optAllDocTypes_CheckedChanged(Object sender, EventArgs e)
        {
            EnableDocType();
        }

        private void cmdSelectDocType_Click(Object sender, EventArgs e)
        {
            SelectDocumentType();
        }

        private void btnFontSettings_Click(object sender, EventArgs e)
        {
            // Проверяем, все ли библиотеки инсталлированы.
            // Ошибка может проявиться при проблемах инсталляции ПО.
            StringBuilder fontFamilyNamesBuilder = new StringBuilder();

            // GDI+ substitutes another family when a Font is created with a name it cannot load,
            // so a Name that differs from the requested one marks a listed but unusable family.
            // Any such family stops the method with a warning listing those families and the
            // stored font name, before the dialog opens.
            foreach(String fontFamilyName in Fonts.GetFontFamiliesNames())
            {
                Font fontToTest = new Font(fontFamilyName, 12.0f);

                if (fontToTest.Name != fontFamilyName)
                {
                    fontFamilyNamesBuilder.AppendLine(fontFamilyName);
                }
            }

            if (fontFamilyNamesBuilder.Length > 0)
            {
                string details = String.Format(Resources.UnableToShowFontDialogWrongClientInstallationDetails, 
                    fontFamilyNamesBuilder.ToString(),
                    this.settings.BarcodeFontName);

                CardControl.CardHost.ShowMessage(
                    Resources.MessageCaption,
                    Resources.UnableToShowFontDialogWrongClientInstallationMessage,
                    details,
                    MessageType.Warning,
                    MessageButtons.OK,
                    this.Handle);

                return;
            }

            // Отражаем текущее состояние параметров шрифта.
            FontStyle fontDialogStyle = FontStyle.Regular;

            if (settings.BarcodeFontBold)
            {
                fontDialogStyle |= FontStyle.Bold;
            }

            if (settings.BarcodeFontItalic)
            {
                fontDialogStyle |= FontStyle.Italic;
            }

            if (settings.BarcodeFontUnderline)
            {
                fontDialogStyle |= FontStyle.Underline;
            }

            // Rebuilds the stored font so the dialog opens showing it.
            Font fontFromSettings = new Font(
                settings.BarcodeFontName,
                settings.BarcodeFontSize,
                fontDialogStyle,
                settings.BarcodeFontUnit,
                settings.BarcodeFontGdiCharSet,
                settings.BarcodeFontGdiVerticalFont);

                  
            // Передаем параметры для отражения в диалоге.
            this.fontDialog1.Font = fontFromSettings;

            // Copies the chosen font straight into settings, so the change stands even if this
            // form is later cancelled. Style flags are tested by mask: Bold|Italic is 3, so 3 &
            // Bold(1) = 1 > 0 gives true, while 3 & Underline(4) = 0 gives false.
            if (this.fontDialog1.ShowDialog(this) == DialogResult.OK)
            {
                // Применяем введенные параметры шрифта.
                Font fontFromDialog = this.fontDialog1.Font;

                this.settings.BarcodeFont = fontFromDialog;
                this.settings.BarcodeFontBold = (fontFromDialog.Style & FontStyle.Bold) > 0;
                this.settings.BarcodeFontGdiCharSet = fontFromDialog.GdiCharSet;
                this.settings.BarcodeFontGdiVerticalFont = fontFromDialog.GdiVerticalFont;
                this.settings.BarcodeFontItalic = (fontFromDialog.Style & FontStyle.Italic) > 0;
                this.settings.BarcodeFontName = fontFromDialog.Name;
                this.settings.BarcodeFontSize = fontFromDialog.Size;
                this.settings.BarcodeFontStrikeout = false;
                this.settings.BarcodeFontUnderline = (fontFromDialog.Style & FontStyle.Underline) > 0;
                this.settings.BarcodeFontUnit = fontFromDialog.Unit;
            }
        }

        #endregion

        #region Designer.

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this sets limits the code relies on. Left and top range from -100000 to
        /// 100000. Font width and length range from 0 to 100000, with start values 180 and 7 that
        /// RefreshControls overwrites. OK is the AcceptButton, so Enter runs cmdOK_Click, and
        /// Cancel is the CancelButton with DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BarcodePrint));
            this.panDocType = new Panel();
            this.optAllDocTypes = new RadioButton();
            this.optDocType = new RadioButton();
            this.panDepartment = new Panel();
            this.optAllDepartments = new RadioButton();
            this.optDepartment = new RadioButton();
            this.chkBarcodeVertical = new CheckBox();
            this.chkNoPrintBarcode = new CheckBox();
            this.Label8 = new Label();
            this.Label7 = new Label();
            this.Label2 = new Label();
            this.Label1 = new Label();
            this.Label5 = new Label();
            this.numBarcodeLeft = new NumericUpDown();
            this.numBarcodeTop = new NumericUpDown();
            this.cmdOK = new Button();
            this.cmdCancel = new Button();
            this.cbDepartment = new RowChooseBox();
            this.txtName = new TextBox();
            this.cmdSelectDocType = new Button();
            this.txtDocType = new TextBox();
            this.fontDialog1 = new FontDialog();
            this.label4 = new Label();
            this.numFontWidth = new NumericUpDown();
            this.btnFontSettings = new Button();
            this.numBarcodeLength = new NumericUpDown();
            this.label6 = new Label();
            this.panDocType.SuspendLayout();
            this.panDepartment.SuspendLayout();
            ((ISupportInitialize)(this.numBarcodeLeft)).BeginInit();
            ((ISupportInitialize)(this.numBarcodeTop)).BeginInit();
            ((ISupportInitialize)(this.numFontWidth)).BeginInit();
            ((ISupportInitialize)(this.numBarcodeLength)).BeginInit();
            this.SuspendLayout();
            // 
            // panDocType
            // 
            resources.ApplyResources(this.panDocType, "panDocType");
            this.panDocType.Controls.Add(this.optAllDocTypes);
            this.panDocType.Controls.Add(this.optDocType);
            this.panDocType.Name = "panDocType";
            // 
            // optAllDocTypes
            // 
            resources.ApplyResources(this.optAllDocTypes, "optAllDocTypes");
            this.optAllDocTypes.Name = "optAllDocTypes";
            this.optAllDocTypes.CheckedChanged += new EventHandler(this.optAllDocTypes_CheckedChanged);
            // 
            // optDocType
            // 
            resources.ApplyResources(this.optDocType, "optDocType");
            this.optDocType.Name = "optDocType";
            this.optDocType.CheckedChanged += new EventHandler(this.optDocType_CheckedChanged);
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
            this.optAllDepartments.CheckedChanged += new EventHandler(this.optAllDepartments_CheckedChanged);
            // 
            // optDepartment
            // 
            resources.ApplyResources(this.optDepartment, "optDepartment");
            this.optDepartment.Name = "optDepartment";
            this.optDepartment.CheckedChanged += new EventHandler(this.optDepartment_CheckedChanged);
            // 
            // chkBarcodeVertical
            // 
            resources.ApplyResources(this.chkBarcodeVertical, "chkBarcodeVertical");
            this.chkBarcodeVertical.Name = "chkBarcodeVertical";
            // 
            // chkNoPrintBarcode
            // 
            resources.ApplyResources(this.chkNoPrintBarcode, "chkNoPrintBarcode");
            this.chkNoPrintBarcode.Name = "chkNoPrintBarcode";
            // 
            // Label8
            // 
            resources.ApplyResources(this.Label8, "Label8");
            this.Label8.Name = "Label8";
            // 
            // Label7
            // 
            resources.ApplyResources(this.Label7, "Label7");
            this.Label7.Name = "Label7";
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.Name = "Label2";
            // 
            // Label1
            // 
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.Name = "Label1";
            // 
            // Label5
            // 
            resources.ApplyResources(this.Label5, "Label5");
            this.Label5.Name = "Label5";
            // 
            // numBarcodeLeft
            // 
            resources.ApplyResources(this.numBarcodeLeft, "numBarcodeLeft");
            this.numBarcodeLeft.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numBarcodeLeft.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.numBarcodeLeft.Name = "numBarcodeLeft";
            // 
            // numBarcodeTop
            // 
            resources.ApplyResources(this.numBarcodeTop, "numBarcodeTop");
            this.numBarcodeTop.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numBarcodeTop.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.numBarcodeTop.Name = "numBarcodeTop";
            // 
            // cmdOK
            // 
            resources.ApplyResources(this.cmdOK, "cmdOK");
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Click += new EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            // 
            // cbDepartment
            // 
            resources.ApplyResources(this.cbDepartment, "cbDepartment");
            this.cbDepartment.CardInstanceId = new Guid("00000000-0000-0000-0000-000000000000");
            this.cbDepartment.CardTypeId = new Guid("00000000-0000-0000-0000-000000000000");
            this.cbDepartment.Filter = null;
            this.cbDepartment.Name = "cbDepartment";
            this.cbDepartment.ParentRowId = new Guid("00000000-0000-0000-0000-000000000000");
            this.cbDepartment.SearchIndex = 3;
            this.cbDepartment.SectionTypeId = new Guid("00000000-0000-0000-0000-000000000000");
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // cmdSelectDocType
            // 
            resources.ApplyResources(this.cmdSelectDocType, "cmdSelectDocType");
            this.cmdSelectDocType.Name = "cmdSelectDocType";
            this.cmdSelectDocType.UseVisualStyleBackColor = true;
            this.cmdSelectDocType.Click += new EventHandler(this.cmdSelectDocType_Click);
            // 
            // txtDocType
            // 
            resources.ApplyResources(this.txtDocType, "txtDocType");
            this.txtDocType.BackColor = SystemColors.Window;
            this.txtDocType.Name = "txtDocType";
            this.txtDocType.ReadOnly = true;
            // 
            // fontDialog1
            // 
            this.fontDialog1.FontMustExist = true;
            this.fontDialog1.ShowEffects = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // numFontWidth
            // 
            resources.ApplyResources(this.numFontWidth, "numFontWidth");
            this.numFontWidth.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numFontWidth.Name = "numFontWidth";
            this.numFontWidth.Value = new decimal(new int[] { 180, 0, 0, 0 });
            // 
            // btnFontSettings
            // 
            resources.ApplyResources(this.btnFontSettings, "btnFontSettings");
            this.btnFontSettings.Name = "btnFontSettings";
            this.btnFontSettings.UseVisualStyleBackColor = true;
            this.btnFontSettings.Click += new EventHandler(this.btnFontSettings_Click);
            // 
            // numBarcodeLength
            // 
            resources.ApplyResources(this.numBarcodeLength, "numBarcodeLength");
            this.numBarcodeLength.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.numBarcodeLength.Name = "numBarcodeLength";
            this.numBarcodeLength.Value = new decimal(new int[] { 7, 0, 0, 0 });
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // BarcodePrint
            // 
            this.AcceptButton = this.cmdOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.Controls.Add(this.numBarcodeLength);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnFontSettings);
            this.Controls.Add(this.numFontWidth);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmdSelectDocType);
            this.Controls.Add(this.txtDocType);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.cbDepartment);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.numBarcodeTop);
            this.Controls.Add(this.numBarcodeLeft);
            this.Controls.Add(this.panDocType);
            this.Controls.Add(this.panDepartment);
            this.Controls.Add(this.chkBarcodeVertical);
            this.Controls.Add(this.chkNoPrintBarcode);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.Label5);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BarcodePrint";
            this.ShowInTaskbar = false;
            this.panDocType.ResumeLayout(false);
            this.panDocType.PerformLayout();
            this.panDepartment.ResumeLayout(false);
            this.panDepartment.PerformLayout();
            ((ISupportInitialize)(this.numBarcodeLeft)).EndInit();
            ((ISupportInitialize)(this.numBarcodeTop)).EndInit();
            ((ISupportInitialize)(this.numFontWidth)).EndInit();
            ((ISupportInitialize)(this.numBarcodeLength)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public RadioButton optAllDocTypes;
        public RadioButton optDocType;
        public RadioButton optAllDepartments;
        public RadioButton optDepartment;
        private Panel panDocType;
        private Panel panDepartment;
        private CheckBox chkBarcodeVertical;
        private CheckBox chkNoPrintBarcode;
        private Label Label8;
        private Label Label7;
        private Label Label2;
        private Label Label1;
        private Label Label5;
        private NumericUpDown numBarcodeLeft;
        private NumericUpDown numBarcodeTop;
        private Button cmdOK;
        private Button cmdCancel;
        private RowChooseBox cbDepartment;
        private TextBox txtName;
        private Button cmdSelectDocType;
        private TextBox txtDocType;
        private FontDialog fontDialog1;
        private Label label4;
        private NumericUpDown numFontWidth;
        private Button btnFontSettings;
        private NumericUpDown numBarcodeLength;
        private Label label6;

        #endregion
    }
}
