/*
 * Runs view SQL for the current session request: creating and dropping views, loading view
 * definitions, and driving keyset cursors and one-shot view cursors. All calls go through
 * SessionRequest.Current, sharing its connection, its session ID and its ViewSqlProcessing
 * counter, which wraps each database round trip. Keyset methods pass a cursor ID to procedures
 * whose names the caller supplies. The two methods that send lists of row orders follow a fixed
 * order on the same connection: create or truncate a temp table, bulk-write the rows, then run the
 * procedure that reads them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.Data.SqlClient;
using System.Xml;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.View;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.Data.Metadata.ViewModel;

namespace CalleFen.Platform.StorageServer.Methods
{
	static class ViewMethods
	{
		#region Public Methods

		/// <summary>
		/// Runs each command as its own text command, in array order. This method opens no
		/// transaction itself, so commands that ran before a failing one are not rolled back here.
		/// </summary>
		public static void CreateView(string[] commands)
		{
			// Holds the last command attempted, so the catch block can trace the script that
			// failed. An empty array runs nothing.
			string query = string.Empty;

			try
			{
                for (int i = 0; i < commands.Length; i++)
                {
                    query = commands[i];
                    using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(query, CommandType.Text))
                    {
                        using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
                            cmd.ExecuteNonQuery();
                    }
                }
			}
			catch
			{
				// Traces the failing script, then rethrows with a bare throw so the caller gets
				// the original exception and stack trace.
				StorageServerTrace.Runtime.TraceInformation(Resources.Trace_InvalidViewScript, query);
				throw;
			}
		}

		/// <summary>
		/// Any exception from the drop procedure is logged as a warning and swallowed, so callers
		/// never see a failed delete.
		/// </summary>
		public static void DeleteView(Guid viewID)
		{
			try
			{
				using (DatabaseCommand cmd =
					SessionRequest.Current.Connection.PrepareProcedure("dvsys_drop_view"))
				{
					cmd.SetParameter("ViewID", viewID);
                    using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
					    cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				StorageServerTrace.Runtime.TraceEvent(TraceEventType.Warning, 0, Resources.Trace_ErrDeleteView, viewID, ex.Message);
			}
		}

		#endregion

		#region ViewCursor Methods

		/// <summary>
		/// Escapes the name twice: "]" becomes "]]" for the bracketed identifier, and "'" becomes
		/// "''" for the string literal. For example, a]b'c becomes [a]]b''c]. A null name is
		/// treated as an empty string.
		/// </summary>
		public static bool ValidateViewProc(string procName)
		{
			bool result = false;
			string safeName = (procName ?? string.Empty).Replace("]", "]]").Replace("'", "''");
			// OBJECT_ID returns NULL when no object matches, and ISNULL turns that into 0, so the
			// scalar is always an int.
			string sql = string.Format("SELECT ISNULL(OBJECT_ID('[{0}]'), 0)", safeName);

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareStatement(sql))
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
                result = (int)cmd.ExecuteScalar() != 0;

			return result;
		}

		/// <summary>
		/// Reads only the first row of the definition procedure. If no row comes back, empty
		/// strings for both text and sorting are passed to the deserializer.
		/// </summary>
		public static CalleFen.Platform.Data.Metadata.ViewModel.View GetViewDefinition(Guid viewID)
		{
			string viewDef = string.Empty;
			string sorting = string.Empty;

			using (DatabaseCommand cmd =
				SessionRequest.Current.Connection.PrepareProcedure("dvsys_view_get_definition"))
			{
				cmd.SetParameter("ViewID", viewID);
				DataReader dataReader = null;
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				{
					dataReader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					if (dataReader.Read())
					{
						viewDef = dataReader.GetString("Text");
						sorting = dataReader.GetString("Sorting");
					}
				}
                // Runs after the counter and reader block has closed, outside the timed section.
                cmd.CheckError();
			}

			return ViewSerializer.Deserialize(viewDef, sorting);
		}

		#endregion

		#region KeySet id Cursors

		/// <summary>
		/// Registers a keyset cursor for the current session. The procedure and table name
		/// parameters are sent as strings of size 128.
		/// </summary>
		public static void StoreKeysetCursorInformation(Guid cursorId, string useProcName, string keysetTableName, int pageSize, string deleteProcName)
		{
            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(
				"dvsys_keyset_add_cursor_info", CommandType.StoredProcedure))
			{
				cmd.SetParameter("CursorID", cursorId);
				cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				cmd.SetParameter("ProcName", DbType.String, ParameterDirection.Input, 128, useProcName);
				cmd.SetParameter("PageSize", pageSize);
				cmd.SetParameter("KeysetTableName", DbType.String, ParameterDirection.Input, 128, keysetTableName);
				cmd.SetParameter("DeleteProcName", DbType.String, ParameterDirection.Input, 128, deleteProcName);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Drives the visitor as Begin, OnRowRead for each row, then EndRowRead. When OnRowRead
		/// returns false, reading stops early, but EndRowRead is still called. If the reader
		/// throws, EndRowRead is skipped.
		/// </summary>
		public static void KeysetCheckRowsAccess(Guid cursorId, string getSdidsProcName, ViewRowVisitor visitor)
		{
            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(getSdidsProcName, CommandType.StoredProcedure))
			{
				cmd.SetParameter("CursorID", cursorId);
				DataReader dataReader = null;
				int order;
				Guid sdid;
				Guid instanceId;
				bool isSelected;

                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				{
					dataReader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					visitor.BeginRowVisit();
					while (dataReader.Read())
					{
						order = dataReader.GetInt32("Order");
						sdid = dataReader.GetGuid("_SDID");
						instanceId = dataReader.GetGuid("InstanceID");
						isSelected = dataReader.GetBoolean("IsSelected", false);

						if (!visitor.OnRowRead(new ViewRowInfo(instanceId, sdid, order, isSelected)))
							break;
					};
					visitor.EndRowRead();
				}
			}
		}

		/// <summary>
		/// Sends the orders of failed rows to the set-order procedure through #KeysetHelperTable.
		/// The table lives on this connection, so all three steps must use the same connection in
		/// this order. Duplicate orders violate the table's primary key.
		/// </summary>
		public static void KeysetSetOrder(Guid cursorId, string setOrderProcName, List<int> failedRowsOrder)
		{
			DataTable idTable = new DataTable();
			idTable.Columns.Add("Order", typeof(int));
			foreach (int y in failedRowsOrder)
			{
				idTable.Rows.Add(new object[] {y});
			}

			// When a temp table from an earlier call on this connection still exists, it is
			// truncated instead of created again, so old orders never mix with new ones.
			string createTableScript = @"IF(OBJECT_ID('tempdb..#KeysetHelperTable') IS NOT NULL)
           TRUNCATE TABLE #KeysetHelperTable
          ELSE
           CREATE TABLE #KeysetHelperTable ( [Order] int NOT NULL PRIMARY KEY)";

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(createTableScript, CommandType.Text))
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				cmd.ExecuteNonQuery();

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				SessionRequest.Current.Connection.WriteToServer(idTable, "#KeysetHelperTable");

            using (DatabaseCommand cmd = 
				SessionRequest.Current.Connection.PrepareCommand(setOrderProcName, CommandType.StoredProcedure))
			{
				cmd.SetParameter("CursorID", cursorId);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
					cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// ShowHidden and ShowArchived are left out of the call entirely when null. ShowDeleted is
		/// always sent. User parameters are appended with immediate set to false, so no FolderLevel
		/// or LinkLevel defaults are added.
		/// </summary>
		public static void ExecutePrepareKeySetProc(
			Guid cursorId,
			Guid sourceId,
			ViewSourceEnum viewSource,
			bool? showArchived,
			bool? showHidden,
			bool showDeleted,
			string prepareProcName,
			List<MethodParameterInfo> userParams)
		{
            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(prepareProcName, CommandType.StoredProcedure))
			{
				cmd.SetParameter("CursorID", cursorId);
				cmd.SetParameter("Type", (int) viewSource);
				cmd.SetParameter("SourceID", sourceId);
				cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);

                cmd.SetParameter("ShowDeleted", showDeleted);
				if (showHidden.HasValue)
					cmd.SetParameter("ShowHidden", showHidden.Value);
				if (showArchived.HasValue)
                    cmd.SetParameter("ShowArchived", showArchived.Value);

				AppendParameters(cmd, userParams, false);

                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
					cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns the page as one string: the schema piece first, then one XML piece for each row
		/// between Min and Max. The list capacity is pageSize + 1 to hold the schema plus a full
		/// page.
		/// </summary>
		public static string ExecuteUseKeysetProc(
			int pageSize,
			Guid cursorId,
			string procName,
			int min,
			int max)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.OmitXmlDeclaration = true;
			List<string> xmlPieces = new List<string>(pageSize + 1);

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(procName, CommandType.StoredProcedure))
			{
				cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
				cmd.SetParameter("CursorID", cursorId);
				cmd.SetParameter("Min", min);
				cmd.SetParameter("Max", max);

				DataReader dataReader = null;
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				{
					dataReader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					xmlPieces.Add(dataReader.GetXmlSchema());
					while (dataReader.Read())
					{
						xmlPieces.Add(dataReader.GetXmlData(true));
					}
				}
			}
			return string.Concat(xmlPieces.ToArray());
		}

		/// <summary>
		/// Works in two passes. The first pass keeps every row not Denied, together with its XML.
		/// The second pass rechecks each kept row with AccessCheck(false) and appends it to the
		/// cursor. A rowLimit of zero or less means no limit.
		/// </summary>
		public static CursorInfo ExecuteViewProc(
			Guid sourceId,
			ScriptInfo scriptInfo,
			int rowLimit,
			ViewSourceEnum viewSource,
			bool? showHidden,
			bool? showArchived,
			bool showDeleted,
			List<MethodParameterInfo> userParams)
		{
			int accessDeniedCount = 0;
			List<ViewRowInfo> rows = new List<ViewRowInfo>();

			CursorBuilder xmlBuilder = new CursorBuilder();
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(scriptInfo.Text, scriptInfo.CommandType))
			{
				cmd.SetParameter("Type", (int) viewSource);
				cmd.SetParameter("SourceID", sourceId);
				cmd.SetParameter("SessionID", SessionRequest.Current.Session.SessionID);
                cmd.SetParameter("ShowDeleted", showDeleted);

				// Text scripts are treated as immediate, so AppendParameters supplies FolderLevel
				// and LinkLevel when the user did not.
				bool immediate = scriptInfo.CommandType == CommandType.Text;
				if (showHidden.HasValue)
					cmd.SetParameter("ShowHidden", showHidden.Value);
				if (showArchived.HasValue)
					cmd.SetParameter("ShowArchived", showArchived.Value);

				AppendParameters(cmd, userParams, immediate);

				DataReader dataReader = null;
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
				{
					dataReader = cmd.ExecuteReader(CommandBehavior.SingleResult);
					xmlBuilder.AppendSchema(dataReader.GetXmlSchema());

					while (dataReader.Read())
					{
						Guid sdid = dataReader.GetGuid("_SDID");
						Guid instanceId = dataReader.GetGuid("_InstanceID");

						ViewRowInfo rowInfo = new ViewRowInfo(instanceId, sdid, null);
						AccessCheckResult accessResult = rowInfo.AccessCheck(true);
						if (accessResult != AccessCheckResult.Denied)
						{
							rowInfo.Data = dataReader.GetXmlData(true);
							rows.Add(rowInfo);
						}

						// Only Allowed rows count toward rowLimit. Rows with another non-Denied
						// result are kept but not counted, so more rows than rowLimit can be
						// gathered. For example, with rowLimit 2 and rows Allowed, other, Allowed,
						// reading stops after the third row with three rows kept.
						if (accessResult == AccessCheckResult.Allowed)
							accessDeniedCount++;

						// Also stops on the first pass once rowLimit Allowed rows are counted.
						if (accessDeniedCount == rowLimit && rowLimit > 0)
							break;
					}
				}
			}

			// Pending rows are settled here. Rows still not Denied on the second check are
			// appended until the builder holds rowLimit rows.
			foreach (ViewRowInfo row in rows)
			{
				if (row.AccessCheck(false) != AccessCheckResult.Denied)
					xmlBuilder.AppendRow(row.Data);

				if (xmlBuilder.RowCount == rowLimit && rowLimit > 0)
					break;
			}

			return xmlBuilder.CreateCursorObject();
		}

		/// <summary>
		/// Same temp-table pattern as KeysetSetOrder, using #ViewSelection. The fetch procedure
		/// receives both the new and the old cursor ID, and the selected orders sit in the temp
		/// table it can read.
		/// </summary>
		public static void FetchSelection(string fetchProcName, Guid newCursorId, Guid oldCursorId, List<int> ids)
		{
			DataTable idTable = new DataTable();
			idTable.Columns.Add("Order", typeof(int));
			foreach (int y in ids)
			{
				idTable.Rows.Add(new object[] { y });
			}

			string createTableScript = @"IF(OBJECT_ID('tempdb..#ViewSelection') IS NOT NULL)
           TRUNCATE TABLE #ViewSelection
          ELSE
           CREATE TABLE #ViewSelection ( [Order] int NOT NULL PRIMARY KEY)";

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(createTableScript, CommandType.Text))
            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
                cmd.ExecuteNonQuery();

            using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
                SessionRequest.Current.Connection.WriteToServer(idTable, "#ViewSelection");

            using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(fetchProcName, CommandType.StoredProcedure))
            {
                cmd.SetParameter("NewCursorID", newCursorId);
                cmd.SetParameter("OldCursorID", oldCursorId);
                using (SessionRequest.Current.StartCounter(SessionRequest.Counters.ViewSqlProcessing))
                    cmd.ExecuteNonQuery();
            }
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Sets every user parameter first. For immediate scripts, it then adds FolderLevel = 1 and
		/// LinkLevel = 1 only when no user parameter has exactly that name. Because the name
		/// comparison is case-sensitive, a user parameter named "folderlevel" does not suppress the
		/// default.
		/// </summary>
		static void AppendParameters(
			DatabaseCommand command,
			List<MethodParameterInfo> userParams,
			bool immediate)
		{
			// вызов пользовательских параметров
			foreach (MethodParameterInfo parameter in userParams)
				command.SetParameter(parameter.Name, parameter.DbType, ParameterDirection.Input, parameter.Size, parameter.Value);


			if (immediate)
			{
				if (userParams.Find(delegate(MethodParameterInfo parameter) { return string.Compare(parameter.Name, "FolderLevel") == 0; } ) == null)
					command.SetParameter("FolderLevel", DbType.Int32, ParameterDirection.Input, 0, 1);

				if (userParams.Find(
					delegate(MethodParameterInfo parameter) { return string.Compare(parameter.Name, "LinkLevel") == 0; }) == null)
					command.SetParameter("LinkLevel", DbType.Int32, ParameterDirection.Input, 0, 1);
			}
		}
		#endregion
	}
}
