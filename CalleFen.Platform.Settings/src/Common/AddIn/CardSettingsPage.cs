/*
 * Shows the card's file-size restriction entries in a details ListView and lets the user add, edit
 * and remove them through a dialog, with editing blocked when the page is ReadOnly. Initialize
 * builds the controls, attaches the column sorter and fills the list from
 * settings.FileSizeRestrictions. Add, edit and remove change that collection and the list rows
 * together, and ApplyChanges serializes the collection. Each row wraps one restriction entry and
 * resolves department and group names from a staff dictionary that the row loads once, on first
 * use. Clicking a column header sorts rows by that column's text, and clicking the same header
 * again reverses the direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using CalleFen.Platform.Cards.Extensibility.UI;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms;

namespace CalleFen.Platform.Settings.Common.AddIn
{
    sealed class CardSettingsPage : ExtensionPage
    {
        /// <summary>
        /// The restriction collection is edited in place: dialogs and list rows hold its entries
        /// directly, so every change made on the page is what UpdateControls later serializes.
        /// </summary>
        private readonly CardSettings settings;
        /// <summary>
        /// One sorter instance serves the list for the page's lifetime and keeps the current column
        /// and direction between header clicks.
        /// </summary>
        private readonly ListViewColumnSorter sizeRestrictionsSorter;
        #region creators

        public CardSettingsPage(CardSettings cardSettings)
        {
            settings = cardSettings;
            sizeRestrictionsSorter = new ListViewColumnSorter();
        }

        #endregion

        #region overrides

        protected override void Initialize(CalleFen.Platform.Cards.Extensibility.ExtensionNode extensionNode)
        {
            base.Initialize(extensionNode);
            // The controls exist only after InitializeComponent, so it must run before the sorter
            // is attached and before RefreshControls fills the list.
            InitializeComponent();

            // The sorter starts with Order None, so Compare returns 0 for every pair until a
            // header is clicked.
            lvAttachmentRestrictions.ListViewItemSorter = sizeRestrictionsSorter;          

            RefreshControls();
        }

        protected override bool ApplyChanges()
        {
            // The result is true even when saving fails, because UpdateControls catches the
            // exception and only shows a message.
            base.ApplyChanges();
            UpdateControls();
            return true;
        }

        #endregion

        #region private methods

        private void RefreshControls()
        {
            RefreshRestrictions();
            // Only the add button depends on ReadOnly alone; edit and remove also need a
            // selection, which SetEditRestrictionsButtons checks.
            tbAddFileLimit.Enabled = !ReadOnly;
        }


        private void RefreshRestrictions()
        {
            // Clearing first lets this run again without duplicating rows.
            lvAttachmentRestrictions.Items.Clear();
            foreach (var item in settings.FileSizeRestrictions)
            {
                lvAttachmentRestrictions.Items.Add(new FileRestrictionListItem(item, CardControl.Session));
            }
            SetEditRestrictionsButtons();
        }

        private void UpdateControls()
        {
            try
            {
                // CloseMessageRequired is set only when Serialize returns without throwing.
                settings.Serialize();
                ((CommonExtension)ExtensionNode.Extension).CloseMessageRequired = true;
            }
            catch (Exception ex)
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, 
                                                  Resources.UnableToSave,
                                                  ex.Message, MessageType.Error);
            }
        }

        private void AddLimit()
        {
            try
            {
                if (ReadOnly)
                    return;

                // The new entry joins the collection before the dialog opens, and the dialog
                // receives both the entry and the whole collection; a cancelled dialog removes it
                // again in the else branch.
                var item = settings.FileSizeRestrictions.AddNew();
                var addDialog = new FileSizeRestrictions(item, settings.FileSizeRestrictions);

                if (addDialog.ShowDialog() == DialogResult.OK)
                {
                    // The new row becomes the only selected row and is scrolled into view, and the
                    // button update then enables edit and remove for it.
                    var listItem = lvAttachmentRestrictions.Items.Add(new FileRestrictionListItem(item, CardControl.Session));
                    lvAttachmentRestrictions.SelectedItems.Clear();
                    listItem.Selected = true;
                    listItem.EnsureVisible();
                    SetEditRestrictionsButtons();
                }
                else
                {
                    settings.FileSizeRestrictions.Remove(item);
                }
            }
            catch (Exception ex)
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension,
                                                  Resources.UnableToLoad,
                                                  ex.Message, MessageType.Error);
            }
        }

        private void EditLimit()
        {
            try
            {
                if (ReadOnly)
                    return;

                // With no selection nothing happens; with several selected, only the first is
                // edited.
                if (lvAttachmentRestrictions.SelectedItems.Count == 0)
                    return;

                var listItem = (FileRestrictionListItem)lvAttachmentRestrictions.SelectedItems[0];
                var editDialog = new FileSizeRestrictions(listItem.ItemSettings, this.settings.FileSizeRestrictions);

                if (editDialog.ShowDialog() == DialogResult.OK)
                {
                    // Refresh rebuilds the row's columns from the same settings object that was
                    // passed to the dialog.
                    listItem.Refresh();
                }
            }
            catch (Exception ex)
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension,
                                                  Resources.UnableToLoad,
                                                  ex.Message, MessageType.Error);
            }
        }

        private void RemoveLimit()
        {
            try
            {
                if (ReadOnly)
                    return;
                
                // Any answer other than Yes leaves both the collection and the list unchanged.
                if (cardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension, 
                                                      Resources.RemoveSetting,
                                                     null,
                                                     MessageType.Question, 
                                                     MessageButtons.YesNo) != MessageResult.Yes) return;
                // Each selected row removes its entry from the settings collection as well as the
                // row itself, so the two stay in step.
                foreach (var listItem in lvAttachmentRestrictions.SelectedItems)
                {                   
                    this.settings.FileSizeRestrictions.Remove(((FileRestrictionListItem)listItem).ItemSettings);
                    lvAttachmentRestrictions.Items.Remove((FileRestrictionListItem)listItem);
                }
            }
            catch (Exception ex)
            {
                CardControl.CardFrame.ShowMessage(Resources.Name_CommonExtension,
                                                  Resources.UnableToSave,
                                                  ex.Message, MessageType.Error);
            }
            // This sits outside the try, so the buttons are re-evaluated after a removal or a
            // caught exception; the early returns inside the try skip it.
            SetEditRestrictionsButtons();
        }

        private void SetEditRestrictionsButtons()
        {
            // Edit and remove share one rule: the page is writable and at least one row is
            // selected.
            tbEditFileLimit.Enabled = !ReadOnly && lvAttachmentRestrictions.SelectedItems.Count > 0;
            tbRemoveFileLimit.Enabled = tbEditFileLimit.Enabled;
        }

        /// <summary>
        /// Example: with column 0 ascending, a click on column 2 sorts column 2 ascending, a second
        /// click makes it descending, and a third makes it ascending again; the first click on
        /// column 0 turns the initial None into Ascending.
        /// </summary>
        private void SortByColumn(ListView listView, ListViewColumnSorter sorter, int column)
        {
            if (column == sorter.SortColumn)
            {
                sorter.Order = (sorter.Order == SortOrder.Ascending)
                    ? sorter.Order = SortOrder.Descending
                    : sorter.Order = SortOrder.Ascending;
            }
            else
            {
                sorter.SortColumn = column;
                sorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            listView.Sort();
        }

        #endregion

        #region event handlers

        private void tbRemoveFileLimit_Click(object sender, EventArgs e)
        {
            RemoveLimit();
        }

        private void tbEditFileLimit_Click(object sender, EventArgs e)
        {
            EditLimit();
        }

        private void tbAddFileLimit_Click(object sender, EventArgs e)
        {
            AddLimit();
        }

        private void lvAttachmentRestrictions_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            SetEditRestrictionsButtons();
        }

        private void lvAttachmentRestrictions_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            SortByColumn(lvAttachmentRestrictions, sizeRestrictionsSorter, e.Column);
        }

        #endregion

        #region internal types

        /// <summary>
        /// A list row bound to one restriction entry; its columns follow the header order set in
        /// InitializeComponent: name, department, single-file max, all-files max, types, exclusive
        /// group.
        /// </summary>
        internal class FileRestrictionListItem : ListViewItem
        {
            private readonly FileSizeRestrictionsSettings settings;
            private readonly UserSession session;
            #region creator

            public FileRestrictionListItem(FileSizeRestrictionsSettings restrictionsSettings, UserSession session )
            {
                settings = restrictionsSettings;
                this.session = session;
                // The row is filled at construction, and the same method is called again after an
                // edit.
                Refresh();
            }

            #endregion

            #region properties

            public FileSizeRestrictionsSettings ItemSettings { get { return settings; } }

            #endregion

            #region public methods

            public void Refresh()
            {
                // Sub-items are cleared first so repeated refreshes rebuild the columns instead of
                // appending to them.
                SubItems.Clear();
                this.Text = settings.SettingName;
                SubItems.Add(GetDepartmentName(settings.Department));
                // The sizes are written with the invariant culture, and the sorter compares this
                // text, so for example "100" sorts before "20".
                SubItems.Add(settings.SingleFileMaxSize.ToString(CultureInfo.InvariantCulture));
                SubItems.Add(settings.AllFilesMaxSize.ToString(CultureInfo.InvariantCulture));
                // Extensions are joined with ';' and the trailing separator is trimmed, e.g. "doc"
                // and "pdf" give "doc;pdf;" and then "doc;pdf"; no extensions give an empty
                // column.
                SubItems.Add(settings.FileTypeRestrictions.Any()
                                 ? settings.FileTypeRestrictions.Aggregate(string.Empty,
                                                                               (result, item) => result + item.ExtName + ";", result => result.TrimEnd(';'))
                                 : string.Empty);
                // The group column stays empty unless HasExclusiveGroup is set.
                SubItems.Add(settings.HasExclusiveGroup
                                 ? GetGroupName(settings.ExclusiveGroupId)
                                 : string.Empty);
            }

            #endregion

            #region private methods
            
            private string GetDepartmentName( Guid departmentId)
            {
                // An empty department id is shown as the all-departments text rather than being
                // looked up.
                if (departmentId == Guid.Empty)
                    return Resources.AllDepartments;

                // An id missing from the Units section shows the not-found text instead of failing
                // the row.
                return RefStaffDict.Sections[RefStaff.Units.ID].RowExists(departmentId)
                           ? RefStaffDict.Sections[RefStaff.Units.ID].GetRow(departmentId).DisplayString
                           : Resources.NotFound;                
            }

            private string GetGroupName(Guid groupId)
            {
                // An empty group id gives an empty column; other ids are looked up in the
                // AlternateHierarchy section.
                if (groupId == Guid.Empty)
                    return string.Empty;

                return RefStaffDict.Sections[RefStaff.AlternateHierarchy.ID].RowExists(groupId)
                           ? RefStaffDict.Sections[RefStaff.AlternateHierarchy.ID].GetRow(groupId).DisplayString
                           : Resources.NotFound;
            }

            /// <summary>
            /// A per-row cache of the staff dictionary, filled by RefStaffDict.
            /// </summary>
            CardData refStaff;

            private CardData RefStaffDict
            {
                get
                {
                    // The dictionary is requested through the session's card manager on first
                    // access and reused by later lookups on this row; every row keeps its own
                    // copy.
                    return refStaff ?? (refStaff = session.CardManager.GetDictionaryData(RefStaff.ID));
                }
            }

            #endregion
        }

        /// <summary>
        /// Compares two rows by the text of sub-item SortColumn, case-insensitively and ordinally,
        /// and applies the chosen direction.
        /// </summary>
        internal class ListViewColumnSorter : IComparer
        {
            int columnToSort;
            SortOrder orderOfSort;

            public ListViewColumnSorter()
            {
                columnToSort = 0;
                orderOfSort = SortOrder.None;
            }

            public int Compare(object x, object y)
            {
                // Objects that are not list items compare as equal.
                if (!(x is ListViewItem)) return (0);
                if (!(y is ListViewItem)) return (0);

                // The column index must be within each row's sub-items; the rows built by
                // FileRestrictionListItem have six.
                var compareResult = string.Compare(((ListViewItem)x).SubItems[columnToSort].Text, ((ListViewItem)y).SubItems[columnToSort].Text, StringComparison.OrdinalIgnoreCase);

                // Ascending returns the comparison unchanged, Descending negates it, and None
                // treats all rows as equal.
                if (orderOfSort == SortOrder.Ascending)
                    return compareResult;
                else if (orderOfSort == SortOrder.Descending)
                    return (-compareResult);
                else
                    return 0;
            }

            public int SortColumn
            {
                get { return columnToSort; }
                set { columnToSort = value; }
            }

            public SortOrder Order
            {
                set { orderOfSort = value; }
                get { return orderOfSort; }
            }
        }
        #endregion

        #region ctrls properties

        /// <summary>
        /// Builds the label, the six-column details list and the vertical toolbar, applies the
        /// localized resources, and wires the click, selection and column-click handlers that are
        /// the only entry points to add, edit, remove and sort.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CardSettingsPage));
            this.label4 = new System.Windows.Forms.Label();
            this.lvAttachmentRestrictions = new System.Windows.Forms.ListView();
            this.colFileLimitName = new System.Windows.Forms.ColumnHeader();
            this.colFileLimitDepartment = new System.Windows.Forms.ColumnHeader();
            this.colFileLimitSingleFileMaxSize = new System.Windows.Forms.ColumnHeader();
            this.colFileLimitAllFilesMaxSize = new System.Windows.Forms.ColumnHeader();
            this.colFileLimitTypes = new System.Windows.Forms.ColumnHeader();
            this.colFileLimitExclusiveGroup = new System.Windows.Forms.ColumnHeader();
            this.toolStripAttachmentRestrictions = new System.Windows.Forms.ToolStrip();
            this.tbAddFileLimit = new System.Windows.Forms.ToolStripButton();
            this.tbEditFileLimit = new System.Windows.Forms.ToolStripButton();
            this.tbRemoveFileLimit = new System.Windows.Forms.ToolStripButton();
            this.toolStripAttachmentRestrictions.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.label4.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.label4.Name = "label4";
            // 
            // lvAttachmentRestrictions
            // 
            resources.ApplyResources(this.lvAttachmentRestrictions, "lvAttachmentRestrictions");
            this.lvAttachmentRestrictions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFileLimitName,
            this.colFileLimitDepartment,
            this.colFileLimitSingleFileMaxSize,
            this.colFileLimitAllFilesMaxSize,
            this.colFileLimitTypes,
            this.colFileLimitExclusiveGroup});
            this.lvAttachmentRestrictions.FullRowSelect = true;
            this.lvAttachmentRestrictions.HideSelection = false;
            this.lvAttachmentRestrictions.Name = "lvAttachmentRestrictions";
            this.lvAttachmentRestrictions.UseCompatibleStateImageBehavior = false;
            this.lvAttachmentRestrictions.View = System.Windows.Forms.View.Details;
            this.lvAttachmentRestrictions.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvAttachmentRestrictions_ColumnClick);
            this.lvAttachmentRestrictions.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvAttachmentRestrictions_ItemSelectionChanged);
            // 
            // colFileLimitName
            // 
            resources.ApplyResources(this.colFileLimitName, "colFileLimitName");
            // 
            // colFileLimitDepartment
            // 
            resources.ApplyResources(this.colFileLimitDepartment, "colFileLimitDepartment");
            // 
            // colFileLimitSingleFileMaxSize
            // 
            resources.ApplyResources(this.colFileLimitSingleFileMaxSize, "colFileLimitSingleFileMaxSize");
            // 
            // colFileLimitAllFilesMaxSize
            // 
            resources.ApplyResources(this.colFileLimitAllFilesMaxSize, "colFileLimitAllFilesMaxSize");
            // 
            // colFileLimitTypes
            // 
            resources.ApplyResources(this.colFileLimitTypes, "colFileLimitTypes");
            // 
            // colFileLimitExclusiveGroup
            // 
            resources.ApplyResources(this.colFileLimitExclusiveGroup, "colFileLimitExclusiveGroup");
            // 
            // toolStripAttachmentRestrictions
            // 
            resources.ApplyResources(this.toolStripAttachmentRestrictions, "toolStripAttachmentRestrictions");
            this.toolStripAttachmentRestrictions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripAttachmentRestrictions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbAddFileLimit,
            this.tbEditFileLimit,
            this.tbRemoveFileLimit});
            this.toolStripAttachmentRestrictions.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStripAttachmentRestrictions.Name = "toolStripAttachmentRestrictions";
            // 
            // tbAddFileLimit
            // 
            resources.ApplyResources(this.tbAddFileLimit, "tbAddFileLimit");
            this.tbAddFileLimit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbAddFileLimit.Name = "tbAddFileLimit";
            this.tbAddFileLimit.Click += new System.EventHandler(this.tbAddFileLimit_Click);
            // 
            // tbEditFileLimit
            // 
            resources.ApplyResources(this.tbEditFileLimit, "tbEditFileLimit");
            this.tbEditFileLimit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbEditFileLimit.Name = "tbEditFileLimit";
            this.tbEditFileLimit.Click += new System.EventHandler(this.tbEditFileLimit_Click);
            // 
            // tbRemoveFileLimit
            // 
            resources.ApplyResources(this.tbRemoveFileLimit, "tbRemoveFileLimit");
            this.tbRemoveFileLimit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRemoveFileLimit.Name = "tbRemoveFileLimit";
            this.tbRemoveFileLimit.Click += new System.EventHandler(this.tbRemoveFileLimit_Click);
            // 
            // CardSettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lvAttachmentRestrictions);
            this.Controls.Add(this.toolStripAttachmentRestrictions);
            this.Name = "CardSettingsPage";
            this.toolStripAttachmentRestrictions.ResumeLayout(false);
            this.toolStripAttachmentRestrictions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        //
        // котролы, расположенные на вкладке
        //
        private Label label4;
        private ListView lvAttachmentRestrictions;
        private ColumnHeader colFileLimitName;
        private ColumnHeader colFileLimitDepartment;
        private ColumnHeader colFileLimitSingleFileMaxSize;
        private ColumnHeader colFileLimitAllFilesMaxSize;
        private ColumnHeader colFileLimitTypes;
        private ColumnHeader colFileLimitExclusiveGroup;
        private ToolStrip toolStripAttachmentRestrictions;
        private ToolStripButton tbAddFileLimit;
        private ToolStripButton tbEditFileLimit;
        private ToolStripButton tbRemoveFileLimit;

        #endregion

        #region properties
        private CardControl cardControl;
        /// <summary>
        /// The parent card is found on first access with GetParentCard and cached in cardControl.
        /// </summary>
        private CardControl CardControl
        {
            get { return cardControl ?? (cardControl = CardControl.GetParentCard(this)); }
        }
        #endregion
    }
}
