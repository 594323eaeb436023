// Stand-in for the BackOffice extension of the storage server ("BackOfficeExtension", the server side of
// the BackOffice library, which the first commit lacks): the card log methods that 006's log service
// calls through its server-extension proxy and the operations whose logging the database switched off. A host names it in its extensions
// (BackOfficeExtension = CalleFen.Stubs.BackOfficeExtension.BackOfficeExtension, BackOfficeExtensionStandIn).
// Log items are written to the storage server's application log (LogWriteEx); the log of a card is read
// from that log's table with a parameterized query.
namespace CalleFen.Stubs.BackOfficeExtension
{
	using System;
	using System.Data;
	using System.Linq;
	using System.Xml.Linq;

	using CalleFen.Platform.StorageServer;
	using CalleFen.Platform.StorageServer.Database;
	using CalleFen.Platform.StorageServer.Extensibility;

	public sealed class BackOfficeExtension : StorageServerExtension
	{
		private const string CardLogQuery =
			"SELECT tLog.[ID], tLog.[EmployeeID], tLog.[UserID], tUsers.[AccountName], tLog.[Date], tLog.[Type], tLog.[OperationID], " +
			"tLog.[TypeID], tLog.[ResourceName], tLog.[ResourceID], tLog.[ParentID], tLog.[Data] " +
			"FROM [dbo].[dvsys_log_application] tLog LEFT JOIN [dbo].[dvsys_users] tUsers ON tUsers.[UserID] = tLog.[UserID] " +
			"WHERE tLog.[ResourceID] = @ResourceID";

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

		private static Guid GuidAttribute(XElement element, string name)
		{
			string value = (string)element.Attribute(name);
			return String.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
		}
	}
}
