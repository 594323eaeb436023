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
        private void section_get_rows_sds(TextWriter writer)
        {
writer.Write("\r\n-- @InstanceID uniqueidentifier\r\n-- @ParentID uniqueidentifier\r\n-- @ReadType int\r\n-- @Timestamp bigint = NULL\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- check card status\r\n    DECLARE @Error int\r\n    SELECT @Error = ");
writer.Write(GetFullName("system.card_check_status"));
writer.Write("(NULL, NULL, @InstanceID, 0)\r\n    IF (@Error <> 0)\r\n        RETURN @Error\r\n\r\n    -- READ_SECTION\r\n    IF (@ReadType = 0) BEGIN\r\n        SELECT tData.SDID, tSD.[SecurityDesc]\r\n        FROM ");
writer.Write(GetFullName("system.security"));
writer.Write(" tSD WITH(NOLOCK)\r\n        JOIN (\r\n            SELECT DISTINCT t0.SDID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" t0 WITH(NOLOCK)\r\n            WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))\r\n              AND (t0.SDID IS NOT NULL)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
writer.Write("\r\n         ) tData ON tData.SDID = tSD.ID\r\n    END");
            if (IsChildSection(section)) { 
writer.Write("\r\n    -- READ_SUBSECTION\r\n    ELSE IF (@ReadType = 1) BEGIN\r\n        SELECT tData.SDID, tSD.[SecurityDesc]\r\n        FROM ");
writer.Write(GetFullName("system.security"));
writer.Write(" tSD WITH(NOLOCK)\r\n        JOIN (\r\n            SELECT DISTINCT t0.SDID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" t0 WITH(NOLOCK)\r\n            WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))\r\n              AND (t0.SDID IS NOT NULL)\r\n              AND (t0.ParentRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
writer.Write("\r\n        ) tData ON tData.SDID = tSD.ID\r\n    END");
            } 
            if (IsTreeSection(section)) { 
writer.Write("\r\n    -- READ_TREE\r\n    -- READ_TREE_LEVEL\r\n    ELSE IF (@ReadType = 2) OR (@ReadType = 3) BEGIN\r\n        SELECT tData.SDID, tSD.[SecurityDesc]\r\n        FROM ");
writer.Write(GetFullName("system.security"));
writer.Write(" tSD WITH(NOLOCK)\r\n        JOIN (\r\n            SELECT DISTINCT t0.SDID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" t0 WITH(NOLOCK)\r\n            WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))\r\n              AND (t0.SDID IS NOT NULL)\r\n              AND (t0.ParentTreeRowID = @ParentID)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
writer.Write("\r\n        ) tData ON tData.SDID = tSD.ID\r\n    END");
            } 
writer.Write("\r\n    -- READ_FIRST_TREE_LEVEL\r\n    ELSE IF (@ReadType = 4) BEGIN\r\n        SELECT tData.SDID, tSD.[SecurityDesc]\r\n        FROM ");
writer.Write(GetFullName("system.security"));
writer.Write(" tSD WITH(NOLOCK)\r\n        JOIN (\r\n            SELECT DISTINCT t0.SDID\r\n            FROM ");
writer.Write(GetSectionMainTableName(section));
writer.Write(" t0 WITH(NOLOCK)\r\n            WHERE ((@Timestamp IS NULL) OR (t0.SysRowTimestamp > @Timestamp))\r\n              AND (t0.SDID IS NOT NULL)");
            if (!IsCardFlagSet(card, "Dictionary")) { 
writer.Write("\r\n              AND (t0.InstanceID = @InstanceID)");
            } 
            if (IsChildSection(section)) { 
writer.Write("\r\n              AND (t0.ParentRowID = @ParentID)");
            } 
            if (IsTreeSection(section)) { 
writer.Write("\r\n              AND (t0.ParentTreeRowID = '00000000-0000-0000-0000-000000000000')");
            } 
writer.Write("\r\n        ) tData ON tData.SDID = tSD.ID\r\n    END\r\n    ELSE IF @ReadType IN (0, 1, 2, 3, 4) BEGIN\r\n\t\t  SELECT ID, [SecurityDesc]\r\n\t\t  FROM ");
writer.Write(GetFullName("system.security"));
writer.Write(" WITH(NOLOCK)\r\n\t\t  WHERE ID IS NULL\r\n\t     END ELSE BEGIN\r\n\t\t  RETURN 0x501 -- SQL failure\r\n\t END\r\nEND\r\n\r\n");
        }

    }

}
