/*
 * A COM-visible container control that a native system dialog hosts as its UI. The native side
 * calls Init with a frame pointer. The control wraps that pointer in a SystemDialogFrame, sizes
 * the frame from its own Size and MinimumSize, and raises DialogInitialized. BeforeClose raises
 * DialogClosing, and Close raises DialogClosed and then disposes the control. Session, Close and
 * the service lookups all go through the frame, so they work only after Init. Message filtering
 * and idle processing are forwarded to the WinForms Application so that its hooks still run inside
 * the native dialog's loop.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using CalleFen.Platform.CardHost;
using static CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.WinForms
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ISystemDialogUI))]
    [Guid("337FE669-9B7C-4FA8-8C05-AC8BF95E5977")]
    [ToolboxItem(false)]
    [DefaultEvent("DialogInitialized")]
    public class SystemDialogControl : ContainerControl, ISystemDialogUI, ISystemDialogUI2
    {
        #region Events keys
        /// <summary>
        /// Each object is a unique key into the control's Events list and is matched by reference.
        /// </summary>
        private static class ControlEvents
        {
            public static readonly object DialogInitializedEvent = new object();
            public static readonly object DialogClosingEvent = new object();
            public static readonly object DialogClosedEvent = new object();
        }
        #endregion

        /// <summary>
        /// Set in Init and cleared in Dispose, so it is null before Init and after disposal.
        /// </summary>
        private SystemDialogFrame dialogFrame;

        public SystemDialogControl()
        {
        }

        /// <summary>
        /// The finalizer passes false, so the frame is skipped and only the base cleanup runs.
        /// </summary>
        ~SystemDialogControl()
        {
            Dispose(false);
        }

        [Browsable(false)]
        public ObjectManager.UserSession Session
        {
            get { return this.dialogFrame.Session; }
        }

        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string Caption { get; set; }

        #region DialogInitialized event

        protected virtual void DialogInitialized(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.DialogInitializedEvent];
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Invokes handlers stored under the DialogInitialized key, if there are any; the cast
        /// expects them to have been stored as EventHandler.
        /// </summary>
        protected virtual void OnDialogInitialized(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.DialogInitializedEvent];
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region DialogClosing event

        protected virtual void DialogClosing(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.DialogClosingEvent];
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDialogClosing(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.DialogClosingEvent];
            if (handler != null)
                handler(this, e);
        }
        #endregion

        #region DialogClosed event

        protected virtual void DialogClosed(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.DialogClosedEvent];
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDialogClosed(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[ControlEvents.DialogClosedEvent];
            if (handler != null)
                handler(this, e);
        }
        #endregion

        #region ISystemDialogUI Members

        void ISystemDialogUI.Init(IntPtr Frame, object Params)
        {
            // Frame is a raw IUnknown pointer. GetObjectForIUnknown gives a managed wrapper for
            // it, which SystemDialogFrame then casts to the native dialog frame interface.
            this.dialogFrame = new SystemDialogFrame(Marshal.GetObjectForIUnknown(Frame));
            // The control's current Size and MinimumSize become the dialog's size and minimum
            // size, and resizing is enabled.
            this.dialogFrame.SetWindowSize(this.Size, this.MinimumSize, true);
            // An empty or null Caption leaves the native caption as it is.
            if (!String.IsNullOrEmpty(this.Caption))
                this.dialogFrame.Caption = this.Caption;
            this.OnDialogInitialized(EventArgs.Empty);
        }

        bool ISystemDialogUI.BeforeClose()
        {
            OnDialogClosing(EventArgs.Empty);
            return false;
        }

        void ISystemDialogUI.Close()
        {
            OnDialogClosed(EventArgs.Empty);
            // The event runs before disposal, so DialogClosed handlers still see a live frame and
            // session; disposal then releases the frame and its card host.
            this.Dispose();
        }

        #endregion

        #region ISystemDialogUI2 Members
        bool ISystemDialogUI2.FilterMessage(ref Message lpMsg)
        {
            // Lets IMessageFilter instances added to Application see messages that the native
            // dialog pumps, and returns their verdict to the native caller.
            return Application.FilterMessage(ref lpMsg);
        }

        void ISystemDialogUI2.Idle()
        {
            // Raises Application.Idle so idle handlers run while the native loop drives the
            // dialog.
            Application.RaiseIdle(EventArgs.Empty);
        }
        #endregion

        public void Close()
        {
            // There is no frame before Init or after Dispose, so there is nothing to close.
            if (this.dialogFrame == null)
                throw new InvalidOperationException();

            // The frame closes with a cancel result.
            this.dialogFrame.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.dialogFrame != null)
                {
                    this.dialogFrame.Dispose();
                    this.dialogFrame = null;
                }
            }
            base.Dispose(disposing);
        }

        #region IServiceProvider Members
        /// <summary>
        /// ICardHost, UserSession and IWin32Window requests are answered from the frame, so these
        /// three need Init to have run. Any other type goes to the base Control lookup.
        /// </summary>
        protected override object GetService(Type service)
        {
            if (service == null)
                throw Error.ArgumentNull("service");

            if (service == typeof(ICardHost))
                return this.dialogFrame.CardHost;

            if (service == typeof(ObjectManager.UserSession))
                return this.dialogFrame.Session;

            if (service == typeof(IWin32Window))
                return this.dialogFrame;

            return base.GetService(service);
        }
        #endregion
    }
}
