/*
 * Five database archive states, numbered 0 to 4 with Single first.
 */
using System;
using System.Data.SqlClient;

namespace CalleFen.Platform.StorageServer.Database
{
	public enum DatabaseArchiveStates
	{
		Single = 0,
		Archive,
		WithArchive,
        WithDetachedArchive,
		DetachedArchive
	}
}
