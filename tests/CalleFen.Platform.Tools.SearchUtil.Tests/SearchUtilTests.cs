/*
 * Drives the search utility's connection dialog, settings dialog and SearchBuilder against a TDS
 * server started on a loopback port, and checks the SQL text that each search description turns
 * into. The constructor starts the server and builds a connection string to it, and Dispose stops
 * the server and deletes its log file; xUnit makes a new instance per test, so each test gets its
 * own server. Connect builds the builder a test works with, and Text joins every command of the
 * resulting search into one string that the assertions scan for fragments. Private dialog handlers
 * and Main's section parser are reached by reflection through Invoke.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Stubs.SqlServer;
using Xunit;

namespace CalleFen.Platform.Tools.SearchUtil.Tests
{
	/// <summary>
	/// SearchUtil's jobs against the SQL Server stand-in, started on a free port with its sample
	/// database CardDB (card types Task and Contract).
	/// </summary>
	public sealed class SearchUtilTests : IDisposable
	{
		private static readonly Guid TaskMainInfo = new Guid("{6A1C8E52-31D4-4B7A-9C0E-2F5D8B6A7C11}");
		private static readonly Guid ContractItems = new Guid("{0C3F9D27-8E61-4F25-B1A4-7D2E5C9B3A13}");
		private static readonly Guid Instance = new Guid("{11111111-2222-3333-4444-555555555555}");

		/// <summary>
		/// One search with both parts: an attributive query on one section of the Task card type,
		/// ANDing a CONTAINS on Subject with Priority above 2, and a full-text query; its Limit of
		/// 50 is the TOP 50 the tests look for.
		/// </summary>
		private const string TaskSearch =
			"<Search Limit=\"50\"><AttributiveSearch>" +
			"<CardTypeQuery CardTypeID=\"{6A1C8E52-31D4-4B7A-9C0E-2F5D8B6A7C01}\"><SectionQuery SectionTypeID=\"{6A1C8E52-31D4-4B7A-9C0E-2F5D8B6A7C11}\">" +
			"<ConditionGroup Operation=\"AND\">" +
			"<Condition Op=\"CONTAINS\"><Field FieldType=\"Unistring\">Subject</Field><Value>report</Value></Condition>" +
			"<Condition Op=\"GREATERTHAN\"><Field FieldType=\"Int\">Priority</Field><Value>2</Value></Condition>" +
			"</ConditionGroup></SectionQuery></CardTypeQuery></AttributiveSearch>" +
			"<FulltextSearch QueryString=\"annual report\" Mode=\"Cards\"/></Search>";

		/// <summary>
		/// A bare condition group with no SectionQuery element around it; Deserialize still yields
		/// a SectionQuery from it, which goes to the three-argument GetSqlScript together with an
		/// explicit section type and instance.
		/// </summary>
		private const string ItemsConditions =
			"<ConditionGroup Operation=\"AND\"><Condition Op=\"EQUALS\"><Field FieldType=\"Unistring\">Title</Field>" +
			"<Value>Chair</Value></Condition></ConditionGroup>";

		private readonly TdsServer server;
		private readonly string connectionString;
		private readonly string logFile = Path.GetTempFileName();

		public SearchUtilTests()
		{
			// Port 0 lets the system pick a free port, read back below through server.Port; the
			// data folder beside the test assembly is the server's data directory.
			server = new TdsServer(IPAddress.Loopback, 0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), logFile);
			server.Start();
			// The address uses the host,port form that SQL Server connection strings take for a
			// port other than the default.
			connectionString = SqlHelper.GenerateConnectionString("127.0.0.1," + server.Port, "CardDB", false, "sa", "secret");
		}

		public void Dispose()
		{
			server.Dispose();
			// GetTempFileName creates the file at once, so it exists even if the server never
			// wrote to it, and deleting it here leaves no temp file behind.
			File.Delete(logFile);
		}

		[Fact]
		public void ConnectLoadsTheCardDatabaseAndRefusesAnotherDatabase()
		{
			using (OpenConnection dialog = new OpenConnection(connectionString))
			{
				// Calls the OK button's private click handler with the dialog as sender, which
				// connects and fills DbInfo without the form ever being shown.
				Invoke(dialog, "cmdOK_Click");

				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("CardDB", dialog.DbInfo.Name);
				Assert.Equal(11, dialog.DbInfo.SqlVersion);
				Assert.Equal(1033, dialog.DbInfo.Lcid);
				// The card names are sorted, so the check does not depend on the order in which
				// the database returns the card types.
				Assert.Equal(new[] { "Contract", "Task" }, dialog.DbInfo.CardDefs.Cards.Select(c => c.Name).OrderBy(n => n));
				Assert.True(dialog.DbInfo.FTIndexedSections.ContainsKey(TaskMainInfo));
			}

			// Pointing the same connection at master makes the DatabaseParameters constructor
			// itself throw ApplicationException with the invalid-database message.
			ApplicationException error = Assert.Throws<ApplicationException>(
				() => new DatabaseParameters(connectionString.Replace("CardDB", "master")));
			Assert.Equal(Resources.Err_InvalidDatabase, error.Message);
		}

		[Fact]
		public void SettingsChangeTheScripts()
		{
			SearchBuilder builder = Connect();
			using (Settings dialog = new Settings(true))
			{
				// The dialog only carries the values here: they are copied into the builder by
				// hand, and the dialog is disposed before any script is built.
				dialog.PreviewScripts = false;
				dialog.FulltextScripts = false;
				dialog.TopNumber = 7;
				builder.ForPreview = dialog.PreviewScripts;
				builder.FulltextEnabled = dialog.FulltextScripts;
				builder.UseInflection = dialog.UseInflection;
				builder.TopNumber = dialog.TopNumber;
			}

			// With preview and full text both off, the script has no CONTAINS filter and no TOP
			// 50, and it includes an existence check on the result table that yields 1 or 0.
			string sql = Text(builder.GetSqlScript(TaskSearch));
			Assert.DoesNotContain("CONTAINS(", sql);
			Assert.DoesNotContain("SELECT TOP 50", sql);
			Assert.Contains("SELECT CASE WHEN EXISTS(SELECT [InstanceID] FROM [dbo].[#dvsys_search]) THEN 1 ELSE 0 END", sql);
			// For a section query that has no Limit of its own, TopNumber 7 becomes the TOP of the
			// row select.
			Assert.Contains("SELECT DISTINCT TOP 7 tSec.[RowID]", Text(builder.GetSqlScript(Deserialize(ItemsConditions), ContractItems, Instance)));
		}

		[Fact]
		public void TranslatesASearch()
		{
			SearchBuilder builder = Connect();

			// The init script creates the temporary result table that the search scripts fill and
			// read.
			Assert.Contains("CREATE TABLE [dbo].[#dvsys_search]", builder.GetInitScript());
			string sql = Text(builder.GetSqlScript(TaskSearch));
			// Each full-text word becomes a prefix term ORed with its inflectional forms, and the
			// words are ANDed, so "annual report" gives two such groups.
			Assert.Contains("WHERE CONTAINS(tInst.[Description], '(\"annual*\" OR formsof (inflectional, \"annual\")) AND (\"report*\" OR formsof (inflectional, \"report\"))')", sql);
			Assert.Contains("FROM [dbo].[dvtable_{6A1C8E52-31D4-4B7A-9C0E-2F5D8B6A7C11}] tSec0 WITH(NOLOCK)", sql);
			// CONTAINS on a string field becomes a LIKE over a pattern built by a database
			// function, with # as the escape character.
			Assert.Contains("WHERE ((tSec0.[Subject] LIKE [dbo].[dvfn_search_get_pattern](N'report', 0, '#') ESCAPE '#')", sql);
			Assert.Contains("AND (tSec0.[Priority] > 2)", sql);
			Assert.Contains("SELECT TOP 50 tInst.[InstanceID], tInst.[Description], tCardDefs.[Alias]", sql);

			// Under And the attribute step narrows the full-text rows; under Or, or alone, it adds rows.
			Assert.Contains("SET [Enabled] = 1", sql);
			// CombineResults="OR" is inserted right after the element name, so the same search is
			// combined with OR instead.
			Assert.DoesNotContain("SET [Enabled] = 1", Text(builder.GetSqlScript(TaskSearch.Replace("<Search ", "<Search CombineResults=\"OR\" "))));
			// Cutting the text at <FulltextSearch and closing the Search element leaves only the
			// attributive part.
			string attributesOnly = Text(builder.GetSqlScript(TaskSearch.Substring(0, TaskSearch.IndexOf("<FulltextSearch")) + "</Search>"));
			Assert.Contains("SELECT tSec0Inst.[InstanceID], tSec0Inst.[SDID]", attributesOnly);
			Assert.DoesNotContain("SET [Enabled] = 1", attributesOnly);
		}

		[Fact]
		public void LimitsASearchToTheFoldersOfItsScope()
		{
			// The folder with IncludeSubFolders is selected through a CAST, while the other is
			// inserted as a single row; the GUIDs come out in lower case, and shortcuts are joined
			// on their parent row and excluded when Deleted is not 0.
			string sql = Text(Connect().GetSqlScript("<Search><Scope><Folders Enabled=\"true\">" +
				"<Folder IncludeSubFolders=\"true\">{AAAAAAAA-0000-0000-0000-000000000002}</Folder>" +
				"<Folder>{AAAAAAAA-0000-0000-0000-000000000003}</Folder></Folders></Scope></Search>"));
			Assert.Contains("SELECT CAST('aaaaaaaa-0000-0000-0000-000000000002' AS uniqueidentifier)", sql);
			Assert.Contains("INSERT @ScopeFolders ([RowID]) VALUES ('aaaaaaaa-0000-0000-0000-000000000003')", sql);
			Assert.Contains("JOIN @ScopeFolders tScope ON tScope.[RowID] = tShortcuts.[ParentRowID]", sql);
			Assert.Contains("AND ISNULL(tShortcuts.[Deleted], 0) = 0", sql);
		}

		[Fact]
		public void TranslatesASectionQueryAndItsBareBody()
		{
			SearchBuilder builder = Connect();

			// The instance GUID is written as a literal in the WHERE clause, and the table is the
			// one for the section passed in.
			string bare = Text(builder.GetSqlScript(Deserialize(ItemsConditions), ContractItems, Instance));
			Assert.Contains("FROM [dbo].[dvtable_{0C3F9D27-8E61-4F25-B1A4-7D2E5C9B3A13}] tSec WITH(NOLOCK)", bare);
			Assert.Contains("WHERE tSec.[InstanceID] = '11111111-2222-3333-4444-555555555555'", bare);
			Assert.Contains("(tSec.[Title] = N'Chair')", bare);

			// A tree condition expands the given row into its subtree first.
			string full = Text(builder.GetSqlScript(Deserialize(
				"<SectionQuery SectionTypeID=\"\"><Options Limit=\"5\"/><ConditionGroup Operation=\"AND\"><Condition Op=\"ISCHILDOF\">" +
				"<Field FieldType=\"UniqueId\">RowID</Field><Value>{AAAAAAAA-0000-0000-0000-000000000001}</Value></Condition>" +
				"</ConditionGroup></SectionQuery>"), ContractItems, Instance));
			// The start row enters @Table0 at level 0, and the tTree join follows ParentTreeRowID
			// from rows already found.
			Assert.Contains("INSERT @Table0 ([RowID], [Level]) VALUES ('aaaaaaaa-0000-0000-0000-000000000001', 0)", full);
			Assert.Contains("JOIN tTree ON tRow.[ParentTreeRowID] = tTree.[RowID]", full);
			// The Options Limit of 5 shows up as TOP 5.
			Assert.Contains("SELECT DISTINCT TOP 5 tSec.[RowID]", full);
			Assert.Contains("(tSec.[RowID] IN(SELECT [RowID] FROM @Table0))", full);
		}

		[Fact]
		public void DateVariantKeepsItsFormatInACultureOfAnotherTimeSeparator()
		{
			// Only the time separator differs from the invariant culture, so output that followed
			// the current culture would show 14.03.09 instead of 14:03:09.
			CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone(), saved = Thread.CurrentThread.CurrentCulture;
			culture.DateTimeFormat.TimeSeparator = ".";
			Thread.CurrentThread.CurrentCulture = culture;
			try
			{
				Assert.Equal("2013-05-07T14:03:09.120", ConvertHelper.SerializeVariant(new DateTime(2013, 5, 7, 14, 3, 9, 120)));
			}
			finally
			{
				// Restored in finally, so a failed assertion does not leave the altered culture on
				// the thread for later tests.
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}

		/// <summary>The builder as Main makes it after connecting.</summary>
		private SearchBuilder Connect()
		{
			// ForPreview starts true, so a test that wants the non-preview script has to turn it
			// off itself.
			return new SearchBuilder(new DatabaseParameters(connectionString)) { ForPreview = true };
		}

		private static SectionQuery Deserialize(string text)
		{
			// Main is created only to reach its private DeserializeSection through Invoke, and it
			// is disposed right after parsing.
			using (Main main = new Main())
			{
				return (SectionQuery)Invoke(main, "DeserializeSection", text);
			}
		}

		private static string Text(SearchImpl search)
		{
			// The command texts are joined with newlines, so a fragment is found in any command
			// but not across two of them.
			return String.Join(Environment.NewLine, search.Commands.Select(c => c.Text));
		}

		private static object Invoke(Form form, string method, params object[] args)
		{
			MethodInfo info = form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
			// With no extra arguments, the method is called as an event handler with (form,
			// EventArgs.Empty); otherwise the arguments are passed as given. GetMethod finds only
			// non-public instance methods.
			return info.Invoke(form, args.Length > 0 ? args : new object[] { form, EventArgs.Empty });
		}
	}
}
