// The OLE in-place activation interfaces, structures and user32/gdi32 calls that ActiveXControl
// and NativeServiceProvider use, declared as the Windows SDK defines them (oleidl.h, ocidl.h,
// servprov.h, winuser.h). Interface members stay in the SDK's vtable order.
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using IAdviseSink = System.Runtime.InteropServices.ComTypes.IAdviseSink;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
using IEnumSTATDATA = System.Runtime.InteropServices.ComTypes.IEnumSTATDATA;
using IMoniker = System.Runtime.InteropServices.ComTypes.IMoniker;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// Window styles (winuser.h WS_*).
	/// </summary>
	[Flags]
	internal enum WS : uint
	{
		/// <summary>
		/// Values combine with |: CHILD | VISIBLE | CLIPCHILDREN gives 0x52000000, a visible child
		/// window that leaves its own child windows' areas out of its painting.
		/// </summary>
		CHILD = 0x40000000,
		VISIBLE = 0x10000000,
		CLIPCHILDREN = 0x02000000,
	}

	internal static partial class NativeMethods
	{
		/// <summary>
		/// HRESULT codes. S_FALSE is a success code that carries a negative answer, so checks go
		/// through SucceededHR rather than comparing with S_OK.
		/// </summary>
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		/// <summary>
		/// These hex values exceed int.MaxValue, so unchecked reinterprets their bits as the
		/// negative ints that failure HRESULTs are.
		/// </summary>
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		public const int E_FAIL = unchecked((int)0x80004005);
		public const int OLE_E_NOCONNECTION = unchecked((int)0x80040004);
		public const int DV_E_DVASPECT = unchecked((int)0x8004006B);

		/// <summary>
		/// Values for the dwDrawAspect, advf and dwFormOfType parameters of the IOleObject and
		/// IViewObject calls below.
		/// </summary>
		public const int DVASPECT_CONTENT = 1;
		public const int ADVF_PRIMEFIRST = 2;
		public const int ADVF_ONLYONCE = 4;
		public const int USERCLASSTYPE_FULL = 1;

		/// <summary>
		/// Standard verbs for IOleObject.DoVerb. The negative ones are system-defined, and 0 asks
		/// for the object's primary verb.
		/// </summary>
		public const int OLEIVERB_PRIMARY = 0;
		public const int OLEIVERB_SHOW = -1;
		public const int OLEIVERB_HIDE = -3;
		public const int OLEIVERB_UIACTIVATE = -4;
		public const int OLEIVERB_INPLACEACTIVATE = -5;

		/// <summary>
		/// dwSaveOption values for IOleObject.Close.
		/// </summary>
		public const int OLECLOSE_SAVEIFDIRTY = 0;
		public const int OLECLOSE_PROMPTSAVE = 2;

		public const int WM_SIZE = 0x0005;
		public const int WM_SHOWWINDOW = 0x0018;
		public const int WM_SETCURSOR = 0x0020;
		public const int WM_GETDLGCODE = 0x0087;
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_CHAR = 0x0102;
		public const int WM_DEADCHAR = 0x0103;
		public const int WM_SYSKEYDOWN = 0x0104;
		public const int WM_SYSCHAR = 0x0106;
		public const int WM_SYSDEADCHAR = 0x0107;

		/// <summary>
		/// Flags a control returns from WM_GETDLGCODE to keep arrow keys, Tab or every key for
		/// itself instead of leaving them to dialog navigation.
		/// </summary>
		public const int DLGC_WANTARROWS = 0x0001;
		public const int DLGC_WANTTAB = 0x0002;
		public const int DLGC_WANTALLKEYS = 0x0004;

		/// <summary>
		/// SetWindowPos flags. All three together (7) leave position, size and z-order unchanged,
		/// so the call applies only its other effects.
		/// </summary>
		public const int SWP_NOSIZE = 0x0001;
		public const int SWP_NOMOVE = 0x0002;
		public const int SWP_NOZORDER = 0x0004;

		/// <summary>
		/// Status codes that WM_SHOWWINDOW carries in lParam when the parent window is closing or
		/// opening.
		/// </summary>
		public const int SW_PARENTCLOSING = 1;
		public const int SW_PARENTOPENING = 3;

		/// <summary>
		/// A HandleRef to a zero handle, for native parameters that take no window.
		/// </summary>
		public static readonly HandleRef NullHandlerRef = new HandleRef(null, IntPtr.Zero);

		/// <summary>
		/// GetDeviceCaps indices. LOGPIXELSX and LOGPIXELSY give the device's pixels per logical
		/// inch, for example 96 at 100% scaling.
		/// </summary>
		public enum DeviceCap
		{
			LOGPIXELSX = 88,
			LOGPIXELSY = 90,
		}

		/// <summary>
		/// Any non-negative HRESULT is success: S_OK (0) and S_FALSE (1) pass, while E_FAIL
		/// (0x80004005, negative as an int) does not.
		/// </summary>
		public static bool SucceededHR(int hr)
		{
			return hr >= 0;
		}

		/// <summary>
		/// Keeps the low 16 bits and sign-extends them through short, since message lParams pack
		/// signed coordinates; 0x0032FFF6 gives -10.
		/// </summary>
		public static int GetSignedLOWORD(IntPtr value)
		{
			return (short)(unchecked((int)(long)value) & 0xFFFF);
		}

		/// <summary>
		/// Shifts the high 16 bits down and sign-extends them: 0x0032FFF6 gives 50 and 0xFFFF0000
		/// gives -1. The cast goes through long because a direct IntPtr-to-int cast throws on
		/// 64-bit values out of int range, while unchecked long-to-int truncation does not.
		/// </summary>
		public static int GetSignedHIWORD(IntPtr value)
		{
			return (short)((unchecked((int)(long)value) >> 16) & 0xFFFF);
		}

		/// <summary>
		/// CharSet.Auto binds to SendMessageW on Unicode Windows. HandleRef keeps the handle's
		/// owner reachable until the call returns.
		/// </summary>
		[DllImport(ExternDll.User32, CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error after a
		/// false return.
		/// </summary>
		[DllImport(ExternDll.User32, ExactSpelling = true, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetWindowPos(HandleRef hWnd, HandleRef hWndInsertAfter, int x, int y, int cx, int cy, int flags);

		/// <summary>
		/// Returns a device context for the whole window, including its nonclient area.
		/// </summary>
		[DllImport(ExternDll.User32, ExactSpelling = true)]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		/// <summary>
		/// index takes a DeviceCap value cast to int.
		/// </summary>
		[DllImport(ExternDll.Gdi32, ExactSpelling = true)]
		public static extern int GetDeviceCaps(IntPtr hDC, int index);

		/// <summary>
		/// A class rather than a struct, so it marshals as a pointer to left, top, right and bottom
		/// without ref. With [Out] the callee fills an instance that the caller allocated.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT()
			{
			}

			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}

		/// <summary>
		/// Two sequential ints in SIZEL layout; as a class, [In] and [Out] parameters pass it by
		/// pointer.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class SIZE
		{
			public int cx;
			public int cy;
		}

		/// <summary>
		/// lpszVerbName marshals as a UTF-16 string pointer. The int constructor sets only the verb
		/// id and leaves the name, flags and attributes at their defaults.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class OLEVERB
		{
			public int lVerb;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpszVerbName;
			public int fuFlags;
			public int grfAttribs;

			public OLEVERB()
			{
			}

			public OLEVERB(int verb)
			{
				this.lVerb = verb;
			}
		}

		/// <summary>
		/// cb starts at the marshaled size, which the callee reads before filling the rest.
		/// Sequential layout pads after cAccel so that dwFlags stays 4-byte aligned.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class CONTROLINFO
		{
			public int cb = Marshal.SizeOf(typeof(CONTROLINFO));
			public IntPtr hAccel;
			public short cAccel;
			public int dwFlags;
		}

		/// <summary>
		/// cb starts at the marshaled size, so the struct goes into GetWindowContext already sized
		/// and comes back with the remaining fields filled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public sealed class OLEINPLACEFRAMEINFO
		{
			public int cb = Marshal.SizeOf(typeof(OLEINPLACEFRAMEINFO));
			public int fMDIApp;
			public IntPtr hwndFrame;
			public IntPtr hAccel;
			public int cAccelEntries;
		}

		[StructLayout(LayoutKind.Sequential)]
		public sealed class LOGPALETTE
		{
			public short palVersion;
			public short palNumEntries;
		}

		[StructLayout(LayoutKind.Sequential)]
		public sealed class DVTARGETDEVICE
		{
			public int tdSize;
			public short tdDriverNameOffset;
			public short tdDeviceNameOffset;
			public short tdPortNameOffset;
			public short tdExtDevmodeOffset;
		}

		/// <summary>
		/// QueryService returns a raw interface pointer in ppvObject. Under COM rules it carries a
		/// reference that the receiver must release.
		/// </summary>
		[ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IServiceProvider
		{
			[PreserveSig]
			int QueryService([In] ref Guid guidService, [In] ref Guid riid, out IntPtr ppvObject);
		}

		/// <summary>
		/// PreserveSig, used throughout these interfaces, keeps each HRESULT as the int return
		/// instead of turning failures into exceptions, so callers test it with SucceededHR.
		/// </summary>
		[ComImport, Guid("00000118-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleClientSite
		{
			[PreserveSig]
			int SaveObject();

			[PreserveSig]
			int GetMoniker(int dwAssign, int dwWhichMoniker, out IMoniker moniker);

			[PreserveSig]
			int GetContainer(out object container);

			[PreserveSig]
			int ShowObject();

			[PreserveSig]
			int OnShowWindow(int fShow);

			[PreserveSig]
			int RequestNewObjectLayout();
		}

		[ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleWindow
		{
			[PreserveSig]
			int GetWindow(out IntPtr hWnd);

			[PreserveSig]
			int ContextSensitiveHelp(bool fEnterMode);
		}

		/// <summary>
		/// COM interop interfaces do not inherit vtable slots from C# base interfaces. The
		/// IOleWindow methods are therefore repeated first, here and in the interfaces below, to
		/// keep the native slot order.
		/// </summary>
		[ComImport, Guid("00000115-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceUIWindow
		{
			[PreserveSig]
			int GetWindow(out IntPtr hWnd);

			[PreserveSig]
			int ContextSensitiveHelp(bool fEnterMode);

			[PreserveSig]
			int GetBorder([Out] RECT lprectBorder);

			[PreserveSig]
			int RequestBorderSpace([In] RECT pborderwidths);

			[PreserveSig]
			int SetBorderSpace([In] RECT pborderwidths);

			[PreserveSig]
			int SetActiveObject(IOleInPlaceActiveObject pActiveObject, [MarshalAs(UnmanagedType.LPWStr)] string pszObjName);
		}

		[ComImport, Guid("00000116-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceFrame
		{
			[PreserveSig]
			int GetWindow(out IntPtr hWnd);

			[PreserveSig]
			int ContextSensitiveHelp(bool fEnterMode);

			[PreserveSig]
			int GetBorder([Out] RECT lprectBorder);

			[PreserveSig]
			int RequestBorderSpace([In] RECT pborderwidths);

			[PreserveSig]
			int SetBorderSpace([In] RECT pborderwidths);

			[PreserveSig]
			int SetActiveObject(IOleInPlaceActiveObject pActiveObject, [MarshalAs(UnmanagedType.LPWStr)] string pszObjName);

			[PreserveSig]
			int InsertMenus(IntPtr hmenuShared, IntPtr lpMenuWidths);

			[PreserveSig]
			int SetMenu(IntPtr hmenuShared, IntPtr holemenu, IntPtr hwndActiveObject);

			[PreserveSig]
			int RemoveMenus(IntPtr hmenuShared);

			[PreserveSig]
			int SetStatusText([MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);

			[PreserveSig]
			int EnableModeless(bool fEnable);

			/// <summary>
			/// MSG is the WPF interop message struct, passed by reference as a pointer.
			/// </summary>
			[PreserveSig]
			int TranslateAccelerator(ref MSG lpmsg, short wID);
		}

		[ComImport, Guid("00000119-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceSite
		{
			[PreserveSig]
			int GetWindow(out IntPtr hWnd);

			[PreserveSig]
			int ContextSensitiveHelp(bool fEnterMode);

			[PreserveSig]
			int CanInPlaceActivate();

			[PreserveSig]
			int OnInPlaceActivate();

			[PreserveSig]
			int OnUIActivate();

			/// <summary>
			/// The site writes the position and clip rectangles into RECT instances the caller
			/// supplies, and returns the frame and document windows as out interfaces. lpFrameInfo
			/// goes in with cb set and comes back filled.
			/// </summary>
			[PreserveSig]
			int GetWindowContext(out IOleInPlaceFrame ppFrame, out IOleInPlaceUIWindow ppDoc, [Out] RECT lprcPosRect, [Out] RECT lprcClipRect, [In, Out] OLEINPLACEFRAMEINFO lpFrameInfo);

			[PreserveSig]
			int Scroll(SIZE scrollExtant);

			[PreserveSig]
			int OnUIDeactivate(bool fUndoable);

			[PreserveSig]
			int OnInPlaceDeactivate();

			[PreserveSig]
			int DiscardUndoState();

			[PreserveSig]
			int DeactivateAndUndo();

			[PreserveSig]
			int OnPosRectChange([In] RECT lprcPosRect);
		}

		[ComImport, Guid("00000104-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IEnumOLEVERB
		{
			/// <summary>
			/// rgelt is a single OLEVERB, so each call can receive one verb. The fetched count
			/// comes back in pceltFetched[0], and S_FALSE means fewer than celt were returned.
			/// </summary>
			[PreserveSig]
			int Next(int celt, [Out] OLEVERB rgelt, [Out, MarshalAs(UnmanagedType.LPArray)] int[] pceltFetched);

			[PreserveSig]
			int Skip(int celt);

			[PreserveSig]
			int Reset();

			[PreserveSig]
			int Clone(out IEnumOLEVERB ppenum);
		}

		[ComImport, Guid("00000112-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleObject
		{
			[PreserveSig]
			int SetClientSite(IOleClientSite pClientSite);

			[PreserveSig]
			int GetClientSite(out IOleClientSite pClientSite);

			[PreserveSig]
			int SetHostNames([MarshalAs(UnmanagedType.LPWStr)] string szContainerApp, [MarshalAs(UnmanagedType.LPWStr)] string szContainerObj);

			[PreserveSig]
			int Close(int dwSaveOption);

			[PreserveSig]
			int SetMoniker(int dwWhichMoniker, IMoniker pmk);

			[PreserveSig]
			int GetMoniker(int dwAssign, int dwWhichMoniker, out IMoniker moniker);

			[PreserveSig]
			int InitFromData(IDataObject pDataObject, int fCreation, int dwReserved);

			[PreserveSig]
			int GetClipboardData(int dwReserved, out IDataObject data);

			/// <summary>
			/// The verb is one of the OLEIVERB constants. lprcPosRect gives the object's rectangle
			/// in hwndParent's client coordinates.
			/// </summary>
			[PreserveSig]
			int DoVerb(int iVerb, [In] ref MSG lpmsg, IOleClientSite pActiveSite, int lindex, IntPtr hwndParent, [In] RECT lprcPosRect);

			[PreserveSig]
			int EnumVerbs(out IEnumOLEVERB e);

			[PreserveSig]
			int OleUpdate();

			[PreserveSig]
			int IsUpToDate();

			[PreserveSig]
			int GetUserClassID([In, Out] ref Guid pClsid);

			[PreserveSig]
			int GetUserType(int dwFormOfType, [MarshalAs(UnmanagedType.LPWStr)] out string userType);

			/// <summary>
			/// OLE extents are in HIMETRIC units of 0.01 mm, so a pixel size is converted with
			/// LOGPIXELSX and LOGPIXELSY: 96 pixels at 96 DPI is one inch, which is 2540.
			/// </summary>
			[PreserveSig]
			int SetExtent(int dwDrawAspect, [In] SIZE pSizel);

			[PreserveSig]
			int GetExtent(int dwDrawAspect, [Out] SIZE pSizel);

			/// <summary>
			/// Unadvise later takes the cookie that Advise returns here.
			/// </summary>
			[PreserveSig]
			int Advise(IAdviseSink pAdvSink, out int cookie);

			[PreserveSig]
			int Unadvise(int dwConnection);

			[PreserveSig]
			int EnumAdvise(out IEnumSTATDATA e);

			[PreserveSig]
			int GetMiscStatus(int dwAspect, out int misc);

			[PreserveSig]
			int SetColorScheme([In] LOGPALETTE pLogpal);
		}

		[ComImport, Guid("B196B288-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleControl
		{
			[PreserveSig]
			int GetControlInfo([Out] CONTROLINFO pCI);

			[PreserveSig]
			int OnMnemonic([In] ref MSG pMsg);

			[PreserveSig]
			int OnAmbientPropertyChange(int dispID);

			[PreserveSig]
			int FreezeEvents(bool bFreeze);
		}

		[ComImport, Guid("00000113-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceObject
		{
			[PreserveSig]
			int GetWindow(out IntPtr hWnd);

			[PreserveSig]
			int ContextSensitiveHelp(bool fEnterMode);

			[PreserveSig]
			int InPlaceDeactivate();

			[PreserveSig]
			int UIDeactivate();

			/// <summary>
			/// The position rectangle is where the object draws, and the clip rectangle bounds the
			/// part that is visible; both are in the container window's client coordinates.
			/// </summary>
			[PreserveSig]
			int SetObjectRects([In] RECT lprcPosRect, [In] RECT lprcClipRect);

			[PreserveSig]
			int ReactivateAndUndo();
		}

		[ComImport, Guid("00000117-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleInPlaceActiveObject
		{
			[PreserveSig]
			int GetWindow(out IntPtr hWnd);

			[PreserveSig]
			int ContextSensitiveHelp(bool fEnterMode);

			[PreserveSig]
			int TranslateAccelerator([In] ref MSG lpmsg);

			[PreserveSig]
			int OnFrameWindowActivate(bool fActivate);

			[PreserveSig]
			int OnDocWindowActivate(int fActivate);

			[PreserveSig]
			int ResizeBorder([In] RECT prcBorder, [In] IOleInPlaceUIWindow pUIWindow, bool fFrameWindow);

			[PreserveSig]
			int EnableModeless(bool fEnable);
		}

		[ComImport, Guid("0000010D-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IViewObject
		{
			/// <summary>
			/// Draws the aspect into hdcDraw within lprcBounds. pfnContinue is a raw callback
			/// pointer, and IntPtr.Zero passes none.
			/// </summary>
			[PreserveSig]
			int Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, [In] DVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, [In] RECT lprcBounds, [In] RECT lprcWBounds, IntPtr pfnContinue, int dwContinue);

			[PreserveSig]
			int GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, [In] DVTARGETDEVICE ptd, IntPtr hicTargetDev, [Out] LOGPALETTE ppColorSet);

			[PreserveSig]
			int Freeze(int dwDrawAspect, int lindex, IntPtr pvAspect, out int pdwFreeze);

			[PreserveSig]
			int Unfreeze(int dwFreeze);

			/// <summary>
			/// Registers one sink for the given aspects; ADVF_ONLYONCE and ADVF_PRIMEFIRST in advf
			/// decide how often and when it is notified.
			/// </summary>
			[PreserveSig]
			int SetAdvise(int aspects, int advf, [In, MarshalAs(UnmanagedType.Interface)] IAdviseSink pAdvSink);

			[PreserveSig]
			int GetAdvise([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] paspects, [In, Out, MarshalAs(UnmanagedType.LPArray)] int[] advf, [In, Out, MarshalAs(UnmanagedType.LPArray)] IAdviseSink[] pAdvSink);
		}

		/// <summary>
		/// Repeats IViewObject's six methods in order before adding GetExtent, for the same vtable
		/// reason as the IOleWindow family.
		/// </summary>
		[ComImport, Guid("00000127-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IViewObject2
		{
			[PreserveSig]
			int Draw(int dwDrawAspect, int lindex, IntPtr pvAspect, [In] DVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, [In] RECT lprcBounds, [In] RECT lprcWBounds, IntPtr pfnContinue, int dwContinue);

			[PreserveSig]
			int GetColorSet(int dwDrawAspect, int lindex, IntPtr pvAspect, [In] DVTARGETDEVICE ptd, IntPtr hicTargetDev, [Out] LOGPALETTE ppColorSet);

			[PreserveSig]
			int Freeze(int dwDrawAspect, int lindex, IntPtr pvAspect, out int pdwFreeze);

			[PreserveSig]
			int Unfreeze(int dwFreeze);

			[PreserveSig]
			int SetAdvise(int aspects, int advf, [In, MarshalAs(UnmanagedType.Interface)] IAdviseSink pAdvSink);

			[PreserveSig]
			int GetAdvise([In, Out, MarshalAs(UnmanagedType.LPArray)] int[] paspects, [In, Out, MarshalAs(UnmanagedType.LPArray)] int[] advf, [In, Out, MarshalAs(UnmanagedType.LPArray)] IAdviseSink[] pAdvSink);

			/// <summary>
			/// Unlike IOleObject.GetExtent, this takes a target device and a lindex, so it reports
			/// the size of the view's drawing for that device.
			/// </summary>
			[PreserveSig]
			int GetExtent(int dwDrawAspect, int lindex, [In] DVTARGETDEVICE ptd, [Out] SIZE lpsizel);
		}
	}
}
