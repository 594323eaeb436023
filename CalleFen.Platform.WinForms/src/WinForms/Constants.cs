/*
 * Holds fixed names and identifiers used across the WinForms layer: a system field alias, two
 * context words for dates, and GUIDs for the folder card, the settings card and three settings
 * sections.
 */
using System;

namespace CalleFen.Platform.WinForms
{
    static class Constants
    {
        public static readonly string SystemField_ArchiveState = "ArchiveState";

        public static readonly string ContextWord_Date_Today = "Today";
        public static readonly string ContextWord_Date_Now = "Now";

        /// <summary>
        /// These are static readonly rather than const because a Guid value cannot be declared
        /// const in C#.
        /// </summary>
        public static readonly Guid FolderCardId = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");
        public static readonly Guid SettingsCardId = new Guid("80DE828B-86CA-4824-B5E1-E1E2D2CC1CFF");
        public static readonly Guid SettingsExtensionsSectionId = new Guid("641F6AFF-1187-491A-98D5-A735A6F97204");
        public static readonly Guid SettingsGroupsSectionId = new Guid("C9185C66-5104-45C2-A0A0-18787E69DC50");
        public static readonly Guid SettingsValuesSectionId = new Guid("42BFBCAD-0407-4452-B60D-D1195CE035A1");
    }
}
