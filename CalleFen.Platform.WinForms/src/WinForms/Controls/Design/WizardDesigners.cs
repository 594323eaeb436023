using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CalleFen.Platform.WinForms.Controls.Design
{
	/// <summary>
	/// Designs a <see cref="WizardControl"/>: it takes wizard pages only, and its buttons stay live
	/// so the pages can be walked on the design surface.
	/// </summary>
	internal sealed class WizardControlDesigner : ParentControlDesigner
	{
		public override bool CanParent(Control control)
		{
			return control is WizardPage;
		}

		protected override bool GetHitTest(Point point)
		{
			Control wizard = Control;
			return wizard.GetChildAtPoint(wizard.PointToClient(point)) is Button;
		}
	}

	/// <summary>
	/// Designs a <see cref="WizardPage"/>: the wizard places and sizes its pages, so a page can be
	/// selected but not moved or resized.
	/// </summary>
	internal sealed class WizardPageDesigner : ScrollableControlDesigner
	{
		public override SelectionRules SelectionRules
		{
			get { return SelectionRules.Visible | SelectionRules.Locked; }
		}
	}
}
