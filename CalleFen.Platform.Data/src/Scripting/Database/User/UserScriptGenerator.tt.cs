namespace CalleFen.Platform.Data.Scripting.Database.User
{
    using CalleFen.Platform.Data.Metadata.CardModel;
    using System.CodeDom.Compiler;

    /// <summary>
    /// Provides generation of SQL scripts for user data.
    /// </summary>
    internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
    {
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void card_archive_guid(global::System.IO.TextWriter writer)
        {
            writer.Write(
@"
-- @InstanceID uniqueidentifier
-- @HasArchive bit
BEGIN
    SET NOCOUNT ON
");
if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {

            writer.Write(
@"
");
foreach (CardSection currentSection in (GetAllCardSections(card))) {
section = currentSection;

            writer.Write(
@"
    IF (@HasArchive = 0) BEGIN
        -- copy section rows to archive table
        INSERT ");
            writer.Write((GetSectionArchiveTableName(section)));
            writer.Write(
@" (
            RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tMain.RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,tMain.ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,tMain.ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,tMain.InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,tMain.SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tMain.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK)
        WHERE (tMain.InstanceID = @InstanceID)

");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
        -- copy section rows to archive table (user dependent)
        INSERT ");
            writer.Write((GetSectionUserArchiveTableName(section)));
            writer.Write(
@" (
            RowID
           ,UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tUserDep.RowID
           ,tUserDep.UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tUserDep.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionUserTableName(section)));
            writer.Write(
@" tUserDep WITH(NOLOCK)
        JOIN ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK) ON tUserDep.RowID = tMain.RowID
        WHERE (tMain.InstanceID = @InstanceID)
");
}
            writer.Write(
@"
    END

    -- delete section rows
    DELETE tMain WITH(ROWLOCK)
    FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain
    WHERE (tMain.InstanceID = @InstanceID)
");
}

            writer.Write(
@"
");
}

            writer.Write(
@"
END

");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void card_archive_guid_group(global::System.IO.TextWriter writer)
        {
            writer.Write(
@"
-- @GroupID GUID
-- @HasArchive bit
BEGIN
    SET NOCOUNT ON
");
if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {

            writer.Write(
@"
    DECLARE @ArchiveCards TABLE (InstanceID uniqueidentifier)

    INSERT @ArchiveCards (InstanceID)
    SELECT InstanceID
    FROM ");
            writer.Write((GetFullName("system.card_group")));
            writer.Write(
@" WITH(NOLOCK)
    WHERE GroupID = @GroupID
      AND CardTypeID = '");
            writer.Write((card.Id));
            writer.Write(
@"'
      AND Err = 0

");
foreach (CardSection currentSection in (GetAllCardSections(card))) {
section = currentSection;

            writer.Write(
@"
    IF (@HasArchive = 0) BEGIN
        -- copy section rows to archive table
        INSERT ");
            writer.Write((GetSectionArchiveTableName(section)));
            writer.Write(
@" (
            RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tMain.RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,tMain.ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,tMain.ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,tMain.InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,tMain.SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tMain.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK)
        JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID

");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
        -- copy section rows to archive table (user dependent)
        INSERT ");
            writer.Write((GetSectionUserArchiveTableName(section)));
            writer.Write(
@" (
            RowID
           ,UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tMain.RowID
           ,tMain.UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tMain.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionUserTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK)
        JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID
");
}
            writer.Write(
@"
    END

    -- delete section rows
    DELETE tMain WITH(ROWLOCK)
    FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain
    JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID

");
}

            writer.Write(
@"
");
}

            writer.Write(
@"
END

");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void card_copy_guid(global::System.IO.TextWriter writer)
        {
            writer.Write(
@"
-- no parameters
--
-- INPUT: CopyInstances (
--     InstanceID uniqueidentifier NOT NULL
--    ,NewInstanceID uniqueidentifier NOT NULL
-- )
--
-- INPUT: CopyCards (
--     InstanceID uniqueidentifier NOT NULL
--    ,NewInstanceID uniqueidentifier DEFAULT NEWID() NOT NULL
--    ,CardTypeID uniqueidentifier NULL
--    ,TopicID uniqueidentifier NULL
--    ,ParentID uniqueidentifier NULL
--    ,[Order] int NULL
-- )
--
-- INPUT: CopyFiles (
--     FileID uniqueidentifier NOT NULL
--     ,NewFileID uniqueidentifier DEFAULT NEWID() NOT NULL
-- )
BEGIN
    SET NOCOUNT ON

    DECLARE @IDs TABLE (
        OldID uniqueidentifier PRIMARY KEY NONCLUSTERED
       ,NewID uniqueidentifier
    )

    -- mapping of null guid to null guid
    INSERT @IDs (
        OldID
       ,NewID
    )
    VALUES (
        '00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
    )

    -- mapping of old instance to new intance
    INSERT @IDs (
        OldID
       ,NewID
    )
    SELECT
        tCopy.InstanceID
       ,tCopy.[NewInstanceID]
    FROM ");
            writer.Write((GetTempTableName("CopyInstances")));
            writer.Write(
@" tCopy

    -- copy section data
");
foreach (CardSection currentSection in (GetAllCardSections(card))) {
section = currentSection;
if (!IsSectionFlagSet(section, "NonCopyable")) {

            writer.Write(
@"
    -- selecting all rowid in the section to id-table and generating new ids
    INSERT @IDs (
        OldID
       ,NewID
    )
    SELECT
        tData.RowID
       ,NEWID()
    FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tData WITH(NOLOCK)
    JOIN ");
            writer.Write((GetTempTableName("CopyInstances")));
            writer.Write(
@" tCopy ON tData.InstanceID = tCopy.InstanceID

    -- copy section rows
    INSERT ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" WITH(ROWLOCK) (
         RowID
        ,InstanceID
        ,ParentRowID
        ,ParentTreeRowID");
if (IsSecureSection(section)) {
            writer.Write(
@"
        ,SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
            writer.Write(
@"
        ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
            writer.Write(
@"
    )
    SELECT
         tRow.NewID
        ,tCopy.[NewInstanceID]");
if (IsChildSection(section)) {
            writer.Write(
@"
        ,tParent.NewID");
} else {
            writer.Write(
@"
        ,'00000000-0000-0000-0000-000000000000'");
}
if (IsTreeSection(section)) {
            writer.Write(
@"
        ,tParentTree.NewID");
} else {
            writer.Write(
@"
        ,'00000000-0000-0000-0000-000000000000'");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
        ,tData.SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldCopyBehaviorEquals(field, "Null")
    || IsUniqueField(field)) {
            writer.Write(
@"
        ,NULL");
} else if (IsFieldCopyBehaviorEquals(field, "CreateNew")
    && IsFieldTypeEquals(field, "RefCardId")) {
            writer.Write(
@"
        ,ISNULL(tCards");
            writer.Write((field.Name));
            writer.Write(
@".[NewInstanceID], tData.[");
            writer.Write((field.Name));
            writer.Write(
@"])");
} else if (IsFieldCopyBehaviorEquals(field, "CreateNew")
    && IsFieldTypeEquals(field, "FileId")) {
            writer.Write(
@"
        ,ISNULL(tFiles");
            writer.Write((field.Name));
            writer.Write(
@".[NewFileID], tData.[");
            writer.Write((field.Name));
            writer.Write(
@"])");
} else {
            writer.Write(
@"
        ,tData.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
    FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tData WITH(NOLOCK)
    JOIN ");
            writer.Write((GetTempTableName("CopyInstances")));
            writer.Write(
@" tCopy ON tData.InstanceID = tCopy.InstanceID
    JOIN @IDs tRow ON tData.RowID = tRow.OldID");
if (IsChildSection(section)) {
            writer.Write(
@"
    JOIN @IDs tParent ON tData.ParentRowID = tParent.OldID");
}
if (IsTreeSection(section)) {
            writer.Write(
@"
    JOIN @IDs tParentTree ON tData.ParentTreeRowID = tParentTree.OldID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldCopyBehaviorEquals(field, "CreateNew")) {
if (IsFieldTypeEquals(field, "RefCardId")) {
            writer.Write(
@"
    LEFT JOIN ");
            writer.Write((GetTempTableName("CopyCards")));
            writer.Write(
@" tCards");
            writer.Write((field.Name));
            writer.Write(
@"
        ON tData.[");
            writer.Write((field.Name));
            writer.Write(
@"] = tCards");
            writer.Write((field.Name));
            writer.Write(
@".InstanceID");
}
if (IsFieldTypeEquals(field, "FileId")) {
            writer.Write(
@"
    LEFT JOIN ");
            writer.Write((GetTempTableName("CopyFiles")));
            writer.Write(
@" tFiles");
            writer.Write((field.Name));
            writer.Write(
@"
        ON tData.[");
            writer.Write((field.Name));
            writer.Write(
@"] = tFiles");
            writer.Write((field.Name));
            writer.Write(
@".FileID");
}
}
}
            writer.Write(
@"

");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
    -- copy section rows (user dependent)
    INSERT ");
            writer.Write((GetSectionUserTableName(section)));
            writer.Write(
@" WITH(ROWLOCK) (
         RowID
        ,UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
        ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
    )
    SELECT
         tRow.NewID
        ,tData.UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
        ,tData.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
    FROM ");
            writer.Write((GetSectionUserTableName(section)));
            writer.Write(
@" tData WITH(NOLOCK)
    JOIN @IDs tRow ON tData.RowID = tRow.OldID
");
}
            writer.Write(
@"

");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (MustCreateLinkOnFieldCopy(field)) {
            writer.Write(
@"
    -- case when weak and hard links are present
    INSERT ");
            writer.Write((GetFullName("system.links")));
            writer.Write(
@" WITH(ROWLOCK) (
        RowID
       ,FieldID
       ,SourceCardID
       ,DestinationCardID
       ,Type
    )
    SELECT
        tData.RowID
       ,'");
            writer.Write((field.Id));
            writer.Write(
@"'
       ,tData.InstanceID
       ,tData.[");
            writer.Write((field.Name));
            writer.Write(
@"]
       ,");
            writer.Write((GetFieldRefKind(field)));
            writer.Write(
@"
    FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tData WITH(NOLOCK)
    JOIN ");
            writer.Write((GetTempTableName("CopyInstances")));
            writer.Write(
@" tCopy ON tData.InstanceID = tCopy.[NewInstanceID]
    WHERE (tData.[");
            writer.Write((field.Name));
            writer.Write(
@"] IS NOT NULL)
");
}
}
            writer.Write(
@"
");
}
}

            writer.Write(
@"

    -- update section references
");
foreach (CardSection currentSection in (GetAllCardSections(card))) {
section = currentSection;
if (!IsSectionFlagSet(section, "NonCopyable")) {

            writer.Write(
@"
");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldTypeEquals(field, "RefId")) {
            writer.Write(
@"
    UPDATE tData WITH(ROWLOCK)
    SET [");
            writer.Write((field.Name));
            writer.Write(
@"] = tRef.NewID
    FROM ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tData
    JOIN ");
            writer.Write((GetTempTableName("CopyInstances")));
            writer.Write(
@" tCopy ON tData.InstanceID = tCopy.[NewInstanceID]
    JOIN @IDs tRef ON tData.[");
            writer.Write((field.Name));
            writer.Write(
@"] = tRef.OldID
");
}
}
            writer.Write(
@"
");
}
}

            writer.Write(
@"
END

");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void card_dearchive_guid(global::System.IO.TextWriter writer)
        {
            writer.Write(
@"
-- @InstanceID uniqueidentifier
-- @HasArchive bit
BEGIN
    SET NOCOUNT ON
");
if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {

            writer.Write(
@"
");
foreach (CardSection currentSection in (GetAllCardSections(card))) {
section = currentSection;

            writer.Write(
@"
     -- copy section rows to archive table
        INSERT ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" (
            RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tMain.RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,tMain.ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,tMain.ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,tMain.InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,tMain.SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tMain.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionArchiveTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK)
        WHERE (tMain.InstanceID = @InstanceID)

");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
        -- copy section rows to archive table (user dependent)
        INSERT ");
            writer.Write((GetSectionUserTableName(section)));
            writer.Write(
@" (
            RowID
           ,UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tUserDep.RowID
           ,tUserDep.UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tUserDep.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionUserArchiveTableName(section)));
            writer.Write(
@" tUserDep WITH(NOLOCK)
        JOIN ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK) ON tUserDep.RowID = tMain.RowID
        WHERE (tMain.InstanceID = @InstanceID)
");
}
            writer.Write(
@"

    IF (@HasArchive = 0) BEGIN
        -- delete archive rows
        DELETE tMain WITH(ROWLOCK)
        FROM ");
            writer.Write((GetSectionArchiveTableName(section)));
            writer.Write(
@" tMain
        WHERE (tMain.InstanceID = @InstanceID)
");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
        -- delete archive rows (user dependent)
        DELETE tUserDep WITH(ROWLOCK)
        FROM ");
            writer.Write((GetSectionUserArchiveTableName(section)));
            writer.Write(
@" tUserDep
        JOIN ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK) ON tUserDep.RowID = tMain.RowID
        WHERE (tMain.InstanceID = @InstanceID)
");
}
            writer.Write(
@"
    END
");
}

            writer.Write(
@"
");
}

            writer.Write(
@"
END

");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void card_dearchive_guid_group(global::System.IO.TextWriter writer)
        {
            writer.Write(
@"
-- @GroupID GUID
-- @HasArchive bit
BEGIN
    SET NOCOUNT ON
");
if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {

            writer.Write(
@"
    DECLARE @ArchiveCards TABLE (InstanceID uniqueidentifier)

    INSERT @ArchiveCards (InstanceID)
    SELECT InstanceID
    FROM ");
            writer.Write((GetFullName("system.card_group")));
            writer.Write(
@" WITH(NOLOCK)
    WHERE GroupID = @GroupID
      AND CardTypeID = '");
            writer.Write((card.Id));
            writer.Write(
@"'
      AND Err = 0

");
foreach (CardSection currentSection in (GetAllCardSections(card))) {
section = currentSection;

            writer.Write(
@"
     -- copy section rows to archive table
        INSERT ");
            writer.Write((GetSectionMainTableName(section)));
            writer.Write(
@" (
            RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tMain.RowID");
if (IsTreeSection(section)) {
            writer.Write(
@"
           ,tMain.ParentTreeRowID");
}
if (IsChildSection(section)) {
            writer.Write(
@"
           ,tMain.ParentRowID");
}
if (!IsCardFlagSet(card, "Dictionary")) {
            writer.Write(
@"
           ,tMain.InstanceID");
}
if (IsSecureSection(section)) {
            writer.Write(
@"
           ,tMain.SDID");
}
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (!IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tMain.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionArchiveTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK)
        JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID

");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
        -- copy section rows to archive table (user dependent)
        INSERT ");
            writer.Write((GetSectionUserTableName(section)));
            writer.Write(
@" (
            RowID
           ,UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        )
        SELECT
            tMain.RowID
           ,tMain.UserID");
foreach (SectionField currentField in (section.Fields)) {
field = currentField;
if (IsFieldFlagSet(field, "UserDependent")) {
            writer.Write(
@"
           ,tMain.[");
            writer.Write((field.Name));
            writer.Write(
@"]");
}
}
            writer.Write(
@"
        FROM ");
            writer.Write((GetSectionUserArchiveTableName(section)));
            writer.Write(
@" tMain WITH(NOLOCK)
        JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID
");
}
            writer.Write(
@"

    IF (@HasArchive = 0) BEGIN
        -- delete archive rows
        DELETE tMain WITH(ROWLOCK)
        FROM ");
            writer.Write((GetSectionArchiveTableName(section)));
            writer.Write(
@" tMain
        JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID

");
if (SectionHasUserDependentFields(section)) {
            writer.Write(
@"
        -- delete archive rows (user dependent)
        DELETE tMain WITH(ROWLOCK)
        FROM ");
            writer.Write((GetSectionUserArchiveTableName(section)));
            writer.Write(
@" tMain
        JOIN @ArchiveCards tCards ON tMain.InstanceID = tCards.InstanceID
");
}
            writer.Write(
@"
    END
");
}

            writer.Write(
@"
");
}

            writer.Write(
@"
END

");
        }
    }
}
