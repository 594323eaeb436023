/*
 * Wraps a pointer to memory from Marshal.AllocHGlobal, either allocated here for the given byte
 * count or passed in, and frees it with FreeHGlobal on release.
 */
using System;
using System.Runtime.InteropServices;

using CalleFen.Platform.Interop;

namespace CalleFen.Platform.Interop
{
	internal sealed class Win32MemHandle : SafeMemPtrHandle
	{
		private Win32MemHandle()
		{
		}
		public Win32MemHandle(IntPtr handle) : base(handle)
		{
		}
		public Win32MemHandle(int bytesCount) : base(Marshal.AllocHGlobal(bytesCount))
		{
		}

		protected override bool ReleaseHandle()
		{
			Marshal.FreeHGlobal(handle);
			return true;
		}
	}
}
