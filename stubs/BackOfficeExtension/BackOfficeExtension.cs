// Stand-in for the BackOffice extension of the storage server ("BackOfficeExtension", the server side of
// the BackOffice library, which the first commit lacks): each member that part 006 calls through its
// server-extension proxy and the extension manager, and the employee of a session (IUserInfoExtension).
// A host names it in its extensions
// (BackOfficeExtension = CalleFen.Stubs.BackOfficeExtension.BackOfficeExtension, BackOfficeExtensionStandIn).
// Every member works over the storage server: its methods, the procedure with which it reads a card
// section's rows, or parameterized queries on its tables; the stand-in keeps no state of its own.
// - Card log: items are written to the storage server's application log (LogWriteEx); the log of a card is
//   read from that log's table with a parameterized query.
// - Employee: the employee of the staff card whose account name is the session's user; locked while the
//   employee's lock period (LockedFrom, up to LockedTo if given) lasts.
// - Role model (BackOfficeExtension.Roles.cs): the extension's condition engine (staff hierarchy, groups,
//   calendar, custom triggers) is not rebuilt and no role condition is evaluated. The roles of the card
//   kind's role model (those of the kind whose settings it uses, and the common roles) that have no
//   conditions are everyone's, the others nobody's; the executed roles are those roles. Each operation that
//   the kind's links name in the card's state gets the status that the links give those roles, a denial
//   winning (as 006's RoleModelService.GetOperationStatus computes it). There is no roles cache to reset.
// - Task tree and the stop of related tasks (BackOfficeExtension.Tasks.cs); performers' search words and
//   the search by unique attributes (BackOfficeExtension.Search.cs); the card views of 006's card view
//   service and the card links of its card-links control (BackOfficeExtension.Views.cs).
namespace CalleFen.Stubs.BackOfficeExtension
{
	using System;
	using System.Data;
	using System.Linq;
	using System.Xml.Linq;

	using CalleFen.Platform.StorageServer;
	using CalleFen.Platform.StorageServer.Database;
	using CalleFen.Platform.StorageServer.Extensibility;

	public sealed partial class BackOfficeExtension : StorageServerExtension, IUserInfoExtension
	{
		private const string CardLogQuery =
			"SELECT tLog.[ID], tLog.[EmployeeID], tLog.[UserID], tUsers.[AccountName], tLog.[Date], tLog.[Type], tLog.[OperationID], " +
			"tLog.[TypeID], tLog.[ResourceName], tLog.[ResourceID], tLog.[ParentID], tLog.[Data] " +
			"FROM [dbo].[dvsys_log_application] tLog LEFT JOIN [dbo].[dvsys_users] tUsers ON tUsers.[UserID] = tLog.[UserID] " +
			"WHERE tLog.[ResourceID] = @ResourceID";

		// The staff card (the product's CardDefs.RefStaff) and its section of employees.
		private static readonly Guid Staff = new Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");
		private static readonly Guid StaffEmployees = new Guid("DBC8AE9D-C1D2-4D5E-978B-339D22B32482");

		/// <summary>Writes the log items (a &lt;LogItems&gt; document) to the application log.</summary>
		[ExtensionMethod]
		public void LogAddMessages(string serializedLogItems)
		{
			StorageServer server = new StorageServer(Application);
			Guid session = SessionRequest.Current.Session.SessionID;
			foreach (XElement item in XDocument.Parse(serializedLogItems).Root.Elements("LogItem"))
			{
				server.LogWriteEx(session, GuidAttribute(item, "ResourceId"), GuidAttribute(item, "TypeId"), GuidAttribute(item, "ParentId"),
					(EventTypeEnum)(int)item.Attribute("EventType"), GuidAttribute(item, "EventOperation"), (string)item.Attribute("ResourceName"), item.Value);
			}
		}

		/// <summary>As <see cref="LogAddMessages"/>, for a client that names its computer (the session's own is written).</summary>
		[ExtensionMethod]
		public void LogAddMessagesEx(string serializedLogItems, string userComputer, string computerAddress)
		{
			LogAddMessages(serializedLogItems);
		}

		/// <summary>
		/// The operations whose logging the database has switched off (dvsys_log_get_disabled_operations),
		/// separated by ';'.
		/// </summary>
		[ExtensionMethod]
		public string LogGetDisabledOperations()
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsys_log_get_disabled_operations"))
			{
				DataReader reader = command.ExecuteReader();
				System.Collections.Generic.List<string> operations = new System.Collections.Generic.List<string>();
				while (reader.Read())
					operations.Add(reader.GetGuid("OperationId").ToString("B").ToUpperInvariant());
				return String.Join(";", operations);
			}
		}

		/// <summary>The log of a card between two dates (both included), newest first.</summary>
		[ExtensionMethod]
		public CursorInfo LogFindMessages(Guid resourceId, DateTime dateFrom, DateTime dateTo)
		{
			return Read(CardLogQuery + " AND tLog.[Date] >= @DateFrom AND tLog.[Date] <= @DateTo ORDER BY tLog.[ID] DESC", resourceId, dateFrom, dateTo);
		}

		/// <summary>The whole log of a card, newest first.</summary>
		[ExtensionMethod]
		public CursorInfo LogGetMessages(Guid resourceId)
		{
			return Read(CardLogQuery + " ORDER BY tLog.[ID] DESC", resourceId, null, null);
		}

		/// <summary>
		/// The employee of the session's user: the staff employee whose account name is the session's
		/// account, locked while its lock period lasts; an empty id when the staff has no such employee.
		/// The server asks while it opens the session, so the staff is read on the request's connection.
		/// </summary>
		public EmployeeInfo GetEmployeeInfo()
		{
			string account = SessionRequest.Current.Session.UserAccount;
			XElement employee = Rows(Staff, StaffEmployees).FirstOrDefault(e => String.Equals((string)e.Attribute("AccountName"), account, StringComparison.OrdinalIgnoreCase));
			if (employee == null)
				return new EmployeeInfo(Guid.Empty, EmployeeStatus.Active);
			DateTime? from = (DateTime?)employee.Attribute("LockedFrom"), to = (DateTime?)employee.Attribute("LockedTo");
			return new EmployeeInfo(Id(employee), from <= DateTime.Now && !(to < DateTime.Now) ? EmployeeStatus.Locked : EmployeeStatus.Active);
		}

		/// <summary>
		/// The rows of a card's section (all of them, with their fields as attributes), read with the
		/// procedure with which the server reads a section's rows.
		/// </summary>
		private static XElement[] Rows(Guid instanceId, Guid sectionId)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareProcedure("dvsp_section_get_rows_data", sectionId))
			{
				command.SetParameter("UserID", SessionRequest.Current.Session.UserID);
				command.SetParameter("InstanceID", instanceId);
				command.SetParameter("ParentID", Guid.Empty);
				command.SetParameter("ReadType", (int)ReadTypeEnum.ReadAll);
				command.SetParameter("Timestamp", DbType.Int64, ParameterDirection.InputOutput, 0, 0L);
				return XElement.Parse(command.ExecuteXml(false)).Elements("row").ToArray();
			}
		}

		/// <summary>The rows of the query as one page of a cursor (with their schema, as the server's own row cursors).</summary>
		private static CursorInfo Read(string query, Guid resourceId, DateTime? dateFrom, DateTime? dateTo)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareStatement(query))
			{
				command.SetParameter("ResourceID", DbType.Guid, ParameterDirection.Input, 0, resourceId);
				if (dateFrom.HasValue)
				{
					command.SetParameter("DateFrom", DbType.DateTime, ParameterDirection.Input, 0, dateFrom.Value);
					command.SetParameter("DateTo", DbType.DateTime, ParameterDirection.Input, 0, dateTo.Value);
				}
				string rows = command.ExecuteXml(true);
				return new CursorInfo { FirstPage = rows, PageCount = 1, RowCount = (uint)XDocument.Parse(rows).Root.Elements().Count(e => e.Name.LocalName == "row") };
			}
		}

		private static Guid Id(XElement row)
		{
			return GuidAttribute(row, "RowID");
		}

		private static Guid GuidAttribute(XElement element, string name)
		{
			string value = (string)element.Attribute(name);
			return String.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
		}
	}
}
