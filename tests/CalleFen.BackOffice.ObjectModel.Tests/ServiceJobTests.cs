using System;
using System.IO;
using System.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Tests;
using CalleFen.Platform.ObjectModel;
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
			server.Session.Properties.Set("EmployeeID", Clerk);
			server.Session.Properties.Set("Logging", 0);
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
	}
}
