/*
 * Converts security structures from unmanaged memory into managed forms. A descriptor becomes a
 * self-relative byte array, and an ACE becomes a GenericAce parsed from its copied bytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

using CalleFen.Platform.Interop;

namespace CalleFen.Platform.Security.AccessControl
{
	internal static class SecurityUtil
	{
		public static byte[] GetSecurityDescriptorBytes(IntPtr pDescBytes)
		{
			if (pDescBytes == IntPtr.Zero)
				throw Error.ArgumentNull("pSecurityDesc");

			if (!NativeMethods.IsValidSecurityDescriptor(pDescBytes))
				throw SecurityError.InvalidSecurityDescriptor("pDescBytes");

			// Абсолютный ли это дескриптор?
			int aControl;
			int ignored;

			if (!NativeMethods.GetSecurityDescriptorControl(pDescBytes, out aControl, out ignored))
				throw Error.LastWin32Error();
		
			// Перевести его в относительную форму.
			int descLength = NativeMethods.GetSecurityDescriptorLength(pDescBytes);
			byte[] descBytes = new byte[descLength];

			// Without the SE_SELF_RELATIVE bit the descriptor is absolute and holds pointers, so
			// MakeSelfRelativeSD packs it into the buffer; a self-relative one is already
			// contiguous and is copied as is.
			if ((aControl & (int)NativeMethods.SECURITY_DESCRIPTOR_CONTROL.SE_SELF_RELATIVE) == 0)
			{
				if (!NativeMethods.MakeSelfRelativeSD(pDescBytes, descBytes, ref descLength))
					throw Error.LastWin32Error();
			}
			else
				Marshal.Copy(pDescBytes, descBytes, 0, descLength);

			return descBytes;
		}

		/// <summary>
		/// Создает объект, реализующий запись управления доступом (ACE) из маршалированной памяти.
		/// </summary>
		/// <param name="pAce">Указатель на ACE объекта.</param>
		public static GenericAce CreateAceFromBinaryForm(IntPtr pAce)
		{
			// The ACE header is a type byte, a flags byte, then the 16-bit total size at offset 2,
			// so that size tells how many bytes to copy.
			int aceSize = Marshal.ReadInt16(NativeMethods.IntPtrAdd(pAce, 2));

			byte[] bytes = new byte[aceSize];
			Marshal.Copy(pAce, bytes, 0, aceSize);

			return GenericAce.CreateFromBinaryForm(bytes, 0);
		}
	}
}
