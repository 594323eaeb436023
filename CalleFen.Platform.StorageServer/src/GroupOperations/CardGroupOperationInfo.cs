/*
 * Keeps the group's card IDs as rows of the [dbo].[dvsys_card_group] table, each row tagged with
 * m_groupId. PrepareInputTable inserts one row per item, SetSqlError puts an error code on
 * matching rows, CheckResults reads rows with a non-zero code back as failed items, and Dispose
 * deletes the group's rows. SourceCardID holds the parent ID when one was given and otherwise the
 * card's own ID, and this decides which rows an error lands on.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer.GroupOperations
{
	/// <summary>
	/// Объект, содержащий информацию о операции, выполняющейся с карточками
	/// </summary>
	internal sealed class CardGroupOperationInfo : GroupOperationInfo<CardStateInfo>, IDisposable
	{
		/// <summary>
		/// Guid.Empty when the object is built from XML, which makes each inserted row its own
		/// source card.
		/// </summary>
		Guid m_parentID;

		public CardGroupOperationInfo(String xmlData)
			: base(xmlData)
		{
			m_parentID = Guid.Empty;
		}

		public CardGroupOperationInfo(ICollection<Guid> ids, Guid parentID)
			: base(ids)
		{
			m_parentID = parentID;
		}

		/// <summary>
		/// Конструктор для создания информации об операции с карточками по их родителю
		/// </summary>
		/// <param name="parentID">Идентификатор родителя</param>
		public CardGroupOperationInfo(Guid parentID)
			: base(parentID)
		{
			m_parentID = parentID;
		}

		#region Public methods

		public void Dispose()
		{
			// When no items were added there are no rows to delete. Clearing Items afterwards
			// makes a second Dispose skip the DELETE.
			if (Items.Count > 0)
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(String.Format(
					"DELETE {0} WITH(ROWLOCK) WHERE [GroupID] = @GroupID", 
					"[dbo].[dvsys_card_group]"), CommandType.Text))
				{
					command.SetParameter("GroupID", m_groupId);
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}
				Items.Clear();
			}
		}

		#endregion

		#region GroupOperationInfo<TStateInfo> Members

		public override void CheckResults(string traceMessage)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(String.Format(
				"SELECT [InstanceID], [Err] FROM {0} WITH(NOLOCK) WHERE [GroupID] = @GroupID AND [Err] <> 0", 
				"[dbo].[dvsys_card_group]"), CommandType.Text))
			{
				command.SetParameter("GroupID", m_groupId);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
				{
					using (DataReader it = command.ExecuteReader(CommandBehavior.SingleResult))
					{
						while (it.Read())
						{
							this.AddFailedItem(it.GetGuid("InstanceID"), it.GetInt32("Err"), false);
						}
					}
				}
			}

			// The failed rows are recorded first, so the base check runs with them already added.
			base.CheckResults(traceMessage);
		}

		#endregion

		#region GroupOperationInfo<CardStateInfo> Members

		protected override void PrepareInputTable()
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(String.Format(
				"INSERT {0} WITH(ROWLOCK) (GroupID, InstanceID, SourceCardID) VALUES(@GroupID, @InstanceID, @ParentID)", 
				"[dbo].[dvsys_card_group]"), CommandType.Text))
			{
				command.SetParameter("GroupID", m_groupId);
				// One prepared command is reused: only the instance and parent parameters change
				// per item, and each INSERT runs on its own.
				foreach (Guid id in Items.Keys)
				{
					command.SetParameter("InstanceID", id);
					// Example: with parent P and items A and B, both rows get SourceCardID P;
					// without a parent, A's row gets A.
					command.SetParameter("ParentID", (m_parentID != Guid.Empty ? m_parentID : id));
					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}
			}
		}

		protected override void SetSqlError(Guid id, int errorCode)
		{
			// Rows are matched on SourceCardID. With a parent set, an error for the parent marks
			// every row of the group, while an error for a child ID matches no row.
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(String.Format(
				"UPDATE tCards SET [Err] = @Err " +
				"FROM {0} tCards WITH(ROWLOCK) " +
				"WHERE [GroupID] = @GroupID AND [SourceCardID] = @InstanceID", 
				"[dbo].[dvsys_card_group]"), CommandType.Text))
			{
				command.SetParameter("GroupID", m_groupId);
				command.SetParameter("InstanceID", id);
				command.SetParameter("Err", errorCode);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.CardSqlProcessing))
				{
					command.ExecuteNonQuery();
				}
			}
		}

		#endregion
	}
}
