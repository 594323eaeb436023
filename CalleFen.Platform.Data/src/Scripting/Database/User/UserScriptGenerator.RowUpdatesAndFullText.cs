using System.CodeDom.Compiler;
using System.IO;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
	internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
	{
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_move(TextWriter writer)
		{
			writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @SessionID uniqueidentifier\r\n-- @RowID uniqueidentifier\r\n-- @NewParentRowID uniqueidentifier\r\n-- @NewParentTreeRowID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- find row\r\n    DECLARE @InstanceID uniqueidentifier\r\n    DECLARE @ParentRowID uniqueidentifier\r\n    DECLARE @ParentTreeRowID uniqueidentifier\r\n\r\n    SELECT\r\n        @InstanceID = InstanceID\r\n       ,@ParentRowID = ParentRowID\r\n       ,@ParentTreeRowID = ParentTreeRowID\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n    WHERE (RowID = @RowID)\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- Invalid row\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(@UserID, @SessionID, @InstanceID, 1)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    IF (");
			writer.Write(GetFullName("system.is_locked"));
			writer.Write("(@UserID, @SessionID, @RowID) = 1)\r\n        RETURN 0x603 -- Row locked\r\n\r\n");
			if (IsTreeSection(section))
			{
				writer.Write("\r\n    -- check circular references\r\n    IF EXISTS (\r\n        SELECT RowID FROM ");
				writer.Write(GetFuncName("row_get_child_ids", section.Id));
				writer.Write("(@RowID, 1, 0)\r\n        WHERE (RowID = @NewParentTreeRowID)\r\n    )\r\n    BEGIN\r\n        RETURN 0x548 -- Bad parent\r\n    END\r\n");
			}
			writer.Write("\r\n\r\n    -- change row parent\r\n    UPDATE tData WITH(ROWLOCK)\r\n    SET\r\n        ParentRowID = @NewParentRowID\r\n       ,ParentTreeRowID = @NewParentTreeRowID\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" tData\r\n    WHERE (tData.RowID = @RowID)\r\n\r\n    -- mark card as changed\r\n    EXEC ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(" @UserID, @InstanceID\r\nEND\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_set_data(TextWriter writer)
		{
			writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @SessionID uniqueidentifier\r\n-- @RowID uniqueidentifier\r\n-- @BitMask AS binary()\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- find row\r\n    DECLARE @InstanceID uniqueidentifier\r\n    DECLARE @ParentRowID uniqueidentifier\r\n    DECLARE @ParentTreeRowID uniqueidentifier\r\n\r\n    SELECT\r\n        @InstanceID = InstanceID\r\n       ,@ParentRowID = ParentRowID\r\n       ,@ParentTreeRowID = ParentTreeRowID\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n    WHERE (RowID = @RowID)\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- Invalid row\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(@UserID, @SessionID, @InstanceID, 1)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    IF (");
			writer.Write(GetFullName("system.is_locked"));
			writer.Write("(@UserID, @SessionID, @RowID) = 1)\r\n        RETURN 0x603 -- Row locked\r\n\r\n");
			foreach (SectionField field in section.Fields)
			{
				this.field = field;
				if (!IsFieldFlagSet(this.field, "UserDependent") && DeleteLinkedField(this.field))
				{
					writer.Write("\r\n    IF ");
					writer.Write(SectionGetUpdateColumnCondition(section, this.field.Name));
					writer.Write(" BEGIN\r\n");
					if (IsBusyNumbersSection(GetFieldLinkedSection(this.field)))
					{
						writer.Write("\r\n        -- get old reference value\r\n        DECLARE @OldFieldValue uniqueidentifier\r\n        SELECT @OldFieldValue = tMain.[");
						writer.Write(this.field.Name);
						writer.Write("]\r\n        FROM ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" tMain\r\n        WHERE (tMain.RowID = @RowID)\r\n\r\n        IF (@OldFieldValue <> @");
						writer.Write(this.field.Name);
						writer.Write(") OR ((@OldFieldValue IS NOT NULL) AND (@");
						writer.Write(this.field.Name);
						writer.Write(" IS NULL))\r\n        BEGIN\r\n            -- release referenced number\r\n            EXEC ");
						writer.Write(GetFullName("platform.num_release_number_id"));
						writer.Write(" NULL, NULL, NULL, @OldFieldValue\r\n        END\r\n");
					}
					else
					{
						writer.Write("\r\n        -- delete linked rows\r\n        DELETE tLinked WITH(ROWLOCK)\r\n        FROM ");
						writer.Write(GetSectionMainTableName(GetFieldLinkedSection(this.field)));
						writer.Write(" tLinked\r\n        JOIN ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" tMain ON tLinked.RowID = tMain.[");
						writer.Write(this.field.Name);
						writer.Write("]\r\n        WHERE (tMain.RowID = @RowID)\r\n          AND ((tMain.[");
						writer.Write(this.field.Name);
						writer.Write("] <> @");
						writer.Write(this.field.Name);
						writer.Write(") OR (@");
						writer.Write(this.field.Name);
						writer.Write(" IS NULL))\r\n");
					}
					writer.Write("\r\n    END\r\n");
				}
			}
			writer.Write("\r\n\r\n");
			if (SectionHasRegularFields(section))
			{
				writer.Write("\r\n    -- update fields\r\n    UPDATE ");
				writer.Write(GetSectionMainTableName(section));
				writer.Write(" WITH(ROWLOCK)\r\n    SET ");
				writer.Write(SectionGetFieldsUpdateClause(section, false));
				foreach(SectionConstraint constraint in section.Constraints)
				{
					this.constraint = constraint;
					if (IsUniqueConstraint(this.constraint))
					{
						writer.Write("\r\n        ,[");
						writer.Write(GetConstraintUIDField(this.constraint));
						writer.Write("] = ");
						writer.Write(GetConstraintUpdateClause(this.constraint));
					}
				}
				writer.Write("\r\n    WHERE (RowID = @RowID)\r\n");
			}
			writer.Write("\r\n\r\n");
			if (SectionHasUserDependentFields(section))
			{
				writer.Write("\r\n    -- check to see if any user-dependent values exists\r\n    IF EXISTS (\r\n        SELECT RowID FROM ");
				writer.Write(GetSectionUserTableName(section));
				writer.Write("\r\n        WHERE (RowID = @RowID)\r\n          AND (UserID = @UserID)\r\n    ) BEGIN\r\n");
				foreach (SectionField field in section.Fields)
				{
					this.field = field;
					if (IsFieldFlagSet(this.field, "UserDependent") && DeleteLinkedField(this.field))
					{
						writer.Write("\r\n        IF ");
						writer.Write(SectionGetUpdateColumnCondition(section, this.field.Name));
						writer.Write(" BEGIN\r\n");
						if (IsBusyNumbersSection(GetFieldLinkedSection(this.field)))
						{
							writer.Write("\r\n            -- get old reference value\r\n            DECLARE @OldFieldValue uniqueidentifier\r\n            SELECT @OldFieldValue = tMain.[");
							writer.Write(this.field.Name);
							writer.Write("]\r\n            FROM ");
							writer.Write(GetSectionUserTableName(section));
							writer.Write(" tMain\r\n            WHERE (tMain.RowID = @RowID)\r\n              AND (tMain.UserID = @UserID)\r\n\r\n            IF @OldFieldValue <> @");
							writer.Write(this.field.Name);
							writer.Write(" OR (@OldFieldValue IS NOT NULL AND @");
							writer.Write(this.field.Name);
							writer.Write(" IS NULL)\r\n            BEGIN\r\n               -- release referenced number\r\n               EXEC ");
							writer.Write(GetFullName("platform.num_release_number_id"));
							writer.Write(" NULL, NULL, NULL, @OldFieldValue\r\n            END\r\n");
						}
						else
						{
							writer.Write("\r\n            -- delete linked rows\r\n            DELETE tLinked WITH(ROWLOCK)\r\n            FROM ");
							writer.Write(GetSectionMainTableName(GetFieldLinkedSection(this.field)));
							writer.Write(" tLinked\r\n            JOIN ");
							writer.Write(GetSectionUserTableName(section));
							writer.Write(" tMain ON tLinked.RowID = tMain.[");
							writer.Write(this.field.Name);
							writer.Write("]\r\n            WHERE (tMain.RowID = @RowID)\r\n              AND (tMain.UserID = @UserID)\r\n              AND ((tMain.[");
							writer.Write(this.field.Name);
							writer.Write("] <> @");
							writer.Write(this.field.Name);
							writer.Write(") OR (@");
							writer.Write(this.field.Name);
							writer.Write(" IS NULL))\r\n");
						}
						writer.Write("\r\n        END\r\n");
					}
				}
				writer.Write("\r\n\r\n        -- update user-dependent fields\r\n        UPDATE ");
				writer.Write(GetSectionUserTableName(section));
				writer.Write(" WITH(ROWLOCK)\r\n        SET ");
				writer.Write(SectionGetFieldsUpdateClause(section, true));
				foreach(SectionConstraint constraint in section.Constraints)
				{
					this.constraint = constraint;
					if (IsUniqueConstraint(this.constraint))
					{
						writer.Write("\r\n           ,[");
						writer.Write(GetConstraintUIDField(this.constraint));
						writer.Write("] = ");
						writer.Write(GetConstraintUpdateClause(this.constraint));
					}
				}
				writer.Write("\r\n        WHERE (RowID = @RowID)\r\n          AND (UserID = @UserID)\r\n    END\r\n    ELSE BEGIN\r\n        -- insert user-dependent fields\r\n        INSERT ");
				writer.Write(GetSectionUserTableName(section));
				writer.Write(" WITH(ROWLOCK) (\r\n            RowID\r\n           ,UserID");
				foreach (SectionField field in section.Fields)
				{
					this.field = field;
					if (IsFieldFlagSet(this.field, "UserDependent"))
					{
						writer.Write("\r\n           ,[");
						writer.Write(this.field.Name);
						writer.Write("]");
					}
				}
				writer.Write("\r\n        )\r\n        VALUES (\r\n            @RowID\r\n           ,@UserID");
				foreach (SectionField field in section.Fields)
				{
					this.field = field;
					if (IsFieldFlagSet(this.field, "UserDependent"))
					{
						writer.Write("\r\n           ,@");
						writer.Write(this.field.Name);
					}
				}
				writer.Write("\r\n        )\r\n    END\r\n");
			}
			writer.Write("\r\n\r\n");
			if (IsRangesSection(section))
			{
				writer.Write("\r\n    IF (");
				writer.Write(SectionGetUpdateColumnCondition(section, "FirstNumber"));
				writer.Write(") OR ");
				writer.Write(SectionGetUpdateColumnCondition(section, "LastNumber"));
				writer.Write("\r\n    BEGIN\r\n        -- set range bounds\r\n        EXEC ");
				writer.Write(GetFullName("platform.num_set_range_boundaries"));
				writer.Write(" @RowID\r\n    END\r\n\r\n    IF ");
				writer.Write(SectionGetUpdateColumnCondition(section, "OwnerID"));
				writer.Write("\r\n    BEGIN\r\n        -- set owner for the numerator range\r\n        EXEC ");
				writer.Write(GetFullName("platform.num_set_range_owner"));
				writer.Write(" @RowID, @OwnerID\r\n    END\r\n");
			}
			writer.Write("\r\n\r\n    -- mark card as changed\r\n    EXECUTE ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(" @UserID, @InstanceID\r\nEND\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void create_card_full_text_catalog(TextWriter writer)
		{
			writer.Write("\r\n");
			if (HasFTIndexedFields(card))
			{
				writer.Write("\r\nDECLARE @FTRootDir nvarchar(100)\r\nSELECT @FTRootDir = ");
				if (GetFullTextSearchRootDirectory() == "")
				{
					writer.Write("\r\n\tNULL");
				}
				else
				{
					writer.Write("\r\n\t'");
					writer.Write(GetFullTextSearchRootDirectory());
					writer.Write("'\r\n");
				}
				writer.Write("\r\n\r\n");
				if (IsVersionLower("9.0"))
				{
					writer.Write("\r\n\tDECLARE @FTCATID smallint\r\n\tDECLARE @Name sysname\r\n\tDECLARE @Path sysname\r\n\tDECLARE @Status sysname\r\n\tDECLARE @TableCount sysname\r\n\r\n\tDECLARE @CatFound bit\r\n\tSELECT @CatFound = 0\r\n\r\n\tDECLARE @FtCatalogName sysname\r\n\tSELECT @FtCatalogName = '");
					writer.Write(GetCardFTCatalogName(card));
					writer.Write("'\r\n\r\n   DECLARE @FullTextTableCursor CURSOR\r\n\tEXECUTE [dbo].[sp_help_fulltext_catalogs_cursor] @FullTextTableCursor OUTPUT\r\n\r\n\tFETCH NEXT FROM @FullTextTableCursor INTO @FTCATID, @Name, @Path, @Status, @TableCount\r\n\tWHILE (@@FETCH_STATUS = 0) AND (@CatFound = 0) BEGIN\r\n\t\tIF @Name = @FtCatalogName BEGIN\r\n\t\t\tSELECT @CatFound = 1\r\n\t\tEND\r\n\r\n\t\tFETCH NEXT FROM @FullTextTableCursor INTO @FTCATID, @Name, @Path, @Status, @TableCount\r\n\tEND\r\n\r\n\tCLOSE @FullTextTableCursor\r\n\tDEALLOCATE @FullTextTableCursor\r\n\r\n\tIF @CatFound <> 1\r\n\t\tEXECUTE [dbo].[sp_fulltext_catalog] '");
					writer.Write(GetCardFTCatalogName(card));
					writer.Write("', 'create', @FTRootDir\r\n\r\n");
				}
				else
				{
					writer.Write("\r\n-- Create full-text catalog\r\nIF NOT EXISTS(SELECT 1 FROM sys.fulltext_catalogs catalogs where catalogs.name = '");
					writer.Write(GetCardFTCatalogName(card));
					writer.Write("')\r\n\r\nEXECUTE [dbo].[sp_fulltext_catalog] '");
					writer.Write(GetCardFTCatalogName(card));
					writer.Write("', 'create', @FTRootDir\r\n");
				}
				writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n");
			}
			writer.Write("\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void create_card_full_text_job(TextWriter writer)
		{
			writer.Write("\r\nDECLARE @CurDBName varchar(256)\r\nSELECT @CurDBName = DB_NAME()\r\n\r\nDECLARE @JobName varchar(256)\r\nSELECT @JobName = ");
			writer.Write(GetCardJobNameExpr("CurDBName", card));
			writer.Write("\r\n\r\n-- Delete job if it exists\r\nIF EXISTS (SELECT * FROM msdb.dbo.sysjobs WHERE name = @JobName)\r\n    EXECUTE msdb.dbo.sp_delete_job @job_name=@JobName\r\n    \r\n--Delimiter\r\nGO\r\n\r\nDECLARE @CurDBName varchar(256)\r\nSELECT @CurDBName = DB_NAME()\r\n\r\nDECLARE @JobName varchar(256)\r\nSELECT @JobName = ");
			writer.Write(GetCardJobNameExpr("CurDBName", card));
			writer.Write("\r\n\r\n");
			if (HasFTIndexedFields(card))
			{
				writer.Write("\r\n-- Create job\r\nEXECUTE msdb.dbo.sp_add_job @job_name=@JobName\r\nEXECUTE msdb.dbo.sp_add_jobstep @job_name=@JobName, @step_name='StartIndexing', @command='execute sp_fulltext_catalog ''");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("'', ''start_incremental''', @database_name=@CurDBName\r\nEXECUTE msdb.dbo.sp_add_jobschedule @job_name=@JobName, @name='Nightly@2AM', @freq_type=4, @freq_interval=1, @freq_subday_type=1, @active_start_time=020000\r\nEXECUTE msdb.dbo.sp_add_jobserver @job_name=@JobName\r\n");
			}
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void create_section_full_text(TextWriter writer)
		{
			writer.Write("\r\n-- Get default settings\r\nDECLARE @BaseLCID int\r\n\r\nSELECT @BaseLCID = ");
			if (GetFullTextSearchLocaleId() == -1)
			{
				writer.Write("\r\n   CAST(DATABASEPROPERTYEX(DB_NAME(), 'LCID') AS int)");
			}
			else
			{
				writer.Write("\r\n   ");
				writer.Write(GetFullTextSearchLocaleId());
				writer.Write("\r\n");
			}
			writer.Write("\r\n\r\nDECLARE @tableId int\r\n\r\n-- Add tables to catalog\r\n");
			foreach (DbTable table in GetSectionIndexTables(section))
			{
				this.table = table;
				writer.Write("\r\nSELECT @tableId = object_id('");
				writer.Write(GetTableFullName(this.table));
				writer.Write("')\r\n\r\nIF @tableId IS NOT NULL\r\nBEGIN\r\n   IF OBJECTPROPERTY (@tableId, 'TableHasActiveFulltextIndex') = 0\r\n\t   EXECUTE [dbo].[sp_fulltext_table] '");
				writer.Write(GetTableFullName(this.table));
				writer.Write("', 'create', '");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("', '");
				writer.Write(Unquote(GetTablePrimaryKey(this.table)));
				writer.Write("'\r\n\r\n");
				foreach(DbTableColumn column in table.Columns)
				{
					this.column = column;
					if (IsFTIndexedColumn(this.column))
					{
						writer.Write("\r\n   IF COLUMNPROPERTY(@tableId, '");
						writer.Write(this.column.Name);
						writer.Write("', 'isFullTextIndexed') = 0\r\n\t   EXECUTE [dbo].[sp_fulltext_column] '");
						writer.Write(GetTableFullName(this.table));
						writer.Write("', '");
						writer.Write(this.column.Name);
						writer.Write("', 'add', @BaseLCID\r\n");
					}
				}
				writer.Write("\r\nEND\r\n");
			}
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void delete_card_full_text_catalog(TextWriter writer)
		{
			writer.Write("\r\n");
			if (IsVersionLower("9.0"))
			{
				writer.Write("\r\n   DECLARE @FullTextTableCursor CURSOR\r\n\r\n\tDECLARE @FtCatalogName sysname\r\n\tDECLARE @FTCATID smallint\r\n\tDECLARE @Name sysname\r\n\tDECLARE @Path sysname\r\n\tDECLARE @Status sysname\r\n\tDECLARE @TableCount sysname\r\n\r\n\tDECLARE @TableOwner sysname\r\n\tDECLARE @TableName sysname\r\n\tDECLARE @FullTextKeyIndexName sysname\r\n\tDECLARE @FullTextKeyColID int\r\n\tDECLARE @FullTextIndexActive int\r\n\tDECLARE @CatalogName sysname\r\n\r\n\tDECLARE @CatFound bit\r\n\tSELECT @CatFound = 0\r\n\r\n\tDECLARE @IndexFound bit\r\n\tSELECT @IndexFound = 0\r\n\r\n\tSELECT @FtCatalogName = '");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("'\r\n\r\n\tEXECUTE [dbo].[sp_help_fulltext_catalogs_cursor] @FullTextTableCursor OUTPUT\r\n\r\n\tFETCH NEXT FROM @FullTextTableCursor INTO @FTCATID, @Name, @Path, @Status, @TableCount\r\n\tWHILE (@@FETCH_STATUS = 0) AND (@CatFound = 0) BEGIN\r\n\t\tIF @Name = @FtCatalogName BEGIN\r\n\t\t\tSELECT @CatFound = 1\r\n\t\tEND\r\n\r\n\t\tFETCH NEXT FROM @FullTextTableCursor INTO @FTCATID, @Name, @Path, @Status, @TableCount\r\n\tEND\r\n\r\n\tCLOSE @FullTextTableCursor\r\n\tDEALLOCATE @FullTextTableCursor\r\n\r\n\tIF @CatFound = 1 BEGIN\r\n\t\tIF FULLTEXTCATALOGPROPERTY (@FtCatalogName , 'PopulateStatus') IS NULL BEGIN\r\n\t\t\tEXECUTE [dbo].[sp_fulltext_catalog] @FtCatalogName, 'rebuild'\r\n\t\tEND\r\n\r\n\t\tEXECUTE [dbo].[sp_help_fulltext_tables_cursor] @FullTextTableCursor OUTPUT, @FtCatalogName\r\n\r\n\t\tFETCH NEXT FROM @FullTextTableCursor INTO @TableOwner, @TableName, @FullTextKeyIndexName, @FullTextKeyColID, @FullTextIndexActive, @Name\r\n\t\tWHILE (@@FETCH_STATUS = 0) BEGIN\r\n\t\t\tSELECT @IndexFound = 1\r\n\t\t\tFETCH NEXT FROM @FullTextTableCursor INTO @TableOwner, @TableName, @FullTextKeyIndexName, @FullTextKeyColID, @FullTextIndexActive, @Name\r\n\t\tEND\r\n\r\n\t\tCLOSE @FullTextTableCursor\r\n\t\tDEALLOCATE @FullTextTableCursor\r\n\tEND\r\n\r\nIF (@CatFound = 1) AND (@IndexFound = 0)\r\n\t EXECUTE [dbo].[sp_fulltext_catalog] '");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("', 'drop'\r\n");
			}
			else
			{
				writer.Write("\r\n\r\nDECLARE @num INT\r\n\r\nSELECT @num = COUNT(*) FROM sys.fulltext_indexes AS indexes\r\nJOIN sys.fulltext_catalogs AS catalogs\r\nON indexes.fulltext_catalog_id =  catalogs.fulltext_catalog_id\r\nWHERE catalogs.name = '");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("'\r\n\r\n-- Drop fulltext catalog\r\nIF @num = 0 AND EXISTS(SELECT 1 FROM sys.fulltext_catalogs catalogs where catalogs.name = '");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("')\r\n    EXECUTE [dbo].[sp_fulltext_catalog] '");
				writer.Write(GetCardFTCatalogName(card));
				writer.Write("', 'drop'\r\n\r\n");
			}
			writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void delete_card_full_text_job(TextWriter writer)
		{
			writer.Write("\r\nDECLARE @CurDBName varchar(256)\r\nSELECT @CurDBName = DB_NAME()\r\n\r\nDECLARE @JobName varchar(256)\r\nSELECT @JobName = ");
			writer.Write(GetCardJobNameExpr("CurDBName", card));
			writer.Write("\r\n\r\n-- Delete job if it exists\r\nIF EXISTS (SELECT * FROM msdb.dbo.sysjobs WHERE name = @JobName)\r\n    EXECUTE msdb.dbo.sp_delete_job @job_name=@JobName\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void delete_library_full_text(TextWriter writer)
		{
			writer.Write("\r\n");
			if (LibraryHasSearchableCards(library))
			{
				writer.Write("\r\n-- remove fulltext objects\r\nIF ((SELECT FULLTEXTSERVICEPROPERTY('IsFulltextInstalled')) = 1) AND\r\n    (OBJECT_ID ('");
				writer.Write(GetFullName("system.search_drop_ft_catalog"));
				writer.Write("') IS NOT NULL)\r\nBEGIN\r\n");
				foreach (Card card in library.Cards)
				{
					this.card = card;
					if (!IsCardFlagSet(this.card, "NonSearchable"))
					{
						writer.Write("\r\n    IF (SELECT FULLTEXTCATALOGPROPERTY('");
						writer.Write(GetCardFTCatalogName(this.card));
						writer.Write("', 'ItemCount')) IS NOT NULL\r\n        EXECUTE ");
						writer.Write(GetFullName("system.search_drop_ft_catalog"));
						writer.Write(" '");
						writer.Write(GetCardFTCatalogName(this.card));
						writer.Write("'\r\n");
					}
				}
				writer.Write("\r\nEND\r\n");
			}
			writer.Write("\r\n\r\n");
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void delete_library_full_text_job(TextWriter writer)
		{
			writer.Write("\r\n");
			if (LibraryHasSearchableCards(library))
			{
				writer.Write("\r\nDECLARE @CurDBName varchar(256)\r\nSELECT @CurDBName = DB_NAME()\r\n\r\nDECLARE @JobName varchar(256)\r\n\r\n");
				foreach (Card card in library.Cards)
				{
					this.card = card;
					if (!IsCardFlagSet(this.card, "NonSearchable"))
					{
						writer.Write("\r\nSELECT @JobName = ");
						writer.Write(GetCardJobNameExpr("CurDBName", this.card));
						writer.Write("\r\n\r\n-- Delete job if it exists\r\nIF EXISTS (SELECT * FROM msdb.dbo.sysjobs WHERE name = @JobName)\r\n    EXECUTE msdb.dbo.sp_delete_job @job_name=@JobName\r\n");
					}
				}
				writer.Write("\r\n");
			}
		}

		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void delete_section_full_text(TextWriter writer)
		{
			writer.Write("\r\n");
			foreach (DbTable table in GetSectionIndexTables(section))
			{
				this.table = table;
				writer.Write("\r\nIF OBJECT_ID('");
				writer.Write(GetTableFullName(this.table));
				writer.Write("') IS NOT NULL AND OBJECTPROPERTY(OBJECT_ID('");
				writer.Write(GetTableFullName(this.table));
				writer.Write("'), 'TableHasActiveFulltextIndex') = 1\r\n\tEXECUTE [dbo].[sp_fulltext_table] '");
				writer.Write(GetTableFullName(this.table));
				writer.Write("', 'drop'\r\n");
			}
			writer.Write("\r\n\r\n");
		}
	}
}
