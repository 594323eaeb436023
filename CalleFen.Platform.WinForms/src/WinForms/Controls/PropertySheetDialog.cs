using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalleFen.Platform.Interop;


namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// A modal dialog that hosts PropertySheetPage controls.
	/// </summary>
	public sealed class PropertySheetDialog : CommonDialog
	{
		#region Private Fields

		private PropertySheetPageCollection propPages;
		/// <summary>
		/// Held in a field so the delegate passed to native code is not collected while the sheet
		/// runs.
		/// </summary>
		private NativeMethods.PropSheetProc propSheetCallback;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PropertySheetDialog class.
		/// </summary>
		public PropertySheetDialog()
		{
			propPages = new PropertySheetPageCollection();
			propSheetCallback = PropSheetCallback;
		}


		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the title of the property sheet dialog.
		/// </summary>
		[Browsable(true), Localizable(true), DefaultValue(null)]
		public string Title
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the collection of property pages in the dialog.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PropertySheetPageCollection Pages
		{
			get { return propPages; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Resets all mutable dialog options to their default values.
		/// </summary>
		public override void Reset()
		{}


		#endregion

		#region Protected Methods

		/// <summary>
		/// Specifies a common dialog box.
		/// </summary>
		/// <param name="hwndOwner">A handle to the dialog box window.</param>
		/// <returns>true if the dialog box was successfully run; otherwise false.</returns>
		protected override bool RunDialog(IntPtr hwndOwner)
		{
			// Without pages no sheet is shown, and the call reports failure.
			if (propPages.Count == 0)
			{
				return false;
			}

			bool failed = true;

			// This is a native array of page handles, one pointer each, passed as phPages.
			IntPtr propPagesPtr = Marshal.AllocCoTaskMem(IntPtr.Size * propPages.Count);
			for (int i = 0; i < propPages.Count; i++)
			{
				Marshal.WriteIntPtr(propPagesPtr, i * IntPtr.Size, IntPtr.Zero);
			}

			try
			{
				// Create control handles
				for (int i = 0; i < propPages.Count; i++)
				{
					// If CreatePageHandle throws midway, entries for later pages were never
					// written. They stay zero from the loop above, so the cleanup below
					// skips them.
					Marshal.WriteIntPtr(
						propPagesPtr,
						i * IntPtr.Size,
						propPages[i].CreatePageHandle());
				}

				NativeMethods.PROPSHEETHEADER propSheetHeader = new NativeMethods.PROPSHEETHEADER
				{
					dwFlags = NativeMethods.PSH_USECALLBACK | NativeMethods.PSH_PROPTITLE,
					hwndOwner = hwndOwner,
					pszTitle = Title,
					pfnCallback = propSheetCallback,
					nPages = propPages.Count,
					phPages = propPagesPtr
				};

				// PropertySheet returns -1 only on failure; closing the sheet is a normal return.
				if (NativeMethods.PropertySheet(propSheetHeader) == NativeMethods.IntPtrMinusOne)
				{
					throw Error.LastWin32Error();
				}

				// keep the dialog so that we can callback!
				GC.KeepAlive(this);

				failed = false;
			}
			finally
			{
				// Closing the dialog box is normal for Windows, not an
				// error condition -> no exception. Only failure to finish property
				// page processing means real failure.

				if (failed)
				{
					// Must call DestroyPropertySheetPage() for each page if it
					// fails to run the dialog.

					for (int i = 0; i < propPages.Count; i++)
					{
						IntPtr ptr = Marshal.ReadIntPtr(
							propPagesPtr,
							i * IntPtr.Size);

						if (ptr != IntPtr.Zero)
						{
							// Once PropertySheet has run, the sheet owns the page handles. They
							// are destroyed here only when it never ran.
							NativeMethods.DestroyPropertySheetPage(ptr);
						}
					}

				}
				Marshal.FreeCoTaskMem(propPagesPtr);
			}
			return true;
		}

		#endregion

		#region Private Method

		/// <summary>
		/// Returning 0 for every callback message leaves the default sheet behavior in place.
		/// </summary>
		private int PropSheetCallback(IntPtr hWnd, int uMsg, IntPtr lParam)
		{
			switch (uMsg)
			{
				case NativeMethods.PSCB_PRECREATE:
					// We don't need this.
					break;
				case NativeMethods.PSCB_INITIALIZED:
					// This is only sent once after the system attaches the sheet.
					break;
				case NativeMethods.PSCB_BUTTONPRESSED:
					// This is a real shame.  We don't get this message until after the
					// PSN_SETACTIVE message.  So we can't just cancel wizard navigation
					// when the first/last page is displayed.
					break;
			}

			return 0;
		}

		#endregion
	}
}
