using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.SymbolStore;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

using CalleFen.Platform.Data.Metadata.CardModel;


namespace CalleFen.Platform.Data.Scripting.Database.User
{
	/// <summary>
	/// Stencil source code. Compiles into the UserScriptGenerator class.
	/// </summary>
	internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
	{
		#region StencilGenerator generated code

		/// <summary>
		/// This method execution stub should be never called directly. 
		/// You should edit this method implementation in the source
		/// *.stencil file. The source file will be used to produce managed
		/// code using the CalleFen.Platform.StencilGenerator.
		/// </summary>
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void card_uninstall_guid( TextWriter writer) {
				writer.Write(@"
-- no parameters
BEGIN
    SET NOCOUNT ON

    -- remove fulltext objects
    IF ((SELECT FULLTEXTSERVICEPROPERTY('IsFulltextInstalled')) = 1) AND
        (OBJECT_ID ('");
				writer.Write( GetFullName("system.search_drop_ft_catalog"));
				writer.Write(@"') IS NOT NULL)
    BEGIN
        IF (SELECT FULLTEXTCATALOGPROPERTY('");
				writer.Write( GetCardFTCatalogName(card));
				writer.Write(@"', 'ItemCount')) IS NOT NULL
            EXECUTE ");
				writer.Write( GetFullName("system.search_drop_ft_catalog"));
				writer.Write(" '");
				writer.Write( GetCardFTCatalogName(card));
				writer.Write(@"'
    END

    -- remove foreign key constraints
    DECLARE @FKeyId int
    DECLARE @ConstId int
    DECLARE @Sql nvarchar(4000)
    DECLARE @Error int

    DECLARE ConstCursor CURSOR FAST_FORWARD FOR
        SELECT [fkeyid], [constid]
        FROM [dbo].[sysreferences] WITH(NOLOCK)
        WHERE [rkeyid] IN (
            0");
			foreach (CardSection it in GetAllCardSections(card)) {
				 section = it;
				writer.Write(@"
           ,OBJECT_ID('");
				writer.Write( GetSectionMainTableName(section));
				writer.Write(@"')");
			}
			writer.Write(@"
        )

    OPEN ConstCursor
    FETCH NEXT FROM ConstCursor INTO @FKeyId, @ConstId

    WHILE (@@FETCH_STATUS = 0) BEGIN
        SELECT @Sql = N'ALTER TABLE [dbo].[' + OBJECT_NAME(@FKeyId) + N'] DROP CONSTRAINT [' + OBJECT_NAME(@ConstId) + N']'

        EXEC @Error = [dbo].[sp_executesql] @Sql
        IF (@Error <> 0)
            RETURN @Error

        FETCH NEXT FROM ConstCursor INTO @FKeyId, @ConstId
    END

    CLOSE ConstCursor
    DEALLOCATE ConstCursor

    -- get all card instances
    DECLARE @Cards TABLE (
        InstanceID uniqueidentifier
    )

    INSERT @Cards (InstanceID)
    SELECT InstanceID
    FROM ");
				writer.Write( GetFullName("system.view_instances"));
				writer.Write(@" WITH(NOLOCK)
    WHERE CardTypeID = '");
				writer.Write( card.Id);
				writer.Write(@"'

    -- get child cards
    CREATE TABLE ");
				writer.Write( GetTempTableName("SourceLinks"));
				writer.Write(@" (
        RowID uniqueidentifier NOT NULL
       ,FieldID uniqueidentifier NOT NULL
       ,SourceCardID uniqueidentifier NULL
    )

    INSERT ");
				writer.Write( GetTempTableName("SourceLinks"));
				writer.Write(@" (
        RowID
       ,FieldID
       ,SourceCardID
    )
    SELECT
        tLinks.RowID
       ,tLinks.FieldID
       ,tLinks.SourceCardID
    FROM @Cards tCards
    JOIN ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tLinks WITH(NOLOCK)
        ON (tLinks.DestinationCardID = tCards.InstanceID)
       AND (tLinks.Type IN (1,4)) -- weak and auto links

    -- clear links
    EXEC ");
				writer.Write( GetFullName("system.card_clear_source_links"));
				writer.Write(@"

    -- get child files
    DECLARE @IDs TABLE (
        FileID uniqueidentifier
       ,BinaryID uniqueidentifier
    )

    INSERT @IDs (
        FileID
       ,BinaryID
    )
    SELECT
        FileID
       ,BinaryID
    FROM ");
				writer.Write( GetFullName("system.view_files"));
				writer.Write(@" tFiles
    JOIN @Cards tCards ON tFiles.OwnerCardID = tCards.InstanceID

    -- remove locks on cards
    DELETE tLock
    FROM ");
				writer.Write( GetFullName("system.locks"));
				writer.Write(@" tLock WITH(ROWLOCK)
    JOIN @Cards tCards ON tLock.ResourceID = tCards.InstanceID

    -- remove locks on child files
    DELETE tLock
    FROM ");
				writer.Write( GetFullName("system.locks"));
				writer.Write(@" tLock WITH(ROWLOCK)
    JOIN @IDs tIDs ON tLock.ResourceID = tIDs.FileID

    -- remove child crypto objects
    DELETE tCrypto
    FROM ");
				writer.Write( GetFullName("system.crypto"));
				writer.Write(@" tCrypto WITH(ROWLOCK)
    JOIN @IDs tIDs ON tCrypto.ID = tIDs.FileID

    -- remove child files
    DELETE tFiles
    FROM ");
				writer.Write( GetFullName("system.files"));
				writer.Write(@" tFiles WITH(ROWLOCK)
    JOIN @IDs tIDs ON tFiles.FileID = tIDs.FileID

    DELETE tFiles
    FROM ");
				writer.Write( GetFullName("system.files_archive"));
				writer.Write(@" tFiles WITH(ROWLOCK)
    JOIN @IDs tIDs ON tFiles.FileID = tIDs.FileID

    -- remove file binaries
    DELETE tBin
    FROM ");
				writer.Write( GetFullName("system.binaries"));
				writer.Write(@" tBin WITH(ROWLOCK)
    JOIN @IDs tIDs ON tBin.ID = tIDs.BinaryID

    DELETE tBin
    FROM ");
				writer.Write( GetFullName("system.binaries_archive"));
				writer.Write(@" tBin WITH(ROWLOCK)
    JOIN @IDs tIDs ON tBin.ID = tIDs.BinaryID

    -- remove links
    DELETE tLinks
    FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tLinks WITH(ROWLOCK)
    JOIN @Cards tCards ON tLinks.SourceCardID = tCards.InstanceID

    DELETE tLinks
    FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tLinks WITH(ROWLOCK)
    JOIN @Cards tCards ON tLinks.DestinationCardID = tCards.InstanceID

    -- remove card instances (rows from dvsys_sections will be deleted by foreign key constraint)
    DELETE tInst
    FROM ");
				writer.Write( GetFullName("system.instances"));
				writer.Write(@" tInst WITH(ROWLOCK)
    JOIN @Cards tCards ON tInst.InstanceID = tCards.InstanceID

    DELETE tInst
    FROM ");
				writer.Write( GetFullName("system.instances_archive"));
				writer.Write(@" tInst WITH(ROWLOCK)
    JOIN @Cards tCards ON tInst.InstanceID = tCards.InstanceID

    DELETE tDate
    FROM ");
				writer.Write( GetFullName("system.instances_date"));
				writer.Write(@" tDate WITH(ROWLOCK)
    JOIN @Cards tCards ON tDate.InstanceID = tCards.InstanceID

    DELETE tRead
    FROM ");
				writer.Write( GetFullName("system.instances_read"));
				writer.Write(@" tRead WITH(ROWLOCK)
    JOIN @Cards tCards ON tRead.InstanceID = tCards.InstanceID

    -- prepare changed cards table
    CREATE TABLE ");
				writer.Write( GetTempTableName("ChangedCards"));
				writer.Write(@" (
        InstanceID uniqueidentifier NOT NULL
       ,CardTypeID uniqueidentifier NOT NULL
    )

    INSERT ");
				writer.Write( GetTempTableName("ChangedCards"));
				writer.Write(@" (
        InstanceID
       ,CardTypeID
    )
    SELECT
        tInst.InstanceID
       ,tInst.CardTypeID
    FROM ");
				writer.Write( GetTempTableName("SourceLinks"));
				writer.Write(@" tSrcLinks
    JOIN ");
				writer.Write( GetFullName("system.instances"));
				writer.Write(@" tInst WITH(NOLOCK) ON tInst.InstanceID = tSrcLinks.SourceCardID

    -- update changed date on Source cards
    EXEC ");
				writer.Write( GetFullName("system.card_changed_group"));
				writer.Write(@" NULL

    -- remove strings (from card definition)
    DELETE ");
				writer.Write( GetFullName("system.strings"));
				writer.Write(@" WITH(ROWLOCK)
    WHERE ParentID = '");
				writer.Write( card.Id);
				writer.Write(@"'

    -- remove card definition
    DELETE ");
				writer.Write( GetFullName("system.carddefs"));
				writer.Write(@" WITH(ROWLOCK)
    WHERE CardTypeID = '");
				writer.Write( card.Id);
				writer.Write(@"'

    -- drop helper tables
    DROP TABLE ");
				writer.Write( GetTempTableName("ChangedCards"));
				writer.Write(@"
    DROP TABLE ");
				writer.Write( GetTempTableName("SourceLinks"));
				writer.Write(@"

    -- drop procedures & functions
    IF (OBJECT_ID('");
				writer.Write( GetProcName("card_uninstall", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("card_uninstall", card.Id));
				writer.Write(@"
");
				if (!IsCardFlagSet(card, "Dictionary")) {
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("card_copy", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("card_copy", card.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("card_fetch_child_objects", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("card_fetch_child_objects", card.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("card_delete", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("card_delete", card.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetGroupProcName("card_delete", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetGroupProcName("card_delete", card.Id));
				writer.Write(@"
");
					if (!IsCardFlagSet(card, "NonArchivable")) {
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("card_archive", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("card_archive", card.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetGroupProcName("card_archive", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetGroupProcName("card_archive", card.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("card_dearchive", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("card_dearchive", card.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetGroupProcName("card_dearchive", card.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetGroupProcName("card_dearchive", card.Id));
				writer.Write(@"
");
	}}
				writer.Write(@"
");
			foreach (CardSection it in GetAllCardSections(card)) {
				 subSection = it;
				writer.Write(@"
");
					if (IsSecureSection(subSection)) {
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("section_get_rows_sdids", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("section_get_rows_sdids", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("section_get_rows_sds", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("section_get_rows_sds", subSection.Id));
				writer.Write(@"
");
	}
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_create", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_create", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_set_data", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_set_data", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_get_data", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_get_data", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_get_info", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_get_info", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_get_hierarchy", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_get_hierarchy", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_delete", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_delete", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_move", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_move", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_copy", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_copy", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("section_get_rows_data", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("section_get_rows_data", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetProcName("row_check_delete", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP PROCEDURE ");
				writer.Write( GetProcName("row_check_delete", subSection.Id));
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetFuncName("row_get_child_ids", subSection.Id));
				writer.Write(@"') IS NOT NULL)
        DROP FUNCTION ");
				writer.Write( GetFuncName("row_get_child_ids", subSection.Id));
				writer.Write(@"
");
			}
			writer.Write(@"

    -- drop tables
");
			foreach (CardSection it in GetAllCardSections(card)) {
				 subSection = it;
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetSectionMainTableName(subSection));
				writer.Write(@"') IS NOT NULL)
        DROP TABLE ");
				writer.Write( GetSectionMainTableName(subSection));
				writer.Write(@"
");
					if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetSectionArchiveTableName(subSection));
				writer.Write(@"') IS NOT NULL)
        DROP TABLE ");
				writer.Write( GetSectionArchiveTableName(subSection));
				writer.Write(@"
");
	}
				writer.Write(@"
");
					if (SectionHasUserDependentFields(subSection)) {
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetSectionUserTableName(subSection));
				writer.Write(@"') IS NOT NULL)
        DROP TABLE ");
				writer.Write( GetSectionUserTableName(subSection));
				writer.Write(@"
");
						if (!IsCardFlagSet(card, "Dictionary, NonArchivable")) {
				writer.Write(@"
    IF (OBJECT_ID('");
				writer.Write( GetSectionUserArchiveTableName(subSection));
				writer.Write(@"') IS NOT NULL)
        DROP TABLE ");
				writer.Write( GetSectionUserArchiveTableName(subSection));
				writer.Write(@"
");
	}
				writer.Write(@"
");
	}
				writer.Write(@"
");
			}
			writer.Write(@"
END
");
		}

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_check_delete( TextWriter writer) {
				writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @RowID uniqueidentifier
-- @LockedChildren bit = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    -- find row
    DECLARE @InstanceID uniqueidentifier

    SELECT @InstanceID = InstanceID
    FROM ");
				writer.Write( GetSectionMainTableName(section));
				writer.Write(@" WITH(NOLOCK)
    WHERE (RowID = @RowID)

    IF (@@ROWCOUNT = 0)
        RETURN 0x543 -- Invalid row

    -- check card status
    DECLARE @Error int
    SELECT @Error = ");
				writer.Write( GetFullName("system.card_check_status"));
				writer.Write(@"(@UserID, @SessionID, @InstanceID, 1)
    IF (@Error <> 0)
        RETURN @Error

    -- get child rows
    DECLARE @RowsTable TABLE (
        RowID uniqueidentifier PRIMARY KEY");
				if (IsSecureSection(section)) {
				writer.Write(@"
       ,SDID uniqueidentifier");
	}
				writer.Write(@"
    )

    INSERT INTO @RowsTable (
        RowID");
				if (IsSecureSection(section)) {
				writer.Write(@"
       ,SDID");
	}
				writer.Write(@"
    )
    SELECT
        RowID");
				if (IsSecureSection(section)) {
				writer.Write(@"
       ,SDID");
	}
				writer.Write(@"
    FROM ");
				writer.Write( GetFuncName("row_get_child_ids", section.Id));
				writer.Write(@"(@RowID, 1, 1)

    -- check locked rows
    IF EXISTS (
        SELECT tRows.RowID
        FROM @RowsTable tRows
        JOIN ");
				writer.Write( GetFullName("system.locks"));
				writer.Write(@" tLocks WITH(NOLOCK) ON (tLocks.ResourceID = tRows.RowID)
    )
    BEGIN
        SET @LockedChildren = 1
        RETURN 0
    END

    -- fetch child rows
    SELECT
        RowID");
				if (IsSecureSection(section)) {
				writer.Write(@"
       ,SDID");
	}
				writer.Write(@"
    FROM @RowsTable

");
				if (SectionHasNestedLinks(section)) {
				writer.Write(@"
    -- declare table to store instance identifiers
    DECLARE @CardsTable TABLE (
        InstanceID uniqueidentifier
       ,Level int
    )

    -- fetch cards referenced by hard links from the current row
    DECLARE @Level int
    SET @Level = 0

    INSERT @CardsTable (
        InstanceID
       ,Level
    )
    SELECT
        tLinks.DestinationCardID
       ,@Level
    FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tLinks WITH(NOLOCK)
    JOIN @RowsTable tRows ON tLinks.RowID = tRows.RowID
    WHERE (tLinks.Type = 2)   -- Hard
      AND (
              (
                  SELECT COUNT(*)
                  FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tOurLinks WITH(NOLOCK)
                  JOIN @RowsTable tOurRows ON tOurLinks.RowID = tOurRows.RowID
                  WHERE (tOurLinks.DestinationCardID = tLinks.DestinationCardID)
                    AND (tOurLinks.Type = 2)    -- Hard
              )
              =
              (
                  SELECT COUNT(*)
                  FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tAllLinks WITH(NOLOCK)
                  WHERE (tAllLinks.DestinationCardID = tLinks.DestinationCardID)
                    AND (tAllLinks.Type = 2)    -- Hard
              )
          )

    -- fetch cards referenced recursively
    WHILE (@@ROWCOUNT > 0) BEGIN
        SET @Level = @Level + 1

        INSERT @CardsTable (
            InstanceID
           ,Level
        )
        SELECT
            tLinks.DestinationCardID
           ,@Level
        FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tLinks WITH(NOLOCK)
        JOIN @CardsTable tCards ON tLinks.SourceCardID = tCards.InstanceID
        LEFT JOIN @CardsTable tExisting ON tExisting.InstanceID = tLinks.DestinationCardID
        WHERE (tCards.Level = @Level - 1)
          AND (tLinks.Type = 2)   -- Hard
          AND (tExisting.InstanceID IS NULL)
          AND (
                  (
                      SELECT COUNT(*)
                      FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tOurLinks WITH(NOLOCK)
                      JOIN @CardsTable tOurCards ON tOurLinks.SourceCardID = tOurCards.InstanceID
                      WHERE (tOurLinks.DestinationCardID = tLinks.DestinationCardID)
                        AND (tOurLinks.Type = 2)    -- Hard
                  )
                  =
                  (
                      SELECT COUNT(*)
                      FROM ");
				writer.Write( GetFullName("system.links"));
				writer.Write(@" tAllLinks WITH(NOLOCK)
                      WHERE (tAllLinks.DestinationCardID = tLinks.DestinationCardID)
                        AND (tAllLinks.Type = 2)    -- Hard
                  )
              )
    END

    -- check locked cards
    SET @LockedChildren = 0

    IF EXISTS (
        -- use ResourceOwner index on dvsys_locks table
        SELECT tCards.InstanceID
        FROM @CardsTable tCards
        JOIN ");
				writer.Write( GetFullName("system.locks"));
				writer.Write(@" tLocks WITH(NOLOCK) ON tLocks.ResourceID = tCards.InstanceID
        )
    OR EXISTS (
        -- use ParentOwner index on dvsys_locks table
        SELECT tCards.InstanceID
        FROM @CardsTable tCards
        JOIN ");
				writer.Write( GetFullName("system.locks"));
				writer.Write(@" tLocks WITH(NOLOCK) ON tLocks.InstanceID = tCards.InstanceID
        )
    BEGIN
        SET @LockedChildren = 1
        RETURN 0
    END

    -- return linked cards that should be deleted with the row
    SELECT DISTINCT tCards.InstanceID
    FROM @CardsTable tCards
");
	}
				writer.Write(@"
END

");
		}
        #endregion

	}
}
