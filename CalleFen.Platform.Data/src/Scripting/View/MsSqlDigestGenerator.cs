using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.ViewModel;

namespace CalleFen.Platform.Data.Scripting.View
{
    internal sealed class MsSqlDigestGenerator : IViewGenerator
    {
        private const string ShortcutSectionId = "EB1D77DD-45BD-4A5E-82A7-A0E3B1EB1D74";

        private readonly IMetadataProvider metadataProvider;
        private readonly MsSqlOptions options;
        private readonly List<ViewDataSorting> sortings;
        private readonly bool useKeyset;
        private Guid viewId;

        /// <summary>
        /// Конструктор генератора SQL скриптов.
        /// </summary>
        /// <param name="metadataProvider">Провайдер метаданных. Не может быть равен <c>null</c>.</param>
        /// <param name="options">Опции генерации SQL скриптов. Не может быть равен <c>null</c>.</param>
        /// <param name="useKeyset">
        /// Признак генерации скриптов схемы keyset.
        /// <c>true</c> - схема keyset, <c>false</c> - стандартная схема.
        /// </param>
        public MsSqlDigestGenerator(IMetadataProvider metadataProvider, MsSqlOptions options, bool useKeyset)
        {
            if (metadataProvider == null)
            {
                Error.ArgumentNull("metadataProvider");
            }

            if (options == null)
            {
                Error.ArgumentNull("options");
            }

            this.metadataProvider = metadataProvider;
            this.options = options;
            this.useKeyset = useKeyset;
            sortings = new List<ViewDataSorting>();
        }

        /// <summary>
        /// Генерирует текст SQL скрипта для указанного представления и записывает его в указанный объект.
        /// </summary>
        /// <param name="writer">Объект для записи результирующего SQL скрипта. Не может быть равен <c>null</c>.</param>
        /// <param name="view">Представление для генерации SQL скрипта. Не может быть равен <c>null</c>.</param>
        /// <param name="viewId">Идентификатор представления. Не может быть пустым (<see cref="Guid.Empty"/>).</param>
        public void GenerateScript(TextWriter writer, CalleFen.Platform.Data.Metadata.ViewModel.View view, Guid viewId)
        {
            this.viewId = viewId;
            sortings.Clear();
            sortings.AddRange(view.Sortings.OrderBy(sorting => sorting.Order));

            if (useKeyset)
            {
                view_digest_keyset(writer);
                create_keyset_selection_table(writer);
                prepare_view_get_digest_data(writer);
                prepare_view_get_digest_data_simple(writer);
                use_view_get_digest_data(writer);
                use_view_get_digest_data_archive(writer);
                delete_view_get_digest_data(writer);
                fetch_selection(writer);
                keyset_get_sdids(writer);
                keyset_set_order(writer);
            }
            else
            {
                view_get_digest_data(writer);
                view_get_digest_data_simple(writer);
            }
        }

        /// <summary>
        /// Генерирует текст SQL скрипта для указанного представления и записывает его в указанный объект.
        /// </summary>
        /// <param name="writer">Объект для записи результирующего SQL скрипта. Не может быть равен <c>null</c>.</param>
        /// <param name="view">Представление для генерации SQL скрипта. Не может быть равен <c>null</c>.</param>
        /// <param name="viewId">Идентификатор представления. Не может быть пустым (<see cref="Guid.Empty"/>).</param>
        /// <param name="generationOptions">Параметры генерации SQL скрипта. Это перечислимый тип, допускающий битовое сложение.</param>
        public void GenerateScript(TextWriter writer, CalleFen.Platform.Data.Metadata.ViewModel.View view, Guid viewId, ViewGenerationOptions generationOptions)
        {
            if (generationOptions == ViewGenerationOptions.None)
            {
                GenerateScript(writer, view, viewId);
            }
            else
            {
                throw ScriptingError.InvalidGenerationOption();
            }
        }

        private bool IsVersionLower(string version)
        {
            return options.Version < new Version(version);
        }

        private string GetSortingScript()
        {
            return GetSortingScript(false);
        }

        private string GetSortingScriptForRowNumber()
        {
            return sortings.Count > 0 ? GetSortingScript(true) : "ORDER BY (SELECT NULL)";
        }

        private string GetSortingScript(bool forRowNumber)
        {
            var result = new System.Text.StringBuilder();
            bool first = true;
            foreach (var sorting in sortings)
            {
                if (!first)
                {
                    result.Append(",");
                }
                else
                {
                    result.Append("ORDER BY ");
                    first = false;
                }

                result.Append(forRowNumber ? MapSortingColumnName(sorting.SortColumn) : MapSortingColumnName2(sorting.SortColumn));
                result.AppendLine(sorting.Ascending ? " ASC" : " DESC");
            }

            return result.ToString();
        }

        private static string MapSortingColumnName(string name)
        {
            switch (name)
            {
                case "_CreationDateTime": return "tDate.CreationDateTime";
                case "_ChangeDateTime": return "tDate.ChangeDateTime";
                case "_CardTypeID": return "tTypes.CardTypeID";
                case "_Description": return "tInst.Description";

                default: return string.Empty;
            }
        }

        private static string MapSortingColumnName2(string name)
        {
            switch (name)
            {
                case "_CreationDateTime": return "tDate.CreationDateTime";
                case "_ChangeDateTime": return "tDate.ChangeDateTime";

                default: return name;
            }
        }

        private bool SortingUseDescriptionColumn()
        {
            return sortings.Find(sorting => string.Compare(sorting.SortColumn, "_Description", true) == 0) != null;
        }

        private bool SortingUseCardTypeIDColumn()
        {
            return sortings.Find(sorting => string.Compare(sorting.SortColumn, "_CardTypeID", true) == 0) != null;
        }

        private bool SortingUseDateColumn()
        {
            return sortings.Find(sorting =>
                string.Compare(sorting.SortColumn, "_CreationDateTime", true) == 0
                || string.Compare(sorting.SortColumn, "_ChangeDateTime", true) == 0) != null;
        }

        private string GetTableName(string tableName)
        {
            return FullName("System", options.NamingRules.GetTableName("System", tableName));
        }

        private string GetViewName(string viewName)
        {
            return FullName("System", options.NamingRules.GetViewName("System", viewName));
        }

        private string GetFuncName(string funcName)
        {
            return FullName("System", options.NamingRules.GetFuncName("System", funcName, false));
        }

        private string GetSectionTableName(string id)
        {
            return FullName("Platform", options.NamingRules.GetSectionTableName("Platform", new Guid(id), SectionTableType.Main));
        }

        private string FullName(string schemaName, string name)
        {
            return options.NamingRules.GetDatabaseObjectFullName(schemaName, name);
        }

        private string GetStandartSimpleProcName()
        {
            return string.Format("[dvsp_view_{0}_standart_simple]", viewId.ToString("B"));
        }

        private string GetStandartHierarchyProcName()
        {
            return string.Format("[dvsp_view_{0}_standart_hierarchy]", viewId.ToString("B"));
        }

        private string GetKeySetTableName()
        {
            return string.Format("[dvtable_view_{0}_keyset]", viewId.ToString("B"));
        }

        private string GetPrepareHierarchyProcName()
        {
            return string.Format("[dvsp_view_{0}_keyset_prepare_hierarchy]", viewId.ToString("B"));
        }

        private string GetPrepareSimpleProcName()
        {
            return string.Format("[dvsp_view_{0}_keyset_prepare_simple]", viewId.ToString("B"));
        }

        private string GetKeySet_SetOrderName()
        {
            return string.Format("[dvsp_view_{0}_keyset_set_order]", viewId.ToString("B"));
        }

        private string GetKeySet_GetSdids()
        {
            return string.Format("[dvsp_view_{0}_keyset_get_sdids]", viewId.ToString("B"));
        }

        private string GetUseProcName()
        {
            return string.Format("[dvsp_view_{0}_keyset_use]", viewId.ToString("B"));
        }

        private string GetUseArchiveProcName()
        {
            return string.Format("[dvsp_view_{0}_keyset_use_archive]", viewId.ToString("B"));
        }

        private string GetDeleteProcName()
        {
            return string.Format("[dvsp_view_{0}_keyset_delete]", viewId.ToString("B"));
        }

        private string GetKeysetSelectionTableName()
        {
            return string.Format("[dvtable_view_{0}_keyset_selection]", viewId.ToString("B"));
        }

        private string GetFetchSelectionProcName()
        {
            return string.Format("[dvsp_view_{0}_fetch_selection]", viewId.ToString("B"));
        }

        private static void WriteProcedureHeader(TextWriter writer, string procName)
        {
            writer.Write("\r\nIF OBJECT_ID('");
            writer.Write(procName);
            writer.Write("') IS NOT NULL\r\n    DROP PROC ");
            writer.Write(procName);
            writer.Write("\r\n\r\n--Delimiter\r\nGO\r\n\r\nCREATE PROCEDURE ");
            writer.Write(procName);
        }

        private void WriteCardTypeNameJoins(TextWriter writer, string indent)
        {
            string stringsTable = GetTableName("strings");
            writer.Write("\r\n" + indent + "LEFT JOIN ");
            writer.Write(stringsTable);
            writer.Write(" tLocStr WITH(NOLOCK) ON (tLocStr.ResourceID = tTypes.CardTypeID AND tLocStr.LocaleID = @LocaleID)\r\n" + indent + "LEFT JOIN ");
            writer.Write(stringsTable);
            writer.Write(" tEngStr WITH(NOLOCK) ON (tEngStr.ResourceID = tTypes.CardTypeID AND tEngStr.LocaleID = 1033)");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void create_keyset_selection_table(TextWriter writer)
        {
            string selectionTable = GetKeysetSelectionTableName();
            writer.Write("\r\n-- Guid in name is View Guid \r\nIF OBJECT_ID('");
            writer.Write(selectionTable);
            writer.Write("') IS NULL\r\nCREATE TABLE ");
            writer.Write(selectionTable);
            writer.Write("\r\n(\r\n\t[CursorID] uniqueidentifier NOT NULL \r\n\t,[OldOrder] int NOT NULL\r\n   ,[InstanceID] uniqueidentifier NOT NULL \r\n,PRIMARY KEY ([CursorID], [OldOrder])\r\n) \r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void delete_view_get_digest_data(TextWriter writer)
        {
            WriteProcedureHeader(writer, GetDeleteProcName());
            writer.Write("\r\n(\r\n  @CursorID uniqueidentifier\r\n)\r\nAS\r\nBEGIN\r\nSET NOCOUNT ON\r\n\r\nDELETE ");
            writer.Write(GetKeySetTableName());
            writer.Write(" WITH(ROWLOCK)\r\nWHERE CursorID = @CursorID\r\n\r\nDELETE ");
            writer.Write(GetKeysetSelectionTableName());
            writer.Write(" WITH(ROWLOCK)\r\nWHERE CursorID = @CursorID\r\n\r\nDELETE ");
            writer.Write(GetTableName("keyset_cursor_info"));
            writer.Write("  WITH(ROWLOCK)\r\nWHERE CursorID = @CursorID\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void fetch_selection(TextWriter writer)
        {
            string selectionTable = GetKeysetSelectionTableName();
            WriteProcedureHeader(writer, GetFetchSelectionProcName());
            writer.Write("\r\n( @NewCursorID uniqueidentifier \r\n  ,@OldCursorID uniqueidentifier)\r\nAS\r\nBEGIN\r\n\r\n -- get old keyset name\r\n DECLARE @OldKeysetTableName sysname\r\n\r\n SELECT @OldKeysetTableName = tCursorInfo.KeysetTableName\r\n FROM ");
            writer.Write(GetTableName("keyset_cursor_info"));
            writer.Write(" tCursorInfo WITH(NOLOCK)\r\n WHERE tCursorInfo.CursorID = @OldCursorID\r\n \r\n --clear old fetched data\r\n DELETE FROM ");
            writer.Write(selectionTable);
            writer.Write("\r\n WHERE CursorID = @NewCursorID\r\n\r\n DECLARE @Script nvarchar(4000)\r\n \r\n SET @Script =\r\n N'INSERT ");
            writer.Write(selectionTable);
            writer.Write("\r\n SELECT @NewCursorID, tSelection.[Order], tOldKeyset.InstanceID \r\n FROM '+ @OldKeysetTableName + N' tOldKeyset WITH(NOLOCK)\r\n JOIN #ViewSelection tSelection ON tSelection.[Order] = tOldKeyset.[Order]\r\n WHERE tOldKeyset.CursorID = @OldCursorID'\r\n\r\n EXEC [dbo].[sp_executesql] @Script, N'@NewCursorID uniqueidentifier, @OldCursorID uniqueidentifier', @NewCursorID ,@OldCursorID\r\n\r\nEND\r\n--Delimiter\r\nGO");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void keyset_get_sdids(TextWriter writer)
        {
            WriteProcedureHeader(writer, GetKeySet_GetSdids());
            writer.Write("\r\n(@CursorID uniqueidentifier)\r\nAS\r\nBEGIN\r\n\r\nSET NOCOUNT ON\r\n\r\nSELECT tKeyset.[Order], tKeyset.[InstanceID], tInst.SDID AS [_SDID] , tKeyset.[IsSelected]\r\nFROM ");
            writer.Write(GetKeySetTableName());
            writer.Write(" tKeyset\r\nJOIN ");
            writer.Write(GetViewName("instances"));
            writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tKeyset.InstanceID\r\nWHERE tKeyset.[CursorID] = @CursorID \r\nORDER BY tKeyset.[Order]\r\n\r\nEND\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void keyset_set_order(TextWriter writer)
        {
            string keysetTable = GetKeySetTableName();
            WriteProcedureHeader(writer, GetKeySet_SetOrderName());
            writer.Write("\r\n(@CursorID uniqueidentifier)\r\nAS\r\nBEGIN\r\nSET NOCOUNT ON\r\n");
            if (IsVersionLower("9.0"))
            {
                writer.Write("\r\n\r\nDELETE tKeyset\r\nFROM ");
                writer.Write(keysetTable);
                writer.Write(" tKeyset\r\nJOIN #KeysetHelperTable tHelper ON tHelper.[Order] = tKeyset.[Order]\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\nDECLARE @ReorderTable TABLE\r\n(\r\n [NewOrder] int IDENTITY,\r\n [OldOrder] int\r\n)\r\n\r\nINSERT @ReorderTable (OldOrder)\r\nSELECT [Order]\r\nFROM ");
                writer.Write(keysetTable);
                writer.Write(" tKeyset\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\nUPDATE tKeyset\r\nSET [Order] = tReorder.[NewOrder]\r\nFROM ");
                writer.Write(keysetTable);
                writer.Write("  tKeyset\r\nJOIN @ReorderTable tReorder ON tReorder.[OldOrder] = tKeyset.[Order]\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\n");
            }
            else
            {
                writer.Write("\r\n\r\nUPDATE tKeyset\r\nSET [Order] = ISNULL(Numbered.NewOrder, -tKeyset.[Order])\r\nFROM ");
                writer.Write(keysetTable);
                writer.Write("  tKeyset\r\nLEFT JOIN\r\n(\r\n\tSELECT -- rows that passed security check\r\n\t\tCursorID\r\n       ,tKeyset1.[Order]\r\n\t   ,ROW_NUMBER() OVER(ORDER BY tKeyset1.[Order] ASC) [NewOrder]\r\n    FROM ");
                writer.Write(keysetTable);
                writer.Write(" tKeyset1\r\n    LEFT JOIN #KeysetHelperTable tHelper ON tHelper.[Order] = tKeyset1.[Order]\r\n\tWHERE CursorID = @CursorID AND tHelper.[Order] IS NULL\r\n) Numbered ON (Numbered.CursorID = tKeyset.CursorID AND Numbered.[Order] = tKeyset.[Order])\r\nWHERE tKeyset.CursorID = @CursorID\r\n\r\n");
            }

            writer.Write("\r\n\r\nEND\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void prepare_view_get_digest_data(TextWriter writer)
        {
            bool useDescription = SortingUseDescriptionColumn();
            bool useCardType = SortingUseCardTypeIDColumn();
            bool useDate = SortingUseDateColumn();
            string keysetTable = GetKeySetTableName();
            string selectionTable = GetKeysetSelectionTableName();

            WriteProcedureHeader(writer, GetPrepareHierarchyProcName());
            writer.Write("\r\n( @CursorID uniqueidentifier\r\n  ,@Type int\r\n  ,@SourceID uniqueidentifier\r\n  ,@SessionID uniqueidentifier\r\n  ,@ShowDeleted bit\r\n  ,@ShowHidden bit = 0\r\n  ,@ShowArchived bit = 0\r\n  ,@FolderLevel int = 1\r\n  ,@LinkLevel int = 1\r\n  ,@MaxNumber int = 2000)\r\nAS\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    DECLARE @LocaleID int\r\n\r\n    SELECT\r\n        @ShowDeleted = CASE WHEN @Type = 3 THEN 1 ELSE @ShowDeleted END -- Turn On for Deleted source\r\n       ,@LocaleID = LocaleID\r\n    FROM ");
            writer.Write(GetTableName("sessions"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE SessionID = @SessionID\r\n\r\n");

            if (IsVersionLower("9.0") || useDescription || useCardType)
            {
                writer.Write("\r\n    DECLARE @keyset TABLE (\r\n        [_Order] int IDENTITY NOT NULL\r\n       ,[IsSelected] bit NULL\r\n       ,[_InstanceID] uniqueidentifier NOT NULL\r\n       ,[_ShortcutID] uniqueidentifier NULL");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] nvarchar(2000) NULL ");
                }

                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName] nvarchar(2000) NULL ");
                }

                writer.Write("\r\n    )\r\n\r\n    INSERT @keyset (\r\n        [IsSelected]\r\n       ,[_InstanceID]\r\n       ,[_ShortcutID] ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] ");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName]");
                }

                writer.Write("\r\n    )\r\n    SELECT\r\n        0\r\n       ,tCards.ID _InstanceID\r\n       ,tCards.ShortcutID _ShortcutID ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,tInst.Description + (CASE WHEN (ISNULL(tInst.Description, '') <> '') AND (ISNULL(tCards.[ShortcutDescription], '') <> '') THEN ', ' ELSE '' END) + ISNULL(tCards.[ShortcutDescription], '') _Description ");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,ISNULL(tLocStr.String, tEngStr.String) _CardTypeID ");
                }

                writer.Write("\r\n    FROM ");
                writer.Write(GetFuncName("view_get_cards"));
                writer.Write("(@Type, @SourceID, @SessionID, @ShowDeleted, @ShowArchived, @FolderLevel, @LinkLevel) tCards\r\n    JOIN ");
                writer.Write(GetViewName("instances"));
                writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tCards.ID\r\n    JOIN ");
                writer.Write(GetTableName("carddefs"));
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID");
                if (useDate)
                {
                    writer.Write("\r\n    JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tCards.ID");
                }

                if (useCardType)
                {
                    WriteCardTypeNameJoins(writer, "    ");
                }

                writer.Write("\r\n    WHERE\r\n            (ISNULL(tInst.Deleted, 0) = 0 OR @ShowDeleted = 1)\r\n        AND (ISNULL(tInst.ArchiveState, 0) = 0 OR @ShowArchived = 1)\r\n        AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n    ");
                writer.Write(GetSortingScript());
                writer.Write("\r\n    \r\n    UPDATE @keyset\r\n    SET [IsSelected] = 1\r\n    FROM @keyset tKeyset\r\n    JOIN ");
                writer.Write(selectionTable);
                writer.Write(" tSelection WITH(NOLOCK)\r\n    ON tSelection.CursorID = @CursorID\r\n       AND tKeyset.[_InstanceID] = tSelection.InstanceID\r\n    \r\n\r\n    INSERT ");
                writer.Write(keysetTable);
                writer.Write(" (\r\n        [CursorID]\r\n       ,[Order]\r\n       ,[IsSelected]\r\n       ,[InstanceID]\r\n       ,[ShortcutID] \r\n    )\r\n    SELECT\r\n        @CursorID \r\n       ,tKeyset.[_Order] \r\n       ,tKeyset.[IsSelected]\r\n       ,tKeyset.[_InstanceID]\r\n       ,tKeyset.[_ShortcutID]\r\n    FROM @keyset tKeyset\r\n   \r\n");
            }
            else
            {
                writer.Write("\r\n \r\n    INSERT ");
                writer.Write(keysetTable);
                writer.Write(" (\r\n        [CursorID]\r\n       ,[Order]\r\n       ,[IsSelected]\r\n       ,[InstanceID]\r\n       ,[ShortcutID] \r\n    )\r\n    SELECT\r\n        @CursorID _CursorID\r\n       ,ROW_NUMBER() OVER (");
                writer.Write(GetSortingScriptForRowNumber());
                writer.Write(") AS _Order\r\n       ,0\r\n       ,tCards.ID _InstanceID\r\n       ,tCards.ShortcutID _ShortcutID\r\n    FROM ");
                writer.Write(GetFuncName("view_get_cards"));
                writer.Write("(@Type, @SourceID, @SessionID, @ShowDeleted, @ShowArchived, @FolderLevel, @LinkLevel) tCards\r\n    JOIN ");
                writer.Write(GetViewName("instances"));
                writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tCards.ID\r\n    JOIN ");
                writer.Write(GetTableName("carddefs"));
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID");
                if (useDate)
                {
                    writer.Write("\r\n    JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tCards.ID");
                }

                writer.Write("\r\n    WHERE\r\n            (ISNULL(tInst.Deleted, 0) = 0 OR @ShowDeleted = 1)\r\n        AND (ISNULL(tInst.ArchiveState, 0) = 0 OR @ShowArchived = 1)\r\n        AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)   \r\n    ");
                writer.Write(GetSortingScript());
                writer.Write("\r\n    \r\n    UPDATE ");
                writer.Write(keysetTable);
                writer.Write("\r\n    SET [IsSelected] = 1\r\n    FROM ");
                writer.Write(keysetTable);
                writer.Write(" tKeyset\r\n    JOIN ");
                writer.Write(selectionTable);
                writer.Write(" tSelection WITH(NOLOCK)\r\n    ON tKeyset.CursorID = @CursorID AND tSelection.CursorID = @CursorID\r\n       AND tKeyset.[InstanceID] = tSelection.InstanceID\r\n    \r\n");
            }

            writer.Write("\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void prepare_view_get_digest_data_simple(TextWriter writer)
        {
            bool useDescription = SortingUseDescriptionColumn();
            bool useCardType = SortingUseCardTypeIDColumn();
            bool useDate = SortingUseDateColumn();
            string keysetTable = GetKeySetTableName();
            string selectionTable = GetKeysetSelectionTableName();
            string instancesTable = GetTableName("instances");
            string cardDefsTable = GetTableName("carddefs");

            WriteProcedureHeader(writer, GetPrepareSimpleProcName());
            writer.Write("\r\n( @CursorID uniqueidentifier\r\n ,@Type int\r\n ,@SourceID uniqueidentifier\r\n ,@SessionID uniqueidentifier\r\n ,@ShowDeleted bit\r\n ,@ShowHidden bit = 0\r\n ,@MaxNumber int = 2000)\r\nAS\r\nBEGIN\r\n    \r\nSET NOCOUNT ON\r\n\r\nDECLARE @LocaleID int\r\n\r\nSELECT @ShowDeleted = CASE WHEN @Type = 3 THEN 1 ELSE @ShowDeleted END -- Turn On for Deleted source\r\n       ,@LocaleID = LocaleID\r\n    FROM ");
            writer.Write(GetTableName("sessions"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE SessionID = @SessionID\r\n    \r\n");

            if (IsVersionLower("9.0") || useDescription || useCardType)
            {
                writer.Write("\r\n    DECLARE @keyset TABLE (\r\n        [_Order] int IDENTITY NOT NULL\r\n       ,[_InstanceID] uniqueidentifier NOT NULL\r\n       ,[_ShortcutID] uniqueidentifier NULL");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] nvarchar(2000) NULL ");
                }

                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName] nvarchar(2000) NULL ");
                }

                // Folder
                writer.Write("\r\n    )\r\n    \r\n    IF @Type = 0 -- Folder\r\nBEGIN\r\n \r\n   INSERT @keyset (\r\n        [_InstanceID]\r\n       ,[_ShortcutID] ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] ");
                }

                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName]");
                }

                writer.Write("       \r\n    )\r\n  SELECT \r\n    tInst.InstanceID _InstanceID\r\n    ,Shortcut.RowID _ShortcutID ");
                if (useDescription)
                {
                    writer.Write("\r\n    ,tInst.Description + (CASE WHEN (ISNULL(tInst.Description, '') <> '') AND (ISNULL(Shortcut.Description, '') <> '') THEN ', ' ELSE '' END) + ISNULL(Shortcut.Description, '') _Description ");
                }

                if (useCardType)
                {
                    writer.Write("\r\n    ,ISNULL(tLocStr.String, tEngStr.String) _CardTypeID ");
                }

                writer.Write("\r\n    FROM ");
                writer.Write(GetSectionTableName(ShortcutSectionId));
                writer.Write(" Shortcut WITH(NOLOCK)\r\n    JOIN ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) ON  tInst.InstanceID = ISNULL(Shortcut.HardCardID, Shortcut.CardID)\r\n    JOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\n\t JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.InstanceID");
                }

                if (useCardType)
                {
                    WriteCardTypeNameJoins(writer, "    ");
                }

                writer.Write("\r\n\tWHERE Shortcut.ParentRowID = @SourceID \r\n           AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n           AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n\t\t     AND ((ISNULL(tInst.Deleted, 0) = 0 AND ISNULL(Shortcut.Deleted, 0) = 0) OR (@ShowDeleted = 1))\r\n           AND (Shortcut.[HardCardID] IS NOT NULL OR Shortcut.CardID IS NOT NULL)\r\n   ");
                writer.Write(GetSortingScript());

                // Card type
                writer.Write("\r\n END\r\nELSE IF @Type = 1   -- Card type\r\nBEGIN\r\n\r\nINSERT @keyset (\r\n        [_InstanceID]\r\n       ,[_ShortcutID] ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] ");
                }

                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName]");
                }

                writer.Write("        \r\n    )\r\n SELECT tInst.InstanceID _InstanceID\r\n       ,NULL _ShortcutID ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,tInst.Description [_Description]");
                }

                if (useCardType)
                {
                    writer.Write("\r\n       ,NULL _CardTypeID");
                }

                writer.Write("     \r\nFROM ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\nJOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID] ");
                }

                writer.Write(" \r\nWHERE tInst.CardTypeID = @SourceID\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n");
                writer.Write(GetSortingScript());

                // Deleted cards
                writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 3   -- Deleted cards\r\nBEGIN\r\n\r\n  INSERT @keyset (\r\n        [_InstanceID]\r\n       ,[_ShortcutID] ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] ");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName]");
                }

                writer.Write("     \r\n    )\r\n  SELECT tInst.InstanceID _InstanceID\r\n       ,NULL _ShortcutID ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,tInst.Description [_Description]");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,ISNULL(tLocStr.String, tEngStr.String) _CardTypeID ");
                }

                writer.Write("   \r\nFROM ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\nJOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]");
                }

                if (useCardType)
                {
                    WriteCardTypeNameJoins(writer, string.Empty);
                }

                writer.Write("\r\nWHERE tInst.Deleted = 1\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0) \r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n");
                writer.Write(GetSortingScript());

                // Search results
                writer.Write("\r\n\r\nEND\r\nELSE IF @Type IN (2,4)   -- Search results\r\nBEGIN\r\n\r\n    INSERT @keyset (\r\n        [_InstanceID]\r\n       ,[_ShortcutID] ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] ");
                }

                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName]");
                }

                writer.Write("      \r\n    )\r\n  SELECT tInst.InstanceID _InstanceID\r\n       ,NULL _ShortcutID ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,tInst.Description [_Description]");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,ISNULL(tLocStr.String, tEngStr.String) _CardTypeID ");
                }

                writer.Write(" \r\n FROM ");
                writer.Write(GetTableName("search_results"));
                writer.Write(" tSearchResult WITH(NOLOCK)\r\n JOIN ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tSearchResult.CardID\r\n JOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\n JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]");
                }

                if (useCardType)
                {
                    WriteCardTypeNameJoins(writer, " ");
                }

                writer.Write("\r\n WHERE\r\n  tSearchResult.ParentID = @SourceID AND tSearchResult.SessionID = @SessionID\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n ");
                writer.Write(GetSortingScript());

                // Card instance
                writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 8 -- card instance\r\nBEGIN\r\n\r\n  INSERT @keyset (\r\n        [_InstanceID]\r\n       ,[_ShortcutID] ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,[_Description] ");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,[_CardTypeName]");
                }

                writer.Write("     \r\n    )\r\n  SELECT @SourceID _InstanceID\r\n       ,NULL _ShortcutID ");
                if (useDescription)
                {
                    writer.Write("\r\n       ,tInst.Description [_Description]");
                }

                writer.Write(" ");
                if (useCardType)
                {
                    writer.Write("\r\n       ,ISNULL(tLocStr.String, tEngStr.String) _CardTypeID ");
                }

                writer.Write("\r\n FROM ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK)\r\n JOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\n JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]");
                }

                if (useCardType)
                {
                    WriteCardTypeNameJoins(writer, " ");
                }

                writer.Write("\r\n WHERE\r\n   tInst.InstanceID = @SourceID \r\n   AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n   AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n   AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n ");
                writer.Write(GetSortingScript());

                writer.Write("\r\n\r\nEND\r\n\r\nINSERT ");
                writer.Write(keysetTable);
                writer.Write(" (\r\n        [CursorID]\r\n       ,[Order]\r\n       ,[IsSelected]\r\n       ,[InstanceID]\r\n       ,[ShortcutID] \r\n    )\r\nSELECT @CursorID \r\n       ,tKeyset.[_Order] \r\n       ,0\r\n       ,tKeyset.[_InstanceID]\r\n       ,tKeyset.[_ShortcutID] \r\nFROM @keyset tKeyset\r\n    \r\n UPDATE ");
                writer.Write(keysetTable);
                writer.Write("\r\n SET [IsSelected] = 1\r\n FROM ");
                writer.Write(keysetTable);
                writer.Write(" tKeyset\r\n JOIN ");
                writer.Write(selectionTable);
                writer.Write(" tSelection WITH(NOLOCK)\r\n ON tKeyset.CursorID = @CursorID AND tSelection.CursorID = @CursorID\r\n    AND tKeyset.[InstanceID] = tSelection.InstanceID\r\n    \r\n");
            }
            else
            {
                // Folder
                writer.Write("\r\n\r\nIF @Type = 0 -- Folder\r\nBEGIN\r\n \r\n   INSERT ");
                writer.Write(keysetTable);
                writer.Write("\r\n    (\r\n     [CursorID]\r\n     ,[Order]\r\n     ,[InstanceID]\r\n     ,[ShortcutID] \r\n    )\r\n  SELECT \r\n    @CursorID _CursorID\r\n    ,ROW_NUMBER() OVER (");
                writer.Write(GetSortingScriptForRowNumber());
                writer.Write(") AS _Order\r\n    ,tInst.InstanceID _InstanceID\r\n    ,Shortcut.RowID _ShortcutID \r\n    FROM ");
                writer.Write(GetSectionTableName(ShortcutSectionId));
                writer.Write(" Shortcut WITH(NOLOCK)\r\n    JOIN ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) ON  tInst.InstanceID = ISNULL(Shortcut.HardCardID, Shortcut.CardID)\r\n    JOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\n\t JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.InstanceID ");
                }

                writer.Write("\r\n\tWHERE Shortcut.ParentRowID = @SourceID \r\n           AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n           AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n\t\t     AND ((ISNULL(tInst.Deleted, 0) = 0 AND ISNULL(Shortcut.Deleted, 0) = 0) OR (@ShowDeleted = 1))\r\n           AND (Shortcut.[HardCardID] IS NOT NULL OR Shortcut.CardID IS NOT NULL)\r\n   ");
                writer.Write(GetSortingScript());

                // Card type
                writer.Write("\r\n END\r\nELSE IF @Type = 1   -- Card type\r\nBEGIN\r\n\r\nINSERT ");
                writer.Write(keysetTable);
                writer.Write("\r\n    (\r\n     [CursorID]\r\n     ,[Order]\r\n     ,[InstanceID]\r\n     ,[ShortcutID] \r\n    )\r\n SELECT @CursorID _CursorID\r\n       ,ROW_NUMBER() OVER (");
                writer.Write(GetSortingScriptForRowNumber());
                writer.Write(") AS _Order\r\n       ,tInst.InstanceID _InstanceID\r\n       ,NULL _ShortcutID     \r\nFROM ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\nJOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID] ");
                }

                writer.Write("\r\nWHERE tInst.CardTypeID = @SourceID\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n");
                writer.Write(GetSortingScript());

                // Deleted cards
                writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 3   -- Deleted cards\r\nBEGIN\r\n\r\n  INSERT ");
                writer.Write(keysetTable);
                writer.Write("\r\n    (\r\n     [CursorID]\r\n     ,[Order]\r\n     ,[InstanceID]\r\n     ,[ShortcutID] \r\n    )\r\n  SELECT @CursorID _CursorID\r\n       ,ROW_NUMBER() OVER (");
                writer.Write(GetSortingScriptForRowNumber());
                writer.Write(") AS _Order\r\n       ,tInst.InstanceID _InstanceID\r\n       ,NULL _ShortcutID   \r\nFROM ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\nJOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID] ");
                }

                writer.Write("\r\nWHERE tInst.Deleted = 1\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0) \r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n");
                writer.Write(GetSortingScript());

                // Search results
                writer.Write("\r\n\r\nEND\r\nELSE IF @Type IN (2,4)   -- Search results\r\nBEGIN\r\n\r\n    INSERT ");
                writer.Write(keysetTable);
                writer.Write("\r\n    (\r\n      [CursorID]\r\n     ,[Order]\r\n     ,[InstanceID]\r\n     ,[ShortcutID] \r\n    )\r\n  SELECT @CursorID _CursorID\r\n       ,ROW_NUMBER() OVER (");
                writer.Write(GetSortingScriptForRowNumber());
                writer.Write(") AS _Order\r\n       ,tInst.InstanceID _InstanceID\r\n       ,NULL _ShortcutID  \r\n FROM ");
                writer.Write(GetTableName("search_results"));
                writer.Write(" tSearchResult WITH(NOLOCK)\r\n JOIN ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tSearchResult.CardID\r\n JOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\n JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID] ");
                }

                writer.Write("\r\n WHERE\r\n  tSearchResult.ParentID = @SourceID AND tSearchResult.SessionID = @SessionID\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n ");
                writer.Write(GetSortingScript());

                // Card instance
                writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 8 -- card instance\r\nBEGIN\r\n\r\n  INSERT ");
                writer.Write(keysetTable);
                writer.Write("\r\n    (\r\n     [CursorID]\r\n     ,[Order]\r\n     ,[IsSelected]\r\n     ,[InstanceID]\r\n     ,[ShortcutID] \r\n    )\r\n  SELECT @CursorID _CursorID\r\n       ,ROW_NUMBER() OVER (");
                writer.Write(GetSortingScriptForRowNumber());
                writer.Write(") AS _Order\r\n       ,0\r\n       ,@SourceID _InstanceID\r\n       ,NULL _ShortcutID \r\n FROM ");
                writer.Write(instancesTable);
                writer.Write(" tInst WITH(NOLOCK)\r\n JOIN ");
                writer.Write(cardDefsTable);
                writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID ");
                if (useDate)
                {
                    writer.Write("\r\n JOIN ");
                    writer.Write(GetTableName("instances_date"));
                    writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID] ");
                }

                writer.Write("\r\n WHERE\r\n   tInst.InstanceID = @SourceID \r\n   AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n   AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n   AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n ");
                writer.Write(GetSortingScript());

                writer.Write("\r\n\r\nEND\r\n\r\n UPDATE ");
                writer.Write(keysetTable);
                writer.Write("\r\n SET [IsSelected] = 1\r\n FROM ");
                writer.Write(keysetTable);
                writer.Write(" tKeyset\r\n JOIN ");
                writer.Write(selectionTable);
                writer.Write(" tSelection WITH(NOLOCK)\r\n ON tKeyset.CursorID = @CursorID AND tSelection.CursorID = @CursorID\r\n    AND tKeyset.[InstanceID] = tSelection.InstanceID\r\n\r\n");
            }

            writer.Write("\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void use_view_get_digest_data(TextWriter writer)
        {
            WriteProcedureHeader(writer, GetUseProcName());
            writer.Write("\r\n (@SessionID uniqueidentifier\r\n ,@CursorID uniqueidentifier\r\n ,@Min int\r\n ,@Max int)\r\nAS\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    \r\n    DECLARE @UserID uniqueidentifier\r\n\r\n    SELECT @UserID = UserID\r\n    FROM ");
            writer.Write(GetTableName("sessions"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE SessionID = @SessionID\r\n    \r\n    SELECT\r\n       tKeyset.[Order] _Order\r\n       ,tKeyset.[IsSelected] [_Selected] \r\n       ,tKeyset.InstanceID _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description + (CASE WHEN (ISNULL(tInst.Description, '') <> '') AND (ISNULL(Shortcut.Description, '') <> '') THEN ', ' ELSE '' END) + ISNULL(Shortcut.Description, '') _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,CASE WHEN tKeyset.[ShortcutID] IS NULL THEN NULL \r\n             WHEN Shortcut.[HardCardID] IS NOT NULL THEN 1 \r\n             ELSE 0 END _HardLink\r\n       ,tKeyset.ShortcutID _ShortcutID\r\n       ,Shortcut.Deleted _DeletedShortcut\r\n    FROM ");
            writer.Write(GetKeySetTableName());
            writer.Write(" tKeyset WITH(NOLOCK)\r\n    JOIN ");
            writer.Write(GetTableName("instances"));
            writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tKeyset.[InstanceID]\r\n    JOIN ");
            writer.Write(GetTableName("carddefs"));
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\n    JOIN ");
            writer.Write(GetTableName("instances_date"));
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\n    LEFT JOIN ");
            writer.Write(GetSectionTableName(ShortcutSectionId));
            writer.Write(" Shortcut WITH(NOLOCK) ON tKeyset.ShortcutID = Shortcut.RowID\r\n    LEFT JOIN ");
            writer.Write(GetTableName("instances_read"));
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tKeyset.InstanceID AND tInstRead.UserID = @UserID)\r\n    WHERE tKeyset.[CursorID] = @CursorID AND tKeyset.[Order] BETWEEN @Min AND @Max \r\n   \r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void use_view_get_digest_data_archive(TextWriter writer)
        {
            WriteProcedureHeader(writer, GetUseArchiveProcName());
            writer.Write("\r\n( @SessionID uniqueidentifier\r\n  ,@CursorID uniqueidentifier\r\n  ,@Min int\r\n  ,@Max int\r\n)\r\nAS\r\nBEGIN\r\n    SET NOCOUNT ON\r\n    \r\n    DECLARE @UserID uniqueidentifier\r\n\r\n    SELECT @UserID = UserID\r\n    FROM ");
            writer.Write(GetTableName("sessions"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE SessionID = @SessionID\r\n    \r\n    SELECT\r\n        tKeyset.[Order] _Order\r\n       ,tKeyset.[IsSelected] [_Selected]\r\n       ,tKeyset.[InstanceID] _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description + (CASE WHEN (ISNULL(tInst.Description, '') <> '') AND (ISNULL(Shortcut.Description, '') <> '') THEN ', ' ELSE '' END) + ISNULL(Shortcut.Description, '') _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,CASE WHEN tKeyset.[ShortcutID] IS NULL THEN NULL \r\n             WHEN Shortcut.[HardCardID] IS NOT NULL THEN 1 \r\n             ELSE 0 END _HardLink\r\n       ,tKeyset.[ShortcutID] _ShortcutID\r\n       ,Shortcut.Deleted _DeletedShortcut\r\n    FROM ");
            writer.Write(GetKeySetTableName());
            writer.Write(" tKeyset WITH(NOLOCK)\r\n    JOIN ");
            writer.Write(GetViewName("instances"));
            writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tKeyset.[InstanceID]\r\n    JOIN ");
            writer.Write(GetTableName("carddefs"));
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID\r\n    JOIN ");
            writer.Write(GetTableName("instances_date"));
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\n    LEFT JOIN ");
            writer.Write(GetSectionTableName(ShortcutSectionId));
            writer.Write(" Shortcut WITH(NOLOCK) ON tKeyset.ShortcutID = Shortcut.RowID\r\n    LEFT JOIN ");
            writer.Write(GetTableName("instances_read"));
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tKeyset.InstanceID AND tInstRead.UserID = @UserID)\r\n    WHERE tKeyset.[CursorID] = @CursorID AND tKeyset.[Order] BETWEEN @Min AND @Max \r\n   \r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void view_digest_keyset(TextWriter writer)
        {
            string keysetTable = GetKeySetTableName();
            writer.Write("\r\nIF OBJECT_ID('");
            writer.Write(keysetTable);
            writer.Write("') IS NULL\r\nCREATE TABLE ");
            writer.Write(keysetTable);
            writer.Write("\r\n(\r\n\t[CursorID] uniqueidentifier NOT NULL \r\n\t,[Order] int NOT NULL\r\n\t,[IsSelected] bit NULL\r\n   ,[InstanceID] uniqueidentifier NOT NULL\r\n   ,[ShortcutID] uniqueidentifier NULL \r\n   , PRIMARY KEY ([CursorID], [Order])\r\n) \r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void view_get_digest_data(TextWriter writer)
        {
            WriteProcedureHeader(writer, GetStandartHierarchyProcName());
            writer.Write("\r\n( @Type int\r\n ,@SourceID uniqueidentifier\r\n ,@SessionID uniqueidentifier\r\n ,@ShowDeleted bit\r\n ,@ShowHidden bit = 0\r\n ,@ShowArchived bit = 0\r\n ,@FolderLevel int = 1\r\n ,@LinkLevel int = 1)\r\nAS\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    DECLARE @UserID uniqueidentifier\r\n\r\n    SELECT\r\n        @UserID = UserID\r\n       ,@ShowDeleted = CASE WHEN @Type = 3 THEN 1 ELSE @ShowDeleted END -- Turn On for Deleted source\r\n    FROM ");
            writer.Write(GetTableName("sessions"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE SessionID = @SessionID\r\n\r\n    SELECT\r\n        tCards.ID _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description + (CASE WHEN (ISNULL(tInst.Description, '') <> '') AND (ISNULL(tCards.ShortcutDescription, '') <> '') THEN ', ' ELSE '' END) + ISNULL(tCards.ShortcutDescription, '') _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,tCards.HardLink _HardLink\r\n       ,tCards.ShortcutID _ShortcutID\r\n       ,tCards.ShortcutDeleted _DeletedShortcut\r\n    FROM ");
            writer.Write(GetFuncName("view_get_cards"));
            writer.Write("(@Type, @SourceID, @SessionID, @ShowDeleted, @ShowArchived, @FolderLevel, @LinkLevel) tCards\r\n    JOIN ");
            writer.Write(GetViewName("instances"));
            writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tCards.ID\r\n    JOIN ");
            writer.Write(GetTableName("instances_date"));
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tCards.ID\r\n    LEFT JOIN ");
            writer.Write(GetTableName("instances_read"));
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID AND tInstRead.UserID = @UserID)\r\n    JOIN ");
            writer.Write(GetTableName("carddefs"));
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID\r\n    WHERE\r\n            (ISNULL(tInst.Deleted, 0) = 0 OR @ShowDeleted = 1)\r\n        AND (ISNULL(tInst.ArchiveState, 0) = 0 OR @ShowArchived = 1)\r\n        AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n    ");
            writer.Write(GetSortingScript());
            writer.Write("\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }

        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void view_get_digest_data_simple(TextWriter writer)
        {
            string instancesTable = GetTableName("instances");
            string cardDefsTable = GetTableName("carddefs");
            string datesTable = GetTableName("instances_date");
            string readTable = GetTableName("instances_read");

            WriteProcedureHeader(writer, GetStandartSimpleProcName());
            writer.Write(" \r\n( @Type int\r\n ,@SourceID uniqueidentifier\r\n ,@SessionID uniqueidentifier\r\n ,@ShowDeleted bit\r\n ,@ShowHidden bit = 0)\r\nAS\r\nBEGIN\r\n    SET NOCOUNT ON\r\n\r\n    DECLARE @UserID uniqueidentifier\r\n\r\n    SELECT\r\n        @UserID = UserID\r\n       ,@ShowDeleted = CASE WHEN @Type = 3 THEN 1 ELSE @ShowDeleted END -- Turn On for Deleted source\r\n    FROM ");
            writer.Write(GetTableName("sessions"));
            writer.Write(" WITH(NOLOCK)\r\n    WHERE SessionID = @SessionID\r\n\r\nIF @Type = 0 -- Folder\r\nBEGIN\r\n SELECT tInst.InstanceID _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description + (CASE WHEN (ISNULL(tInst.Description, '') <> '') AND (ISNULL(Shortcut.Description, '') <> '') THEN ', ' ELSE '' END) + ISNULL(Shortcut.Description, '') _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,Shortcut.RowID _ShortcutID\r\n       ,CASE WHEN Shortcut.[HardCardID] IS NULL THEN 0 ELSE 1 END _HardLink\r\n       ,Shortcut.Deleted _DeletedShortcut\r\nFROM ");
            writer.Write(GetSectionTableName(ShortcutSectionId));
            writer.Write(" Shortcut WITH(NOLOCK) \r\nJOIN ");
            writer.Write(instancesTable);
            writer.Write(" tInst WITH(NOLOCK) ON tInst.[InstanceID] = ISNULL(Shortcut.[HardCardID],Shortcut.[CardID])\r\nJOIN ");
            writer.Write(cardDefsTable);
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID  \r\nJOIN ");
            writer.Write(datesTable);
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\nLEFT JOIN ");
            writer.Write(readTable);
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID AND tInstRead.UserID = @UserID)\r\nWHERE Shortcut.ParentRowID = @SourceID \r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n  AND ((ISNULL(Shortcut.Deleted, 0) = 0 AND ISNULL(tInst.Deleted, 0) = 0) OR (@ShowDeleted = 1))\r\n  AND (Shortcut.[HardCardID] IS NOT NULL OR Shortcut.CardID IS NOT NULL)\r\n");
            writer.Write(GetSortingScript());

            writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 1   -- Card type\r\nBEGIN\r\n SELECT tInst.InstanceID _InstanceID\r\n       ,@SourceID _CardTypeID\r\n       ,tInst.Description _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,NULL _ShortcutID\r\n       ,NULL _HardLink\r\n       ,NULL _DeletedShortcut\r\nFROM ");
            writer.Write(instancesTable);
            writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
            writer.Write(cardDefsTable);
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\nJOIN ");
            writer.Write(datesTable);
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\nLEFT JOIN ");
            writer.Write(readTable);
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID AND tInstRead.UserID = @UserID)\r\nWHERE tInst.CardTypeID = @SourceID\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n");
            writer.Write(GetSortingScript());

            writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 3   -- Deleted cards\r\nBEGIN\r\nSELECT tInst.InstanceID _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,NULL _ShortcutID\r\n       ,NULL _HardLink\r\n       ,NULL _DeletedShortcut\r\nFROM ");
            writer.Write(instancesTable);
            writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
            writer.Write(cardDefsTable);
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\nJOIN ");
            writer.Write(datesTable);
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\nLEFT JOIN ");
            writer.Write(readTable);
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID AND tInstRead.UserID = @UserID)\r\nWHERE tInst.Deleted = 1\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0) \r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n");
            writer.Write(GetSortingScript());

            writer.Write("\r\n\r\nEND\r\nELSE IF @Type IN (2,4)   -- Search results\r\nBEGIN\r\n SELECT tSearchResult.CardID _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,NULL _ShortcutID\r\n       ,NULL _HardLink\r\n       ,NULL _DeletedShortcut      \r\nFROM ");
            writer.Write(GetTableName("search_results"));
            writer.Write(" tSearchResult WITH(NOLOCK)\r\nJOIN ");
            writer.Write(instancesTable);
            writer.Write(" tInst WITH(NOLOCK) ON tInst.InstanceID = tSearchResult.CardID\r\nJOIN ");
            writer.Write(cardDefsTable);
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\nJOIN ");
            writer.Write(datesTable);
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\nLEFT JOIN ");
            writer.Write(readTable);
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID AND tInstRead.UserID = @UserID)\r\nWHERE\r\n  tSearchResult.ParentID = @SourceID AND tSearchResult.SessionID = @SessionID\r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n");
            writer.Write(GetSortingScript());

            writer.Write("\r\n\r\nEND\r\nELSE IF @Type = 8 -- card instance\r\nBEGIN\r\nSELECT @SourceID _InstanceID\r\n       ,tInst.CardTypeID _CardTypeID\r\n       ,tInst.Description _Description\r\n       ,tDate.CreationDateTime _CreationDateTime\r\n       ,tDate.ChangeDateTime _ChangeDateTime\r\n       ,tInst.Deleted _DeletedCard\r\n       ,tInst.Template _TemplateCard\r\n       ,tInst.ArchiveState _ArchiveState\r\n       ,(CASE WHEN (0 <> tTypes.[Options] & 512) OR (tInstRead.InstanceID IS NOT NULL) THEN 1 ELSE 0 END) _WasRead\r\n       ,tInst.SDID _SDID\r\n       ,NULL _ShortcutID\r\n       ,NULL _HardLink\r\n       ,NULL _DeletedShortcut      \r\nFROM ");
            writer.Write(instancesTable);
            writer.Write(" tInst WITH(NOLOCK) \r\nJOIN ");
            writer.Write(cardDefsTable);
            writer.Write(" tTypes WITH(NOLOCK) ON tTypes.CardTypeID = tInst.CardTypeID \r\nJOIN ");
            writer.Write(datesTable);
            writer.Write(" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.[InstanceID]\r\nLEFT JOIN ");
            writer.Write(readTable);
            writer.Write(" tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID AND tInstRead.UserID = @UserID)\r\nWHERE\r\n  tInst.InstanceID = @SourceID \r\n  AND (ISNULL(tInst.ArchiveState, 0) = 0)\r\n  AND (ISNULL(tInst.Deleted, 0) = 0 OR (@ShowDeleted = 1))\r\n  AND (tTypes.[Options] & 4 = 0 OR @ShowHidden = 1)\r\n");
            writer.Write(GetSortingScript());
            writer.Write("\r\n\r\nEND\r\n\r\nEND\r\n\r\n--Delimiter\r\nGO\r\n\r\n");
        }
    }
}
