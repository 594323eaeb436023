namespace CalleFen.Platform.StorageServer.Search
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using CalleFen.Platform.StorageServer.Database;

    internal sealed class SearchQuery
    {
        private Data.Metadata.SearchModel.SearchQuery m_search;
        private List<Guid> m_cardTypeScope;

        private SearchParamBuilder m_paramBuilder;
        public bool HasLimit;

        public SearchQuery(Data.Metadata.SearchModel.SearchQuery search, bool serializeParams, DatabaseParameters baseParams)
        {
            m_search = search;
            m_cardTypeScope = new List<Guid>();

            m_paramBuilder = new SearchParamBuilder(baseParams, serializeParams);

            HasLimit = false;

            m_paramBuilder.TranslateParameters(search.QueryParameters);

            // The scope is built last, from the same metadata provider exposed by CardDefs.
            PopulateCardTypeScope(search.Scope, baseParams.CardDefs);
        }

        public Data.Metadata.IMetadataProvider CardDefs
        {
            get { return m_paramBuilder.Base.CardDefs; }
        }

        public Dictionary<Guid, Guid> FTIndexedSections
        {
            get { return m_paramBuilder.Base.FTIndexedSections; }
        }

        public SearchParamBuilder ParamBuilder
        {
            get { return m_paramBuilder; }
        }

        public Data.Metadata.SearchModel.SearchQuery Definition
        {
            get { return m_search; }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<Guid> CardTypeScope
        {
            get { return m_cardTypeScope.AsReadOnly(); }
        }

        public bool IncludeArchived
        {
            get { return m_search.IncludeArchived; }
        }

        public bool IncludeDeleted
        {
            get { return m_search.IncludeDeleted; }
        }

        public bool HasCardsFulltextQuery
        {
            get
            {
                return m_search.FullTextSearch != null &&
                       !string.IsNullOrEmpty(m_search.FullTextSearch.QueryString) &&
                       (m_search.FullTextSearch.Mode == Data.Metadata.SearchModel.FullTextSearchMode.CardsAndFiles ||
                        m_search.FullTextSearch.Mode == Data.Metadata.SearchModel.FullTextSearchMode.Cards);
            }
        }

        /// <summary>
        /// Сериализация набора идентификаторов "'guid1', 'guid2', ... 'guidN'".
        /// </summary>
        /// <param name="builder">Базовый построитель строк.</param>
        /// <param name="guids">Коллекция идентификаторов объектов.</param>
        public static void SerializeGuids(StringBuilder builder, IEnumerable<Guid> guids)
        {
            // The flag is actually "an item has already been written"; it suppresses the separator
            // before the first GUID. An empty sequence appends nothing.
            bool first = false;

            foreach (Guid guid in guids)
            {
                if (first)
                {
                    builder.Append(", ");
                }

                builder.AppendFormat("'{0:D}'", guid);

                first = true;
            }
        }

        /// <summary>
        /// Проверить, нужно ли выполнять поиск по Файлам.
        /// </summary>
        /// <param name="ftQuery">Текст запроса по Файлам.</param>
        /// <param name="fulltextEnabled">Флаг, указывающий на то, что запрос по Файлам в принципе возможен.</param>
        /// <returns>Флаг, указывающий на необходимость поиска Файлов.</returns>
        public bool HasFilesQuery(string ftQuery, bool fulltextEnabled)
        {
            bool scopeEnabled = m_search.Scope != null && m_search.Scope.FileEnabled;

            // When there is no full-text definition, the mode defaults to CardsAndFiles. The check
            // above still requires FullTextSearch to be non-null, so that case falls through to
            // return false.
            Data.Metadata.SearchModel.FullTextSearchMode ftMode = m_search.FullTextSearch != null
                                                  ? m_search.FullTextSearch.Mode
                                                  : Data.Metadata.SearchModel.FullTextSearchMode.CardsAndFiles;

            // File search runs for the Files and CardsAndFiles modes only when full text
            // exists, is enabled, and has a non-empty query.
            if ((ftMode == Data.Metadata.SearchModel.FullTextSearchMode.Files ||
                 ftMode == Data.Metadata.SearchModel.FullTextSearchMode.CardsAndFiles) &&

                 m_search.FullTextSearch != null && fulltextEnabled && !string.IsNullOrEmpty(ftQuery))
            {
                return true;
            }

            // In FilesByName mode, file search depends only on whether the scope enables
            // files.
            if (ftMode == Data.Metadata.SearchModel.FullTextSearchMode.FilesByName)
            {
                return scopeEnabled;
            }

            return false;
        }

        public bool ContainsCardType(Guid cardTypeID)
        {
            // An empty scope means all card types match. BinarySearch relies on the list being
            // kept sorted by PopulateCardTypeScope.
            return m_cardTypeScope.Count == 0 || m_cardTypeScope.BinarySearch(cardTypeID) >= 0;
        }

        private void PopulateCardTypeScope(Data.Metadata.SearchModel.Scope scope, Data.Metadata.IMetadataProvider cardDefs)
        {
            if (scope != null)
            {
                Data.Metadata.CardModel.Card cardType;

                if (scope.ScopeCardType.Count > 0 && scope.CardTypeEnabled)
                {
                    foreach (Data.Metadata.SearchModel.ScopeCardType sct in scope.ScopeCardType)
                    {
                        // Empty ids are skipped. CardFlags holds no type-independent flag (None here), so
                        // every other card type in the scope is kept.
                        if (sct.CardTypeId == Guid.Empty)
                            continue;

                        cardType = cardDefs.GetCard(sct.CardTypeId);

                        if ((cardType.CardFlags & Data.Metadata.CardModel.CardFlags.None) == 0)
                            m_cardTypeScope.Add(sct.CardTypeId);
                    }
                }
            }

            // The sort is required by the BinarySearch in ContainsCardType; any later additions
            // must re-sort.
            m_cardTypeScope.Sort();
        }
    }
}
