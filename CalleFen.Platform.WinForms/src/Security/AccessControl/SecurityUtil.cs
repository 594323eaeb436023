/*
 * Turns native Windows security structures into managed data: a security descriptor pointer
 * becomes a self-relative byte array, and a raw ACE pointer becomes a GenericAce parsed from a
 * copy of its bytes.
 */
using System;
using System.Runtime.InteropServices;

using Win32 = CalleFen.Platform.Interop.NativeMethods;

namespace CalleFen.Platform.Security.AccessControl
{
	internal static class SecurityUtil
	{
		public static byte[] GetSecurityDescriptorBytes(IntPtr pDescBytes)
		{
			if (pDescBytes == IntPtr.Zero)
				throw Error.ArgumentNull("pDescBytes");

			if (!Win32.IsValidSecurityDescriptor(pDescBytes))
				throw SecurityError.InvalidSecurityDescriptor("pDescBytes");

			int securityDescriptorControl, revision;
			if (!Win32.GetSecurityDescriptorControl(pDescBytes, out securityDescriptorControl, out revision))
				throw Error.LastWin32Error();

			int bufferLength = Win32.GetSecurityDescriptorLength(pDescBytes);
			byte[] descBytes = new byte[bufferLength];

			// check if descriptor in absolute form
			if ((securityDescriptorControl & SecurityDescriptorControlFlags.SE_SELF_RELATIVE) == 0)
			{
				// Absolute descriptors refer to their parts through pointers, so
				// MakeSelfRelativeSD packs them into the buffer sized by
				// GetSecurityDescriptorLength; self-relative descriptors are already contiguous
				// and are copied byte for byte.
				if (!Win32.MakeSelfRelativeSD(pDescBytes, descBytes, ref bufferLength))
					throw Error.LastWin32Error();
			}
			else
				Marshal.Copy(pDescBytes, descBytes, 0, bufferLength);

			return descBytes;
		}

		public static System.Security.AccessControl.GenericAce CreateAceFromBinaryForm(IntPtr pAce)
		{
			// The ACE header is a type byte, a flags byte, and then a 16-bit AceSize at offset 2,
			// which gives the total number of bytes to copy for this ACE.
			int aceSize = Marshal.ReadInt16(Win32.IntPtrAdd(pAce, 2));

			byte[] aceBytes = new byte[aceSize];
			Marshal.Copy(pAce, aceBytes, 0, aceSize);

			return System.Security.AccessControl.GenericAce.CreateFromBinaryForm(aceBytes, 0);
		}
	}
}
