/*
 * Tracks the set of items in one group operation, keyed by GUID, and moves items that fail from a
 * pending dictionary into a failed one. The base class builds the pending set from group-operation
 * XML, a collection or a single id. It removes duplicate ids, gives the batch a fresh group id and
 * then calls PrepareInputTable, so each subclass can mirror the set elsewhere.
 * FileGroupOperationInfo keeps that mirror as SQL rows tagged with the group id, records error
 * codes on them, reads nonzero codes back in CheckResults and deletes the rows in Dispose.
 * FolderInfo renders folder rows, plus an inline schema, as XML for a cursor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CalleFen.Platform.Xml.Schemas;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Database;
using System.Data;
using System.Collections;
using System.Diagnostics;

namespace CalleFen.Platform.StorageServer.GroupOperations
{
	#region GroupOperationInfo

	internal abstract class GroupOperationInfo<T> where T : class, IGroupItem
	{
		#region Private fields

		/// <summary>
		/// Protected so FileGroupOperationInfo can swap in an existing group id after the base
		/// constructor has run.
		/// </summary>
		protected Guid m_groupId;
		/// <summary>
		/// Pending ids. Each value stays null until SetItemInfo supplies details for that id.
		/// </summary>
		private Dictionary<Guid, T> m_items = null;
		/// <summary>
		/// An id sits in at most one of the two dictionaries: AddFailedItem removes it from m_items
		/// before adding it here, and SetItemInfo never re-adds an id that has already failed.
		/// </summary>
		private Dictionary<Guid, T> m_failedItems = null;

		#endregion

		#region Protected methods

		protected abstract void PrepareInputTable();
		protected abstract void SetSqlError(Guid id, int errorCode);

		protected GroupOperationInfo(string xmlData)
		{
			if (xmlData == null)
				throw new ArgumentNullException("xmlData");

			// Both a missing document and one with no Item array are rejected before any state is
			// built.
			GroupOperation data = XmlHelper<GroupOperation>.Deserialize(xmlData);
			if (data == null || data.Item == null)
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidGroupOperation);

			m_groupId = Guid.NewGuid();

			m_failedItems = new Dictionary<Guid, T>();
			m_items = new Dictionary<Guid, T>(data.Item.Length);
			foreach (GroupOperationItem item in data.Item)
			{
				// new Guid throws FormatException on a malformed ID; an ID that repeats is kept
				// only once.
				Guid id = new Guid(item.ID);
				if (!m_items.ContainsKey(id))
					m_items.Add(id, null);
			}

			// The call is virtual and made from the base constructor, so the override runs before
			// any derived constructor body and sees only m_groupId and m_items.
			PrepareInputTable();
		}

		protected GroupOperationInfo(ICollection<Guid> ids)
		{
			m_groupId = Guid.NewGuid();

			m_failedItems = new Dictionary<Guid, T>();
			m_items = new Dictionary<Guid, T>(ids.Count);
			foreach (Guid id in ids)
			{
				if (!m_items.ContainsKey(id))
					m_items.Add(id, null);
			}

			PrepareInputTable();
		}

		protected GroupOperationInfo(Guid id)
		{
			m_groupId = Guid.NewGuid();

			m_failedItems = new Dictionary<Guid, T>();
			m_items = new Dictionary<Guid, T>();
			m_items.Add(id, null);

			PrepareInputTable();
		}

		#endregion

		#region Properties

		public Dictionary<Guid, T> Items
		{
			get { return m_items; }
		}

		public Dictionary<Guid, T> FailedItems
		{
			get { return m_failedItems; }
		}

		public Guid GroupID
		{
			get { return m_groupId; }
		}

		#endregion

		#region GroupOperationInfo<T> members

		/// <summary>
		/// Only an id that is still pending moves, so an unknown or already failed id is ignored
		/// and a repeat call does nothing. Pass updateSql as false when the stored row already
		/// carries the code, as FileGroupOperationInfo.CheckResults does.
		/// </summary>
		public void AddFailedItem(Guid id, int errorCode, bool updateSql)
		{
			T info = null;
			if (m_items.TryGetValue(id, out info))
			{
				m_items.Remove(id);

				m_failedItems.Add(id, info);
				if (info != null)
					info.Error = errorCode;

				if (updateSql)
					SetSqlError(id, errorCode);
			}
		}

		/// <summary>
		/// SetItemInfo runs first so the error lands on this item object; if the id had already
		/// failed, nothing changes.
		/// </summary>
		public void AddFailedItem(T item, int errorCode)
		{
			SetItemInfo(item);
			AddFailedItem(item.ID, errorCode, true);
		}		

		/// <summary>
		/// Failed items with no details are traced with code -1.
		/// </summary>
		public virtual void CheckResults(string traceMessage)
		{
			if (FailedItems.Count > 0)
			{
				StringBuilder message = new StringBuilder();
				message.AppendLine(traceMessage);
				foreach (KeyValuePair<Guid, T> kvp in FailedItems)
				{
					message.AppendFormat(
						Resources.Trace_FailedItem,
						kvp.Key.ToString("B").ToUpper(),
						(kvp.Value != null) ? kvp.Value.Error : -1);
					message.AppendLine();
				}
				StorageServerTrace.Runtime.TraceData(TraceEventType.Error, 0, message.ToString());
			}
		}

		/// <summary>
		/// Replaces the details of a pending id, or adds an unknown id as pending unless it has
		/// already failed. An id added here gets no row from PrepareInputTable.
		/// </summary>
		public void SetItemInfo(T item)
		{
			if (m_items.ContainsKey(item.ID))
				m_items[item.ID] = item;
			else
			{
				if (!m_failedItems.ContainsKey(item.ID))
					m_items.Add(item.ID, item);
			}
		}

		/// <summary>
		/// Builds ErrorInfo XML with each ID in upper-case braced form, for example {0A1B...}, and
		/// code -1 where no details were set.
		/// </summary>
		public string GetFailedItemsInfo()
		{
			ErrorInfo data = new ErrorInfo();
			data.Item = new ErrorInfoItem[m_failedItems.Values.Count];
			int count = 0;
			// Values here can be null if an item failed without details, so the ID is taken from
			// the key.
			foreach (KeyValuePair<Guid, T> kvp in m_failedItems)
			{
				ErrorInfoItem item = new ErrorInfoItem();
				item.ID = kvp.Key.ToString("B").ToUpper();
				item.Code = (kvp.Value != null) ? kvp.Value.Error : -1;
				data.Item[count++] = item;
			}

			return XmlHelper<ErrorInfo>.Serialize(data);
		}

		/// <summary>
		/// Uses the "D" format, without braces, unlike the braced IDs above; input order and
		/// duplicates are kept.
		/// </summary>
		public static string GetItemsInfo(IList<Guid> items)
		{
			GroupOperation data = new GroupOperation();
			data.Item = new GroupOperationItem[items.Count];
			for (int i = 0; i < items.Count; i++)
			{
				data.Item[i] = new GroupOperationItem();
				data.Item[i].ID = items[i].ToString("D").ToUpper();
			}

			return XmlHelper<GroupOperation>.Serialize(data);
		}

		#endregion
	}

	#endregion

	#region FileGroupOperationInfo

	internal sealed class FileGroupOperationInfo : GroupOperationInfo<FileStateInfo>, IDisposable
	{
		public FileGroupOperationInfo(string xmlData)
			: base(xmlData)
		{
		}

		public FileGroupOperationInfo(ICollection<Guid> ids)
			: base(ids)
		{
		}

		/// <summary>
		/// Attaches to an existing group: the base gets an empty list, so PrepareInputTable inserts
		/// no rows under the temporary id before m_groupId is replaced. Items starts empty.
		/// </summary>
		public FileGroupOperationInfo(Guid groupId)
			:base(new List<Guid>())
		{
			m_groupId = groupId;
		}

		#region IDisposable members

		/// <summary>
		/// Deletes every row of the group only while Items still has entries, then clears Items, so
		/// a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if (Items.Count > 0)
			{
				using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(
					String.Format("DELETE {0} WITH(ROWLOCK) WHERE [GroupID] = @GroupID", Constants.GroupOperationTables.Files),
					CommandType.Text))
				{
					command.SetParameter("GroupID", m_groupId);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}

				Items.Clear();
			}
		}

		/// <summary>
		/// Rows with a nonzero Err become failed items with updateSql false, because the code came
		/// from the row itself. Ids that are not pending are skipped, and then the base method
		/// writes the trace.
		/// </summary>
		public override void CheckResults(string traceMessage)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(
				String.Format("SELECT [FileID], [Err] FROM {0} WITH(NOLOCK) WHERE [GroupID] = @GroupID AND [Err] <> 0", Constants.GroupOperationTables.Files),
				CommandType.Text))
			{
				command.SetParameter("GroupID", m_groupId);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
				{
					DataReader reader = command.ExecuteReader(CommandBehavior.SingleResult);
					while (reader.Read())
					{
						AddFailedItem(reader.GetGuid("FileID"), reader.GetInt32("Err"), false);
					}
				}
			}

			base.CheckResults(traceMessage);
		}

		#endregion

		#region FileGroupOperationInfo members

		/// <summary>
		/// Issues one INSERT per pending id, reusing the command and resetting only FileID.
		/// </summary>
		protected override void PrepareInputTable()
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(
				String.Format("INSERT {0} WITH(ROWLOCK) (GroupID, FileID) VALUES(@GroupID, @FileID)", Constants.GroupOperationTables.Files),
				CommandType.Text))
			{
				command.SetParameter("GroupID", m_groupId);

				foreach (Guid id in Items.Keys)
				{
					command.SetParameter("FileID", id);

					using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
					{
						command.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary>
		/// A code of 0 is stored but never read back, because CheckResults selects only rows with
		/// [Err] &lt;&gt; 0.
		/// </summary>
		protected override void SetSqlError(Guid id, int errorCode)
		{
			using (DatabaseCommand command = SessionRequest.Current.Connection.PrepareCommand(
				String.Format("UPDATE tFiles SET [Err] = @Err FROM {0} tFiles WITH(ROWLOCK) WHERE [GroupID] = @GroupID AND [FileID] = @FileID", Constants.GroupOperationTables.Files),
				CommandType.Text))
			{
				command.SetParameter("GroupID", m_groupId);
				command.SetParameter("FileID", id);
				command.SetParameter("Err", errorCode);

				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FileSqlProcessing))
				{
					command.ExecuteNonQuery();
				}
			}
		}

		#endregion
	}

	#endregion

	#region FolderInfo

	internal sealed class FolderInfo
	{
        #region Constructor

        public FolderInfo()
        {
        }
		
		public FolderInfo(Guid folderId)
		{
			this.FolderId = folderId;
		}
        #endregion

        #region Static methods

        /// <summary>
        /// The schema is appended before the rows, and each row carries an xmlns pointing at that
        /// inline Schema1.
        /// </summary>
        public static CursorInfo CreateCursor(FolderInfo[] infos)
        {
            CursorBuilder cb = new CursorBuilder();
            cb.AppendSchema(GetXmlSchema());

            foreach (FolderInfo fi in infos)
                cb.AppendRow(fi.GetXml(true));

            return cb.CreateCursorObject();
        }

        #endregion

        #region FolderInfo members

        public string GetXml(bool includeSchema)
		{
			XmlDocument trackInfoDoc = new XmlDocument();
			trackInfoDoc.PreserveWhitespace = true;

			// The element is never attached to the document; only its own OuterXml is returned.
			XmlElement root = trackInfoDoc.CreateElement("row");
			if (includeSchema)
				root.SetAttribute("xmlns", "x-schema:#Schema1");

			// Braced form and not upper-cased, unlike the IDs in the group-operation XML.
			root.SetAttribute("FolderID", this.FolderId.ToString("B"));
            root.SetAttribute("UnreadCount", this.UnreadCount.ToString());
            root.SetAttribute("HasChildren", this.HasChildren ? "1" : "0");
		
			return root.OuterXml;
		}

        /// <summary>
        /// Builds an XDR schema declaring an empty, closed "row" element.
        /// </summary>
        private static string GetXmlSchema()
        {
            XmlDocument schemaDoc = new XmlDocument();
            XmlElement schema = schemaDoc.CreateElement("Schema");

            schema.SetAttribute("name", "Schema1");
            schema.SetAttribute("xmlns", "urn:schemas-microsoft-com:xml-data");
            schema.SetAttribute("xmlns:dt", "urn:schemas-microsoft-com:datatypes");

            schemaDoc.AppendChild(schema);

            XmlElement elementType = schemaDoc.CreateElement("ElementType");
            elementType.SetAttribute("name", "row");
            elementType.SetAttribute("content", "empty");
            elementType.SetAttribute("model", "closed");

            schema.AppendChild(elementType);

            // The first pass declares each attribute with its dt:type, and the names must match
            // the ones GetXml writes.
            foreach (var item in new[] { 
                new { Name = "FolderID", Type = "string" },
                new { Name = "UnreadCount", Type = "int" },
                new { Name = "HasChildren", Type = "boolean" } })
            {
                XmlElement attributeType = schemaDoc.CreateElement("AttributeType");
                attributeType.SetAttribute("name", item.Name);
                attributeType.SetAttribute("type", "urn:schemas-microsoft-com:datatypes", item.Type);

                elementType.AppendChild(attributeType);
            }

            // The second pass lists the declared attributes on the row element type by name.
            foreach (var item in new[] { 
                new { Name = "FolderID", Type = "string" },
                new { Name = "UnreadCount", Type = "int" },
                new { Name = "HasChildren", Type = "boolean" } })
            {
                XmlElement attribute = schemaDoc.CreateElement("attribute");
                attribute.SetAttribute("type", item.Name);

                elementType.AppendChild(attribute);
            }

            return schema.OuterXml;
        }

		#endregion

		#region FolderInfo properties

		public Guid FolderId
		{
			get;
			set;
		}

        public Int32 UnreadCount
        {
            get;
            set;
        }

        public bool HasChildren
        {
            get;
            set;
        }

		#endregion
	}

	#endregion
}
