/*
 * Implements file callbacks for cabinet interop on top of managed streams. FileOpen translates
 * C-runtime open flags into FileMode, FileAccess and FileShare, opens the file and returns a
 * GCHandle to the stream as the native handle. FileRead, FileWrite and FileSeek turn that handle
 * back into the stream, and FileClose closes the stream and frees the handle, so a handle must not
 * be used after FileClose. FileGetInfo and FileSetInfo convert between file timestamps and DOS
 * date and time, and GetErrorCode maps an exception's HRESULT to a C errno value.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CalleFen.Platform.Interop;

namespace CalleFen.Platform.IO.Compression
{
	/// <summary>
	/// File callbacks used by the cabinet interop; native file handles are GC handles to streams.
	/// </summary>
	internal static class CabinetMethods
	{
		#region File methods

		public static IntPtr FileOpen(string fileName, NativeMethods.FileOpenFlags flags, NativeMethods.FileOpenMode mode)
		{
			// Defaults used when no flags are set: open an existing file read-only and let others
			// read it.
			FileMode fileMode = FileMode.Open;
			FileAccess fileAccess = FileAccess.Read;
			FileShare fileShare = FileShare.Read;

			if ((flags & NativeMethods.FileOpenFlags._O_CREAT) != 0)
			{
				// Under _O_CREAT, _O_EXCL wins over _O_TRUNC, so _O_CREAT|_O_EXCL|_O_TRUNC gives
				// CreateNew, which fails if the file already exists.
				if ((flags & NativeMethods.FileOpenFlags._O_EXCL) != 0)
					fileMode = FileMode.CreateNew;
				else if ((flags & NativeMethods.FileOpenFlags._O_TRUNC) != 0)
					fileMode = FileMode.Create;
				else
					fileMode = FileMode.OpenOrCreate;
			}
			else if ((flags & NativeMethods.FileOpenFlags._O_TRUNC) != 0)
			{
				// _O_TRUNC without _O_CREAT truncates an existing file and fails if the file is
				// missing.
				fileMode = FileMode.Truncate;
			}

			// _O_WRONLY is checked first, so it wins if both bits are set; any write access takes
			// an exclusive share.
			if ((flags & NativeMethods.FileOpenFlags._O_WRONLY) != 0)
			{
				fileAccess = FileAccess.Write;
				fileShare = FileShare.None;
			}
			else if ((flags & NativeMethods.FileOpenFlags._O_RDWR) != 0)
			{
				fileAccess = FileAccess.ReadWrite;
				fileShare = FileShare.None;
			}

			return FileOpen(fileName, fileMode, fileAccess, fileShare);
		}

		public static IntPtr FileOpen(string fileName, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
		{
			Stream fileStream = File.Open(fileName, fileMode, fileAccess, fileShare);
			return CreateStreamHandle(fileStream);
		}

		public static void FileClose(IntPtr fileHandle)
		{
			// Zero and minus-one are treated as no handle and ignored.
			if (fileHandle != IntPtr.Zero && fileHandle != NativeMethods.IntPtrMinusOne)
			{
				Stream fileStream = GetStreamFromHandle(fileHandle);
				fileStream.Close();
				DestoyStreamHandle(fileHandle);
			}
		}

		public static int FileRead(IntPtr fileHandle, byte[] buffer, int count)
		{
			Stream fileStream = GetStreamFromHandle(fileHandle);
			return fileStream.Read(buffer, 0, count);
		}

		public static int FileWrite(IntPtr fileHandle, byte[] buffer, int count)
		{
			Stream fileStream = GetStreamFromHandle(fileHandle);
			fileStream.Write(buffer, 0, count);
			// Returns the full count because Stream.Write either writes everything or throws.
			return count;
		}

		public static int FileSeek(IntPtr fileHandle, int offset, int seekType)
		{
			Stream fileStream = GetStreamFromHandle(fileHandle);
			// seekType is cast directly to SeekOrigin, so 0, 1 and 2 mean begin, current and end.
			return (int)fileStream.Seek((long)offset, (SeekOrigin)seekType);
		}

		#endregion

		public static void FileDelete(string fileName)
		{
			File.Delete(fileName);
		}

		public static void FileGetInfo(string fileName, out short date, out short time, out short attribs)
		{
			// The last write time goes through FILETIME to DOS date and time; a failed conversion
			// throws the last Win32 error.
			long fileTime = File.GetLastWriteTime(fileName).ToFileTime();
			if (!NativeMethods.FileTimeToDosDateTime(ref fileTime, out date, out time))
				throw Error.LastWin32Error();

			// Only the attribute bits inside the 0x27 mask are kept before narrowing to short.
			attribs = (short)((int)File.GetAttributes(fileName) & 0x27);
		}

		public static void FileSetInfo(string fileName, short date, short time, short attribs)
		{
			long fileTime;
			if (!NativeMethods.DosDateTimeToFileTime(date, time, out fileTime))
				throw Error.LastWin32Error();

			File.SetLastWriteTime(fileName, DateTime.FromFileTime(fileTime));
			File.SetAttributes(fileName, (System.IO.FileAttributes)(int)attribs);
		}

		public static int GetErrorCode(Exception ex)
		{
			const int ENOENT = 2;
			const int EIO    = 5;
			const int ENOMEM = 12;
			const int EACCES = 13;
			const int EEXIST = 17;
			const int EINVAL = 22;
			const int EMFILE = 24;
			const int ENOSPC = 28;

			// Known HRESULTs map to the errno constants above; any other HRESULT is returned
			// unchanged.
			int hResult = Marshal.GetHRForException(ex);
			switch (hResult)
			{
				case unchecked((int)0x80070002):
				case unchecked((int)0x80070003): return ENOENT;
				case unchecked((int)0x80070004): return EMFILE;
				case unchecked((int)0x80070005):
				case unchecked((int)0x80070020): return EACCES;
				case unchecked((int)0x8007000E): return ENOMEM;
				case unchecked((int)0x80070027): return ENOSPC;
				case unchecked((int)0x80070050):
				case unchecked((int)0x800700B7): return EEXIST;
				case unchecked((int)0x80000003):
				case unchecked((int)0x80004003):
				case unchecked((int)0x801305DE): return EINVAL;
				case unchecked((int)0x80130654): return EIO;
				default: return hResult;
			}
		}

		#region Private members

		private static IntPtr CreateStreamHandle(System.IO.Stream fileStream)
		{
			// GCHandle.Alloc with the default type keeps the stream reachable until
			// DestoyStreamHandle frees the handle.
			GCHandle pinned = GCHandle.Alloc(fileStream);
			return (IntPtr)pinned;
		}

		private static void DestoyStreamHandle(IntPtr fileHandle)
		{
			GCHandle pinned = (GCHandle)fileHandle;
			pinned.Free();
		}

		private static Stream GetStreamFromHandle(IntPtr fileHandle)
		{
			GCHandle pinned = (GCHandle)fileHandle;
			return (System.IO.Stream)pinned.Target;
		}

		#endregion
	}
}
