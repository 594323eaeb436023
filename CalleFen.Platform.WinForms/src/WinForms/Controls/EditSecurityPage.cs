/*
 * Wraps a native property sheet page handle that already exists as a PropertySheetPage and gives
 * that same handle back whenever the base class asks for one. Dispose destroys the handle only
 * while needDestroy is set.
 */
using CalleFen.Platform.Interop;
using System;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.Controls
{
    internal sealed class EditSecurityPage : PropertySheetPage
	{
		IntPtr hPropPage;

		bool needDestroy;
		
		public EditSecurityPage(IntPtr hPropPage)
		{
			this.hPropPage = hPropPage;
		}

		protected internal override IntPtr CreatePageHandle()
		{
			needDestroy = false;

			return hPropPage;
		}

		protected override void Dispose(bool disposing)
		{
			if (needDestroy)
			{
				NativeMethods.DestroyPropertySheetPage(hPropPage);	
				needDestroy = false;
			}

			base.Dispose(disposing);
		}
	}	
}
