/*
 * Drives the native cabinet FDI API to unpack a cabinet. The constructor creates one FDI context
 * bound to managed callbacks; Decompress then runs FDICopy, which calls Notify for each file and
 * the I/O callbacks for the data. Notify opens each output file under the destination folder, then
 * closes it, sets its date, time and attributes, and raises FileExtracted. An exception in any
 * callback is held by Call and rethrown by Decompress after FDICopy returns; other failures are
 * read from the ERF block and mapped by GetError. The state of a running extraction lives in
 * fields, so calls on one instance must not overlap.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using CalleFen.Platform.Interop;

namespace CalleFen.Platform.IO.Compression
{
	/// <summary>
	/// Extracts every file of a cabinet into a folder through the cabinet FDI interface. File access
	/// goes through <see cref="CabinetMethods"/>, so FDI handles are GC handles to streams.
	/// </summary>
	internal sealed class CabinetDecompressor : IDisposable
	{
		// FDIERROR values, in the order of the cabinet error codes
		private const int FDIERROR_CABINET_NOT_FOUND = 1;
		private const int FDIERROR_NOT_A_CABINET = 2;
		private const int FDIERROR_UNKNOWN_CABINET_VERSION = 3;
		private const int FDIERROR_CORRUPT_CABINET = 4;
		private const int FDIERROR_ALLOC_FAIL = 5;
		private const int FDIERROR_BAD_COMPR_TYPE = 6;
		/// <summary>
		/// FDI reports this code when an output file cannot be written; GetError names currentFile
		/// in its message.
		/// </summary>
		private const int FDIERROR_TARGET_FILE = 8;
		private const int FDIERROR_RESERVE_MISMATCH = 9;
		private const int FDIERROR_WRONG_CABINET = 10;
		private const int FDIERROR_USER_ABORT = 11;

		// The callbacks live in fields so they outlive the FDI context that calls them.
		private readonly NativeMethods.FdiAllocCallback allocCallback = cb => Marshal.AllocHGlobal(cb);
		private readonly NativeMethods.FdiFreeCallback freeCallback = pv => Marshal.FreeHGlobal(pv);
		/// <summary>
		/// These callbacks are assigned in the constructor because they call the instance method
		/// Call, which a field initializer cannot reference.
		/// </summary>
		private readonly NativeMethods.FdiOpenCallback openCallback;
		private readonly NativeMethods.FdiReadCallback readCallback;
		private readonly NativeMethods.FdiWriteCallback writeCallback;
		private readonly NativeMethods.FdiCloseCallback closeCallback;
		private readonly NativeMethods.FdiSeekCallback seekCallback;
		private readonly NativeMethods.FdiNotifyCallback notifyCallback;

		/// <summary>
		/// This is the native ERF block that FDI fills on failure; its first int, erfOper, holds
		/// the FDIERROR code that Decompress reads.
		/// </summary>
		private IntPtr errorInfo;
		/// <summary>
		/// context is zero after Dispose or a failed FDICreate, and Decompress treats zero as
		/// disposed.
		/// </summary>
		private IntPtr context;

		// state of the running Decompress call
		private string destinationDir;
		/// <summary>
		/// This is the path of the file being written, set when FDI asks to create it and read
		/// again at close time and by GetError.
		/// </summary>
		private string currentFile;
		/// <summary>
		/// This holds the first exception caught in a callback during the current Decompress and is
		/// reset when each call starts.
		/// </summary>
		private Exception callbackError;

		public event EventHandler<FileExtractedEventArgs> FileExtracted;

		public CabinetDecompressor()
		{
			// Call turns an exception into FDI's failure value: an IntPtr of -1 for open and -1
			// for read, write, close and seek.
			openCallback = (name, flags, mode) => Call(() => CabinetMethods.FileOpen(name, (NativeMethods.FileOpenFlags)flags, (NativeMethods.FileOpenMode)mode), NativeMethods.IntPtrMinusOne);
			readCallback = (hf, buffer, count) => Call(() => CabinetMethods.FileRead(hf, buffer, count), -1);
			writeCallback = (hf, buffer, count) => Call(() => CabinetMethods.FileWrite(hf, buffer, count), -1);
			closeCallback = hf => Call(() => { CabinetMethods.FileClose(hf); return 0; }, -1);
			seekCallback = (hf, dist, seekType) => Call(() => CabinetMethods.FileSeek(hf, dist, seekType), -1);
			notifyCallback = Notify;

			// ERF: erfOper, erfType, fError
			errorInfo = Marshal.AllocHGlobal(12);
			// FDI writes its errors into the ERF block passed here for the whole life of the
			// context, so errorInfo is freed only in Dispose.
			context = NativeMethods.FDICreate(allocCallback, freeCallback, openCallback, readCallback, writeCallback,
				closeCallback, seekCallback, NativeMethods.FDI_CPU_UNKNOWN, errorInfo);
			if (context == IntPtr.Zero)
			{
				// The caller never receives an instance to dispose, so errorInfo must be freed
				// here before the throw.
				Dispose();
				throw new IOException(Resources.Error_UnableToCreateContext);
			}
		}

		~CabinetDecompressor()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Zeroing each handle after release makes repeated calls do nothing, including the
			// finalizer that runs after a constructor that threw.
			if (context != IntPtr.Zero)
			{
				NativeMethods.FDIDestroy(context);
				context = IntPtr.Zero;
			}
			if (errorInfo != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(errorInfo);
				errorInfo = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Extracts the files of cabFile into destDir, keeping their folders, and raises FileExtracted
		/// for each file.
		/// </summary>
		public void Decompress(string cabFile, string destDir)
		{
			if (cabFile == null)
				throw Error.ArgumentNull("cabFile");
			if (destDir == null)
				throw Error.ArgumentNull("destDir");
			if (context == IntPtr.Zero)
				throw Error.ObjectDisposed(this);

			// GetFullPath ensures a folder part. For example, "a.cab" in C:\work splits into
			// "a.cab" and "C:\work\", and FDI joins the two strings as given, so the separator is
			// appended.
			string cabPath = Path.GetFullPath(cabFile);
			destinationDir = destDir;
			callbackError = null;
			try
			{
				if (!NativeMethods.FDICopy(context, Path.GetFileName(cabPath), Path.GetDirectoryName(cabPath) + Path.DirectorySeparatorChar,
					0, notifyCallback, IntPtr.Zero, IntPtr.Zero))
				{
					// A callback exception takes precedence over the ERF code, which in that case
					// only reflects that a callback reported failure.
					if (callbackError != null)
						throw callbackError;
					throw GetError(Marshal.ReadInt32(errorInfo), cabPath);
				}
			}
			finally
			{
				// Clearing the per-run state keeps a failed run's paths out of the next call.
				destinationDir = null;
				currentFile = null;
			}
		}

		private IntPtr Notify(int notification, ref NativeMethods.FDINOTIFICATION info)
		{
			// The returned handle is where FDI writes this file's data; -1 stops the whole
			// extraction.
			if (notification == NativeMethods.fdintCOPY_FILE)
			{
				// Cabinet names use backslashes; for example, "docs\readme.txt" with destDir "out"
				// becomes out/docs/readme.txt where the separator is '/'.
				string name = ReadName(info.psz1, (info.attribs & NativeMethods._A_NAME_IS_UTF) != 0);
				string path = Path.Combine(destinationDir, name.Replace('\\', Path.DirectorySeparatorChar));
				return Call(() =>
				{
					// CreateDirectory builds every missing folder level and does nothing for
					// existing ones; currentFile is set before the open so an FDI target-file
					// error can name it.
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					currentFile = path;
					return CabinetMethods.FileOpen(path, FileMode.Create, FileAccess.Write, FileShare.None);
				}, NativeMethods.IntPtrMinusOne);
			}

			if (notification == NativeMethods.fdintCLOSE_FILE_INFO)
			{
				// The values are copied out of info because a lambda cannot capture a ref
				// parameter.
				IntPtr fileHandle = info.hf;
				short date = info.date, time = info.time;
				// Only the read-only, hidden, system and archive bits are file attributes.
				short attribs = (short)(info.attribs & 0x27);
				return Call(() =>
				{
					// The handle is closed first, so the date and attributes are applied after the
					// last write to the file.
					CabinetMethods.FileClose(fileHandle);
					CabinetMethods.FileSetInfo(currentFile, date, time, attribs);

					// Reading the event into a local avoids a race with unsubscribing; an
					// exception from a handler is caught by Call and aborts the extraction.
					EventHandler<FileExtractedEventArgs> handler = FileExtracted;
					if (handler != null)
						handler(this, new FileExtractedEventArgs(currentFile));
					// 1 tells FDI the close succeeded; Call returns -1 instead on failure.
					return new IntPtr(1);
				}, NativeMethods.IntPtrMinusOne);
			}

			// Cabinet information, partial files and the next cabinet need no action.
			return IntPtr.Zero;
		}

		/// <summary>
		/// An exception cannot cross the native frames of FDI: it is kept, FDI is told of the failure,
		/// and Decompress throws it afterwards.
		/// </summary>
		private T Call<T>(Func<T> callback, T failure)
		{
			// Only the first exception is kept, so later callbacks that fail in the same run
			// cannot hide the original cause.
			try
			{
				return callback();
			}
			catch (Exception e)
			{
				if (callbackError == null)
					callbackError = e;
				return failure;
			}
		}

		private static string ReadName(IntPtr psz, bool utf8)
		{
			// The loop scans for the NUL terminator one byte at a time, so a name whose first byte
			// is 0 decodes to an empty string.
			int length = 0;
			while (Marshal.ReadByte(psz, length) != 0)
				length++;

			byte[] bytes = new byte[length];
			Marshal.Copy(psz, bytes, 0, length);
			// Names without the UTF flag are decoded with Encoding.Default, whose code page
			// depends on the platform.
			return (utf8 ? Encoding.UTF8 : Encoding.Default).GetString(bytes);
		}

		private Exception GetError(int errorCode, string cabFile)
		{
			// Any code without a constant here, 0 included, falls to the default generic
			// IOException.
			switch (errorCode)
			{
				case FDIERROR_CABINET_NOT_FOUND:
					return new FileNotFoundException(Resources.Error_CabinetNotFound, cabFile);
				case FDIERROR_NOT_A_CABINET:
					return new InvalidDataException(Resources.Error_NotACabinet);
				case FDIERROR_UNKNOWN_CABINET_VERSION:
					return new InvalidDataException(Resources.Error_UnknownCabinetVersion);
				case FDIERROR_CORRUPT_CABINET:
					return new InvalidDataException(Resources.Error_CorruptCabinet);
				case FDIERROR_ALLOC_FAIL:
					return new OutOfMemoryException(Resources.Error_AllocFail);
				case FDIERROR_BAD_COMPR_TYPE:
					return new InvalidDataException(Resources.Error_BadCompType);
				case FDIERROR_TARGET_FILE:
					// currentFile is still set here because GetError runs inside the try of
					// Decompress, before the finally clears it.
					return new IOException(string.Format(CultureInfo.CurrentCulture, Resources.Error_CanNotDecompressFile, currentFile));
				case FDIERROR_RESERVE_MISMATCH:
					return new InvalidDataException(Resources.Error_ReserveMismatch);
				case FDIERROR_WRONG_CABINET:
					return new InvalidDataException(Resources.Error_WrongCabinet);
				case FDIERROR_USER_ABORT:
					return new OperationCanceledException(Resources.Error_UserAbort);
				default:
					return new IOException(Resources.Error_DecompressFail);
			}
		}
	}

	internal sealed class FileExtractedEventArgs : EventArgs
	{
		public FileExtractedEventArgs(string fileName)
		{
			FileName = fileName;
		}

		/// <summary>
		/// The full path of the extracted file.
		/// </summary>
		public string FileName { get; private set; }
	}
}
