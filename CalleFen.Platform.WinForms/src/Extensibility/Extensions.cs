using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using CalleFen.Platform.CardHost;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Extensibility
{
	/// <summary>
	/// A navigator extension that adds commands to the navigator's menus, tool bar and context menus.
	/// The index is a position among the extension's commands.
	/// </summary>
	public interface INavCommandExtension
	{
		int Count { get; }

		NavCommandTypes GetCommandInfo(int index, ref string cmdName, ref Icon picture, ref string cmdDesc, ref string subCmdName);

		NavCommand GetCommand(int index);

		NavCommandStatus QueryStatus(int index, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds);

		void InvokeCommand(int index, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds);

		/// <summary>The statuses of several commands, in the order of the indices.</summary>
		NavCommandStatus[] QueryStatusEx(int[] indices, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds);
	}

	/// <summary>
	/// A navigator extension that takes over standard commands of the navigator. The index is a
	/// position among the extension's standard commands.
	/// </summary>
	public interface INavStandardCommandExtension
	{
		int Count { get; }

		NavStandardCommand GetCommandInfo(int index);

		NavCommandStatus QueryStatus(NavStandardCommand command, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds, ParameterCollection commandParams);

		void InvokeCommand(NavStandardCommand command, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds, ParameterCollection commandParams);

		NavCommandStatus[] QueryStatusEx(int[] indices, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds, ParameterCollection commandParams);
	}

	/// <summary>
	/// A standard command of the navigator, by its number (the navigator passes the numbers).
	/// </summary>
	public enum NavStandardCommand
	{
		None = 0,
	}

	/// <summary>A navigator extension told of the navigator's start and end.</summary>
	public interface INavEventExtension
	{
		void OnStartup();

		void OnShutdown();
	}

	/// <summary>A navigator extension that decides how the navigator shows a folder.</summary>
	public interface INavControlExtension
	{
		NavFolderControlFlags FolderControl(NavFolderControlType folderType, Guid folderId);
	}

	/// <summary>A navigator extension that adds property pages to folders, cards and card types.</summary>
	public interface INavPropPagesExtension
	{
		int GetCount(NavPropertyPageTypes pageType);

		/// <summary>The page at <paramref name="pageIndex"/> (0 to GetCount(pageType) - 1).</summary>
		void GetPropPageInfo(NavPropertyPageTypes pageType, int pageIndex, out NavPropertyPage propPageInfo);
	}

	/// <summary>A navigator extension that makes reports of the rows a folder shows.</summary>
	public interface INavReportExtension
	{
		void CreateReport(object grid, InfoRowCollection rowCollection, Guid folderId);
	}

	/// <summary>
	/// A navigator extension that adds card subtypes (card types the navigator shows under a card
	/// type) and tells the subtype of given cards.
	/// </summary>
	public interface INavCardSubTypesExtension
	{
		void GetCardSubTypes(INavCardTypeCollection cardTypes);

		/// <summary>The subtype of each card, parallel to <paramref name="cardIds"/>.</summary>
		void LookupSubTypes(Guid[] cardIds, out Guid[] cardTypeIds);
	}

	/// <summary>A card type as the navigator lists it, with its subtypes.</summary>
	public interface INavCardType
	{
		Guid Id { get; }

		string Alias { get; set; }

		string Name { get; set; }

		NavCardTypeFlags Flags { get; set; }

		Icon Icon { get; set; }

		INavCardTypeCollection CardTypes { get; }
	}

	/// <summary>A card type with the modes it is shown in.</summary>
	public interface INavCardType2
	{
		IList<string> ShowModes { get; }
	}

	/// <summary>The card types the navigator lists, by position and by id.</summary>
	public interface INavCardTypeCollection : IEnumerable<INavCardType>
	{
		int Count { get; }

		object this[int index] { get; }

		object this[Guid typeId] { get; }

		bool Contains(Guid typeId);

		INavCardType AddNew(Guid typeId);

		void Remove(int index);

		void Remove(Guid typeId);

		void Clear();
	}

	/// <summary>
	/// A navigator extension that creates cards: the creators it offers for a card kind, and running
	/// one from an initial card with parameters.
	/// </summary>
	public interface INavCardCreatorExtension
	{
		bool CanExecuteCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, IEnumerable parameters);

		/// <summary>The id of the card created.</summary>
		Guid ExecuteCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, IEnumerable parameters);

		void AfterExecuteCardCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, Guid createdCardId, IEnumerable parameters);

		IEnumerable<NavCardCreatorInfo> GetCreatorsForKind(Guid id);
	}

	/// <summary>A navigator extension that holds card creator entries, all or those of a card kind.</summary>
	public interface INavCardCreatorEntryContainerExtension
	{
		IEnumerable<NavCardCreatorEntry> GetCreatorEntries();

		IEnumerable<NavCardCreatorEntry> GetCreatorEntries(Guid cardKindId);
	}

	/// <summary>An entry of a card creator that a creator extension runs.</summary>
	public sealed class NavCardCreatorEntry
	{
	}

	/// <summary>A card creator offered for a card kind.</summary>
	public sealed class NavCardCreatorInfo
	{
	}

	/// <summary>Told by the navigator that the object is loaded as a navigator extension.</summary>
	public interface INavExtensionInitialize
	{
		void InitializeAsExtension();
	}
}
