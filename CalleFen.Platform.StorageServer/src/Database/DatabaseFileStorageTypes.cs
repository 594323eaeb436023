/*
 * Enums for file storage: field or FileStream storage, plus access modes and open options for
 * FileStream use.
 */
using System;

namespace CalleFen.Platform.StorageServer.Database
{
    public enum DatabaseFileStorageTypes
    {
        Field = 0,
        FileStream = 1
    }

    [Flags]
    public enum DatabaseFileStreamAccess
    {
        Read = 0,
        Write = 1,
        ReadWrite = 2
    }

    [Flags]
    public enum DatabaseFileStreamOpenOptions
    {
        /// <summary>
        /// Each option is a distinct power of two, so several combine with bitwise OR; NoFlags is
        /// zero.
        /// </summary>
        NoFlags = 0,
        OpenAsync = 1,
        OpenNoBuffering = 2,
        OpenNoWriteThrough = 4,
        OpenSequentialScan = 8,
        OpenRandomAccess = 16
    }
}
