using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The rows of one section of a card. For a subsection these are the rows under every row of its
	/// parent section (<see cref="RowData.ChildSections"/> gives those of one parent row).
	/// </summary>
	public sealed partial class SectionData
	{
		private readonly List<RowData> rows = new List<RowData>();
		private RowFieldCollection fields;

		internal SectionData(CardData card, Section type, IEnumerable<XmlElement> rowElements)
		{
			Card = card;
			Type = type;
			Fill(rowElements);
		}

		public Guid Id
		{
			get { return Type.Id; }
		}

		/// <summary>The section's definition.</summary>
		public Section Type { get; private set; }

		public CardData Card { get; private set; }

		public UserSession Session
		{
			get { return Card.Session; }
		}

		/// <summary>The rows of the section; of a tree section, the rows at its root.</summary>
		public RowDataCollection Rows
		{
			get
			{
				return new RowDataCollection(this, () => rows.Where(r => r.ParentTreeRowId == Guid.Empty),
					id => CreateRow(Guid.Empty, Guid.Empty, id));
			}
		}

		/// <summary>The first row (the row of a struct section); null when the section has none.</summary>
		public RowData FirstRow
		{
			get { return rows.FirstOrDefault(); }
		}

		/// <summary>The fields of the section's rows.</summary>
		public RowFieldCollection Fields
		{
			get { return fields ?? (fields = new RowFieldCollection(Type.Fields.Select(f => new RowField(f)))); }
		}

		/// <summary>Every row of the section, those of a tree at every level (by index or by row id).</summary>
		public RowDataCollection GetAllRows()
		{
			return new RowDataCollection(this, () => rows, null);
		}

		public RowData GetRow(Guid rowId)
		{
			RowData row = rows.FirstOrDefault(r => r.Id == rowId);
			if (row == null)
				throw new ObjectManagerException(ObjectManagerException.InvalidRow, String.Format("Section {0} of card {1} holds no row {2}.", Type.Alias, Card.Id, rowId));
			return row;
		}

		/// <summary>Whether the card's data holds the row.</summary>
		public bool RowExists(Guid rowId)
		{
			return rows.Any(r => r.Id == rowId);
		}

		/// <summary>Whether the server holds the row (RowExists).</summary>
		public bool CheckRow(Guid rowId)
		{
			bool exists;
			Session.Server.RowExists(Session.Id, Id, rowId, out exists);
			return exists;
		}

		public RowData CreateRow()
		{
			return CreateRow(Guid.NewGuid());
		}

		/// <summary>Adds a row (RowCreate); a struct section that holds its row already refuses it.</summary>
		public RowData CreateRow(Guid rowId)
		{
			return CreateRow(Guid.Empty, Guid.Empty, rowId);
		}

		/// <summary>Adds a row under a row of the parent section and/or a row of a tree (RowCreate).</summary>
		public RowData CreateRow(Guid parentTreeRowId, Guid parentRowId, Guid rowId)
		{
			if (rowId == Guid.Empty)
				rowId = Guid.NewGuid();
			if (Type.Type == SectionType.Struct && rows.Any(r => r.ParentRowId == parentRowId))
				throw new ObjectManagerException(ObjectManagerException.SectionRowExists, String.Format("Section {0} of card {1} holds its row already.", Type.Alias, Card.Id));

			PendingOperation operation = new PendingOperation("AddRow");
			operation.Attributes["SectionTypeID"] = ServerXml.GuidText(Id);
			operation.Attributes["RowID"] = ServerXml.GuidText(rowId);
			operation.Attributes["InstanceID"] = ServerXml.GuidText(Card.Id);
			operation.Attributes["ParentRowID"] = ServerXml.GuidText(parentRowId);
			operation.Attributes["ParentTreeRowID"] = ServerXml.GuidText(parentTreeRowId);
			Card.Write(operation, () =>
			{
				Guid newRowId;
				Session.Server.RowCreate(Session.Id, Id, rowId, Card.Id, parentRowId, parentTreeRowId, out newRowId);
				rowId = newRowId;
			});

			RowData row = new RowData(this, rowId, parentRowId, parentTreeRowId, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
			rows.Add(row);
			return row;
		}

		/// <summary>Deletes a row with its child rows and subsection rows (RowDelete).</summary>
		public void DeleteRow(Guid rowId)
		{
			RowData row = GetRow(rowId);
			PendingOperation operation = new PendingOperation("DeleteRow");
			operation.Attributes["SectionTypeID"] = ServerXml.GuidText(Id);
			operation.Attributes["RowID"] = ServerXml.GuidText(rowId);
			Card.Write(operation, () => Session.Server.RowDelete(Session.Id, Id, rowId));
			Remove(row);
		}

		/// <summary>
		/// The rows a section query (its XML) finds in this section of the card (SearchRows).
		/// </summary>
		public RowDataCollection FindRows(string sectionQueryXml)
		{
			string xml;
			bool compressed;
			Session.Server.SearchRows(Session.Id, Card.Id, Id, sectionQueryXml, out xml, out compressed);
			List<RowData> found = new List<RowData>();
			foreach (XmlElement element in ServerXml.Rows(ServerXml.Decompress(xml, compressed)))
			{
				Guid rowId = ServerXml.GuidValue(element, "RowID");
				RowData row = rows.FirstOrDefault(r => r.Id == rowId);
				if (row != null)
					found.Add(row);
			}
			return new RowDataCollection(this, () => found, null);
		}

		/// <summary>Reads the section's rows again (CursorOpenSectionData).</summary>
		public void Refresh()
		{
			rows.Clear();
			Fill(Card.ReadSection(Id));
		}

		public override string ToString()
		{
			return Type.Alias;
		}

		internal void Add(RowData row)
		{
			rows.Add(row);
		}

		/// <summary>The rows of this section under one row of the parent section.</summary>
		internal IEnumerable<RowData> RowsOf(Guid parentRowId)
		{
			return rows.Where(r => r.ParentRowId == parentRowId);
		}

		private void Remove(RowData row)
		{
			foreach (RowData child in rows.Where(r => r.ParentTreeRowId == row.Id).ToList())
				Remove(child);
			foreach (Section subsection in Type.Sections)
			{
				SectionData data = Card.Sections[subsection.Id];
				foreach (RowData child in data.RowsOf(row.Id).ToList())
					data.Remove(child);
			}
			rows.Remove(row);
		}

		private void Fill(IEnumerable<XmlElement> rowElements)
		{
			foreach (XmlElement element in rowElements)
			{
				Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (XmlAttribute attribute in element.Attributes)
					values[attribute.Name] = attribute.Value;
				rows.Add(new RowData(this, ServerXml.GuidValue(element, "RowID"), ServerXml.GuidValue(element, "ParentRowID"),
					ServerXml.GuidValue(element, "ParentTreeRowID"), values));
			}
		}
	}

	/// <summary>
	/// The sections of a card, subsections included, by section id.
	/// </summary>
	public sealed class SectionDataCollection : KeyedCollection<Guid, SectionData>
	{
		/// <summary>One section for every section of the card type, with its rows of the card's data.</summary>
		internal SectionDataCollection(CardData card, IEnumerable<XmlElement> sectionElements)
		{
			ILookup<Guid, XmlElement> rows = sectionElements.ToLookup(e => ServerXml.GuidValue(e, "ID"));
			foreach (Section section in card.Type.AllSections)
				Add(new SectionData(card, section, rows[section.Id].SelectMany(e => e.GetElementsByTagName("row").Cast<XmlElement>())));
		}

		/// <summary>The section of that alias (case-insensitive).</summary>
		public SectionData this[string alias]
		{
			get { return this.First(s => String.Equals(s.Type.Alias, alias, StringComparison.OrdinalIgnoreCase)); }
		}

		protected override Guid GetKeyForItem(SectionData item)
		{
			return item.Id;
		}
	}

	/// <summary>
	/// A field of a section's rows: its name and definition.
	/// </summary>
	public sealed class RowField
	{
		internal RowField(Field type)
		{
			Type = type;
		}

		public string Name
		{
			get { return Type.Name; }
		}

		public string Alias
		{
			get { return Type.Alias; }
		}

		/// <summary>The field's definition.</summary>
		public Field Type { get; private set; }

		/// <summary>The type of the field's values.</summary>
		public FieldType DataType
		{
			get { return Type.Type; }
		}

		public Type ValueType
		{
			get { return Type.ValueType; }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public sealed class RowFieldCollection : KeyedCollection<string, RowField>
	{
		internal RowFieldCollection(IEnumerable<RowField> fields)
			: base(StringComparer.OrdinalIgnoreCase)
		{
			foreach (RowField field in fields)
				Add(field);
		}

		protected override string GetKeyForItem(RowField item)
		{
			return item.Name;
		}
	}
}
