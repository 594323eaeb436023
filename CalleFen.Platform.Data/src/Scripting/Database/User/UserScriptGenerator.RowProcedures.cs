namespace CalleFen.Platform.Data.Scripting.Database.User
{
	using CalleFen.Platform.Data;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using System.CodeDom.Compiler;
	using System.IO;
	using System.Linq;
	using System;

	internal sealed partial class UserScriptGenerator : ScriptGeneratorBase
	{
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_copy(TextWriter writer)
		{
			writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @SessionID uniqueidentifier\r\n-- @RowID uniqueidentifier\r\n-- @NewRowID uniqueidentifier\r\n-- @NewParentTreeRowID uniqueidentifier\r\n-- @NewParentRowID uniqueidentifier\r\n-- @NewInstanceID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- find row\r\n    DECLARE @OldInstanceID uniqueidentifier\r\n    DECLARE @CreatedInstanceID uniqueidentifier\r\n\r\n    SELECT @OldInstanceID = InstanceID\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n    WHERE (RowID = @RowID)\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- Invalid row\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    IF @OldInstanceID <> @NewInstanceID BEGIN\r\n        SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(NULL, NULL, @OldInstanceID, 0)\r\n        IF (@Error <> 0)\r\n            RETURN @Error\r\n    END\r\n\r\n    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(@UserID, @SessionID, @NewInstanceID, 1)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    -- copy row\r\n    INSERT ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(ROWLOCK) (\r\n        RowID\r\n       ,ParentTreeRowID\r\n       ,ParentRowID\r\n       ,InstanceID");
			foreach (SectionField field in section.Fields)
			{
				this.field = field;
				if (!IsFieldFlagSet(field, "UserDependent"))
				{
					writer.Write("\r\n       ,[");
					writer.Write(field.Name);
					writer.Write("]");
				}
			}
			foreach (SectionConstraint constraint in section.Constraints)
			{
				this.constraint = constraint;
				if (IsUniqueConstraint(constraint))
				{
					writer.Write("\r\n       ,[");
					writer.Write(GetConstraintUIDField(constraint));
					writer.Write("]");
				}
			}
			writer.Write("\r\n    )\r\n    SELECT\r\n        @NewRowID\r\n       ,@NewParentTreeRowID\r\n       ,@NewParentRowID\r\n       ,@NewInstanceID");
			foreach (SectionField field in section.Fields)
			{
				this.field = field;
				if (!IsFieldFlagSet(field, "UserDependent"))
				{
					if (IsFieldCopyBehaviorEquals(field, "Null"))
					{
						writer.Write("\r\n       ,NULL");
					}
					else
					{
						writer.Write("\r\n       ,[");
						writer.Write(field.Name);
						writer.Write("]");
					}
				}
			}
			foreach (SectionConstraint constraint in section.Constraints)
			{
				this.constraint = constraint;
				if (IsUniqueConstraint(constraint))
				{
					if (!constraint.AllowNulls)
					{
						writer.Write("\r\n       ,[");
						writer.Write(GetConstraintUIDField(constraint));
						writer.Write("]");
					}
					else
					{
						writer.Write("\r\n       ,");
						writer.Write(GetConstraintUIDValue(constraint));
					}
				}
			}
			writer.Write("\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" t0 WITH(");
			writer.Write(GetSectionReadLock(section));
			writer.Write(")\r\n    WHERE (t0.RowID = @RowID)\r\n\r\n    -- proceed with references\r\n    DECLARE @GroupID uniqueidentifier\r\n    SET @GroupID = NEWID()\r\n    DECLARE @FileID uniqueidentifier\r\n\r\n");
			foreach (SectionField field in section.Fields)
			{
				this.field = field;
				if (IsFieldCopyBehaviorEquals(field, "CreateNew"))
				{
					if (IsFieldTypeEquals(field, "FileId"))
					{
						writer.Write("\r\n    -- find referenced file\r\n    SET @FileID = NULL\r\n    SELECT @FileID = [");
						writer.Write(field.Name);
						writer.Write("]\r\n    FROM ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" WITH(NOLOCK)\r\n    WHERE (RowID = @RowID)\r\n");
						writer.Write("\r\n    IF (@FileID IS NOT NULL) BEGIN\r\n        -- copy referenced file\r\n        SET @CreatedInstanceID = NEWID()\r\n        EXEC ");
						writer.Write(GetFullName("system.file_copy"));
						writer.Write(" @FileID, @CreatedInstanceID\r\n\r\n        -- set file reference to a copy\r\n        UPDATE ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" WITH(ROWLOCK)\r\n        SET [");
						writer.Write(field.Name);
						writer.Write("] = @CreatedInstanceID\r\n        WHERE RowID = @NewRowID\r\n    END\r\n");
					}
					else if (IsFieldTypeEquals(field, "RefCardId"))
					{
						writer.Write("\r\n    -- remember instance identifiers to copy it later\r\n    INSERT ");
						writer.Write(GetFullName("system.card_group"));
						writer.Write(" WITH(ROWLOCK) (\r\n        GroupID\r\n       ,InstanceID\r\n       ,SourceCardID\r\n    )\r\n    SELECT\r\n        @GroupID\r\n       ,tData.[");
						writer.Write(field.Name);
						writer.Write("]\r\n       ,tData.[");
						writer.Write(field.Name);
						writer.Write("]\r\n    FROM ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" tData WITH(");
						writer.Write(GetSectionReadLock(section));
						writer.Write(")\r\n    WHERE (tData.RowID = @NewRowID)\r\n      AND (tData.[");
						writer.Write(field.Name);
						writer.Write("] IS NOT NULL)\r\n");
					}
				}
			}
			writer.Write("\r\n\r\n\r\n");
			if (SectionHasCardRefs(section))
			{
				writer.Write("\r\n    -- check to see if any reference cards exists\r\n    IF EXISTS (\r\n        SELECT InstanceID\r\n        FROM ");
				writer.Write(GetFullName("system.card_group"));
				writer.Write(" WITH(NOLOCK)\r\n        WHERE (GroupID = @GroupID)\r\n    ) BEGIN\r\n        -- copy referenced cards\r\n        EXEC ");
				writer.Write(GetFullName("system.card_copy_group"));
				writer.Write(" @UserID, @GroupID\r\n\r\n        -- set card references to a copy\r\n");
				foreach (SectionField field in section.Fields)
				{
					this.field = field;
					if (IsFieldCopyBehaviorEquals(field, "CreateNew") && IsFieldTypeEquals(field, "RefCardId"))
					{
						writer.Write("\r\n        UPDATE tData WITH(ROWLOCK)\r\n        SET [");
						writer.Write(field.Name);
						writer.Write("] = CASE\r\n                WHEN tCards.Err = 0 THEN tCards.[NewInstanceID]\r\n                ELSE tCards.InstanceID -- in case of error use old instance id\r\n            END\r\n        FROM ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" tData\r\n        JOIN ");
						writer.Write(GetFullName("system.card_group"));
						writer.Write(" tCards WITH(NOLOCK)\r\n            ON (tCards.GroupID = @GroupID)\r\n           AND (tCards.InstanceID = tData.[");
						writer.Write(field.Name);
						writer.Write("])\r\n        WHERE (tData.RowID = @NewRowID)\r\n");
					}
				}
				writer.Write("\r\n\r\n        -- clear instance identifiers\r\n        DELETE ");
				writer.Write(GetFullName("system.card_group"));
				writer.Write(" WITH(ROWLOCK)\r\n        WHERE GroupID = @GroupID\r\n    END\r\n");
			}
			foreach (SectionField field in section.Fields)
			{
				this.field = field;
				writer.Write("\r\n");
				writer.Write("\r\n\r\n");
				if (IsFieldTypeEquals(field, "RefCardId") && !IsFieldLinkTypeEquals(field, "None"))
				{
					writer.Write("\r\n    -- create new link\r\n    INSERT ");
					writer.Write(GetFullName("system.links"));
					writer.Write(" WITH(ROWLOCK) (\r\n        RowID\r\n       ,FieldID\r\n       ,SourceCardID\r\n       ,DestinationCardID\r\n       ,Type\r\n    )\r\n    SELECT\r\n        @NewRowID\r\n       ,'");
					writer.Write(field.Id);
					writer.Write("'\r\n       ,@NewInstanceID\r\n       ,[");
					writer.Write(field.Name);
					writer.Write("]\r\n       ,");
					writer.Write(GetFieldRefKind(field));
					writer.Write("\r\n    FROM ");
					writer.Write(GetSectionMainTableName(section));
					writer.Write(" tData WITH(");
					writer.Write(GetSectionReadLock(section));
					writer.Write(")\r\n    WHERE (tData.RowID = @NewRowID)\r\n      AND (tData.[");
					writer.Write(field.Name);
					writer.Write("] IS NOT NULL)\r\n");
				}
			}
			writer.Write("\r\n\r\n    -- mark card as changed\r\n    EXEC ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(" @UserID, @NewInstanceID\r\nEND\r\n\r\n");
		}
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_create(TextWriter writer)
		{
			writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @SessionID uniqueidentifier\r\n-- @RowID uniqueidentifier\r\n-- @InstanceID uniqueidentifier\r\n-- @ParentRowID uniqueidentifier\r\n-- @ParentTreeRowID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(@UserID, @SessionID, @InstanceID, 1)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    -- create row\r\n    INSERT ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(ROWLOCK) (RowID, InstanceID, ParentRowID, ParentTreeRowID)\r\n    VALUES (@RowID, @InstanceID, @ParentRowID, @ParentTreeRowID)\r\n\r\n");
			if (IsZonesSection(section))
			{
				writer.Write("\r\n    -- create numerator ranges\r\n    EXECUTE ");
				writer.Write(GetFullName("platform.num_create_free_range"));
				writer.Write(" @InstanceID, @RowID\r\n");
			}
			writer.Write("\r\n\r\n    -- mark card as changed\r\n    EXECUTE ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(" @UserID, @InstanceID\r\nEND\r\n\r\n");
		}
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_delete(TextWriter writer)
		{
			writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @RowID uniqueidentifier\r\n-- This procedure may be published for replication so 'WITH ENCRYPTION' option should be removed\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- find row\r\n    DECLARE @InstanceID uniqueidentifier\r\n    SELECT @InstanceID = InstanceID\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n    WHERE (RowID = @RowID)\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- InvalidRow\r\n\r\n    -- get child rows\r\n    DECLARE @IDs TABLE (\r\n        RowID uniqueidentifier PRIMARY KEY NOT NULL");
			if (IsSecureSection(section))
			{
				writer.Write("\r\n       ,SDID uniqueidentifier");
			}
			writer.Write("\r\n    )\r\n\r\n    INSERT @IDs (\r\n        RowID");
			if (IsSecureSection(section))
			{
				writer.Write("\r\n       ,SDID");
			}
			writer.Write("\r\n    )\r\n    SELECT\r\n        tData.RowID");
			if (IsSecureSection(section))
			{
				writer.Write("\r\n       ,tData.SDID");
			}
			writer.Write("\r\n    FROM ");
			writer.Write(GetFuncName("row_get_child_ids", section.Id));
			writer.Write("(@RowID, 1, 1) tData -- Fetch rows from child subsections too\r\n\r\n");
			if (IsRangesSection(section))
			{
				writer.Write("\r\n    -- reset owner for the numerator range\r\n    EXEC ");
				writer.Write(GetFullName("platform.num_set_range_owner"));
				writer.Write(" @RowID, NULL\r\n");
			}
			writer.Write("\r\n\r\n");
			if (SectionHasNumeratorRefs(section))
			{
				writer.Write("\r\n    -- create temporary table to store referenced numbers\r\n    CREATE TABLE ");
				writer.Write(GetTempTableName("NumberIDs"));
				writer.Write(" (\r\n        ID uniqueidentifier\r\n    )\r\n");
			}
			writer.Write("\r\n\r\n");
			foreach (SectionField field in section.Fields)
			{
				this.field = field;
				if (DeleteLinkedField(field))
				{
					writer.Write("\r\n");
					if (IsBusyNumbersSection(GetFieldLinkedSection(field)))
					{
						writer.Write("\r\n    -- store referenced numbers to release it later\r\n    INSERT ");
						writer.Write(GetTempTableName("NumberIDs"));
						writer.Write(" (ID)\r\n    SELECT tMain.[");
						writer.Write(field.Name);
						writer.Write("]\r\n    FROM ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" tMain WITH(NOLOCK)\r\n    JOIN @IDs tIDs ON tIDs.RowID = tMain.RowID\r\n    WHERE (tMain.[");
						writer.Write(field.Name);
						writer.Write("] IS NOT NULL)\r\n");
					}
					else
					{
						writer.Write("\r\n    -- delete referenced rows\r\n    DELETE tLinked WITH(ROWLOCK)\r\n    FROM ");
						writer.Write(GetSectionMainTableName(GetFieldLinkedSection(field)));
						writer.Write(" tLinked\r\n    JOIN ");
						writer.Write(GetSectionMainTableName(section));
						writer.Write(" tMain WITH(NOLOCK) ON tLinked.RowID = tMain.[");
						writer.Write(field.Name);
						writer.Write("]\r\n    JOIN @IDs tIDs ON tIDs.RowID = tMain.RowID\r\n");
					}
				}
			}
			writer.Write("\r\n\r\n");
			foreach (CardSection s in GetAllChildSections(section))
			{
				childSection = s;
				foreach (SectionField field in childSection.Fields)
				{
					this.field = field;
					if (DeleteLinkedField(field))
					{
						writer.Write("\r\n");
						if (IsBusyNumbersSection(GetFieldLinkedSection(field)))
						{
							writer.Write("\r\n    -- store referenced numbers to release it later\r\n    INSERT ");
							writer.Write(GetTempTableName("NumberIDs"));
							writer.Write(" (ID)\r\n    SELECT tMain.[");
							writer.Write(field.Name);
							writer.Write("]\r\n    FROM ");
							writer.Write(GetSectionMainTableName(childSection));
							writer.Write(" tMain WITH(NOLOCK)\r\n    JOIN @IDs tIDs ON tIDs.RowID = tMain.RowID\r\n    WHERE (tMain.[");
							writer.Write(field.Name);
							writer.Write("] IS NOT NULL)\r\n");
						}
						else
						{
							writer.Write("\r\n    -- delete referenced rows\r\n    DELETE tLinked WITH(ROWLOCK)\r\n    FROM ");
							writer.Write(GetSectionMainTableName(GetFieldLinkedSection(field)));
							writer.Write(" tLinked\r\n    JOIN ");
							writer.Write(GetSectionMainTableName(childSection));
							writer.Write(" tMain WITH(NOLOCK) ON tLinked.RowID = tMain.[");
							writer.Write(field.Name);
							writer.Write("]\r\n    JOIN @IDs tIDs ON tIDs.RowID = tMain.RowID\r\n");
						}
					}
				}
			}
			writer.Write("\r\n\r\n    -- delete rows (child subsections will be deleted by foreign key constraints)\r\n    DELETE tMain WITH(ROWLOCK)\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" tMain WITH(ROWLOCK)\r\n    JOIN @IDs tIDs ON tIDs.RowID = tMain.RowID\r\n\r\n");
			if (SectionHasNestedLinks(section))
			{
				writer.Write("\r\n    -- delete links\r\n    DELETE tLinks WITH(ROWLOCK)\r\n    FROM ");
				writer.Write(GetFullName("system.links"));
				writer.Write(" tLinks\r\n    JOIN @IDs tIDs ON tLinks.RowID = tIDs.RowID\r\n");
			}
			writer.Write("\r\n\r\n");
			if (SectionHasNumeratorRefs(section))
			{
				writer.Write("\r\n    -- release numbers\r\n    EXEC ");
				writer.Write(GetFullName("platform.num_release_number_ids"));
				writer.Write("\r\n");
			}
			writer.Write("\r\n\r\n    -- mark card as changed\r\n    EXEC ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(" @UserID, @InstanceID\r\nEND\r\n\r\n");
		}
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_get_child_ids(TextWriter writer)
		{
			writer.Write("\r\n-- @RowID uniqueidentifier\r\n-- @ParentInTree bit\r\n-- @IncludeChildSections bit\r\n--\r\n-- RETURNS @ReturnTable TABLE (\r\n--     RowID uniqueidentifier PRIMARY KEY\r\n--    ,SDID uniqueidentifier NULL)\r\n-- \r\n-- SDID is set as nullable, because child sections can be not securable (ex. Folders and Shortcuts sections)\r\nBEGIN\r\n");
			if (IsTreeSection(section) || section.Sections.Count > 0)
			{
				writer.Write("\r\n    -- declare table to store rows\r\n    DECLARE @IDs TABLE (\r\n        RowID uniqueidentifier PRIMARY KEY");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n       ,SDID uniqueidentifier NULL");
				}
				writer.Write("\r\n       ,Level int\r\n    )\r\n");
			}
			writer.Write("\r\n\r\n    IF (@ParentInTree = 1) BEGIN\r\n");
			if (IsTreeSection(section))
			{
				writer.Write("\r\n        -- store row\r\n        DECLARE @Level int\r\n        SET @Level = 0\r\n\r\n        INSERT @IDs (\r\n            RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n           ,SDID");
				}
				writer.Write("\r\n           ,Level\r\n        )\r\n        SELECT\r\n            tData.RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n           ,tData.SDID");
				}
				writer.Write("\r\n           ,@Level\r\n        FROM ");
				writer.Write(GetSectionMainTableName(section));
				writer.Write(" tData WITH(ROWLOCK)\r\n        WHERE (tData.RowID = @RowID)\r\n\r\n        -- store child rows\r\n        WHILE (@@ROWCOUNT > 0) BEGIN\r\n            SET @Level = @Level + 1\r\n\r\n            INSERT @IDs (\r\n                RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n               ,SDID");
				}
				writer.Write("\r\n               ,Level\r\n            )\r\n            SELECT\r\n                tData.RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n               ,tData.SDID");
				}
				writer.Write("\r\n               ,@Level\r\n            FROM ");
				writer.Write(GetSectionMainTableName(section));
				writer.Write(" tData WITH(ROWLOCK)\r\n            JOIN @IDs tParent ON tData.ParentTreeRowID = tParent.RowID\r\n            WHERE (tParent.Level = @Level - 1)\r\n        END\r\n");
			}
			else
			{
				writer.Write("\r\n");
				if (section.Sections.Count > 0)
				{
					writer.Write("\r\n        -- store row\r\n        INSERT @IDs (\r\n");
				}
				else
				{
					writer.Write("\r\n        -- get row\r\n        INSERT @ReturnTable (\r\n");
				}
				writer.Write("\r\n            RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n           ,SDID");
				}
				writer.Write("\r\n        )\r\n        SELECT\r\n            tData.RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n           ,tData.SDID");
				}
				writer.Write("\r\n        FROM ");
				writer.Write(GetSectionMainTableName(section));
				writer.Write(" tData WITH(ROWLOCK)\r\n        WHERE (tData.RowID = @RowID)\r\n");
			}
			writer.Write("\r\n    END\r\n    ELSE BEGIN\r\n");
			if (section.Sections.Count > 0)
			{
				writer.Write("\r\n        -- store child rows\r\n        INSERT @IDs (\r\n");
			}
			else
			{
				writer.Write("\r\n        -- get child rows\r\n        INSERT @ReturnTable (\r\n");
			}
			writer.Write("\r\n            RowID");
			if (IsSecureSection(section))
			{
				writer.Write("\r\n           ,SDID");
			}
			writer.Write("\r\n        )\r\n        SELECT\r\n            tData.RowID");
			if (IsSecureSection(section))
			{
				writer.Write("\r\n           ,tData.SDID");
			}
			writer.Write("\r\n        FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" tData WITH(ROWLOCK)\r\n        WHERE tData.ParentRowID = @RowID\r\n    END\r\n\r\n");
			if (IsTreeSection(section) || section.Sections.Count > 0)
			{
				writer.Write("\r\n    -- get child rows\r\n    INSERT @ReturnTable (\r\n        RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n       ,SDID");
				}
				writer.Write("\r\n    )\r\n    SELECT\r\n        tData.RowID");
				if (IsSecureSection(section))
				{
					writer.Write("\r\n       ,tData.SDID");
				}
				writer.Write("\r\n    FROM @IDs tData\r\n");
			}
			writer.Write("\r\n\r\n");
			if (section.Sections.Count > 0)
			{
				writer.Write("\r\n    IF (@IncludeChildSections = 1) BEGIN\r\n        -- for each stored row...\r\n        DECLARE @FetchedRowID uniqueidentifier\r\n        DECLARE RowCursor CURSOR FAST_FORWARD FOR\r\n            SELECT RowID\r\n            FROM @IDs\r\n\r\n        OPEN RowCursor\r\n        FETCH NEXT FROM RowCursor INTO @FetchedRowID\r\n\r\n        WHILE (@@FETCH_STATUS = 0) BEGIN\r\n            -- ...get rows from child sections\r\n");
				foreach (CardSection s in section.Sections)
				{
					childSection = s;
					writer.Write("\r\n            INSERT INTO @ReturnTable (\r\n                RowID");
					if (IsSecureSection(childSection))
					{
						writer.Write("\r\n               ,SDID");
					}
					writer.Write("\r\n            )\r\n            SELECT\r\n                tData.RowID");
					if (IsSecureSection(childSection))
					{
						writer.Write("\r\n               ,tData.SDID");
					}
					writer.Write("\r\n            FROM ");
					writer.Write(GetFuncName("row_get_child_ids", childSection.Id));
					writer.Write("(@FetchedRowID, 0, 1) tData\r\n");
				}
				writer.Write("\r\n            FETCH NEXT FROM RowCursor INTO @FetchedRowID\r\n        END\r\n\r\n        CLOSE RowCursor\r\n        DEALLOCATE RowCursor\r\n    END\r\n");
			}
			writer.Write("\r\n    RETURN\r\nEND\r\n");
		}
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_get_data(TextWriter writer)
		{
			writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @RowID uniqueidentifier\r\n-- @InstanceID uniqueidentifier = NULL\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    IF (@InstanceID IS NOT NULL) BEGIN\r\n        -- check card status\r\n        DECLARE @Error int\r\n        SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(NULL, NULL, @InstanceID, 0)\r\n        IF (@Error <> 0)\r\n            RETURN @Error\r\n    END\r\n\r\n    -- get row data\r\n    SELECT ");
			writer.Write(GetSectionSelectFields(section));
			writer.Write("\r\n    FROM ");
			writer.Write(GetSectionSelectTables(section));
			writer.Write("\r\n    WHERE (t0.RowID = @RowID)");
			if (!IsCardFlagSet(card, "Dictionary"))
			{
				writer.Write("\r\n      AND (t0.InstanceID = @InstanceID OR @InstanceID IS NULL)");
			}
			writer.Write("\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- Invalid row\r\nEND\r\n\r\n");
		}
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_get_hierarchy(TextWriter writer)
		{
			writer.Write("\r\n-- @RowID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    SET XACT_ABORT ON\r\n    SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED\r\n\r\n    -- find row\r\n    DECLARE @InstanceID uniqueidentifier\r\n    DECLARE @ParentTreeID uniqueidentifier\r\n\r\n    SELECT @InstanceID = InstanceID, @ParentTreeID = ParentTreeRowID\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n    WHERE (RowID = @RowID)\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- Invalid row\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write("(NULL, NULL, @InstanceID, 0)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    -- declare a table to store identifiers\r\n    DECLARE @TempTable TABLE (\r\n        RowID uniqueidentifier\r\n       ,nLevel int\r\n    )\r\n\r\n    BEGIN TRAN\r\n\r\n    -- start at the current row\r\n    DECLARE @nLevel int\r\n    SET @nLevel = 0\r\n\r\n    INSERT @TempTable (RowID, nLevel)\r\n    VALUES (@RowID, @nLevel)\r\n\r\n    WHILE (@ParentTreeID <> '00000000-0000-0000-0000-000000000000') BEGIN\r\n        -- move to the parent row\r\n        SET @nLevel = @nLevel + 1\r\n\r\n        INSERT @TempTable (RowID, nLevel)\r\n        VALUES (@ParentTreeID, @nLevel)\r\n\r\n        SELECT @ParentTreeID = ParentTreeRowID\r\n        FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n        WHERE (RowID = @ParentTreeID)\r\n    END\r\n\r\n    COMMIT TRAN\r\n\r\n    -- get ordered identifiers from a table\r\n    SELECT RowID\r\n    FROM @TempTable\r\n    ORDER BY nLevel DESC\r\nEND\r\n\r\n");
		}
		[GeneratedCode("StencilGenerator", "1.0.0.0")]
		private void row_get_info(TextWriter writer)
		{
			writer.Write("\r\n-- @RowID uniqueidentifier\r\n-- @ParentRowID uniqueidentifier = NULL OUTPUT\r\n-- @ParentTreeRowID uniqueidentifier = NULL OUTPUT\r\n-- @InstanceID uniqueidentifier = NULL OUTPUT\r\n-- @Timestamp AS bigint = NULL OUTPUT\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- get row data\r\n    SELECT @InstanceID = InstanceID, @ParentRowID = ParentRowID, @ParentTreeRowID = ParentTreeRowID, @Timestamp = SysRowTimestamp\r\n    FROM ");
			writer.Write(GetSectionMainTableName(section));
			writer.Write(" WITH(NOLOCK)\r\n    WHERE RowID = @RowID\r\n\r\n    IF (@@ROWCOUNT = 0)\r\n        RETURN 0x543 -- Invalid row\r\nEND\r\n\r\n");
		}
	}
}
