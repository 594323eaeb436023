/*
 * Loads search XML into the search model, checks how its attributes map onto properties and enums,
 * and saves it back. Round trips go through SaveSchema, whose result Serialize writes with
 * XmlSerializer via TestCards.ToXml, and Load reads that text again. Saved output is compared with
 * a second save rather than with the input, because short forms such as Op='EQ' are written back
 * in a long form.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CalleFen.Platform.Data.Metadata.SearchModel;
using Xunit;

namespace CalleFen.Platform.Data.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// A section query over MainInfo with an OR group of two conditions, a join to Performers
        /// named perf and one parameter; it is loaded alone and nested inside SearchXml so both
        /// load paths can be compared.
        /// </summary>
        private const string SectionQueryXml =
            "<SectionQuery SectionTypeID='{33333333-0000-0000-0000-000000000001}' Operation='ANDNOT'>" +
            "<Options Limit='10' />" +
            "<ConditionGroup Operation='OR'>" +
            "<Condition Op='EQ' SectionAlias='perf'><Field FieldType='Int' SubType='Integer'>Hours</Field><Value>8</Value></Condition>" +
            "<Condition Op='BETWEEN' Parameter='true' ParameterName='Due' ParameterID='{66666666-0000-0000-0000-000000000001}'>" +
            "<Field FieldType='DateTime'>DueDate</Field><Value>2020-01-01</Value><Value>2020-12-31</Value></Condition>" +
            "</ConditionGroup>" +
            "<JoinSections><JoinSection ID='{33333333-0000-0000-0000-000000000002}' Name='perf' WithField='InstanceID' SectionField='InstanceID'>" +
            "<ReturnFields><Field>Hours</Field></ReturnFields></JoinSection></JoinSections>" +
            "<Params><Param Alias='Due' Name='Due date' Type='datetime' /></Params>" +
            "<ReturnFields><Field>Subject</Field></ReturnFields>" +
            "</SectionQuery>";

        private static readonly string SearchXml =
            "<Search Limit='50' CombineResults='OR' SearchLinkedHops='2' LinkTypes='3'>" +
            "<AttributiveSearch><CardTypeQuery CardTypeID='{22222222-0000-0000-0000-000000000001}'>" + SectionQueryXml +
            "</CardTypeQuery><CardTypeQuery CardTypeID='{22222222-0000-0000-0000-000000000002}' AllCards='true' /></AttributiveSearch>" +
            "<FulltextSearch QueryString='report' Mode='Cards' />" +
            "</Search>";

        /// <summary>
        /// Generic so the XmlSerializer is built for the schema's static type T.
        /// </summary>
        private static string Serialize<T>(T schema) =>
            TestCards.ToXml(w => new XmlSerializer(typeof(T)).Serialize(w, schema));

        [Fact]
        public void SearchAndSectionQueriesLoadAndSaveBack()
        {
            var search = new SearchQuery();
            search.Load(XmlReader.Create(new StringReader(SearchXml)));
            Assert.Equal(50, search.Limit);
            Assert.Equal(SearchCombineResults.Or, search.CombineResults);
            // SearchLinkedHops in the XML becomes IncludeLinkedCards.
            Assert.Equal(2, search.IncludeLinkedCards);
            var cardTypeQuery = search.AttributiveSearch.CardTypeQueries[0];
            Assert.Equal(TestCards.CardId, cardTypeQuery.CardTypeId);
            Assert.True(search.AttributiveSearch.CardTypeQueries[1].AllCards);
            var query = cardTypeQuery.SectionQueries[0];
            Assert.Equal(SectionQueryOperation.AndNot, query.Operation);
            Assert.Equal(10, query.Limit);
            Assert.Equal(ConditionGroupOperation.Or, query.ConditionGroup.Operation);
            var hours = query.ConditionGroup.Conditions[0];
            // Op='EQ' and SubType='Integer' load as ConditionOperation.Equals and
            // FieldSubtype.Int.
            Assert.Equal(ConditionOperation.Equals, hours.Operation);
            Assert.Equal(FieldSubtype.Int, hours.ConditionField.SubType);
            Assert.Equal(ConditionOperation.Between, query.ConditionGroup.Conditions[1].Operation);
            // A BETWEEN condition keeps both of its Value elements, in document order.
            Assert.Equal(new[] { "2020-01-01", "2020-12-31" }, query.ConditionGroup.Conditions[1].Value);
            Assert.Equal("perf", query.JoinSections[0].Name);
            Assert.Equal(TestCards.PerformersId, query.JoinSections[0].ID);
            Assert.Equal(new[] { "Hours" }, query.JoinSections[0].ReturnFields);
            // Loading links each join section back to the query that holds it.
            Assert.Same(query, query.JoinSections[0].Parent);

            string saved = Serialize(search.SaveSchema());
            var again = new SearchQuery();
            again.Load(XmlReader.Create(new StringReader(saved)));
            // The second save must equal the first: one round trip settles the written form, which
            // spells the operations EQUALS and ANDNOT.
            Assert.Equal(saved, Serialize(again.SaveSchema()));
            Assert.Contains("Op=\"EQUALS\"", saved);
            Assert.Contains("Operation=\"ANDNOT\"", saved);

            // a limit of 100 comes back as 100 under another MaxLimit
            var limited = new SearchQuery { MaxLimit = 500 };
            // The XML comes from a query saved with Limit 100 and is loaded into a fresh query
            // whose MaxLimit is set before Load.
            limited.Load(XmlReader.Create(new StringReader(Serialize(new SearchQuery { MaxLimit = 500, Limit = 100 }.SaveSchema()))));
            Assert.Equal(100, limited.Limit);

            // a limit of 0 does not lift the MaxLimit cap
            var zero = new SearchQuery { MaxLimit = 500 };
            zero.Load(XmlReader.Create(new StringReader("<Search Limit='0' />")));
            // Limit 0 is replaced by the MaxLimit, here 500.
            Assert.Equal(500, zero.Limit);

            var sectionQuery = new SectionQuery();
            sectionQuery.Load(XmlReader.Create(new StringReader(SectionQueryXml)));
            // A section query loaded alone must save exactly like the same query loaded inside a
            // search.
            Assert.Equal(Serialize(query.SaveSchema()), Serialize(sectionQuery.SaveSchema()));

            // a parameter's flags are saved with it
            sectionQuery.QueryParameters[0].Flags = SearchParameterFlags.ContextWord;
            var reloaded = new SectionQuery();
            reloaded.Load(XmlReader.Create(new StringReader(Serialize(sectionQuery.SaveSchema()))));
            // Flags set after loading survive a save and a reload.
            Assert.Equal(SearchParameterFlags.ContextWord, reloaded.QueryParameters[0].Flags);
        }
    }
}
