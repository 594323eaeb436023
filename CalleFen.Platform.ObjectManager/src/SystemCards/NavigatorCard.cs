using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// The navigator card: the dictionary that holds how the navigator shows each saved view
	/// (section ViewSettings, one row a view, with its Columns, Groupings and Sortings).
	/// </summary>
	public sealed class NavigatorCard : SystemCard
	{
		internal NavigatorCard(CardData cardData)
			: base(cardData)
		{
		}

		/// <summary>The settings of the saved views, by view id.</summary>
		public ViewSettingsCollection ViewSettings
		{
			get { return new ViewSettingsCollection(CardData.Sections[SystemCardIds.NavigatorCard.ViewSettings]); }
		}
	}

	public sealed class ViewSettingsCollection : IEnumerable<ViewSettings>
	{
		private readonly SectionData section;

		internal ViewSettingsCollection(SectionData section)
		{
			this.section = section;
		}

		public int Count
		{
			get { return section.Rows.Count; }
		}

		/// <summary>The settings of the saved view.</summary>
		/// <exception cref="ObjectManagerException">No settings of that view are kept.</exception>
		public ViewSettings this[Guid viewId]
		{
			get
			{
				RowData row = Find(viewId);
				if (row == null)
					throw new ObjectManagerException(ObjectManagerException.InvalidRow, "The navigator card holds no settings of view " + viewId + ".");
				return new ViewSettings(row);
			}
		}

		public bool Contains(Guid viewId)
		{
			return Find(viewId) != null;
		}

		public IEnumerator<ViewSettings> GetEnumerator()
		{
			return section.Rows.Select(r => new ViewSettings(r)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private RowData Find(Guid viewId)
		{
			return section.Rows.FirstOrDefault(r => RowValues.Guid(r, "ViewID") == viewId);
		}
	}

	/// <summary>
	/// How the navigator shows a saved view: its columns, groupings and sortings (up to four of
	/// each, by index), grid lines, preview column, table aggregation, levels, and the grid layout
	/// a user saved, valid while <see cref="UserLayoutTimestamp"/> equals <see cref="Timestamp"/>.
	/// </summary>
	public sealed class ViewSettings
	{
		private readonly RowData row;

		internal ViewSettings(RowData row)
		{
			this.row = row;
		}

		[Flags]
		public enum Flag
		{
			None = 0,
			RowSelector = 0x01,
			GroupByBox = 0x02,
			ShowGroupedColumns = 0x04,
			CardTypeIcon = 0x08,
			ColumnPercentWidth = 0x10,
			FolderLevel = 0x20,
			LinkLevel = 0x40,
		}

		public Guid ViewId
		{
			get { return RowValues.Guid(row, "ViewID"); }
		}

		public Flag Flags
		{
			get { return (Flag)RowValues.Int32(row, "Flags"); }
		}

		public ViewColumnSettingsCollection Columns
		{
			get { return new ViewColumnSettingsCollection(row.ChildSections[SystemCardIds.NavigatorCard.Columns].Rows.Select(r => new ViewColumnSettings(r))); }
		}

		public GridLineModes GridLineMode
		{
			get { return (GridLineModes)RowValues.Int32(row, "GridLineMode"); }
		}

		public GridLineStyle GridLineStyle
		{
			get { return (GridLineStyle)RowValues.Int32(row, "GridLineStyle"); }
		}

		/// <summary>The column shown as a preview under each row; empty for none.</summary>
		public string PreviewColumn
		{
			get { return RowValues.String(row, "PreviewColumn"); }
		}

		public AggregationType Aggregation
		{
			get { return (AggregationType)RowValues.Int32(row, "Aggregation"); }
		}

		public string AggregationColumn
		{
			get { return RowValues.String(row, "AggregationColumn"); }
		}

		public string AggregationText
		{
			get { return RowValues.String(row, "AggregationText"); }
		}

		public int FolderLevel
		{
			get { return RowValues.Int32(row, "FolderLevel"); }
		}

		public int LinkLevel
		{
			get { return RowValues.Int32(row, "LinkLevel"); }
		}

		/// <summary>Changes with every change of the settings.</summary>
		public int Timestamp
		{
			get { return RowValues.Int32(row, "Timestamp"); }
		}

		/// <summary>The <see cref="Timestamp"/> that the saved layout was made for.</summary>
		public int UserLayoutTimestamp
		{
			get { return RowValues.Int32(row, "UserLayoutTimestamp"); }
			set { row.SetInt32("UserLayoutTimestamp", value); }
		}

		/// <summary>The grid layout a user saved (bytes); null when there is none.</summary>
		public object UserLayout
		{
			get { return row.GetBytes("UserLayout"); }
			set { row["UserLayout"] = (byte[])value; }
		}

		/// <summary>The grouping of that index (0 to 3); null when the view has none there.</summary>
		public ViewGrouping GetGrouping(int index)
		{
			RowData grouping = ByIndex(SystemCardIds.NavigatorCard.Groupings, index);
			return grouping == null ? null : new ViewGrouping(grouping);
		}

		/// <summary>The sorting of that index (0 to 3); null when the view has none there.</summary>
		public ViewSorting GetSorting(int index)
		{
			RowData sorting = ByIndex(SystemCardIds.NavigatorCard.Sortings, index);
			return sorting == null ? null : new ViewSorting(sorting);
		}

		private RowData ByIndex(Guid sectionId, int index)
		{
			return row.ChildSections[sectionId].Rows.FirstOrDefault(r => RowValues.Int32(r, "Index") == index);
		}
	}

	[Flags]
	public enum ViewColumnSettingsFlags
	{
		None = 0,
		/// <summary>The column's values are shown in its <see cref="ViewColumnSettings.DateFormat"/>.</summary>
		UseDisplayFormat = 0x01,
	}

	/// <summary>How a column of a saved view is shown.</summary>
	public sealed class ViewColumnSettings
	{
		private readonly RowData row;

		internal ViewColumnSettings(RowData row)
		{
			this.row = row;
		}

		public string ColumnName
		{
			get { return RowValues.String(row, "ColumnName"); }
		}

		public string Caption
		{
			get { return RowValues.String(row, "Caption"); }
		}

		/// <summary>The display format of the column's values.</summary>
		public string DateFormat
		{
			get { return RowValues.String(row, "DateFormat"); }
		}

		public ViewColumnSettingsFlags Flags
		{
			get { return (ViewColumnSettingsFlags)RowValues.Int32(row, "Flags"); }
		}

		public bool Hidden
		{
			get { return RowValues.Boolean(row, "Hidden"); }
		}

		/// <summary>The place of the column among the view's columns.</summary>
		public int Order
		{
			get { return RowValues.Int32(row, "Order"); }
		}

		/// <summary>The column's width in twips; 0 for the grid's choice.</summary>
		public int Width
		{
			get { return RowValues.Int32(row, "Width"); }
		}
	}

	/// <summary>The column settings of a saved view, by column name (case-insensitive).</summary>
	public sealed class ViewColumnSettingsCollection : System.Collections.ObjectModel.KeyedCollection<string, ViewColumnSettings>
	{
		internal ViewColumnSettingsCollection(IEnumerable<ViewColumnSettings> columns)
			: base(StringComparer.OrdinalIgnoreCase)
		{
			foreach (ViewColumnSettings column in columns)
				Add(column);
		}

		protected override string GetKeyForItem(ViewColumnSettings item)
		{
			return item.ColumnName;
		}
	}

	[Flags]
	public enum ViewGroupFlags
	{
		None = 0,
		CustomBackColor = 0x01,
		CustomForeColor = 0x02,
		CustomRowHeight = 0x04,
	}

	/// <summary>A grouping of a saved view by one column, with how its group rows look.</summary>
	public sealed class ViewGrouping
	{
		private readonly RowData row;

		internal ViewGrouping(RowData row)
		{
			this.row = row;
		}

		public string ColumnName
		{
			get { return RowValues.String(row, "ColumnName"); }
		}

		public bool Active
		{
			get { return RowValues.Boolean(row, "Active"); }
		}

		public bool Ascending
		{
			get { return RowValues.Boolean(row, "Ascending"); }
		}

		public bool ShowExpanded
		{
			get { return RowValues.Boolean(row, "ShowExpanded"); }
		}

		public AggregationType Aggregation
		{
			get { return (AggregationType)RowValues.Int32(row, "Aggregation"); }
		}

		public string AggregationColumn
		{
			get { return RowValues.String(row, "AggregationColumn"); }
		}

		public string AggregationText
		{
			get { return RowValues.String(row, "AggregationText"); }
		}

		public ViewGroupFlags Flags
		{
			get { return (ViewGroupFlags)RowValues.Int32(row, "Flags"); }
		}

		public Color BackColor
		{
			get { return Color.FromArgb(RowValues.Int32(row, "BackColor")); }
		}

		public Color ForeColor
		{
			get { return Color.FromArgb(RowValues.Int32(row, "ForeColor")); }
		}

		public string FontName
		{
			get { return RowValues.String(row, "FontName"); }
		}

		/// <summary>The font size in points; 0 for the grid's font.</summary>
		public double FontSize
		{
			get { return row.GetObject("FontSize") == null ? 0 : Convert.ToDouble(row.GetObject("FontSize"), System.Globalization.CultureInfo.InvariantCulture); }
		}

		public FontStyle FontStyle
		{
			get { return (FontStyle)RowValues.Int32(row, "FontStyle"); }
		}

		/// <summary>The height of the group rows in twips.</summary>
		public int RowHeight
		{
			get { return RowValues.Int32(row, "RowHeight"); }
		}
	}

	/// <summary>A sorting of a saved view by one column.</summary>
	public sealed class ViewSorting
	{
		private readonly RowData row;

		internal ViewSorting(RowData row)
		{
			this.row = row;
		}

		public string ColumnName
		{
			get { return RowValues.String(row, "ColumnName"); }
		}

		public bool Ascending
		{
			get { return RowValues.Boolean(row, "Ascending"); }
		}
	}

	/// <summary>What a view or a group of its rows sums up.</summary>
	public enum AggregationType
	{
		Not = 0,
		None = Not,
		Count = 1,
		DistinctCount = 2,
		Sum = 3,
		Average = 4,
		Minimum = 5,
		Maximum = 6,
		StandardDeviation = 7,
	}

	/// <summary>Which grid lines a view shows.</summary>
	public enum GridLineModes
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3,
		/// <summary>Both, at the root level of a tree.</summary>
		Root = 4,
	}

	public enum GridLineStyle
	{
		Solid = 0,
		Dot = 1,
		Dash = 2,
	}
}
