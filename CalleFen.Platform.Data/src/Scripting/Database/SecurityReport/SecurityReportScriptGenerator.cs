/*
 * Emits the T-SQL bodies of the reporting procedures and scalar functions that compute per-account
 * read, write, delete and control levels for cards and folders. Each method writes fixed SQL text
 * to the given TextWriter, and most of them splice in the result of GetFullName for every dotted
 * table or routine name, so object naming comes from the options and name table given to the
 * constructor. The emitted SQL forms one pipeline. ACE rows and group membership are loaded first.
 * The update procedures then copy the matching ACE masks into helper rows under a fresh report ID
 * and call the report generator, and its results fill the rights tables that the get procedures
 * read. Each body lists its parameters only as comment lines and begins at BEGIN, with no CREATE
 * header.
 */
using System;
using System.Linq;
using System.IO;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Metadata;

namespace CalleFen.Platform.Data.Scripting.Database.SecurityReport
{
    /// <summary>
    /// Holds one private writer method per routine. Each writes the routine body in full in a
    /// single pass, with no state of its own beyond what the base class keeps.
    /// </summary>
    internal sealed class SecurityReportScriptGenerator : ScriptGeneratorBase
    {
        /// <summary>
        /// Add ACE
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void add_ace(global::System.IO.TextWriter writer)
        {
            // Writes an upsert of an ACE keyed by SDID, Account and PermissionType. The existence
            // check picks between INSERT and an UPDATE that ORs the new mask into the old one.
            writer.Write("\r\n-- @SDID uniqueidentifier\r\n-- @Account varchar(64)\r\n-- @PermissionType tinyint\r\n-- @Mask int\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    IF NOT EXISTS(SELECT * FROM ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" WITH(NOLOCK) WHERE SDID = @SDID AND Account = @Account AND PermissionType = @PermissionType)\r\n        INSERT ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" WITH(ROWLOCK) (SDID, Account, PermissionType, Mask)\r\n        VALUES(@SDID, @Account, @PermissionType, @Mask)\r\n    ELSE\r\n        UPDATE ");
            writer.Write(GetFullName("reports.aces"));
            // Because the update ORs rather than replaces, a mask can only gain bits here. For
            // example, an existing Mask of 0x2 plus a call with 0x4 leaves 0x6, and repeating the
            // same call changes nothing.
            writer.Write(" WITH(ROWLOCK)\r\n        SET Mask = Mask | @Mask\r\n        WHERE SDID = @SDID AND Account = @Account AND PermissionType = @PermissionType\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Add member account
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void add_member_account(global::System.IO.TextWriter writer)
        {
            // Records that @Member belongs to @Account. The insert happens only when the pair is
            // absent, so duplicate calls leave a single row. The update procedures join through
            // these rows to decide which ACEs apply to a member.
            writer.Write("\r\n-- @Account varchar(64)\r\n-- @Member varchar(64)\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    IF NOT EXISTS(SELECT * FROM ");
            writer.Write(GetFullName("reports.accounts"));
            writer.Write(" WITH(NOLOCK) WHERE Account = @Account AND Member = @Member) BEGIN\r\n        INSERT ");
            writer.Write(GetFullName("reports.accounts"));
            writer.Write(" WITH(ROWLOCK) (Account, Member)\r\n        VALUES(@Account, @Member)\r\n    END\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Clear accounts
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void clear_accounts(global::System.IO.TextWriter writer)
        {
            // TRUNCATE removes every membership row at once, with no parameters and no filter.
            writer.Write("\r\n-- no parameters\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    TRUNCATE TABLE ");
            writer.Write(GetFullName("reports.accounts"));
            writer.Write("\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Clear aces
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void clear_aces(global::System.IO.TextWriter writer)
        {
            // Empties the ACE table completely. This also makes every SDID count as unprocessed
            // again for the SDID-listing procedures, which exclude SDIDs that already have ACE
            // rows.
            writer.Write("\r\n-- no parameters\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    TRUNCATE TABLE ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write("\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Fill folder info
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void fill_folder_info(global::System.IO.TextWriter writer)
        {
            // Registers one folder in report_folders without first checking for an existing row.
            // The two inserts that follow attach the folder's cards.
            writer.Write("\r\n-- @FolderID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    INSERT INTO ");
            writer.Write(GetFullName("reports.report_folders"));
            writer.Write(" (FolderID) VALUES (@FolderID)\r\n\r\n    INSERT INTO ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            // Shortcut rows contribute through HardCardID here and through CardID in the next
            // insert, each only when that column is non-null. A shortcut with both filled yields
            // two card rows for the folder.
            writer.Write(" (FolderID, CardID)\r\n    SELECT @FolderID, HardCardID FROM ");
            writer.Write(GetFullName("platform.folderscard_shortcuts"));
            writer.Write("\r\n    WHERE HardCardID IS NOT NULL AND ParentRowID = @FolderID\r\n\r\n    INSERT INTO ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(" (FolderID, CardID)\r\n    SELECT @FolderID, CardID FROM ");
            writer.Write(GetFullName("platform.folderscard_shortcuts"));
            writer.Write("\r\n    WHERE CardID IS NOT NULL AND ParentRowID = @FolderID\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Generate security report
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void generate_security_report(global::System.IO.TextWriter writer)
        {
            // Collects the distinct SDIDs that have helper rows for @ReportID into a table
            // variable. The declared @Sdid and @ResultMask variables are not used later in this
            // body.
            writer.Write("\r\n-- @ReportID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    DECLARE @Sdid uniqueidentifier\r\n    DECLARE @ResultMask int\r\n    DECLARE @Sdids TABLE\r\n    (\r\n        ID uniqueidentifier NULL\r\n       ,ResultMask int NULL\r\n    )\r\n\r\n    INSERT @Sdids (ID)\r\n    SELECT DISTINCT SDID\r\n    FROM ");
            writer.Write(GetFullName("reports.security_report_data"));
            // ResultMask is computed per SDID as ((mask0 & ~mask1) | mask2) & ~mask3, where maskN
            // is the OR of all type-N rows. With mask0 0x7, mask1 0x2, mask2 0x8 and mask3 0x1,
            // the result is 0x5, then 0xD, then 0xC.
            writer.Write(" WITH(NOLOCK)\r\n    WHERE [ReportID] = @ReportID\r\n\r\n    UPDATE @Sdids\r\n    SET ResultMask =\r\n        (\r\n            (\r\n                (\r\n");
            writer.Write(GetFullName("reports.get_security_mask"));
            writer.Write("(@ReportID, ID, 0) &\r\n                   ~");
            writer.Write(GetFullName("reports.get_security_mask"));
            writer.Write("(@ReportID, ID, 1)\r\n                 ) |\r\n");
            writer.Write(GetFullName("reports.get_security_mask"));
            writer.Write("(@ReportID, ID, 2)\r\n            ) &\r\n            ~");
            writer.Write(GetFullName("reports.get_security_mask"));
            // Because of the nesting order, bits from type 2 survive the type 1 clear, while type
            // 3 clears last and removes bits even if type 2 set them.
            writer.Write("(@ReportID, ID, 3)\r\n        )\r\n\r\n    INSERT ");
            writer.Write(GetFullName("reports.security_report"));
            // Each right column stores a 0, 1 or 2 level from is_right_allowed against a fixed bit
            // group. With ResultMask 0xC, Write (group 0x1E) gets level 1 because 0xC & 0x1E =
            // 0xC, which is non-zero but not the full group, and Read (group 0x00020001) gets 0.
            writer.Write(" WITH(ROWLOCK)\r\n    (\r\n        [ReportID]\r\n       ,SDID\r\n       ,[Read]\r\n       ,[Write]\r\n       ,[Delete]\r\n       ,[Control]\r\n    )\r\n    SELECT\r\n        @ReportID\r\n        ,ID\r\n        ,");
            writer.Write(GetFullName("reports.is_right_allowed"));
            writer.Write("(ResultMask, 0x00020001)\r\n        ,");
            writer.Write(GetFullName("reports.is_right_allowed"));
            writer.Write("(ResultMask, 0x0000001E)\r\n        ,");
            writer.Write(GetFullName("reports.is_right_allowed"));
            writer.Write("(ResultMask, 0x00010000)\r\n        ,");
            writer.Write(GetFullName("reports.is_right_allowed"));
            writer.Write("(ResultMask, 0x000E0000)\r\n    FROM @Sdids\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get account rights
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_account_rights(global::System.IO.TextWriter writer)
        {
            // The first branch, taken when @FolderID differs from the fixed literal, keeps only
            // cards linked to that folder through report_folders_cards. The other branch returns
            // every card of the account that appears under any report folder, ordered by name.
            writer.Write("\r\n-- @Account varchar(64)\r\n-- @FolderID nvarchar(40)\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    IF @FolderID  <> '00000000-0000-0000-0000-000000000000' BEGIN\r\n        SELECT tCardRights.CardID,tCardRights.CardName, tCardRights.[Read], tCardRights.[Write], tCardRights.[Delete], tCardRights.Control\r\n        FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" tCardRights WITH(NOLOCK)\r\n        INNER JOIN ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(" tCards ON tCardRights.CardID = tCards.CardID\r\n        WHERE tCards.FolderID= @FolderID AND tCardRights.Account = @Account\r\n        ORDER BY Account\r\n    END ELSE BEGIN\r\n        SELECT CardID, CardName, [Read], [Write], [Delete], Control\r\n        FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" WITH(NOLOCK)\r\n        WHERE Account = @Account\r\n        AND CardID IN (SELECT CardID FROM ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(")\r\n        ORDER BY CardName\r\n    END\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get card name
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_card_name(global::System.IO.TextWriter writer)
        {
            // A NULL description becomes an empty quoted string. A localized string for the card
            // type and locale is then prefixed with a space. Description 'Contract 7' with type
            // text 'Document' yields 'Document "Contract 7"'. With no matching strings row, the
            // quoted description is returned alone.
            writer.Write("\r\n-- @Description varchar(256)\r\n-- @CardTypeID uniqueidentifier\r\n-- @LCID int\r\n-- RETURNS varchar(256)\r\nBEGIN\r\n    DECLARE @Name As varchar(256)\r\n\r\n    IF @Description IS NULL\r\n        SELECT @Name = '\"\"'\r\n    ELSE\r\n        SELECT @Name = '\"' + @Description + '\"'\r\n\r\n    SELECT @Name = String + ' ' + @Name\r\n    FROM ");
            writer.Write(GetFullName("system.strings"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE ResourceID = @CardTypeID AND LocaleID = @LCID\r\n\r\n    RETURN @Name\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get card rights
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_card_rights(global::System.IO.TextWriter writer)
        {
            // This is the per-card view: one row per account holding rights on @ObjectID. The
            // first column is a blank literal, so the column shape matches the per-account query.
            // The folder branch again limits rows through a join on report_folders_cards.
            writer.Write("\r\n-- @ObjectID uniqueidentifier\r\n-- @FolderID nvarchar(40)\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    IF @FolderID  <> '00000000-0000-0000-0000-000000000000' BEGIN\r\n        SELECT '', tCardRights.Account, tCardRights.[Read], tCardRights.[Write], tCardRights.[Delete], tCardRights.Control\r\n        FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" tCardRights WITH(NOLOCK)\r\n        INNER JOIN ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(" tCards ON tCardRights.CardID = tCards.CardID\r\n        WHERE tCards.FolderID = @FolderID AND tCardRights.CardID = @ObjectID\r\n        ORDER BY CardName\r\n    END ELSE BEGIN\r\n        SELECT '', Account, [Read], [Write], [Delete], Control\r\n        FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" WITH(NOLOCK)\r\n        WHERE CardID = @ObjectID\r\n        AND CardID IN (SELECT CardID FROM ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(")\r\n        ORDER BY CardName\r\n    END\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get card SDIDs
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_card_sdids(global::System.IO.TextWriter writer)
        {
            // Lists the security descriptors used by instances that have no ACE rows yet. DISTINCT
            // means each SDID appears once even when many instances share it.
            writer.Write("\r\n-- no parameters\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    SELECT ID, SecurityDesc\r\n    FROM ");
            writer.Write(GetFullName("system.security"));
            writer.Write(" t0 WITH(NOLOCK)\r\n        JOIN (SELECT DISTINCT SDID\r\n                    FROM ");
            writer.Write(GetFullName("system.instances"));
            writer.Write(" WITH(NOLOCK)\r\n                    WHERE SDID NOT IN (SELECT SDID FROM ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" WITH(NOLOCK))) t1\r\n        ON t0.ID = t1.SDID\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get child folder mask
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_child_folder_mask(global::System.IO.TextWriter writer)
        {
            // Maps a parent folder mask to the rights a child inherits, starting from 0 and
            // setting only two bits. A parent mask of 0xC yields 0x00010002. Any other parent bits
            // are dropped, so a parent mask of 0x1 yields 0.
            writer.Write("\r\n-- @ParentFolderMask int\r\n-- RETURNS int\r\nBEGIN\r\n    DECLARE @Mask As int\r\n    SELECT @Mask = 0\r\n\r\n    -- Add Object Content transfers to Write Object Data\r\n    IF (@ParentFolderMask & 0x00000004) = 0x00000004\r\n        SELECT @Mask = @Mask | 0x00000002\r\n\r\n    -- Delete Object Content transers to Delete Object\r\n    IF (@ParentFolderMask & 0x00000008) = 0x00000008\r\n        SELECT @Mask = @Mask | 0x00010000\r\n\r\n    RETURN @Mask\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get dictionaries rights
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_dictionaries_rights(global::System.IO.TextWriter writer)
        {
            // A non-empty @Account returns that account's card rights. Otherwise (empty or NULL,
            // since LEN of NULL fails the test) it returns every account's rights for @ObjectID.
            // In both branches rows are limited to cards present in some report folder.
            writer.Write("\r\n-- @Account varchar(128)\r\n-- @ObjectID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    IF LEN(@Account) > 0 BEGIN\r\n        SELECT CardID, CardName, [Read], [Write], [Delete], Control\r\n        FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" WITH(NOLOCK)\r\n        WHERE Account = @Account\r\n        AND CardID IN (SELECT CardID FROM ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(")\r\n        ORDER BY CardName\r\n    END ELSE BEGIN\r\n        SELECT '', Account, [Read], [Write], [Delete], Control\r\n        FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" WITH(NOLOCK)\r\n        WHERE CardID = @ObjectID\r\n        AND CardID IN (SELECT CardID FROM ");
            writer.Write(GetFullName("reports.report_folders_cards"));
            writer.Write(")\r\n        ORDER BY Account\r\n    END\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get folder rights
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_folder_rights(global::System.IO.TextWriter writer)
        {
            // This is the folder counterpart of the dictionaries query. It uses the same
            // account-or-object switch on LEN(@Account), reads folder_rights, and filters by
            // report_folders instead of the card tables.
            writer.Write("\r\n-- @Account varchar(128)\r\n-- @FolderID uniqueidentifier\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    IF LEN(@Account) > 0 BEGIN\r\n        SELECT FolderID, FolderName, [Read], [Write], [Delete], Control\r\n        FROM ");
            writer.Write(GetFullName("reports.folder_rights"));
            writer.Write(" WITH(NOLOCK)\r\n        WHERE Account = @Account\r\n        AND FolderID IN (SELECT FolderID FROM ");
            writer.Write(GetFullName("reports.report_folders"));
            writer.Write(")\r\n        ORDER BY FolderName\r\n    END ELSE BEGIN\r\n        SELECT '', Account, [Read], [Write], [Delete], Control\r\n        FROM ");
            writer.Write(GetFullName("reports.folder_rights"));
            writer.Write(" WITH(NOLOCK)\r\n        WHERE FolderID = @FolderID\r\n        AND FolderID IN (SELECT FolderID FROM ");
            writer.Write(GetFullName("reports.report_folders"));
            writer.Write(")\r\n        ORDER BY Account\r\n    END\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get folder SDIDs
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_folder_sdids(global::System.IO.TextWriter writer)
        {
            // Like the card SDID listing, but it takes descriptors from the folder table, again
            // skipping any SDID that already has ACE rows.
            writer.Write("\r\n-- no parameters\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    -- Select only public SDIDs\r\n    SELECT ID, SecurityDesc\r\n    FROM ");
            writer.Write(GetFullName("system.security"));
            writer.Write(" t0 WITH(NOLOCK)\r\n        JOIN (SELECT DISTINCT SDID\r\n                    FROM ");
            writer.Write(GetFullName("platform.folderscard_folders"));
            writer.Write(" WITH(NOLOCK)\r\n                    WHERE SDID NOT IN (SELECT SDID FROM ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" WITH(NOLOCK))) t1\r\n        ON t0.ID = t1.SDID\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get new accounts
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_new_accounts(global::System.IO.TextWriter writer)
        {
            // Finds ACE accounts with no membership rows yet, so their membership can be loaded
            // before the rights are recomputed.
            writer.Write("\r\n-- no parameters\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    SELECT DISTINCT Account\r\n    FROM ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE Account NOT IN (SELECT Account FROM ");
            writer.Write(GetFullName("reports.accounts"));
            writer.Write(" WITH(NOLOCK))\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Get security mask
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void get_security_mask(global::System.IO.TextWriter writer)
        {
            // ORs together every helper mask for one report, SDID and permission type. Rows 0x3
            // and 0x4 give 0x7. With no rows, the starting 0 is returned, because a SELECT
            // assignment over zero rows leaves the variable unchanged.
            writer.Write("\r\n-- @ReportID uniqueidentifier\r\n-- @SDID uniqueidentifier\r\n-- @PermissionType tinyint\r\n-- RETURNS int\r\nBEGIN\r\n    DECLARE @Mask int\r\n    SELECT @Mask = 0\r\n\r\n    -- Create common mask\r\n    SELECT @Mask = @Mask | Mask\r\n    FROM ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE ReportID = @ReportID AND SDID = @SDID AND PermissionType = @PermissionType\r\n\r\n    RETURN @Mask\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Is everyone
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void is_everyone(global::System.IO.TextWriter writer)
        {
            // Returns 1 for the bare name or for any name ending in a backslash followed by the
            // name. 'DOMAIN\EVERYONE' has length 15 and its last 9 characters match, so it
            // qualifies. A longer name without the backslash does not.
            writer.Write("\r\n-- @Account varchar(128)\r\n-- RETURNS bit\r\nBEGIN\r\n    IF (LEN(@Account) = 8 AND @Account = 'EVERYONE') OR (LEN(@Account) > 8 AND RIGHT(@Account, 9) = '\\EVERYONE')\r\n        RETURN 1\r\n    RETURN 0\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Is right allowed
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void is_right_allowed(global::System.IO.TextWriter writer)
        {
            // Compares the mask against a group of right bits: 2 when every bit of the group is
            // set, 1 when only some are, and 0 when none are. For group 0x00020001, mask
            // 0x00020001 gives 2, mask 0x1 gives 1, and mask 0x4 gives 0.
            writer.Write("\r\n-- @Mask int\r\n-- @RightMask int\r\n-- RETURNS tinyint\r\nBEGIN\r\n    DECLARE @ResultMask int\r\n    SELECT @ResultMask = @Mask & @RightMask\r\n\r\n    IF @ResultMask = @RightMask\r\n        RETURN 2\r\n    ELSE IF @ResultMask > 0\r\n        RETURN 1\r\n    RETURN 0\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Translate right
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void translate_right(global::System.IO.TextWriter writer)
        {
            // Looks up display text for a 0, 1 or 2 access level under a fixed resource ID, first
            // for @LCID.
            writer.Write("\r\n-- @AccessCode tinyint\r\n-- @LCID int\r\n-- RETURNS nvarchar(16)\r\nBEGIN\r\n    DECLARE @Name nvarchar(16)\r\n\r\n    SELECT @Name = String\r\n    FROM ");
            writer.Write(GetFullName("system.strings"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE\r\n            ResourceID = 'FACB68EA-3C54-4203-B0EF-541E18CEBB4A'\r\n        AND ResourceNumber = @AccessCode\r\n        AND LocaleID = @LCID\r\n\r\n    IF @Name IS NULL\r\n    BEGIN\r\n        SELECT @Name = String\r\n        FROM ");
            writer.Write(GetFullName("system.strings"));
            // Falls back to locale 1033 when the requested locale has no row. If both lookups
            // miss, @Name stays NULL and NULL is returned.
            writer.Write(" WITH(NOLOCK)\r\n        WHERE\r\n                ResourceID = 'FACB68EA-3C54-4203-B0EF-541E18CEBB4A'\r\n            AND ResourceNumber = @AccessCode\r\n            AND LocaleID = 1033\r\n    END\r\n\r\n    RETURN @Name\r\nEND\r\n");

        }

        /// <summary>
        /// Update card rights
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void update_card_rights(global::System.IO.TextWriter writer)
        {
            // Clears the account's old card rows before recomputing them, so the later insert does
            // not pile up duplicates for the account.
            writer.Write("\r\n-- @Account varchar(64)\r\n-- @LCID int\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    DELETE ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" WITH(ROWLOCK)\r\n    FROM ");
            writer.Write(GetFullName("reports.card_rights"));
            // A fresh NEWID report ID keys all helper rows from this run. The report generator and
            // the cleanup statements select by it, which keeps concurrent runs apart.
            writer.Write("\r\n    WHERE Account = @Account\r\n\r\n    DECLARE @ReportID AS uniqueidentifier\r\n    SELECT @ReportID = NEWID()\r\n\r\n    -- Insert rights for specific account\r\n    INSERT ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write(" WITH(ROWLOCK) (ReportID, SDID, PermissionType, Mask)\r\n    SELECT @ReportID, tMain.SDID, t1.PermissionType, t1.Mask\r\n    FROM ");
            writer.Write(GetFullName("system.instances"));
            writer.Write(" tMain WITH(NOLOCK)\r\n        JOIN ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" t1 WITH(NOLOCK) ON tMain.SDID = t1.SDID\r\n        JOIN ");
            writer.Write(GetFullName("reports.accounts"));
            // An ACE applies when its account has a membership row whose Member is @Account, or
            // whose Member passes is_everyone. An ACE whose account has no membership rows
            // contributes nothing.
            writer.Write(" t2 WITH(NOLOCK) ON t1.Account = t2.Account\r\n    WHERE t2.Member = @Account OR ");
            writer.Write(GetFullName("reports.is_everyone"));
            // The report must run after the helper rows are inserted and before the card insert,
            // which reads its output by the same report ID.
            writer.Write("(t2.Member) = 1\r\n\r\n    EXEC ");
            writer.Write(GetFullName("reports.generate_security_report"));
            writer.Write(" @ReportID\r\n\r\n    -- Update card security report\r\n    INSERT ");
            writer.Write(GetFullName("reports.card_rights"));
            writer.Write(" WITH(ROWLOCK) (CardID, CardName, Account, [Read], [Write], [Delete], Control)\r\n    SELECT tMain.InstanceID, ");
            writer.Write(GetFullName("reports.get_card_name"));
            writer.Write("(tMain.Description, tMain.CardTypeID, @LCID), @Account,\r\n");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.[Read], @LCID), ");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.[Write], @LCID),\r\n");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.[Delete], @LCID), ");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.Control, @LCID)\r\n    FROM ");
            writer.Write(GetFullName("system.instances"));
            // The WHERE on t1.ReportID drops instances with no report row, so only instances whose
            // SDID received ACE data get a card_rights row. Each level passes through
            // translate_right before it is stored.
            writer.Write(" tMain WITH(NOLOCK)\r\n        LEFT OUTER JOIN ");
            writer.Write(GetFullName("reports.security_report"));
            // The helper rows in both tables are deleted last. Moving this earlier would leave the
            // card insert with nothing to read.
            writer.Write(" t1 WITH(NOLOCK) ON tMain.SDID = t1.SDID\r\n    WHERE t1.ReportID = @ReportID\r\n\r\n    -- Clean helper data\r\n    DELETE ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write(" WITH(ROWLOCK)\r\n    FROM ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write("\r\n    WHERE ReportID = @ReportID\r\n\r\n    DELETE ");
            writer.Write(GetFullName("reports.security_report"));
            writer.Write(" WITH(ROWLOCK)\r\n    FROM ");
            writer.Write(GetFullName("reports.security_report"));
            writer.Write("\r\n    WHERE ReportID = @ReportID\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Update folder rights
        /// </summary>
        /// <param name="writer">The writer.</param>
        [global::System.CodeDom.Compiler.GeneratedCode("StencilGenerator", "5.0.2000.0")]
        private void update_folder_rights(global::System.IO.TextWriter writer)
        {
            // Mirrors the card procedure for folders: it deletes the account's folder rows and
            // then rebuilds them under a fresh report ID.
            writer.Write("\r\n-- @Account varchar(128)\r\n-- @LCID int\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    DELETE ");
            writer.Write(GetFullName("reports.folder_rights"));
            writer.Write(" WITH(ROWLOCK)\r\n    FROM ");
            writer.Write(GetFullName("reports.folder_rights"));
            writer.Write("\r\n    WHERE Account = @Account\r\n\r\n    DECLARE @ReportID AS uniqueidentifier\r\n    SELECT @ReportID = NEWID()\r\n\r\n    -- Insert folder rights for specific account\r\n    INSERT ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write(" WITH(ROWLOCK) (ReportID, SDID, PermissionType, Mask)\r\n    SELECT @ReportID, tMain.SDID, t1.PermissionType, t1.Mask\r\n    FROM ");
            writer.Write(GetFullName("platform.folderscard_folders"));
            writer.Write(" tMain WITH(NOLOCK)\r\n        JOIN ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" t1 WITH(NOLOCK) ON tMain.SDID = t1.SDID\r\n        JOIN ");
            writer.Write(GetFullName("reports.accounts"));
            writer.Write(" t2 WITH(NOLOCK) ON t1.Account = t2.Account\r\n    WHERE (t2.Member = @Account OR ");
            writer.Write(GetFullName("reports.is_everyone"));
            // The second insert adds, for each folder, the parent folder's ACE masks filtered
            // through get_child_folder_mask. Only the direct parent, linked by ParentTreeRowID, is
            // considered.
            writer.Write("(t2.Member) = 1)\r\n\r\n    -- Insert rights that transfers from parent folders\r\n    INSERT ");
            writer.Write(GetFullName("reports.security_report_data"));
            // The inherited rows keep the parent ACE's PermissionType. get_security_mask then ORs
            // them with the folder's own rows of the same type, so inherited bits are added before
            // the deny-style clears in the report.
            writer.Write(" WITH(ROWLOCK) (ReportID, SDID, PermissionType, Mask)\r\n    SELECT @ReportID, tMain.SDID, t1.PermissionType, ");
            writer.Write(GetFullName("reports.get_child_folder_mask"));
            writer.Write("(t1.Mask)\r\n    FROM ");
            writer.Write(GetFullName("platform.folderscard_folders"));
            writer.Write(" tMain WITH(NOLOCK)\r\n        JOIN ");
            writer.Write(GetFullName("platform.folderscard_folders"));
            writer.Write(" tParent WITH(NOLOCK) ON tMain.ParentTreeRowID = tParent.RowID\r\n        JOIN ");
            writer.Write(GetFullName("reports.aces"));
            writer.Write(" t1 WITH(NOLOCK) ON tParent.SDID = t1.SDID\r\n        JOIN ");
            writer.Write(GetFullName("reports.accounts"));
            writer.Write(" t2 WITH(NOLOCK) ON t1.Account = t2.Account\r\n    WHERE (t2.Member = @Account OR ");
            writer.Write(GetFullName("reports.is_everyone"));
            // This insert and the cleanup statements follow the same order as in the card
            // procedure, and both are keyed by this run's report ID.
            writer.Write("(t2.Member) = 1)\r\n\r\n    EXEC ");
            writer.Write(GetFullName("reports.generate_security_report"));
            writer.Write(" @ReportID\r\n\r\n    -- Update folder security report\r\n    INSERT ");
            writer.Write(GetFullName("reports.folder_rights"));
            writer.Write(" WITH(ROWLOCK) (FolderID, FolderName, Account, [Read], [Write], [Delete], Control)\r\n    SELECT\r\n        tMain.RowID\r\n       ,tMain.Name\r\n       ,@Account\r\n       ,");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.[Read], @LCID)\r\n       ,");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.[Write], @LCID)\r\n       ,");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.[Delete], @LCID)\r\n       ,");
            writer.Write(GetFullName("reports.translate_right"));
            writer.Write("(t1.Control, @LCID)\r\n    FROM ");
            writer.Write(GetFullName("platform.folderscard_folders"));
            writer.Write(" tMain WITH(NOLOCK)\r\n        LEFT OUTER JOIN ");
            writer.Write(GetFullName("reports.security_report"));
            // Deletes this run's helper and report rows once folder_rights holds the translated
            // levels.
            writer.Write(" t1 WITH(NOLOCK) ON tMain.SDID = t1.SDID\r\n    WHERE t1.ReportID = @ReportID\r\n\r\n    -- Clean helper data\r\n    DELETE ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write(" WITH(ROWLOCK)\r\n    FROM ");
            writer.Write(GetFullName("reports.security_report_data"));
            writer.Write("\r\n    WHERE ReportID = @ReportID\r\n\r\n    DELETE ");
            writer.Write(GetFullName("reports.security_report"));
            writer.Write(" WITH(ROWLOCK)\r\n    FROM ");
            writer.Write(GetFullName("reports.security_report"));
            writer.Write("\r\n    WHERE ReportID = @ReportID\r\nEND\r\n\r\n");

        }

        /// <summary>
        /// Only forwards the options and name table to the base class. Every GetFullName result in
        /// the writer methods depends on these.
        /// </summary>
        public SecurityReportScriptGenerator(MsSqlOptions options, DbNameTable nameTable)
            : base(options, nameTable)
        {
        }
    }
}
