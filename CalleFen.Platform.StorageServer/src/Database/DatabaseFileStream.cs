/*
 * Opens a SQL Server FILESTREAM value through the native OpenSqlFilestream call and exposes it as
 * a byte stream. The constructor gets a Win32 handle for the path and transaction context, then
 * wraps it in a FileStream. Each read, write, seek and length member forwards to that FileStream,
 * and Dispose closes the stream first and then the handle.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Database
{
    public sealed class DatabaseFileStream : IDisposable
    {
        private FileStream m_stream;
        private SafeFileHandle m_handle;

        public DatabaseFileStream(string path, byte[] tranContext, DatabaseFileStreamAccess access,
                DatabaseFileStreamOpenOptions options)
        {
            // The access and option enums are cast and passed unchanged, so their numbers must be
            // the ones the native call expects. A null context is sent with length 0, and the
            // allocation size is always 0.
            this.m_handle = OpenSqlFilestream(path, (uint)access, (uint)options, tranContext,
                    (uint)(tranContext == null ? 0 : tranContext.Length), 0);
            if (this.m_handle.IsInvalid)
            {
                // GetLastWin32Error is read straight after the failed call, which SetLastError =
                // true on the import allows.
                throw ExceptionHelper.CreateException(ErrorCodeEnum.CannotAcccessSQL, Resources.Error_OpenSqlFileStream,
                        path, Marshal.GetLastWin32Error());
            }

            // GetFileAccess gives the FileStream the same rights that were asked of the native
            // call.
            this.m_stream = new FileStream(this.m_handle, this.GetFileAccess(access));
        }

        [DllImport("sqlncli10.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle OpenSqlFilestream(string FilestreamPath,
                uint DesiredAccess,
                uint OpenOptions,
                byte[] FilestreamTransactionContext,
                uint FilestreamTransactionContextLength,
                long AllocationSize);

        /// <summary>
        /// Each field is nulled once closed, so a second Dispose does nothing; after Dispose the
        /// forwarding members throw NullReferenceException because m_stream is null.
        /// </summary>
        public void Dispose()
        {
            if (this.m_stream != null)
            {
                this.m_stream.Close();
                this.m_stream = null;
            }

            if (this.m_handle != null)
            {
                if (!this.m_handle.IsClosed)
                {
                    this.m_handle.Close();
                }

                this.m_handle = null;
            }
        }

        public long Length
        {
            get { return this.m_stream.Length; }
        }

        public long Position
        {
            get
            {
                return this.m_stream.Position;
            }

            set
            {
                this.m_stream.Position = value;
            }
        }

        public int Read(byte[] array, int offset, int count)
        {
            return this.m_stream.Read(array, offset, count);
        }

        public int ReadByte()
        {
            return this.m_stream.ReadByte();
        }

        public void Write(byte[] array, int offset, int count)
        {
            this.m_stream.Write(array, offset, count);
        }

        public void WriteByte(byte val)
        {
            this.m_stream.WriteByte(val);
        }

        public long Seek(long offset, SeekOrigin origin)
        {
            return this.m_stream.Seek(offset, origin);
        }

        public void SetLength(long val)
        {
            this.m_stream.SetLength(val);
        }

        /// <summary>
        /// Closes only the FileStream and keeps both fields, so Dispose can still run afterwards.
        /// </summary>
        public void Close()
        {
            this.m_stream.Close();
        }

        /// <summary>
        /// Any value other than the three named ones maps to ReadWrite.
        /// </summary>
        private FileAccess GetFileAccess(DatabaseFileStreamAccess access)
        {
            switch (access)
            {
                case DatabaseFileStreamAccess.Read:
                    return FileAccess.Read;

                case DatabaseFileStreamAccess.Write:
                    return FileAccess.Write;

                case DatabaseFileStreamAccess.ReadWrite:
                    return FileAccess.ReadWrite;

                default:
                    return FileAccess.ReadWrite;
            }
        }
    }
}
