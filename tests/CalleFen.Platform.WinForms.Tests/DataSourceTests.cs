/*
 * Builds card, row and view-row data sources over a session on the WinFormsDB server, reads their
 * lists through IBindingList and ITypedList as binding does, and sorts them with ApplySort. Values
 * and Sort look a property up by name in the item properties the list reports, so they work for
 * any item type. Other tests cover ConnectionString round-tripping, how a connection failure
 * surfaces through RowDataSource.CardData, a BoundTreeView fed through a BindingSource, and
 * deletion from a sorted list. Each test that needs a server opens its own ServerSession and
 * disposes it at the end.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.WinForms.Controls;
using CalleFen.Platform.WinForms.DataSource;
using Xunit;

namespace CalleFen.Platform.WinForms.Tests
{
	/// <summary>
	/// The data sources as a form binds them: their lists of bindable items and the lists' sorting.
	/// </summary>
	public class DataSourceTests
	{
		private static readonly Guid NoteType = new Guid("{A0070000-0000-4000-8000-000000000001}");
		private static readonly Guid ItemsSection = new Guid("{A0070000-0000-4000-8000-000000000020}");

		/// <summary>The values of one property of the list's items, in the list's order.</summary>
		private static object[] Values(IListSource source, string property)
		{
			// A sort applied through Sort shows up here, so the source keeps the sorted list
			// between GetList calls.
			IBindingList list = (IBindingList)source.GetList();
			// Passing null asks for the properties of the list's own items rather than of a nested
			// list.
			PropertyDescriptor descriptor = ((ITypedList)list).GetItemProperties(null)[property];
			return list.Cast<object>().Select(item => descriptor.GetValue(item)).ToArray();
		}

		private static void Sort(IListSource source, string property, ListSortDirection direction)
		{
			IBindingList list = (IBindingList)source.GetList();
			list.ApplySort(((ITypedList)list).GetItemProperties(null)[property], direction);
		}

		[Fact]
		public void DataSourcesListCardsRowsAndViewRowsAsBindableItemsAndSortThem()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				SessionSource session = new SessionSource { Session = server.Session };

				CardDataSource cards = new CardDataSource { SessionSource = session, CardTypeId = NoteType };
				// Unsorted, the cards come back in ascending description order, and the descending
				// sort reverses it.
				Assert.Equal(new object[] { "Delivery note", "Invoice 7" }, Values(cards, "Description"));
				Sort(cards, "Description", ListSortDirection.Descending);
				Assert.Equal(new object[] { "Invoice 7", "Delivery note" }, Values(cards, "Description"));

				// Rows of the Items section of the category card type, read with FromDictionary
				// set.
				RowDataSource rows = new RowDataSource { SessionSource = session, CardTypeId = CardTests.CategoryType, SectionTypeId = ItemsSection, FromDictionary = true };
				Assert.Equal(new object[] { "Hardware", "Software" }, Values(rows, "Name"));
				Sort(rows, "Name", ListSortDirection.Descending);
				Assert.Equal(new object[] { "Software", "Hardware" }, Values(rows, "Name"));

				InfoRowDataSource viewRows = new InfoRowDataSource
				{
					SessionSource = session,
					ViewSourceType = ViewSourceType.CardType,
					ItemId = NoteType,
					ViewQuery = "<ViewRequest Version='2'><Columns><Column Name='Subject' Alias='Subject' Type='unistring' /></Columns>" +
						"<Elements><Element SectionTypeID='{A0070000-0000-4000-8000-000000000010}'><SectionFields>" +
						"<SectionField Name='Subject' Alias='Subject' SectionAlias='Main' /></SectionFields></Element></Elements></ViewRequest>",
				};
				// With a ViewQuery, the items expose the view's column alias, here Subject taken
				// from the section aliased Main.
				Assert.Equal(new object[] { "Bolts for March", "Payment due in April" }, Values(viewRows, "Subject"));
				Sort(viewRows, "Subject", ListSortDirection.Descending);
				Assert.Equal(new object[] { "Payment due in April", "Bolts for March" }, Values(viewRows, "Subject"));

				InfoRowDataSource digestRows = new InfoRowDataSource { SessionSource = session, ViewSourceType = ViewSourceType.CardType, ItemId = NoteType };
				// Without a ViewQuery, the items expose columns such as _Description, which give
				// the same descriptions as the card source.
				Assert.Equal(new object[] { "Delivery note", "Invoice 7" }, Values(digestRows, "_Description"));
			}
		}

		[Fact]
		public void ConnectionStringReadsBackValuesWithSemicolonsAndQuotes()
		{
			// The password holds a semicolon and a quote, and the base name is wrapped in quotes;
			// both must be escaped in a key=value; string to read back intact.
			ConnectionString written = new ConnectionString { UserName = "ann", Password = "a;b\"c", BaseName = "\"Main\"" };
			ConnectionString read = new ConnectionString(written.ToString());
			Assert.Contains("UserName=ann;", written.ToString());
			// FileBlockSize reads back as 64 although it was never set on the written string.
			Assert.Equal(new object[] { "ann", "a;b\"c", "\"Main\"", 64 }, new object[] { read.UserName, read.Password, read.BaseName, read.FileBlockSize });
		}

		[Fact]
		public void FailedConnectionOfASessionSourceReachesTheDataSourceAsTheServerGaveIt()
		{
			ConnectionString connection = new ConnectionString { ConnectAddress = "127.0.0.1", BaseName = "WinFormsDB" };
			// Connecting directly through SessionManager with the same string gives the exception
			// that the data source must pass on with the same type and message.
			Exception expected = Record.Exception(() => { SessionManager manager = SessionManager.CreateInstance(); manager.Connect(connection.ToString()); manager.CreateSession(); });
			RowDataSource rows = new RowDataSource { SessionSource = new SessionSource { ConnectionString = connection }, CardTypeId = CardTests.CategoryType, SectionTypeId = ItemsSection, FromDictionary = true };
			// Building the data source did not throw; the failure shows up only when CardData is
			// read.
			Exception actual = Record.Exception(() => rows.CardData);
			Assert.Equal(expected.GetType(), actual.GetType());
			Assert.Equal(expected.Message, actual.Message);
		}

		[Fact]
		public void TreeGivenAnInitializedBindingSourceInCodeShowsItsRows()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			using (Form form = new Form())
			{
				RowDataSource rows = new RowDataSource { SessionSource = new SessionSource { Session = server.Session }, CardTypeId = CardTests.CategoryType, SectionTypeId = ItemsSection, FromDictionary = true };
				BoundTreeView tree = new BoundTreeView { RootNodeText = "Categories", FormatString = "{Name}" };
				form.Controls.Add(tree);
				// The form is shown before the BindingSource is assigned, so the tree already
				// exists when the binding arrives.
				form.Show();
				tree.BindingSource = new BindingSource { DataSource = rows };
				// RootNodeText makes a single root node; its children appear after Expand, with
				// their text formatted from Name by FormatString.
				TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
				root.Expand();
				Assert.Equal(new[] { "Hardware", "Software" }, root.Nodes.Cast<TreeNode>().Select(node => node.Text));
			}
		}

		[Fact]
		public void DeletingARowOfASortedRowListDeletesThatRowFromTheCard()
		{
			using (ServerSession server = new ServerSession("WinFormsDB"))
			{
				SessionSource session = new SessionSource { Session = server.Session };
				RowDataSource rows = new RowDataSource { SessionSource = session, CardTypeId = CardTests.CategoryType, SectionTypeId = ItemsSection, FromDictionary = true };
				// The sort is applied before the list is taken, so RemoveAt(0) acts on the sorted
				// position.
				Sort(rows, "Name", ListSortDirection.Descending);
				IBindingList list = (IBindingList)rows.GetList();

				// The first row shown after the sort is Software; it goes from the list and from the card
				// (edited in an update, which keeps the deletion until it is saved).
				rows.CardData.BeginUpdate();
				list.RemoveAt(0);
				Assert.Equal(new object[] { "Hardware" }, Values(rows, "Name"));
				// CustomSource holds the card's rows, so the deletion reached the card data and
				// not only the sorted view.
				Assert.Equal(new[] { "Hardware" }, rows.CustomSource.Select(row => row.GetString("Name")));
				list.RemoveSort();
				// After the sort is removed, the deleted row stays gone.
				Assert.Equal(new object[] { "Hardware" }, Values(rows, "Name"));
				// CancelUpdate drops the pending deletion, so it is never saved.
				rows.CardData.CancelUpdate();
			}
		}
	}
}
