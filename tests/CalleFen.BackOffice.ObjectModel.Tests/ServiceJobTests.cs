/*
 * Integration tests that run the back-office services on a storage server session whose SQL
 * procedures are answered from XML files under Data/ServicesDB/procedures. The constructor logs
 * the session in with an employee and creates the object context. Each test then takes a service,
 * calls it, and asserts on the returned objects and on the procedure calls the server recorded
 * (server.Calls, server.Log). Tests that need files, new cards or stored rows rewrite answer files
 * through Answer, HoldFile, NewCardsAre and Stored. Dispose prints the call log, disposes the
 * context and the server, deletes or restores those files and removes the test's temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.Pkcs;
using System.Text;
using System.Xml.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Controls;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.IO;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;
using CalleFen.Stubs.BackOfficeExtension;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using Xunit.Abstractions;
using ObjectInfo = CalleFen.BackOffice.ObjectModel.Services.Entities.ObjectInfo;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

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
		/// <summary>
		/// Id(0x20) is the Guid A17E5E00-0000-4000-8000-000000000020. The data files hold the
		/// contract document under this id and the session's employee under Id(0x13).
		/// </summary>
		private static readonly Guid Contract = Id(0x20);
		private static readonly Guid Clerk = Id(0x13);

		/// <summary>
		/// xUnit creates a new instance for each test, so every test opens its own session, and the
		/// constructor and Dispose run around it.
		/// </summary>
		private readonly ServerSession server = new ServerSession("ServicesDB");
		private readonly ObjectContext context;
		private readonly ITestOutputHelper output;

		public ServiceJobTests(ITestOutputHelper output)
		{
			this.output = output;
			// The host runs the BackOffice extension. What a login gives the session: the database's log
			// strategy (by operation) and its employee, whom the server asks the extension for (as for a session
			// that is not temporary) by the session's account, the user's (which Mono, with no Windows token, lacks).
			server.Session.Properties.Set("Logging", 1);
			server.Application.Extensions["BackOfficeExtension"] = typeof(BackOfficeExtension).AssemblyQualifiedName;
			SessionParameters session = (SessionParameters)server.Application.AppState[server.Session.Id.ToString()];
			// The user name and the account are private fields, so reflection sets both to the
			// same account before LoadEmployeeId looks the employee up by it.
			typeof(UserInfo).GetField("userName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session.User, "TEST\\clerk");
			typeof(SessionParameters).GetField("m_userAccount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, "TEST\\clerk");
			// Type.EmptyTypes selects the parameterless LoadEmployeeId.
			typeof(SessionParameters).GetMethod("LoadEmployeeId", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(session, null);
			SessionRequest.Current.Dispose(); // the request the lookup leaves current
			// The EmployeeID that was found is copied into the session properties before the
			// context is created from the session. The tests then expect Clerk as the author, the
			// log's employee and the checkout user.
			server.Session.Properties.Set("EmployeeID", session.EmployeeID);
			context = ContextFactory.CreateContext(server.Session);
		}

		public void Dispose()
		{
			// The log is written first, while the server still exists, so the output of a failing
			// test shows every procedure call.
			foreach (string line in server.Log()) output.WriteLine(line);
			context.Dispose();
			server.Dispose();
			// What a test answered is the state of its own database only.
			foreach (string procedure in answered)
				File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ServicesDB", "procedures", procedure + ".xml"));
			// answered is static and shared by all instances, so it is cleared here to give the
			// next test an empty list.
			answered.Clear();
			// Each file that Stored changed gets back the text it had before the test. A file that
			// did not exist then (held value null) is deleted.
			foreach (KeyValuePair<string, string> file in held)
				if (file.Value == null)
					File.Delete(Procedure(file.Key));
				else
					File.WriteAllText(Procedure(file.Key), file.Value);
			// The recursive delete removes everything the test wrote into its folder.
			Directory.Delete(folder, true);
		}

		/// <summary>A folder of its own for a test's files on disk; deleted when the test ends.</summary>
		private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

		private static Guid Id(int number)
		{
			// The number becomes the last 12 hex digits of a fixed prefix: Id(0xA1) ends in
			// -0000000000A1. The tests use this for the row ids they expect in the data files.
			return new Guid("A17E5E00-0000-4000-8000-" + number.ToString("X12"));
		}

		[Fact]
		public void DocumentGetsTheNextNumberOfItsRuleAndABarcode()
		{
			Document document = context.GetObject<Document>(Contract);
			INumerationRulesService numeration = context.GetService<INumerationRulesService>();
			NumerationRulesRule rule = context.GetObject<NumerationRules>(RefNumerationRules.ID).Rules.Single();

			// CreateNumber asks dvsys_num_get_first_free for the rule's next free number and
			// passes the session's employee as @NumUserID. The answer of that procedure yields the
			// C-0043 checked below.
			BaseCardNumber number = numeration.CreateNumber(server.Session.CardManager.GetCardData(Contract), document, rule);

			Assert.Equal("C-0043", number.Number);
			Assert.Same(number, document.Numbers.Single());
			Assert.Contains("@NumUserID=" + Clerk, Assert.Single(server.Calls("dvsys_num_get_first_free")));

			// The barcode is built from a number taken in a zone named D plus the date's OLE
			// Automation day number. It is that day number followed by the number padded to six
			// digits, day + "000043".
			string barcode = context.GetService<IBarcodeService>().GenerateBarcode(document, new DateTime(2026, 3, 2));

			// The cast to int drops the fractional part of the OLE date, which is the time of day.
			int day = (int)new DateTime(2026, 3, 2).ToOADate();
			Assert.Equal(day + "000043", barcode);
			Assert.Contains(server.Calls("dvsys_num_get_first_free"), c => c.Contains("@Zone=D" + day));
		}

		[Fact]
		public void MonthlyZoneOfSeveralMonthsCountsTheYearsSinceItsStart()
		{
			Document document = context.GetObject<Document>(Contract);
			INumerationRulesService numeration = context.GetService<INumerationRulesService>();
			NumerationRulesRule rule = context.GetObject<NumerationRules>(RefNumerationRules.ID).Rules.Single();
			NumerationRulesNumerator numerator = context.GetObject<NumerationRulesNumerator>(rule.Items.Single().NumeratorRef);
			// The numerator is changed only in the context, without AcceptChanges, yet
			// CreateNumber's zone follows these in-memory settings.
			numerator.ZoneType = NumerationRulesNumeratorZoneType.Monthly;
			numerator.ZoneInterval = 3;
			numerator.ZoneDate = new DateTime(2025, 1, 1);

			// With blocks of 3 months counted from the zone date, the zone is named M followed by
			// the year and month in which the card's block starts.
			numeration.CreateNumber(server.Session.CardManager.GetCardData(Contract), document, rule);

			// Registered on 2 March 2026 (the card's creation date): the quarter that begins in January 2026.
			Assert.Contains("@Zone=M202601", Assert.Single(server.Calls("dvsys_num_get_first_free")));
		}

		[Fact]
		public void NumbersXsltPrefixIsTransformedButItsScriptIsNotRun()
		{
			Document document = context.GetObject<Document>(Contract);
			INumerationRulesService numeration = context.GetService<INumerationRulesService>();
			NumerationRulesRule rule = context.GetObject<NumerationRules>(RefNumerationRules.ID).Rules.Single();
			NumerationRulesRuleItem item = rule.Items.Single();
			// {0} takes top-level elements such as a script block and {1} takes the template body.
			// Both prefixes below therefore share one stylesheet that declares the msxsl and u
			// namespaces.
			const string Stylesheet = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:msxsl='urn:schemas-microsoft-com:xslt' xmlns:u='urn:u'>{0}<xsl:template match='/'>{1}</xsl:template></xsl:stylesheet>";
			item.PrefixType = NumerationRulesRuleItemLexeme.Xslt;

			// A plain xsl:text prefix is transformed and placed in front of the padded number.
			item.Prefix = string.Format(Stylesheet, "", "<xsl:text>X-</xsl:text>");
			Assert.Equal("X-0043", numeration.CreateNumber(server.Session.CardManager.GetCardData(Contract), document, rule).Number);

			// u:P exists only in the embedded C# of msxsl:script. CreateNumber throws on this
			// prefix, and no number starting with S- reaches the document.
			item.Prefix = string.Format(Stylesheet, "<msxsl:script language='C#' implements-prefix='u'>public string P() { return \"S-\"; }</msxsl:script>", "<xsl:value-of select='u:P()'/>");
			Assert.ThrowsAny<Exception>(() => numeration.CreateNumber(server.Session.CardManager.GetCardData(Contract), document, rule));
			Assert.DoesNotContain(document.Numbers, n => n.Number.StartsWith("S-"));
		}
	
		[Fact]
		public void SignerOfAFileTheDocumentLacksIsLeftOut()
		{
			IDocumentService documents = context.GetService<IDocumentService>();
			Document document = context.GetObject<Document>(Contract);
			string terms = Path.Combine(folder, "Terms.txt");
			string annex = Path.Combine(folder, "Annex.txt.p7s");
			File.WriteAllText(terms, "Delivery within 20 days.\n");
			// The annex file is empty, and the signatures below are detached ones over the bytes
			// of "Annex", not over this file.
			File.WriteAllText(annex, "");
			// Only Terms.txt is answered as a file the server holds, and it becomes the document's
			// main file.
			HoldFile(new byte[0], true, "Terms.txt");
			documents.AddMainFile(document, terms);
			var certificate = SignatureFixture.CreateCertificate("CN=Clerk T.", "http://127.0.0.1/");
			// Each call builds a new detached signature (the second argument is true) whose signer
			// adds a Pkcs9DocumentName2 attribute naming Annex.txt. The two results are separate
			// objects, so each service call gets its own.
			Func<SignedCms> annexSigned = () =>
			{
				var signedCms = new SignedCms(new ContentInfo(Encoding.UTF8.GetBytes("Annex")), true);
				var signer = new CmsSigner(certificate);
				signer.SignedAttributes.Add(new Pkcs9DocumentName2("Annex.txt"));
				signedCms.ComputeSignature(signer);
				return signedCms;
			};
			SignedCms byName = annexSigned(), detached = annexSigned();

			// Both calls run on a worker task with a 30-second wait, so a call that blocks fails
			// the test instead of hanging it. AddSignatures should add none, and AttachMainFile
			// should return null.
			var adding = System.Threading.Tasks.Task.Run(() => new object[] { documents.AddSignatures(document, byName, false).Count(), documents.AttachMainFile(document, annex, detached) });
			Assert.True(adding.Wait(TimeSpan.FromSeconds(30)));
			Assert.Equal(new object[] { 0, null }, adding.Result);
			// Both SignedCms objects held one signer after ComputeSignature and end with none.
			Assert.Empty(byName.SignerInfos);
			Assert.Empty(detached.SignerInfos);
		}

		[Fact]
		public void FileOverTheDepartmentsSizeLimitIsRefused()
		{
			Document document = context.GetObject<Document>(Contract);
			IFileRestrictionsService restrictions = context.GetService<IFileRestrictionsService>();
			string small = Path.Combine(folder, "Terms.txt");
			string large = Path.Combine(folder, "Scan.pdf");
			// The files are 100 KB and 100 KB plus one byte. The limit of 100 given in the message
			// is met exactly by the first file and exceeded by the second, so the check allows a
			// size equal to the limit.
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
			// The details entry names a localized resource by library id and alias, with the file
			// name as its argument. The written call carries that alias in its XML.
			details.Add(LocalizationManager.GetLibraryId(), "Document_OperationMainFileSyncPropertiesFromFile", "Terms.docx");

			// The last argument is true, so the message is written at once by
			// dvsys_log_application_write_message with the card, the employee and the operation
			// ids.
			log.AddLogMessage(document, Document.SynchronizationFromFileOperation, details, true);

			string written = Assert.Single(server.Calls("dvsys_log_application_write_message"));
			Assert.Contains("@ResourceID=" + Contract, written);
			Assert.Contains("@EmployeeID=" + Clerk, written);
			Assert.Contains("@OperationID=" + Document.SynchronizationFromFileOperation.Id, written);
			Assert.Contains("Alias=\"Document_OperationMainFileSyncPropertiesFromFile\"", written);

			// A message that waits for the card to be saved is found at once, with the current
			// employee's name; the server is asked for the card's stored log too.
			log.AddLogMessage(document, Document.SynchronizationToFileOperation, "properties written to Terms.docx", false);
			LogMessage message = Assert.Single(log.GetLogMessages(null, null, document));
			Assert.Equal(new object[] { "Clerk T.", "properties written to Terms.docx", Contract },
				new object[] { message.EmployeeName, message.EventData, message.ResourceId });
			Assert.Contains(server.Log(), c => c.Contains("FROM [dbo].[dvsys_log_application]") && c.Contains("@ResourceID=" + Contract));
			// There is still one write, because the deferred message has not been sent yet.
			Assert.Single(server.Calls("dvsys_log_application_write_message"));

			// Saving the card writes what waited for it.
			document.MainInfo.Name = "Supply contract 2";
			// Changing the name gives AcceptChanges something to save, and saving the card sends
			// the deferred message as the second write, index 1.
			context.AcceptChanges();

			Assert.Contains("@Data=properties written to Terms.docx", server.Calls("dvsys_log_application_write_message")[1]);
		}
	
		[Fact]
		public void CardLogIsWrittenForEveryOperationWhenTheStrategyIsToLogAll()
		{
			Document document = context.GetObject<Document>(Contract);
			ILogService log = context.GetService<ILogService>();
			// Logging is raised to 2 after the context was created, and the next write already
			// carries this operation and its text as @Data.
			server.Session.Properties.Set("Logging", 2);

			log.AddLogMessage(document, Document.SynchronizationToFileOperation, "properties written to Terms.docx", true);

			string written = Assert.Single(server.Calls("dvsys_log_application_write_message"));
			Assert.Contains("@OperationID=" + Document.SynchronizationToFileOperation.Id, written);
			Assert.Contains("@Data=properties written to Terms.docx", written);
		}

		[Fact]
		public void VersionedFileIsCheckedOutAndInWithACommentOnItsNewVersion()
		{
			IVersionedFileCardService files = context.GetService<IVersionedFileCardService>();
			string original = Path.Combine(folder, "Terms.txt");
			File.WriteAllText(original, "Delivery within 20 days.\n");
			// Before each step HoldFile answers the server's file procedures for that step: an
			// empty file open for writing while the card is created, the original text open for
			// reading at checkout, and an empty writable file again at check-in.
			HoldFile(new byte[0], true);
			VersionedFileCard card = files.CreateCard(original);
			// A new card starts with a single version, "1", whose author is the session's
			// employee.
			Assert.Equal(new[] { "1" }, card.Versions.Select(v => v.VersionString));
			Assert.Equal(Clerk, card.CurrentVersion.AuthorId);

			HoldFile(Encoding.UTF8.GetBytes("Delivery within 20 days.\n"), false);
			string copy = files.CheckOut(card, false, Path.Combine(folder, "Terms (copy).txt"));
			Assert.Equal("Delivery within 20 days.\n", File.ReadAllText(copy));
			// CheckOut marks the card checked out to the session's employee and writes the stored
			// content to the given path.
			Assert.True(card.CheckedOut);
			Assert.Equal(Clerk, card.CheckoutUser);

			// Edited a minute later (a copy changed within two seconds of its download counts as unchanged).
			File.WriteAllText(copy, "Delivery within 10 days.\n");
			File.SetLastWriteTime(copy, DateTime.Now.AddMinutes(1));
			HoldFile(new byte[0], true);
			files.CheckIn(card, false, 1, "Shorter delivery", true);

			// Check-in adds version "2" and makes it current, and the comment is attached to that
			// new version.
			Assert.Equal(new[] { "1", "2" }, card.Versions.Select(v => v.VersionString));
			Assert.Equal("2", card.CurrentVersion.VersionString);
			FileComment comment = Assert.Single(card.CurrentVersion.Comments);
			Assert.Equal(new object[] { "Shorter delivery", Clerk }, new object[] { comment.Comment, comment.AuthorId });
			Assert.False(card.CheckedOut);
			// The last binary write carries the new content as hex after 0x: the UTF-8 bytes of
			// the edited text with BitConverter's dashes removed.
			Assert.Contains("@Data=0x" + BitConverter.ToString(Encoding.UTF8.GetBytes("Delivery within 10 days.\n")).Replace("-", ""),
				server.Calls("dvsys_binary_write_data").Last());
		}

		[Fact]
		public void DocumentOfAKindGetsAMainFileCheckedOutAndInCommentedAndZipped()
		{
			IDocumentService documents = context.GetService<IDocumentService>();
			// The server hands out the ids of new cards, so the card type answer is set to the
			// document card type before CreateDocument makes one.
			NewCardsAre(CardDocument.ID);
			KindsCardKind order = context.GetObject<KindsCardKind>(Id(0x54));
			// The kind Id(0x54) decides the new document's kind name and its first state, and the
			// author is the session's employee.
			Document document = documents.CreateDocument(null, order, DocumentVersioningType.Auto);
			Assert.Equal(new object[] { "Order", "Draft", "Clerk T." }, new object[] { document.SystemInfo.CardKind.Name, document.SystemInfo.State.DefaultName, document.MainInfo.Author.DisplayName });

			string terms = Path.Combine(folder, "Terms.txt");
			File.WriteAllText(terms, "Delivery within 20 days.\n");
			HoldFile(new byte[0], true, "Terms.txt");
			DocumentFile main = documents.AddMainFile(document, terms);
			context.AcceptChanges();
			Assert.Equal(new object[] { DocumentFileType.Main, "Terms.txt" }, new object[] { main.FileType, main.FileName });

			HoldFile(Encoding.UTF8.GetBytes("Delivery within 20 days.\n"), false, "Terms.txt");
			string copy = documents.LockMainFile(document, main);
			// This answer is given after the lock, so when UnlockMainFile runs, the file is
			// reported locked (1) with the session's own account as owner.
			Answer("dvsys_lock_get_status", "<Output Name='LockStatus' Value='1' /><Output Name='OwnerName' Value='TEST\\clerk' />");
			File.WriteAllText(copy, "Delivery within 10 days.\n");
			File.SetLastWriteTime(copy, DateTime.Now.AddMinutes(1));
			HoldFile(new byte[0], true, "Terms.txt");
			Assert.True(documents.UnlockMainFile(document, main));
			Assert.True(documents.AddMainFileComment(document, main, "Shorter delivery"));

			// The copy's edit, dated a minute later, makes UnlockMainFile check in version 2, and
			// the comment lands on the versioned file card.
			Assert.Equal("2", main.VersionedFileCard.CurrentVersion.VersionString);
			Assert.Equal("Shorter delivery", main.VersionedFileCard.Comments.Single().Comment);

			string zip = Path.Combine(folder, "Contract.zip");
			// ExportToZip writes each dictionary entry as a zip entry named by its key, so reading
			// Terms.txt back gives the stream's text.
			documents.ExportToZip(zip, new Dictionary<string, Stream> { { "Terms.txt", new MemoryStream(Encoding.UTF8.GetBytes("Delivery within 10 days.\n")) } });
			using (ZipFile archive = new ZipFile(zip))
			using (StreamReader entry = new StreamReader(archive.GetInputStream(archive.GetEntry("Terms.txt"))))
				Assert.Equal("Delivery within 10 days.\n", entry.ReadToEnd());
		}

		[Fact]
		public void DocumentsNameIsTakenFromTheCustomPropertiesOfItsEditedMainFileAsItsKindSays()
		{
			IDocumentService documents = context.GetService<IDocumentService>();
			Document document = context.GetObject<Document>(Contract);
			string terms = Path.Combine(folder, "Terms.docx");
			// A minimal Word document with one paragraph is written with the Open XML SDK, so
			// custom properties can be saved into its checked-out copy later.
			using (WordprocessingDocument word = WordprocessingDocument.Create(terms, WordprocessingDocumentType.Document))
				word.AddMainDocumentPart().Document = new Wordprocessing.Document(new Wordprocessing.Body(new Wordprocessing.Paragraph(
					new Wordprocessing.Run(new Wordprocessing.Text("Delivery within 20 days.")))));
			HoldFile(new byte[0], true, "Terms.docx");
			DocumentFile main = documents.AddMainFile(document, terms);
			context.AcceptChanges();

			// Taken for editing (checked out), the file gets a title; when the card's next change is accepted, the
			// document settings of its kind (Order: the property Title is the main info's name) take it into the card.
			HoldFile(File.ReadAllBytes(terms), false, "Terms.docx");
			string copy = documents.LockMainFile(document, main);
			Answer("dvsys_lock_get_status", "<Output Name='LockStatus' Value='1' /><Output Name='OwnerName' Value='TEST\\clerk' />");
			// The title goes into the checked-out copy as the custom property @Title, not into the
			// card.
			DocumentPropertyCollection properties = new DocumentPropertyCollection();
			properties.Add("@Title", "Framework contract");
			properties.Save(copy);
			// This gives AcceptChanges a change to save. The name asserted next differs from the
			// card's stored name only because of the file's property.
			document.MainInfo.DeliveryDate = new DateTime(2026, 3, 20);
			context.AcceptChanges();

			Assert.Equal("Framework contract", document.MainInfo.Name);
		}

		[Fact]
		public void PartnerCompanyIsAddedWithAnEmployee()
		{
			IPartnersService partners = context.GetService<IPartnersService>();
			PartnersCompany company = partners.AddNewUnit(null);
			company.Name = "Northwind";
			company.Type = PartnersCompanyType.Organization;
			PartnersEmployee employee = partners.AddNewEmployee(company);
			employee.FirstName = "Anna";
			employee.LastName = "Smirnova";
			context.AcceptChanges();

			// The ids are read from the context after saving. Row procedures are named per section
			// by the section id in upper-case braces form, e.g. dvsp_row_create_{...}.
			Guid companyId = context.GetObjectRef(company).Id;
			Assert.Same(employee, partners.Get(context.GetObjectRef(employee).Id));
			Assert.Same(company, employee.Unit);
			string companyRow = Assert.Single(server.Calls("dvsp_row_create_" + RefPartners.Companies.ID.ToString("B").ToUpper()));
			string employeeRow = Assert.Single(server.Calls("dvsp_row_create_" + RefPartners.Employees.ID.ToString("B").ToUpper()));
			Assert.Contains("@InstanceID=" + RefPartners.ID, companyRow);
			Assert.Contains("@RowID=" + companyId, companyRow);
			// The employee row is created with the company's row as its parent row.
			Assert.Contains("@ParentRowID=" + companyId, employeeRow);
			Assert.Contains("@Name=Northwind", Assert.Single(server.Calls("dvsp_row_set_data_" + RefPartners.Companies.ID.ToString("B").ToUpper())));
			Assert.Contains("@FirstName=Anna, @LastName=Smirnova", Assert.Single(server.Calls("dvsp_row_set_data_" + RefPartners.Employees.ID.ToString("B").ToUpper())));
		}

		[Fact]
		public void EmployeeAndUnitAreFound()
		{
			IStaffService staff = context.GetService<IStaffService>();
			// The stand-in runs no T-SQL: what the search's temporary table holds is the answer of its last batch.
			const string found = "SELECT DISTINCT [InstanceID] AS [RowID] FROM [dbo].[#dvsys_search]";
			// No search runs here; the batch that reads the search table is answered with one row
			// id, first the employee Clerk and then the unit Id(0x12).
			Answer("SQLBatch", "<When Parameter='Text' Value='" + found + "' /><ResultSet><Column Name='RowID' Type='guid' /><Row RowID='" + Clerk.ToString("B") + "' /></ResultSet>");
			StaffEmployee clerk = staff.FindEmpoyeeByAccountName("TEST\\clerk");
			Assert.Equal("Clerk T.", clerk.DisplayString);
			// The log shows the query on the employees table filtered on AccountName, with the
			// account passed as @p0.
			Assert.Contains(server.Log(), c => c.Contains("FROM [dbo].[dvtable_" + RefStaff.Employees.ID.ToString("B").ToUpper() + "]") && c.Contains("[AccountName]") && c.Contains("@p0=TEST\\clerk"));

			Answer("SQLBatch", "<When Parameter='Text' Value='" + found + "' /><ResultSet><Column Name='RowID' Type='guid' /><Row RowID='" + Id(0x12).ToString("B") + "' /></ResultSet>");
			StaffUnit sales = staff.FindUnitByActiveDirectoryId("5a1e5000");
			Assert.Equal("Sales", sales.Name);
			// The unit search filters the units table on ADsID with the given id.
			Assert.Contains(server.Log(), c => c.Contains("FROM [dbo].[dvtable_" + RefStaff.Units.ID.ToString("B").ToUpper() + "]") && c.Contains("[ADsID]") && c.Contains("=5a1e5000"));
		}

		[Fact]
		public void EmployeeIsLoadedFromTheDirectory()
		{
			using (DirectoryServer directory = new DirectoryServer())
			{
				IStaffService staff = context.GetService<IStaffService>();
				StaffEmployee clerk = context.GetObject<StaffEmployee>(Clerk);
				// The unit's ADsPath points at the test directory's Sales OU, so the account
				// lookup runs against that directory.
				clerk.Unit.ADsPath = directory.EntryPath("ou=Sales,dc=test,dc=local");

				// LoadEmployeeFromAD sets the fields it read on the employee and returns their
				// names, such as Email.
				List<string> loaded = staff.LoadEmployeeFromAD(clerk, "TEST\\clerk");

				Assert.Contains("Email", loaded);
				Assert.Equal(new object[] { "Tom", "Clerk", "Contracts desk", "tom.clerk@test.local", "+1 555 0100", "+1 555 0199" },
					new object[] { clerk.FirstName, clerk.LastName, clerk.Comments, clerk.Email, clerk.Phone, clerk.MobilePhone });
			}
		}

		[Fact]
		public void RoleModelAllowsAnOperationToARoleLinkedToItAndADenialWins()
		{
			IRoleModelService roleModel = context.GetService<IRoleModelService>();
			KindsCardKind order = context.GetObject<KindsCardKind>(Id(0x54));
			StatesState draft = context.GetObject<StatesState>(Id(0x61));
			StatesOperation edit = context.GetObject<StatesOperation>(Id(0x62));
			RoleModelRole author = context.GetObject<RoleModelRole>(Id(0x81));
			RoleModelRole reader = context.GetObject<RoleModelRole>(Id(0x82));

			// For edit in Draft, the author role alone gets Allowed, adding the reader role gives
			// Denied, and no roles at all gives NotAllowed.
			Assert.Equal(RoleModelOperationStatus.Allowed, roleModel.GetOperationStatus(order, new[] { author }, draft, edit));
			Assert.Equal(RoleModelOperationStatus.Denied, roleModel.GetOperationStatus(order, new[] { author, reader }, draft, edit));
			Assert.Equal(RoleModelOperationStatus.NotAllowed, roleModel.GetOperationStatus(order, new RoleModelRole[0], draft, edit));
		}

		[Fact]
		public void KindGetsAScriptWhoseCodeIsStored()
		{
			const string code = "public class OrderScript { public int Run() { return 42; } }";
			KindsCardKind order = context.GetObject<KindsCardKind>(Id(0x54));
			ScriptingScript script = context.GetService<IScriptingService>().CreateScript(order, code, ScriptingLanguage.Csharp);
			// Saving writes three rows: the code text in ScriptCodes, the script's reference to
			// that code row, and the kind's reference to the script.
			context.AcceptChanges();

			Assert.Same(script, order.Script);
			Assert.Equal(code, script.Code.Code);
			string codeRow = Assert.Single(server.Calls("dvsp_row_set_data_" + RefScripting.ScriptCodes.ID.ToString("B").ToUpper()));
			Assert.Contains("@Code=" + code, codeRow);
			Assert.Contains("@Code=" + context.GetObjectRef(script.Code).Id, Assert.Single(server.Calls("dvsp_row_set_data_" + RefScripting.Scripts.ID.ToString("B").ToUpper())));
			Assert.Contains("@Script=" + context.GetObjectRef(script).Id, Assert.Single(server.Calls("dvsp_row_set_data_" + RefKinds.CardKinds.ID.ToString("B").ToUpper())));
		}

		[Fact]
		public void TaskIsDelegatedAndCompletedAndItsAuthorGetsTheMail()
		{
			ITaskService tasks = context.GetService<ITaskService>();
			IStateService states = context.GetService<IStateService>();
			StaffEmployee clerk = context.GetObject<StaffEmployee>(Clerk);
			StaffEmployee petrov = context.GetObject<StaffEmployee>(Id(0x14));
			NewCardsAre(CardTask.ID);
			Task task = tasks.CreateTask(context.GetObject<KindsCardKind>(Id(0x56)));
			Stored(task);
			// The new task is in its kind's first state, Initialization.
			Assert.Equal("Initialization", task.SystemInfo.State.DefaultName);

			task.MainInfo.Name = "Check the contract";
			task.MainInfo.Author = clerk;
			// Both presets are switched on before saving, and the delegation below sends the task
			// to another employee.
			task.Preset.AllowDelegateManual = true;
			task.Preset.AllowDelegateToAnyEmployee = true;
			context.AcceptChanges();
			Assert.Contains("@Name=Check the contract", Assert.Single(server.Calls("dvsp_row_set_data_" + CardTask.MainInfo.ID.ToString("B").ToUpper())));

			task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = clerk });
			// The role model gives everyone its roles without conditions (the Controller's denial is nobody's).
			Assert.Equal(new[] { "Performer" }, context.GetService<IAccessCheckingService>().GetUserRoles(task).Select(r => r.Name));
			// Delegating to employee Id(0x14) replaces the current performer and records one
			// delegation entry whose performer is Clerk.
			Assert.True(tasks.Delegate(task, new[] { petrov }, null, false, false, null));
			Assert.Equal(new[] { petrov }, task.CurrentPerformers.Select(p => p.Employee));
			Assert.Equal(new[] { petrov }, task.Delegates.Single().DelegatedTo.Select(d => d.Employee));
			Assert.Equal(clerk, task.Delegates.Single().Performer);

			// CompleteTask returns the built-in state to move to. FindStateByBuiltIn finds the
			// task's matching state, and ChangeState applies it.
			BuiltInState done = tasks.CompleteTask(task, "Checked", petrov);
			states.ChangeState(task, states.FindStateByBuiltIn(done, task));
			Assert.Equal(new object[] { Task.CompletedState, "Completed", petrov, 100 },
				new object[] { done, task.SystemInfo.State.DefaultName, task.MainInfo.CompletedUser, task.MainInfo.PercentCompleted });
			// The last MainInfo write carries the completing employee Id(0x14).
			Assert.Contains("@CompletedUser=" + Id(0x14), server.Calls("dvsp_row_set_data_" + CardTask.MainInfo.ID.ToString("B").ToUpper()).Last());

			// The mail goes to the author's address, with the task's name in its subject and the
			// given link in its body.
			MailNotificationInfo mail = tasks.GetTaskCompletionMailNotificationInfo(task, "http://127.0.0.1/tasks/check");
			Assert.Equal("clerk@test.local", mail.Email);
			Assert.Contains("Check the contract", mail.Theme);
			Assert.Contains("http://127.0.0.1/tasks/check", mail.Body);

			// Its child task has completed too: stopping the related tasks leaves it as it is.
			Guid list = Id(0xA0), child = Id(0xA1);
			// The task's MainInfo row now points to the child task list Id(0xA0). That list's
			// Tasks row holds the child Id(0xA1), and the child's system row gives it the state
			// Id(0x6A).
			Stored(CardTask.MainInfo.ID, context.GetObjectRef(task).Id, context.GetObjectRef(task.MainInfo).Id, new XAttribute("ChildTaskList", list.ToString("B")));
			Stored(CardTaskList.Tasks.ID, list, Id(0xA2), new XAttribute("Task", child.ToString("B")));
			Stored(CardTask.MainInfo.ID, child, Id(0xA3), new XAttribute("Name", "Check the prices"));
			Stored(CardTask.System.ID, child, Id(0xA4), new XAttribute("State", Id(0x6A).ToString("B")));
			// The number of MainInfo writes is taken before stopping and compared after. An equal
			// count shows no task's MainInfo was written.
			int written = server.Calls("dvsp_row_set_data_" + CardTask.MainInfo.ID.ToString("B").ToUpper()).Length;
			Assert.Empty(tasks.StopExecutionRelatedTask(task, false).CompletedTasks);
			Assert.Equal(written, server.Calls("dvsp_row_set_data_" + CardTask.MainInfo.ID.ToString("B").ToUpper()).Length);
		}

		[Fact]
		public void CardViewGivesItsControlsViewDataTheKindsAccessInfoAndTheCardsChangeDate()
		{
			ICardViewService views = context.GetService<ICardViewService>();
			CardViewRequest request = new CardViewRequest { CardId = Contract };
			// The Author control asks for the display data of an employee row in the staff card,
			// so its view data is that employee's display string.
			request.ControlViewRequests.Add(new ControlViewRequest("Author", typeof(CommunicativeChooseBoxView).FullName,
				new CommunicativeChooseBoxView { ReferenceCardTypeId = RefStaff.ID, ReferenceSectionTypeId = RefStaff.Employees.ID }.SaveSettings(), Clerk.ToString("B")));
			request.BuiltInControlViewRequests.Add(new ControlViewRequest("Links", typeof(CardLinksControlView).FullName,
				"<CardLinksControlViewSettings><CardId>" + Contract + "</CardId></CardLinksControlViewSettings>", null));
			// The files view gets the session and the context, so its own GetViewData produces the
			// data the response is compared with.
			FilesControlView files = new FilesControlView { Session = server.Session, ObjectContext = context };
			files.ViewSettings.CardId = Contract;
			request.ControlViewRequests.Add(new ControlViewRequest("Files", typeof(FilesControlView).FullName, files.SaveSettings(), null));

			CardViewResponse view = views.GetCardView(request);
			Assert.Equal(Contract, view.CardId);
			Assert.Equal("Clerk T.", view.ControlViewResponses.Single(r => r.Name == "Author").ViewData);
			Assert.Equal(files.GetViewData(null), view.ControlViewResponses.Single(r => r.Name == "Files").ViewData);
			Assert.NotNull(CardLinksControlView.DeserializeViewData(view.BuiltInControlViewResponses.Single(r => r.Name == "Links").ViewData));

			// The Order kind's roles without conditions, and the operations its links give them in the card's state (Draft).
			XElement access = XElement.Parse(views.GetCardSystemView(new CardSystemViewRequest { CardId = Contract, KindId = Id(0x54) }).AccessInfo);
			// The role ids are sorted before the comparison, so their order in the XML does not
			// matter.
			Assert.Equal(new[] { Id(0x81), Id(0x82) }, access.Element("Roles").Elements().Select(r => (Guid)r.Attribute("ID")).OrderBy(r => r));
			Assert.Equal("2", access.Element("Operations").Elements().Single(o => (Guid)o.Attribute("ID") == Id(0x62)).Attribute("Result").Value);

			// The objects view is asked about the contract alone and returns its id with the
			// change date stored for it.
			ObjectInfo contract = views.GetObjectsView(new ObjectsViewRequest { ObjectsInfo = new List<ObjectInfo> { new ObjectInfo { Id = Contract } } }).ObjectsInfo.Single();
			Assert.Equal(new object[] { Contract, new DateTime(2026, 3, 5, 16, 0, 0) }, new object[] { contract.Id, contract.ChangeDate });
		}

		/// <summary>
		/// The stand-in keeps neither files nor file cursors: the file that the server holds, and the
		/// cursor open on it (for reading its content, or for writing a new content), are written to the
		/// database's answers before the server is asked for a file.
		/// </summary>
		private static readonly HashSet<string> answered = new HashSet<string>();

		/// <summary>
		/// The rows that a task the test made holds on the server once saved (the stand-in keeps no
		/// rows): its main info, presets and system info (with its state), put before the database's
		/// answers of their sections, places and values, which are given back on Dispose.
		/// </summary>
		private void Stored(Task task)
		{
			Guid cardId = context.GetObjectRef(task).Id;
			// The system row also carries the ids of the task's State and Kind, next to the rows
			// of its main info and presets.
			Stored(CardTask.MainInfo.ID, cardId, context.GetObjectRef(task.MainInfo).Id);
			Stored(CardTask.Presets.ID, cardId, context.GetObjectRef(task.Preset).Id);
			Stored(CardTask.System.ID, cardId, context.GetObjectRef(task.SystemInfo).Id,
				new XAttribute("State", context.GetObjectRef(task.SystemInfo.State).Id.ToString("B")), new XAttribute("Kind", context.GetObjectRef(task.SystemInfo.CardKind).Id.ToString("B")));
		}

		private void Stored(Guid sectionId, Guid cardId, Guid rowId, params XAttribute[] cells)
		{
			// Section ids appear in procedure names in upper-case braces form.
			string section = sectionId.ToString("B").ToUpper();
			XElement rows = Held("dvsp_section_get_rows_data_" + section);
			// The Column definitions are copied from the last existing answer, so the section's
			// rows file must already hold an answer with a result set.
			XElement set = new XElement("ResultSet", rows.Elements("Answer").Last().Element("ResultSet").Elements("Column"),
				new XElement("Row", new XAttribute("RowID", rowId.ToString("B")), new XAttribute("SysRowTimestamp", 1), new XAttribute("InstanceID", cardId.ToString("B")), cells));
			// The new answer is placed ahead of the existing ones and conditioned on the card's
			// InstanceID, so the latest Stored call comes first.
			rows.AddFirst(new XElement("Answer", new XElement("When", new XAttribute("Parameter", "InstanceID"), new XAttribute("Value", cardId.ToString("B"))), set));
			// The row lookup by RowID gets its own copy of the same result set.
			Held("dvsp_row_get_data_" + section).AddFirst(new XElement("Answer", new XElement("When", new XAttribute("Parameter", "RowID"), new XAttribute("Value", rowId.ToString("B"))), new XElement(set)));
			// The parent ids are Guid.Empty, so this is a top-level row, and Timestamp 1 matches
			// SysRowTimestamp.
			Held("dvsp_row_get_info_" + section).AddFirst(XElement.Parse("<Answer><When Parameter='RowID' Value='" + rowId.ToString("B") + "' /><Output Name='InstanceID' Value='" + cardId.ToString("B") +
				"' /><Output Name='ParentRowID' Value='" + Guid.Empty.ToString("B") + "' /><Output Name='ParentTreeRowID' Value='" + Guid.Empty.ToString("B") + "' /><Output Name='Timestamp' Value='1' /></Answer>"));
			// Every changed file is saved on each call, so a later call also rewrites the answers
			// that earlier calls added.
			foreach (KeyValuePair<string, XElement> file in changed)
				file.Value.Save(Procedure(file.Key));
		}

		/// <summary>The answers of a procedure, kept as they were before the test changed them.</summary>
		private XElement Held(string procedure)
		{
			XElement answers;
			// On the first access, the file's original text (null when there is none) is kept for
			// Dispose, together with one parsed copy. Later calls return that same copy, so
			// changes add up.
			if (!changed.TryGetValue(procedure, out answers))
			{
				string file = Procedure(procedure);
				held[procedure] = File.Exists(file) ? File.ReadAllText(file) : null;
				changed[procedure] = answers = File.Exists(file) ? XElement.Load(file) : new XElement("Procedure");
			}
			return answers;
		}

		/// <summary>
		/// held keeps each procedure's text from before the test, and changed keeps the edited
		/// answers keyed by procedure name.
		/// </summary>
		private readonly Dictionary<string, string> held = new Dictionary<string, string>();
		private readonly Dictionary<string, XElement> changed = new Dictionary<string, XElement>();

		private static string Procedure(string procedure)
		{
			// The answer files live under Data/ServicesDB/procedures in the test's base directory,
			// one per procedure.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ServicesDB", "procedures", procedure + ".xml");
		}

		private static void HoldFile(byte[] content, bool writing, string name = "File")
		{
			// Every held file shares the binary id Id(0xF2) and the file id Id(0xF1), so only one
			// file can be held at a time.
			string binary = Id(0xF2).ToString("B");
			Answer("dvsys_file_exists", "<Output Name='Exists' Value='1' />");
			Answer("dvsys_file_get_info", "<ResultSet><Column Name='BinaryID' Type='guid' /><Column Name='Name' Type='nvarchar' />" +
				"<Column Name='Ext' Type='nvarchar' /><Column Name='Size' Type='bigint' /><Column Name='ArchiveState' Type='tinyint' />" +
				"<Column Name='OfflineState' Type='tinyint' /><Column Name='StorageState' Type='tinyint' /><Column Name='CreationDateTime' Type='datetime' />" +
				"<Column Name='ChangeDateTime' Type='datetime' /><Row BinaryID='" + binary + "' Name='" + name + "' Ext='" + Path.GetExtension(name) + "' Size='" + content.Length +
				"' ArchiveState='0' OfflineState='0' StorageState='0' CreationDateTime='2026-03-02T09:30:00' ChangeDateTime='2026-03-02T09:30:00' /></ResultSet>");
			// Flags is 2 for a cursor open for writing and 1 for reading. Size and Length are the
			// content's length; HoldFile(new byte[0], true, "Terms.txt") gives 0, Ext .txt and
			// Flags 2.
			Answer("dvsys_cursor_file_get_info", "<ResultSet><Column Name='Flags' Type='int' /><Column Name='FileID' Type='guid' />" +
				"<Column Name='BinaryID' Type='guid' /><Column Name='Length' Type='bigint' /><Column Name='Misc' Type='bigint' /><Row Flags='" +
				(writing ? 2 : 1) + "' FileID='" +
				Id(0xF1).ToString("B") + "' BinaryID='" + binary + "' Length='" + content.Length + "' Misc='0' /></ResultSet>");
			// The content is given base64-encoded as the Data column.
			Answer("dvsys_binary_read_data", "<ResultSet><Column Name='Data' Type='varbinary' /><Row Data='" + Convert.ToBase64String(content) + "' /></ResultSet>");
		}

		/// <summary>
		/// The stand-in keeps no cards: the type of the cards a test makes (the server gives them their
		/// ids) is the last answer, without conditions, of dvsys_card_get_type.
		/// </summary>
		private static void NewCardsAre(Guid cardTypeId)
		{
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ServicesDB", "procedures", "dvsys_card_get_type.xml");
			XDocument answers = XDocument.Load(file);
			// Only unconditional answers are removed, so conditioned ones stay, and then one
			// unconditional answer with the given type is appended.
			answers.Root.Elements("Answer").Where(a => !a.Elements("When").Any()).Remove();
			answers.Root.Add(XElement.Parse("<Answer><Output Name='CardTypeID' Value='" + cardTypeId.ToString("B") +
				"' /><Output Name='SDID' Value='{D1A0C1E0-0000-4000-8000-0000000000E1}' /></Answer>"));
			answers.Save(file);
		}

		private static void Answer(string procedure, string answer)
		{
			// The whole answer file is replaced by one unconditional answer, and the name is
			// recorded so Dispose deletes the file.
			answered.Add(procedure);
			File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "ServicesDB", "procedures", procedure + ".xml"),
				"<Procedure><Answer>" + answer + "</Answer></Procedure>");
		}
	}
}
