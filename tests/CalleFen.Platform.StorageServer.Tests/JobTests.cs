/*
 * Calls the storage server's static method classes directly inside sessions opened from a
 * ServerFixture, then checks the values they return together with the procedure calls and batches
 * found in fixture.Calls(name) and fixture.Log(). Each test opens the database, starts a session
 * for a role in a using block, and makes its calls inside that block, since the methods take no
 * session argument. The Collection attribute puts the class in ServerFixture.Collection, so xUnit
 * does not run it in parallel with other classes of that collection. The login test goes through
 * the in-process host instead and must be refused before anything reaches the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Xsl;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.GroupOperations;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Platform.StorageServer.View;
using Xunit;

namespace CalleFen.Platform.StorageServer.Tests
{
	/// <summary>
	/// The storage server's jobs against the SQL Server stand-in: the login through the in-process host,
	/// refused by the licence check, and each job right behind that check.
	/// </summary>
	[Collection(ServerFixture.Collection)]
	public sealed class JobTests : IDisposable
	{
		/// <summary>
		/// Ids that the tests compare the fixture's data against: document type, sections, card,
		/// row, file and binary, numerator, folder and stored view.
		/// </summary>
		private static readonly Guid DocumentType = new Guid("{5B0D3E71-2A64-4C19-8F3E-9A1B2C3D4E01}");
		private static readonly Guid MainInfo = new Guid("{5B0D3E71-2A64-4C19-8F3E-9A1B2C3D4E11}");
		private static readonly Guid Items = new Guid("{5B0D3E71-2A64-4C19-8F3E-9A1B2C3D4E12}");
		private static readonly Guid Card = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E51}");
		private static readonly Guid ItemRow = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E61}");
		private static readonly Guid ReportFile = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E71}");
		private static readonly Guid ReportBinary = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E72}");
		private static readonly Guid Numerator = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E81}");
		private static readonly Guid Folder = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E91}");
		private static readonly Guid StoredView = new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4EB1}");

		/// <summary>
		/// xUnit builds a new instance per test, so each test has its own fixture, disposed after
		/// it.
		/// </summary>
		private readonly ServerFixture fixture = new ServerFixture();

		public void Dispose()
		{
			fixture.Dispose();
		}

		[Fact]
		public void LoginThroughTheHostIsRefusedByTheLicence()
		{
			// The host is given the encrypted connection string; decrypting its StorageDB entry
			// gives back the plain string.
			InProcessApplication host = fixture.HostFromConfiguration(EncryptHelper.Encrypt(fixture.ConnectionString));
			Assert.Equal(fixture.ConnectionString, EncryptHelper.Decrypt(host.Databases["StorageDB"]));

			IStorageServer server = host.CreateStorageServer();
			Guid sessionID;
			string userSettings;
			// The login is refused with InvalidLicense, and the empty log shows that no statement
			// was sent to the database.
			StorageServerException error = Assert.Throws<StorageServerException>(
				() => server.SessionLogin("StorageDB",
					"<Settings><Setting Name='ComputerName' Value='TEST' Type='string' /><Setting Name='LocaleID' Value='1033' Type='int' /></Settings>",
					out sessionID, out userSettings));

			Assert.Equal((int)ErrorCodeEnum.InvalidLicense, error.ErrorCode);
			Assert.Empty(fixture.Log());
		}

		[Fact]
		public void CreateCardCallsTheCreateProcedure()
		{
			DatabaseParameters database = fixture.OpenDatabase();
			using (SessionRequest request = fixture.StartSession(database, UserRoles.User))
			{
				// instanceID goes in empty by ref and comes back filled with a new id, which the
				// create procedure receives along with the type id and the session id.
				Guid instanceID = Guid.Empty;
				CardMethods.CreateCard(DocumentType, ref instanceID);

				Assert.NotEqual(Guid.Empty, instanceID);
				string call = Assert.Single(fixture.Calls("dvsys_card_create"));
				Assert.Contains("@NewInstanceID=" + instanceID, call);
				Assert.Contains("@CardTypeID=" + DocumentType, call);
				Assert.Contains("@SessionID=" + request.Session.SessionID, call);
			}
		}

		[Fact]
		public void ReadCardDataGivesTheSectionsFromTheStore()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				long timestamp = 0;
				// The timestamp passed by ref is filled from the store. FirstPage holds the card
				// as XML, with one SectionData element per section id.
				CursorInfo cursor = CursorMethods.OpenCardDataCursor(Card, ref timestamp);

				Assert.Equal(21, timestamp);
				Assert.Equal(3u, cursor.RowCount);
				Assert.False(cursor.UsingCompression);
				XmlDocument data = new XmlDocument();
				data.LoadXml(cursor.FirstPage);
				Assert.Equal("Supply contract", data.SelectSingleNode("/CardData/SectionData[@ID='" + MainInfo + "']//row/@Name").Value);
				Assert.Equal(new[] { "Chairs", "Desks" },
					data.SelectNodes("/CardData/SectionData[@ID='" + Items + "']//row/@Title").Cast<XmlNode>().Select(n => n.Value));
			}
		}

		[Fact]
		public void AddAndDeleteARowCallTheSectionProcedures()
		{
			using (SessionRequest request = fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// Procedure names end with the section id in braces and upper case. DeleteRow with
				// true produces a check_delete call as well as the delete call.
				Guid newRow = RowMethods.AddRow(Items, Guid.Empty, Card, Guid.Empty, Guid.Empty);
				RowMethods.DeleteRow(Items, ItemRow, true);

				string create = Assert.Single(fixture.Calls("dvsp_row_create_" + Items.ToString("B").ToUpper()));
				Assert.Contains("@RowID=" + newRow, create);
				Assert.Contains("@InstanceID=" + Card, create);
				Assert.Single(fixture.Calls("dvsp_row_check_delete_" + Items.ToString("B").ToUpper()));
				string delete = Assert.Single(fixture.Calls("dvsp_row_delete_" + Items.ToString("B").ToUpper()));
				Assert.Contains("@RowID=" + ItemRow, delete);
			}
		}

		[Fact]
		public void GroupDeleteDeletesALiveCardTheUserMayDelete()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			using (CardGroupOperationInfo group = new CardGroupOperationInfo(CardGroupOperationInfo.GetItemsInfo(new[] { Card })))
			{
				CardMethods.DeleteCards(group, false, true);

				Assert.Empty(group.FailedItems);
				string delete = Assert.Single(fixture.Calls("dvsys_card_delete_group"));
				Assert.Contains("@GroupID=" + group.GroupID, delete);
				Assert.Contains("@Permanent=0", delete);
			}
		}

		[Fact]
		public void FileIsCreatedWrittenAndReadThroughFileCursorsInPageStorage()
		{
			using (SessionRequest request = fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				Guid newFile = FileMethods.Create("Minutes.docx");
				Assert.Contains("@Name=Minutes.docx, @Ext=.docx", Assert.Single(fixture.Calls("dvsys_file_create")));
				Assert.Contains("@FileID=" + newFile, fixture.Calls("dvsys_file_create")[0]);

				// Opening for write, writing and closing with true produce four calls in the
				// asserts: a file cursor with @Flags=2, the bytes as hex (BitConverter's "52-65-…"
				// with the hyphens removed, after 0x), the file data set with @StorageState=0, and
				// the lock removed.
				Guid handle = FileMethods.Open(ReportFile, true);
				FileMethods.Write(handle, Encoding.UTF8.GetBytes("Revised"));
				FileMethods.Close(handle, true);
				Assert.Contains("@Flags=2, @FileID=" + ReportFile, Assert.Single(fixture.Calls("dvsys_cursor_file_create")));
				Assert.Contains("@Data=0x" + BitConverter.ToString(Encoding.UTF8.GetBytes("Revised")).Replace("-", ""),
					Assert.Single(fixture.Calls("dvsys_binary_write_data")));
				Assert.Contains("@StorageState=0", Assert.Single(fixture.Calls("dvsys_file_set_data")));
				Assert.Single(fixture.Calls("dvsys_lock_remove_lock"));

				// Size 27 is the UTF-8 byte length of "Quarterly report: 42 units.". The first
				// Read returns the whole content, and the next returns an empty array at the end.
				FileCursor reader = FileCursor.CreateCursor(new FileDataInfo { ID = ReportFile, BinaryID = ReportBinary, Size = 27 }, false, false);
				reader.Open();
				Assert.Equal("Quarterly report: 42 units.", Encoding.UTF8.GetString(reader.Read()));
				Assert.Empty(reader.Read());
			}
		}

		[Fact]
		public void RenamingAFileKeepsItsSecurityDescriptor()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// Only the name is given; the extension sent (.docx) is taken from it.
				FileMethods.SetInfo(ReportFile, new CalleFen.Platform.Xml.Schemas.FileInfo { Name = "Annual report.docx" });

				Assert.Contains("@FileID=" + ReportFile + ", @Name=Annual report.docx, @Ext=.docx", Assert.Single(fixture.Calls("dvsys_file_set_info")));
				// Without an owner card the file's descriptor stays as it is: none is written.
				Assert.DoesNotContain(fixture.Log(), l => l.Contains(" RPC dvsys_sec_set_"));
			}
		}

		[Fact]
		public void FolderUnreadCountHoldsTheCardsTheUserMayRead()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				Assert.Equal(2, FolderMethods.GetUnreadCount(Folder, false));
			}
		}

		[Fact]
		public void LockAndUnlockACard()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// While the card is locked, the status read is LockedByYou and names the session's
				// user. Locking sends @Permanent=1 with @LockType=1.
				LockMethods.Lock(Card, ResourceTypeEnum.Card, LockTypeEnum.Exclusive, Guid.Empty, Guid.Empty, true);
				LockStatusEnum status;
				string owner;
				LockMethods.GetStatus(Card, out status, out owner);
				LockMethods.Unlock(Card, LockTypeEnum.Exclusive, true);

				Assert.Equal(LockStatusEnum.LockedByYou, status);
				Assert.Equal(@"TEST\clerk", owner);
				Assert.Contains("@Permanent=1, @LockType=1", Assert.Single(fixture.Calls("dvsys_lock_place_lock")));
				// Only an administrator's unlock is forced.
				Assert.Contains("@Force=0", Assert.Single(fixture.Calls("dvsys_lock_remove_lock")));
			}
		}

		[Fact]
		public void NumeratorGivesTheFirstFreeNumber()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				int number;
				// The number and its id come from the store: the first free number in this
				// numerator is 43.
				Guid numberID = NumeratorMethods.GetFirstFree(Numerator, "2026", Guid.Empty, out number);

				Assert.Equal(43, number);
				Assert.Equal(new Guid("{7C1E2D3F-4A5B-4C6D-8E9F-0A1B2C3D4E82}"), numberID);
			}
		}

		[Fact]
		public void SearchSendsTheTranslatedQuery()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// The search XML is turned into SQL that creates the #dvsys_search temp table and
				// fills it with one INSERT from the section's dvtable, aliased tSec0. The compared
				// value is sent as @p0=5 rather than written into the text, and ExecuteCards
				// answers "<Root/>".
				string query =
					"<Search Limit=\"10\"><AttributiveSearch>" +
					"<CardTypeQuery CardTypeID=\"" + DocumentType.ToString("B") + "\"><SectionQuery SectionTypeID=\"" + MainInfo.ToString("B") + "\">" +
					"<ConditionGroup Operation=\"AND\">" +
					"<Condition Op=\"GREATERTHAN\"><Field FieldType=\"Int\">Number</Field><Value>5</Value></Condition>" +
					"</ConditionGroup></SectionQuery></CardTypeQuery></AttributiveSearch></Search>";

				Assert.Equal("<Root/>", new SearchCardsRequest(query).ExecuteCards());
				// Both plain batches and sp_executesql calls are searched, since the parameterised
				// INSERT arrives as the latter.
				string[] batches = fixture.Log().Where(l => l.Contains(" BATCH ") || l.Contains(" RPC sp_executesql ")).ToArray();
				Assert.Contains(batches, b => b.Contains("CREATE TABLE [dbo].[#dvsys_search]"));
				string search = Assert.Single(batches, b => b.Contains("INSERT [dbo].[#dvsys_search] WITH(TABLOCK)"));
				Assert.Contains("FROM [dbo].[dvtable_" + MainInfo.ToString("B").ToUpper() + "] tSec0", search);
				Assert.Contains("WHERE ((tSec0.[Number] > @p0)", search);
				Assert.EndsWith("@p0=5", search);
				// The only step inserts its rows; none is dropped as unmarked after it.
				Assert.DoesNotContain("WHERE ISNULL([Enabled], 0) = 0", search);
			}
		}

		[Fact]
		public void SearchOnATimeFieldComparesTheTimeOfDay()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// The value is a day count with a day fraction: 45000.75 has a whole part of 45000
				// days and a fraction of 0.75 × 24 h = 18 h. Only the fraction 0.75 is sent as
				// @p0.
				string query =
					"<Search Limit=\"10\"><AttributiveSearch>" +
					"<CardTypeQuery CardTypeID=\"" + DocumentType.ToString("B") + "\"><SectionQuery SectionTypeID=\"" + MainInfo.ToString("B") + "\">" +
					"<ConditionGroup Operation=\"AND\">" +
					"<Condition Op=\"GREATERTHAN\"><Field FieldType=\"Time\">Due</Field><Value>45000.75</Value></Condition>" +
					"</ConditionGroup></SectionQuery></CardTypeQuery></AttributiveSearch></Search>";

				Assert.Equal("<Root/>", new SearchCardsRequest(query).ExecuteCards());
				string search = Assert.Single(fixture.Log(), l => l.Contains("INSERT [dbo].[#dvsys_search] WITH(TABLOCK)"));
				Assert.Contains("WHERE ((tSec0.[Due] > @p0)", search);
				// Only the time of day (18:00) is compared.
				Assert.EndsWith("@p0=0.75", search);
			}
		}

		[Fact]
		public void ViewIsCreatedFromTheGeneratorsScriptAndReadBack()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// The stored definition gives two columns and one sorting on Number.
				CalleFen.Platform.Data.Metadata.ViewModel.View view = ViewMethods.GetViewDefinition(StoredView);
				Assert.Equal(new[] { "Name", "Number" }, view.Columns.Select(c => c.Name));
				Assert.Equal("Number", view.Sortings.Single().SortColumn);

				// CreateView runs batches that create a simple and a hierarchy procedure for the
				// view. The MinNumber filter casts both sides to int.
				new ViewStaticRequest().CreateView(StoredView, view);
				string[] batches = fixture.Log().Where(l => l.Contains(" BATCH ")).ToArray();
				Assert.Contains(batches, b => b.Contains("CREATE PROCEDURE [dvsp_view_" + StoredView.ToString("B") + "_standart_simple]"));
				Assert.Contains(batches, b => b.Contains("CREATE PROCEDURE [dvsp_view_" + StoredView.ToString("B") + "_standart_hierarchy]"));
				// The stored custom sorting replaces the view's own.
				Assert.Contains(batches, b => b.Contains("(CAST(Main.[Number] AS int) > CAST(@MinNumber AS int))") && b.Contains("ORDER BY [Number] DESC"));

				// Running the simple procedure with a search source gives two rows: "Supply
				// contract" is among them and "Board minutes" is not.
				CursorInfo rows = ViewMethods.ExecuteViewProc(Guid.Empty,
					new ScriptInfo { Text = "[dvsp_view_" + StoredView.ToString("B") + "_standart_simple]", CommandType = CommandType.StoredProcedure },
					0, ViewSourceEnum.Search, null, null, false, new List<MethodParameterInfo>());
				Assert.Equal(2u, rows.RowCount);
				Assert.Contains("Name=\"Supply contract\"", rows.FirstPage);
				Assert.DoesNotContain("Board minutes", rows.FirstPage);
			}
		}

		[Fact]
		public void LogIsWrittenAndRead()
		{
			DatabaseParameters database = fixture.OpenDatabase();
			// LogWhereTypeEnable turns on logging for this database, and the session runs as
			// PowerUser. The application write carries the resource name, the card id and the
			// event data, and message 7 reads back as XML with ResourceName.
			database.LogStrategy = LogStrategyEnum.LogWhereTypeEnable;
			using (fixture.StartSession(database, UserRoles.PowerUser))
			{
				LogMethods.LogApplicationMessage(EventTypeEnum.Information, LogMethods.GetLogOperationId(EventOperationEnum.CreateCard),
					0, DocumentType, Card, Guid.Empty, Guid.Empty, "Approved", LogMethods.ConvertEventData("signed"));
				string message = LogMethods.GetLogMessage(7);

				string write = Assert.Single(fixture.Calls("dvsys_log_application_write_message"));
				Assert.Contains("@ResourceName=Approved", write);
				Assert.Contains("@ResourceID=" + Card, write);
				Assert.Contains("signed", write);
				Assert.Contains("ResourceName=\"Approved\"", message);

				// A row event is logged for a section that enables logging.
				Guid row = RowMethods.AddRow(Items, Guid.Empty, Card, Guid.Empty, Guid.Empty);
				Assert.Contains("@ResourceID=" + row, Assert.Single(fixture.Calls("dvsys_log_write_message")));
			}
		}

		[Fact]
		public void DatesKeepTheirFormatInACultureOfAnotherTimeSeparator()
		{
			// The invariant culture is read-only, so a clone is changed to use "." as time
			// separator. Output built from that culture would read 10.15.00, so the expected ':'
			// in the stored log date and in SerializeVariant (14:03:09.120) shows both keep a
			// fixed format. The saved culture is restored in finally.
			CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone(), saved = Thread.CurrentThread.CurrentCulture;
			culture.DateTimeFormat.TimeSeparator = ".";
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.PowerUser))
			{
				Thread.CurrentThread.CurrentCulture = culture;
				try
				{
					Assert.Contains("Date=\"2026-03-01T10:15:00.000\"", LogMethods.GetLogMessage(7));
					Assert.Equal("2013-05-07T14:03:09.120", ConvertHelper.SerializeVariant(new DateTime(2013, 5, 7, 14, 3, 9, 120)));
				}
				finally
				{
					Thread.CurrentThread.CurrentCulture = saved;
				}
			}
		}

		[Fact]
		public void TransformIsAppliedToTheCardsXml()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				// The XSLT text is read from the store and applied to the card XML from the
				// cursor, giving the card's name and then each item title, joined by "; ".
				string xslt = TransformationMethods.GetTransformData(Guid.Empty, "Summary");
				long timestamp = 0;
				string card = CursorMethods.OpenCardDataCursor(Card, ref timestamp).FirstPage;

				XslCompiledTransform transform = new XslCompiledTransform();
				transform.Load(XmlReader.Create(new StringReader(xslt)));
				StringWriter text = new StringWriter();
				transform.Transform(XmlReader.Create(new StringReader(card)), null, text);
				Assert.Equal("Supply contract; Chairs; Desks", text.ToString());

				// A new transform takes its language from the licence, which this host does not hold.
				StorageServerException error = Assert.Throws<StorageServerException>(() => TransformationMethods.CreateTransform(
					"Summary2", "Summary", 0, 0, DocumentType, 1033, false, xslt));
				Assert.Equal((int)ErrorCodeEnum.InvalidLicense, error.ErrorCode);
			}
		}
	}
}
