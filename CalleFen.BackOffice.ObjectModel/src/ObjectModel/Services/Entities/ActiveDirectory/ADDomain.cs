/*
 * Wraps a domain's DirectoryEntry with only the base accessors; the saver compares two of these by
 * DistinguishedName to check that domains match.
 */
using System;
using System.DirectoryServices;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
    public sealed class ADDomain : ADEntryBase
    {
        public ADDomain(Func<DirectoryEntry> entryFunc)
            : base(entryFunc)
        {
        }

        public ADDomain(DirectoryEntry directoryEntry) 
            : this(() => directoryEntry)
        {
        }
	}
}
