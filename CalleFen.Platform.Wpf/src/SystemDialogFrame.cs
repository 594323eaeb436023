/*
 * Wraps a COM dialog-frame object as a WinForms Component and IWin32Window. The constructor checks
 * and casts the object, then builds a UserSession and a CardHost from it. Most members then pass
 * their calls to the COM object through the private ISystemDialogFrame property. That property
 * throws ObjectDisposed once Dispose has cleared the field. Dispose disposes the card host first
 * and then releases the COM object.
 */
using System;
using System.Drawing;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.ComponentModel;

using CalleFen.Platform.Interop;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;
using static CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.Wpf
{
	[ToolboxItem( false )]
	public sealed class SystemDialogFrame : Component, IWin32Window
	{
		private ISystemDialogFrame dialogFrame = null;
		ICardHost cardHost = null;
		UserSession session = null;

		public SystemDialogFrame( object dialogFrame )
		{
			if ( dialogFrame == null )
				throw Error.ArgumentNull( "cardFrame" );
			this.dialogFrame = dialogFrame as ISystemDialogFrame;
			if ( this.dialogFrame == null )
				throw new ArgumentException( "Invalid SystemDialogFrame object", "dialogFrame" );

			// The session has to be stored before the next line runs, because the CardHost
			// constructor receives it through the Session property and would otherwise get null.
			this.session = ComFactory.GetUserSession( this.dialogFrame.Session );
			this.cardHost = new CardHost.CardHost( this.dialogFrame.Host, Session );
		}

		//IWin32Window
		public IntPtr Handle
		{
			// Goes through the guarded property, so after Dispose this throws instead of returning
			// a handle.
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
		public System.Drawing.Icon Icon
		{
			get { return ConvertHelper.GetIcon( (byte[])dialogFrame.Icon ); }
			set { dialogFrame.Icon = ConvertHelper.GetIconBytes( value ); }
		}

		private ISystemDialogFrame ISystemDialogFrame
		{
			get
			{
				if ( dialogFrame == null )
					throw Error.ObjectDisposed( this );
				return dialogFrame;
			}
		}


		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Each field is set to null after release, so a second Dispose skips them and
				// later guarded calls throw ObjectDisposed.
				if ( cardHost != null ) { cardHost.Dispose(); cardHost = null; }
				if ( dialogFrame != null ) { Marshal.ReleaseComObject( dialogFrame ); dialogFrame = null; }
			}
			base.Dispose( disposing );
		}


		public void Close()
		{
			// Always closes with SD_CANCEL; no other result can be passed through this method.
			ISystemDialogFrame.Close( SystemDialogResult.SD_CANCEL );
		}
		public System.Drawing.Size GetWindowSize( out System.Drawing.Size minSize, out bool canResize )
		{
			// ref arguments must be definitely assigned before the call, so these start at zero
			// and false; the COM call overwrites them.
			int width = 0, height = 0, minWidth = 0, minHeight = 0;
			bool bCanResize = false;
			ISystemDialogFrame.GetWindowSize( ref width, ref height, ref minWidth, ref minHeight, ref bCanResize );
			canResize = bCanResize;
			minSize = new System.Drawing.Size( minWidth, minHeight );
			return new System.Drawing.Size( width, height );
		}
		public void SetWindowSize( System.Drawing.Size size, System.Drawing.Size minSize, bool canResize )
		{
			ISystemDialogFrame.SetWindowSize( size.Width, size.Height, minSize.Width, minSize.Height, canResize );
		}
		public void Commit( ActionFlags flags )
		{
			// The enum is passed to the COM interface as its underlying int value.
			ISystemDialogFrame.Commit( (int) flags );
		}
	}
}
