/*
 * Declares the Windows, OLE and comctl32 entry points, structures, constants and COM interfaces
 * that the assembly uses for property sheets, the access control editor, the directory object
 * picker and container browser, and icon resources. The structures match the native definitions
 * field for field. The classes among them set their size field from Marshal.SizeOf when
 * constructed, so a new instance already holds the size that native code checks. Selections come
 * back through data objects: the STGMEDIUM for a named clipboard format holds a global block that
 * is locked with GlobalLock, read, unlocked with GlobalUnlock and freed with ReleaseStgMedium.
 * Delegates passed as callbacks must stay reachable for as long as native code may call them.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// Windows declarations in the form the callers of this assembly use them.
	/// </summary>
	internal static partial class NativeMethods
	{
		#region Results, pointers and OLE

		/// <summary>
		/// S_FALSE and E_NOTIMPL are results that the PreserveSig methods below return as plain
		/// HRESULTs; without PreserveSig, the marshaler turns failing HRESULTs into exceptions and
		/// exceptions into HRESULTs.
		/// </summary>
		public const int S_OK = 0;
		public const int S_FALSE = 1;
		public const int E_NOTIMPL = unchecked((int)0x80004001);

		public const int IDOK = 1;

		/// <summary>
		/// These flags are OR-ed into CoCreateInstance's dwClsContext, so 0x1 | 0x2 = 0x3 allows
		/// either an in-process server or an in-process handler.
		/// </summary>
		public const int CLSCTX_INPROC_SERVER = 0x1;
		public const int CLSCTX_INPROC_HANDLER = 0x2;

		/// <summary>
		/// The size of a VARIANT: 16 bytes in a 32-bit process, 24 in a 64-bit one.
		/// </summary>
		public static readonly int VARIANT_SIZE = 8 + 2 * IntPtr.Size;

		/// <summary>
		/// IntPtr forms of 1 and -1 let pointer-sized results be compared with these values, such
		/// as the -1 that PropertySheet returns on failure.
		/// </summary>
		public static readonly IntPtr IntPtrOne = new IntPtr(1);
		public static readonly IntPtr IntPtrMinusOne = new IntPtr(-1);

		/// <summary>
		/// The sum is taken as a 64-bit integer so the same code works in 32-bit and 64-bit
		/// processes; in a 32-bit process the IntPtr(long) constructor throws OverflowException
		/// when the sum leaves the 32-bit range, for example 0x7FFFFFF0 plus 0x20.
		/// </summary>
		public static IntPtr IntPtrAdd(IntPtr ptr, int offset)
		{
			return new IntPtr(ptr.ToInt64() + offset);
		}

		/// <summary>
		/// pData stands for the pointer-sized union of the native medium, an HGLOBAL when tymed
		/// says so; ReleaseStgMedium frees it according to tymed and pUnkForRelease, so the same
		/// medium must not be released twice.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct STGMEDIUM
		{
			public int tymed;
			public IntPtr pData;
			public IntPtr pUnkForRelease;
		}

		[DllImport("ole32.dll")]
		public static extern int CoCreateInstance([In] ref Guid rclsid, IntPtr pUnkOuter, int dwClsContext, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);

		[DllImport("ole32.dll")]
		public static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

		/// <summary>
		/// Each GlobalLock must be balanced by a GlobalUnlock before the medium is released.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr GlobalLock(IntPtr hMem);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GlobalUnlock(IntPtr hMem);

		#endregion

		#region Windows and messages

		/// <summary>
		/// WM_NOTIFY's lParam points at the NMHDR that PSHNOTIFY extends; a WM_INITDIALOG sent to a
		/// property page carries a pointer to its PROPSHEETPAGE in lParam.
		/// </summary>
		public const int WM_NOTIFY = 0x004E;
		public const int WM_INITDIALOG = 0x0110;
		public const int WM_KEYDOWN = 0x0100;
		public const int EM_SETRECT = 0x00B3;
		public const int WS_CHILD = 0x40000000;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// The string overload marshals the text into a Unicode buffer that is valid only during
		/// the call, so a window that keeps the text must copy it.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, string lParam);

		/// <summary>
		/// The ref RECT overload passes the address of a copy that the window may read or write,
		/// and any change comes back into the caller's RECT; EM_SETRECT uses it for an edit
		/// control's formatting rectangle.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, ref RECT lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr GetParent(IntPtr hWnd);

		/// <summary>
		/// The result holds the horizontal base unit in its low word and the vertical one in its
		/// high word; dialog units become pixels as units times base divided by 4 across and by 8
		/// down, so with bases of 8 and 16, 100 units across are 200 pixels.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetDialogBaseUnits();

		#endregion

		#region Property sheets (comctl32)

		/// <summary>
		/// PSH_USECALLBACK must be set in PROPSHEETHEADER.dwFlags for the header's pfnCallback to
		/// be called.
		/// </summary>
		public const int PSH_PROPTITLE = 0x00000001;
		public const int PSH_USECALLBACK = 0x00000100;

		/// <summary>
		/// With PSP_DLGINDIRECT, a page's lpDialog is read as a pointer to an in-memory
		/// DLGTEMPLATE; PSP_USETITLE and PSP_USECALLBACK are needed for pszTitle and pfnCallback to
		/// be used.
		/// </summary>
		public const int PSP_DLGINDIRECT = 0x00000001;
		public const int PSP_USETITLE = 0x00000008;
		public const int PSP_USECALLBACK = 0x00000080;

		/// <summary>
		/// PropSheetProc receives PSCB_PRECREATE before the sheet window exists, with lParam
		/// pointing at its dialog template, and PSCB_INITIALIZED once the window has been created.
		/// </summary>
		public const int PSCB_INITIALIZED = 1;
		public const int PSCB_PRECREATE = 2;
		public const int PSCB_BUTTONPRESSED = 3;

		/// <summary>
		/// PropSheetPageProc receives PSPCB_CREATE before the page is created, where a zero return
		/// stops creation, and PSPCB_RELEASE when the page is destroyed.
		/// </summary>
		public const int PSPCB_RELEASE = 1;
		public const int PSPCB_CREATE = 2;

		/// <summary>
		/// Each PSM_ message is WM_USER (0x400) plus an offset, so PSM_CHANGED is 0x468; they are
		/// sent to the sheet window, which is the parent of each page.
		/// </summary>
		public const int PSM_SETCURSEL = 0x0400 + 101;
		public const int PSM_CHANGED = 0x0400 + 104;
		public const int PSM_CANCELTOCLOSE = 0x0400 + 107;
		public const int PSM_UNCHANGED = 0x0400 + 109;
		public const int PSM_SETTITLE = 0x0400 + 120;

		/// <summary>
		/// PSN_ codes are negative, counting down from -200, and arrive in PSHNOTIFY.nCode of a
		/// WM_NOTIFY sent to the page; for PSN_APPLY, lParam is nonzero when the sheet closes
		/// because OK was pressed.
		/// </summary>
		public const int PSN_SETACTIVE = -200;
		public const int PSN_KILLACTIVE = -201;
		public const int PSN_APPLY = -202;
		public const int PSN_HELP = -205;
		public const int PSN_QUERYCANCEL = -209;
		public const int PSN_TRANSLATEACCELERATOR = -212;

		public delegate int PropSheetProc(IntPtr hWnd, int uMsg, IntPtr lParam);

		public delegate int PropSheetPageProc(IntPtr hWnd, int uMsg, IntPtr ppsp);

		public delegate IntPtr DialogProc(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Because this is a class, the marshaler passes the header by reference; nStartPage and
		/// phPages are pointer-sized because they stand for native unions.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public sealed class PROPSHEETHEADER
		{
			/// <summary>
			/// Setting dwSize at construction means the size comctl32 reads always matches this
			/// layout.
			/// </summary>
			public int dwSize = Marshal.SizeOf(typeof(PROPSHEETHEADER));
			public int dwFlags;
			public IntPtr hwndOwner;
			public IntPtr hInstance;
			public IntPtr hIcon;
			public string pszTitle;
			public int nPages;
			public IntPtr nStartPage;
			public IntPtr phPages;
			public PropSheetProc pfnCallback;
			public IntPtr hbmWatermark;
			public IntPtr hplWatermark;
			public IntPtr hbmHeader;
		}

		/// <summary>
		/// lParam comes back to the page inside the PROPSHEETPAGE copy that WM_INITDIALOG points
		/// at.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public sealed class PROPSHEETPAGE
		{
			public int dwSize = Marshal.SizeOf(typeof(PROPSHEETPAGE));
			public int dwFlags;
			public IntPtr hInstance;
			public IntPtr lpDialog;
			public IntPtr hIcon;
			public string pszTitle;
			public DialogProc pfnDialogProc;
			public IntPtr lParam;
			public PropSheetPageProc pfnCallback;
			public IntPtr pcRefParent;
			public IntPtr pszHeaderTitle;
			public IntPtr pszHeaderSubTitle;
			public IntPtr hActCtx;
			public IntPtr hbmHeader;
		}

		/// <summary>
		/// A dialog template without controls, menu, class or title, so the three trailing words
		/// are zero.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public struct DLGTEMPLATE
		{
			/// <summary>
			/// Pack = 2 keeps the native 2-byte alignment: two ints and eight shorts give a Size of
			/// 24.
			/// </summary>
			public static readonly int Size = Marshal.SizeOf(typeof(DLGTEMPLATE));

			public int dwStyle;
			public int dwExtendedStyle;
			public short cdit;
			public short x;
			public short y;
			public short cx;
			public short cy;
			public short menu;
			public short windowClass;
			public short title;
		}

		/// <summary>
		/// NMHDR followed by the notification's lParam.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct PSHNOTIFY
		{
			/// <summary>
			/// Sequential layout adds 4 bytes of padding after nCode in a 64-bit process, so lParam
			/// sits at offset 24 there and at 12 in a 32-bit process, as in the native structure;
			/// idFrom is pointer-sized because it is a UINT_PTR.
			/// </summary>
			public IntPtr hwndFrom;
			public IntPtr idFrom;
			public int nCode;
			public IntPtr lParam;
		}

		[DllImport("comctl32.dll", EntryPoint = "PropertySheetW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr PropertySheet([In] PROPSHEETHEADER psh);

		/// <summary>
		/// The returned handle is zero on failure; a page handle that never reaches a sheet must be
		/// freed with DestroyPropertySheetPage, while a sheet destroys the pages it was given.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint = "CreatePropertySheetPageW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr CreatePropertySheetPage([In] PROPSHEETPAGE psp);

		[DllImport("comctl32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DestroyPropertySheetPage(IntPtr hPage);

		#endregion

		#region Access control editor (aclui, advapi32)

		/// <summary>
		/// These bits are OR-ed into the masks that GetSecurity and SetSecurity receive, so 0x4 |
		/// 0x8 = 0xC asks for both the DACL and the SACL.
		/// </summary>
		public const int DACL_SECURITY_INFORMATION = 0x00000004;
		public const int SACL_SECURITY_INFORMATION = 0x00000008;
		public const int ADS_RIGHT_SYNCHRONIZE = 0x00100000;

		/// <summary>
		/// GetFormat registers the named clipboard format on first use and returns the same id
		/// afterwards; ISecurityInformation2.LookupSids answers with a data object in this format.
		/// </summary>
		public static DataFormats.Format CFSTR_ACLUI_SID_INFO_LIST
		{
			get { return DataFormats.GetFormat("CFSTR_ACLUI_SID_INFO_LIST"); }
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public sealed class SI_OBJECT_INFO
		{
			public int dwFlags;
			public IntPtr hInstance;
			public string pszServerName;
			public string pszObjectName;
			public string pszPageTitle;
			public Guid guidObjectType;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SI_ACCESS
		{
			/// <summary>
			/// The GUID and name are raw pointers, so they must point at unmanaged memory that the
			/// code keeps alive itself; the marshaler neither allocates nor frees it.
			/// </summary>
			public IntPtr pGuid;
			public int dwMask;
			public IntPtr pszName;
			public int dwFlags;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SI_INHERIT_TYPE
		{
			public IntPtr pGuid;
			public int dwFlags;
			public IntPtr pszName;
		}

		/// <summary>
		/// OBJECT_TYPE_LIST: the level of an object type and its GUID.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SI_OBJECT_TYPE
		{
			/// <summary>
			/// Level 0 is the object itself, and deeper levels are its property sets and
			/// properties; Sbz must be zero.
			/// </summary>
			public short Level;
			public short Sbz;
			public IntPtr pGuid;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct INHERITED_FROM
		{
			/// <summary>
			/// GenerationGap 0 means the entry is set on the object itself, 1 on its parent, and so
			/// on; AncestorName names the object it came from.
			/// </summary>
			public int GenerationGap;
			public string AncestorName;
		}

		/// <summary>
		/// For an IUnknown-based interface, declaration order is vtable slot order, so methods must
		/// not be reordered or removed.
		/// </summary>
		[ComImport, Guid("965FC360-16FF-11D0-91CB-00AA00BBB723"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ISecurityInformation
		{
			void GetObjectInformation([In, Out] SI_OBJECT_INFO pObjectInfo);

			/// <summary>
			/// Returning the HRESULT unchanged lets an implementation answer S_FALSE or E_NOTIMPL
			/// without throwing an exception.
			/// </summary>
			[PreserveSig]
			int GetSecurity(int requestedInformation, out IntPtr ppSecurityDescriptor, [MarshalAs(UnmanagedType.Bool)] bool fDefault);

			[PreserveSig]
			int SetSecurity(int securityInformation, IntPtr pSecurityDescriptor);

			/// <summary>
			/// The answer is a pointer to an array of SI_ACCESS entries, the entry count and the
			/// index of the default entry; GetInheritTypes returns SI_INHERIT_TYPE entries in the
			/// same way.
			/// </summary>
			void GetAccessRights(IntPtr pguidObjectType, int dwFlags, out IntPtr ppAccess, out int pcAccesses, out int piDefaultAccess);

			void MapGeneric(IntPtr pguidObjectType, IntPtr pAceFlags, ref int pMask);

			void GetInheritTypes(out IntPtr ppInheritTypes, out int pcInheritTypes);

			[PreserveSig]
			int PropertySheetPageCallback(IntPtr hwnd, int uMsg, int uPage);
		}

		[ComImport, Guid("C3CCFDB4-6F88-11D2-A3CE-00C04FB1782A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ISecurityInformation2
		{
			[PreserveSig]
			[return: MarshalAs(UnmanagedType.Bool)]
			bool IsDaclCanonical(IntPtr pDacl);

			/// <summary>
			/// rgpSids holds cSids pointers to SIDs; the answer is a data object in the
			/// CFSTR_ACLUI_SID_INFO_LIST format.
			/// </summary>
			[PreserveSig]
			int LookupSids(int cSids, IntPtr rgpSids, out IDataObject ppdo);
		}

		[ComImport, Guid("E2CDC9CC-31BD-4F8F-8C8B-B641AF516A1A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ISecurityInformation3
		{
			void GetFullResourceName([MarshalAs(UnmanagedType.LPWStr)] out string ppszResourceName);

			void OpenElevatedEditor(IntPtr hWnd, int uPage);
		}

		[ComImport, Guid("FC3066EB-79EF-444B-9111-D18A75EBF2FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ISecurityObjectTypeInfo
		{
			/// <summary>
			/// The answer is an array of INHERITED_FROM, one entry for each ACE in the given ACL.
			/// </summary>
			void GetInheritSource(int si, IntPtr pACL, out IntPtr ppInheritArray);
		}

		/// <summary>
		/// On failure this returns false, and SetLastError keeps the reason for
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("aclui.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EditSecurity(IntPtr hwndOwner, [MarshalAs(UnmanagedType.Interface)] ISecurityInformation psi);

		[DllImport("aclui.dll")]
		public static extern int EditSecurityAdvanced(IntPtr hwndOwner, [MarshalAs(UnmanagedType.Interface)] ISecurityInformation psi, int uSIPage);

		/// <summary>
		/// The returned handle is a property sheet page that can go into a PROPSHEETHEADER's page
		/// array.
		/// </summary>
		[DllImport("aclui.dll", SetLastError = true)]
		public static extern IntPtr CreateSecurityPage([MarshalAs(UnmanagedType.Interface)] ISecurityInformation psi);

		/// <summary>
		/// GetSecurityDescriptorLength is meaningful only for a descriptor that this call accepts;
		/// the control word from GetSecurityDescriptorControl has SE_SELF_RELATIVE set when the
		/// descriptor is already one contiguous block.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsValidSecurityDescriptor(IntPtr pSecurityDescriptor);

		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetSecurityDescriptorControl(IntPtr pSecurityDescriptor, out int pControl, out int lpdwRevision);

		[DllImport("advapi32.dll")]
		public static extern int GetSecurityDescriptorLength(IntPtr pSecurityDescriptor);

		/// <summary>
		/// lpdwBufferLength carries the buffer size in; when the buffer is too small, the call
		/// fails and writes the needed size there, so a first call with a short buffer yields the
		/// length to allocate.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool MakeSelfRelativeSD(IntPtr pAbsoluteSecurityDescriptor, byte[] pSelfRelativeSecurityDescriptor, ref int lpdwBufferLength);

		#endregion

		#region Directory object picker and browsers (objsel, dsuiext)

		public static readonly Guid CLSID_DsObjectPicker = new Guid("17D6CCD8-3B7B-11D2-B9E0-00C04FD8DBF7");
		public static readonly Guid CLSID_DsDomainTreeBrowser = new Guid("1698790A-E2B4-11D0-B0B1-00C04FD8DCA6");

		/// <summary>
		/// The picker's data object offers its selection in this format; the global block of the
		/// medium holds two counts followed by an array of DS_SELECTION entries.
		/// </summary>
		public static DataFormats.Format CFSTR_DSOP_DS_SELECTION_LIST
		{
			get { return DataFormats.GetFormat("CFSTR_DSOP_DS_SELECTION_LIST"); }
		}

		public const int DSOP_FLAG_MULTISELECT = 0x00000001;

		/// <summary>
		/// Scope types are bits OR-ed into DSOP_SCOPE_INIT_INFO.flType, and one scope entry can
		/// cover several, for example 0x1 | 0x80 = 0x81 for the computer and its workgroup.
		/// </summary>
		public const int DSOP_SCOPE_TYPE_TARGET_COMPUTER = 0x00000001;
		public const int DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN = 0x00000002;
		public const int DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN = 0x00000004;
		public const int DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN = 0x00000008;
		public const int DSOP_SCOPE_TYPE_GLOBAL_CATALOG = 0x00000010;
		public const int DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN = 0x00000020;
		public const int DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN = 0x00000040;
		public const int DSOP_SCOPE_TYPE_WORKGROUP = 0x00000080;

		public const int DSOP_FILTER_USERS = 0x00000002;
		public const int DSOP_FILTER_BUILTIN_GROUPS = 0x00000004;
		public const int DSOP_FILTER_WELL_KNOWN_PRINCIPALS = 0x00000008;
		public const int DSOP_FILTER_UNIVERSAL_GROUPS_DL = 0x00000010;
		public const int DSOP_FILTER_UNIVERSAL_GROUPS_SE = 0x00000020;
		public const int DSOP_FILTER_GLOBAL_GROUPS_DL = 0x00000040;
		public const int DSOP_FILTER_GLOBAL_GROUPS_SE = 0x00000080;
		public const int DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL = 0x00000100;
		public const int DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE = 0x00000200;
		public const int DSOP_FILTER_CONTACTS = 0x00000400;
		public const int DSOP_FILTER_COMPUTERS = 0x00000800;

		/// <summary>
		/// Downlevel filters carry the high bit 0x80000000, which is above int.MaxValue, so they
		/// need unchecked casts and read as negative ints; OR-ing two of them in flDownlevel keeps
		/// the bit, as in 0x80000001 | 0x80000002 = 0x80000003.
		/// </summary>
		public const int DSOP_DOWNLEVEL_FILTER_USERS = unchecked((int)0x80000001);
		public const int DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS = unchecked((int)0x80000002);
		public const int DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS = unchecked((int)0x80000004);
		public const int DSOP_DOWNLEVEL_FILTER_COMPUTERS = unchecked((int)0x80000008);
		public const int DSOP_DOWNLEVEL_FILTER_EXCLUDE_BUILTIN_GROUPS = unchecked((int)0x80008000);
		public const int DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS = unchecked((int)0x80020000);

		/// <summary>
		/// With DSBI_RETURN_FORMAT in DSBROWSEINFO.dwFlags, the browser returns the path in the
		/// format set in dwReturnFormat, such as ADS_FORMAT_X500.
		/// </summary>
		public const int DSBI_ENTIREDIRECTORY = 0x00090000;
		public const int DSBI_RETURN_FORMAT = 0x00100000;
		public const int DSBI_IGNORETREATASLEAF = 0x00400000;

		/// <summary>
		/// The browse callback receives DSBM_QUERYINSERT with a DSBITEM; setting DSBF_STATE in
		/// dwMask and DSBS_HIDDEN in dwState and dwStateMask hides that item.
		/// </summary>
		public const int DSBS_HIDDEN = 0x00000002;
		public const int DSBS_ROOT = 0x00000004;
		public const int DSBF_STATE = 0x00000001;

		public const int DSBM_QUERYINSERT = 100;
		/// <summary>
		/// BFFM_SELCHANGED reaches the callback when the selection changes, and BFFM_ENABLEOK is
		/// sent back to the dialog to enable or disable its OK button.
		/// </summary>
		public const int BFFM_SELCHANGED = 2;
		public const int BFFM_ENABLEOK = 0x0400 + 101;

		public const int ADS_FORMAT_X500 = 5;

		public const int DBDTF_RETURNMIXEDDOMAINS = 0x00000002;
		public const int DBDTF_RETURNEXTERNAL = 0x00000004;
		public const int DBDTF_RETURNINOUTBOUND = 0x00000010;

		/// <summary>
		/// aDsScopeInfos points at cDsScopeInfos scope entries in unmanaged memory, each
		/// DSOP_SCOPE_INIT_INFO.Size bytes apart.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public sealed class DSOP_INIT_INFO
		{
			public int cbSize = Marshal.SizeOf(typeof(DSOP_INIT_INFO));
			public string pwzTargetComputer;
			public int cDsScopeInfos;
			public IntPtr aDsScopeInfos;
			public int flOptions;
			public int cAttributesToFetch;
			public IntPtr apwzAttributeNames;
		}

		/// <summary>
		/// A scope of the object picker with its filter flags laid out flat.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DSOP_SCOPE_INIT_INFO
		{
			public static readonly int Size = Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));

			public int cbSize;
			public int flType;
			public int flScope;
			public int flUplevelBothModes;
			public int flUplevelMixedModeOnly;
			public int flUplevelNativeModeOnly;
			public int flDownlevel;
			public IntPtr pwzDcName;
			public IntPtr pwzADsPath;
			public int hr;

			/// <summary>
			/// This constructor runs only for new DSOP_SCOPE_INIT_INFO(); default values and array
			/// elements keep cbSize at zero.
			/// </summary>
			public DSOP_SCOPE_INIT_INFO()
			{
				cbSize = Size;
				flType = flScope = flUplevelBothModes = flUplevelMixedModeOnly = flUplevelNativeModeOnly = flDownlevel = hr = 0;
				pwzDcName = pwzADsPath = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Marshal.PtrToStructure copies the string pointers into managed strings; flScopeType
		/// holds the DSOP_SCOPE_TYPE_ bit of the scope the item came from.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DS_SELECTION
		{
			public string pwzName;
			public string pwzADsPath;
			public string pwzClass;
			public string pwzUPN;
			public IntPtr pvarFetchedAttributes;
			public int flScopeType;
		}

		public delegate int DsBrowseCallback(IntPtr hWnd, int msg, IntPtr lParam, IntPtr lpData);

		/// <summary>
		/// pszPath points at a caller-allocated buffer of cchPath characters that the browser fills
		/// with the chosen path, and pszObjectClass with cchObjectClass works the same way.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public sealed class DSBROWSEINFO
		{
			public int cbStruct = Marshal.SizeOf(typeof(DSBROWSEINFO));
			public IntPtr hWndOwner;
			public string pszCaption;
			public string pszTitle;
			public IntPtr pszRoot;
			public IntPtr pszPath;
			public int cchPath;
			public int dwFlags;
			public DsBrowseCallback pfnCallback;
			public IntPtr lParam;
			public int dwReturnFormat;
			public IntPtr pUserName;
			public IntPtr pPassword;
			public IntPtr pszObjectClass;
			public int cchObjectClass;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct DSBITEM
		{
			public int cbStruct;
			public string pszADsPath;
			public string pszClass;
			public int dwMask;
			public int dwState;
			public int dwStateMask;
			/// <summary>
			/// ByValTStr stores the text inline: in Unicode, 64 characters take 128 bytes and 260
			/// take 520, and a longer string is cut to fit its terminator.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szIconLocation;
			public int iIconResID;
		}

		/// <summary>
		/// The result is IDOK when a container was chosen.
		/// </summary>
		[DllImport("dsuiext.dll", EntryPoint = "DsBrowseForContainerW", CharSet = CharSet.Unicode)]
		public static extern int DsBrowseForContainer([In, Out] DSBROWSEINFO pInfo);

		#endregion

		#region Icons (kernel32, shell32, shlwapi)

		public static readonly IntPtr RT_ICON = MakeIntResource(3);
		public static readonly IntPtr RT_GROUP_ICON = MakeIntResource(14);

		public static readonly Guid CLSID_QueryAssociations = new Guid("A07034FD-6CAA-4954-AC3F-97A27216F98A");

		public const int ASSOCSTR_DEFAULTICON = 15;

		/// <summary>
		/// Only the low 16 bits are kept, because an integer resource identifier is a pointer whose
		/// high bits are zero: 14 gives 0xE, and 0x1000E also gives 0xE.
		/// </summary>
		public static IntPtr MakeIntResource(int id)
		{
			return new IntPtr(id & 0xFFFF);
		}

		/// <summary>
		/// The same three shorts (Size 6) head both an .ico file and a group-icon resource.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public sealed class ICONDIR
		{
			public static readonly int Size = Marshal.SizeOf(typeof(ICONDIR));

			public short idReserved;
			public short idType;
			public short idCount;
		}

		/// <summary>
		/// An entry of an .ico file: the image's offset in the file.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public sealed class ICONDIRENTRY
		{
			/// <summary>
			/// Pack = 2 matches the file layout: four bytes, two shorts and two ints give a Size of
			/// 16.
			/// </summary>
			public static readonly int Size = Marshal.SizeOf(typeof(ICONDIRENTRY));

			public byte bWidth;
			public byte bHeight;
			public byte bColorCount;
			public byte bReserved;
			public short wPlanes;
			public short wBitCount;
			public int dwBytesInRes;
			public int dwImageOffset;
		}

		/// <summary>
		/// An entry of a group-icon resource: the image's resource identifier.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public sealed class GICONDIRENTRY
		{
			/// <summary>
			/// The group entry ends in a 2-byte nID instead of the 4-byte offset, and Pack = 2
			/// keeps its Size at 14 instead of padding it to 16; nID is the name of the RT_ICON
			/// resource that holds the image.
			/// </summary>
			public static readonly int Size = Marshal.SizeOf(typeof(GICONDIRENTRY));

			public byte bWidth;
			public byte bHeight;
			public byte bColorCount;
			public byte bReserved;
			public short wPlanes;
			public short wBitCount;
			public int dwBytesInRes;
			public short nID;
		}

		/// <summary>
		/// The callback returns true to continue and false to stop; lpszName is either an integer
		/// identifier with zero high bits or a pointer to a name string.
		/// </summary>
		public delegate bool EnumResNameProcedure(IntPtr hModule, IntPtr lpszType, IntPtr lpszName, IntPtr lParam);

		/// <summary>
		/// A module loaded here must be released with FreeLibrary, and a pointer from LockResource
		/// stays valid only while the module is loaded.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, int dwFlags);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FreeLibrary(IntPtr hModule);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr FindResource(IntPtr hModule, IntPtr lpName, IntPtr lpType);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr LoadResource(IntPtr hModule, IntPtr hResInfo);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern IntPtr LockResource(IntPtr hResData);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumResourceNames(IntPtr hModule, IntPtr lpszType, EnumResNameProcedure lpEnumFunc, IntPtr lParam);

		/// <summary>
		/// The path in pszIconPath and the index in piIconIndex are read and rewritten; cchIconPath
		/// must not exceed the StringBuilder's capacity, and a zero result means the dialog was
		/// cancelled.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		public static extern int PickIconDlg(IntPtr hwnd, StringBuilder pszIconPath, int cchIconPath, ref int piIconIndex);

		[DllImport("shlwapi.dll")]
		public static extern int AssocCreate(Guid clsid, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object ppv);

		/// <summary>
		/// Only the first two vtable slots are declared, so any member added later has to come
		/// after these two.
		/// </summary>
		[ComImport, Guid("C46CA590-3C3F-11D2-BEE6-0000F805CA57"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IQueryAssociations
		{
			void Init(int flags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssoc, IntPtr hkProgid, IntPtr hwnd);

			/// <summary>
			/// pcchOut carries the buffer size in characters in and the written length out; passing
			/// ASSOCSTR_DEFAULTICON as str asks for the default icon location.
			/// </summary>
			void GetString(int flags, int str, IntPtr pszExtra, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszOut, ref int pcchOut);
		}

		#endregion
	}
}
