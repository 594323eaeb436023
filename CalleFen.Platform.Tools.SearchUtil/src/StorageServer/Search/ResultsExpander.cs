using System.Text;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Represents <see cref="ResultsExpander"/> class that can help to generate sql for string search query expanded with linked cards and topics hierarchy.
	/// </summary>
	internal sealed class ResultsExpander
	{
		public int TopNumber;

		private const string TopicsTable = "@TopicCards";
		private const string IncLinks = "@IncLinks";
		private const string OutLinks = "@OutLinks";

		private StringBuilder m_builder = new StringBuilder();
		private int m_topicDistance = 0;
		private int m_linkDistance = 0;
		private LinkType m_linkType = 0;
		private LinkDirection m_linkDirection = 0;
		private bool m_hasLimit;
		private bool m_searchArchived;
		private bool m_searchDeleted;

		/// <summary>
		/// Initializes a new instance of the <see cref="ResultsExpander"/> class.
		/// </summary>
		public ResultsExpander()
		{
		}

		/// <summary>
		/// Returns sql query implement search with expanding.
		/// </summary>
		/// <param name="search">Untransformed searchInfo.</param>
		/// <returns>sql query.</returns>
		public string GetSqlScript(SearchQuery search)
		{
			//Init variables
			Init(search);

			//Check specifics
			bool byTopics = m_topicDistance > 0;
			// Link expansion needs a positive distance and at least one type and one direction;
			// with any of them zero no link SQL is emitted.
			bool byLinks = m_linkDistance > 0 && m_linkType != 0 && m_linkDirection != 0;

			//If need to expand results with topics - expand with topics
			if (byTopics)
				PopulateTopicCards();

			//If need to expand results with links - expand with links
			if (byLinks)
				PopulateLinkedCards();

			// The expansion tables are filled from #dvsys_search first, and only then is it
			// cleared and refilled, so the original hits come back only where they appear in an
			// expansion table and pass the scope filters.
			if (byTopics || byLinks)
			{
				//Truncate destination table to prepare it for next population
				m_builder.AppendLine();
				m_builder.AppendLine("TRUNCATE TABLE [dbo].[#dvsys_search]");
			}

			//Parse search for topics cards
			if (byTopics)
				UpdateSearchResults(search, TopicsTable);

			//Parse search for linked cards
			if (byLinks)
				UpdateLinkedResults(search);

			return m_builder.ToString();
		}

		/// <summary>
		/// Initialize internal variables
		/// </summary>
		/// <param name="search">Untransformed searchInfo.</param>
		private void Init(SearchQuery search)
		{
			// Clears the previous script so one instance can be reused across queries.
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
		/// Populate topics table <see cref="TopicsTable"/> with instances of cards within the requested topic distance.
		/// </summary>
		private void PopulateTopicCards()
		{
			m_builder.AppendLine();
			m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier)", TopicsTable);
			m_builder.AppendLine();

			m_builder.AppendLine();
			m_builder.AppendFormat("INSERT {0} ([InstanceID])", TopicsTable);
			m_builder.AppendLine();
			m_builder.AppendLine("SELECT tTopics.[InstanceID]");
			m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0} WITH(NOLOCK)", "tSearch");
			m_builder.AppendLine();
			// Archived searches read the view instead of the system table, here and in the result
			// refill.
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]", m_searchArchived ? "view" : "sys", "tInst", "tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] tTopics WITH(NOLOCK) ON {1}.[TopicID] = tTopics.[TopicID]", m_searchArchived ? "view" : "sys", "tInst");
			m_builder.AppendLine();
			// Keeps cards whose topic index lies within the distance on either side, for example
			// index 5 with distance 2 gives 3 to 7, inclusive.
			m_builder.AppendFormat("WHERE (tTopics.[TopicIndex] <= {0}.[TopicIndex] + {1}) AND", "tInst", m_topicDistance);
			m_builder.AppendLine();
			m_builder.AppendFormat("(tTopics.[TopicIndex] >= {0}.[TopicIndex] - {1})", "tInst", m_topicDistance);
			m_builder.AppendLine();
		}

		/// <summary>
		/// Poulate link table for <paramref name="linkDirection"/> with instances of cards within the requested link distance.
		/// </summary>
		private void PopulateLinksTable(LinkDirection linkDirection)
		{
			string tableName = (linkDirection == LinkDirection.ToCard) ? IncLinks : OutLinks;

			m_builder.AppendLine();
			m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier, Distance int)", tableName);
			m_builder.AppendLine();

			m_builder.AppendLine();
			m_builder.AppendFormat("INSERT {0} ([InstanceID], [Distance])", tableName);
			m_builder.AppendLine();
			// The search hits are stored at distance 0 as the starting frontier.
			m_builder.AppendLine("SELECT [InstanceID], 0");
			m_builder.AppendLine("FROM [dbo].[#dvsys_search]");

			m_builder.AppendLine();
			m_builder.AppendLine("SET @Dist = 0");
			m_builder.AppendLine();
			// Each pass follows links one step from the rows at the previous distance; the loop
			// stops at the requested distance or when a pass inserts nothing. @@ROWCOUNT here
			// still refers to the preceding INSERT and SET, so the first pass only runs if that
			// INSERT added rows.
			m_builder.AppendFormat("WHILE (@@ROWCOUNT > 0) AND (@Dist < {0}) BEGIN", m_linkDistance);
			m_builder.AppendLine();
			m_builder.AppendLine("SET @Dist = @Dist + 1");
			m_builder.AppendLine();
			m_builder.AppendFormat("INSERT {0} (InstanceID, Distance)", tableName);
			m_builder.AppendLine();
			m_builder.AppendFormat("SELECT [{0}], @Dist", (linkDirection == LinkDirection.ToCard) ? "SourceCardID" : "DestinationCardID");
			m_builder.AppendLine();
			m_builder.AppendLine("FROM [dbo].[dvsys_links] tLinks WITH(ROWLOCK)");
			// Incoming links match on the destination and take the source; outgoing links do the
			// reverse.
			m_builder.AppendFormat("JOIN {0} tCards ON tCards.[InstanceID] = tLinks.[{1}]", tableName, (linkDirection == LinkDirection.ToCard) ? "DestinationCardID" : "SourceCardID");
			m_builder.AppendLine();
			m_builder.AppendLine("WHERE (tCards.[Distance] = @Dist - 1)");
			m_builder.AppendFormat("AND (tLinks.[Type] IN (");
			TranslateLinkType();
			m_builder.AppendLine("))");
			m_builder.AppendLine("END");
		}

		/// <summary>
		/// Construct query part with infromation about links types.
		/// </summary>
		private void TranslateLinkType()
		{
			// The flag means "something already written", so a comma precedes every type after the
			// first.
			bool first = false;
			if ((m_linkType & LinkType.Weak) != 0)
			{
				m_builder.AppendFormat("{0}", (int)LinkType.Weak);
				first = true;
			}
			if ((m_linkType & LinkType.Hard) != 0)
			{
				if (first)
					m_builder.Append(",");
				m_builder.AppendFormat("{0}", (int)LinkType.Hard);
				first = true;
			}
			if ((m_linkType & LinkType.Auto) != 0)
			{
				if (first)
					m_builder.Append(",");
				m_builder.AppendFormat("{0}", (int)LinkType.Auto);
				first = true;
			}
		}

		/// <summary>
		/// Populate link table <see cref="IncLinks"/> or/and <see cref="OutLinks"/> with instances of cards that linked to results of SearchInfo.
		/// </summary>
		private void PopulateLinkedCards()
		{
			m_builder.AppendLine();
			// Declared once, because both direction tables reuse @Dist and a second DECLARE would
			// fail.
			m_builder.AppendLine("DECLARE @Dist int");

			//Incoming links
			if ((m_linkDirection & LinkDirection.ToCard) == LinkDirection.ToCard)
				PopulateLinksTable(LinkDirection.ToCard);

			//Outgoing links
			if ((m_linkDirection & LinkDirection.FromCard) == LinkDirection.FromCard)
				PopulateLinksTable(LinkDirection.FromCard);
		}

		/// <summary>
		/// Update current sql results with instances from  link tables <see cref="IncLinks"/> / <see cref="OutLinks"/> that match search scope.
		/// </summary>
		/// <param name="search">Untransformed searchInfo.</param>
		private void UpdateLinkedResults(SearchQuery search)
		{
			//Incoming links
			if ((m_linkDirection & LinkDirection.ToCard) == LinkDirection.ToCard)
				UpdateSearchResults(search, IncLinks);

			//Outgoing links
			if ((m_linkDirection & LinkDirection.FromCard) == LinkDirection.FromCard)
				UpdateSearchResults(search, OutLinks);
		}

		/// <summary>
		/// Updates the search results table with instances from some temp or result table.
		/// </summary>
		/// <param name="search">Untransformed searchInfo.</param>
		/// <param name="tableName">Name of the initial table.</param>
		private void UpdateSearchResults(SearchQuery search, string tableName)
		{
			m_builder.AppendLine();
			m_builder.AppendLine(("INSERT [dbo].[#dvsys_search] ([InstanceID], [SDID])"));
			m_builder.Append("SELECT ");
			m_builder.AppendFormat("{0}.[InstanceID], {0}.[SDID]", "tInst");
			m_builder.AppendLine();
			m_builder.AppendFormat("FROM {0} tCards", tableName);
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]",
				m_searchArchived ? "view" : "sys", "tInst", "tCards");
			m_builder.AppendLine();
			// An explicit card-type scope replaces the carddefs option filter; without a scope,
			// types with option bit 8 set are excluded.
			if (search.CardTypeScope.Count > 0)
			{
				m_builder.AppendFormat("WHERE {0}.[CardTypeID] IN (", "tInst");

				SearchQuery.SerializeGuids(m_builder, search.CardTypeScope);

				m_builder.AppendLine(")");
			}
			else
			{
				m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} ON {1}.[CardTypeID] = {0}.[CardTypeID]", "tCardDefs", "tInst");
				m_builder.AppendLine();
				m_builder.AppendFormat("WHERE ISNULL({0}.[Options], 0) & {1} = 0", "tCardDefs", 8);
				m_builder.AppendLine();
			}

			// The AND relies on a WHERE having been written in both branches above.
			if (!m_searchDeleted)
			{
				m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", "tInst");
				m_builder.AppendLine();
			}
		}
	}
}
