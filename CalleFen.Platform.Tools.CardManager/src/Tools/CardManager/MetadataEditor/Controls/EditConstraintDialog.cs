/*
 * The caller sets Section to list the section's field names and may set Data before the dialog
 * shows. OnLoad then copies Data into the controls, and Apply, run when OK is pressed, writes the
 * controls back into Data.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Edits a constraint of a section: its type, its fields and whether they allow nulls. A
	/// constraint given in Data is changed in place; without one OK makes a new one.
	/// </summary>
	internal sealed class EditConstraintDialog : DialogForm
	{
		private readonly ComboBox cboType;
		private readonly CheckedListBox clbFields;
		private readonly CheckBox chkAllowNulls;

		public EditConstraintDialog(IServiceProvider serviceProvider)
			: base(serviceProvider, Resources.Caption_EditConstraintDialog, new Size(360, 330))
		{
			Label lblType = new Label { Text = Resources.Caption_ConstraintType, Location = new Point(10, 13), AutoSize = true };
			cboType = new ComboBox { Name = "cboType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, 10), Size = new Size(270, 21) };
			// The types the section editor lists.
			cboType.DataSource = new[]
			{
				SectionConstraintType.UniqueGlobal, SectionConstraintType.UniqueCard, SectionConstraintType.UniqueSection,
				SectionConstraintType.UniqueTree, SectionConstraintType.Index, SectionConstraintType.ClusteredIndex,
				SectionConstraintType.UniqueIndex, SectionConstraintType.UniqueClusteredIndex
			}.Select(type => new ComboItem<SectionConstraintType>(type, type.ToString())).ToList();
			cboType.DisplayMember = "Caption";
			// SelectedValue is therefore the SectionConstraintType itself, which OnLoad assigns
			// and Apply casts back.
			cboType.ValueMember = "Data";

			Label lblFields = new Label { Text = Resources.Caption_ConstraintFields, Location = new Point(10, 42), AutoSize = true };
			clbFields = new CheckedListBox { Name = "clbFields", CheckOnClick = true, Location = new Point(80, 40), Size = new Size(270, 200) };
			chkAllowNulls = new CheckBox { Name = "chkAllowNulls", Text = Resources.Caption_AllowNulls, Location = new Point(80, 250), AutoSize = true };

			Controls.AddRange(new Control[] { lblType, cboType, lblFields, clbFields, chkAllowNulls });
		}

		public CardSection Section
		{
			set
			{
				// Items are replaced, not merged, so checks from an earlier section are dropped;
				// OnLoad relies on this list already being filled.
				clbFields.Items.Clear();
				foreach (SectionField field in value.Fields)
					clbFields.Items.Add(field.Name);
			}
		}

		public SectionConstraint Data { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (Data != null)
			{
				cboType.SelectedValue = Data.ConstraintType;
				chkAllowNulls.Checked = Data.AllowNulls;
				// A field is checked only when Data.Fields names it; names the section lacks are
				// not listed, so Apply does not keep them.
				for (int i = 0; i < clbFields.Items.Count; i++)
					clbFields.SetItemChecked(i, Data.Fields != null && Data.Fields.Contains((string)clbFields.Items[i]));
			}
		}

		protected override void Apply()
		{
			// Checked items come in the section's field order, not in the order Data held them.
			string[] fields = clbFields.CheckedItems.Cast<string>().ToArray();
			// Throwing keeps the dialog open and leaves Data untouched.
			if (fields.Length == 0)
				throw new ArgumentException(Resources.Error_NoConstraintFields);

			// Without a constraint to edit, OK creates one, which the caller reads back from Data.
			if (Data == null)
				Data = new SectionConstraint();

			Data.ConstraintType = (SectionConstraintType)cboType.SelectedValue;
			Data.Fields = fields;
			Data.AllowNulls = chkAllowNulls.Checked;
		}
	}
}
