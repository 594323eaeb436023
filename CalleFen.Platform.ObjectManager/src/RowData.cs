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
	/// A row of a card section: its field values (kept as the server's row XML gives them and read
	/// in the field's type), its place among rows (parent row, tree parent, child rows, subsections),
	/// and its changes, written through its card (RowSetData, RowMove, RowCopy).
	/// </summary>
	public sealed class RowData
	{
		private readonly Dictionary<string, string> values;

		internal RowData(SectionData section, Guid id, Guid parentRowId, Guid parentTreeRowId, Dictionary<string, string> values)
		{
			Section = section;
			Id = id;
			ParentRowId = parentRowId;
			ParentTreeRowId = parentTreeRowId;
			this.values = values;
		}

		public Guid Id { get; private set; }

		public SectionData Section { get; private set; }

		public CardData Card
		{
			get { return Section.Card; }
		}

		public UserSession Session
		{
			get { return Section.Session; }
		}

		/// <summary>
		/// The value of a field in the field's type, null for null; also the row's own values RowID,
		/// InstanceID, ParentRowID, ParentTreeRowID (GUID text as the row XML has it, null when empty)
		/// and SysRowTimestamp (long).
		/// </summary>
		public object this[string fieldName]
		{
			get
			{
				if (Section.Type.Fields.Contains(fieldName))
				{
					FieldType type = Section.Type.Fields[fieldName].Type;
					// A variant field's value comes with its own type (the server's _Type_<field>).
					return type == FieldType.Variant ? FieldTypes.ParseVariant(GetText(fieldName), GetText(VariantTypePrefix + fieldName))
						: FieldTypes.Parse(GetText(fieldName), type);
				}

				switch (fieldName.ToUpperInvariant())
				{
					case "ROWID":
						return ServerXml.GuidText(Id);
					case "INSTANCEID":
						return ServerXml.GuidText(Card.Id);
					case "PARENTROWID":
						return ParentRowId == Guid.Empty ? null : ServerXml.GuidText(ParentRowId);
					case "PARENTTREEROWID":
						return ParentTreeRowId == Guid.Empty ? null : ServerXml.GuidText(ParentTreeRowId);
					case "SYSROWTIMESTAMP":
						string timestamp = GetText(fieldName);
						return timestamp == null ? null : (object)Int64.Parse(timestamp, CultureInfo.InvariantCulture);
					default:
						throw InvalidField(fieldName);
				}
			}
			set
			{
				if (!Section.Type.Fields.Contains(fieldName))
					throw InvalidField(fieldName);
				SetValue(fieldName, value, Section.Type.Fields[fieldName].Type);
			}
		}

		/// <summary>The row of the tree this row hangs under; null at the root or outside a tree.</summary>
		public RowData ParentRow
		{
			get { return ParentTreeRowId == Guid.Empty ? null : Section.GetRow(ParentTreeRowId); }
		}

		/// <summary>The rows of the tree under this row.</summary>
		public RowDataCollection ChildRows
		{
			get
			{
				return new RowDataCollection(Section, () => Section.GetAllRows().Where(r => r.ParentTreeRowId == Id),
					id => Section.CreateRow(Id, ParentRowId, id));
			}
		}

		public bool HasChildRows
		{
			get { return Section.GetAllRows().Any(r => r.ParentTreeRowId == Id); }
		}

		/// <summary>The subsections of this row's section with the rows under this row.</summary>
		public SubSectionDataCollection ChildSections
		{
			get { return new SubSectionDataCollection(Section.Type.Sections.Select(s => new SubSectionData(this, Card.Sections[s.Id]))); }
		}

		/// <summary>The subsection under its parent row that this row is in.</summary>
		/// <exception cref="ObjectManagerException">The row's section is no subsection (error 768).</exception>
		public SubSectionData SubSection
		{
			get
			{
				Section parent = Section.Type.ParentSection;
				if (parent == null)
					throw new ObjectManagerException(ObjectManagerException.NoParentRow, String.Format("Section {0} is no subsection.", Section.Type.Alias));
				return new SubSectionData(Card.Sections[parent.Id].GetRow(ParentRowId), Section);
			}
		}

		/// <summary>The values of the section's display fields, or the first text field's.</summary>
		public string DisplayString
		{
			get
			{
				var display = Section.Type.Definition.DisplayFields;
				IEnumerable<string> names = display != null && display.DisplayFields.Count > 0 ? display.DisplayFields
					: Section.Type.Fields.Where(f => FieldTypes.GetValueType(f.Type) == typeof(string)).Take(1).Select(f => f.Alias);
				return String.Join(" ", names.Where(n => Section.Type.Fields.Contains(n)).Select(n => Convert.ToString(this[n], CultureInfo.CurrentCulture)).Where(s => !String.IsNullOrEmpty(s)));
			}
		}

		public LockStatus LockStatus
		{
			get { return Session.LockManager.GetLockStatus(Id); }
		}

		public string LockOwner
		{
			get { return Session.LockManager.GetLockOwner(Id); }
		}

		internal Guid ParentRowId { get; private set; }

		internal Guid ParentTreeRowId { get; private set; }

		public string GetDisplayValue()
		{
			return DisplayString;
		}

		public object GetObject(string fieldName)
		{
			return this[fieldName];
		}

		public string GetString(string fieldName)
		{
			object value = this[fieldName];
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public Guid? GetGuid(string fieldName)
		{
			return (Guid?)ConvertValue(fieldName, typeof(Guid));
		}

		public bool? GetBoolean(string fieldName)
		{
			return (bool?)ConvertValue(fieldName, typeof(bool));
		}

		public int? GetInt32(string fieldName)
		{
			return (int?)ConvertValue(fieldName, typeof(int));
		}

		public DateTime? GetDateTime(string fieldName)
		{
			return (DateTime?)ConvertValue(fieldName, typeof(DateTime));
		}

		public byte[] GetBytes(string fieldName)
		{
			return (byte[])ConvertValue(fieldName, typeof(byte[]));
		}

		public void SetString(string fieldName, string value)
		{
			this[fieldName] = value;
		}

		public void SetGuid(string fieldName, Guid? value)
		{
			this[fieldName] = value;
		}

		public void SetBoolean(string fieldName, bool? value)
		{
			this[fieldName] = value;
		}

		public void SetInt32(string fieldName, int? value)
		{
			this[fieldName] = value;
		}

		public void SetDateTime(string fieldName, DateTime? value)
		{
			this[fieldName] = value;
		}

		/// <summary>
		/// Sets a field's value written as a value of <paramref name="type"/> (RowSetData, or the
		/// card's batch while it is in update).
		/// </summary>
		public void SetValue(string fieldName, object value, FieldType type)
		{
			string text = FieldTypes.Format(value, type);
			values[fieldName] = text;

			PendingOperation operation = new PendingOperation("UpdateRow") { RowId = Id };
			operation.Attributes["SectionTypeID"] = ServerXml.GuidText(Section.Id);
			operation.Attributes["RowID"] = ServerXml.GuidText(Id);
			operation.Fields[fieldName] = text;
			Card.Write(operation, () => Session.Server.RowSetData(Session.Id, Section.Id, Id, GetRowXml(operation.Fields)));
		}

		/// <summary>
		/// Moves the row under another row of its tree (<paramref name="parentTreeRowId"/>; empty: to
		/// the root) and/or another row of the parent section (<paramref name="parentRowId"/>; empty:
		/// stays under its parent row) (RowMove).
		/// </summary>
		public void Move(Guid parentTreeRowId, Guid parentRowId)
		{
			Guid newParentRowId = parentRowId != Guid.Empty ? parentRowId : ParentRowId;
			PendingOperation operation = new PendingOperation("MoveRow");
			operation.Attributes["SectionTypeID"] = ServerXml.GuidText(Section.Id);
			operation.Attributes["RowID"] = ServerXml.GuidText(Id);
			operation.Attributes["ParentRowID"] = ServerXml.GuidText(newParentRowId);
			operation.Attributes["ParentTreeRowID"] = ServerXml.GuidText(parentTreeRowId);
			Card.Write(operation, () => Session.Server.RowMove(Session.Id, Section.Id, Id, newParentRowId, parentTreeRowId));
			ParentRowId = newParentRowId;
			ParentTreeRowId = parentTreeRowId;
		}

		/// <summary>
		/// Copies the row, as <see cref="Move"/> places it (RowCopy); the copy has the row's values.
		/// </summary>
		public RowData Copy(Guid parentTreeRowId, Guid parentRowId)
		{
			Guid newParentRowId = parentRowId != Guid.Empty ? parentRowId : ParentRowId;
			Guid newRowId = Guid.NewGuid();
			PendingOperation operation = new PendingOperation("CopyRow");
			operation.Attributes["SectionTypeID"] = ServerXml.GuidText(Section.Id);
			operation.Attributes["RowID"] = ServerXml.GuidText(Id);
			operation.Attributes["NewRowID"] = ServerXml.GuidText(newRowId);
			operation.Attributes["InstanceID"] = ServerXml.GuidText(Card.Id);
			operation.Attributes["ParentRowID"] = ServerXml.GuidText(newParentRowId);
			operation.Attributes["ParentTreeRowID"] = ServerXml.GuidText(parentTreeRowId);
			Card.Write(operation, () =>
			{
				Guid serverRowId;
				Session.Server.RowCopy(Session.Id, Section.Id, Id, newRowId, Card.Id, newParentRowId, parentTreeRowId, out serverRowId);
				newRowId = serverRowId;
			});

			Dictionary<string, string> copied = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
			copied["RowID"] = ServerXml.GuidText(newRowId);
			RowData copy = new RowData(Section, newRowId, newParentRowId, parentTreeRowId, copied);
			Section.Add(copy);
			return copy;
		}

		/// <summary>Locks the row for this session, or checks it out (LockSet).</summary>
		public void PlaceLock(bool checkOut)
		{
			Session.LockManager.PlaceLock(Id, ResourceTypeEnum.Row, Section.Id, Card.Id, checkOut);
		}

		public void RemoveLock()
		{
			Session.LockManager.RemoveLock(Id);
		}

		/// <summary>Removes the row's lock whoever holds it (LockClear, forced).</summary>
		public void ForceUnlock()
		{
			Session.Server.LockClear(Session.Id, Id, true);
		}

		/// <summary>Reads the row's values again (RowGetData).</summary>
		public void Refresh()
		{
			string xml;
			bool compressed;
			Session.Server.RowGetData(Session.Id, Section.Id, Id, Card.Id, out xml, out compressed);
			XmlElement row = ServerXml.Rows(ServerXml.Decompress(xml, compressed)).FirstOrDefault();
			if (row == null)
				throw new ObjectManagerException(ObjectManagerException.InvalidRow, String.Format("The server holds no row {0}.", Id));
			values.Clear();
			foreach (XmlAttribute attribute in row.Attributes)
				values[attribute.Name] = attribute.Value;
		}

		public override string ToString()
		{
			return DisplayString;
		}

		/// <summary>
		/// The row XML of RowSetData and the batch's UpdateRow: &lt;Data&gt;&lt;row Field="..."/&gt;&lt;/Data&gt;,
		/// a null value written as an empty attribute with _Null_Field="1".
		/// </summary>
		internal static string GetRowXml(IDictionary<string, string> fields)
		{
			StringBuilder text = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement("Data");
				writer.WriteStartElement("row");
				foreach (KeyValuePair<string, string> field in fields)
				{
					writer.WriteAttributeString(field.Key, field.Value ?? String.Empty);
					if (field.Value == null)
						writer.WriteAttributeString("_Null_" + field.Key, "1");
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			return text.ToString();
		}

		private object ConvertValue(string fieldName, Type type)
		{
			object value = this[fieldName];
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type == typeof(Guid))
				return new Guid(value.ToString());
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>The attribute that gives the type of a variant field's value.</summary>
		private const string VariantTypePrefix = "_Type_";

		private string GetText(string fieldName)
		{
			string text;
			return values.TryGetValue(fieldName, out text) ? text : null;
		}

		private ObjectManagerException InvalidField(string fieldName)
		{
			return new ObjectManagerException(ObjectManagerException.InvalidField, String.Format("Section {0} has no field {1}.", Section.Type.Alias, fieldName));
		}
	}
}
