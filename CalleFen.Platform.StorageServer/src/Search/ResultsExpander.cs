/*
 * Builds a T-SQL script that widens an existing search result held in the temp table
 * #dvsys_search. GetSqlScript first reads the query settings through Init, then emits table
 * variables filled with cards from the same topic and with linked cards. It then empties
 * #dvsys_search and refills it from those variables, filtered by card type and deletion state.
 * Every step writes into one shared StringBuilder, so the result depends on the order of the
 * calls.
 */
using System;
using System.Security;
using System.Text;

using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Search {
	internal sealed class ResultsExpander {
		public ResultsExpander() {
			m_builder = new StringBuilder();
			m_topicDistance = 0;
			m_linkDistance = 0;
			m_linkType = LinkType.None;
			m_linkDirection = LinkDirection.None;
			m_hasLimit = false;
			m_searchArchived = false;
			m_searchDeleted = false;
			TopNumber = 0;
		}

		/// <summary>
		/// Returns an empty string when neither expansion applies. The table variables must be
		/// filled before the TRUNCATE because they read their starting cards from #dvsys_search.
		/// After the TRUNCATE, only the rows inserted from those variables remain.
		/// </summary>
		public string GetSqlScript(SearchQuery search) {
			Init(search);

			bool expandTopics =  m_topicDistance > 0;
			// Link expansion needs a positive depth, at least one link type and at least one
			// direction.
			bool expandLinks = (m_linkDistance > 0 && m_linkType != LinkType.None && m_linkDirection != LinkDirection.None);

			// Таблицы результатов
			if (expandTopics)
				PopulateTopicCards();

			if (expandLinks)
				PopulateLinkedCards();

			// Очищаем временную таблицу с результатами
			if (expandTopics || expandLinks) {
				m_builder.AppendLine();
				m_builder.AppendLine("TRUNCATE TABLE [dbo].[#dvsys_search]");
			}

			// Обновляем результат
			if (expandTopics)
				UpdateSearchResults(search, TopicsTable);

			if (expandLinks)
				UpdateLinkedResults(search);

			return m_builder.ToString();
		}


		/// <summary>
		/// Clearing the builder lets one instance produce a fresh script for each query.
		/// </summary>
		private void Init(SearchQuery search) {
			m_builder.Length = 0;
			m_topicDistance = search.Definition.IncludeTopicCards;
			m_linkDistance = search.Definition.IncludeLinkedCards;
			m_linkType = search.Definition.LinkType;
			m_linkDirection = search.Definition.LinkDirection;
			m_hasLimit = search.HasLimit;
			m_searchArchived = search.IncludeArchived;
			m_searchDeleted = search.IncludeDeleted;
		}


		/// <summary>
		/// Collects every card whose TopicIndex lies within m_topicDistance of a found card's index
		/// in the same topic. With distance 2 and index 5, this selects indexes 3 through 7,
		/// including the found card itself. Archived searches read dvview_instances; all others
		/// read dvsys_instances.
		/// </summary>
		private void PopulateTopicCards() {
			m_builder.AppendLine();
			m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier)", TopicsTable);
			m_builder.AppendLine();
			m_builder.AppendLine();

			m_builder.AppendFormat("INSERT {0} ([InstanceID])", TopicsTable);
			m_builder.AppendLine();
			m_builder.AppendLine("SELECT tTopics.[InstanceID]");
			m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0} WITH(NOLOCK)", "tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]", m_searchArchived ? "view" : "sys", "tInst", "tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] tTopics WITH(NOLOCK) ON {1}.[TopicID] = tTopics.[TopicID]", m_searchArchived ? "view" : "sys", "tInst");
			m_builder.AppendLine();
			m_builder.AppendFormat("WHERE (tTopics.[TopicIndex] <= {0}.[TopicIndex] + {1}) AND", "tInst", m_topicDistance);
			m_builder.AppendLine();
			m_builder.AppendFormat("(tTopics.[TopicIndex] >= {0}.[TopicIndex] - {1})", "tInst", m_topicDistance);
			m_builder.AppendLine();
		}


		private void PopulateLinksTable(LinkDirection linkDirection) {
			string tableName = (linkDirection == LinkDirection.ToCard) ? IncLinks : OutLinks;

			m_builder.AppendLine();
			m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier, Distance int)", tableName);
			m_builder.AppendLine();
			m_builder.AppendLine();

			m_builder.AppendFormat("INSERT {0} ([InstanceID], [Distance])", tableName);
			m_builder.AppendLine();
			m_builder.AppendLine("SELECT [InstanceID], 0");
			m_builder.AppendLine("FROM [dbo].[#dvsys_search]");
			m_builder.AppendLine();

			m_builder.AppendLine("SET @Dist = 0");
			m_builder.AppendLine();
			m_builder.AppendFormat("WHILE (@@ROWCOUNT > 0) AND (@Dist < {0}) BEGIN", m_linkDistance);
			m_builder.AppendLine();
			m_builder.AppendLine("SET @Dist = @Dist + 1");
			m_builder.AppendLine();
			m_builder.AppendFormat("INSERT {0} (InstanceID, Distance)", tableName);
			m_builder.AppendLine();
			// ToCard follows incoming links, taking the source of links whose destination is
			// already in the table. FromCard follows outgoing links the other way.
			m_builder.AppendFormat("SELECT [{0}], @Dist", (linkDirection == LinkDirection.ToCard) ? "SourceCardID" : "DestinationCardID");
			m_builder.AppendLine();
			m_builder.AppendLine("FROM [dbo].[dvsys_links] tLinks WITH(ROWLOCK)");
			m_builder.AppendFormat("JOIN {0} tCards ON tCards.[InstanceID] = tLinks.[{1}]", tableName, (linkDirection == LinkDirection.ToCard) ? "DestinationCardID" : "SourceCardID");
			m_builder.AppendLine();
			m_builder.AppendLine("WHERE (tCards.[Distance] = @Dist - 1)");
			m_builder.AppendFormat("AND (tLinks.[Type] IN (");
			TranslateLinkType();
			m_builder.AppendLine("))");
			m_builder.AppendLine("END");
		}


		/// <summary>
		/// Writes the numeric values of the selected link flags as a comma-separated list, such as
		/// Weak and Auto with a comma between them. requireDelimiter keeps a comma from appearing
		/// before the first value.
		/// </summary>
		private void TranslateLinkType() {
			bool requireDelimiter = false;

			if ((m_linkType & LinkType.Weak) != 0) {
				m_builder.AppendFormat("{0}", (int)LinkType.Weak);
				requireDelimiter = true;
			}

			if ((m_linkType & LinkType.Hard) != 0) {
				if (requireDelimiter)
					m_builder.Append(",");
				m_builder.AppendFormat("{0}", (int)LinkType.Hard);
				requireDelimiter = true;
			}

			if ((m_linkType & LinkType.Auto) != 0) {
				if (requireDelimiter)
					m_builder.Append(",");
				m_builder.AppendFormat("{0}", (int)LinkType.Auto);
				requireDelimiter = true;
			}
		}


		private void PopulateLinkedCards() {
			m_builder.AppendLine();
			m_builder.AppendLine("DECLARE @Dist int");

			if ((m_linkDirection & LinkDirection.ToCard) == LinkDirection.ToCard)
				PopulateLinksTable(LinkDirection.ToCard);

			if ((m_linkDirection & LinkDirection.FromCard) == LinkDirection.FromCard)
				PopulateLinksTable(LinkDirection.FromCard);
		}


		private void UpdateLinkedResults(SearchQuery search) {
			if ((m_linkDirection & LinkDirection.ToCard) == LinkDirection.ToCard)
				UpdateSearchResults(search, IncLinks);

			if ((m_linkDirection & LinkDirection.FromCard) == LinkDirection.FromCard)
				UpdateSearchResults(search, OutLinks);
		}


		/// <summary>
		/// Reinserts the expanded cards into #dvsys_search. An explicit card type scope replaces
		/// the check that excludes card types flagged NonSearchable.
		/// </summary>
		private void UpdateSearchResults(SearchQuery search, string tableName) {
			m_builder.AppendLine();
			m_builder.AppendLine("INSERT [dbo].[#dvsys_search] ([InstanceID], [SDID])");

			m_builder.Append("SELECT ");
			m_builder.AppendFormat("{0}.[InstanceID], {0}.[SDID]", "tInst");
			m_builder.AppendLine();

			m_builder.AppendFormat("FROM {0} tCards", tableName);
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]", m_searchArchived ? "view" : "sys", "tInst", "tCards");
			m_builder.AppendLine();

			if (search.CardTypeScope.Count > 0) {
				m_builder.AppendFormat("WHERE {0}.[CardTypeID] IN (", "tInst");
				SearchQuery.SerializeGuids(m_builder, search.CardTypeScope);
				m_builder.AppendLine(")");
			} else {
				m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} ON {1}.[CardTypeID] = {0}.[CardTypeID]", "tCardDefs", "tInst");
				m_builder.AppendLine();
				m_builder.AppendFormat("WHERE ISNULL({0}.[Options], 0) & {1} = 0", "tCardDefs", (int)CardFlags.NonSearchable);
				m_builder.AppendLine();
			}

			// The filter starts with AND because both branches above already open a WHERE clause.
			if (!m_searchDeleted) {
				m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", "tInst");
				m_builder.AppendLine();
			}
		}


		private StringBuilder m_builder;


		private int m_topicDistance;
		private int m_linkDistance;
		private LinkType m_linkType;
		private LinkDirection m_linkDirection;


		private bool m_hasLimit;
		private bool m_searchArchived;
		private bool m_searchDeleted;

		public int TopNumber;

		/// <summary>
		/// These are T-SQL table variable names that are embedded directly into the generated
		/// script.
		/// </summary>
		private const string TopicsTable = "@TopicCards";
		private const string IncLinks = "@IncLinks";
		private const string OutLinks = "@OutLinks";
	}
}
