/*
 * Builds query trees from expression nodes and checks the Transact-SQL text that the MS SQL script
 * generator writes for them. Print is the one path to text: each test hands it a finished tree and
 * compares the result with an exact expected string. The first test covers a SELECT with DISTINCT,
 * TOP, a left join, WHERE operators, GROUP BY and ORDER BY joined by EXCEPT, then DELETE, UPDATE
 * and the deviation aggregates. The second test checks that literals come out the same under a
 * culture that writes a decimal comma.
 */
using System;
using System.IO;
using System.Globalization;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.Data.Scripting.SqlQuery;
using Xunit;

namespace CalleFen.Platform.Data.Tests
{
    public class SqlQueryTests
    {
        /// <summary>
        /// Runs the generator with the SQL2008 options into a StringWriter. It turns "\r\n" into
        /// "\n" so the expected strings, written with "\n" only, match whichever line break the
        /// generator emits.
        /// </summary>
        private static string Print(QueryObject query)
        {
            var text = new StringWriter();
            new MsSqlQueryScriptGenerator(new MsSqlOptions(MsSqlVersions.SQL2008)).GenerateScript(text, query);
            return text.ToString().Replace("\r\n", "\n");
        }

        [Fact]
        public void QueryTreePrintsAsTransactSql()
        {
            // The two variables become the aliases of the joined tables; Property on them prints
            // as alias.[Name], for example t.[Name].
            var t = new VariableExpression("t");
            var u = new VariableExpression("u");
            // Traced through the expected text: the literal 10 after Distinct gives "DISTINCT TOP
            // 10", IsNull((object)0) gives ISNULL(u.[Hours], 0) inside AVG, and the Unicode
            // literal O'B% prints as N'O''B%' with its quote doubled. Each And wraps its left side
            // in one more pair of parentheses, hence the four opening ones. Equal(true) prints as
            // "= 1". Alias(null) in GROUP BY prints the bare expression without AS, and the null
            // fifth argument writes nothing between GROUP BY and ORDER BY.
            var select = new SelectExpression(
                new SelectClause(DistinctType.Distinct, new LiteralExpression(10), new[] {
                    t.Property("Name").Alias("Name"),
                    new AggregateExpression(AggregateExpressionKind.Average, false, u.Property("Hours").IsNull((object)0)).Alias("Hours") }),
                new FromClause(new FromClauseItem[] { new FromJoinClause(JoinType.LeftOuter,
                    new FromExpressionClause(new VariableExpression("[dbo].[tasks]").Alias("t")),
                    new FromExpressionClause(new VariableExpression("[dbo].[hours]").Alias("u")),
                    t.Property("ID").Equal(u.Property("TaskID"))) }),
                new WhereClause(t.Property("Name").Like(new LiteralExpression("O'B%") { IsUnicode = true }, null)
                    .And(t.Property("Hours").Between(new LiteralExpression(1), ExpressionBuilder.Parameter("Until")))
                    .And(t.Property("State").In(new Expression[] { new LiteralExpression(1), new LiteralExpression(2) }))
                    .And(t.Property("Hidden").BitwiseNot().Equal(true))),
                new GroupByClause(new[] { t.Property("Name").Alias(null) }),
                null,
                new OrderByClause(new[] { new OrderByClauseItem(new VariableExpression("[Hours]"), OrderType.Descending) }));
            // Each side of EXCEPT is put in parentheses that begin with a line break, and EXCEPT
            // follows the first closing parenthesis directly. A null literal prints as NULL, and a
            // select with null for every other clause prints its SELECT line alone.
            var except = new ExceptExpression(select, new SelectExpression(
                new SelectClause(DistinctType.None, null, new[] { new LiteralExpression(null).Alias("Name"), new LiteralExpression(0).Alias("Hours") }),
                null, null, null, null, null));

            Assert.Equal(
                "(\nSELECT DISTINCT TOP 10 t.[Name] AS [Name], AVG(ISNULL(u.[Hours], 0)) AS [Hours]" +
                "\nFROM [dbo].[tasks] AS [t]\nLEFT JOIN [dbo].[hours] AS [u] ON (t.[ID] = u.[TaskID])" +
                "\nWHERE ((((t.[Name] LIKE N'O''B%') AND (t.[Hours] BETWEEN 1 AND @Until)) AND (t.[State] IN (1, 2))) AND (~ t.[Hidden] = 1))" +
                "\nGROUP BY t.[Name]\nORDER BY [Hours] DESC)EXCEPT\n(\nSELECT NULL AS [Name], 0 AS [Hours])",
                Print(except));

            // DELETE names only the alias t and takes the table from its FROM clause; the
            // parameter "ID" prints as @ID.
            var delete = new DeleteExpression(new DeleteClause(t), new FromClause(new FromClauseItem[] {
                new FromExpressionClause(new VariableExpression("[dbo].[tasks]").Alias("t")) }), new WhereClause(t.Property("ID").Equal(ExpressionBuilder.Parameter("ID"))));
            Assert.Equal("\nDELETE t\nFROM [dbo].[tasks] AS [t]\nWHERE (t.[ID] = @ID)", Print(delete));

            // With a null FROM no FROM line is written. A string literal not marked IsUnicode
            // prints without the N prefix, as 'Done'.
            var update = new UpdateExpression(new UpdateClause(t, new[] {
                new UpdateClauseItem("[Name]", new LiteralExpression("Done")), new UpdateClauseItem("[Hours]", new LiteralExpression(0)) }),
                null, new WhereClause(t.Property("ID").Equal(ExpressionBuilder.Parameter("ID"))));
            Assert.Equal("\nUPDATE t\nSET [Name] = 'Done', [Hours] = 0\nWHERE (t.[ID] = @ID)", Print(update));

            var deviation = new SelectExpression(new SelectClause(DistinctType.None, null, new[] {
                new AggregateExpression(AggregateExpressionKind.StdDev, false, t.Property("Hours")).Alias("Dev"),
                new AggregateExpression(AggregateExpressionKind.StdDevP, false, t.Property("Hours")).Alias("DevP") }),
                null, null, null, null, null);
            // StdDev and StdDevP map to STDEV and STDEVP.
            Assert.Equal("\nSELECT STDEV(t.[Hours]) AS [Dev], STDEVP(t.[Hours]) AS [DevP]", Print(deviation));
        }

        [Fact]
        public void LiteralsPrintTheSameInACultureWithADecimalComma()
        {
            // de-DE writes 12.5 as "12,5", so the expected "12.5" shows that numbers are formatted
            // invariantly; the DateTime prints in quotes in ISO form with milliseconds. The old
            // culture is restored in finally so a failed assertion does not leave de-DE on the
            // thread for later tests.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var select = new SelectExpression(new SelectClause(DistinctType.None, null, new[] {
                    new LiteralExpression(12.5).Alias("Rate"), new LiteralExpression(new DateTime(2026, 12, 1, 9, 30, 0)).Alias("Since") }),
                    null, null, null, null, null);
                Assert.Equal("\nSELECT 12.5 AS [Rate], '2026-12-01T09:30:00.000' AS [Since]", Print(select));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
