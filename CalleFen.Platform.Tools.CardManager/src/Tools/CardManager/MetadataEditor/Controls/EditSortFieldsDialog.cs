/*
 * Each row carries its descending flag as a bool in the Tag of its second sub-item, with the
 * matching caption as its text. The toggle button flips the flag for the selected row, and Apply
 * rebuilds the section's sort fields from the checked rows.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Edits the sort fields of a section in place: the fields checked, in their order, each
	/// ascending or descending.
	/// </summary>
	internal sealed class EditSortFieldsDialog : DialogForm
	{
		private readonly ListView lvwFields;
		private CardSection section;

		public EditSortFieldsDialog(IServiceProvider serviceProvider)
			: base(serviceProvider, Resources.Caption_EditSortFieldsDialog, new Size(360, 330))
		{
			lvwFields = new ListView { Name = "lvwFields", CheckBoxes = true, FullRowSelect = true, HideSelection = false, MultiSelect = false, View = View.Details, Location = new Point(10, 10), Size = new Size(340, 220) };
			lvwFields.Columns.Add(Resources.Caption_Field, 200);
			lvwFields.Columns.Add(Resources.Caption_Order, 110);

			Button btnOrder = new Button { Name = "btnOrder", Text = Resources.Caption_ToggleOrder, Location = new Point(10, 240), Size = new Size(180, 25) };
			btnOrder.Click += delegate
			{
				// MultiSelect is off, so at most one row is flipped.
				foreach (ListViewItem item in lvwFields.SelectedItems)
					SetDescending(item, !(bool)item.SubItems[1].Tag);
			};

			Controls.AddRange(new Control[] { lvwFields, btnOrder });
		}

		/// <summary>
		/// The sort fields come first, in their order, then the other fields of the section.
		/// </summary>
		public CardSection Section
		{
			set
			{
				section = value;
				lvwFields.Items.Clear();
				foreach (SectionSortField sortField in section.SortFields)
					AddItem(sortField.FieldName, true, sortField.IsDescending);
				// A field already among the sort fields is skipped by an exact name match.
				foreach (SectionField field in section.Fields.Where(field => !section.SortFields.Any(sortField => sortField.FieldName == field.Name)))
					AddItem(field.Name, false, false);
			}
		}

		private void AddItem(string name, bool isChecked, bool isDescending)
		{
			ListViewItem item = lvwFields.Items.Add(name);
			// Added before SetDescending, which needs SubItems[1] to exist.
			item.SubItems.Add(string.Empty);
			item.Checked = isChecked;
			SetDescending(item, isDescending);
		}

		private static void SetDescending(ListViewItem item, bool isDescending)
		{
			// The Tag, not the caption, is what the toggle and Apply read.
			item.SubItems[1].Tag = isDescending;
			item.SubItems[1].Text = isDescending ? Resources.Caption_SortingDesc : Resources.Caption_SortingAsc;
		}

		protected override void Apply()
		{
			// The list replaces the sort fields: rows go in list order and unchecked ones are
			// dropped, e.g. A (checked, descending), B (unchecked), C (checked) gives A descending
			// then C ascending.
			section.SortFields.Clear();
			foreach (ListViewItem item in lvwFields.Items)
			{
				if (item.Checked)
					section.SortFields.Add(new SectionSortField { FieldName = item.Text, IsDescending = (bool)item.SubItems[1].Tag });
			}
		}
	}
}
