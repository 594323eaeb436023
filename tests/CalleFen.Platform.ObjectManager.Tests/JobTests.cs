/*
 * Drives the client object manager through a ServerSession and checks both what the client returns
 * and what it asked the server to do. xUnit builds a new instance for each test, so every test
 * gets its own session and Dispose releases it afterwards. Reads go through server.Session's card
 * and file managers and query factories. Effects are checked in server.Calls(name), which gives
 * the call text for a procedure, and in server.Log(), whose line order shows the order of calls.
 * Search queries are also turned into XML and loaded into the data layer's search model to check
 * that they keep their meaning across that boundary.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.StorageServer;
using Xunit;
using DataSearch = CalleFen.Platform.Data.Metadata.SearchModel;

namespace CalleFen.Platform.ObjectManager.Tests
{
	/// <summary>
	/// The client's jobs against the SQL Server stand-in: the connection, refused by the licence check,
	/// and each job right behind that check, through a session of the in-process storage server.
	/// </summary>
	public sealed class JobTests : IDisposable
	{
		/// <summary>
		/// Ids that the tests compare the session's data against: card type, sections, cards, a
		/// row, a file, views, a library and a stored result set.
		/// </summary>
		internal static readonly Guid OrderType = new Guid("{D1A0C1E0-0000-4000-8000-000000000001}");
		internal static readonly Guid MainInfo = new Guid("{D1A0C1E0-0000-4000-8000-000000000010}");
		internal static readonly Guid Lines = new Guid("{D1A0C1E0-0000-4000-8000-000000000011}");
		internal static readonly Guid Library = new Guid("{D1A0C1E0-0000-4000-8000-0000000000A1}");
		internal static readonly Guid OrderA = new Guid("{D1A0C1E0-0000-4000-8000-000000000051}");
		internal static readonly Guid OrderB = new Guid("{D1A0C1E0-0000-4000-8000-000000000052}");
		internal static readonly Guid Line2 = new Guid("{D1A0C1E0-0000-4000-8000-000000000062}");
		internal static readonly Guid TermsFile = new Guid("{D1A0C1E0-0000-4000-8000-000000000081}");
		internal static readonly Guid OrdersView = new Guid("{D1A0C1E0-0000-4000-8000-0000000000B1}");
		internal static readonly Guid OrderLinesView = new Guid("{D1A0C1E0-0000-4000-8000-0000000000B2}");
		internal static readonly Guid CyclingViewCopy = new Guid("{D1A0C1E0-0000-4000-8000-0000000000C1}");

		private readonly ServerSession server = new ServerSession();

		public void Dispose()
		{
			server.Dispose();
		}

		[Fact]
		public void ConnectingIsRefusedByTheLicence()
		{
			// The host is built from the session's own connection string, so the refusal that
			// follows comes from the licence and not from a wrong address.
			InProcessApplication host = server.HostFromConfiguration(server.ConnectionString);

			// The log length is taken before connecting. It must be the same after the refusal,
			// which shows the licence check fails before any call reaches the server.
			int logged = server.Log().Length;
			SessionManager manager = SessionManager.CreateInstance();
			manager.Connect("ConnectAddress=127.0.0.1;BaseName=ClientDB;Compression=False;LocaleID=1049", host);
			// Connect itself does not throw; the refusal, error code 2048, comes only when
			// CreateSession is called.
			StorageServerException error = Assert.Throws<StorageServerException>(() => manager.CreateSession());

			Assert.Equal(2048, error.ErrorCode); // InvalidLicense
			Assert.Equal(logged, server.Log().Length);

			// A password holding ';', in the quotes that the WinForms ConnectionString writes, is read whole.
			manager.Connect("BaseName=ClientDB;Password=\"a;b\"", host);
			Assert.Equal(2048, Assert.Throws<StorageServerException>(() => manager.CreateSession()).ErrorCode);
		}

		[Fact]
		public void CardDataGivesItsSectionsAndRows()
		{
			CardData card = server.Session.CardManager.GetCardData(OrderA);

			Assert.Equal(OrderType, card.Type.Id);
			Assert.Equal("Order 42", card.Description);
			Assert.Equal(new DateTime(2026, 3, 2, 9, 30, 0), card.CreateDate);
			// The FirstRow indexer gives the raw field value, compared here with the int 42.
			Assert.Equal(42, card.Sections[MainInfo].FirstRow["Number"]);
			// Rows come back in their stored order, Bolt before Nut.
			Assert.Equal(new[] { "Bolt", "Nut" }, card.Sections[Lines].Rows.Select(r => r.GetString("Name")));
			Assert.Equal(7, card.Sections[Lines].GetRow(Line2).GetInt32("Count"));
		}

		[Fact]
		public void ChangedRowIsSavedWithItsNewValue()
		{
			// Setting the indexer sends the change at once. The test expects exactly one call to
			// the section's row-set procedure, whose name ends with the section id in braces and
			// upper case (ToString("B").ToUpperInvariant()), carrying the row id and the new value
			// 9.
			RowData line = server.Session.CardManager.GetCardData(OrderA).Sections[Lines].GetRow(Line2);
			line["Count"] = 9;

			Assert.Equal(9, line["Count"]);
			string call = Assert.Single(server.Calls("dvsp_row_set_data_" + Lines.ToString("B").ToUpperInvariant()));
			Assert.Contains("@RowID=" + Line2, call);
			Assert.Contains("@Count=9", call);
		}

		[Fact]
		public void FileIsCreatedAndAStoredFileRead()
		{
			FileData created = server.Session.FileManager.CreateFile("Invoice.pdf");
			// CreateFile sends the new file's id, the name and the extension taken from that name
			// (.pdf) in one dvsys_file_create call.
			Assert.Contains("@FileID=" + created.Id + ", @Name=Invoice.pdf, @Ext=.pdf", Assert.Single(server.Calls("dvsys_file_create")));

			FileData terms = server.Session.FileManager.GetFile(TermsFile);
			Assert.Equal("Terms.txt", terms.Name);
			Assert.Equal(OrderA, terms.OwnerCardId);
			// The stored text ends in a newline, which ReadToEnd keeps.
			using (StreamReader reader = new StreamReader(terms.OpenReadStream()))
				Assert.Equal("Delivery within 30 days.\n", reader.ReadToEnd());
		}

		[Fact]
		public void SectionQueryAndSearchGiveTheXmlOfTheSearchModel()
		{
			// The top group is Or and holds one condition plus one nested group with a OneOf
			// condition. GetXml(null, true) turns the query into XML, which is loaded into the
			// data layer's SectionQuery to check what it means there.
			SectionQuery query = server.Session.CreateSectionQuery();
			query.SectionId = Lines;
			query.ConditionGroup.Operation = ConditionGroupOperation.Or;
			query.ConditionGroup.Conditions.AddNew("Name", FieldType.Unistring, ConditionOperation.StrEqualsInSensitive, "bolt");
			query.ConditionGroup.ConditionGroups.AddNew().Conditions.AddNew("Count", FieldType.Integer, ConditionOperation.OneOf, new[] { 5, 7 });

			DataSearch.SectionQuery sectionQuery = new DataSearch.SectionQuery();
			using (XmlReader reader = XmlReader.Create(new StringReader(query.GetXml(null, true))))
				sectionQuery.Load(reader);
			Assert.Equal(Lines, sectionQuery.SectionId);
			Assert.Equal(DataSearch.ConditionGroupOperation.Or, sectionQuery.ConditionGroup.Operation);
			DataSearch.Condition name = sectionQuery.ConditionGroup.Conditions.Single();
			Assert.Equal("Name", name.ConditionField.Name);
			// The case-insensitive string operation comes out as the data model's StrEquals. All
			// values come back as strings, so OneOf {5, 7} reads as {"5", "7"}.
			Assert.Equal(DataSearch.ConditionOperation.StrEquals, name.Operation);
			Assert.Equal(new[] { "bolt" }, name.Value);
			DataSearch.Condition count = sectionQuery.ConditionGroup.ConditionGroups.Single().Conditions.Single();
			Assert.Equal(DataSearch.ConditionOperation.OneOf, count.Operation);
			Assert.Equal(new[] { "5", "7" }, count.Value);

			SearchQuery search = server.Session.CreateSearchQuery();
			// A search query nests card type, then section, then condition group; its XML carries
			// the integer 40 as "40".
			search.AttributiveSearch.CardTypeQueries.AddNew(OrderType).SectionQueries.AddNew(MainInfo)
				.ConditionGroup.Conditions.AddNew("Number", FieldType.Integer, ConditionOperation.GreaterEqual, 40);

			DataSearch.SearchQuery searchQuery = new DataSearch.SearchQuery();
			using (XmlReader reader = XmlReader.Create(new StringReader(search.GetXml())))
				searchQuery.Load(reader);
			DataSearch.CardTypeQuery cardTypeQuery = searchQuery.AttributiveSearch.CardTypeQueries.Single();
			Assert.Equal(OrderType, cardTypeQuery.CardTypeId);
			DataSearch.Condition number = cardTypeQuery.SectionQueries.Single().ConditionGroup.Conditions.Single();
			Assert.Equal(DataSearch.ConditionOperation.GreaterEqual, number.Operation);
			Assert.Equal(new[] { "40" }, number.Value);
		}

		[Fact]
		public void FolderAndSearchViewsAreReadFromTheirSourcesWithEveryPage()
		{
			// A random folder id is enough: the test only checks that it reaches the view's
			// standart_simple procedure as @SourceID with @Type=0. A static read of a folder
			// stores no search results.
			Guid folderId = Guid.NewGuid();
			ViewReadRequest folder = server.Session.CardManager.GetViewRequestFromFolder(folderId);
			folder.ViewId = OrdersView;
			folder.CursorType = CursorType.Static;
			server.Session.CardManager.ReadViewData(folder);
			Assert.Contains("@Type=0, @SourceID=" + folderId, Assert.Single(server.Calls("[dvsp_view_" + OrdersView.ToString("B") + "_standart_simple]")));
			Assert.Empty(server.Calls("dvsys_search_store_results"));

			SearchQuery search = server.Session.CreateSearchQuery();
			search.AttributiveSearch.CardTypeQueries.AddNew(OrderType).SectionQueries.AddNew(MainInfo)
				.ConditionGroup.Conditions.AddNew("Number", FieldType.Integer, ConditionOperation.GreaterEqual, 40);
			ViewReadRequest found = server.Session.CardManager.GetViewRequestFromSearch(search.GetXml());
			found.ViewId = OrdersView;
			// With PageSize 1 and two matching cards, both rows still come back, so the read goes
			// through every page.
			found.PageSize = 1;
			InfoRowCollection rows = server.Session.CardManager.ReadViewData(found);
			Assert.Equal(new[] { "_InstanceID", "Description" }, rows.Fields);
			Assert.Equal(new[] { "Order 42", "Order 43" }, rows.Select(r => r.GetString("Description")));
			// the search's results are stored first, and the view reads them
			string[] log = server.Log();
			// Finds the results-storing call that lacks @Clear, and the view's keyset prepare
			// call. The last '='-split value of the first is the id the results were stored under,
			// and the prepare call must name it with @Type=2. InRange(stored, 0, read) also fails
			// if either call is missing, since FindIndex then gives -1.
			int stored = Array.FindIndex(log, l => l.Contains(" RPC dvsys_search_store_results ") && !l.Contains("@Clear"));
			int read = Array.FindIndex(log, l => l.Contains(" RPC dvsp_view_" + OrdersView.ToString("B") + "_keyset_prepare_simple "));
			Assert.InRange(stored, 0, read);
			Assert.Contains("@Type=2, @SourceID=" + log[stored].Split('=').Last() + ",", log[read]);
		}

		[Fact]
		public void CyclingViewCopyReadsTheResultsKeptUnderItsIdWithoutASearch()
		{
			// The id of the stored result set is used as the source directly, so only Order 43
			// comes back and no search results are stored.
			ViewReadRequest copy = server.Session.CardManager.GetViewRequestFromSearchResults(CyclingViewCopy);
			copy.ViewId = OrdersView;
			copy.CursorType = CursorType.Static;
			Assert.Equal(new[] { "Order 43" }, server.Session.CardManager.ReadViewData(copy).Select(r => r.GetString("Description")));
			Assert.Empty(server.Calls("dvsys_search_store_results"));
		}

		[Fact]
		public void StepReadWithASelectionGetsItsSelectedRowsAndTheirPage()
		{
			ViewReadRequest folder = server.Session.CardManager.GetViewRequestFromFolder(Guid.NewGuid());
			folder.ViewId = OrderLinesView;
			// A step read with page size 10. The second read passes the first cursor's id and the
			// selected key 11; the server answers with a new cursor, and the fetch_selection call
			// carries both the new and the old cursor id.
			folder.CursorType = CursorType.Step;
			folder.PageSize = 10;
			InfoRowCollection before = server.Session.CardManager.ReadViewData(folder);
			folder.SelectionCursorId = before.CursorID;
			folder.SelectionItemIds = new[] { 11 };
			InfoRowCollection after = server.Session.CardManager.ReadViewData(folder);

			Assert.Equal(1, after.CurrentPage); // key 11 in pages of 10
			// _Selected can be null, so comparing with true counts only rows marked selected.
			Assert.Equal(new[] { "Order 43" }, after.Where(r => r.GetBoolean("_Selected") == true).Select(r => r.GetString("Description")));
			Assert.Contains("@NewCursorID=" + after.CursorID + ", @OldCursorID=" + before.CursorID,
				Assert.Single(server.Calls("[dvsp_view_" + OrderLinesView.ToString("B") + "_fetch_selection]")));
		}

		[Fact]
		public void CardTypesAndLibrariesAreListed()
		{
			// Single requires the session to list exactly one card type.
			CardType order = server.Session.CardManager.CardTypes.Single();
			Assert.Equal(OrderType, order.Id);
			Assert.Equal("Order", order.Name);
			// Masking Flags with DictionaryType and expecting None checks that Order is not a
			// dictionary type, whatever other flags it has.
			Assert.Equal(CardTypeFlags.None, order.Flags & CardTypeFlags.DictionaryType);
			Assert.Equal(new[] { "MainInfo", "Lines" }, order.Sections.Select(s => s.Alias));
			Assert.Equal(FieldType.Integer, order.Sections["Lines"].Fields["Count"].Type);

			CardLibrary library = server.Session.CardManager.CardLibraries[Library];
			Assert.Equal("Sales documents", library.Name);
			// Assert.Same checks that the library gives out the same CardType instance as
			// CardTypes, not a copy.
			Assert.Same(order, library.CardTypes.Single());
		}
	}
}
