/*
 * Value structs for cursors: a cursor's ID, kind, flags and misc value, and a page of string data
 * with a compressed flag.
 */
using System;
using System.Data.SqlClient;

namespace CalleFen.Platform.StorageServer.Database
{
    internal struct CursorState
    {
        public Guid ID;
        public CursorKindEnum Type;
        public CursorFlagEnum Flags;
        public Int64 Misc;
    }

    internal struct CursorPage
    {
        public string Data;
        public bool Compressed;
    }
}
