using System;
using System.IO;
using System.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectManager;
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
		}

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
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				string small = Path.Combine(folder, "Terms.txt");
				string large = Path.Combine(folder, "Scan.pdf");
				File.WriteAllBytes(small, new byte[100 * 1024]);
				File.WriteAllBytes(large, new byte[100 * 1024 + 1]);
				string reason;

				Assert.True(restrictions.CanAttachFile(document, small, out reason));
				Assert.False(restrictions.CanAttachFile(document, large, out reason));
				Assert.Equal(String.Format(Resources.FileRestrictionsService_SingleFileExceedMaxSize, "Scan.pdf", 100), reason);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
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
	}
}
