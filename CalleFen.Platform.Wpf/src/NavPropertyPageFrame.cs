/*
 * Wraps the native property-page frame that a host passes to NavPropertyPageControl. The
 * constructor pulls the session, builds a CardHost over the native host, and captures the window
 * handle once. It also keeps a NativeServiceProvider over the same native object. Service lookups
 * try the Component base, then that provider, then the card host. Dispose releases the card host,
 * native frame, session and provider.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Interop;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Wpf
{
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class NavPropertyPageFrame : System.ComponentModel.Component, System.IServiceProvider, System.Windows.Interop.IWin32Window, CalleFen.Platform.CardHost.IPropertyPageFrame, System.IDisposable
	{
		/// <summary>
		/// The as-cast turns an object that is not a native frame into an ObjectDisposedException
		/// rather than an argument error.
		/// </summary>
		public NavPropertyPageFrame(object pageFrame)
		{
			if (pageFrame == null)
			{
				throw Error.ArgumentNull("pageFrame");
			}
			this.pageFrame = (pageFrame as CalleFen.Platform.Interop.NativeMethods.IPropertyPageFrame);
			if (this.pageFrame == null)
			{
				throw Error.ObjectDisposed(this);
			}
			// The session must be assigned before the CardHost is built, because that constructor
			// receives this.Session.
			this.session = ComFactory.GetUserSession(this.pageFrame.Session);
			this.cardHost = new CalleFen.Platform.CardHost.CardHost(this.pageFrame.Host, this.Session);
			this.serviceProvider = new NativeServiceProvider(pageFrame);
			// The handle is read once here, so Handle keeps returning this value even after the
			// native frame is released.
			this.hWnd = (System.IntPtr)this.pageFrame.hWnd;
		}

		public CalleFen.Platform.CardHost.ICardHost CardHost
		{
			get
			{
				return this.cardHost;
			}
		}

		public System.IntPtr Handle
		{
			get
			{
				return this.hWnd;
			}
		}

		internal CalleFen.Platform.ObjectManager.UserSession Session
		{
			get
			{
				return this.session;
			}
		}

		/// <summary>
		/// This accessor throws ObjectDisposedException once Dispose has released the native frame.
		/// </summary>
		private CalleFen.Platform.Interop.NativeMethods.IPropertyPageFrame IPropertyPageFrame
		{
			get
			{
				if (this.pageFrame == null)
				{
					throw Error.ObjectDisposed(this);
				}
				return this.pageFrame;
			}
		}

		object System.IServiceProvider.GetService(System.Type serviceType)
		{
			return this.GetService(serviceType);
		}

		/// <summary>
		/// The first non-null result wins. Component.GetService yields null when no site is set, so
		/// lookups then fall through to the native provider and finally to the card host.
		/// </summary>
		protected override object GetService(System.Type serviceType)
		{
			object obj = base.GetService(serviceType);
			if (obj == null && this.serviceProvider != null)
			{
				obj = this.serviceProvider.GetService(serviceType);
			}
			if (obj == null && this.cardHost != null)
			{
				obj = ((System.IServiceProvider)this.cardHost).GetService(serviceType);
			}
			return obj;
		}

		/// <summary>
		/// The card host goes first, before the native frame and session it was built from are
		/// released. Each field is nulled so that repeat calls skip it, and the base Component
		/// dispose runs in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.cardHost != null)
				{
					((System.IDisposable)this.cardHost).Dispose();
					this.cardHost = null;
				}
				if (this.pageFrame != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.pageFrame);
					this.pageFrame = null;
				}
				if (this.session != null)
				{
					((System.IDisposable)this.session).Dispose();
					this.session = null;
				}
				if (this.serviceProvider != null)
				{
					this.serviceProvider.Dispose();
					this.serviceProvider = null;
				}
			}
			base.Dispose(disposing);
		}

		CalleFen.Platform.ObjectManager.UserSession CalleFen.Platform.CardHost.IPropertyPageFrame.Session
		{
			get
			{
				return this.Session;
			}
		}

		CalleFen.Platform.CardHost.ICardHost CalleFen.Platform.CardHost.IPropertyPageFrame.CardHost
		{
			get
			{
				return this.CardHost;
			}
		}

		System.IntPtr CalleFen.Platform.CardHost.IPropertyPageFrame.Handle
		{
			get
			{
				return this.hWnd;
			}
		}

		private CalleFen.Platform.Interop.NativeMethods.IPropertyPageFrame pageFrame;

		private CalleFen.Platform.ObjectManager.UserSession session;

		private CalleFen.Platform.CardHost.ICardHost cardHost;

		private NativeServiceProvider serviceProvider;

		private System.IntPtr hWnd;
	}
}
