using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
	/// <summary>
	/// Edits the display fields of a section in place: the fields checked, in their order, and
	/// the format string.
	/// </summary>
	internal sealed class EditDisplayFieldsDialog : DialogForm
	{
		private readonly CheckedListBox clbFields;
		private readonly TextBox txtFormatString;
		private CardSection section;

		public EditDisplayFieldsDialog(IServiceProvider serviceProvider)
			: base(serviceProvider, Resources.Caption_EditDisplayFieldsDialog, new Size(360, 330))
		{
			clbFields = new CheckedListBox { Name = "clbFields", CheckOnClick = true, Location = new Point(10, 10), Size = new Size(340, 220) };
			Label lblFormatString = new Label { Text = Resources.Caption_FormatString, Location = new Point(10, 247), AutoSize = true };
			txtFormatString = new TextBox { Name = "txtFormatString", Location = new Point(110, 244), Size = new Size(240, 20) };

			Controls.AddRange(new Control[] { clbFields, lblFormatString, txtFormatString });
		}

		/// <summary>
		/// The display fields come first, in their order, then the other fields of the section.
		/// </summary>
		public CardSection Section
		{
			set
			{
				section = value;
				SectionDisplayFields displayFields = section.DisplayFields;
				clbFields.Items.Clear();
				foreach (string name in displayFields.DisplayFields)
					clbFields.Items.Add(name, true);
				foreach (SectionField field in section.Fields.Where(field => !displayFields.DisplayFields.Contains(field.Name)))
					clbFields.Items.Add(field.Name, false);

				txtFormatString.Text = displayFields.FormatString;
			}
		}

		protected override void Apply()
		{
			SectionDisplayFields displayFields = section.DisplayFields;
			displayFields.DisplayFields.Clear();
			foreach (string name in clbFields.CheckedItems)
				displayFields.DisplayFields.Add(name);

			displayFields.FormatString = txtFormatString.Text;
		}
	}
}
