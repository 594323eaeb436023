using System;
using System.IO;
using System.Linq;
using System.Text;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;
using CalleFen.Stubs.BackOfficeExtension;
using Xunit;
using Xunit.Abstractions;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	/// <summary>
	/// The jobs of part 006's services, each through the services of BackOfficeServiceFactory on an object
	/// context that ContextFactory makes over a session of the storage server behind the licence check,
	/// against the SQL Server stand-in's database ServicesDB. The session's user is the employee Clerk T.
	/// (the login gives the session its employee).
	/// </summary>
	public sealed class ServiceJobTests : IDisposable
	{
		private static readonly Guid Contract = Id(0x20);
		private static readonly Guid Clerk = Id(0x13);

		private readonly ServerSession server = new ServerSession("ServicesDB");
		private readonly ObjectContext context;
		private readonly ITestOutputHelper output;

		public ServiceJobTests(ITestOutputHelper output)
		{
			this.output = output;
			// What a login gives the session: its employee and the database's log strategy (by
			// operation); the host runs the BackOffice extension.
			server.Session.Properties.Set("EmployeeID", Clerk);
			server.Session.Properties.Set("Logging", 1);
			server.Application.Extensions["BackOfficeExtension"] = typeof(BackOfficeExtension).AssemblyQualifiedName;
			context = ContextFactory.CreateContext(server.Session);
		}

		public void Dispose()
		{
			foreach (string line in server.Log()) output.WriteLine(line);
			context.Dispose();
			server.Dispose();
			Directory.Delete(folder, true);
		}

		/// <summary>A folder of its own for a test's files on disk; deleted when the test ends.</summary>
		private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

		private static Guid Id(int number)
		{
			return new Guid("A17E5E00-0000-4000-8000-" + number.ToString("X12"));
		}

		[Fact]
		public void DocumentGetsTheNextNumberOfItsRuleAndABarcode()
		{
			Document document = context.GetObject<Document>(Contract);
			INumerationRulesService numeration = context.GetService<INumerationRulesService>();
			NumerationRulesRule rule = context.GetObject<NumerationRules>(RefNumerationRules.ID).Rules.Single();

			BaseCardNumber number = numeration.CreateNumber(server.Session.CardManager.GetCardData(Contract), document, rule);

			Assert.Equal("C-0043", number.Number);
			Assert.Same(number, document.Numbers.Single());
			Assert.Contains("@NumUserID=" + Clerk, Assert.Single(server.Calls("dvsys_num_get_first_free")));

			string barcode = context.GetService<IBarcodeService>().GenerateBarcode(document, new DateTime(2026, 3, 2));

			int day = (int)new DateTime(2026, 3, 2).ToOADate();
			Assert.Equal(day + "000043", barcode);
			Assert.Contains(server.Calls("dvsys_num_get_first_free"), c => c.Contains("@Zone=D" + day));
		}
	
		[Fact]
		public void FileOverTheDepartmentsSizeLimitIsRefused()
		{
			Document document = context.GetObject<Document>(Contract);
			IFileRestrictionsService restrictions = context.GetService<IFileRestrictionsService>();
			string small = Path.Combine(folder, "Terms.txt");
			string large = Path.Combine(folder, "Scan.pdf");
			File.WriteAllBytes(small, new byte[100 * 1024]);
			File.WriteAllBytes(large, new byte[100 * 1024 + 1]);
			string reason;

			Assert.True(restrictions.CanAttachFile(document, small, out reason));
			Assert.False(restrictions.CanAttachFile(document, large, out reason));
			Assert.Equal(String.Format(Resources.FileRestrictionsService_SingleFileExceedMaxSize, "Scan.pdf", 100), reason);
		}
	
		[Fact]
		public void CardLogIsWrittenAndSearched()
		{
			Document document = context.GetObject<Document>(Contract);
			ILogService log = context.GetService<ILogService>();
			LogItemDetailsCollection details = new LogItemDetailsCollection();
			details.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileSyncPropertiesFromFile", "Terms.docx");

			log.AddLogMessage(document, Document.SynchronizationFromFileOperation, details, true);

			string written = Assert.Single(server.Calls("dvsys_log_application_write_message"));
			Assert.Contains("@ResourceID=" + Contract, written);
			Assert.Contains("@OperationID=" + Document.SynchronizationFromFileOperation.Id, written);
			Assert.Contains("Alias=\"Document_OperationMainFileSyncPropertiesFromFile\"", written);

			// A message that waits for the card to be saved is found at once, with the current
			// employee's name; the server is asked for the card's stored log too.
			log.AddLogMessage(document, Document.SynchronizationToFileOperation, "properties written to Terms.docx", false);
			LogMessage message = Assert.Single(log.GetLogMessages(null, null, document));
			Assert.Equal(new object[] { "Clerk T.", "properties written to Terms.docx", Contract },
				new object[] { message.EmployeeName, message.EventData, message.ResourceId });
			Assert.Contains(server.Log(), c => c.Contains("FROM [dbo].[dvsys_log_application]") && c.Contains("@ResourceID=" + Contract));
			Assert.Single(server.Calls("dvsys_log_application_write_message"));

			// Saving the card writes what waited for it.
			document.MainInfo.Name = "Supply contract 2";
			context.AcceptChanges();

			Assert.Contains("@Data=properties written to Terms.docx", server.Calls("dvsys_log_application_write_message")[1]);
		}
	
		[Fact]
		public void VersionedFileIsCheckedOutAndInWithACommentOnItsNewVersion()
		{
			IVersionedFileCardService files = context.GetService<IVersionedFileCardService>();
			string original = Path.Combine(folder, "Terms.txt");
			File.WriteAllText(original, "Delivery within 20 days.\n");
			HoldFile(new byte[0], true);
			VersionedFileCard card = files.CreateCard(original);
			Assert.Equal(new[] { "1" }, card.Versions.Select(v => v.VersionString));
			Assert.Equal(Clerk, card.CurrentVersion.AuthorId);

			HoldFile(Encoding.UTF8.GetBytes("Delivery within 20 days.\n"), false);
			string copy = files.CheckOut(card, false, Path.Combine(folder, "Terms (copy).txt"));
			Assert.Equal("Delivery within 20 days.\n", File.ReadAllText(copy));
			Assert.True(card.CheckedOut);
			Assert.Equal(Clerk, card.CheckoutUser);

			// Edited a minute later (a copy changed within two seconds of its download counts as unchanged).
			File.WriteAllText(copy, "Delivery within 10 days.\n");
			File.SetLastWriteTime(copy, DateTime.Now.AddMinutes(1));
			HoldFile(new byte[0], true);
			files.CheckIn(card, false, 1, "Shorter delivery", true);

			Assert.Equal(new[] { "1", "2" }, card.Versions.Select(v => v.VersionString));
			Assert.Equal("2", card.CurrentVersion.VersionString);
			FileComment comment = Assert.Single(card.CurrentVersion.Comments);
			Assert.Equal(new object[] { "Shorter delivery", Clerk }, new object[] { comment.Comment, comment.AuthorId });
			Assert.False(card.CheckedOut);
			Assert.Contains("@Data=0x" + BitConverter.ToString(Encoding.UTF8.GetBytes("Delivery within 10 days.\n")).Replace("-", ""),
				server.Calls("dvsys_binary_write_data").Last());
		}

		/// <summary>
		/// The stand-in keeps neither files nor file cursors: the file that the server holds, and the
		/// cursor open on it (for reading its content, or for writing a new content), are written to the
		/// database's answers before the server is asked for a file.
		/// </summary>
		private static void HoldFile(byte[] content, bool writing)
		{
			string binary = Id(0xF2).ToString("B");
			Answer("dvsys_file_exists", "<Output Name='Exists' Value='1' />");
			Answer("dvsys_file_get_info", "<ResultSet><Column Name='BinaryID' Type='guid' /><Column Name='Name' Type='nvarchar' />" +
				"<Column Name='Ext' Type='nvarchar' /><Column Name='Size' Type='bigint' /><Column Name='ArchiveState' Type='tinyint' />" +
				"<Column Name='OfflineState' Type='tinyint' /><Column Name='StorageState' Type='tinyint' /><Column Name='CreationDateTime' Type='datetime' />" +
				"<Column Name='ChangeDateTime' Type='datetime' /><Row BinaryID='" + binary + "' Name='File' Ext='' Size='" + content.Length +
				"' ArchiveState='0' OfflineState='0' StorageState='0' CreationDateTime='2026-03-02T09:30:00' ChangeDateTime='2026-03-02T09:30:00' /></ResultSet>");
			Answer("dvsys_cursor_file_get_info", "<ResultSet><Column Name='Flags' Type='int' /><Column Name='FileID' Type='guid' />" +
				"<Column Name='BinaryID' Type='guid' /><Column Name='Length' Type='bigint' /><Column Name='Misc' Type='bigint' /><Row Flags='" +
				(writing ? 2 : 1) + "' FileID='" +
				Id(0xF1).ToString("B") + "' BinaryID='" + binary + "' Length='" + content.Length + "' Misc='0' /></ResultSet>");
			Answer("dvsys_binary_read_data", "<ResultSet><Column Name='Data' Type='varbinary' /><Row Data='" + Convert.ToBase64String(content) + "' /></ResultSet>");
		}

		private static void Answer(string procedure, string answer)
		{
			File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ServicesDB", "procedures", procedure + ".xml"),
				"<Procedure><Answer>" + answer + "</Answer></Procedure>");
		}
	}
}
