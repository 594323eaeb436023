/*
 * Exercises the client object model against a ServerSession: row changes held during BeginUpdate
 * and sent at EndUpdate, the error codes the store throws, the card's XML form and section query
 * XML read back. Tests read cards by the ids kept in JobTests and check the procedure calls the
 * server records, fetched by name through Calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using Xunit;

namespace CalleFen.Platform.ObjectManager.Tests
{
	/// <summary>
	/// The rules the client's jobs rest on: changes kept while a card is in update, the errors the
	/// object model's store expects, and the search model's XML read back.
	/// </summary>
	public sealed class RuleTests : IDisposable
	{
		/// <summary>
		/// Rows of the Lines section in OrderA, looked up with GetRow.
		/// </summary>
		private static readonly Guid Line1 = new Guid("{D1A0C1E0-0000-4000-8000-000000000061}");
		private static readonly Guid Line2 = new Guid("{D1A0C1E0-0000-4000-8000-000000000062}");

		/// <summary>
		/// xUnit creates a new instance per test and calls Dispose after it, so every test runs on
		/// its own server session.
		/// </summary>
		private readonly ServerSession server = new ServerSession();

		public void Dispose()
		{
			server.Dispose();
		}

		[Fact]
		public void ChangesInUpdateGoInOneBatchAndCancelledOnesNowhere()
		{
			CardData card = server.Session.CardManager.GetCardData(JobTests.OrderA);
			SectionData lines = card.Sections[JobTests.Lines];
			// The procedure name ends in the section id in braced B format, upper-cased.
			string setData = "dvsp_row_set_data_" + JobTests.Lines.ToString("B").ToUpperInvariant();

			card.BeginUpdate();
			RowData added = lines.CreateRow();
			added["Name"] = "Washer";
			lines.GetRow(Line2)["Name"] = "Wing nut";
			lines.GetRow(Line2)["Count"] = 8;
			Assert.Empty(server.Calls(setData));

			card.EndUpdate();
			// EndUpdate creates the new row under its own id, then sends one set-data call per
			// changed row in the order the rows were first changed; both Line2 changes share one
			// call.
			Assert.Contains("@RowID=" + added.Id, Assert.Single(server.Calls("dvsp_row_create_" + JobTests.Lines.ToString("B").ToUpperInvariant())));
			string[] saved = server.Calls(setData);
			Assert.Equal(2, saved.Length);
			Assert.Contains("@Name=Washer", saved[0]);
			Assert.Contains("@Name=Wing nut", saved[1]);
			Assert.Contains("@Count=8", saved[1]);
			Assert.False(card.InUpdate);

			card.BeginUpdate();
			card.Sections[JobTests.Lines].GetRow(Line1)["Count"] = 100;
			// CancelUpdate sends nothing, so the call count stays at 2, and Count returns to its
			// value from before the update, 5.
			card.CancelUpdate();
			Assert.Equal(2, server.Calls(setData).Length);
			Assert.Equal(5, card.Sections[JobTests.Lines].GetRow(Line1)["Count"]);
		}

		[Fact]
		public void ASessionTakenFromItsPointerLeavesTheHostsSessionOpen()
		{
			// the host's own session, over the server itself: its logout would end the session
			Helpers.UserSessionImpl host = new Helpers.UserSessionImpl(server.Application.CreateStorageServer(), server.Session.Id, server.Session.Properties);
			UserSession borrowed = ComFactory.GetUserSession(host.ToIntPtr());
			Assert.Equal(host.Id, borrowed.Id);
			// Disposing the session taken from the pointer must leave the session's AppState
			// entry, keyed by its id string, in place.
			borrowed.Dispose();
			Assert.NotNull(server.Application.AppState[server.Session.Id.ToString()]);
		}

		[Fact]
		public void StoreErrorsHaveTheirCodes()
		{
			CardData card = server.Session.CardManager.GetCardData(JobTests.OrderA);

			// The card's MainInfo already has a row, so CreateRow fails with SectionRowExists.
			ObjectManagerException secondRow = Assert.Throws<ObjectManagerException>(() => card.Sections[JobTests.MainInfo].CreateRow());
			Assert.Equal(ObjectManagerException.SectionRowExists, secondRow.ErrorCode);
			ObjectManagerException noParent = Assert.Throws<ObjectManagerException>(() => card.Sections[JobTests.Lines].GetRow(Line1).SubSection);
			Assert.Equal(ObjectManagerException.NoParentRow, noParent.ErrorCode);
			ObjectManagerException noField = Assert.Throws<ObjectManagerException>(() => card.Sections[JobTests.Lines].GetRow(Line1)["Price"] = 1);
			Assert.Equal(ObjectManagerException.InvalidField, noField.ErrorCode);

			// Single requires Line1 to have exactly one child section; its first row's SubSection
			// points back to the same row object GetRow returns.
			RowData part = card.Sections[JobTests.Lines].GetRow(Line1).ChildSections.Single().Rows.First();
			Assert.Same(card.Sections[JobTests.Lines].GetRow(Line1), part.SubSection.ParentRow);
		}

		[Fact]
		public void CardXmlHasTheFormOfTheServersCardData()
		{
			CardData card = server.Session.CardManager.GetCardData(JobTests.OrderB);
			XmlDocument full = new XmlDocument(), skipped = new XmlDocument();
			using (MemoryStream stream = new MemoryStream())
			{
				card.SaveXml(stream);
				// Rewinds the stream so Load reads what SaveXml wrote.
				stream.Position = 0;
				full.Load(stream);
			}
			using (MemoryStream stream = new MemoryStream())
			{
				card.SaveXml(stream, ExportFlags.SkipNullFields);
				stream.Position = 0;
				skipped.Load(stream);
			}

			string mainInfo = "/CardData/SectionData[@ID='" + JobTests.MainInfo.ToString("D").ToUpperInvariant() + "']/Data/row";
			Assert.Equal("Order 43", full.SelectSingleNode("/CardData/@Description").Value);
			Assert.Equal("43", full.SelectSingleNode(mainInfo + "/@Number").Value);
			Assert.Equal("", full.SelectSingleNode(mainInfo + "/@Subject").Value);
			// A null Subject is written as an empty attribute by default and left out with
			// SkipNullFields.
			Assert.Null(skipped.SelectSingleNode(mainInfo + "/@Subject"));
		}

		[Fact]
		public void SectionQueryIsReadBackFromItsXml()
		{
			SectionQuery query = server.Session.CreateSectionQuery();
			query.SectionId = JobTests.Lines;
			query.Operation = SectionQueryOperation.GetFirstRow;
			Condition condition = query.ConditionGroup.Conditions.AddNew("Count", FieldType.Integer, ConditionOperation.NotLess, 6);
			condition.SectionAlias = "lines";

			SectionQuery read = server.Session.CreateSectionQuery(query.GetXml());
			Assert.Equal(JobTests.Lines, read.SectionId);
			// GetFirstRow is read back as And with Limit 1, and NotLess as GreaterEqual.
			Assert.Equal(SectionQueryOperation.And, read.Operation);
			Assert.Equal(1, read.Limit);
			Condition count = read.ConditionGroup.Conditions.Single();
			Assert.Equal(ConditionOperation.GreaterEqual, count.Operation);
			Assert.Equal(6, count.Value);
			Assert.Equal("lines", count.SectionAlias);

			query.ConditionGroup.Conditions.AddNew("ParentTreeRowID", FieldType.Guid, ConditionOperation.NotIsChildOf, Line1);
			// Once a NotIsChildOf condition is added, GetXml throws NotSupportedException.
			Assert.Throws<NotSupportedException>(() => query.GetXml());
		}
	}
}
