/*
 * Holds one card type's part of an attributive search and moves it to and from its XML schema
 * form. LoadSchema fills the card type id, the AllCards flag and one new SectionQuery per schema
 * entry, and SaveSchema builds the schema object back from them. Accept walks the section queries
 * before the query itself.
 */
using System;
using CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    /// <summary>
    /// The section queries of one card type in an attributive search; with AllCards every card of
    /// the type is found.
    /// </summary>
    public sealed class CardTypeQuery : SearchObject
    {
        private readonly SearchObjectCollection<SectionQuery> sectionQueries;

        public CardTypeQuery()
        {
            sectionQueries = new SearchObjectCollection<SectionQuery>(this);
        }

        public Guid CardTypeId { get; set; }

        public bool AllCards { get; set; }

        public SearchObjectCollection<SectionQuery> SectionQueries
        {
            get { return sectionQueries; }
        }

        public override void Accept(SearchObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // When PreVisit declines, neither the section queries nor this node are visited;
            // otherwise the children come first and this node last.
            if (visitor.PreVisit(this))
            {
                SectionQueries.Accept(visitor);
                visitor.Visit(this);
            }
        }

        internal void LoadSchema(CardTypeQueryType queryDef)
        {
            CardTypeId = SchemaHelper.GetGuid(queryDef.CardTypeID);
            // An unspecified flag leaves AllCards as it was, which is false on a new query.
            if (queryDef.AllCardsSpecified)
                AllCards = queryDef.AllCards;

            if (queryDef.SectionQuery != null)
            {
                foreach (Xml.Schemas.SectionQuery sectionQueryDef in queryDef.SectionQuery)
                {
                    var sectionQuery = new SectionQuery();
                    sectionQuery.LoadSchema(sectionQueryDef);
                    SectionQueries.Add(sectionQuery);
                }
            }
        }

        internal CardTypeQueryType SaveSchema()
        {
            var queryDef = new CardTypeQueryType();
            queryDef.CardTypeID = SchemaHelper.GetGuid(CardTypeId);
            queryDef.AllCards = AllCards;
            // Specified follows the value, so a false flag is written as absent and is read back
            // as the default false.
            queryDef.AllCardsSpecified = AllCards;

            // With no section queries the array stays null, which LoadSchema skips over.
            if (SectionQueries.Count > 0)
            {
                queryDef.SectionQuery = new Xml.Schemas.SectionQuery[SectionQueries.Count];
                for (int i = 0; i < SectionQueries.Count; i++)
                    queryDef.SectionQuery[i] = SectionQueries[i].SaveSchema();
            }

            return queryDef;
        }
    }
}
