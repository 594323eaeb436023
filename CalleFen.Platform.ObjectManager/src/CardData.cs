using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The data of one card: its information (description, dates, template flag, topic), and the rows
	/// of its sections, read from the server when first used (CardGetInfo, CursorOpenCardData).
	/// A change is written at once (RowSetData, RowCreate, RowDelete, ...), or, while the card is in
	/// update (<see cref="BeginUpdate"/>), kept and saved in one batch (BatchUpdate) by
	/// <see cref="EndUpdate"/> or <see cref="CardManager.BatchUpdate"/>.
	/// </summary>
	public partial class CardData
	{
		private CardType type;
		private XmlElement info;
		private SectionDataCollection sections;
		private readonly List<PendingOperation> pending = new List<PendingOperation>();
		private string barcode;

		internal CardData(UserSession session, Guid id, CardType type)
		{
			Session = session;
			Id = id;
			this.type = type;
		}

		public Guid Id { get; private set; }

		public UserSession Session { get; private set; }

		public CardType Type
		{
			get
			{
				if (type == null)
					type = Session.CardManager.CardTypes[ServerXml.GuidValue(Info, "CardTypeID")];
				return type;
			}
		}

		/// <summary>The sections of the card, subsections included, by section id.</summary>
		public SectionDataCollection Sections
		{
			get
			{
				if (sections == null)
					Load();
				return sections;
			}
		}

		public string Description
		{
			get { return ServerXml.Value(Info, "Description") ?? String.Empty; }
			set
			{
				Info.SetAttribute("Description", value ?? String.Empty);
				WriteInfo();
			}
		}

		public bool IsTemplate
		{
			get { return ServerXml.Value(Info, "Template") == "1"; }
			set
			{
				Info.SetAttribute("Template", value ? "1" : "0");
				WriteInfo();
			}
		}

		public string Topic
		{
			get { return ServerXml.Value(Info, "Topic") ?? String.Empty; }
		}

		public Guid TopicId
		{
			get { return ServerXml.GuidValue(Info, "TopicID"); }
		}

		public int TopicIndex
		{
			get { return GetInfoInt32("TopicIndex"); }
		}

		public DateTime CreateDate
		{
			get { return GetInfoDate("CreationDateTime"); }
		}

		public DateTime ChangeDate
		{
			get { return GetInfoDate("ChangeDateTime"); }
		}

		public bool WasRead
		{
			get { return ServerXml.Value(Info, "WasRead") == "1"; }
		}

		public ArchiveStateEnum ArchiveState
		{
			get { return (ArchiveStateEnum)GetInfoInt32("ArchiveState"); }
		}

		/// <summary>
		/// The card's bar code as the card information gives it; the server has no call that stores
		/// one, so a value set here stays with this client.
		/// </summary>
		public string Barcode
		{
			get { return barcode ?? ServerXml.Value(Info, "Barcode") ?? String.Empty; }
			set { barcode = value ?? String.Empty; }
		}

		/// <summary>How much of the card to read; the client reads every section at once.</summary>
		public FetchMode FetchMode { get; set; }

		/// <summary>True between <see cref="BeginUpdate"/> and <see cref="EndUpdate"/> or <see cref="CancelUpdate"/>.</summary>
		public bool InUpdate { get; private set; }

		public LockStatus LockStatus
		{
			get { return Session.LockManager.GetLockStatus(Id); }
		}

		public string LockOwner
		{
			get { return Session.LockManager.GetLockOwner(Id); }
		}

		/// <summary>Keeps the changes from now on, to save them in one batch.</summary>
		public void BeginUpdate()
		{
			InUpdate = true;
		}

		/// <summary>Saves the kept changes in one batch (BatchUpdate) and ends the update.</summary>
		public void EndUpdate()
		{
			Session.CardManager.BatchUpdate(new[] { Id });
			InUpdate = false;
		}

		/// <summary>Drops the kept changes, ends the update and reads the card again.</summary>
		public void CancelUpdate()
		{
			ClearPending();
			InUpdate = false;
			Refresh(true);
		}

		/// <summary>
		/// Reads the card information again, and with <paramref name="refreshSections"/> the rows too;
		/// changes kept in update are dropped.
		/// </summary>
		public void Refresh(bool refreshSections)
		{
			ClearPending();
			info = null;
			barcode = null;
			if (refreshSections)
				sections = null;
		}

		public void Refresh()
		{
			Refresh(true);
		}

		/// <summary>Locks the card for this session, or checks it out (LockSet).</summary>
		public void PlaceLock(bool checkOut)
		{
			Session.LockManager.PlaceLock(Id, ResourceTypeEnum.Card, Guid.Empty, Id, checkOut);
		}

		public void RemoveLock()
		{
			Session.LockManager.RemoveLock(Id);
		}

		/// <summary>A copy of the card made by the server (CardCopy).</summary>
		public CardData Copy()
		{
			Guid newId;
			Session.Server.CardCopy(Session.Id, Id, out newId);
			return Session.CardManager.GetCardData(newId, Type.Id);
		}

		public override string ToString()
		{
			return Description;
		}

		/// <summary>Whether the card's rows have been read.</summary>
		internal bool IsLoaded
		{
			get { return sections != null; }
		}

		/// <summary>A card just created on the server: no rows and no information to read.</summary>
		internal void SetCreated()
		{
			info = new XmlDocument().CreateElement("row");
			info.SetAttribute("InstanceID", ServerXml.GuidText(Id));
			info.SetAttribute("CardTypeID", ServerXml.GuidText(Type.Id));
			sections = new SectionDataCollection(this, Enumerable.Empty<XmlElement>());
		}

		/// <summary>Keeps an operation while in update, or runs it at once.</summary>
		internal void Write(PendingOperation operation, Action writeNow)
		{
			if (!InUpdate)
			{
				writeNow();
				return;
			}

			PendingOperation same = operation.Name == "UpdateRow" ? pending.LastOrDefault(p => p.Name == "UpdateRow" && p.RowId == operation.RowId) : null;
			if (same != null)
			{
				foreach (KeyValuePair<string, string> field in operation.Fields)
					same.Fields[field.Key] = field.Value;
			}
			else
			{
				pending.Add(operation);
			}
		}

		/// <summary>Appends the kept operations to a batch; false when there are none.</summary>
		internal bool AppendPending(StringBuilder batch)
		{
			foreach (PendingOperation operation in pending)
				batch.Append(operation.ToXml());
			return pending.Count > 0;
		}

		internal void ClearPending()
		{
			pending.Clear();
		}

		private XmlElement Info
		{
			get
			{
				if (info == null)
				{
					string xml;
					Session.Server.CardGetInfo(Session.Id, Id, out xml);
					info = ServerXml.Rows(xml).FirstOrDefault();
					if (info == null)
						throw new ObjectManagerException(ObjectManagerException.InvalidRow, "The server holds no information of card " + Id + ".");
				}
				return info;
			}
		}

		private void Load()
		{
			long timestamp = 0;
			CursorInfo cursor;
			Session.Server.CursorOpenCardData(Session.Id, Id, ref timestamp, out cursor);
			XmlDocument document = ServerXml.Load(ServerXml.ReadCursor(Session, cursor));
			sections = new SectionDataCollection(this, document.GetElementsByTagName("SectionData").Cast<XmlElement>());
		}

		/// <summary>Reads the rows of one section again (CursorOpenSectionData).</summary>
		internal IEnumerable<XmlElement> ReadSection(Guid sectionId)
		{
			long timestamp = 0;
			CursorInfo cursor;
			Session.Server.CursorOpenSectionData(Session.Id, new ObjectInfo { InstanceID = Id, SectionTypeID = sectionId }, ReadTypeEnum.ReadAll, ref timestamp, out cursor);
			return ServerXml.Rows(ServerXml.ReadCursor(Session, cursor));
		}

		private void WriteInfo()
		{
			PendingOperation operation = new PendingOperation("SetCardInfo");
			operation.Attributes["InstanceID"] = ServerXml.GuidText(Id);
			operation.Attributes["Description"] = Description;
			operation.Attributes["Template"] = IsTemplate ? "1" : "0";
			operation.Attributes["Topic"] = Topic;
			Write(operation, () => Session.Server.CardSetInfo(Session.Id, Id, Description, IsTemplate, Topic));
		}

		private int GetInfoInt32(string name)
		{
			string text = ServerXml.Value(Info, name);
			return String.IsNullOrEmpty(text) ? 0 : Int32.Parse(text, CultureInfo.InvariantCulture);
		}

		private DateTime GetInfoDate(string name)
		{
			string text = ServerXml.Value(Info, name);
			return String.IsNullOrEmpty(text) ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A change kept while its card is in update: one element of the server's batch (AddRow,
	/// DeleteRow, CopyRow, MoveRow, UpdateRow, SetCardInfo).
	/// </summary>
	internal sealed class PendingOperation
	{
		public readonly string Name;
		public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
		/// <summary>The field values of an UpdateRow (null for null).</summary>
		public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
		public Guid RowId;

		public PendingOperation(string name)
		{
			Name = name;
		}

		public string ToXml()
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>(Attributes);
			if (Name == "UpdateRow")
				attributes["RowData"] = RowData.GetRowXml(Fields);
			return ServerXml.ElementXml(Name, attributes);
		}
	}
}
