using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// The folders card: the dictionary that holds the folder tree (section Folders, a tree whose
	/// root is the folder FFFFFFFF-FFFF-0003-FFFF-000000000000) and the icons of folders.
	/// </summary>
	public sealed class FolderCard : SystemCard
	{
		internal FolderCard(CardData cardData)
			: base(cardData)
		{
		}

		private SectionData Folders
		{
			get { return CardData.Sections[SystemCardIds.FoldersCard.Folders]; }
		}

		/// <summary>The folder of that id.</summary>
		/// <exception cref="ObjectManagerException">The card holds no such folder.</exception>
		public Folder GetFolder(Guid folderId)
		{
			return new Folder(Folders.GetRow(folderId));
		}

		/// <summary>
		/// Whether the folder is there (Normal), deleted to the recycle bin (Deleted) or not there at
		/// all (Erased); a folder made since the card was read is asked of the server (RowExists).
		/// </summary>
		public ObjectState GetFolderState(Guid folderId)
		{
			if (!Folders.RowExists(folderId))
				return Folders.CheckRow(folderId) ? ObjectState.Normal : ObjectState.Erased;
			return RowValues.Boolean(Folders.GetRow(folderId), "Deleted") ? ObjectState.Deleted : ObjectState.Normal;
		}

		/// <summary>Adds an icon that folders can show (their <see cref="Folder.IconId"/>).</summary>
		public CardFilesIconRow CreateIcon(Icon icon, string name)
		{
			if (icon == null)
				throw new ArgumentNullException("icon");

			byte[] data;
			using (MemoryStream stream = new MemoryStream())
			{
				icon.Save(stream);
				data = stream.ToArray();
			}
			RowData row = CardData.Sections[SystemCardIds.FoldersCard.Icons].Rows.AddNew();
			row.SetString("Name", name ?? String.Empty);
			row["Data"] = data;
			return new CardFilesIconRow(row);
		}
	}

	/// <summary>
	/// An icon of the folders card.
	/// </summary>
	public sealed class CardFilesIconRow
	{
		private readonly RowData row;

		internal CardFilesIconRow(RowData row)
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
	}

	/// <summary>
	/// A folder: a row of the folders card's tree, with its settings and its lists of allowed
	/// views, templates, card types and folder types (subsections of the row). A value set is
	/// written to the row at once (or kept while the card is in update).
	/// </summary>
	public sealed class Folder
	{
		internal Folder(RowData row)
		{
			Row = row;
		}

		internal RowData Row { get; private set; }

		public Guid Id
		{
			get { return Row.Id; }
		}

		public string Name
		{
			get { return RowValues.String(Row, "Name"); }
			set { Row.SetString("Name", value); }
		}

		public FolderTypes Type
		{
			get { return (FolderTypes)RowValues.Int32(Row, "Type"); }
			set { Row.SetInt32("Type", (int)value); }
		}

		public FolderFlags Flags
		{
			get { return (FolderFlags)RowValues.Int32(Row, "Flags"); }
			set { Row.SetInt32("Flags", (int)value); }
		}

		/// <summary>The folder above this one; null for the root.</summary>
		public Folder ParentFolder
		{
			get
			{
				RowData parent = Row.ParentRow;
				return parent == null ? null : new Folder(parent);
			}
		}

		public FolderRestrictions Restrictions
		{
			get { return (FolderRestrictions)RowValues.Int32(Row, "Restrictions"); }
			set { Row.SetInt32("Restrictions", (int)value); }
		}

		public FolderStyles AllowedStyles
		{
			get { return (FolderStyles)RowValues.Int32(Row, "AllowedStyles"); }
			set { Row.SetInt32("AllowedStyles", (int)value); }
		}

		public FolderStyles DefaultStyle
		{
			get { return (FolderStyles)RowValues.Int32(Row, "DefaultStyle"); }
			set { Row.SetInt32("DefaultStyle", (int)value); }
		}

		public FolderStyles CurrentStyle
		{
			get { return (FolderStyles)RowValues.Int32(Row, "CurrentStyle"); }
			set { Row.SetInt32("CurrentStyle", (int)value); }
		}

		public Guid DefaultViewId
		{
			get { return RowValues.Guid(Row, "DefaultViewID"); }
			set { RowValues.SetGuid(Row, "DefaultViewID", value); }
		}

		public Guid CurrentViewId
		{
			get { return RowValues.Guid(Row, "CurrentViewID"); }
			set { RowValues.SetGuid(Row, "CurrentViewID", value); }
		}

		public Guid DefaultTemplateId
		{
			get { return RowValues.Guid(Row, "DefaultTemplateID"); }
			set { RowValues.SetGuid(Row, "DefaultTemplateID", value); }
		}

		/// <summary>The card of the folder's properties.</summary>
		public Guid PropCardId
		{
			get { return RowValues.Guid(Row, "PropCardID"); }
			set { RowValues.SetGuid(Row, "PropCardID", value); }
		}

		/// <summary>The extended folder type the folder was given.</summary>
		public Guid ExtTypeId
		{
			get { return RowValues.Guid(Row, "ExtTypeID"); }
			set { RowValues.SetGuid(Row, "ExtTypeID", value); }
		}

		/// <summary>The folder's icon (a <see cref="CardFilesIconRow"/>).</summary>
		public Guid IconId
		{
			get { return RowValues.Guid(Row, "IconID"); }
			set { RowValues.SetGuid(Row, "IconID", value); }
		}

		public string Url
		{
			get { return RowValues.String(Row, "URL"); }
			set { Row.SetString("URL", value); }
		}

		public bool ViewCyclingEnabled
		{
			get { return RowValues.Boolean(Row, "ViewCyclingEnabled"); }
			set { Row.SetBoolean("ViewCyclingEnabled", value); }
		}

		public int ViewCycleCount
		{
			get { return RowValues.Int32(Row, "ViewCycleCount"); }
			set { Row.SetInt32("ViewCycleCount", value); }
		}

		/// <summary>Seconds between refreshes of the folder's view.</summary>
		public int RefreshTimeout
		{
			get { return RowValues.Int32(Row, "RefreshTimeout"); }
			set { Row.SetInt32("RefreshTimeout", value); }
		}

		public FolderViewCollection AllowedViews
		{
			get { return new FolderViewCollection(Row); }
		}

		public FolderTemplateCollection AllowedTemplates
		{
			get { return new FolderTemplateCollection(Row); }
		}

		public FolderCardTypeCollection AllowedCardTypes
		{
			get { return new FolderCardTypeCollection(Row); }
		}

		public FolderSubtypeCollection AllowedFolderTypes
		{
			get { return new FolderSubtypeCollection(Row); }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A list of ids that a folder allows (a subsection of the folder's row, one id field a row).
	/// </summary>
	public abstract class FolderItemCollection<T> : IEnumerable<T>
	{
		private readonly RowData folder;
		private readonly Guid sectionId;
		private readonly string field;
		private readonly Func<Guid, T> create;

		internal FolderItemCollection(RowData folder, Guid sectionId, string field, Func<Guid, T> create)
		{
			this.folder = folder;
			this.sectionId = sectionId;
			this.field = field;
			this.create = create;
		}

		private RowDataCollection Rows
		{
			get { return folder.ChildSections[sectionId].Rows; }
		}

		public int Count
		{
			get { return Rows.Count; }
		}

		public T this[int index]
		{
			get { return create(RowValues.Guid(Rows[index], field)); }
		}

		/// <summary>Adds the id to the list.</summary>
		public T AddNew(Guid id)
		{
			RowValues.SetGuid(Rows.AddNew(), field, id);
			return create(id);
		}

		/// <summary>Takes the id out of the list (its first entry).</summary>
		public void Remove(Guid id)
		{
			RowData row = Rows.FirstOrDefault(r => RowValues.Guid(r, field) == id);
			if (row == null)
				throw new ArgumentOutOfRangeException("id");
			Rows.Remove(row.Id);
		}

		public void Remove(int index)
		{
			Rows.Remove(index);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return Rows.Select(r => create(RowValues.Guid(r, field))).ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public sealed class FolderView
	{
		internal FolderView(Guid viewId)
		{
			ViewId = viewId;
		}

		public Guid ViewId { get; private set; }
	}

	public sealed class FolderViewCollection : FolderItemCollection<FolderView>
	{
		internal FolderViewCollection(RowData folder)
			: base(folder, SystemCardIds.FoldersCard.AllowedViews, "ViewID", id => new FolderView(id))
		{
		}
	}

	public sealed class FolderTemplate
	{
		internal FolderTemplate(Guid templateId)
		{
			TemplateId = templateId;
		}

		public Guid TemplateId { get; private set; }
	}

	public sealed class FolderTemplateCollection : FolderItemCollection<FolderTemplate>
	{
		internal FolderTemplateCollection(RowData folder)
			: base(folder, SystemCardIds.FoldersCard.AllowedTemplates, "TemplateID", id => new FolderTemplate(id))
		{
		}
	}

	public sealed class FolderCardType
	{
		internal FolderCardType(Guid cardTypeId)
		{
			CardTypeId = cardTypeId;
		}

		public Guid CardTypeId { get; private set; }
	}

	public sealed class FolderCardTypeCollection : FolderItemCollection<FolderCardType>
	{
		internal FolderCardTypeCollection(RowData folder)
			: base(folder, SystemCardIds.FoldersCard.AllowedCardTypes, "CardTypeID", id => new FolderCardType(id))
		{
		}
	}

	/// <summary>The extended folder types that the folder's subfolders may have (ids of the folder types card's rows).</summary>
	public sealed class FolderSubtypeCollection : FolderItemCollection<Guid>
	{
		internal FolderSubtypeCollection(RowData folder)
			: base(folder, SystemCardIds.FoldersCard.AllowedFolderTypes, "FolderTypeID", id => id)
		{
		}
	}

	/// <summary>
	/// A folder's lists as the navigator hands them over: the IUnknown pointer of the list (its
	/// COM callable wrapper, in this process) gives the list back.
	/// </summary>
	public static class FolderViewCollectionImpl
	{
		public static FolderViewCollection FromIntPtr(UserSession session, IntPtr pointer)
		{
			return ComFactory.FromIntPtr<FolderViewCollection>(session, pointer);
		}
	}

	public static class FolderTemplateCollectionImpl
	{
		public static FolderTemplateCollection FromIntPtr(UserSession session, IntPtr pointer)
		{
			return ComFactory.FromIntPtr<FolderTemplateCollection>(session, pointer);
		}
	}

	public static class FolderCardTypeCollectionImpl
	{
		public static FolderCardTypeCollection FromIntPtr(UserSession session, IntPtr pointer)
		{
			return ComFactory.FromIntPtr<FolderCardTypeCollection>(session, pointer);
		}
	}

	public static class FolderSubtypeCollectionImpl
	{
		public static FolderSubtypeCollection FromIntPtr(UserSession session, IntPtr pointer)
		{
			return ComFactory.FromIntPtr<FolderSubtypeCollection>(session, pointer);
		}
	}
}
