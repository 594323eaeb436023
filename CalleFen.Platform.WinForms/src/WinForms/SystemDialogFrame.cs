/*
 * Wraps a native system dialog frame. It reads the frame's session and host once at construction,
 * builds a card host from them, and forwards caption, icon, size, commit and close calls to the
 * native object. The private accessor throws once Dispose has released the native frame, so
 * Handle, Caption, Close, GetWindowSize, SetWindowSize and Commit fail after disposal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalleFen.Platform.CardHost;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms
{
    [ToolboxItem(false)]
    public sealed class SystemDialogFrame : Component, IWin32Window
    {
        private ISystemDialogFrame dialogFrame;
        private ICardHost cardHost;
        private UserSession session;

        public SystemDialogFrame(object dialogFrame)
        {
            if (dialogFrame == null)
                throw Error.ArgumentNull("cardFrame");
            // A non-null object that lacks the native interface raises an ArgumentException.
            this.dialogFrame = dialogFrame as ISystemDialogFrame;
            if (this.dialogFrame == null)
                throw new ArgumentException("Invalid SystemDialogFrame object", "dialogFrame");
            this.session = ComFactory.GetUserSession(this.dialogFrame.Session);
            // The session must be assigned first because the card host reads it through the
            // Session property.
            this.cardHost = new CalleFen.Platform.CardHost.CardHost(this.dialogFrame.Host, this.Session);
        }

        public IntPtr Handle
        {
            get { return (IntPtr)ISystemDialogFrame.hWnd; }
        }

        public UserSession Session
        {
            get { return session; }
        }

        public ICardHost CardHost
        {
            get { return cardHost; }
        }

        public string Caption
        {
            get { return ISystemDialogFrame.Caption; }
            set { ISystemDialogFrame.Caption = value; }
        }

        public Icon Icon
        {
            get { return ConvertHelper.GetIcon((Byte[])this.dialogFrame.Icon); }
            set { this.dialogFrame.Icon = ConvertHelper.GetIconBytes(value); }
        }

        private ISystemDialogFrame ISystemDialogFrame
        {
            get 
            {
                if (dialogFrame == null)
                    throw Error.ObjectDisposed(this);
                return dialogFrame; 
            }
        }

        /// <summary>
        /// Releases the card host and then the native frame, setting each field to null so a second
        /// Dispose skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.cardHost != null)
                {
                    ((IDisposable)cardHost).Dispose();
                    this.cardHost = null;
                }
                if (this.dialogFrame != null)
                {
                    Marshal.ReleaseComObject(dialogFrame);
                    this.dialogFrame = null;
                }
            }
            base.Dispose(disposing);
        }

        public void Close()
        {
            ISystemDialogFrame.Close(SystemDialogResult.SD_CANCEL);
        }

        /// <summary>
        /// The native call fills all five values by reference, starting from zeros. For example, a
        /// width of 640, height of 480 and minimum of 320 by 240 return Size(640, 480) with minSize
        /// (320, 240).
        /// </summary>
        public Size GetWindowSize(out Size minSize, out bool canResize)
        {
            Int32 width = 0;
            Int32 height = 0;
            Int32 minWidth = 0;
            Int32 minHeight = 0;
            bool allowResize = false;

            ISystemDialogFrame.GetWindowSize(ref width, ref height, ref minWidth, ref minHeight, ref allowResize);

            canResize = allowResize;
            minSize = new Size(minWidth, minHeight);
            return new Size(width, height);
        }

        public void SetWindowSize(Size size, Size minSize, bool canResize)
        {
            ISystemDialogFrame.SetWindowSize(size.Width, size.Height, minSize.Width, minSize.Height, canResize);
        }

        /// <summary>
        /// The flags are passed to the native frame as their Int32 value.
        /// </summary>
        public void Commit(ActionFlags flags)
        {
            ISystemDialogFrame.Commit((int)flags);
        }
    }
}
