using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Инкапсулирует параметры МФВ
	/// </summary>
	internal sealed class SearchQuery
	{
		/// <summary>
		/// Wraps a search definition from the metadata model, translating its query parameters and
		/// resolving the card type scope once at construction.
		/// </summary>
		private CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery m_search;
		private List<Guid> m_cardTypeScope;
		private SearchParamBuilder m_paramBuilder;

		public bool HasLimit;

		public SearchQuery(CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery search, bool serializeParams,
		                   DatabaseParameters baseParams)
		{
			m_search = search;
			m_cardTypeScope = new List<System.Guid>();
			m_paramBuilder = new SearchParamBuilder(baseParams, serializeParams);
			HasLimit = false;
			// Parameters are translated before the scope is built, so a bad parameter value throws
			// before any card definitions are looked up.
			m_paramBuilder.TranslateParameters(search.QueryParameters);
			PopulateCardTypeScope(search.Scope, baseParams.CardDefs);
		}

		public Data.Metadata.IMetadataProvider CardDefs { get { return m_paramBuilder.Base.CardDefs; } }
		public Dictionary<Guid, Guid> FTIndexedSections { get { return m_paramBuilder.Base.FTIndexedSections; } }
		public SearchParamBuilder ParamBuilder { get { return m_paramBuilder; } }
		public CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery Definition { get { return m_search; } }
		public ReadOnlyCollection<Guid> CardTypeScope { get { return m_cardTypeScope.AsReadOnly(); } }
		public bool IncludeArchived { get { return m_search.IncludeArchived; } }
		public bool IncludeDeleted { get { return m_search.IncludeDeleted; } }
		/// <summary>
		/// True only when a non-empty full-text string is given and the mode covers cards (Cards or
		/// CardsAndFiles).
		/// </summary>
		public bool HasCardsFulltextQuery
		{
			get
			{
				return ((m_search.FullTextSearch != null) &&
						!string.IsNullOrEmpty(m_search.FullTextSearch.QueryString) &&
						((m_search.FullTextSearch.Mode == FullTextSearchMode.Cards) ||
						 (m_search.FullTextSearch.Mode == FullTextSearchMode.CardsAndFiles)));
			}
		}

		//--------------------------------------------------------------------
		//
		public static void SerializeGuids(StringBuilder builder, IEnumerable<Guid> guids)
		{
			// Despite its name, "first" turns true after the first item, so a separator goes
			// before every item but the first; an empty sequence appends nothing.
			bool first = false;
			foreach (Guid id in guids)
			{
				if (first) builder.Append(", ");
				builder.AppendFormat("'{0:D}'", id);
				first = true;
			}
		}

		/// <summary>
		/// Files are searched either for a non-empty full-text query in Files or CardsAndFiles mode
		/// with full text enabled, or in FilesByName mode when the scope enables files. With no
		/// full-text definition the mode defaults to CardsAndFiles, but the first branch still needs a
		/// definition, so no file search is made then.
		/// </summary>
		public bool HasFilesQuery(string ftQuery, bool fulltextEnabled)
		{
			bool fileEnabled = (m_search.Scope != null) && m_search.Scope.FileEnabled;
			FullTextSearchMode mode = (m_search.FullTextSearch != null) ?
				m_search.FullTextSearch.Mode : FullTextSearchMode.CardsAndFiles;
			return ((((mode == FullTextSearchMode.Files) ||
			          (mode == FullTextSearchMode.CardsAndFiles)) && (m_search.FullTextSearch != null) &&
			         fulltextEnabled && !String.IsNullOrEmpty(ftQuery)) ||
			        ((mode == FullTextSearchMode.FilesByName) && fileEnabled));
		}

		/// <summary>
		/// An empty scope means every card type matches. BinarySearch relies on the list having
		/// been sorted in PopulateCardTypeScope.
		/// </summary>
		public bool ContainsCardType(Guid cardTypeID)
		{
			return ((m_cardTypeScope.Count == 0) || (m_cardTypeScope.BinarySearch(cardTypeID) >= 0));
		}

		private void PopulateCardTypeScope(Scope scope, Data.Metadata.IMetadataProvider cardDefs)
		{
			// The scope is applied only when card types are enabled and at least one is listed;
			// otherwise the list stays empty, which means all types.
			if ((scope != null) && (scope.ScopeCardType.Count > 0) && scope.CardTypeEnabled)
				foreach (ScopeCardType cardScope in scope.ScopeCardType)
				{
					if (cardScope.CardTypeId != Guid.Empty)
					{
						Card card = cardDefs.GetCard(cardScope.CardTypeId);
						// Versioned card types are left out, matching the Versions filter the
						// full-text script applies when no scope is given. A scope listing only
						// versioned types therefore ends up empty and searches every type.
						if ((card.CardFlags & CardFlags.Versions) == 0)
							m_cardTypeScope.Add(cardScope.CardTypeId);
					}
				}
			// Sorting is required for the BinarySearch in ContainsCardType.
			m_cardTypeScope.Sort();
		}
	}
}
