/*
 * Wraps an LSA policy handle so the runtime closes it with LsaClose. A zero or minus-one value
 * counts as invalid and is not released.
 */
using System;
using Microsoft.Win32.SafeHandles;

namespace CalleFen.Platform.Interop
{
    internal sealed class SafeLsaPolicyHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeLsaPolicyHandle()
            : base(true)
        {
        }

        public SafeLsaPolicyHandle(IntPtr handle)
            : base(true)
        {
            this.SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            // Release reports success only when LsaClose returns zero.
            return NativeMethods.LsaClose(this.handle) == 0;
        }
    }

}
