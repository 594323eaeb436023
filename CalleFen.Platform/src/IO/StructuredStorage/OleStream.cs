/*
 * Adapts a COM IStream to System.IO.Stream, forwarding reads, writes, seeks, size changes, commit
 * and revert to the native object and getting the length through Stat. Buffers are pinned for the
 * length of each native call so the native side can address the managed array directly. Dispose
 * releases the COM reference and nulls the field, after which every member that calls
 * ThrowIfDisposed throws through Error.ObjectDisposed.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.IO.StructuredStorage
{
	/// <summary>
	/// Represents a standard .NET <b>Stream</b> implementation that allows it to read/write
	/// to a native <b>IStream</b> object.
	/// </summary>
	internal sealed class OleStream : Stream
	{
		private CalleFen.Platform.Interop.NativeMethods.IStream stream;

		public OleStream(object stream)
		{
			if (stream == null)
				throw Error.ArgumentNull("stream");

			// Any object that does not implement the interop IStream interface is rejected.
			this.stream = stream as CalleFen.Platform.Interop.NativeMethods.IStream;
			if (this.stream == null)
				throw IOError.InvalidStreamObject("stream", stream);
		}

		#region Properties

		public override bool CanRead { get { return true; } }
		public override bool CanWrite { get { return true; } }
		public override bool CanSeek { get { return true; } }
		public override long Length
		{
			get
			{
				ThrowIfDisposed();

				OleStorageElementInfo elementInfo = new OleStorageElementInfo();
				// STATFLAG_NONAME asks Stat to leave out the element name; only the size is used
				// here.
				stream.Stat(elementInfo, CalleFen.Platform.Interop.NativeMethods.STATFLAG_NONAME);

				return (long)elementInfo.Size;
			}
		}

		public override long Position
		{
			// Seeking zero bytes from the current position returns the offset without moving it.
			get { return Seek(0, SeekOrigin.Current); }
			set { Seek(value, SeekOrigin.Begin); }
		}

		#endregion

		public static OleStream CreateMemoryStream()
		{
			object objStream;
			// The true argument lets the new HGlobal-backed stream free its memory when it is
			// released.
			Marshal.ThrowExceptionForHR(CalleFen.Platform.Interop.NativeMethods.CreateStreamOnHGlobal(IntPtr.Zero, true, out objStream));
			return new OleStream(objStream);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			ThrowIfDisposed();
			if (offset < 0 || offset >= buffer.Length)
				throw Error.ArgumentOutOfRange("offset", offset);
			if (count < 0 || offset + count > buffer.Length)
				throw Error.ArgumentOutOfRange("count", count);

			// Pinning keeps the address passed to native code valid until the finally block frees
			// the handle.
			GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				int bytesRead;
				// A single native read may return fewer than count bytes, and that shorter count
				// is returned as is.
				stream.Read(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), count, out bytesRead);
				return bytesRead;
			}
			finally
			{
				pinnedBuffer.Free();
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			ThrowIfDisposed();
			if (offset < 0 || offset >= buffer.Length)
				throw Error.ArgumentOutOfRange("offset", offset);
			if (count < 0 || offset + count > buffer.Length)
				throw Error.ArgumentOutOfRange("count", count);

			GCHandle pinnedBuffer = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				// Repeats until every byte is written, moving offset forward by each partial
				// write; for example, count 10 written as 6 and then 4 ends at offset plus 10.
				while (count > 0)
				{
					int bytesWritten;
					stream.Write(Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), count, out bytesWritten);
					count -= bytesWritten;
					offset += bytesWritten;
				}
			}
			finally
			{
				pinnedBuffer.Free();
			}
		}

		public override void Flush()
		{
			ThrowIfDisposed();
			stream.Commit(CalleFen.Platform.Interop.NativeMethods.STGC_DEFAULT);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			ThrowIfDisposed();

			long returnPosition;
			// SeekOrigin's numeric value is passed straight through as the native seek origin.
			stream.Seek(offset, (int)origin, out returnPosition);
			return returnPosition;
		}

		public override void SetLength(long value)
		{
			ThrowIfDisposed();
			stream.SetSize(value);
		}

		public void Revert()
		{
			ThrowIfDisposed();
			stream.Revert();
		}

		public OleStorageElementInfo GetInfo()
		{
			ThrowIfDisposed();

			OleStorageElementInfo info = new OleStorageElementInfo();
			stream.Stat(info, CalleFen.Platform.Interop.NativeMethods.STATFLAG_NONAME);
			return info;
		}

		protected override void Dispose(bool disposing)
		{
			if (stream != null)
			{
				// A second Dispose finds the field null and does nothing.
				Marshal.ReleaseComObject(stream);
				stream = null;
			}
		}

		private void ThrowIfDisposed()
		{
			if (stream == null)
				throw Error.ObjectDisposed(this);
		}
	}
}
