/*
 * Holds fixed section identifiers as static readonly Guids, grouped by card kind in nested
 * classes, so other code can refer to these sections by name instead of by literal values.
 */
using System;

namespace CalleFen.Platform.StorageServer.Constants
{
    internal static class SystemSections
    {
        public static class FolderCard
        {
            public static readonly Guid Folders = new Guid("{FE27631D-EEEA-4E2E-A04C-D4351282FB55}");
            public static readonly Guid Shortcuts = new Guid("{EB1D77DD-45BD-4A5E-82A7-A0E3B1EB1D74}");
        }

        public static class SearchCard
        {
            public static readonly Guid Queries = new Guid("{FB2AC41F-1911-4F7C-B631-18CFAEB311BD}");
        }
    }
}
