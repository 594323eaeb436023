using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

using CalleFen.Platform.ObjectManager.Metadata;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// A live list of rows of one section (the rows of a section, of a subsection under one row, or
	/// the child rows of a tree row); rows added through it are created in its place.
	/// </summary>
	public sealed class RowDataCollection : IEnumerable<RowData>
	{
		private readonly Func<IEnumerable<RowData>> source;
		private readonly Func<Guid, RowData> create;

		internal RowDataCollection(SectionData section, Func<IEnumerable<RowData>> source, Func<Guid, RowData> create)
		{
			Section = section;
			this.source = source;
			this.create = create;
		}

		/// <summary>The section the rows are of.</summary>
		public SectionData Section { get; private set; }

		public int Count
		{
			get { return source().Count(); }
		}

		public RowData this[int index]
		{
			get { return source().ElementAt(index); }
		}

		public RowData this[Guid rowId]
		{
			get
			{
				RowData row = source().FirstOrDefault(r => r.Id == rowId);
				if (row == null)
					throw new ObjectManagerException(ObjectManagerException.InvalidRow, String.Format("The rows hold no row {0}.", rowId));
				return row;
			}
		}

		public bool Contains(Guid rowId)
		{
			return source().Any(r => r.Id == rowId);
		}

		public RowData AddNew()
		{
			return AddNew(Guid.NewGuid());
		}

		public RowData AddNew(Guid rowId)
		{
			if (create == null)
				throw new NotSupportedException("Rows are not added to a filtered list.");
			return create(rowId);
		}

		public void Remove(Guid rowId)
		{
			Section.DeleteRow(this[rowId].Id);
		}

		public void Remove(int index)
		{
			Section.DeleteRow(this[index].Id);
		}

		/// <summary>Deletes every row of the list.</summary>
		public void Clear()
		{
			foreach (RowData row in source().ToList())
				Section.DeleteRow(row.Id);
		}

		/// <summary>
		/// The rows that an XPath predicate over their row XML selects, e.g. "@Name='Main'" (field
		/// values as the server writes them).
		/// </summary>
		public RowDataCollection Filter(string filter)
		{
			List<RowData> rows = source().ToList();
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("Rows");
			document.AppendChild(root);
			for (int i = 0; i < rows.Count; i++)
			{
				XmlElement element = document.CreateElement("row");
				element.SetAttribute("_Index_", i.ToString(CultureInfo.InvariantCulture));
				foreach (Field field in Section.Type.Fields)
				{
					string text = FieldTypes.Format(rows[i][field.Alias], field.Type);
					if (text != null)
						element.SetAttribute(field.Alias, text);
				}
				element.SetAttribute("RowID", ServerXml.GuidText(rows[i].Id));
				root.AppendChild(element);
			}

			List<RowData> selected = new List<RowData>();
			foreach (XmlElement element in root.SelectNodes(String.IsNullOrEmpty(filter) ? "row" : "row[" + filter + "]"))
				selected.Add(rows[Int32.Parse(element.GetAttribute("_Index_"), CultureInfo.InvariantCulture)]);
			return new RowDataCollection(Section, () => selected, null);
		}

		/// <summary>The first row whose field has that value (as text); null when none has.</summary>
		public RowData Find(string fieldName, string value)
		{
			return source().FirstOrDefault(r => String.Equals(r.GetString(fieldName), value, StringComparison.Ordinal));
		}

		public IEnumerator<RowData> GetEnumerator()
		{
			return source().ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A subsection under one row: the rows of the subsection that hang under it.
	/// </summary>
	public sealed class SubSectionData
	{
		internal SubSectionData(RowData parentRow, SectionData section)
		{
			ParentRow = parentRow;
			Section = section;
		}

		public Guid Id
		{
			get { return Section.Id; }
		}

		/// <summary>The row of the parent section.</summary>
		public RowData ParentRow { get; private set; }

		/// <summary>The subsection in the card.</summary>
		public SectionData Section { get; private set; }

		/// <summary>The rows under the parent row (of a tree subsection, those at its root).</summary>
		public RowDataCollection Rows
		{
			get
			{
				return new RowDataCollection(Section, () => Section.RowsOf(ParentRow.Id).Where(r => r.ParentTreeRowId == Guid.Empty),
					id => Section.CreateRow(Guid.Empty, ParentRow.Id, id));
			}
		}

		public RowData FirstRow
		{
			get { return Section.RowsOf(ParentRow.Id).FirstOrDefault(); }
		}
	}

	/// <summary>
	/// The subsections under one row, by section id or by position.
	/// </summary>
	public sealed class SubSectionDataCollection : KeyedCollection<Guid, SubSectionData>
	{
		internal SubSectionDataCollection(IEnumerable<SubSectionData> sections)
		{
			foreach (SubSectionData section in sections)
				Add(section);
		}

		protected override Guid GetKeyForItem(SubSectionData item)
		{
			return item.Id;
		}
	}

	/// <summary>
	/// Cards' data, as a search finds them.
	/// </summary>
	public sealed class CardDataCollection : ReadOnlyCollection<CardData>
	{
		internal CardDataCollection(IEnumerable<CardData> cards)
			: base(cards.ToList())
		{
		}
	}
}
