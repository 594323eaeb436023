using System;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// The type of a folder (the Type field of the folder tree; the values are those of part 009's
	/// FolderType: regular 1, virtual 4, system hidden 16), and the kinds of folders a folder
	/// chooser may offer. A regular folder shows a view of its cards; a virtual folder shows the
	/// results of its search; a cycling view copy is a hidden copy that shows one page of its parent
	/// folder's view.
	/// </summary>
	[Flags]
	public enum FolderTypes
	{
		None = 0,
		Folder = 1,
		ViewFolder = Folder,
		VirtualFolder = 4,
		SearchFolder = VirtualFolder,
		CyclingViewCopy = 16,
		DocumentProfilesFolder = 32,
		/// <summary>The favorites folder (a folder of the favorites extended type).</summary>
		FavoritesFolder = 64,
		/// <summary>The recent documents folder (a folder of the recent documents extended type).</summary>
		RecentDocumentsFolder = 128,
		All = Folder | VirtualFolder | DocumentProfilesFolder | FavoritesFolder | RecentDocumentsFolder,
	}

	/// <summary>
	/// Flags of a folder (the Flags field of the folder tree; the values agree with part 009's
	/// FoldersFolderFlags: no autorefresh 2, no unread cards 4, custom refresh 8).
	/// </summary>
	[Flags]
	public enum FolderFlags
	{
		None = 0,
		NoAutorefresh = 2,
		/// <summary>Unread cards are not highlighted.</summary>
		NoHighlightUnread = 4,
		/// <summary>The view is refreshed after the folder's own timeout and when the folder is entered.</summary>
		RefreshOnViewIn = 8,
		NoClientSortOnFirstOpen = 32,
		HideCardsPreview = 64,
		/// <summary>The view's layout is kept when the folder is left.</summary>
		PreserveView = 128,
	}

	/// <summary>Which of a folder's lists restrict what it allows.</summary>
	[Flags]
	public enum FolderRestrictions
	{
		None = 0,
		Templates = 1,
		CardTypes = 2,
		Views = 4,
	}

	/// <summary>How a folder shows its cards: in its views (None), or also as a digest.</summary>
	[Flags]
	public enum FolderStyles
	{
		None = 0,
		Digest = 1,
	}
}
