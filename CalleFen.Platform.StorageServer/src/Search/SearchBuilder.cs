/*
 * Turns a search definition into one or two T-SQL batches that run against the temp table
 * #dvsys_search. Instance, file, full-text and attribute steps are appended in that order to a
 * shared StringBuilder. Limit processing keeps only rows marked Enabled between steps. Validation
 * and expansion follow, then SDID fill-in, removal of deleted cards and de-duplication. The batch
 * ends with a check that any row was found. In preview mode a second batch returns the description
 * and card type alias of each result. The settings propagate to the sub-builders, and each public
 * GetSqlScript clears m_builder first, so one instance holds per-call state between its steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.Tools;

namespace CalleFen.Platform.StorageServer.Search
{
    internal sealed class SearchBuilder
    {
        /// <summary>
        /// Name of the table variable that DropDuplicates uses to hold the de-duplicated rows
        /// before it refills #dvsys_search.
        /// </summary>
        private const string UniqueCardsTable = "@UniqueCards";

        /// <summary>
        /// Shared scratch buffer; AppendScript snapshots it into a command and then empties it.
        /// </summary>
        private readonly StringBuilder       m_builder           = new StringBuilder();
        private readonly InstanceSearchBuilder m_instanceBuilder   = new InstanceSearchBuilder();
        private readonly CardFtSearchBuilder   m_cardFtBuilder     = new CardFtSearchBuilder();
        /// <summary>
        /// These two need the database parameters, so they are built in the constructor rather than
        /// here.
        /// </summary>
        private readonly FileSearchBuilder     m_fileSearchBuilder = null;
        private readonly AttrSearchBuilder     m_attrSearchBuilder = null;
        private readonly ResultsValidator      m_resultsValidator  = new ResultsValidator();
        private readonly ResultsExpander       m_resultsExpander   = new ResultsExpander();

        private readonly DatabaseParameters m_base;

        /// <summary>
        /// Public field read on every call; it decides whether the count check is added and whether
        /// the second, preview batch is produced.
        /// </summary>
        public bool ForPreview = false;

        private int m_topNumber         = 0;
        private bool m_fulltextEnabled  = true;
        private bool m_useInflection    = true;

        public SearchBuilder(DatabaseParameters baseParams)
        {
            m_base                = baseParams;
            m_fileSearchBuilder   = new FileSearchBuilder(baseParams);
            m_attrSearchBuilder   = new AttrSearchBuilder(baseParams);
        }

        /// <summary>
        /// Stored in this class and in five sub-builders; the validator does not get it.
        /// </summary>
        public int TopNumber
        {
            get
            {
                return m_topNumber;
            }
            set
            {
                // Any value of zero or below becomes 0 everywhere; for example, -5 stores 0.
                if (value > 0)
                {
                    m_topNumber = value;
                    m_instanceBuilder.TopNumber = value;
                    m_cardFtBuilder.TopNumber = value;
                    m_fileSearchBuilder.TopNumber = value;
                    m_attrSearchBuilder.TopNumber = value;
                    m_resultsExpander.TopNumber = value;
                }
                else
                {
                    m_topNumber = 0;
                    m_instanceBuilder.TopNumber = 0;
                    m_cardFtBuilder.TopNumber = 0;
                    m_fileSearchBuilder.TopNumber = 0;
                    m_attrSearchBuilder.TopNumber = 0;
                    m_resultsExpander.TopNumber = 0;
                }
            }
        }

        public bool FulltextEnabled
        {
            get
            {
                return m_fulltextEnabled;
            }
            set
            {
                // Besides the two sub-builders, the stored value decides in GetSqlScript whether
                // the card full-text step runs at all.
                m_fulltextEnabled = value;
                m_instanceBuilder.FulltextEnabled = value;
                m_fileSearchBuilder.FulltextEnabled = value;
            }
        }

        public bool UseInflection
        {
            get
            {
                return m_useInflection;
            }
            set
            {
                // Passed on to the card full-text and file builders only.
                m_useInflection = value;
                m_cardFtBuilder.UseInflection = value;
                m_fileSearchBuilder.UseInflection = value;
            }
        }

        public string GetInitScript()
        {
            return SqlResources.GetStatements("CREATE_SEARCH_TABLE");
        }

        public SearchImpl GetSqlScript(string query)
        {
            CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery definition = new CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery();

            if (m_topNumber > 0)
            {
                // Set only for a positive TopNumber and before Load runs on the XML.
                definition.MaxLimit = m_topNumber;
            }

            using (StringReader stringReader = new StringReader(query))
            {
                using (XmlReader xr = XmlReader.Create(stringReader))
                {
                    definition.Load(xr);
                }
            }

            return GetSqlScript(definition);
        }

        public SearchImpl GetSqlScript(CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery query)
        {
            // Uses Guid.Empty as the session id.
            return GetSqlScript(query, Guid.Empty);
        }

        public SearchImpl GetSqlScript(CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery query, Guid sessionId)
        {
            m_builder.Length = 0;

            var commands = new List<SearchCommand>();
            var search   = new CalleFen.Platform.StorageServer.Search.SearchQuery(query, ForPreview, m_base);
            // A non-empty instance step switches the search to limited mode, so later steps are
            // filtered against the rows it produced.
            var script   = m_instanceBuilder.GetSqlScript(search, sessionId);

            if (script.Length > 0)
            {
                search.HasLimit = true;
                m_builder.Append(script);
            }

            // Получение уникальных идентификаторов карточек
            script = m_fileSearchBuilder.GetSqlScript(search);

            if (m_fulltextEnabled)
            {
                // Full-text text is appended to the file step's text, and the two are handled as
                // one step below.
                script += m_cardFtBuilder.GetSqlScript(search);
            }

            if (script.Length > 0)
            {
                m_builder.Append(script);

                if (search.HasLimit)
                {
                    // Keeps only rows this step marked Enabled, then clears the mark for the next
                    // step.
                    ProcessLimit();
                }
                // With And the attribute step narrows the rows that the file and full-text steps
                // found, as it narrows a limited search.
                else if (search.Definition.CombineResults == SearchCombineResults.And)
                {
                    search.HasLimit = true;
                }
            }

            // The attribute step marks rows (rather than inserting them) only on a limited search,
            // so only then are the unmarked rows dropped after it.
            bool useScalarParams = search.HasLimit;

            // Сначала объявляются табличные параметры
            GenerateCollectionParameterScript(search);
            // The table-variable declarations are emitted ahead of this step's text, since T-SQL
            // variables must be declared before they are used in the batch.
            script = m_attrSearchBuilder.GetSqlScript(search);

            if (script.Length > 0)
            {
                m_builder.Append(script);

                if (useScalarParams)
                {
                    ProcessLimit();
                }
            }

            // Validation and expansion run on every search, whatever the limit mode.
            m_builder.Append(m_resultsValidator.GetSqlScript(search));
            script = m_resultsExpander.GetSqlScript(search);
            m_builder.Append(script);

            // SDIDs are filled in before de-duplication, which copies the InstanceID and SDID
            // pairs.
            if (search.HasLimit || search.IncludeDeleted)
            {
                FetchSdids(search);
            }

            // Deleted cards are removed only in limited mode and only when the search does not ask
            // for deleted ones.
            if (search.HasLimit && !search.IncludeDeleted)
            {
                DropDeleted(search);
            }

            // Always appends text, so m_builder is never empty afterwards and the first command is
            // always created.
            DropDuplicates();

            if (m_builder.Length > 0)
            {
                // The first batch carries the search parameters and ends with the count check.
                AppendScript(commands, search.ParamBuilder, true);
            }

            if (ForPreview)
            {
                GeneratePreviewScript(search);
                // The preview batch has no parameters and no count check.
                AppendScript(commands, null);
            }

            return new SearchImpl(commands);
        }

        /// <summary>
        /// Builds a single attribute-only batch for one section of one instance, with the count
        /// check added unless in preview mode.
        /// </summary>
        public SearchImpl GetSqlScript(SectionQuery query, Guid sectionTypeID, Guid instanceID)
        {
            m_builder.Length = 0;

            var commands = new List<SearchCommand>();
            var paramBuilder = new SearchParamBuilder(m_base, ForPreview);

            m_builder.Append(m_attrSearchBuilder.GetSqlScript(paramBuilder, query, sectionTypeID, instanceID));
            AppendScript(commands, paramBuilder, true);

            return new SearchImpl(commands);
        }

        /// <summary>
        /// Returns the attribute builder's text directly as one command; m_builder is cleared but
        /// not used, and no count check is added.
        /// </summary>
        public SearchCommand GetSqlScript(SectionQuery query, string tableName, string sortColumn)
        {
            m_builder.Length = 0;

            var paramBuilder = new SearchParamBuilder(m_base, ForPreview);
            var script = m_attrSearchBuilder.GetSqlScript(paramBuilder, query, tableName, sortColumn);

            return new SearchCommand(script, paramBuilder.Parameters.Values);
        }

        private void GenerateCollectionParameterScript(CalleFen.Platform.StorageServer.Search.SearchQuery query)
        {
            // Only collection parameters get a table variable named after their alias plus
            // "Table", filled by the function that matches the item's database type.
            foreach (var param in query.ParamBuilder.Parameters.Values)
            {
                if (param.IsCollection)
                {
                    m_builder.AppendFormat("DECLARE @{0}Table TABLE ( [Item] {1} )", param.Alias, param.CollectionMemberType);
                    m_builder.AppendLine();
                    m_builder.AppendFormat("INSERT @{0}Table ([Item]) SELECT [Item] FROM {1}(@{0})", param.Alias, GetConvertColFunctionName(param.DbCollectionMemberType));
                    m_builder.AppendLine();
                }
            }
        }

        /// <summary>
        /// Any DbType other than the five listed, strings included, uses the string function.
        /// </summary>
        private static string GetConvertColFunctionName(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Guid:
                    return "dvfn_get_guid_col";

                case DbType.Int32:
                    return "dvfn_get_int_col";

                case DbType.Double:
                    return "dvfn_get_real_col";

                case DbType.DateTime:
                    return "dvfn_get_datetime_col";

                case DbType.Boolean:
                    return "dvfn_get_bit_col";

                default:
                    return "dvfn_get_string_col";
            }
        }

        private SearchCommand CreateSearchCommand(SearchParamBuilder paramBuilder, bool checkCount)
        {
            // Добавление кода проверок количества найденных карточек
            if (!ForPreview && checkCount)
            {
                m_builder.AppendLine("SELECT CASE WHEN EXISTS(SELECT [InstanceID] FROM [dbo].[#dvsys_search]) THEN 1 ELSE 0 END");
                m_builder.AppendLine();
            }

            // A null param builder yields a command with no parameters, as the preview batch uses.
            return new SearchCommand(m_builder.ToString(), paramBuilder != null ? paramBuilder.Parameters.Values : null);
        }

        private void AppendScript(List<SearchCommand> cmds, SearchParamBuilder paramBuilder)
        {
            AppendScript(cmds, paramBuilder, false);
        }

        private void AppendScript(List<SearchCommand> cmds, SearchParamBuilder paramBuilder, bool checkCount)
        {
            cmds.Add(CreateSearchCommand(paramBuilder, checkCount));

            if (paramBuilder != null)
            {
                // The parameter builder is reset after its values are handed to the command, and
                // the buffer is cleared so the next command starts empty.
                paramBuilder.Reset();
            }

            m_builder.Length = 0;
        }

        private void ProcessLimit()
        {
            // Rows with Enabled null or 0 were not confirmed by the step that just ran and are
            // dropped; the survivors are then unmarked so the next step can mark its own matches.
            m_builder.AppendLine("DELETE [dbo].[#dvsys_search] WHERE ISNULL([Enabled], 0) = 0");
            m_builder.AppendLine();
            m_builder.AppendLine("UPDATE [dbo].[#dvsys_search] SET [Enabled] = 0");
            m_builder.AppendLine();
        }

        private void FetchSdids(CalleFen.Platform.StorageServer.Search.SearchQuery search)
        {
            m_builder.AppendLine();

            m_builder.AppendLine("UPDATE [dbo].[#dvsys_search]");
            // Fills SDID only where it is still null, taking it from the archived-inclusive view
            // when IncludeArchived is set, and from the system table otherwise.
            m_builder.AppendFormat("SET [SDID] = {0}.[SDID]", "tInst");
            m_builder.AppendLine();
            m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0}", "tSearch");
            m_builder.AppendLine();

            m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} ON {2}.[InstanceID] = {1}.[InstanceID]",
                search.IncludeArchived ? "view" : "sys", "tInst", "tSearch");
            m_builder.AppendLine();

            m_builder.AppendFormat("WHERE {0}.[SDID] IS NULL", "tSearch");
            m_builder.AppendLine();
        }

        private void DropDeleted(CalleFen.Platform.StorageServer.Search.SearchQuery search)
        {
            m_builder.AppendLine();

            m_builder.AppendFormat("DELETE {0}", "tSearch");
            m_builder.AppendLine();

            m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0}", "tSearch");
            m_builder.AppendLine();

            m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} ON {2}.[InstanceID] = {1}.[InstanceID]",
                search.IncludeArchived ? "view" : "sys", "tInst", "tSearch");
            m_builder.AppendLine();

            // Removes rows whose instance is flagged deleted; a null flag counts as not deleted.
            m_builder.AppendFormat("WHERE ISNULL({0}.[Deleted], 0) = 1", "tInst");
            m_builder.AppendLine();
        }

        private void DropDuplicates()
        {
            m_builder.AppendLine();

            m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier, SDID uniqueidentifier);", UniqueCardsTable);

            m_builder.AppendLine();
            m_builder.AppendLine();

            // ROW_NUMBER and RANK need SQL Server 2005, major version 9. Within each InstanceID
            // group they differ only after the group's first row. For example, InstanceIDs A, A, B
            // give row numbers 1, 2, 3 and ranks 1, 1, 3, so only the first A and B are kept.
            if (m_base.SqlVersion >= 9)
            {
                m_builder.AppendLine("WITH DataRank AS (");
                m_builder.AppendLine("SELECT InstanceID");
                m_builder.AppendLine(",SDID");
                m_builder.AppendLine(",ROW_NUMBER() OVER (ORDER BY InstanceID) [RowNumber]");
                m_builder.AppendLine(",RANK() OVER (ORDER BY InstanceID) [Rank]");
                m_builder.AppendLine("FROM [dbo].[#dvsys_search]");
                m_builder.AppendLine(")");

                m_builder.AppendFormat("INSERT {0} (InstanceID, SDID)", UniqueCardsTable);
                m_builder.AppendLine();
                m_builder.AppendLine("SELECT InstanceID, SDID");
                m_builder.AppendLine("FROM DataRank tRank");
                m_builder.AppendLine("WHERE (tRank.[RowNumber] - tRank.[Rank]) = 0");
                m_builder.AppendLine();
            }
            else
            {
                m_builder.AppendFormat("INSERT {0} (InstanceID, SDID)", UniqueCardsTable);
                m_builder.AppendLine();
                // On older servers DISTINCT is applied to the pair, so one InstanceID with two
                // different SDIDs keeps both rows.
                m_builder.AppendLine("SELECT DISTINCT [InstanceID], [SDID]");
                m_builder.AppendLine("FROM [dbo].[#dvsys_search]");
                m_builder.AppendLine();
            }

            // The table is emptied and refilled from the unique set, with Enabled reset to 0 on
            // every row.
            m_builder.AppendLine("TRUNCATE TABLE [dbo].[#dvsys_search]");
            m_builder.AppendLine();
            m_builder.AppendLine("INSERT [dbo].[#dvsys_search] (InstanceID, SDID, Enabled)");
            m_builder.AppendLine("SELECT [InstanceID], [SDID], 0");
            m_builder.AppendFormat("FROM {0}", UniqueCardsTable);
            m_builder.AppendLine();
        }

        private void GeneratePreviewScript(CalleFen.Platform.StorageServer.Search.SearchQuery search)
        {
            m_builder.AppendFormat("SELECT ");

            // TOP is added only for a positive Limit; otherwise every row found is returned.
            if (search.Definition.Limit > 0)
            {
                m_builder.AppendFormat("TOP {0} ", search.Definition.Limit);
            }

            m_builder.AppendFormat("{0}.[InstanceID], {0}.[Description], {1}.[Alias]",
                "tInst", "tCardDefs");

            m_builder.AppendLine();

            m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0} WITH(NOLOCK)", "tSearch");
            m_builder.AppendLine();

            // Both joins read with NOLOCK, and the instance source follows IncludeArchived as in
            // the other steps.
            m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]",
                search.IncludeArchived ? "view" : "sys", "tInst", "tSearch");
            m_builder.AppendLine();

            m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} WITH(NOLOCK) ON {1}.[CardTypeID] = {0}.[CardTypeID]",
                "tCardDefs", "tInst");
            m_builder.AppendLine();
        }
    }
}
