/*
 * Wraps a native token handle so the runtime closes it through CloseHandle when it is released;
 * zero and minus one count as invalid.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace CalleFen.Platform.Interop
{
	internal sealed class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		private SafeTokenHandle() : base(true)
		{
		}

		public SafeTokenHandle(IntPtr handle) : base(true)
		{
			SetHandle(handle);
		}

		protected override bool ReleaseHandle()
		{
			return NativeMethods.CloseHandle(handle);
		}
	}
}
