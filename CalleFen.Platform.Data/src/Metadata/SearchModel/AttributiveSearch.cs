/*
 * Models an attributive search as an ordered list of card type queries, loaded from and saved to
 * the SearchAttributiveSearch schema type and walked by a SearchObjectVisitor. LoadSchema builds
 * one CardTypeQuery per schema entry and appends it. SaveSchema turns the queries back into an
 * array in the same order.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    public sealed class AttributiveSearch : SearchObject
    {
        #region fields

        private readonly SearchObjectCollection<CardTypeQuery> cardTypeQueries;

        #endregion

        #region constructors

        public AttributiveSearch()
        {
            cardTypeQueries = new SearchObjectCollection<CardTypeQuery>(this);
        }

        #endregion

        #region properties

        public SearchObjectCollection<CardTypeQuery> CardTypeQueries
        {
            get { return cardTypeQueries; }
        }

        #endregion

        #region SearchObject overrides

        /// <summary>
        /// Children are visited before Visit(this), so the visitor sees every query ahead of the
        /// search itself. A false PreVisit skips both.
        /// </summary>
        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            if (visitor.PreVisit(this))
            {
                CardTypeQueries.Accept(visitor);
                visitor.Visit(this);
            }
        }

        #endregion

        #region private members

        internal void LoadSchema(SearchAttributiveSearch attributiveSearch)
        {
            // A null array means no queries. Existing entries are kept, because queries are only
            // appended.
            if (attributiveSearch.CardTypeQuery != null)
            {
                foreach (CardTypeQueryType queryDef in attributiveSearch.CardTypeQuery)
                {
                    var query = new CardTypeQuery();
                    query.LoadSchema(queryDef);
                    CardTypeQueries.Add(query);
                }
            }
        }

        internal SearchAttributiveSearch SaveSchema()
        {
            var attributiveSearch = new SearchAttributiveSearch();

            // With no queries the array stays null, so the element is omitted. LoadSchema reads
            // that back as an empty list.
            if (CardTypeQueries.Count > 0)
            {
                attributiveSearch.CardTypeQuery = new CardTypeQueryType[CardTypeQueries.Count];
                for (int i = 0; i < CardTypeQueries.Count; i++)
                {
                    attributiveSearch.CardTypeQuery[i] = CardTypeQueries[i].SaveSchema();
                }
            }

            return attributiveSearch;
        }

        #endregion
    }
}
