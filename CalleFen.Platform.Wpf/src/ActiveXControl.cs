/*
 * Hosts WPF content as a control embedded in a native OLE container. ActiveXControl implements the
 * OLE control, window, in-place and view interfaces explicitly and forwards most calls to one
 * private ActiveXImpl. ActiveXImpl keeps the client site, the in-place frame objects, the advise
 * sinks and a bit set of activation flags. SetClientSite must come before any activation, because
 * the activation code uses the site stored there without checking it. Activation runs in stages:
 * InPlaceActivate creates an HwndSource child window with the control as its root, and UIActivate
 * makes the control the frame's active object; deactivation unwinds these stages in reverse.
 * Keyboard, cursor, show and size messages pass between the container and WPF through this window.
 */
namespace CalleFen.Platform.Wpf {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Collections.Specialized;
    using Microsoft.Win32;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Permissions;
    using System.Diagnostics.CodeAnalysis;
    using CalleFen.Platform.Interop;
    using IAdviseSink = System.Runtime.InteropServices.ComTypes.IAdviseSink;
    using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;
    using IEnumSTATDATA = System.Runtime.InteropServices.ComTypes.IEnumSTATDATA;
    using IMoniker = System.Runtime.InteropServices.ComTypes.IMoniker;

    /// <summary>
    /// Abstract base for WPF content that a native OLE container embeds as a control. Each explicit
    /// interface member does one of three things: it forwards to the shared ActiveXImpl, returns
    /// S_OK as a no-op, or returns E_NOTIMPL with any out parameter cleared first.
    /// </summary>
    public abstract class ActiveXControl :
        ContentControl,
        IWin32Window,
        NativeMethods.IOleObject,
        NativeMethods.IOleControl,
        NativeMethods.IOleWindow,
        NativeMethods.IOleInPlaceObject,
        NativeMethods.IOleInPlaceActiveObject,
        NativeMethods.IViewObject,
        NativeMethods.IViewObject2 {
        /// <summary>
        /// Holds all OLE state for this control. It is created once in the constructor and never
        /// replaced, so every interface sees the same client site, window and flags.
        /// </summary>
        private readonly ActiveXImpl impl;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveXControl"/> class.
        /// </summary>
        protected ActiveXControl() {
            impl = new ActiveXImpl(this);
        }

        /// <summary>
        /// Gets the number of twips per pixel along the horizontal axis.
        /// </summary>
        public double TwipsPerPixelX {
            get { return GetTwipsPerPixel(NativeMethods.DeviceCap.LOGPIXELSX); }
        }

        /// <summary>
        /// Gets the number of twips per pixel along the vertical axis.
        /// </summary>
        public double TwipsPerPixelY {
            get { return GetTwipsPerPixel(NativeMethods.DeviceCap.LOGPIXELSY); }
        }

        /// <summary>
        /// Retrieves the handle to the window that hosts the content.
        /// </summary>
        public IntPtr Handle {
            get {
                // Yields IntPtr.Zero until in-place activation creates the HwndSource, and again
                // after deactivation disposes it.
                HwndSource source = impl.Window;
                return source != null ? source.Handle : IntPtr.Zero;
            }
        }

        #region IOleObject Members

        /// <summary>
        /// The site passed here must also implement IOleInPlaceSite, because ActiveXImpl casts it
        /// to that interface for the later activation calls.
        /// </summary>
        int NativeMethods.IOleObject.SetClientSite(NativeMethods.IOleClientSite pClientSite) {
            return impl.SetClientSite(pClientSite);
        }

        int NativeMethods.IOleObject.GetClientSite(out NativeMethods.IOleClientSite pClientSite) {
            return impl.GetClientSite(out pClientSite);
        }

        int NativeMethods.IOleObject.GetUserClassID(ref Guid pClsid) {
            return impl.GetUserClassID(ref pClsid);
        }

        int NativeMethods.IOleObject.GetUserType(int dwFormOfType, out string pUserType) {
            return impl.GetUserType(dwFormOfType, out pUserType);
        }

        int NativeMethods.IOleObject.SetExtent(int dwDrawAspect, NativeMethods.SIZE pSizel) {
            return impl.SetExtent(dwDrawAspect, pSizel);
        }

        int NativeMethods.IOleObject.GetExtent(int dwDrawAspect, NativeMethods.SIZE pSizel) {
            return impl.GetExtent(dwDrawAspect, pSizel);
        }

        int NativeMethods.IOleObject.Advise(IAdviseSink pAdvSink, out int cookie) {
            return impl.Advise(pAdvSink, out cookie);
        }

        int NativeMethods.IOleObject.Unadvise(int cookie) {
            return impl.Unadvise(cookie);
        }

        int NativeMethods.IOleObject.EnumVerbs(out NativeMethods.IEnumOLEVERB e) {
            return impl.EnumVerbs(out e);
        }

        /// <summary>
        /// Verb numbers map onto activation stages in ActiveXImpl.DoVerb. hWndParent and
        /// lprcPosRect are not used there, because the parent window and position are read from the
        /// in-place site instead.
        /// </summary>
        int NativeMethods.IOleObject.DoVerb(int iVerb, ref MSG lpMsg, NativeMethods.IOleClientSite pActiveSite, int lIndex, IntPtr hWndParent, NativeMethods.RECT lprcPosRect) {
            return impl.DoVerb(iVerb, ref lpMsg, pActiveSite, lIndex, hWndParent, lprcPosRect);
        }

        int NativeMethods.IOleObject.Close(int dwSaveOption) {
            return impl.Close(dwSaveOption);
        }

        int NativeMethods.IOleObject.GetMiscStatus(int dwAspect, out int misc) {
            return impl.GetMiscStatus(dwAspect, out misc);
        }

        /// <summary>
        /// Update, host-name and color-scheme notifications are accepted but change no state.
        /// </summary>
        int NativeMethods.IOleObject.OleUpdate() {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleObject.IsUpToDate() {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleObject.SetColorScheme(NativeMethods.LOGPALETTE pLogpal) {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleObject.SetHostNames(string szContainerApp, string szContainerObj) {
            return NativeMethods.S_OK;
        }

        /// <summary>
        /// Monikers, data transfer and advise enumeration are reported as not implemented. Out
        /// parameters are set to null first, as C# requires.
        /// </summary>
        int NativeMethods.IOleObject.SetMoniker(int dwWhichMoniker, IMoniker pmk) {
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IOleObject.GetMoniker(int dwAssign, int dwWhichMoniker, out IMoniker moniker) {
            moniker = null;
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IOleObject.InitFromData(IDataObject pDataObject, int fCreation, int dwReserved) {
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IOleObject.GetClipboardData(int dwReserved, out IDataObject data) {
            data = null;
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IOleObject.EnumAdvise(out IEnumSTATDATA e) {
            e = null;
            return NativeMethods.E_NOTIMPL;
        }

        #endregion

        #region IOleControl Members

        int NativeMethods.IOleControl.GetControlInfo(NativeMethods.CONTROLINFO pCI) {
            return impl.GetControlInfo(pCI);
        }

        /// <summary>
        /// Ambient property changes are acknowledged and ignored.
        /// </summary>
        int NativeMethods.IOleControl.OnAmbientPropertyChange(int dispID) {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleControl.OnMnemonic(ref MSG lpMsg) {
            return impl.OnMnemonic(ref lpMsg);
        }

        int NativeMethods.IOleControl.FreezeEvents(bool bFreeze) {
            return impl.FreezeEvents(bFreeze);
        }

        #endregion

        #region IOleWindow Members

        /// <summary>
        /// Uses the same window lookup as the IOleInPlaceObject and IOleInPlaceActiveObject
        /// versions, so it returns E_FAIL until the HwndSource exists.
        /// </summary>
        int NativeMethods.IOleWindow.GetWindow(out IntPtr hWnd) {
            return impl.GetWindow(out hWnd);
        }

        int NativeMethods.IOleWindow.ContextSensitiveHelp(bool fEnterMode) {
            return NativeMethods.S_OK;
        }

        #endregion

        #region IOleInPlaceObject Members

        int NativeMethods.IOleInPlaceObject.GetWindow(out IntPtr hWnd) {
            return impl.GetWindow(out hWnd);
        }

        int NativeMethods.IOleInPlaceObject.ContextSensitiveHelp(bool fEnterMode) {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleInPlaceObject.SetObjectRects(NativeMethods.RECT lprcPosRect, NativeMethods.RECT lprcClipRect) {
            return impl.SetObjectRects(lprcPosRect, lprcClipRect);
        }

        /// <summary>
        /// Leaves UI activation first, then disposes the child window and releases the frame
        /// objects.
        /// </summary>
        int NativeMethods.IOleInPlaceObject.InPlaceDeactivate() {
            return impl.InPlaceDeactivate();
        }

        int NativeMethods.IOleInPlaceObject.UIDeactivate() {
            return impl.UIDeactivate();
        }

        int NativeMethods.IOleInPlaceObject.ReactivateAndUndo() {
            return NativeMethods.S_OK;
        }
        #endregion

        #region IOleInPlaceActiveObject Members

        int NativeMethods.IOleInPlaceActiveObject.GetWindow(out IntPtr hWnd) {
            return impl.GetWindow(out hWnd);
        }

        int NativeMethods.IOleInPlaceActiveObject.ContextSensitiveHelp(bool fEnterMode) {
            return NativeMethods.S_OK;
        }

        /// <summary>
        /// An S_FALSE result tells the container the message was not consumed, so it keeps
        /// processing it.
        /// </summary>
        int NativeMethods.IOleInPlaceActiveObject.TranslateAccelerator(ref MSG lpMsg) {
            return impl.TranslateAccelerator(ref lpMsg);
        }

        int NativeMethods.IOleInPlaceActiveObject.OnFrameWindowActivate(bool fActivate) {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleInPlaceActiveObject.OnDocWindowActivate(int fActivate) {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleInPlaceActiveObject.ResizeBorder(NativeMethods.RECT prcBorder, NativeMethods.IOleInPlaceUIWindow pUIWindow, bool fFrameWindow) {
            return NativeMethods.S_OK;
        }

        int NativeMethods.IOleInPlaceActiveObject.EnableModeless(bool fEnable) {
            return NativeMethods.S_OK;
        }
        #endregion

        #region IViewObject Members
        /// <summary>
        /// IViewObject and IViewObject2 share one view sink, so a SetAdvise through either
        /// interface replaces the sink that was set through the other.
        /// </summary>
        int NativeMethods.IViewObject.SetAdvise(int dwAspect, int advf, IAdviseSink pAdvSink) {
            return impl.SetAdvise(dwAspect, advf, pAdvSink);
        }

        int NativeMethods.IViewObject.GetAdvise(int[] pdwAspect, int[] padvf, IAdviseSink[] ppAdvSink) {
            return impl.GetAdvise(pdwAspect, padvf, ppAdvSink);
        }

        int NativeMethods.IViewObject.Draw(int dwDrawAspect, int lIndex, IntPtr pvAspect, NativeMethods.DVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.RECT lprcBounds, NativeMethods.RECT lprcWBounds, IntPtr pfnContinue, int dwContinue) {
            return impl.Draw(dwDrawAspect, lIndex, pvAspect, ptd, hdcTargetDev, hdcDraw, lprcBounds, lprcWBounds, pfnContinue, dwContinue);
        }

        /// <summary>
        /// Freezing the drawing is not supported. pdwFreeze is zeroed so the caller gets a defined
        /// value.
        /// </summary>
        int NativeMethods.IViewObject.Freeze(int dwDrawAspect, int lIndex, IntPtr pvAspect, out int pdwFreeze) {
            pdwFreeze = 0;
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IViewObject.Unfreeze(int dwFreeze) {
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IViewObject.GetColorSet(int dwDrawAspect, int lIndex, IntPtr pvAspect, NativeMethods.DVTARGETDEVICE ptd, IntPtr hicTargetDev, NativeMethods.LOGPALETTE ppColorSet) {
            return NativeMethods.E_NOTIMPL;
        }
        #endregion

        #region IViewObject2 Members

        int NativeMethods.IViewObject2.SetAdvise(int dwAspect, int advf, IAdviseSink pAdvSink) {
            return impl.SetAdvise(dwAspect, advf, pAdvSink);
        }

        int NativeMethods.IViewObject2.GetAdvise(int[] pdwAspect, int[] padvf, IAdviseSink[] ppAdvSink) {
            return impl.GetAdvise(pdwAspect, padvf, ppAdvSink);
        }

        int NativeMethods.IViewObject2.Draw(int dwDrawAspect, int lIndex, IntPtr pvAspect, NativeMethods.DVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.RECT lprcBounds, NativeMethods.RECT lprcWBounds, IntPtr pfnContinue, int dwContinue) {
            return impl.Draw(dwDrawAspect, lIndex, pvAspect, ptd, hdcDraw, hdcDraw, lprcBounds, lprcBounds, pfnContinue, dwContinue);
        }

        int NativeMethods.IViewObject2.Freeze(int dwDrawAspect, int lIndex, IntPtr pvAspect, out int pdwFreeze) {
            pdwFreeze = 0;
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IViewObject2.Unfreeze(int dwFreeze) {
            return NativeMethods.E_NOTIMPL;
        }

        int NativeMethods.IViewObject2.GetColorSet(int dwDrawAspect, int lIndex, IntPtr pvAspect, NativeMethods.DVTARGETDEVICE ptd, IntPtr hicTargetDev, NativeMethods.LOGPALETTE ppColorSet) {
            return NativeMethods.E_NOTIMPL;
        }

        /// <summary>
        /// Passes only the aspect and the size on, so the index and target device are ignored and
        /// the result is the same extent that IOleObject.GetExtent reports.
        /// </summary>
        int NativeMethods.IViewObject2.GetExtent(int dwDrawAspect, int lIndex, NativeMethods.DVTARGETDEVICE ptd, NativeMethods.SIZE lpsizel) {
            return impl.GetExtent(dwDrawAspect, lpsizel);
        }
        #endregion

        /// <summary>
        /// Reads the pixel density from the control's window DC, or from the screen DC when
        /// GetWindow yields IntPtr.Zero before activation. It converts that density to twips as
        /// 1440 twips per inch divided by logical pixels per inch. For example, 96 DPI gives 15 and
        /// 144 DPI gives 10.
        /// </summary>
        private double GetTwipsPerPixel(NativeMethods.DeviceCap deviceCap) {
            IntPtr hwnd;
            // The HRESULT is not checked; when no window exists, hwnd comes back as IntPtr.Zero.
            impl.GetWindow(out hwnd);
            IntPtr desktop = NativeMethods.GetWindowDC(hwnd);  
            double scaleX;
            try {
                scaleX = NativeMethods.GetDeviceCaps(desktop, (int)deviceCap);
            } finally {
                // The DC is released in finally, so it is handed back even if GetDeviceCaps
                // throws.
                ReleaseDC(hwnd, desktop);
            }
            return 1440 / scaleX;
        }

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Holds the OLE side of the control: the client and in-place site interfaces, the frame
        /// objects obtained on activation, the HwndSource that shows the WPF content, the advise
        /// sinks and a BitVector32 of flags. The activation flags change only through
        /// InPlaceActivate, UIActivate, UIDeactivate and InPlaceDeactivate.
        /// </summary>
        private sealed class ActiveXImpl {
            /// <summary>
            /// Each CreateMask call returns the next bit after its argument. The flags are
            /// therefore 1, 2, 4 and so on, up to 1024 for AdjustingRect, and their order of
            /// declaration fixes their bit positions in activeXState.
            /// </summary>
            private static readonly int ViewAdviseOnlyOnce = BitVector32.CreateMask();
            private static readonly int ViewAdvisePrimeFirst = BitVector32.CreateMask(ViewAdviseOnlyOnce);
            private static readonly int EventsFrozen = BitVector32.CreateMask(ViewAdvisePrimeFirst);
            private static readonly int ChangingExtents = BitVector32.CreateMask(EventsFrozen);
            private static readonly int Saving = BitVector32.CreateMask(ChangingExtents);
            private static readonly int IsDirty = BitVector32.CreateMask(Saving);
            private static readonly int InPlaceActive = BitVector32.CreateMask(IsDirty);
            private static readonly int InPlaceVisible = BitVector32.CreateMask(InPlaceActive);
            private static readonly int UIActive = BitVector32.CreateMask(InPlaceVisible);
            private static readonly int UIDead = BitVector32.CreateMask(UIActive);
            private static readonly int AdjustingRect = BitVector32.CreateMask(UIDead);

            private readonly ActiveXControl content;
            /// <summary>
            /// Created by InPlaceActivate and disposed by InPlaceDeactivate. Null means there is no
            /// native window, and most members check for that before using it.
            /// </summary>
            private HwndSource window;

            /// <summary>
            /// Last position and clip rectangles, set from GetWindowContext on activation or from
            /// SetObjectRects afterwards.
            /// </summary>
            private Rect windowRect;
            private Rect windowClipRect;
            /// <summary>
            /// Holds the extent given to SetExtent, or the window size once activation makes the
            /// window visible. GetExtent truncates it to integers.
            /// </summary>
            private Size windowExtent;

            /// <summary>
            /// Both site fields refer to the one object passed to SetClientSite, viewed through two
            /// interfaces.
            /// </summary>
            private NativeMethods.IOleClientSite oleClientSite;
            private NativeMethods.IOleInPlaceSite oleInPlaceSite;
            /// <summary>
            /// Obtained from the site during InPlaceActivate and released in InPlaceDeactivate. The
            /// UI window may be null, and UIActivate and UIDeactivate allow for that.
            /// </summary>
            private NativeMethods.IOleInPlaceFrame oleInPlaceFrame;
            private NativeMethods.IOleInPlaceUIWindow oleInPlaceUIWindow;

            private BitVector32 activeXState;
            /// <summary>
            /// Holds the last cookie handed out. It is pre-incremented, so the first Advise returns
            /// 1 and a cookie is not repeated within one instance.
            /// </summary>
            private int adviseCookie;
            private Dictionary<int, IAdviseSink> adviseSinks = new Dictionary<int, IAdviseSink>();

            /// <summary>
            /// The single view sink shared by IViewObject and IViewObject2.
            /// </summary>
            private IAdviseSink viewAdviseSink;
            
            public ActiveXImpl(ActiveXControl content) {
                this.content = content;
            }

            public HwndSource Window {
                get { return window; }
            }

            /// <summary>
            /// Fully releases any earlier site before storing the new one. A null site clears both
            /// fields. A site without IOleInPlaceSite makes the cast throw InvalidCastException,
            /// and by then the old references are already gone.
            /// </summary>
            public int SetClientSite(NativeMethods.IOleClientSite pClientSite) {
                if (oleClientSite != null) {
                    // FinalReleaseComObject drops every reference the runtime wrapper holds, not
                    // just one.
                    Marshal.FinalReleaseComObject(oleClientSite);
                    oleClientSite = null;
                }
                if (oleInPlaceSite != null) {
                    Marshal.FinalReleaseComObject(oleInPlaceSite);
                    oleInPlaceSite = null;
                }
                oleClientSite = pClientSite;
                oleInPlaceSite = (NativeMethods.IOleInPlaceSite)pClientSite;
                return NativeMethods.S_OK;
            }

            public int GetClientSite(out NativeMethods.IOleClientSite pClientSite) {
                pClientSite = oleClientSite;
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Uses Type.GUID of the runtime subclass, so each derived control reports its own
            /// class identifier.
            /// </summary>
            public int GetUserClassID(ref Guid pClsid) {
                pClsid = content.GetType().GUID;
                return NativeMethods.S_OK;
            }

            public int GetUserType(int dwFormOfType, out string pUserType) {
                // The full form gives the namespace-qualified type name; any other form value
                // gives the short type name.
                if (dwFormOfType == (int)NativeMethods.USERCLASSTYPE_FULL) {
                    pUserType = content.GetType().FullName;
                } else {
                    pUserType = content.GetType().Name;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Accepts only masks that include the content aspect; any other mask fails with
            /// DV_E_DVASPECT and leaves the extent unchanged. The size is stored as given, with no
            /// unit conversion.
            /// </summary>
            public int SetExtent(int dwDrawAspect, NativeMethods.SIZE pSizel) {
                if ((dwDrawAspect & NativeMethods.DVASPECT_CONTENT) == 0) {
                    return NativeMethods.DV_E_DVASPECT;
                }
                windowExtent = new Size(pSizel.cx, pSizel.cy);
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Fractional stored sizes are truncated by the int casts, so 100.7 becomes 100.
            /// </summary>
            public int GetExtent(int dwDrawAspect, NativeMethods.SIZE pSizel) {
                if ((dwDrawAspect & NativeMethods.DVASPECT_CONTENT) == 0) {
                    return NativeMethods.DV_E_DVASPECT;
                }
                pSizel.cx = (int)windowExtent.Width;
                pSizel.cy = (int)windowExtent.Height;
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Stores the sink under a fresh cookie. Registering the same sink twice yields two
            /// cookies and two entries.
            /// </summary>
            public int Advise(IAdviseSink pAdvSink, out int cookie) {
                cookie = ++adviseCookie;
                adviseSinks[cookie] = pAdvSink;
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// An unknown or already removed cookie returns OLE_E_NOCONNECTION. Otherwise the
            /// sink's runtime wrapper is released once and its entry is removed.
            /// </summary>
            public int Unadvise(int cookie) {
                IAdviseSink adviseSink;
                if (!adviseSinks.TryGetValue(cookie, out adviseSink)) {
                    return NativeMethods.OLE_E_NOCONNECTION;
                }

                Marshal.ReleaseComObject(adviseSink);
                adviseSinks.Remove(cookie);
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Lists the same five verbs that DoVerb handles. Each call returns a new enumerator
            /// positioned at the start.
            /// </summary>
            public int EnumVerbs(out NativeMethods.IEnumOLEVERB e) {
                NativeMethods.OLEVERB[] verbs = new NativeMethods.OLEVERB[] {
                        new NativeMethods.OLEVERB(NativeMethods.OLEIVERB_PRIMARY),
                        new NativeMethods.OLEVERB(NativeMethods.OLEIVERB_SHOW),
                        new NativeMethods.OLEVERB(NativeMethods.OLEIVERB_HIDE),
                        new NativeMethods.OLEVERB(NativeMethods.OLEIVERB_UIACTIVATE),
                        new NativeMethods.OLEVERB(NativeMethods.OLEIVERB_INPLACEACTIVATE)
                    };

                e = new EnumOLEVERB(verbs);
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Primary and UI-activate both lead to full UI activation, which in-place activates
            /// first. Show and in-place activate stop at the visible in-place stage. Hide
            /// deactivates completely, and any other verb number returns E_NOTIMPL.
            /// </summary>
            public int DoVerb(int iVerb, ref MSG lpMsg, NativeMethods.IOleClientSite pActiveSite, int lIndex, IntPtr hWndParent, NativeMethods.RECT lprcPosRect) {
                switch (iVerb) {
                    case NativeMethods.OLEIVERB_UIACTIVATE:
                    case NativeMethods.OLEIVERB_PRIMARY:
                        UIActivate();
                        return NativeMethods.S_OK;
                    case NativeMethods.OLEIVERB_INPLACEACTIVATE:
                    case NativeMethods.OLEIVERB_SHOW:
                        InPlaceActivate();
                        return NativeMethods.S_OK;
                    case NativeMethods.OLEIVERB_HIDE:
                        InPlaceDeactivate();
                        return NativeMethods.S_OK;
                    default:
                        return NativeMethods.E_NOTIMPL;
                }
            }

            /// <summary>
            /// Deactivates first, whatever the save option. Saving happens only when the IsDirty
            /// flag is set and the option is save-if-dirty or prompt-save. In that case the site is
            /// asked to save and each registered advise sink receives OnSave.
            /// </summary>
            public int Close(int dwSaveOption) {
                InPlaceDeactivate();
                if (activeXState[IsDirty]) {
                    if (dwSaveOption == NativeMethods.OLECLOSE_SAVEIFDIRTY || dwSaveOption == NativeMethods.OLECLOSE_PROMPTSAVE) {
                        oleClientSite.SaveObject();

                        foreach (var adviseSink in adviseSinks.Values) {
                            adviseSink.OnSave();
                        }
                    }
                }
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Status bits are reported only for the content aspect; other aspects yield zero and
            /// DV_E_DVASPECT.
            /// </summary>
            public int GetMiscStatus(int dwAspect, out int misc) {
                if ((dwAspect & NativeMethods.DVASPECT_CONTENT) == 0) {
                    misc = 0;
                    return NativeMethods.DV_E_DVASPECT;
                }

                // RECOMPOSEONRESIZE | INSIDEOUT | ACTIVATEWHENVISIBLE | ACTSLIKELABEL
                misc = 0x00002181;
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Offers no accelerator table. The Enter and Escape flags depend on how the hosted
            /// window answers WM_GETDLGCODE through IsInputKey, which returns false before
            /// activation.
            /// </summary>
            public int GetControlInfo(NativeMethods.CONTROLINFO pCI) {
                pCI.hAccel = IntPtr.Zero;
                pCI.cAccel = 0;
                pCI.dwFlags = 0;
                if (IsInputKey(Key.Return)) {
                    pCI.dwFlags |= 0x00000001;          // CTRLINFO_WANTSENTER
                }
                if (IsInputKey(Key.Escape)) {
                    pCI.dwFlags |= 0x00000002;          // CTRLINFO_WANTSESCAPE
                }
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Only character messages are offered to the HwndSource as mnemonics. Other messages,
            /// or the absence of a window, yield E_NOTIMPL.
            /// </summary>
            public int OnMnemonic(ref MSG lpMsg) {
                bool didLock = false;
                if (window != null) {
                    switch (lpMsg.message) {
                        case NativeMethods.WM_CHAR:
                        case NativeMethods.WM_DEADCHAR:
                        case NativeMethods.WM_SYSCHAR:
                        case NativeMethods.WM_SYSDEADCHAR:
                            didLock = ((IKeyboardInputSink)window).OnMnemonic(ref lpMsg, ModifierKeys.None);
                            break;
                    }
                }

                return didLock ? NativeMethods.S_OK : NativeMethods.E_NOTIMPL;
            }

            /// <summary>
            /// Records the flag in activeXState.
            /// </summary>
            public int FreezeEvents(bool bFreeze) {
                activeXState[EventsFrozen] = bFreeze;
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Returns E_FAIL with a zero handle until InPlaceActivate creates the window, and
            /// again once deactivation has disposed it.
            /// </summary>
            public int GetWindow(out IntPtr hWnd) {
                hWnd = window != null ? window.Handle : IntPtr.Zero;
                return hWnd != IntPtr.Zero ? NativeMethods.S_OK : NativeMethods.E_FAIL;
            }

            /// <summary>
            /// Converts the container's edge-based RECTs into position-and-size Rects; for example,
            /// left 10, top 20, right 110, bottom 70 gives Rect(10, 20, 100, 50). The window is
            /// moved or resized only if it exists. SWP_NOSIZE or SWP_NOMOVE is added when that part
            /// matches the previous windowRect, so unchanged parts are skipped. The new rectangles
            /// are stored even when there is no window.
            /// </summary>
            public int SetObjectRects(NativeMethods.RECT lprcPosRect, NativeMethods.RECT lprcClipRect) {
                var bounds = new Rect(lprcPosRect.left, lprcPosRect.top, lprcPosRect.right - lprcPosRect.left, lprcPosRect.bottom - lprcPosRect.top);
                var clip = new Rect(lprcClipRect.left, lprcClipRect.top, lprcClipRect.right - lprcClipRect.left, lprcClipRect.bottom - lprcClipRect.top);

                if (window != null) {
                    var flags = NativeMethods.SWP_NOZORDER;
                    if (windowRect.Size == bounds.Size) {
                        flags |= NativeMethods.SWP_NOSIZE;
                    }
                    if (windowRect.Location == bounds.Location) {
                        flags |= NativeMethods.SWP_NOMOVE;
                    }

                    // Coordinates are truncated to int. The insert-after handle is ignored because
                    // SWP_NOZORDER is set.
                    NativeMethods.SetWindowPos(window.CreateHandleRef(), NativeMethods.NullHandlerRef, (int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height, flags);
                }

                windowRect = bounds;
                windowClipRect = clip;

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Key-down messages go to the HwndSource's accelerator handling and character messages
            /// to its character handling. Any other message, or no window, returns S_FALSE so the
            /// container handles the message itself.
            /// </summary>
            public int TranslateAccelerator(ref MSG lpMsg) {
                bool didTranslate = false;
                if (window != null) {
                    switch (lpMsg.message) {
                        case NativeMethods.WM_KEYDOWN:
                        case NativeMethods.WM_SYSKEYDOWN:
                            didTranslate = ((IKeyboardInputSink)window).TranslateAccelerator(ref lpMsg, ModifierKeys.None);
                            break;
                        case NativeMethods.WM_CHAR:
                        case NativeMethods.WM_SYSCHAR:
                        case NativeMethods.WM_DEADCHAR:
                        case NativeMethods.WM_SYSDEADCHAR:
                            didTranslate = ((IKeyboardInputSink)window).TranslateChar(ref lpMsg, ModifierKeys.None);
                            break;
                    }
                }

                return didTranslate ? NativeMethods.S_OK : NativeMethods.S_FALSE;
            }

            /// <summary>
            /// Rejects non-content aspects before touching any state. It records the prime-first
            /// and only-once advise flags, then swaps the sink, releasing one reference on the
            /// previous sink; a null sink simply clears it.
            /// </summary>
            public int SetAdvise(int dwAspect, int advf, IAdviseSink pAdvSink) {
                if ((dwAspect & NativeMethods.DVASPECT_CONTENT) == 0) {
                    return NativeMethods.DV_E_DVASPECT;
                }

                activeXState[ViewAdvisePrimeFirst] = (advf & NativeMethods.ADVF_PRIMEFIRST) != 0;
                activeXState[ViewAdviseOnlyOnce] = (advf & NativeMethods.ADVF_ONLYONCE) != 0;

                if (viewAdviseSink != null) {
                    Marshal.ReleaseComObject(viewAdviseSink);
                    viewAdviseSink = null;
                }
                viewAdviseSink = pAdvSink;

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Fills only element 0 of each array the caller supplies and skips null arrays. The
            /// aspect is always reported as content, and the flags are rebuilt from the bits that
            /// SetAdvise stored.
            /// </summary>
            public int GetAdvise(int[] pdwAspect, int[] padvf, IAdviseSink[] ppAdvSink) {
                if (pdwAspect != null) {
                    pdwAspect[0] = NativeMethods.DVASPECT_CONTENT;
                }

                if (padvf != null) {
                    padvf[0] = 0;
                    if (activeXState[ViewAdvisePrimeFirst]) {
                        padvf[0] |= NativeMethods.ADVF_PRIMEFIRST;
                    }
                    if (activeXState[ViewAdviseOnlyOnce]) {
                        padvf[0] |= NativeMethods.ADVF_ONLYONCE;
                    }
                }

                if (ppAdvSink != null) {
                    ppAdvSink[0] = viewAdviseSink;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Accepts any aspect mask that contains content and returns S_OK; other masks get
            /// DV_E_DVASPECT.
            /// </summary>
            public int Draw(int dwDrawAspect, int lIndex, IntPtr pvAspect, NativeMethods.DVTARGETDEVICE ptd, IntPtr hdcTargetDev, IntPtr hdcDraw, NativeMethods.RECT lprcBounds, NativeMethods.RECT lprcWBounds, IntPtr pfnContinue, int dwContinue) {
                if ((dwDrawAspect & NativeMethods.DVASPECT_CONTENT) == 0) {
                    return NativeMethods.DV_E_DVASPECT;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Runs in two guarded stages, so a repeated call skips whatever is already done. The
            /// first stage asks the site for permission and notifies it; the second creates the
            /// child window. If the site refuses, nothing is created. oleInPlaceSite is used
            /// without a null check, so SetClientSite must have supplied a site.
            /// </summary>
            public int InPlaceActivate() {
                if (!activeXState[InPlaceActive]) {
                    int hr = oleInPlaceSite.CanInPlaceActivate();
                    // The site may refuse with a success code other than S_OK, such as S_FALSE.
                    // That code becomes E_FAIL so callers see a failure, while real failure codes
                    // pass through unchanged.
                    if (hr != NativeMethods.S_OK) {
                        if (NativeMethods.SucceededHR(hr)) {
                            hr = NativeMethods.E_FAIL;
                        }
                        return hr;
                    }
                
                    oleInPlaceSite.OnInPlaceActivate();
                    activeXState[InPlaceActive] = true;
                }

                if (!activeXState[InPlaceVisible]) {
                    IntPtr parentHwnd;
                    // The site's window becomes the parent of the HwndSource created below.
                    oleInPlaceSite.GetWindow(out parentHwnd);

                    var frameInfo = new NativeMethods.OLEINPLACEFRAMEINFO();
                    var posRect = new NativeMethods.RECT();
                    var clipRect = new NativeMethods.RECT();
                    // The frame and UI window obtained here are kept until InPlaceDeactivate
                    // releases them.
                    oleInPlaceSite.GetWindowContext(out oleInPlaceFrame, out oleInPlaceUIWindow, posRect, clipRect, frameInfo);
                    
                    windowRect = new Rect(posRect.left, posRect.top, posRect.right - posRect.left, posRect.bottom - posRect.top);
                    windowClipRect = new Rect(clipRect.left, clipRect.top, clipRect.right - clipRect.left, clipRect.bottom - clipRect.top);
                    // Resets the extent to the window size, replacing any value set earlier by
                    // SetExtent.
                    windowExtent = windowRect.Size;
                    
                    // Creates a visible child window inside the container's window that clips its
                    // own child windows.
                    var parameters = new HwndSourceParameters {
                        WindowStyle = (int)(WS.CHILD | WS.CLIPCHILDREN | WS.VISIBLE),
                        ParentWindow = parentHwnd,
                        AdjustSizingForNonClientArea = true,
                    };
                    
                    parameters.SetPosition((int)windowRect.Left, (int)windowRect.Top);
                    parameters.SetSize((int)windowRect.Width, (int)windowRect.Height);
                    // The hook lets OnWindowMessage see show, size and cursor messages before WPF
                    // processes them.
                    parameters.HwndSourceHook = OnWindowMessage;

                    window = new HwndSource(parameters);
                    // The control itself becomes the root of the new window's visual tree.
                    window.RootVisual = content;

                    content.Width = parameters.Width;
                    content.Height = parameters.Height;

                    // The site is told to show the object only after the window exists. The flag
                    // is set last, so an exception earlier in this stage leaves the stage to be
                    // tried again.
                    oleClientSite.ShowObject();
                    activeXState[InPlaceVisible] = true;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Reverses InPlaceActivate: it leaves UI activation first, then disposes the window
            /// and releases the frame objects before telling the site. When the control is not
            /// in-place active it does nothing more, so a repeated call, or Close after a hide, has
            /// no further effect.
            /// </summary>
            public int InPlaceDeactivate() {
                UIDeactivate();
                if (activeXState[InPlaceActive]) {
                    if (window != null) {
                        window.Dispose();
                        window = null;
                    }
                    if (oleInPlaceFrame != null) {
                        Marshal.FinalReleaseComObject(oleInPlaceFrame);
                        oleInPlaceFrame = null;
                    }
                    if (oleInPlaceUIWindow != null) {
                        Marshal.FinalReleaseComObject(oleInPlaceUIWindow);
                        oleInPlaceUIWindow = null;
                    }
                    oleInPlaceSite.OnInPlaceDeactivate();
                    activeXState[InPlaceActive] = false;
                    // Both stages are cleared together, because the window that made the control
                    // visible has been disposed.
                    activeXState[InPlaceVisible] = false;                    
                }
                
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Builds on InPlaceActivate and returns its failure unchanged, leaving the UI state
            /// untouched. The frame, and the UI window when present, are given this control as
            /// their active object. A null border space tells them no toolbar space is needed.
            /// </summary>
            public int UIActivate() {
                int hr = InPlaceActivate();
                if (hr != NativeMethods.S_OK) {
                    return hr;
                }

                if (!activeXState[UIActive]) {
                    oleInPlaceFrame.SetActiveObject(content, null);
                    if (oleInPlaceUIWindow != null) {
                        oleInPlaceUIWindow.SetActiveObject(content, null);
                    }

                    oleInPlaceFrame.SetBorderSpace(null);
                    if (oleInPlaceUIWindow != null) {
                        oleInPlaceUIWindow.SetBorderSpace(null);
                    }

                    oleInPlaceSite.OnUIActivate();
                    activeXState[UIActive] = true;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Undoes UIActivate by clearing the active object on the frame and UI window and then
            /// informing the site. The false argument tells the site there is no undo state.
            /// </summary>
            public int UIDeactivate() {
                if (activeXState[UIActive]) {
                    oleInPlaceFrame.SetActiveObject(null, null);
                    if (oleInPlaceUIWindow != null) {
                        oleInPlaceUIWindow.SetActiveObject(null, null);
                    }

                    oleInPlaceSite.OnUIDeactivate(false);
                    activeXState[UIActive] = false;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Rejects first any key value whose bits include all of LeftAlt's or RightAlt's. It
            /// then asks the hosted window which keys it wants through WM_GETDLGCODE and tests the
            /// reply against a mask that always includes DLGC_WANTALLKEYS, plus the tab or arrow
            /// bit for those keys. Without a window the answer is false.
            /// </summary>
            private bool IsInputKey(Key key) {
                if ((key & Key.LeftAlt) == Key.LeftAlt ||
                    (key & Key.RightAlt) == Key.RightAlt) {
                    return false;
                }

                if (window != null) {
                    int dlgCode = NativeMethods.DLGC_WANTALLKEYS;

                    switch (key) {
                        case Key.Tab:
                            dlgCode |= NativeMethods.DLGC_WANTTAB;
                            break;
                        case Key.Left:
                        case Key.Right:
                        case Key.Up:
                        case Key.Down:
                            dlgCode |= NativeMethods.DLGC_WANTARROWS;
                            break;
                    }

                    // Any overlapping bit is enough; for Tab, a reply with only DLGC_WANTTAB set
                    // returns true.
                    return ((int)(IntPtr)NativeMethods.SendMessage(window.CreateHandleRef(), NativeMethods.WM_GETDLGCODE, IntPtr.Zero, IntPtr.Zero) & dlgCode) != 0;
                }

                return false;
            }


            /// <summary>
            /// Runs for each message of the HwndSource before WPF processes it; setting handled
            /// stops WPF from handling that message. The hook always returns IntPtr.Zero, including
            /// for a handled cursor message.
            /// </summary>
            private IntPtr OnWindowMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
                if (window != null) {
                    switch (msg) {
                        case NativeMethods.WM_SHOWWINDOW:
                            handled = OnWmShowWindow(wParam, lParam);
                            break;
                        case NativeMethods.WM_SIZE:
                            handled = OnWmSize(wParam, lParam);
                            break;
                        case NativeMethods.WM_SETCURSOR:
                        {
                            // Cursor requests are forwarded to the container's window so the
                            // container decides the cursor. A nonzero reply means it set one, and
                            // WPF then skips its own handling.
                            oleInPlaceSite.GetWindow(out IntPtr parentHWND);
                            IntPtr result = NativeMethods.SendMessage(new HandleRef(oleInPlaceSite, parentHWND), msg, wParam, lParam);
                            handled = result != IntPtr.Zero;
                            break;
                        }
                    }
                }
                return IntPtr.Zero;
            }

            /// <summary>
            /// lParam holds the reason for the show message. The content is hidden while its parent
            /// window closes and shown again when the parent reopens. Returning false lets WPF
            /// process the message as well.
            /// </summary>
            private bool OnWmShowWindow(IntPtr wParam, IntPtr lParam) {
                switch ((int)lParam) {
                    case NativeMethods.SW_PARENTCLOSING:
                        content.Visibility = Visibility.Hidden;
                        break;
                    case NativeMethods.SW_PARENTOPENING:
                        content.Visibility = Visibility.Visible;
                        break;
                }

                return false;
            }

            /// <summary>
            /// The size message carries the client width in the low word and the height in the high
            /// word, in device pixels. TransformFromDevice turns these into device-independent
            /// units, so at 144 DPI a 300 by 150 pixel window gives content of 200 by 100.
            /// Returning false lets WPF still see the resize.
            /// </summary>
            private bool OnWmSize(IntPtr wParam, IntPtr lParam) {
                var width = NativeMethods.GetSignedLOWORD(lParam);
                var height = NativeMethods.GetSignedHIWORD(lParam);
                var rect = new NativeMethods.RECT(0, 0, width, height);

                var transform = window.CompositionTarget.TransformFromDevice;
                var size = transform.Transform(new Point(rect.right - rect.left, rect.bottom - rect.top));
                content.Width = size.X;
                content.Height = size.Y;

                return false;
            }
        }

        /// <summary>
        /// Hands out a fixed verb array one entry per Next call, tracking its position in current.
        /// </summary>
        private sealed class EnumOLEVERB : NativeMethods.IEnumOLEVERB {
            private NativeMethods.OLEVERB[] verbs;
            private int current;

            public EnumOLEVERB(NativeMethods.OLEVERB[] verbs) {
                this.verbs = verbs;
            }

            /// <summary>
            /// Copies at most one verb into the caller's OLEVERB, whatever celt asks for, and
            /// reports the count through element 0 of pceltFetched when that array is given. At the
            /// end of the array it reports 0 and returns S_FALSE.
            /// </summary>
            public int Next(int celt, NativeMethods.OLEVERB rgelt, int[] pceltFetched) {
                if (rgelt == null) {
                    return unchecked((int)0x80004003); // E_POINTER
                }

                if (current == verbs.Length) {
                    if (pceltFetched != null) {
                        pceltFetched[0] = 0;
                    }
                    return NativeMethods.S_FALSE;
                }

                rgelt.lVerb      = verbs[current].lVerb;
                rgelt.lpszVerbName = verbs[current].lpszVerbName;
                rgelt.fuFlags    = verbs[current].fuFlags;
                rgelt.grfAttribs = verbs[current].grfAttribs;
                current++;
                if (pceltFetched != null) {
                    pceltFetched[0] = 1;
                }

                return NativeMethods.S_OK;
            }

            /// <summary>
            /// Reaching or passing the end parks the position at the end and returns S_FALSE. For
            /// example, with five verbs at position 3, Skip(2) ends at 5 with S_FALSE, while
            /// Skip(1) reaches 4 with S_OK.
            /// </summary>
            public int Skip(int celt) {
                if (current + celt >= verbs.Length) {
                    current = verbs.Length;
                    return NativeMethods.S_FALSE;
                }
                current += celt;
                return NativeMethods.S_OK;
            }

            public int Reset() {
                current = 0;
                return NativeMethods.S_OK;
            }

            /// <summary>
            /// The clone shares the same verb array but starts at position zero, not at this
            /// enumerator's position.
            /// </summary>
            public int Clone(out NativeMethods.IEnumOLEVERB ppenum) {
                ppenum = new EnumOLEVERB(verbs);
                return NativeMethods.S_OK;
            }
        }
    }
}
