/*
 * Loads a sample view request into the view model, checks its parts and its saved form, and runs
 * the SQL Server script generators over it. Each generator gets TestCards as metadata and SQL 2008
 * options and writes its script to a StringWriter, and the tests look for fragments of that text.
 * Variants of the view are made by string replacements on ViewXml before loading, which the Data
 * RuleTests theory also relies on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.Data.Scripting.View;
using Xunit;

namespace CalleFen.Platform.Data.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// One element over the MainInfo section, read as Main and joined to Performers as perf on
        /// InstanceID; it shows Subject and Hours, computes AvgHours from perf Hours, keeps rows
        /// whose Hours exceed the MinHours parameter with its value 4, and sorts by Subject.
        /// </summary>
        internal const string ViewXml =
            "<ViewRequest Version='2'>" +
            "<Columns><Column Name='Subject' Alias='Subject' Type='unistring' /><Column Name='Hours' Alias='Hours' Type='int' /><Column Name='AvgHours' Alias='AvgHours' Type='int' /></Columns>" +
            "<Elements><Element SectionTypeID='{33333333-0000-0000-0000-000000000001}'>" +
            "<SectionFields><SectionField Name='Subject' Alias='Subject' SectionAlias='Main' /><SectionField Name='Hours' Alias='Hours' SectionAlias='perf' /></SectionFields>" +
            "<ComputedFields><ComputedField Alias='AvgHours'><ComputationGroup Operation='Add' Type='int'><ComputationParts>" +
            "<Aggregation Function='Avg' Type='int' SectionAlias='Main' />" +
            "<ComputationPart Type='Simple'><DataItem SectionAlias='perf' Value='Hours' Type='int' /></ComputationPart>" +
            "</ComputationParts></ComputationGroup></ComputedField></ComputedFields>" +
            "<JoinDefs><JoinDef Alias='perf' Type='Regular' SectionID='{33333333-0000-0000-0000-000000000002}' SourceAlias='Main' SourceField='InstanceID' DestField='InstanceID' /></JoinDefs>" +
            "<ConditionGroup Operation='And'><Conditions><Condition Operation='GREATERTHAN'>" +
            "<ConditionItems><ConditionItem SectionAlias='perf' Type='int'>Hours</ConditionItem><ConditionItem IsParam='true' Type='int'>MinHours</ConditionItem></ConditionItems>" +
            "</Condition></Conditions></ConditionGroup>" +
            "</Element></Elements>" +
            "<Params><Param Alias='MinHours' Name='Minimum hours' Type='int' Value='4' /></Params>" +
            "<Sorting><DataSort SortColumn='Subject' Ascending='true' Order='0' /></Sorting>" +
            "</ViewRequest>";

        /// <summary>
        /// Returns a freshly loaded view on each call, so each caller gets its own instance.
        /// </summary>
        internal static View LoadView()
        {
            var view = new View();
            view.Load(XmlReader.Create(new StringReader(ViewXml)));
            return view;
        }

        [Fact]
        public void ViewLoadsAndSavesBack()
        {
            var view = LoadView();
            Assert.Equal(2, view.Version);
            Assert.Equal(new[] { "Subject", "Hours", "AvgHours" }, view.Columns.Select(c => c.Name));
            var element = view.Elements[0];
            Assert.Equal(TestCards.MainInfoId, element.SectionTypeId);
            // Function='Avg' loads as AggregateFunction.Average and is written back as Avg.
            Assert.Equal(AggregateFunction.Average, element.ComputedFields[0].ComputationGroup.ComputationPartsAggregation.Function);
            Assert.Equal(DataConditionOperation.GreaterThan, element.ConditionGroup.Conditions[0].Operation);
            Assert.Equal("MinHours", view.Parameters[0].Name);

            string xml = TestCards.ToXml(view.Save);
            Assert.Contains("Function=\"Avg\"", xml);
            Assert.Contains("Operation=\"GREATERTHAN\"", xml);
            var again = new View();
            again.Load(XmlReader.Create(new StringReader(xml)));
            // A view loaded from saved XML must save to the same text.
            Assert.Equal(xml, TestCards.ToXml(again.Save));
        }

        [Fact]
        public void ViewGeneratorsWriteTheViewProcedures()
        {
            var cards = new TestCards();
            var options = new MsSqlOptions(MsSqlVersions.SQL2008);
            var viewId = new Guid("55555555-0000-0000-0000-000000000001");
            // Loads a new view for each generator and returns the whole script as text.
            string Generate(IViewGenerator generator)
            {
                var text = new StringWriter();
                generator.GenerateScript(text, LoadView(), viewId);
                return text.ToString();
            }

            string standard = Generate(new MsSqlViewGenerator(cards, options));
            // Object names embed the view id in braces, so another viewId gives other procedure
            // and table names.
            Assert.Contains("CREATE PROCEDURE [dvsp_view_{55555555-0000-0000-0000-000000000001}_standart_hierarchy]", standard);
            // The parameter's Value becomes the procedure parameter's default.
            Assert.Contains(",@MinHours int = 4", standard);
            Assert.Contains("FROM [dbo].[dvtable_{33333333-0000-0000-0000-000000000001}] AS [Main]", standard);
            // The joined section is read through its dvview_ object, and the ON clause pairs the
            // join's SourceField with its DestField.
            Assert.Contains("LEFT JOIN [dbo].[dvview_{33333333-0000-0000-0000-000000000002}] AS [perf] ON (Main.[InstanceID] = perf.[InstanceID])", standard);
            // Both sides of the comparison are cast to the condition items' type, int.
            Assert.Contains("(CAST(perf.[Hours] AS int) > CAST(@MinHours AS int))", standard);
            Assert.Contains("AVG(CAST(perf.[Hours] AS int)) AS [Data]", standard);
            Assert.Contains("ORDER BY [Subject] ASC", standard);

            string keyset = Generate(new MsSqlKeysetGenerator(cards, options));
            Assert.Contains("CREATE TABLE [dvtable_view_{55555555-0000-0000-0000-000000000001}_keyset]", keyset);
            Assert.Contains("CREATE PROCEDURE [dvsp_view_{55555555-0000-0000-0000-000000000001}_keyset_prepare_simple]", keyset);

            // With false the digest writes the bare column name in its ORDER BY; with true its
            // names carry the archive suffix.
            Assert.Contains("ORDER BY Subject ASC", Generate(new MsSqlDigestGenerator(cards, options, false)));
            Assert.Contains("_keyset_use_archive]", Generate(new MsSqlDigestGenerator(cards, options, true)));
        }

        [Fact]
        public void DigestOfAViewWithoutSortingsNumbersItsRows()
        {
            var view = new View();
            // Removing the Sorting element leaves the view with no sort columns.
            view.Load(XmlReader.Create(new StringReader(ViewXml.Replace("<Sorting><DataSort SortColumn='Subject' Ascending='true' Order='0' /></Sorting>", ""))));
            var text = new StringWriter();
            new MsSqlDigestGenerator(new TestCards(), new MsSqlOptions(MsSqlVersions.SQL2008), true)
                .GenerateScript(text, view, new Guid("55555555-0000-0000-0000-000000000001"));

            // ROW_NUMBER needs an ORDER BY in its OVER clause even when the view sorts by nothing
            Assert.Contains("ROW_NUMBER() OVER (ORDER BY (SELECT NULL)) AS _Order", text.ToString());
            Assert.DoesNotContain("OVER ()", text.ToString());
        }

        [Fact]
        public void OnlyATodayDateParameterCoversItsWholeDay()
        {
            // A LESSEQUAL condition on DueDate against a parameter; {0} is filled with the
            // parameter name, giving one condition for Until and one for Today.
            string condition = "<Condition Operation='LESSEQUAL'><ConditionItems><ConditionItem SectionAlias='Main' Type='datetime'>DueDate</ConditionItem>" +
                "<ConditionItem IsParam='true' Type='datetime'>{0}</ConditionItem></ConditionItems></Condition>";
            var view = new View();
            // The two conditions go after the existing one and the two parameters after MinHours;
            // Until has a fixed value, while Today carries the Today context word.
            view.Load(XmlReader.Create(new StringReader(ViewXml
                .Replace("</Conditions>", string.Format(condition, "Until") + string.Format(condition, "Today") + "</Conditions>")
                .Replace("</Params>", "<Param Alias='Until' Name='Until' Type='datetime' Value='2020-01-31T00:00:00' />" +
                    "<Param Alias='Today' Name='Today' Type='datetime' ContextWord='Today' Flags='1' /></Params>"))));
            var text = new StringWriter();
            new MsSqlViewGenerator(new TestCards(), new MsSqlOptions(MsSqlVersions.SQL2008))
                .GenerateScript(text, view, new Guid("55555555-0000-0000-0000-000000000001"));

            // a plain date is compared as given; the Today context word gets the rest of its day
            Assert.Contains("<= CAST(@Until AS datetime))", text.ToString());
            // 86399 is one second short of a day (24 × 60 × 60 = 86400), so a Today value at
            // 00:00:00 is compared as 23:59:59 of that day, while Until at 00:00:00 excludes any
            // later time on its own day.
            Assert.Contains("<= DATEADD(ss, 86399, CAST(@Today AS datetime))", text.ToString());
        }
    }
}
