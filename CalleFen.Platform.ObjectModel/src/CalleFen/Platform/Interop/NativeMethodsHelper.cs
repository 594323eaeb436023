/*
 * Wraps unmanaged pointers in SafeHandle subclasses so the runtime releases each one once, even on
 * finalization. The abstract base treats a zero pointer as invalid and offers byte-offset reads
 * and writes of scalars and arrays through Marshal. Its LSA subclass frees the block with
 * LsaFreeMemory, while a separate zero-or-minus-one handle closes an LSA policy with LsaClose.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace CalleFen.Platform.Interop
{
	using DWORD = UInt32;
	using LARGE_INTEGER = Int64;

	#region SafeHandles

	internal abstract class SafeMemPtrHandle : SafeHandle
	{
		protected SafeMemPtrHandle()
			: base(IntPtr.Zero, true) { }

		/// <summary>
		/// Takes ownership of the given pointer; from here on the subclass's ReleaseHandle frees
		/// it, so the caller must not free it too.
		/// </summary>
		protected SafeMemPtrHandle(IntPtr handle)
			: base(handle, true)
		{
			this.handle = handle;
		}

		public override bool IsInvalid
		{
			[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
			get
			{
				// A zero pointer counts as invalid, and SafeHandle skips ReleaseHandle for invalid
				// handles, so an empty wrapper frees nothing.
				return handle == IntPtr.Zero;
			}
		}

		/// <summary>
		/// Offsets are in bytes from the start of the block and are not checked against its size,
		/// so the caller must keep every access inside it.
		/// </summary>
		public IntPtr GetPtr(int offset) { return NativeMethods.IntPtrAdd(handle, offset); }

        public byte ReadByte(int offset) { return Marshal.ReadByte(handle, offset); }
        public void WriteByte(int offset, byte value) { Marshal.WriteByte(handle, offset, value); }

        public Int16 ReadInt16(int offset) { return Marshal.ReadInt16(handle, offset); }
        public void WriteInt16(int offset, Int16 value) { Marshal.WriteInt16(handle, offset, value); }

        public Int32 ReadInt32(int offset) { return Marshal.ReadInt32(handle, offset); }
        public void WriteInt32(int offset, Int32 value) { Marshal.WriteInt32(handle, offset, value); }

        public Int64 ReadInt64(int offset) { return Marshal.ReadInt64(handle, offset); }
        public void WriteInt64(int offset, Int64 value) { Marshal.WriteInt64(handle, offset, value); }

        public IntPtr ReadIntPtr(int offset) { return Marshal.ReadIntPtr(handle, offset); }
        public void WriteIntPtr(int offset, IntPtr value) { Marshal.WriteIntPtr(handle, offset, value); }

        /// <summary>
        /// In every array overload offset is in bytes while length counts elements; for an int[] a,
        /// ReadArray(8, a, 0, 4) reads 16 bytes starting at byte 8 into a[0] through a[3].
        /// </summary>
        public void ReadArray(int offset, byte[] destination, int startIndex, int length)
        {
            Marshal.Copy(GetPtr(offset), destination, startIndex, length);
        }

        public void WriteArray(int offset, byte[] source, int startIndex, int length)
        {
            Marshal.Copy(source, startIndex, GetPtr(offset), length);
        }

        public void ReadArray(int offset, char[] destination, int startIndex, int length)
        {
            Marshal.Copy(GetPtr(offset), destination, startIndex, length);
        }

        public void WriteArray(int offset, char[] source, int startIndex, int length)
        {
            Marshal.Copy(source, startIndex, GetPtr(offset), length);
        }

        public void ReadArray(int offset, int[] destination, int startIndex, int length)
        {
            Marshal.Copy(GetPtr(offset), destination, startIndex, length);
        }

        public void WriteArray(int offset, int[] source, int startIndex, int length)
        {
            Marshal.Copy(source, startIndex, GetPtr(offset), length);
        }

        public void ReadArray(int offset, float[] destination, int startIndex, int length)
        {
            Marshal.Copy(GetPtr(offset), destination, startIndex, length);
        }

        public void WriteArray(int offset, float[] source, int startIndex, int length)
        {
            Marshal.Copy(source, startIndex, GetPtr(offset), length);
        }

        public void ReadArray(int offset, double[] destination, int startIndex, int length)
        {
            Marshal.Copy(GetPtr(offset), destination, startIndex, length);
        }

        public void WriteArray(int offset, double[] source, int startIndex, int length)
        {
            Marshal.Copy(source, startIndex, GetPtr(offset), length);
        }
	}

	internal sealed class SafeLsaMemHandle : SafeMemPtrHandle
	{
		/// <summary>
		/// This parameterless constructor lets P/Invoke create the wrapper itself when a native
		/// call returns this type.
		/// </summary>
		SafeLsaMemHandle()
			: base() {}

		public SafeLsaMemHandle(IntPtr handle)
			: base(handle) {}

		protected override bool ReleaseHandle()
		{
			// Frees through LSA; the call's result is ignored and success is always reported.
			NativeMethods.LsaFreeMemory(handle);
			return true;
		}
	}

	internal sealed class SafeLsaPolicyHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		SafeLsaPolicyHandle()
			: base(true) { }

		public SafeLsaPolicyHandle(IntPtr handle)
			: base(true)
		{
			this.SetHandle(handle);
		}

		protected override bool ReleaseHandle()
		{
			// Reports success only when LsaClose returns zero.
			return (NativeMethods.LsaClose(handle) == 0);
		}
	}

	#endregion
}
