/*
 * Checks the SQL Server naming and type rules that scripts are built on, then the errors raised
 * for broken view XML. Each test builds MsSqlOptions for a server version and calls the rules or
 * helpers directly. The theory edits the shared view XML from ViewTests and expects script
 * generation against TestCards to fail with an exact message.
 */
using System;
using System.IO;
using System.Xml;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.Data.Scripting.View;
using Xunit;
using DbDataType = CalleFen.Platform.Data.Metadata.DatabaseModel.DbDataType;
using FieldSubtype = CalleFen.Platform.Data.Metadata.SearchModel.FieldSubtype;

namespace CalleFen.Platform.Data.Tests
{
    public class RuleTests
    {
        [Fact]
        public void NamingRulesBuildServerObjectNames()
        {
            var rules = new MsSqlOptions(MsSqlVersions.SQL2008).NamingRules;
            // Flags combine into suffixes: UserDependent | Archive gives "_userdependent_archive"
            // after the braced, lower-case section id, while Main in the next assertion adds no
            // suffix.
            Assert.Equal("[dvtable_{33333333-0000-0000-0000-000000000001}_userdependent_archive]",
                rules.GetSectionTableName("Platform", TestCards.MainInfoId, SectionTableType.UserDependent | SectionTableType.Archive));
            Assert.Equal("[dvtable_{33333333-0000-0000-0000-000000000001}]", rules.GetSectionTableName("Platform", TestCards.MainInfoId, SectionTableType.Main));
            // The "View_" part of the name is not carried over, and the module picks the procedure
            // prefix: Reports gives dvrep_ and Platform gives dvsys_, with the name lower-cased
            // and the true flag adding "_archive".
            Assert.Equal("[dvview_Tasks]", rules.GetViewName("System", "View_Tasks"));
            Assert.Equal("[dvrep_get_archive]", rules.GetProcName("Reports", "Get", true));
            Assert.Equal("[dvsys_get]", rules.GetProcName("Platform", "Get", false));
            // The table name comes back qualified with the [dbo] schema.
            Assert.Equal("[dbo].[dvsys_sessions]", rules.GetDatabaseObjectFullName("System", rules.GetTableName("System", "Sessions")));
        }

        [Fact]
        public void FieldTypesMapToServerTypes()
        {
            Assert.Equal(DbDataType.String, ConvertHelper.GetDataType(FieldType.Unistring, FieldSubtype.None));
            // The subtype overrides the field type: a Unistring with subtype Int maps to Int, not
            // String, and a plain String field maps to the non-Unicode AnsiString.
            Assert.Equal(DbDataType.Int, ConvertHelper.GetDataType(FieldType.Unistring, FieldSubtype.Int));
            Assert.Equal(DbDataType.AnsiString, ConvertHelper.GetDataType(FieldType.String));
            Assert.Equal(DbDataType.Guid, ConvertHelper.GetDataType(FieldType.RefCardId));

            var sql2008 = new MsSqlOptions(MsSqlVersions.SQL2008);
            var sql2000 = new MsSqlOptions(MsSqlVersions.SQL2000);
            // One DbDataType can differ by server version: Date becomes date on SQL 2008 but
            // datetime on SQL 2000, and the fourth argument gives the length in nvarchar(256).
            Assert.Equal("date", MsSqlTypeName.Create(DbDataType.Date, 0, 0, 0, sql2008).ToString());
            Assert.Equal("datetime", MsSqlTypeName.Create(DbDataType.Date, 0, 0, 0, sql2000).ToString());
            Assert.Equal("nvarchar(256)", MsSqlTypeName.Create(DbDataType.String, 0, 0, 256, sql2008).ToString());
            Assert.Equal("ntext", MsSqlTypeName.Create(DbDataType.Text, 0, 0, 0, sql2000).ToString());

            // ParseValue drops the quotes around the literal before converting, so the message
            // names abc; a failed conversion surfaces as InvalidCastException.
            var error = Assert.Throws<InvalidCastException>(() => ConvertHelper.ParseValue("'abc'", DbDataType.Int));
            Assert.Equal("Can't convert data from abc to Int.", error.Message);
        }

        /// <summary>
        /// Each row swaps one fragment of the view XML: a field name with a space, a join whose
        /// source is itself so perf refers back to perf, and a condition item pointing at an alias
        /// no join defines.
        /// </summary>
        [Theory]
        [InlineData("<SectionField Name='Subject' Alias='Subject' SectionAlias='Main' />", "<SectionField Name='Sub ject' Alias='Subject' SectionAlias='Main' />",
            "Unable to process column 'Subject'. Field name 'Sub ject' is invalid. Please specify correct field name or remove field.")]
        [InlineData("SourceAlias='Main'", "SourceAlias='perf'", "The view joins refer to each other in a cycle (perf ).")]
        [InlineData("SectionAlias='perf' Type='int'>Hours", "SectionAlias='nowhere' Type='int'>Hours", "Internal error. Can't find model that relates to join alias \"nowhere\".")]
        public void InvalidViewsAreRejectedWithTheirReason(string part, string replacement, string message)
        {
            var view = new View();
            // Loading accepts each broken view; the fault surfaces only when the script is
            // generated.
            view.Load(XmlReader.Create(new StringReader(ViewTests.ViewXml.Replace(part, replacement))));
            var generator = new MsSqlViewGenerator(new TestCards(), new MsSqlOptions(MsSqlVersions.SQL2008));
            var error = Assert.Throws<ArgumentException>(() => generator.GenerateScript(new StringWriter(), view, Guid.NewGuid()));
            Assert.Equal(message, error.Message);
        }
    }
}
