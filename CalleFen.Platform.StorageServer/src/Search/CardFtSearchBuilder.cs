/*
 * Builds a T-SQL script that matches the translated full-text query against card instance
 * descriptions and against the tables of full-text-indexed card sections that hold text fields.
 * When archived cards are included, each statement gets a second copy over the archive tables.
 * GetSqlScript calls Init to reset the inherited builder and cache the query flags, then appends
 * instance statements before data statements, each opened by GenerateHeader. With a limit, rows
 * are narrowed by joining the #dvsys_search temporary table; otherwise card type scope, versioned
 * types and deleted instances are filtered in the statement itself. An empty query, or one that
 * does not cover cards, yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Metadata;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Search by cards FT index
	/// </summary>
	internal sealed class CardFtSearchBuilder : FtSearchBuilder
	{
		private const string InstanceAlias = "tInst";
		private const string DataAlias = "tData";
		private const string SearchResultAlias = "tSearch";
		private const string CardDefsAlias = "tCardDefs";
		private const string ArchiveSuffix = "_archive";

		public CardFtSearchBuilder()
		{
		}

		public string GetSqlScript(SearchQuery search)
		{
			string script = String.Empty;
			// Init must come first: the builder and flags are shared by every Generate method and
			// still hold the previous call's state until reset.
			Init(search);
			if ((m_ftQuery.Length > 0) && search.HasCardsFulltextQuery)
			{
				GenerateInstanceScript(search.CardTypeScope, false);
				if (m_searchArchived)
					GenerateInstanceScript(search.CardTypeScope, true);
				// An empty scope means every card type without the Versions flag.
				ReadOnlyCollection<Guid> cardScope = (search.CardTypeScope.Count > 0) ?
					search.CardTypeScope : GetSearchableCardTypes(search.CardDefs);
				foreach (Guid cardTypeID in cardScope)
				{
					Card card = search.CardDefs.GetCard(cardTypeID);
					// Each section listed in FTIndexedSections that has text fields gets one
					// statement for the live table and, when archives are searched, one for the
					// archive table.
					foreach (CardSection section in SchemaHelper.GetAllCardSections(card))
						if (search.FTIndexedSections.ContainsKey(section.Id) && HasFulltextData(section))
						{
							GenerateDataScript(section, false);
							if (m_searchArchived)
								GenerateDataScript(section, true);
						}
				}
				script = m_builder.ToString();
			}
			return script;
		}

		//private methods
		private void Init(SearchQuery search)
		{
			m_builder.Length = 0;
			m_hasLimit = search.HasLimit;
			m_searchArchived = search.Definition.IncludeArchived;
			m_searchDeleted = search.Definition.IncludeDeleted;
			m_ftQuery = (search.Definition.FullTextSearch != null) ? 
				TranslateFulltextQuery(search.Definition.FullTextSearch.QueryString) : String.Empty;
		}

		private void GenerateInstanceScript(ReadOnlyCollection<Guid> cardTypeScope, bool archive)
		{
			GenerateHeader(InstanceAlias, true, false);
			m_builder.AppendFormat("FROM [dbo].[dvsys_instances{0}] {1} WITH(NOLOCK)",
								   (archive) ? ArchiveSuffix : String.Empty, InstanceAlias);
			m_builder.AppendLine();
			// With a limit, the temporary table already fixes the instances, so the scope,
			// Versions and Deleted filters below are skipped.
			if (m_hasLimit)
			{
				m_builder.AppendFormat("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]",
									   SearchResultAlias, InstanceAlias);
				m_builder.AppendLine();
			}
			else
				if (cardTypeScope.Count == 0)
				{
					// Card definitions are joined only when no scope is given, so that the Options
					// test further down can drop versioned card types.
					m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} ON {1}.[CardTypeID] = {0}.[CardTypeID]",
					                       CardDefsAlias, InstanceAlias);
					m_builder.AppendLine();
				}
			m_builder.AppendFormat("WHERE CONTAINS({0}.[Description], '{1}')", InstanceAlias, m_ftQuery);
			m_builder.AppendLine();
			if (!m_hasLimit)
			{
				if (cardTypeScope.Count > 0)
				{
					m_builder.AppendFormat("AND {0}.[CardTypeID] IN (", InstanceAlias);
					SearchQuery.SerializeGuids(m_builder, cardTypeScope);
					m_builder.AppendLine(")");
				}
				else
				{
					// ISNULL keeps card types whose Options is null, treating them as having no
					// Versions bit.
					m_builder.AppendFormat("AND ISNULL({0}.[Options], 0) & {1} = 0", CardDefsAlias, (int)CardFlags.Versions);
					m_builder.AppendLine();
				}

				if (!m_searchDeleted)
				{
					m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", InstanceAlias);
					m_builder.AppendLine();
				}
			}
			m_builder.AppendLine();
		}

		private void GenerateDataScript(CardSection section, bool archive)
		{
			// The second argument is true exactly when the instances join below is added to read
			// its Deleted column.
			GenerateHeader(DataAlias, !m_hasLimit && !m_searchDeleted,
					section.SectionType != SectionType.Struct);
			// Format "B" wraps the section id in braces, and ToUpper upper-cases it. The table
			// name is dvtable_ plus that braced id, plus _archive for the archive copy.
			m_builder.AppendFormat("FROM [dbo].[dvtable_{0}{1}] {2} WITH(NOLOCK)", section.Id.ToString("B").ToUpper(),
								   (archive) ? ArchiveSuffix : String.Empty, DataAlias);
			m_builder.AppendLine();
			if (m_hasLimit)
			{
				m_builder.AppendFormat("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]",
									   SearchResultAlias, DataAlias);
				m_builder.AppendLine();
			}
			else
			{
				if (!m_searchDeleted)
				{
					m_builder.AppendFormat("JOIN [dbo].[dvsys_instances{0}] {1} ON {2}.[InstanceID] = {1}.[InstanceID]",
										   (archive) ? ArchiveSuffix : String.Empty, InstanceAlias, DataAlias);
					m_builder.AppendLine();
				}
			}

			// CONTAINS with * searches every full-text indexed column of the section table.
			m_builder.AppendFormat("WHERE CONTAINS({0}.*, '{1}')", DataAlias, m_ftQuery);
			m_builder.AppendLine();
			if (!m_hasLimit && !m_searchDeleted)
			{
				m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", InstanceAlias);
				m_builder.AppendLine();
			}
			m_builder.AppendLine();
		}

		private ReadOnlyCollection<Guid> GetSearchableCardTypes(IMetadataProvider cardDefs)
		{
			List<Guid> typeList = new List<Guid>();
			foreach (Card card in cardDefs.Cards)
				if ((card.CardFlags & CardFlags.Versions) == 0)
					typeList.Add(card.Id);
			return typeList.AsReadOnly();
		}

		private bool HasFulltextData(CardSection section)
		{
			bool hasData = false;
			if ((section.SectionFlags & SectionFlags.NotSaveToDB) == 0)
			{
				foreach (SectionField field in section.Fields)
				{
					FieldType fieldType = field.FieldType;
					// Key fields are ignored, and one non-key field of the four text types is
					// enough to include the section.
					if ((field.FieldFlags & FieldFlags.Key) == 0)
		            {
		            	if (
		            		(fieldType == FieldType.Unitext) ||
		            		(fieldType == FieldType.Unistring) ||
		            		(fieldType == FieldType.String) ||
		            		(fieldType == FieldType.Text)
		            		)
		            	{
		            		hasData = true;
		            		break;
		            	}
					}
				}
			}
			return hasData;
		}
	}
}
