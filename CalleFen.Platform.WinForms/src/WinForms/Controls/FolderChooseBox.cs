/*
 * Lets the user pick a folder by Guid, either through the card host's folder dialog or by quick
 * search over the folders section of a dictionary card. The active card control is found lazily
 * and subscribed to for its close, and the section is loaded lazily from it and cached until that
 * close. Search builds a section query that always excludes the favorites and recent-documents
 * extended types and filters the Type field by AllowedFolderTypes. GetTextValue resolves a
 * selected id by walking the folder tree below the root folders row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using SearchModelConditionOperation = CalleFen.Platform.ObjectManager.SearchModel.ConditionOperation;
using SystemCards = CalleFen.Platform.ObjectManager.SystemCards;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.Metadata;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.WinForms.DataSource;

namespace CalleFen.Platform.WinForms.Controls
{
	/// <summary>
	/// Represents a folder chooser.
	/// </summary>
	[ResDescription("FolderChooseBox")]
	[ToolboxItem(true), ToolboxBitmap(typeof(FolderChooseBox), "FolderChooseBox.png")]
	public class FolderChooseBox : ChooseBox<Guid>
	{
		#region Fields

		/// <summary>
		/// The dictionary card and its folders section, read together in RefSection.
		/// </summary>
		private static readonly Guid FolderCardId = new Guid("DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2");
		private static readonly Guid FoldersSectionId = new Guid("FE27631D-EEEA-4E2E-A04C-D4351282FB55");

		/// <summary>
		/// GetTextValue only finds folders that lie somewhere below this row.
		/// </summary>
		private static readonly Guid RootFoldersId = new Guid("FFFFFFFF-FFFF-0003-FFFF-000000000000");

		/// <summary>
		/// Favorites folder extended type id.
		/// </summary>
		public static readonly Guid FavoritesFolderExtTypeId = new Guid("FFFFFFFF-FFFF-E000-FFFF-000000000000");
		/// <summary>
		/// Recent documents folder extended type id.
		/// </summary>
		public static readonly Guid RecentDocumentsFolderExtTypeId = new Guid("FFFFFFFF-FFFF-D000-FFFF-000000000000");

		/// <summary>
		/// Both are cached; OnCardClosed clears only refSection, so the next RefSection read
		/// reloads the section from the same cached card control.
		/// </summary>
		private CardControl cardControl;
		private SectionData refSection;


		#endregion

		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="FolderChooseBox"/> class.
		/// </summary>
		public FolderChooseBox()
		{
			// This value matches the DefaultValue attribute on the property, so the designer
			// treats it as the default.
			AllowedFolderTypes = SystemCards.FolderTypes.Folder | SystemCards.FolderTypes.VirtualFolder |
				SystemCards.FolderTypes.DocumentProfilesFolder | SystemCards.FolderTypes.FavoritesFolder | SystemCards.FolderTypes.RecentDocumentsFolder;
		}



		#endregion

		#region Public properties


		/// <summary>
		/// Gets or sets the type of folders that can be selected in this control.
		/// </summary>
		[DefaultValue(SystemCards.FolderTypes.Folder | SystemCards.FolderTypes.VirtualFolder |
			SystemCards.FolderTypes.DocumentProfilesFolder | SystemCards.FolderTypes.FavoritesFolder | SystemCards.FolderTypes.RecentDocumentsFolder)]
		[ResDescription("FolderChooseBox_AllowedFolderTypes"), ResCategory("Behavior")]
		public SystemCards.FolderTypes AllowedFolderTypes
		{
			get;
			set;
		}


		private SectionData RefSection
		{
			get
			{
				// Returns null while no card is active, and ChooseValue, Search and GetTextValue
				// each check for that before using it.
				if (refSection == null && CardControl != null)
				{
					CardData refCard = CardControl.Session.CardManager.GetDictionaryData(FolderCardId);
					refSection = refCard.Sections[FoldersSectionId];
				}

				return refSection;
			}
		}

		/// <summary>
		/// Gets an active card control.
		/// </summary>
		/// <value>The card control.</value>
		private CardControl CardControl
		{
			get
			{
				// A found card is kept and subscribed to once; a null result is retried on the
				// next read.
				if (cardControl == null)
				{
					cardControl = CardControl.GetActiveCard();
					if (cardControl != null)
						cardControl.CardClosed += OnCardClosed;
				}
				return cardControl;
			}
		}

		#endregion

		#region ChooseBox members


		/// <summary>
		/// Allow user to choose a value.
		/// </summary>
		public override void ChooseValue()
		{
			try
			{
				if (RefSection != null)
				{
					// The allowed types go in as their integer flag value along with the current
					// Value; a Guid.Empty result leaves Value unchanged.
					Guid selectedFolderId = CardControl.CardHost.SelectFolder(Caption, (int) AllowedFolderTypes, Value);
					if (selectedFolderId != Guid.Empty)
						Value = selectedFolderId;
				}
			}
			catch (Exception ex)
			{
				// Any exception from the lookup or the dialog is shown through the site's UI
				// service instead of propagating.
				UIServiceHelper.ShowError(Site, ex);
			}
		}


		/// <summary>
		/// Called when search text starts changing.
		/// </summary>
		protected override ChooseBoxSearchResultCollection Search()
		{
			// With no types allowed, an empty collection is returned before the session or the
			// section is touched.
			if (AllowedFolderTypes == SystemCards.FolderTypes.None)
				return new ChooseBoxSearchResultCollection(string.Empty);

			string searchValue = Text.Trim();
			ChooseBoxSearchResultCollection searchResultCollection = new ChooseBoxSearchResultCollection(searchValue);

			ConditionOperation conditionOperation = ChooseBoxQuickSearchHelper.GetConditionOperation(GetSession());
			// With no active card there is no section to search, so an empty result is returned.
			if (RefSection == null)
				return searchResultCollection;
			string searchQuery = ChooseBoxQuickSearchHelper.GetSectionQuery(searchValue, RefSection.Type, conditionOperation, HideNotAvailable);
			SectionQuery sectionQuery = GetSession().CreateSectionQuery(searchQuery);

			// This group is added in both branches below, so favorites and recent-documents
			// folders never appear in search results.
			ConditionGroup predefinedTypeGroup = sectionQuery.ConditionGroup.ConditionGroups.AddNew();
			predefinedTypeGroup.Operation = ConditionGroupOperation.And;
			predefinedTypeGroup.Conditions.AddNew("ExtTypeID", FieldType.Guid, SearchModelConditionOperation.NotEquals, FavoritesFolderExtTypeId);
			predefinedTypeGroup.Conditions.AddNew("ExtTypeID", FieldType.Guid, SearchModelConditionOperation.NotEquals, RecentDocumentsFolderExtTypeId);

			// A restricted set becomes a Type filter from GetFolderTypes plus an OR group
			// requiring ExtTypeID to be null or empty. With All, the Type filter lists the three
			// ordinary folder kinds and no ExtTypeID group is added.
			if (AllowedFolderTypes != SystemCards.FolderTypes.All)
			{
				sectionQuery.ConditionGroup.Conditions.AddNew(
					"Type", FieldType.Integer, SearchModelConditionOperation.Including, GetFolderTypes(AllowedFolderTypes));

				ConditionGroup favoritesGroup = sectionQuery.ConditionGroup.ConditionGroups.AddNew();
				favoritesGroup.Operation = ConditionGroupOperation.Or;
				favoritesGroup.Conditions.AddNew("ExtTypeID", FieldType.Guid, SearchModelConditionOperation.IsNull);
				favoritesGroup.Conditions.AddNew("ExtTypeID", FieldType.Guid, SearchModelConditionOperation.Equals, Guid.Empty);
			}
			else
			{
				sectionQuery.ConditionGroup.Conditions.AddNew(
					"Type", FieldType.Integer, SearchModelConditionOperation.Including,
					new[] { (int) SystemCards.FolderTypes.DocumentProfilesFolder, (int) SystemCards.FolderTypes.Folder, (int) SystemCards.FolderTypes.VirtualFolder });
			}

			// Each matching row becomes a result carrying its display string, its display value
			// and its row id.
			foreach (RowData resultData in RefSection.FindRows(sectionQuery.GetXml()))
				searchResultCollection.Add(new ChooseBoxSearchResult(resultData.DisplayString, resultData.GetDisplayValue(), resultData.Id));

			return searchResultCollection;
		}

		protected override string GetTextValue(Guid selectedId)
		{
			// An empty id or no active card yields an empty string.
			if (selectedId != Guid.Empty && RefSection != null)
			{
				RowData rootFoldersData = RefSection.Rows[RootFoldersId];
				// If the id is not found in the tree, an invalid-folder message is shown and an
				// empty string is returned.
				RowData folderRowData = GetFolderRowData(rootFoldersData, selectedId);

				if (folderRowData == null)
				{
					UIServiceHelper.ShowMessage(Site, Resources.FolderChooseBox_InvalidFolder);
				}
				else
				{
					// A null display value becomes an empty string.
					return folderRowData.GetDisplayValue() ?? string.Empty;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="FolderChooseBox"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Unsubscribing stops the card from keeping a reference to this control through the
			// handler.
			if (disposing && cardControl != null)
			{
				cardControl.CardClosed -= OnCardClosed;
				cardControl = null;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Other members

		/// <summary>
		/// Picks text in order: text set by a ValueFormatting handler, then FormatString applied to
		/// the row, then the row's display string, and finally the id rendered as a string.
		/// </summary>
		private string GetDisplayString(RowData rowData)
		{
			DataItem dataItem = DataItem.FromRowData(rowData);
			DataItemFormattingEventArgs e = new DataItemFormattingEventArgs(dataItem);

			OnValueFormatting(this, e);

			if (!string.IsNullOrEmpty(e.Text))
				return e.Text;

			if (!string.IsNullOrEmpty(FormatString))
				return DispayStringFormatter.GetValue(dataItem, FormatString);

			if (!string.IsNullOrEmpty(rowData.DisplayString))
				return rowData.DisplayString;

			return ConvertHelper.GuidToString(rowData.Id);
		}

		/// <summary>
		/// Returns sub row data of the specified folder.
		/// </summary>
		/// <param name="foldersData">The reference RowData.</param>
		/// <param name="folderid">The reference folder id.</param>
		/// <returns></returns>
		private RowData GetFolderRowData(RowData foldersData, Guid folderid)
		{
			// Depth-first and pre-order: each child is checked, then its subtree, before the next
			// sibling, stopping at the first match. A row with no children returns null.
			RowData result = null;

			foreach (RowData rowData in foldersData.ChildRows)
			{
				result = rowData.Id.Equals(folderid) ? rowData : GetFolderRowData(rowData, folderid);

				if (result != null)
					break;
			}

			return result;
		}

		/// <summary>
		/// Returns folder types of <paramref name="folderTyped"/>.
		/// </summary>
		/// <param name="folderTyped">The specified folder type.</param>
		/// <returns>Folder types.</returns>
		private static int[] GetFolderTypes(SystemCards.FolderTypes folderTyped)
		{
			List<int> folderTypes = new List<int>();
			// Only a single flag or None matches a case. Any combination falls to default and
			// yields all three ordinary kinds; for example, Folder | VirtualFolder also admits
			// DocumentProfilesFolder.
			switch (folderTyped)
			{
				case SystemCards.FolderTypes.Folder:
					folderTypes.Add((int) SystemCards.FolderTypes.Folder);
					break;
				case SystemCards.FolderTypes.VirtualFolder:
					folderTypes.Add((int) SystemCards.FolderTypes.VirtualFolder);
					break;
				case SystemCards.FolderTypes.DocumentProfilesFolder:
					folderTypes.Add((int) SystemCards.FolderTypes.DocumentProfilesFolder);
					break;

				case SystemCards.FolderTypes.None:
					folderTypes.Add((int) SystemCards.FolderTypes.None);
					break;

				default:
					folderTypes.AddRange(new[]
					{
						(int) SystemCards.FolderTypes.Folder, (int) SystemCards.FolderTypes.VirtualFolder,
						(int) SystemCards.FolderTypes.DocumentProfilesFolder
					});
					break;
			}

			return folderTypes.ToArray();
		}

		/// <summary>
		/// Drops only the cached section so that the next read reloads it; the card reference and
		/// its subscription stay.
		/// </summary>
		private void OnCardClosed(object sender, EventArgs e)
		{
			refSection = null;
		}

		#endregion
	}
}
