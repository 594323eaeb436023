/*
 * A WinForms container that runs as one page of a native Win32 property sheet. CreatePageHandle
 * builds an in-memory dialog template sized from the control's pixel size and registers the page
 * with DialogProc and PropPageCallback. When the sheet sends WM_INITDIALOG, the page records the
 * native page and sheet windows and creates or recreates its own handle with the page window as
 * parent. Sheet notifications then become cancelable events, and the helper methods send messages
 * back to the sheet only after its window is known.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalleFen.Platform.Interop;
using CalleFen.Platform.WinForms.Controls.Design;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// A page in a PropertySheetDialog.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(PropertySheetPageDesigner), typeof(IRootDesigner))]
	public class PropertySheetPage : ContainerControl
	{
		#region Private Fields

		/// <summary>
		/// pDialog is the task-memory dialog template, freed in Dispose. hPropPage is the native
		/// page handle, cleared on PSPCB_RELEASE. The two window handles are set in WmInitDialog
		/// and stay zero until then.
		/// </summary>
		private IntPtr pDialog;
		private IntPtr hPropPage;
		private IntPtr hwndPropPage;
		private IntPtr hwndPropSheet;

		/// <summary>
		/// The delegates are kept in fields so the function pointers handed to the native sheet
		/// stay valid while it can still call them; a delegate created inline could be collected in
		/// the meantime.
		/// </summary>
		private NativeMethods.DialogProc dialogProc;
		private NativeMethods.PropSheetPageProc propPageCallback;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the PropertySheetPage class.
		/// </summary>
		public PropertySheetPage()
		{
			dialogProc = DialogProc;
			propPageCallback = PropPageCallback;
		}


		#endregion

		#region Public Properties

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Parenting to the native page window puts the control inside the sheet; before
				// WM_INITDIALOG this handle is zero.
				createParams.Parent = hwndPropPage;
				return createParams;
			}
		}


		#endregion

		#region Events

		/// <summary>
		/// Keys into the Events list, one per event, so that each event's handlers are stored
		/// separately.
		/// </summary>
		private static class ControlEvents
		{
			public static readonly object Creating = new object();
			public static readonly object Activating = new object();
			public static readonly object ApplyChanges = new object();
			public static readonly object CancelChanges = new object();
			public static readonly object Closing = new object();
			public static readonly object Closed = new object();
		}

		public event CancelEventHandler Creating
		{
			add { Events.AddHandler(ControlEvents.Creating, value); }
			remove { Events.RemoveHandler(ControlEvents.Creating, value); }
		}

		public event CancelEventHandler Activating
		{
			add { Events.AddHandler(ControlEvents.Activating, value); }
			remove { Events.RemoveHandler(ControlEvents.Activating, value); }
		}

		public event CancelEventHandler ApplyChanges
		{
			add { Events.AddHandler(ControlEvents.ApplyChanges, value); }
			remove { Events.RemoveHandler(ControlEvents.ApplyChanges, value); }
		}

		public event CancelEventHandler CancelChanges
		{
			add { Events.AddHandler(ControlEvents.CancelChanges, value); }
			remove { Events.RemoveHandler(ControlEvents.CancelChanges, value); }
		}

		public event CancelEventHandler Closing
		{
			add { Events.AddHandler(ControlEvents.Closing, value); }
			remove { Events.RemoveHandler(ControlEvents.Closing, value); }
		}

		public event EventHandler Closed
		{
			add { Events.AddHandler(ControlEvents.Closed, value); }
			remove { Events.RemoveHandler(ControlEvents.Closed, value); }
		}


		#endregion

		#region Protected Methods


		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="PropertySheetPage"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the template memory is freed here; the page handle is left to the sheet, which
			// reports its release through PSPCB_RELEASE.
			if (pDialog != IntPtr.Zero)
			{
				Marshal.FreeCoTaskMem(pDialog);
				pDialog = IntPtr.Zero;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Handles are created once and cached, so calling this again returns the same page handle
		/// until the sheet releases it.
		/// </summary>
		protected internal virtual IntPtr CreatePageHandle()
		{
			// Create handles
			if (pDialog == IntPtr.Zero)
			{
				// WS_CHILD makes the dialog a child page of the sheet. Its size is in dialog units
				// from GetPageSize and is cast to short.
				NativeMethods.DLGTEMPLATE dlTemplate = new NativeMethods.DLGTEMPLATE
				{
					dwStyle = NativeMethods.WS_CHILD
				};

				Size pageSize = GetPageSize();
				dlTemplate.cx = (short) pageSize.Width;
				dlTemplate.cy = (short) pageSize.Height;

				// The template is built once and reused, because PSPCB_RELEASE resets only
				// hPropPage, so the next showing builds a new page from the same template.
				pDialog = Marshal.AllocCoTaskMem(NativeMethods.DLGTEMPLATE.Size);
				Marshal.StructureToPtr(dlTemplate, pDialog, false);
			}
			if (hPropPage == IntPtr.Zero)
			{
				NativeMethods.PROPSHEETPAGE propSheetPage = new NativeMethods.PROPSHEETPAGE
				{
					dwFlags = NativeMethods.PSP_DLGINDIRECT | NativeMethods.PSP_USETITLE | NativeMethods.PSP_USECALLBACK,
					pszTitle = Text,
					lpDialog = pDialog,
					pfnDialogProc = dialogProc,
					pfnCallback = propPageCallback
				};

				// The title is read from Text at this point; later changes to Text reach the sheet
				// through OnTextChanged.
				hPropPage = NativeMethods.CreatePropertySheetPage(propSheetPage);

				if (hPropPage == IntPtr.Zero)
				{
					throw Error.LastWin32Error();
				}
			}
			return hPropPage;
		}

		protected void SetChanged(bool changed)
		{
			// Before WM_INITDIALOG the sheet window is unknown, so this call and the other
			// messages sent to the sheet are skipped without error.
			if (hwndPropSheet != IntPtr.Zero)
			{
				NativeMethods.SendMessage(
					new HandleRef(this, hwndPropSheet),
					changed ? NativeMethods.PSM_CHANGED : NativeMethods.PSM_UNCHANGED,
					hwndPropPage,
					IntPtr.Zero);
			}
		}

		protected void DisableCancel()
		{
			if (hwndPropSheet != IntPtr.Zero)
			{
				NativeMethods.SendMessage(
					new HandleRef(this, hwndPropSheet),
					NativeMethods.PSM_CANCELTOCLOSE,
					IntPtr.Zero,
					IntPtr.Zero);
			}
		}

		protected void SelectPage(int index)
		{
			// Negative indexes throw even when no sheet is shown; the upper bound is left to the
			// sheet.
			if (index < 0)
			{
				throw Error.ArgumentOutOfRange("index", index);
			}

			if (hwndPropSheet != IntPtr.Zero)
			{
				NativeMethods.SendMessage(
					new HandleRef(this, hwndPropSheet),
					NativeMethods.PSM_SETCURSEL,
					(IntPtr) index,
					IntPtr.Zero);
			}
		}

		protected virtual void OnCreating(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler) Events[ControlEvents.Creating];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnActivating(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler) Events[ControlEvents.Activating];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnApplyChanges(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler) Events[ControlEvents.ApplyChanges];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnCancelChanges(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler) Events[ControlEvents.CancelChanges];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnClosing(CancelEventArgs e)
		{
			CancelEventHandler handler = (CancelEventHandler) Events[ControlEvents.Closing];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnClosed(EventArgs e)
		{
			EventHandler handler = (EventHandler) Events[ControlEvents.Closed];
			if (handler != null)
				handler(this, e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (hwndPropSheet != IntPtr.Zero)
			{
				NativeMethods.SendMessage(
					new HandleRef(this, hwndPropSheet),
					NativeMethods.PSM_SETTITLE,
					hwndPropPage,
					Text);
			}
			base.OnTextChanged(e);
		}


		#endregion

		#region Private Method

		private IntPtr DialogProc(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam)
		{
			// Wrapping the call in a Message lets the handlers set Result, which becomes the
			// return value of the dialog procedure. Unhandled messages return zero.
			Message message = Message.Create(hWnd, uMsg, wParam, lParam);

			switch (uMsg)
			{
				case NativeMethods.WM_NOTIFY:
					WmNotify(ref message);
					break;
				case NativeMethods.WM_INITDIALOG:
					WmInitDialog(ref message);
					break;
			}

			return message.Result;
		}

		private int PropPageCallback(IntPtr hWnd, int uMsg, IntPtr ppsp)
		{
			// Returning 0 for PSPCB_CREATE keeps the sheet from creating this page; every other
			// message returns 1.
			const int pageCreated = 1;
			const int pageCreateDenied = 0;

			int createStatus = pageCreated;
			switch (uMsg)
			{
				case NativeMethods.PSPCB_CREATE:
					CancelEventArgs e = new CancelEventArgs();
					OnCreating(e);

					if (e.Cancel)
					{
						createStatus = pageCreateDenied;
					}
					break;
				case NativeMethods.PSPCB_RELEASE:
					// Clearing the handle makes the next CreatePageHandle create a new page.
					// Closed is raised from here.
					hPropPage = IntPtr.Zero;
					OnClosed(EventArgs.Empty);
					break;
			}

			return createStatus;
		}

		private void WmInitDialog(ref Message message)
		{
			// The parent of the page window is taken to be the sheet window.
			hwndPropPage = message.HWnd;
			hwndPropSheet = NativeMethods.GetParent(hwndPropPage);

			// recreating handle to work around windows form's footnote
			if (IsHandleCreated)
			{
				// A handle created earlier has the old parent, so it is recreated to pick up the
				// page window as parent from CreateParams.
				RecreateHandle();
			}
			else
			{
				CreateHandle();
			}
		}

		private void WmNotify(ref Message message)
		{
			const int pageCancelled = 1;
			const int messageHandled = 3;

			NativeMethods.PSHNOTIFY pshNotify = (NativeMethods.PSHNOTIFY) Marshal.PtrToStructure(
				message.LParam,
				typeof(NativeMethods.PSHNOTIFY));

			switch (pshNotify.nCode)
			{
				case NativeMethods.PSN_SETACTIVE:
					CancelEventArgs e = new CancelEventArgs();
					OnActivating(e);

					if (e.Cancel)
					{
						// In PSN_SETACTIVE, a result of -1 keeps the sheet from activating this
						// page.
						message.Result = NativeMethods.IntPtrMinusOne;
					}
					break;
				case NativeMethods.PSN_APPLY:
					CancelEventArgs applyEvt = new CancelEventArgs();
					OnApplyChanges(applyEvt);

					if (applyEvt.Cancel)
					{
						// Closing runs only after ApplyChanges was not cancelled, and it reuses
						// the same args, whose Cancel is therefore still false when it starts.
						message.Result = (IntPtr) pageCancelled;
						break;
					}

					if (pshNotify.lParam != IntPtr.Zero)
					{
						// This is an OK click from the Wizard. Call base closing,
						// this will call base validation event and allow the wizard
						// to cancel the close operation.
						OnClosing(applyEvt);
						if (applyEvt.Cancel)
						{
							message.Result = (IntPtr) pageCancelled;
							break;
						}
					}
					break;
				case NativeMethods.PSN_HELP:
					OnHelpRequested(new HelpEventArgs(Control.MousePosition));
					break;
				case NativeMethods.PSN_KILLACTIVE:
					// A failed Validate returns 1, which keeps the page active.
					if (!Validate())
					{
						message.Result = NativeMethods.IntPtrOne;
					}
					break;
				case NativeMethods.PSN_QUERYCANCEL:
					CancelEventArgs cancelPageEvt = new CancelEventArgs();
					OnCancelChanges(cancelPageEvt);
					// Cancel from either CancelChanges or Closing returns 1 to the sheet. Closing
					// shares the same args, which are still false when it runs.
					if (cancelPageEvt.Cancel)
					{
						message.Result = NativeMethods.IntPtrOne;
						break;
					}

					// This is a call from the non-Wizard cancel button
					OnClosing(cancelPageEvt);
					if (cancelPageEvt.Cancel)
					{
						message.Result = NativeMethods.IntPtrOne;
						break;
					}
					break;
				case NativeMethods.PSN_TRANSLATEACCELERATOR:
					// Keystrokes taken by the application's message filters are reported to the
					// sheet as handled.
					if (Application.FilterMessage(ref message))
					{
						message.Result = (IntPtr) messageHandled;
					}
					break;
			}
		}

		/// <summary>
		/// Returns a size of the page.
		/// Size is calculated with formula: windows font base unit = average width + average height,
		/// hence for "ms shell dlg" (Microsoft Sans Serif) font size = 6x13.
		/// Size computed from base unit according to microsoft rules: GetSizeFromDialogBaseUnits = ControlSize * 4 / Width, ControlSize * 8 / Height.
		/// </summary>
		/// <returns>The size of the page</returns>
		private Size GetPageSize()
		{
			// GetDialogBaseUnits packs the horizontal unit in the low word and the vertical unit
			// in the high word. For example, with units of 8 and 16, a 400x320 pixel page gives
			// 400*4/8 = 200 by 320*8/16 = 160 dialog units.
			int dialogBaseUnits = NativeMethods.GetDialogBaseUnits();
			int widthDialogBaseUnits = dialogBaseUnits & 0xffff;
			int heightDialogBaseUnits = dialogBaseUnits >> 0x10;

			int pageWidth = Width * 4 / widthDialogBaseUnits;
			int pageHeight = Height * 8 / heightDialogBaseUnits;

			return new Size(pageWidth, pageHeight);
		}

		#endregion
	}
}
