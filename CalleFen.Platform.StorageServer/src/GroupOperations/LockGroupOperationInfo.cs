/*
 * Stages a set of resource IDs for a group lock operation in the temporary table #Locks, records
 * per-ID SQL error codes in it, and reads the failures back. PrepareInputTable has to run first:
 * it empties or creates #Locks and inserts one row per key of Items with Err left at its default
 * of 0. SetSqlError then marks single rows, and CheckResults gathers every row whose Err is
 * nonzero as a failed item before handing over to the base class. All statements run on the
 * current request's connection and are timed under the LockSqlProcessing counter.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.GroupOperations;

namespace CalleFen.Platform.StorageServer.GroupOperations
{
	internal sealed class LockGroupOperationInfo : GroupOperationInfo<LockStateInfo>
	{
		public LockGroupOperationInfo(string xmlData)
			: base(xmlData)
		{
		}

		public LockGroupOperationInfo(ICollection<Guid> ids)
			: base(ids)
		{
		}

		public override void CheckResults(string traceMessage)
		{
			string sql = string.Format("SELECT [ResourceID], [Err] FROM {0} WHERE [Err] <> 0", "#Locks");
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(sql, CommandType.Text))
			{
				// StartCounter pauses any enclosing counter, and disposing the returned object
				// resumes it, so only this SQL time is charged to LockSqlProcessing.
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
				{
					DataReader results = cmd.ExecuteReader(CommandBehavior.SingleResult);
					while (results.Read())
					{
						AddFailedItem(results.GetGuid("ResourceID"), results.GetInt32("Err"), false);
					}
				}
			}
			base.CheckResults(traceMessage);
		}

		protected override void PrepareInputTable()
		{
			// If the table already exists for this connection, it is reused and only its rows are
			// deleted. This keeps the primary key and the Err default, and stops rows from an
			// earlier operation from mixing into this one.
			string clearSql = string.Format("IF OBJECT_ID('tempdb..{0}') IS NOT NULL\r\nDELETE FROM {0}\r\nELSE\r\nCREATE TABLE {0}(ResourceID uniqueidentifier NOT NULL PRIMARY KEY, Err int DEFAULT 0 NOT NULL)", "#Locks");
			using (DatabaseCommand clearLocks = SessionRequest.Current.Connection.PrepareCommand(clearSql, CommandType.Text))
			{
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
				{
					clearLocks.ExecuteNonQuery();
				}
			}

			string insQuerStr = string.Format("INSERT {0}(ResourceID) VALUES(@ResourceID)", "#Locks");
			using (DatabaseCommand insLocksCmd = SessionRequest.Current.Connection.PrepareCommand(insQuerStr, CommandType.Text))
			{
				// The one prepared insert is reused, with only its parameter reset for each ID.
				foreach (Guid id in Items.Keys)
				{
					insLocksCmd.SetParameter("ResourceID", id);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
					{
						insLocksCmd.ExecuteNonQuery();
					}
				}
			}
		}

		protected override void SetSqlError(Guid id, int errorCode)
		{
			// Rows are matched by ResourceID, so an ID that PrepareInputTable did not insert
			// changes nothing.
			string sql = string.Format("UPDATE tLocks SET [Err] = @Err FROM {0} tLocks WHERE [ResourceID] = @ResourceID", "#Locks");
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareCommand(sql, CommandType.Text))
			{
				cmd.SetParameter("ResourceID", id);
				cmd.SetParameter("Err", errorCode);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.LockSqlProcessing))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}
	}
}
