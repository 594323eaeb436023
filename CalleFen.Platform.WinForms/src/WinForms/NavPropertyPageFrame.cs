/*
 * Adapts a native property page frame to WinForms and to the card host's IPropertyPageFrame
 * interface. The constructor reads the session, host, service provider and window handle from the
 * native frame once, and later reads return these stored values. Service requests fall through
 * three sources in order: the Component base, the native service provider, then the card host.
 * Dispose tears down the card host, the native frame, the session and the service provider in that
 * order.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms
{
    [ToolboxItem(false)]
    public sealed class NavPropertyPageFrame : Component, System.IServiceProvider, IWin32Window, CalleFen.Platform.CardHost.IPropertyPageFrame
    {
        private CalleFen.Platform.Interop.NativeMethods.IPropertyPageFrame pageFrame;
        private UserSession session;
        private ICardHost cardHost;
        private NativeServiceProvider serviceProvider;
        private IntPtr hWnd;

        public NavPropertyPageFrame(object pageFrame)
        {
            if (pageFrame == null)
                throw Error.ArgumentNull("pageFrame");
            // An object that does not implement the native interface is reported as an
            // ObjectDisposed error rather than an argument error.
            this.pageFrame = pageFrame as CalleFen.Platform.Interop.NativeMethods.IPropertyPageFrame;
            if (this.pageFrame == null)
                throw Error.ObjectDisposed(this);
            this.session = ComFactory.GetUserSession(this.pageFrame.Session);
            // The session field must be set before this line because the card host reads it
            // through the Session property.
            this.cardHost = new CalleFen.Platform.CardHost.CardHost(this.pageFrame.Host, this.Session);
            // The service provider receives the original argument, not the cast interface.
            this.serviceProvider = new NativeServiceProvider(pageFrame);
            // The window handle is read once and stored, so Handle keeps returning this value even
            // after Dispose.
            this.hWnd = (IntPtr)this.pageFrame.hWnd;
        }

        public ICardHost CardHost
        {
            get { return this.cardHost; }
        }

        public IntPtr Handle
        {
            get { return this.hWnd; }
        }

        internal UserSession Session
        {
            get { return this.session; }
        }

        private CalleFen.Platform.Interop.NativeMethods.IPropertyPageFrame IPropertyPageFrame
        {
            get
            {
                if (this.pageFrame == null)
                    throw Error.ObjectDisposed(this);
                return this.pageFrame;
            }
        }

        #region IServiceProvider Members

        object System.IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        /// <summary>
        /// Returns null only when none of the three sources supplies the service. The null checks
        /// let it run after Dispose, when only the base is consulted.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            object service = base.GetService(serviceType);

            if (service == null && serviceProvider != null)
                service = serviceProvider.GetService(serviceType);

            if (service == null && cardHost != null)
                service = ((System.IServiceProvider)cardHost).GetService(serviceType);

            return service;
        }
        #endregion
        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The card host is released first, then the COM frame it was built from, then the
                // session and service provider. Each field is set to null so a repeated Dispose
                // skips it.
                if (this.cardHost != null)
                {
                    ((IDisposable)this.cardHost).Dispose();
                    this.cardHost = null;
                }
                if (this.pageFrame != null)
                {
                    Marshal.ReleaseComObject(pageFrame);
                    this.pageFrame = null;
                }
                if (this.session != null)
                {
                    ((IDisposable)this.session).Dispose();
                    this.session = null;
                }
                if (this.serviceProvider != null)
                {
                    ((IDisposable)this.serviceProvider).Dispose();
                    this.serviceProvider = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IPropertyPageFrame Members

        UserSession CalleFen.Platform.CardHost.IPropertyPageFrame.Session
        {
            get { return Session; }
        }

        ICardHost CalleFen.Platform.CardHost.IPropertyPageFrame.CardHost
        {
            get { return CardHost; }
        }

        IntPtr CalleFen.Platform.CardHost.IPropertyPageFrame.Handle
        {
            get { return this.hWnd; }
        }

        #endregion
    }
}
