/*
 * Enums for navigator extensions, folders, commands, pickers and property pages. The [Flags] enums
 * use single-bit values combined with |, where None = 0 means no bit is set. The other enums are
 * plain codes, some with alias names that share a value.
 */
using System;

namespace CalleFen.Platform.Extensibility {

    /// <summary>
    /// Distinct bits, so User | Group = 3 selects both account kinds.
    /// </summary>
    [Flags]
    public enum NavPickerAccountTypes {
        None = 0,
        User = 1,
        Group = 2,
        Computer = 4,
    }

    /// <summary>
    /// Each Disable, Restrict and Enable option is its own bit, from 0x01 up to 0x2000.
    /// </summary>
    [Flags]
    public enum NavFolderTypeFlags {
        None = 0,
        DisableSubfolders = 0x01,
        DisableCards = 0x02,
        DisableDigest = 0x04,
        DisableAutorefresh = 0x08,
        DisableHighlightUnread = 0x10,
        DisablePropertiesEdit = 0x20,
        RestrictViews = 0x40,
        RestrictTemplates = 0x80,
        RestrictCardTypes = 0x100,
        RestrictFolderTypes = 0x200,
        EnableViewCycling = 0x400,
        EnableCustomRefresh = 0x800,
        EnableCardAutoCreation = 0x1000,
        EnableRegularCreation = 0x2000,
    }

    /// <summary>
    /// For example, Supported | Enabled = 3 marks a command as available and active.
    /// </summary>
    [Flags]
    public enum NavCommandStatus {
        None = 0,
        Supported = 0x1,
        Enabled = 0x2,
        Latched = 0x4,
        HideStandard = 0x08,
        // The names of the defaults of part 008's extensions (a command both hidden and disabled).
        Invisible = 0x10,
        Disabled = 0x20,
    }

    [Flags]
    public enum NavFolderControlFlags {
        None = 0,
        HideFolder = 0x1,
        HideUnreadCount = 0x2,
        DoNotAskChildren = 0x4,
    }

    /// <summary>
    /// Not flags: the aliases share their targets' values, e.g. ViewFolder == Folder == 2, so the
    /// value alone cannot tell which name was used.
    /// </summary>
    public enum NavFolderControlType {
        Unknown = 0,
        FoldersRoot = 1,
        Folder = 2,
        CardsRoot = 3,
        CardLibrary = 4,
        CardType = 5,
        SearchResults = 6,
        References = 7,
        RecycleBin = 8,
        // A folder whose views cycle, and the other names part 012's view card gives the same types.
        CyclingView = 9,
        ViewFolder = Folder,
        Cards = CardsRoot,
        CardLibFolder = CardLibrary,
        CardTypeFolder = CardType,
    };

    [Flags]
    public enum NavFolderTypeStyles {
        None = 0,
        View = 0x1,
        Card = 0x2,
        Url = 0x4,
        Digest = 0x8,
    }

    [Flags]
    public enum NavExtensionTypes {
        None = 0,
        VirtualFolder = 0x001,
        Report = 0x002,
        Command = 0x004,
        Event = 0x008,
        Picker = 0x010,
        Control = 0x020,
        PropertyPages = 0x040,
        CardTypes = 0x080,
        FolderTypes = 0x100,
        /// <summary>
        /// All = 0x1FF, the sum of the nine bits 0x001 through 0x100.
        /// </summary>
        All = 0x01FF,
    }

    [Flags]
    public enum NavCardTypeFlags {
        None = 0,
        Default = 0x1,
        Universal = 0x2,
        Group = 0x4,
        Type = 0x8,
        Library = 0x10,
    }

    [Flags]
    public enum NavCommandTypes {
        None = 0,
        Menu = 0x0001,
        ToolBar = 0x0002,
        Picture = 0x0004,
        Separator = 0x0008,
        Subcommand = 0x0010,
        ContextMenuFolder = 0x0020,
        ContextMenuCard = 0x0040,
        ContextMenuGrid = 0x0080,
        DropDownButton = 0x0100,
        DropDownMenu = 0x0200,
    }

    /// <summary>
    /// Plain sequential codes 0 to 6 that are not combined.
    /// </summary>
    public enum NavPickerNameFormat {
        Default = 0,
        Account = 1,
        Sid = 2,
        CommonName = 3,
        Class = 4,
        Full = 5,
        Locking = 6,
    }

    [Flags]
    public enum NavPropertyPageTypes {
        None = 0,
        Folder = 1,
        Card = 2,
        CardType = 4,
        /// <summary>
        /// All = 7 = Folder | Card | CardType.
        /// </summary>
        All = 7,
    }
}
