using System;
using System.Collections.Generic;
using System.Data;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.GroupOperations;

namespace CalleFen.Platform.StorageServer.Helpers
{
	/// <summary>
	/// Hands the resources of a group log entry to dvsys_log_write_message_group: they are bulk-copied
	/// into the temporary table #log_input (ResourceID, TypeID, ResourceName) of the request's
	/// connection, which the procedure reads.
	/// </summary>
	internal static class LogHelper
	{
		private const string CreateInputTableSql =
			"IF(OBJECT_ID('tempdb..#log_input') IS NOT NULL)\r\n" +
			"  TRUNCATE TABLE #log_input\r\n" +
			"ELSE\r\n" +
			"  CREATE TABLE #log_input ([ResourceID] uniqueidentifier NOT NULL, [TypeID] uniqueidentifier NULL, " +
			"[ResourceName] nvarchar(256) COLLATE database_default NULL)";

		/// <summary>
		/// Each pair is a resource ID (key) and its type ID (value).
		/// </summary>
		public static void PrepareLogInput(SessionRequest request, IList<KeyValuePair<Guid, Guid>> resourceIDs)
		{
			DataTable table = CreateInputTable();
			foreach (KeyValuePair<Guid, Guid> resource in resourceIDs)
				table.Rows.Add(resource.Key, resource.Value, DBNull.Value);

			WriteInputTable(request, table);
		}

		/// <summary>
		/// Each item gives its ID, type ID and name.
		/// </summary>
		public static void PrepareLogInput<T>(SessionRequest request, IDictionary<Guid, T> items)
			where T : IGroupItem
		{
			DataTable table = CreateInputTable();
			foreach (T item in items.Values)
				table.Rows.Add(item.ID, item.TypeID, (object)item.Name ?? DBNull.Value);

			WriteInputTable(request, table);
		}

		private static DataTable CreateInputTable()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ResourceID", typeof(Guid));
			table.Columns.Add("TypeID", typeof(Guid));
			table.Columns.Add("ResourceName", typeof(string));
			return table;
		}

		private static void WriteInputTable(SessionRequest request, DataTable table)
		{
			using (DatabaseCommand command = request.Connection.PrepareCommand(CreateInputTableSql, CommandType.Text))
			{
				using (request.StartCounter(SessionRequest.Counters.LogSqlProcessing))
					command.ExecuteNonQuery();
			}

			using (request.StartCounter(SessionRequest.Counters.LogSqlProcessing))
				request.Connection.WriteToServer(table, "#log_input");
		}
	}
}
