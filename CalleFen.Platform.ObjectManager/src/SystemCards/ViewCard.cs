using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// The saved views card: the dictionary that holds groups of saved views (section Groups, a
	/// tree) and the views of each group (section Views under a group).
	/// </summary>
	public sealed class ViewCard : SystemCard
	{
		internal ViewCard(CardData cardData)
			: base(cardData)
		{
		}

		/// <summary>Every group of views, those of the tree at every level.</summary>
		public IEnumerable<SavedViewGroup> Groups
		{
			get { return CardData.Sections[SystemCardIds.SavedViewCard.Groups].GetAllRows().Select(r => new SavedViewGroup(r)).ToList(); }
		}

		/// <summary>Every saved view, by id.</summary>
		public SavedViewCollection Views
		{
			get { return new SavedViewCollection(CardData.Sections[SystemCardIds.SavedViewCard.Views]); }
		}

		public bool ViewExists(Guid viewId)
		{
			return Views.Contains(viewId);
		}

		/// <summary>The saved view of that id.</summary>
		/// <exception cref="ObjectManagerException">The card holds no such view.</exception>
		public SavedView GetView(Guid viewId)
		{
			return Views[viewId];
		}
	}

	public sealed class SavedViewGroup
	{
		private readonly RowData row;

		internal SavedViewGroup(RowData row)
		{
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}

		public string Name
		{
			get { return RowValues.String(row, "Name"); }
		}

		public IEnumerable<SavedView> Views
		{
			get { return row.ChildSections[SystemCardIds.SavedViewCard.Views].Rows.Select(r => new SavedView(r)).ToList(); }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A saved view: its name and its definition (a ViewRequest document), kept in the row or, when
	/// the row names a file (ViewFileID), in that file as UTF-16 text.
	/// </summary>
	public sealed class SavedView : IDisposable
	{
		private readonly RowData row;

		internal SavedView(RowData row)
		{
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}

		public string Name
		{
			get { return RowValues.String(row, "Name"); }
		}

		public bool Hidden
		{
			get { return RowValues.Boolean(row, "Hidden"); }
		}

		/// <summary>The view definition XML.</summary>
		public string Text
		{
			get { return SavedText.Read(row, "ViewFileID"); }
		}

		/// <summary>The view definition as a view model.</summary>
		public ViewModel.View Export()
		{
			ViewModel.View view = new ViewModel.View();
			view.ParseXml(Text);
			return view;
		}

		/// <summary>A saved view holds nothing to release: its data is its card's.</summary>
		public void Dispose()
		{
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public sealed class SavedViewCollection : IEnumerable<SavedView>
	{
		private readonly SectionData section;

		internal SavedViewCollection(SectionData section)
		{
			this.section = section;
		}

		public int Count
		{
			get { return section.GetAllRows().Count; }
		}

		public SavedView this[Guid viewId]
		{
			get { return new SavedView(section.GetRow(viewId)); }
		}

		public bool Contains(Guid viewId)
		{
			return section.RowExists(viewId);
		}

		public IEnumerator<SavedView> GetEnumerator()
		{
			return section.GetAllRows().Select(r => new SavedView(r)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// The saved searches card: the dictionary that holds groups of saved search queries (section
	/// Groups, a tree) and the queries of each group (section Queries under a group).
	/// </summary>
	public sealed class SearchCard : SystemCard
	{
		internal SearchCard(CardData cardData)
			: base(cardData)
		{
		}

		/// <summary>Every group of queries, those of the tree at every level.</summary>
		public IEnumerable<SavedSearchGroup> Groups
		{
			get { return CardData.Sections[SystemCardIds.SavedSearchCard.Groups].GetAllRows().Select(r => new SavedSearchGroup(r)).ToList(); }
		}
	}

	public sealed class SavedSearchGroup
	{
		private readonly RowData row;

		internal SavedSearchGroup(RowData row)
		{
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}

		public string Name
		{
			get { return RowValues.String(row, "Name"); }
		}

		public IEnumerable<SavedSearchQuery> Queries
		{
			get { return row.ChildSections[SystemCardIds.SavedSearchCard.Queries].Rows.Select(r => new SavedSearchQuery(r)).ToList(); }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A saved search query: its name and its search XML, kept in the row or in the file the row
	/// names (QueryFileID).
	/// </summary>
	public sealed class SavedSearchQuery
	{
		private readonly RowData row;

		internal SavedSearchQuery(RowData row)
		{
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}

		public string Name
		{
			get { return RowValues.String(row, "Name"); }
		}

		public string Text
		{
			get { return SavedText.Read(row, "QueryFileID"); }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// The text of a saved view or query: the row's Text field, or the content of the file the row
	/// names, written as UTF-16 (little-endian, no byte order mark) as part 009 writes it.
	/// </summary>
	internal static class SavedText
	{
		public static string Read(RowData row, string fileField)
		{
			Guid fileId = RowValues.Guid(row, fileField);
			if (fileId == Guid.Empty)
				return RowValues.String(row, "Text");

			using (Stream content = row.Session.FileManager.GetFile(fileId).OpenReadStream())
			using (StreamReader reader = new StreamReader(content, Encoding.Unicode))
				return reader.ReadToEnd();
		}
	}
}
