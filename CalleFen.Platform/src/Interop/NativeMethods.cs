/*
 * Declares the Windows entry points, structures and callback signatures the assembly calls: FDI
 * cabinet extraction, DOS date conversion, in-memory OLE streams, privilege and private security
 * descriptor calls, and Authz access checks. Authz contexts and resource managers come back as
 * SafeHandle wrappers, so their ReleaseHandle overrides free them. Extraction runs FDICreate, then
 * FDICopy, then FDIDestroy, and native code keeps the callback function pointers the whole time.
 */
using System;
using System.Runtime.InteropServices;

using CalleFen.Platform.IO.StructuredStorage;
using CalleFen.Platform.Security.AccessControl;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// Windows declarations in the form the callers of this assembly use them.
	/// </summary>
	internal static partial class NativeMethods
	{
		public static readonly IntPtr IntPtrMinusOne = new IntPtr(-1);

		/// <summary>
		/// Adds in 64-bit arithmetic, so the sum cannot wrap before it is checked; 0x1000 plus 16
		/// gives 0x1010, and a negative offset moves back. In a 32-bit process the IntPtr
		/// constructor throws OverflowException if the sum leaves the 32-bit range.
		/// </summary>
		public static IntPtr IntPtrAdd(IntPtr ptr, int offset)
		{
			return new IntPtr(ptr.ToInt64() + offset);
		}

		#region Constants

		public const int ERROR_INSUFFICIENT_BUFFER = 122;

		public const int STGC_DEFAULT = 0;
		public const int STATFLAG_NONAME = 1;

		public const int SE_PRIVILEGE_ENABLED = 0x00000002;
		public const string SE_SECURITY_NAME = "SeSecurityPrivilege";

		public const int TOKEN_GROUP_ENABLED = 0x00000004;
		public const int TOKEN_GROUP_DENY_ONLY = 0x00000010;

		/// <summary>
		/// AUTHZ_SKIP_TOKEN_GROUPS makes AuthzInitializeContextFromSid build a context holding only
		/// the given SID, with no group lookup.
		/// </summary>
		public const int AUTHZ_RM_FLAG_NO_AUDIT = 0x1;
		public const int AUTHZ_SKIP_TOKEN_GROUPS = 0x2;

		public static class AuthzContextInfoClass
		{
			public const int Groups = 2;
		}

		[Flags]
		public enum SECURITY_DESCRIPTOR_CONTROL
		{
			/// <summary>
			/// Set by GetSecurityDescriptorControl when a descriptor is already self-relative, so
			/// it can be copied as its GetSecurityDescriptorLength bytes instead of going through
			/// MakeSelfRelativeSD.
			/// </summary>
			SE_SELF_RELATIVE = 0x8000
		}

		[Flags]
		public enum FileOpenFlags
		{
			/// <summary>
			/// C runtime open flags that FDI passes to the open callback as oflag. Read-only is
			/// zero, so the access mode is oflag &amp; 3; 0x0302 means read-write, create and
			/// truncate.
			/// </summary>
			_O_WRONLY = 0x0001,
			_O_RDWR = 0x0002,
			_O_CREAT = 0x0100,
			_O_TRUNC = 0x0200,
			_O_EXCL = 0x0400
		}

		[Flags]
		public enum FileOpenMode
		{
			_S_IWRITE = 0x0080,
			_S_IREAD = 0x0100
		}

		#endregion

		#region Structures and callbacks

		/// <summary>
		/// Pack = 4 puts Luid at offset 4 and makes the struct 16 bytes, matching the native layout
		/// for one privilege. Default packing would move the long to offset 8 and make it 24 bytes.
		/// Only one privilege fits, so PrivilegeCount must be 1.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		public struct TOKEN_PRIVILEGES
		{
			public int PrivilegeCount;
			public long Luid;
			public int Attributes;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct AUTHZ_ACCESS_REQUEST
		{
			public int DesiredAccess;
			public IntPtr PrincipalSelfSid;
			public IntPtr pObjectTypeList;
			public int ObjectTypeListLength;
			public IntPtr pOptionalArguments;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct AUTHZ_ACCESS_REPLY
		{
			public int ResultListLength;
			public IntPtr pGrantedAccessMasks;
			public IntPtr pSaclEvaluationResults;
			public IntPtr pErrors;
		}

		/// <summary>
		/// Called for callback ACEs during an access check. The delegate must stay referenced for
		/// as long as the resource manager it was given to.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Winapi)]
		public delegate bool AuthzAccessCheckCallback(IntPtr hAuthzClientContext, IntPtr pAce, IntPtr pArgs, ref bool aceApplicable);

		/// <summary>
		/// The methods keep the native vtable order.
		/// </summary>
		[ComImport, Guid("0000000c-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IStream
		{
			/// <summary>
			/// Each method returns void, so a failing HRESULT comes back as an exception rather
			/// than a result.
			/// </summary>
			void Read(IntPtr pv, int cb, out int pcbRead);
			void Write(IntPtr pv, int cb, out int pcbWritten);
			void Seek(long dlibMove, int dwOrigin, out long plibNewPosition);
			void SetSize(long libNewSize);
			void CopyTo(IStream pstm, long cb, out long pcbRead, out long pcbWritten);
			void Commit(int grfCommitFlags);
			void Revert();
			void LockRegion(long libOffset, long cb, int dwLockType);
			void UnlockRegion(long libOffset, long cb, int dwLockType);
			void Stat([Out] OleStorageElementInfo pstatstg, int grfStatFlag);
			void Clone(out IStream ppstm);
		}

		#endregion

		#region cabinet (FDI)

		public const int FDI_CPU_UNKNOWN = -1;

		/// <summary>
		/// Codes passed to the notify callback. On fdintCOPY_FILE the callback returns an open
		/// handle to extract the file, zero to skip it, or -1 to abort. On fdintCLOSE_FILE_INFO it
		/// closes hf and returns TRUE.
		/// </summary>
		public const int fdintCOPY_FILE = 2;
		public const int fdintCLOSE_FILE_INFO = 3;

		/// <summary>
		/// Set in the attributes of a file whose name in the cabinet is UTF-8.
		/// </summary>
		public const int _A_NAME_IS_UTF = 0x80;

		[StructLayout(LayoutKind.Sequential)]
		public struct FDINOTIFICATION
		{
			public int cb;
			public IntPtr psz1;
			public IntPtr psz2;
			public IntPtr psz3;
			public IntPtr pv;
			public IntPtr hf;
			public short date;
			public short time;
			public short attribs;
			public short setID;
			public short iCabinet;
			public short iFolder;
			public int fdie;
		}

		/// <summary>
		/// The delegates given to FDICreate must stay referenced until FDIDestroy returns;
		/// otherwise a collected delegate leaves FDI calling a dead pointer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr FdiAllocCallback(int cb);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void FdiFreeCallback(IntPtr pv);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr FdiOpenCallback([MarshalAs(UnmanagedType.LPStr)] string pszFile, int oflag, int pmode);
		/// <summary>
		/// SizeParamIndex = 2 sizes the marshaled array from cb. The read array is copied out to
		/// native memory after the call, and the write array is copied in before it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int FdiReadCallback(IntPtr hf, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int FdiWriteCallback(IntPtr hf, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int FdiCloseCallback(IntPtr hf);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int FdiSeekCallback(IntPtr hf, int dist, int seektype);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate IntPtr FdiNotifyCallback(int fdint, ref FDINOTIFICATION pfdin);

		/// <summary>
		/// perf points to an ERF (three ints) that must stay in place until FDIDestroy.
		/// </summary>
		[DllImport(ExternDll.Cabinet, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr FDICreate(FdiAllocCallback pfnalloc, FdiFreeCallback pfnfree, FdiOpenCallback pfnopen, FdiReadCallback pfnread,
			FdiWriteCallback pfnwrite, FdiCloseCallback pfnclose, FdiSeekCallback pfnseek, int cpuType, IntPtr perf);

		/// <summary>
		/// FDI joins pszCabPath and pszCabinet into one path, so the path must end with a
		/// separator. pvUser comes back as pv in each notification.
		/// </summary>
		[DllImport(ExternDll.Cabinet, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FDICopy(IntPtr hfdi, string pszCabinet, string pszCabPath, int flags, FdiNotifyCallback pfnfdin, IntPtr pfnfdid, IntPtr pvUser);

		[DllImport(ExternDll.Cabinet, CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FDIDestroy(IntPtr hfdi);

		#endregion

		#region kernel32

		/// <summary>
		/// FILETIME passes as one long, its low half first on little-endian Windows. DOS time
		/// counts in two-second steps, so odd seconds are lost, and times outside the DOS year
		/// range return false.
		/// </summary>
		[DllImport(ExternDll.Kernel32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FileTimeToDosDateTime(ref long lpFileTime, out short lpFatDate, out short lpFatTime);

		[DllImport(ExternDll.Kernel32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DosDateTimeToFileTime(short wFatDate, short wFatTime, out long lpFileTime);

		#endregion

		#region ole32

		[DllImport(ExternDll.Ole32)]
		public static extern int CreateStreamOnHGlobal(IntPtr hGlobal, [MarshalAs(UnmanagedType.Bool)] bool fDeleteOnRelease, [MarshalAs(UnmanagedType.IUnknown)] out object ppstm);

		#endregion

		#region advapi32

		[DllImport(ExternDll.Advapi32)]
		public static extern int LsaClose(IntPtr policyHandle);

		[DllImport(ExternDll.Advapi32, CharSet = CharSet.Unicode, EntryPoint = "LookupPrivilegeValueW", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, out long lpLuid);

		/// <summary>
		/// A true result can still mean the privilege was not assigned; Marshal.GetLastWin32Error
		/// then reports ERROR_NOT_ALL_ASSIGNED.
		/// </summary>
		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, [MarshalAs(UnmanagedType.Bool)] bool disableAllPrivileges,
			ref TOKEN_PRIVILEGES newState, int bufferLength, IntPtr previousState, IntPtr returnLength);

		/// <summary>
		/// The system allocates newDescriptor, mapping generic bits through genericMapping, and it
		/// must be freed with DestroyPrivateObjectSecurity.
		/// </summary>
		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CreatePrivateObjectSecurityEx(byte[] parentDescriptor, byte[] creatorDescriptor, out IntPtr newDescriptor,
			ref Guid objectType, [MarshalAs(UnmanagedType.Bool)] bool isContainerObject, int autoInheritFlags, IntPtr token, ref GenericMapping genericMapping);

		/// <summary>
		/// May swap the descriptor the pointer refers to; whatever it ends up pointing at still has
		/// to go to DestroyPrivateObjectSecurity.
		/// </summary>
		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetPrivateObjectSecurityEx(int securityInformation, byte[] modificationDescriptor, ref IntPtr objectsSecurityDescriptor,
			int autoInheritFlags, ref GenericMapping genericMapping, IntPtr token);

		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DestroyPrivateObjectSecurity(ref IntPtr objectDescriptor);

		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsValidSecurityDescriptor(IntPtr pSecurityDescriptor);

		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool GetSecurityDescriptorControl(IntPtr pSecurityDescriptor, out int pControl, out int lpdwRevision);

		[DllImport(ExternDll.Advapi32)]
		public static extern int GetSecurityDescriptorLength(IntPtr pSecurityDescriptor);

		/// <summary>
		/// With a buffer that is too short, returns false with ERROR_INSUFFICIENT_BUFFER and sets
		/// lpdwBufferLength to the needed size, ready for a second call.
		/// </summary>
		[DllImport(ExternDll.Advapi32, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool MakeSelfRelativeSD(IntPtr pAbsoluteSecurityDescriptor, byte[] pSelfRelativeSecurityDescriptor, ref int lpdwBufferLength);

		#endregion

		#region authz

		[DllImport(ExternDll.Authz, CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzInitializeResourceManager(int flags, AuthzAccessCheckCallback pfnAccessCheck, IntPtr pfnComputeDynamicGroups,
			IntPtr pfnFreeDynamicGroups, string szResourceManagerName, out AuthzResourceManagerHandle phAuthzResourceManager);

		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzFreeResourceManager(IntPtr hAuthzResourceManager);

		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzInitializeContextFromToken(int flags, IntPtr tokenHandle, AuthzResourceManagerHandle hAuthzResourceManager,
			IntPtr pExpirationTime, long identifier, IntPtr dynamicGroupArgs, out AuthzClientContextHandle phAuthzClientContext);

		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzInitializeContextFromSid(int flags, byte[] userSid, AuthzResourceManagerHandle hAuthzResourceManager,
			IntPtr pExpirationTime, long identifier, IntPtr dynamicGroupArgs, out AuthzClientContextHandle phAuthzClientContext);

		/// <summary>
		/// Creates a second context; the source context is not consumed and its own handle must
		/// still release it.
		/// </summary>
		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzAddSidsToContext(AuthzClientContextHandle hAuthzClientContext, IntPtr sids, int sidCount,
			IntPtr restrictedSids, int restrictedSidCount, out AuthzClientContextHandle phNewAuthzClientContext);

		/// <summary>
		/// A first call with zero bufferSize fails with ERROR_INSUFFICIENT_BUFFER and sets
		/// pSizeRequired, the size to allocate for a second call.
		/// </summary>
		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzGetInformationFromContext(AuthzClientContextHandle hAuthzClientContext, int infoClass, int bufferSize,
			out int pSizeRequired, IntPtr buffer);

		/// <summary>
		/// The descriptor is marshaled as a byte array, so it has to be in self-relative form.
		/// </summary>
		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzAccessCheck(int flags, AuthzClientContextHandle hAuthzClientContext, ref AUTHZ_ACCESS_REQUEST pRequest,
			IntPtr hAuditEvent, byte[] pSecurityDescriptor, IntPtr optionalSecurityDescriptorArray, int optionalSecurityDescriptorCount,
			ref AUTHZ_ACCESS_REPLY pReply, IntPtr phAccessCheckResults);

		/// <summary>
		/// Takes a raw pointer because AuthzClientContextHandle.ReleaseHandle calls it while the
		/// handle is being released.
		/// </summary>
		[DllImport(ExternDll.Authz, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool AuthzFreeContext(IntPtr hAuthzClientContext);

		#endregion
	}
}
