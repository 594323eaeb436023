namespace CalleFen.Platform.Data.Metadata.CardModel
{
    public enum DataType
    {
        Int,
        Bool,
        DateTime,
        UniqueId,
        String,
        Unistring,
        Float,
        Decimal,
        Binary,
    }

    /// <summary>
    /// Bit flags that can be combined, for example Card | Section = 3. None is 0.
    /// </summary>
    [System.Flags]
    public enum FetchMode
    {
        None = 0,
        Card = 1,
        Section = 2,
        SubSection = 4,
        Level = 8, 
        Row = 16,
    }

    public enum FieldCopyBehavior
    {
        Null,
        Copy,
        CreateNew,
    }

    public delegate System.IO.Stream FileReferenceResolver(string fileName, System.IO.FileAccess fileAccess);

    /// <summary>
    /// Bit flags stored together, for example NotNull | Unique = 0x03.
    /// </summary>
    [System.Flags]
    public enum FieldFlags
    {
        None = 0,
        NotNull = 0x01,
        Unique = 0x02,
        NoSearch = 0x04,
        System = 0x08,
        ShownInUI = 0x10,
        UserDependent = 0x20,
        DeleteLinkedOnValueChange = 0x40,
        /// <summary>A key field of its section (part 011's full-text search leaves it out).</summary>
        Key = 0x80,
    }

    public enum FieldType
    {
        Int,
        Bool,
        DateTime,
        Date,
        Time,
        Enum,
        Bitmask,
        UniqueId,
        UserId,
        String,
        Unistring,
        FileId,
        Float,
        RefId,
        RefCardId, 
        Text,
        Unitext,
        Binary,
        Image,
        Sdid,
        Decimal,
        Variant,
    }

    public enum SectionType
    {
        Struct,
        Table,
        Tree,
        ExternalInfo,
    }

    /// <summary>
    /// Bit flags, for example SuppressSearch | NonCopyable = 0x24.
    /// </summary>
    [System.Flags]
    public enum SectionFlags
    {
        None = 0,
        ContainsProperties = 0x01,
        AllowsConcurrentAccess = 0x02,
        SuppressSearch = 0x04,
        ItemsSelectable = 0x08,
        LogOptional = 0x10,
        NonCopyable = 0x20,
        SimpleSecurity = 0x40,
        /// <summary>The section's rows hold no data of their own (part 011's security walk skips it).</summary>
        DontUseData = 0x80,
        /// <summary>The section is not stored in the database (part 011's full-text search skips it).</summary>
        NotSaveToDB = 0x100,
    }

    /// <summary>
    /// Card type flags; the values are the card type options stored in the database.
    /// </summary>
    [System.Flags]
    public enum CardFlags
    {
        None = 0,
        Dictionary = 0x01,
        NonCreatable = 0x02,
        NonViewable = 0x04,
        NonSearchable = 0x08,
        ShowLinked = 0x10,
        NoLockOnOpen = 0x20,
        UIExtention = 0x40,
        NoHardShortcuts = 0x80,
        FolderCard = 0x100,
        AlwaysRead = 0x200,
        Copyable = 0x400,
        SimpleSecurity = 0x800,
        CanBeTemplate = 0x1000,
        NonDeletable = 0x2000,
        ItemsSelectable = 0x4000,
        CustomXmlExport = 0x8000,
        NonArchivable = 0x01000000,
        NonReplicable = 0x02000000,
        ReplicateTemplatesOnly = 0x04000000,
        /// <summary>A card with no section data, whose child cards a procedure gives (part 011's security walk).</summary>
        VirtualCard = 0x08000000,
        /// <summary>A card type of versions (part 011's full-text search leaves it out).</summary>
        Versions = 0x10000000,
    }

    public enum TransformContentType
    {
        Text,
        Xml,
        Binary,
    }

    public enum TransformType
    {
        Xslt,
        InfoPath,
        Custom,
    }

    /// <summary>
    /// All is Weak | Hard | Auto = 7.
    /// </summary>
    [System.Flags]
    public enum LinkType
    {
        None = 0,
        Weak = 1,
        Hard = 2,
        Auto = 4,
        All = Weak | Hard | Auto,
    }

    /// <summary>
    /// All is ToCard | FromCard = 3.
    /// </summary>
    [System.Flags]
    public enum LinkDirection
    {
        None = 0,
        ToCard = 1,
        FromCard = 2,
        All = ToCard | FromCard,
    }

    public enum ReportParameterType
    {
        String,
        Integer,
        Double,
        DateTime,
        Bool,
        UniqueIdentifier,
        Text,
    }
}
