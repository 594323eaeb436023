/*
 * Owns a pointer to memory released with LocalFree and frees it when disposed or finalized. Zero
 * and minus one count as invalid and are never passed to LocalFree.
 */
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Security;

namespace CalleFen.BackOffice.Interop
{
	[System.Security.SecurityCritical]
	internal sealed class SafeLocalAllocHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		private SafeLocalAllocHandle() : base(true) { }

		public SafeLocalAllocHandle(System.IntPtr handle) : base(true)
		{
			base.SetHandle(handle);
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
		private static extern System.IntPtr LocalFree(System.IntPtr handle);

		[System.Security.SecurityCritical]
		protected override bool ReleaseHandle()
		{
			// LocalFree returns zero on success, so any other value reports the release as failed.
			return (LocalFree(handle) == System.IntPtr.Zero);
		}

		internal static SafeLocalAllocHandle InvalidHandle
		{
			// Each access creates a new zero handle, which is invalid and so is never freed.
			get { return new SafeLocalAllocHandle(System.IntPtr.Zero); }
		}
	}
}
