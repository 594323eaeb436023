/*
 * Serializable view models: a list of reference items for the reference control, and file items
 * split into main and additional lists for the files control.
 */
using System;
using System.Collections.Generic;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    [Serializable]
    public class ReferenceControlContent
    {
        public List<ReferenceControlItem> References { get; } = new List<ReferenceControlItem>();
    }

    [Serializable]
    public class FileControlContent
    {
        public List<FileControlItem> MainFiles { get; } = new List<FileControlItem>();

        public List<FileControlItem> AdditionalFiles { get; } = new List<FileControlItem>();
    }
}
