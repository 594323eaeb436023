using System.Collections.Generic;
using System.IO;
using System.CodeDom.Compiler;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Scripting;

namespace CalleFen.Platform.Data.Scripting.Database.User
{
    partial class UserScriptGenerator
    {
        [GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void section_get_rows_data(TextWriter writer)
        {
writer.Write("\r\n-- @UserID uniqueidentifier\r\n-- @InstanceID uniqueidentifier\r\n-- @ParentID uniqueidentifier\r\n-- @ReadType int\r\n-- @Timestamp bigint = NULL OUTPUT\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    SELECT @Error = ");
writer.Write(GetFullName("system.card_check_status"));
writer.Write("(NULL, NULL, @InstanceID, 0)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    -- READ_SECTION\r\n    IF (@ReadType = 0) BEGIN\r\n        -- get new or modified rows\r\n        SELECT ");
writer.Write(GetSectionSelectFields(section));
writer.Write("\r\n        FROM ");
writer.Write(GetSectionSelectTables(section));
writer.Write("\r\n        WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
            if (section.SortFields.Count > 0) { 
writer.Write("\r\n        ORDER BY");
            foreach (SectionSortField item in section.SortFields) { 
            sortField = item;
writer.Write("\r\n            ");
            if (!IsFirstSortField(sortField)) { 
writer.Write(",");
            } 
writer.Write("[");
writer.Write(sortField.FieldName);
writer.Write("] ");
            if (sortField.IsDescending) { 
writer.Write("DESC");
            } else { 
writer.Write("ASC");
            } 
            } 
            } 
writer.Write("\r\n\r\n        IF (@Timestamp IS NOT NULL) BEGIN\r\n            -- get old rows\r\n            SELECT t0.RowID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n            WHERE (t0.SysRowTimestamp <= @Timestamp)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n              AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n        END\r\n\r\n        -- get max timestamp\r\n        SELECT @Timestamp = MAX(t0.SysRowTimestamp)\r\n        FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n        WHERE (1=1)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n    END");
            if (IsChildSection(section)) { 
writer.Write("\r\n    -- READ_SUBSECTION\r\n    ELSE IF (@ReadType = 1) BEGIN\r\n        -- get new or modified rows\r\n        SELECT ");
writer.Write(GetSectionSelectFields(section));
writer.Write("\r\n        FROM ");
writer.Write(GetSectionSelectTables(section));
writer.Write("\r\n        WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))\r\n          AND (t0.ParentRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
            if (section.SortFields.Count > 0) { 
writer.Write("\r\n        ORDER BY");
            foreach (SectionSortField item in section.SortFields) { 
            sortField = item;
writer.Write("\r\n            ");
            if (!IsFirstSortField(sortField)) { 
writer.Write(",");
            } 
writer.Write("[");
writer.Write(sortField.FieldName);
writer.Write("] ");
            if (sortField.IsDescending) { 
writer.Write("DESC");
            } else { 
writer.Write("ASC");
            } 
            } 
            } 
writer.Write("\r\n\r\n        IF (@Timestamp IS NOT NULL) BEGIN\r\n            -- get old rows\r\n            SELECT t0.RowID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n            WHERE (t0.SysRowTimestamp <= @Timestamp)\r\n              AND (t0.ParentRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n              AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n        END\r\n\r\n        -- get max timestamp\r\n        SELECT @Timestamp = MAX(t0.SysRowTimestamp)\r\n        FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n        WHERE (t0.ParentRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n    END");
            } 
            if (IsTreeSection(section)) { 
writer.Write("\r\n    -- READ_TREE\r\n    -- READ_TREE_LEVEL\r\n    ELSE IF (@ReadType = 2) OR (@ReadType = 3) BEGIN\r\n        -- get new or modified rows\r\n        SELECT ");
writer.Write(GetSectionSelectFields(section));
writer.Write("\r\n        FROM ");
writer.Write(GetSectionSelectTables(section));
writer.Write("\r\n        WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))\r\n          AND (t0.ParentTreeRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
            if (section.SortFields.Count > 0) { 
writer.Write("\r\n        ORDER BY");
            foreach (SectionSortField item in section.SortFields) { 
            sortField = item;
writer.Write("\r\n            ");
            if (!IsFirstSortField(sortField)) { 
writer.Write(",");
            } 
writer.Write("[");
writer.Write(sortField.FieldName);
writer.Write("] ");
            if (sortField.IsDescending) { 
writer.Write("DESC");
            } else { 
writer.Write("ASC");
            } 
            } 
            } 
writer.Write("\r\n\r\n        IF (@Timestamp IS NOT NULL) BEGIN\r\n            -- get old rows\r\n            SELECT t0.RowID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n            WHERE (t0.SysRowTimestamp <= @Timestamp)\r\n              AND (t0.ParentTreeRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n              AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n        END\r\n\r\n        -- get max timestamp\r\n        SELECT @Timestamp = MAX(t0.SysRowTimestamp)\r\n        FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n        WHERE (t0.ParentTreeRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n    END");
            } 
writer.Write("\r\n    -- READ_FIRST_TREE_LEVEL\r\n    ELSE IF (@ReadType = 4) BEGIN\r\n        -- get new or modified rows\r\n        SELECT ");
writer.Write(GetSectionSelectFields(section));
writer.Write("\r\n        FROM ");
writer.Write(GetSectionSelectTables(section));
writer.Write("\r\n        WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))");
            if (IsChildSection(section)) { 
writer.Write("\r\n          AND (t0.ParentRowID = @ParentID)");
            } 
            if (IsTreeSection(section)) { 
writer.Write("\r\n          AND (t0.ParentTreeRowID = '00000000-0000-0000-0000-000000000000')");
            } 
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
            if (section.SortFields.Count > 0) { 
writer.Write("\r\n        ORDER BY");
            foreach (SectionSortField item in section.SortFields) { 
            sortField = item;
writer.Write("\r\n            ");
            if (!IsFirstSortField(sortField)) { 
writer.Write(",");
            } 
writer.Write("[");
writer.Write(sortField.FieldName);
writer.Write("] ");
            if (sortField.IsDescending) { 
writer.Write("DESC");
            } else { 
writer.Write("ASC");
            } 
            } 
            } 
writer.Write("\r\n\r\n        IF (@Timestamp IS NOT NULL) BEGIN\r\n            -- get old rows\r\n            SELECT t0.RowID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n            WHERE (t0.SysRowTimestamp <= @Timestamp)");
            if (IsChildSection(section)) { 
writer.Write("\r\n              AND (t0.ParentRowID = @ParentID)");
            } 
            if (IsTreeSection(section)) { 
writer.Write("\r\n              AND (t0.ParentTreeRowID = '00000000-0000-0000-0000-000000000000')");
            } 
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n              AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n        END\r\n\r\n        -- get max timestamp\r\n        SELECT @Timestamp = MAX(t0.SysRowTimestamp)\r\n        FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" AS t0 WITH(NOLOCK)\r\n        WHERE (1=1)");
            if (IsChildSection(section)) { 
writer.Write("\r\n          AND (t0.ParentRowID = @ParentID)");
            } 
            if (IsTreeSection(section)) { 
writer.Write("\r\n          AND (t0.ParentTreeRowID = '00000000-0000-0000-0000-000000000000')");
            } 
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n          AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsSecureSection(section)) { 
writer.Write("\r\n          AND (t0.SDID IS NOT NULL)");
            } 
writer.Write("\r\n    END\r\n    -- READ_SEARCH_RESULTS\r\n    ELSE IF (@ReadType = 5) BEGIN\r\n        SELECT ");
writer.Write(GetSectionSelectFields(section));
            if (IsSecureSection(section)) { 
writer.Write("\r\n           ,tSecurity.[SecurityDesc]");
             } 
writer.Write("\r\n        FROM ");
writer.Write(GetSectionSelectTables(section));
writer.Write("\r\n        JOIN ");
writer.Write(ScriptGeneratorBase.GetTempTableName("dvsys_search"));
writer.Write(" tSearch WITH(NOLOCK) ON (tSearch.InstanceID = t0.RowID)");
            if (IsSecureSection(section)) { 
writer.Write("\r\n        LEFT JOIN ");
writer.Write(GetFullName("system.security"));
writer.Write(" tSecurity WITH(NOLOCK) ON (tSecurity.ID = t0.SDID)");
            } 
            if (section.SortFields.Count > 0) { 
writer.Write("\r\n        ORDER BY");
            foreach (SectionSortField item in section.SortFields) { 
            sortField = item;
writer.Write("\r\n            ");
            if (!IsFirstSortField(sortField)) { 
writer.Write(",");
            } 
writer.Write("[");
writer.Write(sortField.FieldName);
writer.Write("] ");
            if (sortField.IsDescending) { 
writer.Write("DESC");
            } else { 
writer.Write("ASC");
            } 
            } 
            } 
writer.Write("\r\n    END\r\n    ELSE BEGIN\r\n        RETURN 0x54A -- Unsupported read type\r\n    END\r\n\r\n    IF (@Timestamp IS NULL)\r\n        SELECT @Timestamp = 0\r\nEND\r\n\r\n");
        }

    }

}
