using System;
using System.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using Xunit;
using Xunit.Abstractions;

namespace CalleFen.BackOffice.ObjectModel.Tests
{
	public sealed class CardJobTests : IDisposable
	{
		private static readonly Guid Contract = new Guid("{B0FF1CE0-00D0-4000-8000-000000000001}");
		private readonly BackOfficeServer server = new BackOfficeServer();
		private readonly ITestOutputHelper output;

		public CardJobTests(ITestOutputHelper output) { this.output = output; }

		public void Dispose()
		{
			foreach (var l in server.Server.Log()) output.WriteLine(l);
			server.Dispose();
		}

		private static readonly Guid Sales = new Guid("{B0FF1CE0-0511-4000-8000-000000000002}");
		private static readonly Guid Ivan = new Guid("{B0FF1CE0-0512-4000-8000-000000000001}");
		private static readonly Guid Anna = new Guid("{B0FF1CE0-0512-4000-8000-000000000002}");

		[Fact]
		public void DocumentIsReadAndChanged()
		{
			Document document = server.Context.GetObject<Document>(Contract);
			Assert.Equal("Supply contract", document.MainInfo.Name);
			Assert.Equal("Smirnova A.", document.MainInfo.Author.DisplayName);
			var receivers = document.GetSection(CardDocument.ReceiversStaff.ID).Cast<BaseCardSectionRow>();
			Assert.Equal(new object[] { Ivan, Anna }, receivers.Select(r => r[CardDocument.ReceiversStaff.ReceiverStaff]));

			document.MainInfo.Name = "Supply contract 2";
			server.Context.AcceptChanges();
			string call = Assert.Single(server.Server.Calls("dvsp_row_set_data_" + CardDocument.MainInfo.ID.ToString("B").ToUpperInvariant()));
			Assert.Contains("@Name=Supply contract 2", call);
		}

		[Fact]
		public void StaffUnitHasEmployeesAndParent()
		{
			Staff staff = server.Context.GetObject<Staff>(RefStaff.ID);
			StaffUnit head = staff.Units.Single();
			StaffUnit sales = head.Units.Single();
			Assert.Equal("Sales", sales.Name);
			Assert.Equal(new[] { "Petrov I.", "Smirnova A." }, sales.Employees.Select(e => e.DisplayName));
			Assert.Same(head, sales.ParentUnit);
			Assert.Same(sales, sales.Employees[0].Unit);
			Assert.Same(sales.Employees[1], sales.Manager);
		}
	}
}
