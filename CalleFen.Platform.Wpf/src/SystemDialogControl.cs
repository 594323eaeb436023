/*
 * Is an ActiveX control that a native host uses as dialog content through ISystemDialogUI. Init
 * wraps the host's frame, pushes the control's size, minimum size and non-empty Caption to it, and
 * raises DialogInitialized. BeforeClose raises DialogClosing. Close raises DialogClosed and
 * disposes the frame and handler list. Handlers are kept in a lazily created EventHandlerList
 * under ControlEvents keys. Session, GetService and Close all depend on the frame stored by Init.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Interop;
using System.ComponentModel;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Wpf
{
	[System.Runtime.InteropServices.Guid("850D2134-2C2E-4101-831D-3DACDD1A46D6"), System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ComDefaultInterface(typeof(CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI)), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.ComponentModel.ToolboxItem(false), DefaultEvent("DialogInitialized")]
	public class SystemDialogControl : ActiveXControl, System.IDisposable, System.IServiceProvider, CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI, CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI2
	{
		/// <summary>
		/// Dispose(false) releases nothing, so the frame is freed only through Dispose or the
		/// host's Close.
		/// </summary>
		~SystemDialogControl()
		{
			this.Dispose(false);
		}

		[System.ComponentModel.Browsable(false)]
		public CalleFen.Platform.ObjectManager.UserSession Session
		{
			get
			{
				// The frame is not null-checked, so reading Session before Init or after Dispose
				// throws NullReferenceException.
				return this.dialogFrame.Session;
			}
		}

		[System.ComponentModel.Localizable(true), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Caption
		{
			// Caption is read only once, during Init. Changing it afterwards does not update the
			// frame.
			get;
			set;
		}

		protected System.ComponentModel.EventHandlerList Events
		{
			get
			{
				// The list is built on first use and rebuilt if used after Dispose has cleared it.
				if (this.events == null)
				{
					this.events = new System.ComponentModel.EventHandlerList();
				}
				return this.events;
			}
		}

		/// <summary>
		/// Invokes the handlers stored under DialogInitializedEvent, the same ones
		/// OnDialogInitialized invokes.
		/// </summary>
		protected virtual void DialogInitialized(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[SystemDialogControl.ControlEvents.DialogInitializedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		protected virtual void OnDialogInitialized(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[SystemDialogControl.ControlEvents.DialogInitializedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		/// <summary>
		/// Invokes the handlers stored under DialogClosingEvent, the same ones OnDialogClosing
		/// invokes.
		/// </summary>
		protected virtual void DialogClosing(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[SystemDialogControl.ControlEvents.DialogClosingEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		protected virtual void OnDialogClosing(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[SystemDialogControl.ControlEvents.DialogClosingEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		/// <summary>
		/// Invokes the handlers stored under DialogClosedEvent, the same ones OnDialogClosed
		/// invokes.
		/// </summary>
		protected virtual void DialogClosed(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[SystemDialogControl.ControlEvents.DialogClosedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		protected virtual void OnDialogClosed(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[SystemDialogControl.ControlEvents.DialogClosedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		object System.IServiceProvider.GetService(System.Type serviceType)
		{
			return this.GetService(serviceType);
		}

		void CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI.Init(System.IntPtr Frame, object Params)
		{
			// The int casts truncate the control's dimensions. For example, a Width of 420.6 and a
			// MinWidth of 200.9 reach the frame as 420 and 200.
			this.dialogFrame = new SystemDialogFrame(System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(Frame));
			this.dialogFrame.SetWindowSize(new System.Drawing.Size((int)base.Width, (int)base.Height), new System.Drawing.Size((int)base.MinWidth, (int)base.MinHeight), true);
			// A null or empty Caption leaves the frame's own caption in place.
			if (!string.IsNullOrEmpty(this.Caption))
			{
				this.dialogFrame.Caption = this.Caption;
			}
			this.OnDialogInitialized(System.EventArgs.Empty);
		}

		/// <summary>
		/// DialogClosing handlers receive plain EventArgs and have no way to change the result, so
		/// this method returns false in every case.
		/// </summary>
		bool CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI.BeforeClose()
		{
			this.OnDialogClosing(System.EventArgs.Empty);
			return false;
		}

		void CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI.Close()
		{
			// DialogClosed is raised before Dispose so that handlers can still use Session and
			// services.
			this.OnDialogClosed(System.EventArgs.Empty);
			this.Dispose();
		}

		/// <summary>
		/// Routes the host's message to WPF's ComponentDispatcher. The return value is true when a
		/// WPF handler marked the message handled.
		/// </summary>
		bool CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI2.FilterMessage(ref System.Windows.Interop.MSG lpMsg)
		{
			return ComponentDispatcher.RaiseThreadMessage(ref lpMsg);
		}

		void CalleFen.Platform.Interop.NativeMethods.ISystemDialogUI2.Idle()
		{
			// Lets WPF run its idle processing on the host's idle notification.
			ComponentDispatcher.RaiseIdle();
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Throws InvalidOperationException before Init or after Dispose. Otherwise it asks the
		/// frame to close.
		/// </summary>
		public void Close()
		{
			if (this.dialogFrame == null)
			{
				throw new System.InvalidOperationException();
			}
			this.dialogFrame.Close();
		}

		/// <summary>
		/// With disposing false, nothing is touched. Each field is nulled after disposal so that a
		/// repeat Dispose skips it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.dialogFrame != null)
				{
					this.dialogFrame.Dispose();
					this.dialogFrame = null;
				}
				if (this.events != null)
				{
					this.events.Dispose();
					this.events = null;
				}
			}
		}

		/// <summary>
		/// The card host, session and window requests dereference the frame directly, so they throw
		/// NullReferenceException before Init or after Dispose. Every other type returns null with
		/// no fallback lookup.
		/// </summary>
		protected virtual object GetService(System.Type service)
		{
			if (service == null)
			{
				throw Error.ArgumentNull("service");
			}
			if (service == typeof(CalleFen.Platform.CardHost.ICardHost))
			{
				return this.dialogFrame.CardHost;
			}
			if (service == typeof(CalleFen.Platform.ObjectManager.UserSession))
			{
				return this.dialogFrame.Session;
			}
			if (service == typeof(System.Windows.Interop.IWin32Window))
			{
				return this.dialogFrame;
			}
			return null;
		}

		private SystemDialogFrame dialogFrame;

		private System.ComponentModel.EventHandlerList events;

		/// <summary>
		/// Each key is compared by reference identity, so the three dialog events keep separate
		/// handler slots.
		/// </summary>
		private static class ControlEvents
		{
			public static readonly object DialogInitializedEvent = new object();

			public static readonly object DialogClosingEvent = new object();

			public static readonly object DialogClosedEvent = new object();
		}
	}
}
