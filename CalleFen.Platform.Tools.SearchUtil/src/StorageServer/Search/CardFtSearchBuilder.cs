namespace CalleFen.Platform.StorageServer.Search
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.StorageServer.Metadata;

	/// <summary>
	/// Restrictions for the query:
	/// 1. If IncludeArchived = false, then search instances only in an active table
	/// 2. If IncludeDeleted = false, then search only if the instance is not deleted (was not marked as deleted)
	/// </summary>
	internal sealed class CardFtSearchBuilder : FtSearchBuilder
	{
		public CardFtSearchBuilder()
		{
		}

		public String GetSqlScript(SearchQuery search)
		{
			String sqlBatch = String.Empty;

			Init(search);

			if (m_ftQuery.Length > 0 && search.HasCardsFulltextQuery)
			{
				GenerateInstanceScript(search.CardTypeScope, false);

				if (m_searchArchived)
				{
					GenerateInstanceScript(search.CardTypeScope, true);
				}

				ReadOnlyCollection<Guid> cardTypes = search.CardTypeScope.Count > 0 ? search.CardTypeScope :
					GetSearchableCardTypes(search.CardDefs);

				foreach (Guid id in cardTypes)
				{
					Card card = search.CardDefs.GetCard(id);

					foreach (CardSection section in SchemaHelper.GetAllCardSections(card))
					{
						if (search.FTIndexedSections.ContainsKey(section.Id) && HasFulltextData(section))
						{
							GenerateDataScript(section, false);

							if (m_searchArchived)
							{
								GenerateDataScript(section, true);
							}
						}
					}
				}

				sqlBatch = m_builder.ToString();
			}

			return sqlBatch;
		}

		private void Init(SearchQuery search)
		{
			m_builder.Length = 0;
			m_hasLimit = search.HasLimit;
			m_searchArchived = search.Definition.IncludeArchived;
			m_searchDeleted = search.Definition.IncludeDeleted;
			m_ftQuery = search.Definition.FullTextSearch != null ?
				TranslateFulltextQuery(search.Definition.FullTextSearch.QueryString) : String.Empty;
		}

		private void GenerateInstanceScript(ReadOnlyCollection<Guid> cardTypeScope, Boolean archive)
		{
			GenerateHeader("tInst", true, false);

			m_builder.AppendFormat("FROM [dbo].[dvsys_instances{0}] {1} WITH(NOLOCK)",
				archive ? "_archive" : String.Empty, "tInst");
			m_builder.AppendLine();
			
			// If need result limiting, then need to make a selfjoin with a temporary table.
			// Otherwise, to determine the default scope of the search (catalogs), need to
			// make a join with dvsys_cartypes to filter the search results.
			if (m_hasLimit)
			{
				m_builder.AppendFormat("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]",
					"tSearch", "tInst");
				m_builder.AppendLine();
			}
			else if (cardTypeScope.Count == 0)
			{
				m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} ON {1}.[CardTypeID] = {0}.[CardTypeID]",
					"tCardDefs", "tInst");
				m_builder.AppendLine();
			}

			m_builder.AppendFormat("WHERE CONTAINS({0}.[Description], '{1}')", "tInst", m_ftQuery);
			m_builder.AppendLine();

			// Filtering is not required if the result limiting is enabled, because the filtering was already made
			// in the generating special temporary table.
			if (!m_hasLimit)
			{
				if (cardTypeScope.Count > 0)
				{
					m_builder.AppendFormat("AND {0}.[CardTypeID] IN (", "tInst");
					SearchQuery.SerializeGuids(m_builder, cardTypeScope);
					m_builder.AppendLine(")");
				}

				// Filtering out of catalogs
				else
				{
					m_builder.AppendFormat("AND ISNULL({0}.[Options], 0) & {1} = 0",
						"tCardDefs", (int)CardFlags.Dictionary);
					m_builder.AppendLine();
				}

				// Filtering out of deleted instances
				if (!m_searchDeleted)
				{
					m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", "tInst");
					m_builder.AppendLine();
				}
			}

			m_builder.AppendLine();
		}

		private void GenerateDataScript(CardSection section, Boolean archive)
		{
			GenerateHeader("tData", !m_hasLimit && !m_searchDeleted,
				section.SectionType != SectionType.Struct);

			m_builder.AppendFormat("FROM [dbo].[dvtable_{0}{1}] {2} WITH(NOLOCK)",
				section.Id.ToString("B").ToUpper(), archive ? "_archive" : String.Empty, "tData");
			m_builder.AppendLine();

			// If need result limiting, then need to make a selfjoin with a temporary table.
			// Otherwise, need to join with the actual table to check if the instance was deleted (marked as deleted)
			if (m_hasLimit)
			{
				m_builder.AppendFormat("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]",
					"tSearch", "tData");
				m_builder.AppendLine();
			}
			else if (!m_searchDeleted)
			{
				m_builder.AppendFormat("JOIN [dbo].[dvsys_instances{0}] {1} ON {2}.[InstanceID] = {1}.[InstanceID]",
					archive ? "_archive" : String.Empty, "tInst", "tData");
				m_builder.AppendLine();
			}

			m_builder.AppendFormat("WHERE CONTAINS({0}.*, '{1}')", "tData", m_ftQuery);
			m_builder.AppendLine();

			// Filtering is not required if the result limiting is enabled, because the filtering was already made
			// in the generated script to generate the temporary table. Also, filtering is not required if deleted
			// instances are searchable as well (m_searchDeleted == true), because in this case there is no need
			// to make a join with the instance table.
			if (!m_hasLimit && !m_searchDeleted)
			{
				m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", "tInst");
				m_builder.AppendLine();
			}

			m_builder.AppendLine();
		}
		
		private ReadOnlyCollection<Guid> GetSearchableCardTypes(IMetadataProvider cardDefs)
		{
			List<Guid> list = new List<Guid>();

			foreach (Card card in cardDefs.Cards)
			{
				// Search only in not catalogs
				if ((card.CardFlags & CardFlags.Dictionary) == 0)
				{
					list.Add(card.Id);
				}
			}

			return list.AsReadOnly();
		}

		private Boolean HasFulltextData(CardSection section)
		{
			Boolean result = false;

			// Sections suppressed from search have no full-text index
			if ((section.SectionFlags & SectionFlags.SuppressSearch) == 0)
			{
				foreach (SectionField field in section.Fields)
				{
					FieldType type = field.FieldType;

					// Fields with NoSearch have no full-text index
					if ((field.FieldFlags & FieldFlags.NoSearch) == 0)
					{
						// Only for string and memo fields indices are built
						if (type == FieldType.Text || type == FieldType.String || type == FieldType.Unitext ||
							type == FieldType.Unistring)
						{
							result = true;
							break;
						}
					}
				}
			}

			return result;
		}
	}
}
