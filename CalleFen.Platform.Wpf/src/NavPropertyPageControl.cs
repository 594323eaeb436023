/*
 * Is an ActiveX property-page control that a host drives either through the native IPropertyPageUI
 * interfaces or through the managed CardHost.IPropertyPageUI. Either Init variant must run first,
 * because it stores the page frame and activation parameters that Session, CardHost and GetService
 * rely on. After that the host calls Activated, Deactivated and Apply, each of which raises the
 * matching event. Close raises PageClosed, disposes the frame and event list, then forces garbage
 * collection. Handlers live in a lazily created EventHandlerList keyed by ControlEvents objects.
 * Service lookups check this control's own members first and then fall back to the frame.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.ComponentModel;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.CardHost;

namespace CalleFen.Platform.Wpf
{
	[System.Runtime.InteropServices.Guid("22DA5F2F-CB3A-4374-A3C7-EE3BD8A53937"), System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ComDefaultInterface(typeof(CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI)), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None), System.ComponentModel.ToolboxItem(false), DefaultEvent("PageActivated")]
	public class NavPropertyPageControl : ActiveXControl, System.IDisposable, System.IServiceProvider, CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI, CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI2, CalleFen.Platform.CardHost.IPropertyPageUI
	{
		/// <summary>
		/// The finalizer passes false, and Dispose(false) releases nothing, so the frame and event
		/// list are freed only through an explicit Dispose or Close.
		/// </summary>
		~NavPropertyPageControl()
		{
			this.Dispose(false);
		}

		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CalleFen.Platform.ObjectManager.UserSession Session
		{
			get
			{
				// Session is null before Init and again after Dispose, because both paths leave
				// pageFrame null.
				if (this.pageFrame == null)
				{
					return null;
				}
				return this.pageFrame.Session;
			}
		}

		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CalleFen.Platform.CardHost.ICardHost CardHost
		{
			get
			{
				if (this.pageFrame == null)
				{
					return null;
				}
				return this.pageFrame.CardHost;
			}
		}

		public CalleFen.Platform.CardHost.IPropertyPageFrame PageFrame
		{
			get
			{
				return this.pageFrame;
			}
		}

		[System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ActivateParams
		{
			get
			{
				return this.activateParams;
			}
		}

		/// <summary>
		/// The list is created on first use, whether a handler is added or an event is raised. It
		/// is recreated if used after Dispose.
		/// </summary>
		protected System.ComponentModel.EventHandlerList Events
		{
			get
			{
				if (this.events == null)
				{
					this.events = new System.ComponentModel.EventHandlerList();
				}
				return this.events;
			}
		}

		public event System.EventHandler PageInitialized
		{
			add
			{
				this.Events.AddHandler(NavPropertyPageControl.ControlEvents.PageInitializedEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageInitializedEvent, value);
			}
		}

		protected virtual void OnPageInitialized(System.EventArgs e)
		{
			// The lookup returns null when no handler was ever added under this key, and the page
			// event is then skipped.
			System.EventHandler eventHandler = (System.EventHandler)this.Events[NavPropertyPageControl.ControlEvents.PageInitializedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		public event System.EventHandler PageClosed
		{
			add
			{
				this.Events.AddHandler(NavPropertyPageControl.ControlEvents.PageClosedEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageClosedEvent, value);
			}
		}

		protected virtual void OnPageClosed(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[NavPropertyPageControl.ControlEvents.PageClosedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		public event System.EventHandler PageApplied
		{
			add
			{
				this.Events.AddHandler(NavPropertyPageControl.ControlEvents.PageAppliedEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageAppliedEvent, value);
			}
		}

		protected virtual void OnPageApplied(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[NavPropertyPageControl.ControlEvents.PageAppliedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		public event System.EventHandler PageActivated
		{
			add
			{
				this.Events.AddHandler(NavPropertyPageControl.ControlEvents.PageActivatedEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageActivatedEvent, value);
			}
		}

		protected virtual void OnPageActivated(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[NavPropertyPageControl.ControlEvents.PageActivatedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		public event System.EventHandler PageDeactivated
		{
			add
			{
				this.Events.AddHandler(NavPropertyPageControl.ControlEvents.PageDeactivatedEvent, value);
			}
			remove
			{
				this.Events.RemoveHandler(NavPropertyPageControl.ControlEvents.PageDeactivatedEvent, value);
			}
		}

		protected virtual void OnPageDeactivated(System.EventArgs e)
		{
			System.EventHandler eventHandler = (System.EventHandler)this.Events[NavPropertyPageControl.ControlEvents.PageDeactivatedEvent];
			if (eventHandler != null)
			{
				eventHandler(this, e);
			}
		}

		object System.IServiceProvider.GetService(System.Type serviceType)
		{
			return this.GetService(serviceType);
		}

		/// <summary>
		/// The raw IUnknown pointer becomes an RCW, which the NavPropertyPageFrame constructor uses
		/// to obtain the session, card host and window handle.
		/// </summary>
		void CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI.Init(System.IntPtr pageFrame, object activateParams)
		{
			this.pageFrame = new NavPropertyPageFrame(System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(pageFrame));
			this.activateParams = CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(activateParams);
			// The flag is set only after the handlers run. If a PageInitialized handler throws,
			// the next Init raises the event again. Later successful Inits only replace the frame
			// and parameters.
			if (!this.pageInitialized)
			{
				this.OnPageInitialized(System.EventArgs.Empty);
				this.pageInitialized = true;
			}
		}

		void CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI.Activated()
		{
			this.OnPageActivated(System.EventArgs.Empty);
		}

		void CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI.Deactivated()
		{
			this.OnPageDeactivated(System.EventArgs.Empty);
		}

		void CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI.Apply()
		{
			this.OnPageApplied(System.EventArgs.Empty);
		}

		/// <summary>
		/// PageClosed is raised before Dispose so that handlers can still reach Session and
		/// CardHost. The collect, wait-for-finalizers, collect sequence runs pending finalizers and
		/// then reclaims whatever those finalizers freed.
		/// </summary>
		void CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI.Close()
		{
			this.OnPageClosed(System.EventArgs.Empty);
			this.Dispose();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}

		/// <summary>
		/// Passes the host's message loop message to WPF's ComponentDispatcher. The return value is
		/// true when a WPF handler marked the message handled.
		/// </summary>
		bool CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI2.FilterMessage(ref System.Windows.Interop.MSG lpMsg)
		{
			return ComponentDispatcher.RaiseThreadMessage(ref lpMsg);
		}

		/// <summary>
		/// Lets WPF run its idle-time processing whenever the host reports idle.
		/// </summary>
		void CalleFen.Platform.Interop.NativeMethods.IPropertyPageUI2.Idle()
		{
			ComponentDispatcher.RaiseIdle();
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Setting the owner to this control's window handle parents the WPF dialog to the page's
		/// native window while ShowDialog blocks.
		/// </summary>
		public bool? ShowDialog(System.Windows.Window dialog)
		{
			if (dialog == null)
			{
				throw Error.ArgumentNull("dialog");
			}
			WindowInteropHelper windowInteropHelper = new WindowInteropHelper(dialog);
			windowInteropHelper.Owner = base.Handle;
			return dialog.ShowDialog();
		}

		/// <summary>
		/// With disposing false, nothing is touched. The frame is disposed through an IDisposable
		/// cast, which throws InvalidCastException if a frame passed to the managed Init does not
		/// implement IDisposable.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.pageFrame != null)
				{
					((System.IDisposable)this.pageFrame).Dispose();
					this.pageFrame = null;
				}
				if (this.events != null)
				{
					this.events.Dispose();
					this.events = null;
				}
			}
		}

		/// <summary>
		/// The order is session, card host, frame, then this control itself. Any other type goes to
		/// the frame's IServiceProvider, provided a frame exists.
		/// </summary>
		protected virtual object GetService(System.Type serviceType)
		{
			if (serviceType == null)
			{
				throw Error.ArgumentNull("serviceType");
			}
			if (serviceType == typeof(CalleFen.Platform.ObjectManager.UserSession))
			{
				return this.Session;
			}
			if (serviceType == typeof(CalleFen.Platform.CardHost.ICardHost))
			{
				return this.CardHost as CalleFen.Platform.CardHost.ICardHost;
			}
			// PageFrame returns whatever frame Init stored. After the managed Init, that may be an
			// IPropertyPageFrame of another class, even though the request was for
			// NavPropertyPageFrame.
			if (serviceType == typeof(NavPropertyPageFrame))
			{
				return this.PageFrame;
			}
			if (serviceType == typeof(NavPropertyPageControl))
			{
				return this;
			}
			object result = null;
			if (result == null && this.pageFrame != null)
			{
				// The cast throws InvalidCastException if the frame from the managed Init does not
				// implement IServiceProvider.
				result = ((System.IServiceProvider)this.pageFrame).GetService(serviceType);
			}
			return result;
		}

		/// <summary>
		/// The managed path stores the frame and parameters as given, with no native conversion,
		/// and raises PageInitialized under the same one-time rule as the native Init.
		/// </summary>
		void CalleFen.Platform.CardHost.IPropertyPageUI.Init(CalleFen.Platform.CardHost.IPropertyPageFrame pageFrame, CalleFen.Platform.CardHost.ParameterCollection parameters)
		{
			this.pageFrame = pageFrame;
			this.activateParams = parameters;
			if (!this.pageInitialized)
			{
				this.OnPageInitialized(System.EventArgs.Empty);
				this.pageInitialized = true;
			}
		}

		/// <summary>
		/// This path matches the native Close, including raising PageClosed before Dispose and the
		/// forced collection passes.
		/// </summary>
		void CalleFen.Platform.CardHost.IPropertyPageUI.Close()
		{
			this.OnPageClosed(System.EventArgs.Empty);
			this.Dispose();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}

		void CalleFen.Platform.CardHost.IPropertyPageUI.Apply()
		{
			this.OnPageApplied(System.EventArgs.Empty);
		}

		void CalleFen.Platform.CardHost.IPropertyPageUI.Activated()
		{
			this.OnPageActivated(System.EventArgs.Empty);
		}

		void CalleFen.Platform.CardHost.IPropertyPageUI.Deactivated()
		{
			this.OnPageDeactivated(System.EventArgs.Empty);
		}

		private CalleFen.Platform.CardHost.IPropertyPageFrame pageFrame;

		private object activateParams;

		private bool pageInitialized;

		private System.ComponentModel.EventHandlerList events;

		/// <summary>
		/// Each key is a distinct object compared by reference, so each event's handlers stay in
		/// their own slot in the shared EventHandlerList.
		/// </summary>
		private static class ControlEvents
		{
			public static readonly object PageInitializedEvent = new object();

			public static readonly object PageClosedEvent = new object();

			public static readonly object PageAppliedEvent = new object();

			public static readonly object PageActivatedEvent = new object();

			public static readonly object PageDeactivatedEvent = new object();
		}
	}
}
