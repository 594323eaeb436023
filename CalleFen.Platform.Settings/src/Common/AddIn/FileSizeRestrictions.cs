/*
 * Edits one file size restriction setting in a modal dialog. The constructor copies the setting
 * into the controls; the user edits a name, a department scope, an optional exclusive group,
 * per-file and total size limits, and a grid of per-extension limits. OK validates and writes
 * everything back. Validation runs in two stages: first fill-in checks on the controls and grid,
 * then cross-checks of the size limits and of the name against sibling settings in the parent
 * collection. Grid rows carry their source entries in Tag, which is how saving tells edited, added
 * and deleted entries apart.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Cards;
using CalleFen.Platform.Cards.ObjectModel;
using CalleFen.Platform.Cards.Session;
using CalleFen.Platform.Cards.Session.ObjectModel;
using CalleFen.Platform.WinForms;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Platform.WinForms.ObjectModel;
using CalleFen.Platform.Cards.ObjectModel.SettingsCard;

namespace CalleFen.Platform.Settings.Common.AddIn
{
    partial class FileSizeRestrictions : Form
    {
        /// <summary>
        /// Never assigned, so it keeps the default 0 and addresses the first grid column, beside
        /// the indexes 1 to 3 declared with the other fields.
        /// </summary>
        private readonly int SettingNameIndex;
        /// <summary>
        /// Sibling settings, read only by CheckSettingName to detect name clashes within the same
        /// department.
        /// </summary>
        private readonly PropertyObjectCollection<FileSizeRestrictionsSettings> parentCollection;
        private readonly FileSizeRestrictionsSettings settings;
        public FileSizeRestrictions(FileSizeRestrictionsSettings fileSizeRestrictionsSettings, PropertyObjectCollection<FileSizeRestrictionsSettings> fileSizeRestrictions)
        {
            InitializeComponent();

            settings = fileSizeRestrictionsSettings;
            parentCollection = fileSizeRestrictions;
            // Both boxes pick rows from the staff card, the department box from its units section
            // and the group box from its alternate hierarchy section.
            cbDepartment.CardTypeId = Cards.Constants.RefStaff.ID;
            cbDepartment.SectionTypeId = Cards.Constants.RefStaff.Units.ID;
            cbGroup.CardTypeId = Cards.Constants.RefStaff.ID;
            cbGroup.SectionTypeId = Cards.Constants.RefStaff.AlternateHierarchy.ID;

            RefreshControls();
        }

        void fileTypeLimitsSettings_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid can hand the same text box editor to different text columns, so the digit
            // filter is removed whenever a column other than file size is edited; otherwise the
            // name and extension cells would also reject letters.
            if (((DataGridView)sender).CurrentCell.ColumnIndex == FileSizeIndex)
                e.Control.KeyPress += new KeyPressEventHandler(Control_KeyPress);
            else
                e.Control.KeyPress -= new KeyPressEventHandler(Control_KeyPress);
        }

        void Control_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and backspace get through, so a minus sign cannot be typed and a
            // negative size can only come from loaded data.
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '\b')
                e.Handled = true;
        }

        void RefreshControls()
        {
            txtName.Text = settings.SettingName;
            cbDepartment.Value = settings.Department;
            // Guid.Empty in Department stands for all departments; exactly one of the two radio
            // buttons ends up checked.
            optAllDepartments.Checked = settings.Department == Guid.Empty;
            optDepartment.Checked = settings.Department != Guid.Empty;
            checkHasExclusiveGroup.Checked = settings.HasExclusiveGroup;
            cbGroup.Value = settings.ExclusiveGroupId;
            // NumericUpDown throws if the value lies outside its 0 to 1000000 range, so stored
            // sizes must fit that range.
            numSingleFileSize.Value = settings.SingleFileMaxSize;
            numAllFilesSize.Value = settings.AllFilesMaxSize;
            cbGroup.Enabled = checkHasExclusiveGroup.Checked;
            cbDepartment.Enabled = optDepartment.Checked;


            RefreshFileTypeRestrictions();
        }

        private void RefreshFileTypeRestrictions()
        {
            gvFileTypeLimitsSettings.Rows.Clear();
            foreach (FileTypeRestrictionsSettings ftrs in settings.FileTypeRestrictions)
            {
                DataGridViewRow r = new DataGridViewRow();
                // CreateCells builds cells matching the grid columns, so the column indexes below
                // address the right cells.
                r.CreateCells(gvFileTypeLimitsSettings);
                r.Cells[SettingNameIndex].Value = ftrs.SettingName;
                r.Cells[ExtNameIndex].Value = ftrs.ExtName;
                r.Cells[FileSizeIndex].Value = ftrs.FileSize;
                r.Cells[DenyAddingIndex].Value = ftrs.ForbidAddingFile;
                // Tag links the row to its source entry; SaveFileTypeRestrictions relies on it to
                // update, keep or delete entries.
                r.Tag = ftrs;
                gvFileTypeLimitsSettings.Rows.Add(r);
            }
        }

        private void SaveFileTypeRestrictions()
        {
            var rows = new DataGridViewRow[gvFileTypeLimitsSettings.Rows.Count];
            gvFileTypeLimitsSettings.Rows.CopyTo(rows, 0);

            // Removes entries whose row the user deleted. The i-- compensates for the shift after
            // RemoveAt. For example, with entries A, B, C and rows tagged A and C, B at i=1 is
            // removed and C, now at 1, is still checked.
            for (int i = 0; i < settings.FileTypeRestrictions.Count; i++)
            {
                if (!rows.Any(row => row.Tag == settings.FileTypeRestrictions[i]))
                {
                    settings.FileTypeRestrictions.RemoveAt(i);
                    i--;
                }
            }

            // The last grid row is the empty new-row placeholder and is skipped; rows with a null
            // Tag were added by the user and get a new entry from AddNew.
            for (int i = 0; i < rows.Length - 1; i++)
            {
                var row = rows[i];
                FileTypeRestrictionsSettings ftrs = (FileTypeRestrictionsSettings)row.Tag ?? settings.FileTypeRestrictions.AddNew();
                ftrs.SettingName = (string)row.Cells[SettingNameIndex].Value;
                ftrs.ExtName = (string)row.Cells[ExtNameIndex].Value;
                // A size cell holds an int when loaded, a string once edited in the text box, or
                // null if never filled, which is stored as 0.
                if (row.Cells[FileSizeIndex].Value is int)
                    ftrs.FileSize = (int)row.Cells[FileSizeIndex].Value;
                else if (row.Cells[FileSizeIndex].Value is null)
                    ftrs.FileSize = 0;
                else
                    ftrs.FileSize = int.Parse((string)row.Cells[FileSizeIndex].Value);
                ftrs.ForbidAddingFile = row.Cells[DenyAddingIndex].Value != null && (bool)row.Cells[DenyAddingIndex].Value;
            }
        }

        bool ValidateControlValues()
        {
            // Starts as null; each failed check appends one line, and all problems are shown
            // together in a single warning.
            string sSetting = null;

            if (string.IsNullOrEmpty(txtName.Text.Trim()))
                sSetting += Resources.NoName + Environment.NewLine;
            if (optDepartment.Checked && cbDepartment.Value == Guid.Empty)
                sSetting += Resources.NoDepartment + Environment.NewLine;
            if (checkHasExclusiveGroup.Checked && cbGroup.Value == Guid.Empty)
                sSetting += Resources.NoDepartment + Environment.NewLine;
            // Adds at most one message for the grid, for the first faulty row it meets.
            CheckTableControl(ref sSetting);
            if (!string.IsNullOrWhiteSpace(sSetting))
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, sSetting, null, MessageType.Warning, MessageButtons.Ok);
                return false;
            }
            return true;
        }
        bool ValidateBussinessValues()
        {
            // Short-circuits, so the size limits are checked only once the name has been accepted.
            return CheckSettingName() && CheckFileSizes();
        }

        private bool CheckFileSizes()
        {
            int allFileSize = (int)numAllFilesSize.Value;
            int singleFileSize = (int)numSingleFileSize.Value;
            // Zero means no limit: fileSizeIsBounded tests the total limit, and
            // globalFileSizeIsBounded tests the per-file limit.
            bool fileSizeIsBounded = allFileSize > 0, globalFileSizeIsBounded = singleFileSize > 0;
            int maxSpecificFileSize = GetMaxSpecificFileSize();
            bool specificFileSizeIsBounded = maxSpecificFileSize > 0;
            // A type-specific limit may not exceed the per-file limit. For example, per-file 50
            // and a grid maximum of 80 is rejected here.
            if (globalFileSizeIsBounded && specificFileSizeIsBounded && singleFileSize < maxSpecificFileSize)
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.SpecificFileSizeShouldBeLessThanAnyFileSize, null, MessageType.Information, MessageButtons.Ok);
                return false;
            }

            // With a nonzero total limit, neither the per-file limit nor any grid size may exceed
            // it. For example, total 100 with per-file 120 is rejected, while total 0 skips this
            // check entirely.
            if ((fileSizeIsBounded && globalFileSizeIsBounded && singleFileSize > allFileSize) ||
                (fileSizeIsBounded && specificFileSizeIsBounded &&  maxSpecificFileSize > allFileSize))
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.AnyFileSizeShouldBeLessThanTotalSize, null, MessageType.Information, MessageButtons.Ok);
                return false;
            }
            return true;
        }

        private int GetMaxSpecificFileSize()
        {
            int specificFileSizeLimit = 0;
            // Includes the placeholder row, whose null value fails TryParse and leaves result at
            // 0. Any unparsable size also counts as 0, and an empty grid yields 0, meaning no
            // specific limit.
            foreach (DataGridViewRow dataGridViewRow in gvFileTypeLimitsSettings.Rows)
            {
                int result;
                if (dataGridViewRow.Cells[FileSizeIndex].Value is int)
                    result = (int)dataGridViewRow.Cells[FileSizeIndex].Value;
                else
                    Int32.TryParse((string)dataGridViewRow.Cells[FileSizeIndex].Value, out result);
                if (specificFileSizeLimit < result) specificFileSizeLimit = result;
            }
            return specificFileSizeLimit;
        }

        void CheckTableControl(ref string sMessage)
        {
            // Stops before the placeholder row. Checks run in the order name, extension, size, and
            // break at the first problem. A size cell never filled is null, so TryParse fails and
            // the row is reported as an invalid size.
            for (var row = 0; row < gvFileTypeLimitsSettings.RowCount - 1; row++)
            {
                var rowValue = gvFileTypeLimitsSettings.Rows[row];
                var isDigit = true;
                int parsedSize;
                if (rowValue.Cells[FileSizeIndex].Value is int)
                    parsedSize = (int)rowValue.Cells[FileSizeIndex].Value;
                else
                    isDigit = Int32.TryParse((string)rowValue.Cells[FileSizeIndex].Value, out parsedSize);
                if (string.IsNullOrWhiteSpace((string)rowValue.Cells[SettingNameIndex].Value))
                {
                    sMessage += Resources.NoName + Environment.NewLine;
                    break;
                }
                if (string.IsNullOrWhiteSpace((string)rowValue.Cells[ExtNameIndex].Value))
                {
                    sMessage += Resources.NoExtension + Environment.NewLine;
                    break;
                }
                if (!isDigit || (parsedSize < 0))
                {
                    sMessage += Resources.InvalidMaxFileSize + Environment.NewLine;
                    break;
                }
            }
        }

        bool CheckSettingName()
        {
            // An unchecked department option compares against Guid.Empty, matching how
            // UpdateControls stores the all-departments choice.
            Guid baseDepartment = optDepartment.Checked ? cbDepartment.Value : Guid.Empty;
            string newSettingName = txtName.Text.Trim();

            foreach (var item in parentCollection)
            {
                // Name separates this setting from its siblings, while SettingName is the
                // user-visible text. The first other setting found for the same department decides
                // the result.
                if (item.Department == baseDepartment && item.Name != settings.Name)
                {
                    // An identical name in the same department is refused outright, compared
                    // ordinally and so case-sensitively; a different name there only asks the user
                    // to confirm.
                    if (string.CompareOrdinal(item.SettingName, newSettingName) == 0)
                    {
                        CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, 
                            string.Format(Resources.AlreadyExistsDepName, newSettingName), 
                            null, 
                            MessageType.Information, 
                            MessageButtons.Ok);
                        return false;
                    }
                    return CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.AlreadyExistsDep, null, MessageType.Confirmation, MessageButtons.YesNo) == MessageResult.Yes;
                }
            }
            return true;
        }

        bool UpdateControls()
        {
            try
            {
                // Both validation stages run before any assignment, so a rejected dialog leaves
                // the setting unchanged.
                if (!ValidateControlValues()) return false;
                if (!ValidateBussinessValues()) return false;
                settings.SettingName = txtName.Text.Trim();
                settings.Department = optAllDepartments.Checked ? Guid.Empty : cbDepartment.Value;
                settings.AllFilesMaxSize = (int)numAllFilesSize.Value;
                // The group id is written even when the exclusive group option is off;
                // HasExclusiveGroup records whether it applies.
                settings.ExclusiveGroupId = cbGroup.Value;
                settings.HasExclusiveGroup = checkHasExclusiveGroup.Checked;
                settings.SingleFileMaxSize = (int)numSingleFileSize.Value;

                SaveFileTypeRestrictions();

            }
            catch (Exception e)
            {
                // Any exception during saving is shown with its message, and false keeps the
                // dialog open.
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, Resources.UnableToSave, e.Message, MessageType.Error, MessageButtons.Ok);
                return false;
            }
            return true;
        }

        void cmdOK_Click(object sender, EventArgs e)
        {
            // The dialog closes with OK only after a successful save; cancelling goes through
            // cmdCancel as the form's CancelButton.
            if (UpdateControls())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void optDepartment_CheckedChanged(object sender, EventArgs e) =>
            cbDepartment.Enabled = optDepartment.Checked;


        /// <summary>
        /// Both radio handlers set the same state, so the department box follows optDepartment
        /// whichever button raised the change.
        /// </summary>
        private void optAllDepartments_CheckedChanged(object sender, EventArgs e) =>
            cbDepartment.Enabled = optDepartment.Checked;

        private void checkHasExclusiveGroup_CheckedChanged(object sender, EventArgs e) =>
            cbGroup.Enabled = checkHasExclusiveGroup.Checked;
    }
}
