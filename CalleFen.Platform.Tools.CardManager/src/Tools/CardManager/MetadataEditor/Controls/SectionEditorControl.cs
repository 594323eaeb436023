/*
 * Edits one card section in a metadata editor: SetContent copies the section's id, names, type,
 * flag bits, property-field choices, sort fields, constraints and display fields into the designer
 * controls, and SaveChanges writes them back after validation. Constraint, sort-field and
 * display-field edits go through modal dialogs that act on the section directly, after which the
 * matching list is rebuilt from the section. Context-menu commands add, paste, copy or delete
 * sections and fields in the model and tell the IEditorControlHost service to add or remove the
 * matching tree node. Control events mark the editor changed, except while the isUpdate flag shows
 * the code itself is filling the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Tools.CardManager.MetadataEditor;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	internal sealed partial class SectionEditorControl : EditorControl
	{
		/// <summary>
		/// The section being edited; set by SetContent and read by every other method, so
		/// SetContent must run before saving or using the menus.
		/// </summary>
		private CardSection cardSection;
		/// <summary>
		/// True while controls are filled from code, so combo, text and constraint-selection events
		/// do not count as user edits; it starts true and becomes false only at the end of
		/// SetContent.
		/// </summary>
		private bool isUpdate;

		public SectionEditorControl()
		{
			InitializeComponent();
			// Set before the type combo gets its data source, because binding it raises
			// SelectedIndexChanged, which must not flag a change.
			isUpdate = true;
			InitSectionTypeCombo();
			SubscribeOnChildChanges();
		}

		#region Public

		#region Properties

		public override string Caption
		{
			get { return Resources.Caption_SectionEditor; }
		}

		public override bool IsChanged
		{
			get { return base.IsChanged; }
			// Also resets the name editor's flag, so setting IsChanged to false after loading
			// clears both this control and the child.
			set
			{
				ctlNames.IsChanged = value;
				base.IsChanged = value;
			}
		}

		#endregion

		#region Methods

		public override void Initialize(IServiceProvider serviceProvider)
		{
			base.Initialize(serviceProvider);

			ctlNames.Initialize(serviceProvider);
		}

		public override void SetContent(object content)
		{
			try
			{
				// A content object of another type throws InvalidCastException here; the finally
				// block still clears isUpdate.
				cardSection = (CardSection)content;

				isUpdate = true;

				// Format "D" gives the hyphenated 36-character form, uppercased to match what
				// cmdNewID_Click writes.
				txtID.Text = cardSection.Id.ToString("D").ToUpper();
				ctlNames.SetContent(cardSection.DisplayName);
				txtName.Text = cardSection.Name;
				txtSingular.Text = cardSection.RowAlias;

				cboType.SelectedValue = cardSection.SectionType;

				// Each check box mirrors one SectionFlags bit: a bit counts as set when masking it
				// out of the flags leaves a non-zero value.
				chkAccess.Checked = (cardSection.SectionFlags & SectionFlags.AllowsConcurrentAccess) != SectionFlags.None;
				chkProps.Checked = (cardSection.SectionFlags & SectionFlags.ContainsProperties) != SectionFlags.None;
				chkNoSearch.Checked = (cardSection.SectionFlags & SectionFlags.SuppressSearch) != SectionFlags.None;
				chkSectionHasSelection.Checked = (cardSection.SectionFlags & SectionFlags.ItemsSelectable) != SectionFlags.None;
				chkLogOptional.Checked = (cardSection.SectionFlags & SectionFlags.LogOptional) != SectionFlags.None;
				chkNonCopyable.Checked = (cardSection.SectionFlags & SectionFlags.NonCopyable) != SectionFlags.None;
				// SimpleSecurity has no bit of its own here: the box shows the combined result for
				// the card, the parent section and this section.
				chkSecurable.Checked = this.IsCardSecurable();

				// The combos must be filled before their indexes are set, since GetItemIndex looks
				// the stored names up in the combo items.
				PopulatePropComboxes(cardSection.Fields);
				cboPropName.SelectedIndex = GetItemIndex(cboPropName, cardSection.PropName);
				cboPropValue.SelectedIndex = GetItemIndex(cboPropValue, cardSection.PropValue);
				cboPropDispValue.SelectedIndex = GetItemIndex(cboPropDispValue, cardSection.PropDispValue);
                cboPropType.SelectedIndex = GetItemIndex(cboPropType, cardSection.PropType);

				PopulateSortFields(cardSection.SortFields);
				PopulateConstraints(cardSection.Constraints);
				PopulateDisplayFields(cardSection.DisplayFields);

				// Called explicitly because selection events on the constraint list are ignored
				// while isUpdate is true.
				RefreshControls();

				// The check box handlers do not check isUpdate, so setting Checked above has
				// already raised IsChanged; this clears it.
				IsChanged = false;
			}
			finally
			{
				isUpdate = false;
			}
		}

		public override bool SaveChanges()
		{
			bool result = true;

			try
			{
				// A text that does not parse throws, and the catch below shows the error and
				// returns false.
				cardSection.Id = ConvertHelper.ParseGuid(txtID.Text);
				ControlHelper.CheckForValidXmlName(txtName);
				Card card = cardSection.GetParent<Card>();
				// Uniqueness is checked only when the trimmed name differs from the stored one, so
				// an unchanged name is not compared with the section itself.
				if (txtName.Text.Trim() != cardSection.Name)
				{
					ControlHelper.CheckUniqueName<CardSection>(txtName, EditorHelper.GetCardSections(card), item => item.Name);
				}

				cardSection.Name = txtName.Text.Trim();
				cardSection.RowAlias = txtSingular.Text.Trim();
				cardSection.SectionType = (SectionType)cboType.SelectedValue;
				cardSection.DisplayName = ctlNames.GetLocalizedString();
				cardSection.DisplayFields = GetDisplayFields();

				// Flags are rebuilt from the check boxes, so any bit without a check box on this
				// control is dropped on save.
				cardSection.SectionFlags = SectionFlags.None;

				if (chkAccess.Checked) { cardSection.SectionFlags |= SectionFlags.AllowsConcurrentAccess; }
				if (chkProps.Checked) { cardSection.SectionFlags |= SectionFlags.ContainsProperties; }
				if (chkNoSearch.Checked) { cardSection.SectionFlags |= SectionFlags.SuppressSearch; }
				if (chkSectionHasSelection.Checked) { cardSection.SectionFlags |= SectionFlags.ItemsSelectable; }
				if (chkLogOptional.Checked) { cardSection.SectionFlags |= SectionFlags.LogOptional; }
				if (chkNonCopyable.Checked) { cardSection.SectionFlags |= SectionFlags.NonCopyable; }

				// SectionFlags was reset above, so IsCardSecurable sees no SimpleSecurity
				// bit on this section here and only the card and the parent section decide. Moving
				// this check above the reset would let the section's old bit keep itself set.
				if (!chkSecurable.Checked || !IsCardSecurable())
                {
                    // Example: the card and parent section have no SimpleSecurity and the box is
                    // checked, so IsCardSecurable is true and the bit stays clear; unchecking the
                    // box sets it.
                    cardSection.SectionFlags |= SectionFlags.SimpleSecurity;
                }

				// The combos are drop-down lists, so Text is either a field name or empty, and
				// empty is stored as null.
				cardSection.PropName = string.IsNullOrEmpty(cboPropName.Text) ? null : cboPropName.Text;
				cardSection.PropValue = string.IsNullOrEmpty(cboPropValue.Text) ? null : cboPropValue.Text;
				cardSection.PropDispValue = string.IsNullOrEmpty(cboPropDispValue.Text) ? null : cboPropDispValue.Text;
				cardSection.PropType = string.IsNullOrEmpty(cboPropType.Text) ? null : cboPropType.Text;
			}
			catch (Exception x)
			{
				UIServiceHelper.ShowError(this, x);
				result = false;
			}

			return result;
		}
		 
		/// <summary>
		/// x and y are screen coordinates and are converted to this control's client coordinates
		/// for the menu.
		/// </summary>
		public override void ShowContextMenu(int x, int y)
		{
			// Paste is offered when EditorHelper reports either a section or a field as pasteable,
			// matching the two cases mnuPaste_Click handles.
			mnuPaste.Enabled =
				EditorHelper.GetPasteMenuItemState(typeof(CardSection)) ||
				EditorHelper.GetPasteMenuItemState(typeof(SectionField));

			contextMenu.Show(this, PointToClient(new System.Drawing.Point(x, y)));
		}

		#endregion

		#endregion

		#region Private

		private void RefreshControls()
		{
			// The four property-field combos are usable only while the contains-properties box is
			// checked; their values are still saved when disabled.
			cboPropName.Enabled = chkProps.Checked;
			cboPropValue.Enabled = chkProps.Checked;
			cboPropDispValue.Enabled = chkProps.Checked;
            cboPropType.Enabled = chkProps.Checked;

			// Edit and delete need a selected constraint, because their handlers read
			// SelectedItems[0].
			if (lvwConstraints.SelectedItems.Count > 0)
			{
				cmdEditConstraint.Enabled = true;
				cmdDeleteConstraint.Enabled = true;
			}
			else
			{
				cmdEditConstraint.Enabled = false;
				cmdDeleteConstraint.Enabled = false;
			}
		}

		/// <summary>
		/// All four combos receive the same field names in the same order, read from
		/// cardSection.Fields.
		/// </summary>
		private void PopulatePropComboxes(CardNamedObjectCollection<SectionField> fields)
		{
			cboPropName.Items.Clear();
			cboPropValue.Items.Clear();
			cboPropDispValue.Items.Clear();
			cboPropType.Items.Clear();

			foreach (SectionField f in cardSection.Fields)
			{
				cboPropName.Items.Add(f.Name);
				cboPropValue.Items.Add(f.Name);
				cboPropDispValue.Items.Add(f.Name);
				cboPropType.Items.Add(f.Name);
			}
		}

		private int GetItemIndex(ComboBox comboBox, string item)
		{
			// A null name gives -1 without searching; a name missing from the items also gives -1
			// through IndexOf. Example: items A and B, name "B" gives 1, which selects B.
			int? result = item == null ? (int?)null : comboBox.Items.IndexOf(item);

			return result == null ? -1 : result.Value;
		}

		private void PopulateSortFields(CardObjectCollection<SectionSortField> sortFields)
		{
			lvwSortFields.Items.Clear();

			// Each row shows the field name with an ascending or descending caption, and its Tag
			// keeps the sort-field object.
			for (int i = 0; i < sortFields.Count; i++)
			{
				ListViewItem item = lvwSortFields.Items.Add(sortFields[i].FieldName);
				item.SubItems.Add(sortFields[i].IsDescending ? Resources.Caption_SortingDesc : Resources.Caption_SortingAsc);
				item.Tag = sortFields[i];
			}
		}

		private void PopulateConstraints(CardObjectCollection<SectionConstraint> constraints)
		{
			lvwConstraints.Items.Clear();

			// A null collection leaves the list empty instead of throwing.
			if (constraints != null)
			{
				foreach (SectionConstraint constraint in constraints)
				{
					ListViewItem item = lvwConstraints.Items.Add(GetConstraintTypeName(constraint.ConstraintType));
					// Example: fields Code and Date give "Code, Date" in the second column, which
					// DoEditContraint later reads as SubItems[1].
					item.SubItems.Add(string.Join(", ", constraint.Fields));
					item.Tag = constraint;
				}
			}
		}

		private string GetConstraintTypeName(SectionConstraintType type)
		{
			switch (type)
			{
				case SectionConstraintType.UniqueGlobal:
					return "Unique Global";
				case SectionConstraintType.UniqueCard:
					return "Unique Card";
				case SectionConstraintType.UniqueSection:
					return "Unique Section";
				case SectionConstraintType.UniqueTree:
					return "Unique Tree";
				case SectionConstraintType.Index:
					return "Nonclustered Index";
				case SectionConstraintType.ClusteredIndex:
					return "Clustered Index";
				case SectionConstraintType.UniqueIndex:
					return "Unique Nonclustered Index";
				case SectionConstraintType.UniqueClusteredIndex:
					return "Unique Clustered Index";
				default:
					// An unknown constraint type throws; during SetContent the exception leaves
					// the method after isUpdate is reset.
					throw ControlError.InvalidConstraintType("type", type);
			}
		}

		private void PopulateDisplayFields(SectionDisplayFields displayFields)
		{
			txtFormatString.Text = displayFields.FormatString;
			// The Tag keeps the loaded object, but GetDisplayFields builds a new one from the text
			// box and list rather than reading the Tag.
			txtFormatString.Tag = displayFields;
			lvwDisplayFields.Items.Clear();
			foreach (string s in displayFields.DisplayFields)
			{
				lvwDisplayFields.Items.Add(s);
			}
		}

		private SectionDisplayFields GetDisplayFields()
		{
			SectionDisplayFields result = new SectionDisplayFields();
			result.FormatString = txtFormatString.Text;
			// The list is cleared first, so the result holds exactly the rows shown in the list
			// view, in list order.
			result.DisplayFields.Clear();
			foreach (ListViewItem item in lvwDisplayFields.Items)
			{
				result.DisplayFields.Add(item.Text);
			}

			return result;
		}

		private void DoEditContraint(ListViewItem item)
		{
			try
			{
				using (EditConstraintDialog dlg = new EditConstraintDialog(this))
				{
					dlg.Section = cardSection;
					// The dialog gets the constraint stored in the row's Tag; on OK its returned
					// Data replaces the Tag and the row text.
					dlg.Data = (SectionConstraint)item.Tag;
					if (UIServiceHelper.ShowDialog(this, dlg) == DialogResult.OK)
					{
						item.Text = GetConstraintTypeName(dlg.Data.ConstraintType);
						item.SubItems[1].Text = string.Join(", ", dlg.Data.Fields);
						item.Tag = dlg.Data;
						IsChanged = true;
					}
				}
			}
			catch (Exception x)
			{
				UIServiceHelper.ShowError(this, x);
			}
		}

		private void InitSectionTypeCombo()
		{
			// Each item pairs a SectionType value with a lowercase caption; DisplayMember and
			// ValueMember let SelectedValue read and write the enum directly.
			List<ComboItem<SectionType>> dataSource = new List<ComboItem<SectionType>>();

			dataSource.Add(new ComboItem<SectionType>(SectionType.Struct, "struct"));
			dataSource.Add(new ComboItem<SectionType>(SectionType.Table, "table"));
			dataSource.Add(new ComboItem<SectionType>(SectionType.Tree, "tree"));

			cboType.DataSource = dataSource;
			cboType.DisplayMember = "Caption";
			cboType.ValueMember = "Data";
		}

		private void SubscribeOnChildChanges()
		{
			// Only a raised flag is passed on, so a child change never clears this control's
			// changed state.
			ctlNames.PropertyChanged += delegate
			{
				if (ctlNames.IsChanged)
				{
					IsChanged = true;
				}
			};
		}

		#region Event Handlers

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			IsChanged = true;
		}

		private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!isUpdate)
			{
				IsChanged = true;
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			if (!isUpdate)
			{
				IsChanged = true;
			}
		}

		private void cmdNewID_Click(object sender, EventArgs e)
		{
			// Guid.ToString() without a format also gives the "D" form, so the id looks the same
			// as one loaded by SetContent.
			txtID.Text = Guid.NewGuid().ToString().ToUpper();
			IsChanged = true;
		}

		/// <summary>
		/// No isUpdate check is needed: RefreshControls only enables or disables controls.
		/// </summary>
		private void chkProps_CheckedChanged(object sender, EventArgs e)
		{
			RefreshControls();
		}

		private void cmdDisplayFields_Click(object sender, EventArgs e)
		{
			try
			{
				using (EditDisplayFieldsDialog dlg = new EditDisplayFieldsDialog(this))
				{
					dlg.Section = cardSection;
					if (UIServiceHelper.ShowDialog(this, dlg) == DialogResult.OK)
					{
						// The dialog works on cardSection itself, so the list and format text are
						// reloaded from it, replacing unsaved text in txtFormatString.
						PopulateDisplayFields(cardSection.DisplayFields);
						IsChanged = true;
					}
				}
			}
			catch (Exception x)
			{
				UIServiceHelper.ShowError(this, x);
			}
		}

		private void cmdSortFields_Click(object sender, EventArgs e)
		{
			try
			{
				using (EditSortFieldsDialog dlg = new EditSortFieldsDialog(this))
				{
					dlg.Section = cardSection;
					if (UIServiceHelper.ShowDialog(this, dlg) == DialogResult.OK)
					{
						PopulateSortFields(cardSection.SortFields);
						IsChanged = true;
					}
				}
			}
			catch (Exception x)
			{
				UIServiceHelper.ShowError(this, x);
			}
		}

		private void cmdAddConstraint_Click(object sender, EventArgs e)
		{
			try
			{
				using (EditConstraintDialog dlg = new EditConstraintDialog(this))
				{
					dlg.Section = cardSection;
					// A dialog that closes with OK but no Data adds nothing.
					if (UIServiceHelper.ShowDialog(this, dlg) == DialogResult.OK && dlg.Data != null)
					{
						cardSection.Constraints.Add(dlg.Data);
						// The whole list is rebuilt, which drops the selection, so RefreshControls
						// disables edit and delete again.
						PopulateConstraints(cardSection.Constraints);
						RefreshControls();
						IsChanged = true;
					}
				}
			}
			catch (Exception x)
			{
				UIServiceHelper.ShowError(this, x);
			}
		}

		private void cmdEditConstraint_Click(object sender, EventArgs e)
		{
			// Relies on RefreshControls enabling this button only when a row is selected.
			DoEditContraint(lvwConstraints.SelectedItems[0]);
		}

		private void cmdDeleteConstraint_Click(object sender, EventArgs e)
		{
			try
			{
				// The index is taken before removal so the row that moves into that place can be
				// selected next.
				int index = lvwConstraints.SelectedIndices[0];
				cardSection.Constraints.Remove((SectionConstraint)lvwConstraints.SelectedItems[0].Tag);
				lvwConstraints.Items.Remove(lvwConstraints.SelectedItems[0]);
				if (lvwConstraints.Items.Count > 0)
				{
					// Example: with three rows, deleting row 2 leaves two; index 2 is past the
					// end, so it drops to 1 and the new last row is selected. Deleting row 0
					// selects the new row 0.
					lvwConstraints.Items[index >= lvwConstraints.Items.Count ? --index : index].Selected = true;
				}
				RefreshControls();
				IsChanged = true;
			}
			catch (Exception x)
			{
				UIServiceHelper.ShowError(this, x);
			}
		}

		private void lvwConstraints_DoubleClick(object sender, EventArgs e)
		{
			// The item is found from the mouse position, so a double-click on empty space in the
			// list edits nothing.
			System.Drawing.Point pt = lvwConstraints.PointToClient(Cursor.Position);
			ListViewItem itemAtPos = lvwConstraints.GetItemAt(pt.X, pt.Y);
			if (itemAtPos != null)
			{
				DoEditContraint(itemAtPos);
			}
		}

		private void lvwConstraints_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!isUpdate)
			{
				RefreshControls();
			}
		}

		private void mnuSecAddSec_Click(object sender, EventArgs e)
		{
			CardSection section = new CardSection();
			section.Id = Guid.NewGuid();
			// The name must be unique among all sections of the whole card, not only this
			// section's children; the new section is added as a child of this one.
			section.Name = EditorHelper.GenerateUniqueName(GetCardSections(), item => item.Name, Resources.Caption_NewCardSection);
			cardSection.Sections.Add(section);

			AddNode(section);
		}

		private void mnuSecAddFld_Click(object sender, EventArgs e)
		{
			SectionField field = new SectionField();
			field.Id = Guid.NewGuid();
			field.CopyBehavior = FieldCopyBehavior.Null;
			// Field names need only be unique within this section; new fields get the Null copy
			// behavior.
			field.Name = EditorHelper.GenerateUniqueName(cardSection.Fields, item => item.Name, Resources.Caption_NewSectionField);
			cardSection.Fields.Add(field);

			AddNode(field);
		}

		private void mnuSecDel_Click(object sender, EventArgs e)
		{
			// The section is removed from whichever parent holds it, card or section; with neither
			// parent, nothing is removed and no node is dropped.
			Card card = cardSection.Parent as Card;
			if (card != null)
			{
				card.Sections.Remove(cardSection);
				IEditorControlHost host = ServiceUtil.GetService<IEditorControlHost>(this);
				host.RemoveNode();
			}
			else
			{
				CardSection section = cardSection.Parent as CardSection;
				if (section != null)
				{
					section.Sections.Remove(cardSection);
					IEditorControlHost host = ServiceUtil.GetService<IEditorControlHost>(this);
					host.RemoveNode();
				}
			}
		}

		private void mnuCopy_Click(object sender, EventArgs e)
		{
			EditorHelper.CopyCardObject(cardSection);
		}

		private void mnuPaste_Click(object sender, EventArgs e)
		{
			CardObject o = EditorHelper.PasteCardObject();

			SectionField field = o as SectionField;
			if (field != null)
			{
				// Pasted items get names made unique in the same scope the add commands use: this
				// section's fields, or all sections of the card.
				field.Name = EditorHelper.GetUniqueName(cardSection.Fields, f => f.Name, field.Name);
				cardSection.Fields.Add(field);

				AddNode(field);
			}

			CardSection section = o as CardSection;
			if (section != null)
			{
				section.Name = EditorHelper.GetUniqueName(GetCardSections(), s => s.Name, section.Name);
				cardSection.Sections.Add(section);

				AddNode(section);
			}
		}

		#endregion

		private IEnumerable<CardSection> GetCardSections()
		{
			Card card = cardSection.GetParent<Card>();

			return EditorHelper.GetCardSections(card);
		}

		private void AddNode(SectionField field)
		{
			// Tells the host to add the node for the new field, then marks this editor changed
			// because the model has been modified.
			IEditorControlHost host = ServiceUtil.GetService<IEditorControlHost>(this);
			host.AddNode(field);
			IsChanged = true;
		}

		private void AddNode(CardSection section)
		{
			IEditorControlHost host = ServiceUtil.GetService<IEditorControlHost>(this);
			host.AddNode(section);
			IsChanged = true;
		}

		/// <summary>
		/// Securable only when the card lacks SimpleSecurity and neither the parent section nor
		/// this section has SimpleSecurity.
		/// </summary>
		private bool IsCardSecurable()
		{
			Card card = cardSection.GetParent<Card>(true);
			var result = (card.CardFlags & CardFlags.SimpleSecurity) == CardFlags.None;

			// Each later check runs only while the result is still true, so the first
			// SimpleSecurity bit found decides the answer.
			if (result)
			{
				CardSection section = cardSection.GetParent<CardSection>();
				if (section != null)
				{
					result = (section.SectionFlags & SectionFlags.SimpleSecurity) == SectionFlags.None;
				}

				if (result)
				{
					result = (cardSection.SectionFlags & SectionFlags.SimpleSecurity) == SectionFlags.None;
				}
			}

			return result;
		}

		#endregion
	}
}
