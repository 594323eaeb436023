// Part of the BackOffice extension stand-in (see BackOfficeExtension.cs): the performers' search words, over
// the staff card's units, employees and deputies as the server reads them (an employee's manager is its own,
// else its unit's), and the cards of a kind whose unique attributes have the values searched, with a
// parameterized query on the sections' tables. The answers are ids separated by ';'.
namespace CalleFen.Stubs.BackOfficeExtension
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.StorageServer;
	using CalleFen.Platform.StorageServer.Database;
	using CalleFen.Platform.StorageServer.Extensibility;

	public sealed partial class BackOfficeExtension
	{
		// The staff card's units and deputies (CardDefs.RefStaff).
		private static readonly Guid StaffUnits = new Guid("7473F07F-11ED-4762-9F1E-7FF10808DDD1");
		private static readonly Guid StaffDeputies = new Guid("ED414CB4-B205-4BE4-A2FA-5C0D3347CEB3");

		/// <summary>
		/// The employees (for "Units I manage", the units) that a search word of 006's PerformerSearchWordsManager
		/// gives for an employee (for "Employees of my department", for a unit).
		/// </summary>
		[ExtensionMethod]
		public string ResolveSearchWordEx(Guid searchWordId, Guid employeeId)
		{
			XElement[] employees = Rows(Staff, StaffEmployees), units = Rows(Staff, StaffUnits), deputies = Rows(Staff, StaffDeputies);
			Func<XElement, Guid> manager = e => GuidAttribute(e, "Manager") != Guid.Empty ? GuidAttribute(e, "Manager")
				: units.Where(u => Id(u) == GuidAttribute(e, "ParentRowID")).Select(u => GuidAttribute(u, "Manager")).FirstOrDefault();
			Func<Guid, IEnumerable<Guid>> subordinates = m => employees.Where(e => manager(e) == m && Id(e) != m).Select(Id);
			Func<Guid, IEnumerable<Guid>> all = null;
			all = m => subordinates(m).SelectMany(s => new[] { s }.Concat(all(s)));
			IEnumerable<Guid> found;
			switch (searchWordId.ToString().ToUpperInvariant())
			{
				case "F0340A86-22E6-491F-BA92-15A9510D27BB": // My manager
					found = employees.Where(e => Id(e) == employeeId).Select(manager);
					break;
				case "94B6978C-AFB2-4862-892F-6E374FC4E10A": // My subordinates
					found = subordinates(employeeId);
					break;
				case "08E802EA-C060-455B-981E-14A1CFD29E7B": // All my subordinates
					found = all(employeeId);
					break;
				case "D8E8EE19-3041-471D-AE57-DC85F941AA60": // I am deputy for
					found = deputies.Where(d => GuidAttribute(d, "DeputyID") == employeeId).Select(d => GuidAttribute(d, "ParentRowID"));
					break;
				case "30D6AA29-D642-49F1-9ABF-D713F995E49B": // My deputies
					found = deputies.Where(d => GuidAttribute(d, "ParentRowID") == employeeId).Select(d => GuidAttribute(d, "DeputyID"));
					break;
				case "0BC4BFB0-30C8-4839-9F4B-4065D48DC546": // Units I manage
					found = units.Where(u => GuidAttribute(u, "Manager") == employeeId).Select(Id);
					break;
				case "20E2348C-81AD-41E0-AE50-BD2924046B42": // Employees of my department
					found = employees.Where(e => GuidAttribute(e, "ParentRowID") == employeeId).Select(Id);
					break;
				default:
					found = new Guid[0];
					break;
			}
			return String.Join(";", found.Where(id => id != Guid.Empty).Distinct());
		}

		/// <summary>
		/// The cards of a kind, other than the card searched for, whose fields have the values of the search's
		/// parameters (all of them, or any with the union Or): a query on the tables of the fields' sections and
		/// of the card type's system section, the values as parameters.
		/// </summary>
		[ExtensionMethod]
		public string FindCardsByUniqueAttributes(Guid cardKindId, string searchParametersInfo)
		{
			XElement info = XElement.Parse(searchParametersInfo);
			XElement[] parameters = info.Elements("SearchParameter").ToArray();
			if (parameters.Length == 0)
				return String.Empty;
			SectionField[] fields = parameters.Select(p => SessionRequest.Current.Base.CardDefs.GetField(GuidAttribute(p, "FieldId"))).ToArray();
			CardObject card = fields[0];
			while (!(card is Card))
				card = card.Parent;
			string query = "SELECT tSystem.[InstanceID] FROM [dbo].[dvtable_" + ((Card)card).Sections.First(s => s.Name == "System").Id.ToString("B").ToUpper() +
				"] tSystem WHERE tSystem.[Kind] = @Kind AND tSystem.[InstanceID] <> @CardId AND (" + String.Join((string)info.Attribute("UnionType") == "Or" ? " OR " : " AND ",
				fields.Select((f, i) => "EXISTS (SELECT 1 FROM [dbo].[dvtable_" + ((CardSection)f.Parent).Id.ToString("B").ToUpper() + "] t" + i +
					" WHERE t" + i + ".[InstanceID] = tSystem.[InstanceID] AND t" + i + ".[" + f.Name + "] = @Value" + i + ")")) + ")";
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareStatement(query))
			{
				command.SetParameter("Kind", cardKindId);
				command.SetParameter("CardId", GuidAttribute(info, "CardId"));
				for (int i = 0; i < parameters.Length; i++)
					command.SetParameter("Value" + i, parameters[i].Value);
				DataReader reader = command.ExecuteReader();
				List<Guid> found = new List<Guid>();
				while (reader.Read())
					found.Add(reader.GetGuid("InstanceID"));
				return String.Join(";", found);
			}
		}
	}
}
