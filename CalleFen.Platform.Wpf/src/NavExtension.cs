/*
 * Serves as a base class for extensions that a card host loads both as a COM object and as a
 * managed object. Most capabilities are implemented twice, through the Interop.NativeMethods
 * interfaces (ints, strings and VARIANT objects) and through the Extensibility interfaces (enums,
 * Guids and managed objects). Both sets convert their arguments and forward to one set of
 * protected virtual hooks. By default those hooks do nothing, return empty lists or Guid.Empty, or
 * report commands as invisible and disabled. Commands, standard commands and property pages are
 * built on first read from Create* hooks and cached. Callers address them by position in those
 * caches, so that order must stay stable between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;

using CalleFen.Platform.CardHost;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.Interop;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// With ClassInterfaceType.None, no class interface is generated, so COM clients reach this
	/// object only through the interfaces it lists, with INavExtension as the default. The fixed
	/// Guid is the CLSID under which COM registers the class. ToolboxItem(false) keeps it out of a
	/// designer toolbox.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ToolboxItem(false)]
	[DefaultEvent("CardLoaded")]
	[Guid("2BE11F4F-2F18-40C0-814D-E99DFD13AC79")]
	[ComVisible(true)]
	[ComDefaultInterface(typeof(CalleFen.Platform.Interop.NativeMethods.INavExtension))]
	public class NavExtension : CardControl,
		CalleFen.Platform.Interop.NativeMethods.INavExtension,
		CalleFen.Platform.Interop.NativeMethods.INavEventExtension,
		CalleFen.Platform.Interop.NativeMethods.INavCommandExtension,
		CalleFen.Platform.Interop.NativeMethods.INavCommandExtension2,
		CalleFen.Platform.Interop.NativeMethods.INavStandardCommandExtension,
		CalleFen.Platform.Interop.NativeMethods.INavControlExtension,
		CalleFen.Platform.Interop.NativeMethods.INavReportExtension,
		CalleFen.Platform.Interop.NativeMethods.INavPickerExtension,
		CalleFen.Platform.Interop.NativeMethods.INavPickerExtension2,
		CalleFen.Platform.Interop.NativeMethods.INavFolderExtTypesExtension,
		CalleFen.Platform.Interop.NativeMethods.INavCardSubTypesExtension,
		CalleFen.Platform.Interop.NativeMethods.INavPropPagesExtension,
		CalleFen.Platform.Extensibility.INavExtension,
		CalleFen.Platform.Extensibility.INavCardSubTypesExtension,
		CalleFen.Platform.Extensibility.INavDragDropExtension,
		CalleFen.Platform.Extensibility.INavFolderExtTypesExtension,
		CalleFen.Platform.Extensibility.INavReportExtension,
		CalleFen.Platform.Extensibility.INavCommandExtension,
		CalleFen.Platform.Extensibility.INavStandardCommandExtension,
		CalleFen.Platform.Extensibility.INavEventExtension,
		CalleFen.Platform.Extensibility.INavPickerExtension,
		CalleFen.Platform.Extensibility.INavControlExtension,
		CalleFen.Platform.Extensibility.INavPropPagesExtension,
		INavCardCreatorExtension,
		INavCardCreatorEntryContainerExtension,
		INavExtensionInitialize
	{
		// Stays null until Commands is first read. Reset sets it back to null so the list is
		// rebuilt on the next read.
		private List<NavCommand> commands = null;
		// Filled on the first read of StandardCommands; Reset does not clear it.
		private List<NavStandardCommand> standardCommands = null;
		// Stays null until PropertyPages is first read. Reset sets it back to null.
		private List<NavPropertyPage> propertyPages = null;

		// Becomes true only through INavExtensionInitialize.InitializeAsExtension, and nothing in
		// this class sets it back to false.
		private bool initializedAsExtension = false;

		public NavExtension()
			: base()
		{
		}

		// The default of 0 sets no NavExtensionTypes flags. Subclasses override this to declare
		// what they provide, and both the native and the managed SupportedTypes read it.
		protected virtual NavExtensionTypes SupportedTypes
		{
			get { return 0; }
		}

		// CreateCommands runs only when the cache is empty, so it runs once until Reset clears the
		// cache. A null result becomes an empty list. The position of each command in this list is
		// the index that native and managed callers pass to GetCommandInfo, QueryStatus and
		// InvokeCommand.
		protected virtual ReadOnlyCollection<NavCommand> Commands
		{
			get
			{
				if (commands == null)
				{
					IEnumerable<NavCommand> newCommands = CreateCommands();
					commands = new List<NavCommand>();
					if (newCommands != null)
						commands.AddRange(newCommands);
				}

				return commands.AsReadOnly();
			}
		}

		// Follows the same lazy pattern as Commands but is not virtual. The indices that
		// QueryStatusEx receives for standard commands are positions in this list.
		protected ReadOnlyCollection<NavStandardCommand> StandardCommands
		{
			get
			{
				if (standardCommands == null)
				{
					IEnumerable<NavStandardCommand> newCommands = CreateStandardCommands();
					standardCommands = new List<NavStandardCommand>();
					if (newCommands != null)
						standardCommands.AddRange(newCommands);
				}

				return standardCommands.AsReadOnly();
			}
		}

		// CreatePropertyPages runs once per cache fill, and a null result becomes an empty list.
		// The GetCount and GetPropPageInfo members filter this list by page type mask.
		protected ReadOnlyCollection<NavPropertyPage> PropertyPages
		{
			get
			{
				if (propertyPages == null)
				{
					IEnumerable<NavPropertyPage> pp = CreatePropertyPages();
					propertyPages = new List<NavPropertyPage>();
					if (pp != null)
						propertyPages.AddRange(pp);
				}

				return propertyPages.AsReadOnly();
			}
		}

		// Tells a subclass whether the host called InitializeAsExtension, which the plain
		// constructor does not do.
		public bool InitializedAsExtension
		{
			get
			{
				return initializedAsExtension;
			}
		}

		// INavExtension

		int CalleFen.Platform.Interop.NativeMethods.INavExtension.SupportedTypes
		{
			// The value is read through the managed interface so that an override of
			// SupportedTypes is honoured, then the enum flags go out as a plain int.
			get { return (int)((CalleFen.Platform.Extensibility.INavExtension)(this)).SupportedTypes; }
		}

		#region CalleFen.Platform.Interop.NativeMethods.INavExtension Explicit Members

		string CalleFen.Platform.Interop.NativeMethods.INavExtension.GetName(int extensionType)
		{
			// The int from the host is cast to NavExtensionTypes without a range check before it
			// reaches GetExtensionName.
			return ((CalleFen.Platform.Extensibility.INavExtension)(this)).GetName((NavExtensionTypes)extensionType);
		}

		#endregion

		// INavEventExtension

		void CalleFen.Platform.Interop.NativeMethods.INavEventExtension.OnStartup()
		{
			// The native and managed event interfaces both feed the same OnStartup and OnShutdown
			// hooks.
			OnStartup();
		}

		void CalleFen.Platform.Interop.NativeMethods.INavEventExtension.OnShutdown()
		{
			OnShutdown();
		}

		// INavCommandExtension

		int CalleFen.Platform.Interop.NativeMethods.INavCommandExtension.Count
		{
			// Returns the size of the cached command list, which is the range of valid indices for
			// the other native command calls.
			get { return Commands.Count; }
		}

		// A bad index throws ArgumentOutOfRangeException from the ReadOnlyCollection indexer. The
		// icon goes through ConvertHelper.GetIconBytes before it is placed in the VARIANT, and the
		// command type returns as its integer value.
		int CalleFen.Platform.Interop.NativeMethods.INavCommandExtension.GetCommandInfo(int index, ref string cmdName, ref Object picture, ref string cmdDesc, ref string subCmdName)
		{
			NavCommand cmd = Commands[index];

			cmdName = cmd.Name;
			picture = ConvertHelper.GetIconBytes(cmd.Icon);
			cmdDesc = cmd.Description;
			subCmdName = cmd.SubName;
			return (int)cmd.CommandType;
		}

		// Builds the context from native arguments. The folder id string becomes a Guid through
		// ConvertHelper.StringToGuid, and the selection VARIANT becomes a Guid array through
		// ConvertHelper.GetGuids. The flags from QueryCommandStatus return as an int.
		int CalleFen.Platform.Interop.NativeMethods.INavCommandExtension.QueryStatus(int index, int folderType, string folderId, Object selectionIds)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = (NavFolderControlType)(folderType);
			cmdContext.FolderId = ConvertHelper.StringToGuid(folderId);
			cmdContext.Selection = ConvertHelper.GetGuids(selectionIds);

			NavCommand nativeCommand = Commands[index];
			return (int)QueryCommandStatus(nativeCommand, cmdContext);
		}

		// Builds the same context as QueryStatus, then hands the command at this index to the
		// InvokeCommand hook.
		void CalleFen.Platform.Interop.NativeMethods.INavCommandExtension.InvokeCommand(int index, int folderType, string folderId, Object selectionIds)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = (NavFolderControlType)(folderType);
			cmdContext.FolderId = ConvertHelper.StringToGuid(folderId);
			cmdContext.Selection = ConvertHelper.GetGuids(selectionIds);

			NavCommand nativeCommand = Commands[index];
			InvokeCommand(nativeCommand, cmdContext);
		}

		// INavCommandExtension2

		Object CalleFen.Platform.Interop.NativeMethods.INavCommandExtension2.QueryStatusEx(Object indices, int folderType, string folderId, Object selectionIds)
		{
			// The VARIANT must hold an int[], or the cast throws InvalidCastException. With
			// indices {2, 0}, the array becomes [Commands[2], Commands[0]], and the statuses come
			// back in that same order.
			int[] managedIndices = (int[])indices;
			NavCommand[] nativeCommands = new NavCommand[managedIndices.Length];
			for (int i = 0; i < managedIndices.Length; i++)
				nativeCommands[i] = Commands[managedIndices[i]];

			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = (NavFolderControlType)(folderType);
			cmdContext.FolderId = ConvertHelper.StringToGuid(folderId);
			cmdContext.Selection = ConvertHelper.GetGuids(selectionIds);

			NavCommandStatus[] statuses = QueryCommandStatusEx(nativeCommands, cmdContext);

			// Each enum status is copied to an int so that the returned VARIANT holds a plain
			// integer array.
			int[] intStatuses = new int[statuses.Length];
			for (int i = 0; i < intStatuses.Length; i++)
				intStatuses[i] = (int)statuses[i];

			return intStatuses;
		}

		// INavStandardCommandExtension

		int CalleFen.Platform.Interop.NativeMethods.INavStandardCommandExtension.Count
		{
			get { return StandardCommands.Count; }
		}

		// Returns the NavStandardCommand value itself, not a position. The native QueryStatus and
		// InvokeCommand take that value back as their command argument.
		int CalleFen.Platform.Interop.NativeMethods.INavStandardCommandExtension.GetCommandInfo(int index)
		{
			return (int)StandardCommands[index];
		}

		// Here command is a NavStandardCommand value, not an index into StandardCommands. The
		// parameter VARIANT is converted by CardHost.ConvertHelper.MarshalFromNative before it
		// reaches the hook.
		int CalleFen.Platform.Interop.NativeMethods.INavStandardCommandExtension.QueryStatus(int command, int folderType, string folderId, Object selectionIds, Object commandParams)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = (NavFolderControlType)(folderType);
			cmdContext.FolderId = ConvertHelper.StringToGuid(folderId);
			cmdContext.Selection = ConvertHelper.GetGuids(selectionIds);

			return (int)QueryStandardCommandStatus((NavStandardCommand)command, cmdContext, CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(commandParams));
		}

		// Takes the command value, the context and the converted parameters to
		// InvokeStandardCommand.
		void CalleFen.Platform.Interop.NativeMethods.INavStandardCommandExtension.InvokeCommand(int command, int folderType, string folderId, Object selectionIds, Object commandParams)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = (NavFolderControlType)(folderType);
			cmdContext.FolderId = ConvertHelper.StringToGuid(folderId);
			cmdContext.Selection = ConvertHelper.GetGuids(selectionIds);

			InvokeStandardCommand((NavStandardCommand)command, cmdContext, CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(commandParams));
		}

		// Unlike QueryStatus, this takes positions in StandardCommands. The indices must arrive as
		// an int[], the commands are looked up in that order, and the statuses return as ints in
		// the same order.
		Object CalleFen.Platform.Interop.NativeMethods.INavStandardCommandExtension.QueryStatusEx(Object indices, int folderType, string folderId, Object selectionIds, Object commandParams)
		{
			int[] managedIndices = (int[])indices;
			NavStandardCommand[] nativeCommands = new NavStandardCommand[managedIndices.Length];
			for (int i = 0; i < managedIndices.Length; i++)
				nativeCommands[i] = StandardCommands[managedIndices[i]];

			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = (NavFolderControlType)(folderType);
			cmdContext.FolderId = ConvertHelper.StringToGuid(folderId);
			cmdContext.Selection = ConvertHelper.GetGuids(selectionIds);

			NavCommandStatus[] statuses = QueryStandardCommandStatusEx(nativeCommands, cmdContext, CalleFen.Platform.CardHost.ConvertHelper.MarshalFromNative(commandParams));

			int[] intStatuses = new int[statuses.Length];
			for (int i = 0; i < intStatuses.Length; i++)
				intStatuses[i] = (int)statuses[i];

			return intStatuses;
		}

		// INavControlExtension

		int CalleFen.Platform.Interop.NativeMethods.INavControlExtension.FolderControl(int folderType, string folderId)
		{
			// Converts the folder type and id, then returns the flags from QueryFolderControl as
			// an int.
			return (int)QueryFolderControl((NavFolderControlType)(folderType), ConvertHelper.StringToGuid(folderId));
		}

		// INavReportExtension

		void CalleFen.Platform.Interop.NativeMethods.INavReportExtension.CreateReport(Object grid, IntPtr infoRowCollection, string folderId)
		{
			// Wraps the raw interface pointer in an InfoRowCollection bound to the current Session
			// before CreateReport sees it.
			InfoRowCollection rowCollection = InfoRowCollectionImpl.FromIntPtr(Session, infoRowCollection);
			CreateReport(grid, rowCollection, ConvertHelper.StringToGuid(folderId));
		}

		// INavPickerExtension

		// The native host passes and takes SIDs as their string forms (an array of BSTRs in the
		// VARIANT); the managed hooks work on SecurityIdentifier objects.
		Object CalleFen.Platform.Interop.NativeMethods.INavPickerExtension.PickAccounts(int accountTypes)
		{
			// A null array from the hook goes back to the host as null. A null element becomes a
			// null string.
			SecurityIdentifier[] sids = PickAccounts((NavPickerAccountTypes)accountTypes);
			return sids != null ? SidsToStrings(sids) : null;
		}

		void CalleFen.Platform.Interop.NativeMethods.INavPickerExtension.LookupSids(Object accountSids, out Object accountNames, out Object commonNames, out Object accountTypes)
		{
			// Null or empty SID strings stay null SecurityIdentifier entries. The three result
			// arrays match the input length and are passed to the hook to fill in place. Any entry
			// the hook leaves unset stays null, or the zero enum value.
			SecurityIdentifier[] sids = StringsToSids((String[])accountSids);
			int len = sids.Length;

			// The out objects are assigned first and then cast back, so the hook writes into the
			// same arrays that the host receives.
			accountNames = new String[len];
			commonNames = new String[len];
			accountTypes = new NavPickerAccountTypes[len];
			LookupSids(sids,
				(String[])accountNames,
				(String[])commonNames,
				(NavPickerAccountTypes[])accountTypes);
		}

		void CalleFen.Platform.Interop.NativeMethods.INavPickerExtension.LookupAccounts(Object accountNames, out Object accountSids, out Object commonNames, out Object accountTypes)
		{
			// The hook fills a managed SecurityIdentifier array. Only after it returns are the
			// SIDs turned into strings for the host, and unfilled entries become null strings.
			int len = ((String[])accountNames).Length;

			SecurityIdentifier[] sids = new SecurityIdentifier[len];
			commonNames = new String[len];
			accountTypes = new NavPickerAccountTypes[len];
			LookupAccounts((String[])accountNames,
				sids,
				(String[])commonNames,
				(NavPickerAccountTypes[])accountTypes);
			accountSids = SidsToStrings(sids);
		}

		// INavPickerExtension2
		void CalleFen.Platform.Interop.NativeMethods.INavPickerExtension2.LookupNames(int formatOffered, int formatDesired, Object accountNames, out Object resultNames)
		{
			// The result array has one slot per input name, and LookupNames fills it by position.
			resultNames = new String[((String[])accountNames).Length];
			LookupNames((NavPickerNameFormat)formatOffered, (NavPickerNameFormat)formatDesired, (String[])accountNames, (String[])resultNames);
		}

		// INavFolderExtTypesExtension

		void CalleFen.Platform.Interop.NativeMethods.INavFolderExtTypesExtension.GetTypes(Object folderTypesColl)
		{
			// Wraps the COM collection object in a NavFolderTypeCollection tied to the Session,
			// then passes it to PopulateFolderTypes, the same hook the managed GetTypes uses.
			NavFolderTypeCollection types = new NavFolderTypeCollection(Session, folderTypesColl);
			PopulateFolderTypes(types);
		}

		// INavCardSubTypesExtension

		void CalleFen.Platform.Interop.NativeMethods.INavCardSubTypesExtension.GetCardSubTypes(IntPtr сardTypesColl)
		{
			((CalleFen.Platform.Extensibility.INavCardSubTypesExtension)(this)).GetCardSubTypes(new NavCardTypeCollection(Session, Marshal.GetObjectForIUnknown(сardTypesColl)));
		}

		// The managed LookupSubTypes allocates one result per card id and calls LookupCardTypes.
		// For example, ids {A, B} with only index 0 filled give [string of A's type, null],
		// because Guid.Empty maps to null. A null or empty result gives an empty array.
		void CalleFen.Platform.Interop.NativeMethods.INavCardSubTypesExtension.LookupSubTypes(Object arrCardIds, out Object arrCardTypeIds)
		{
			Guid[] cardIds = ConvertHelper.GetGuids(arrCardIds);

			Guid[] ctIds;
			(this as CalleFen.Platform.Extensibility.INavCardSubTypesExtension).LookupSubTypes(cardIds, out ctIds);

			List<string> ctStrIds = new List<string>();
			if (ctIds != null && ctIds.Length > 0)
			{
				for (int i = 0; i < ctIds.Length; i++)
					ctStrIds.Add(ctIds[i] != Guid.Empty ? ConvertHelper.GuidToString(ctIds[i]) : null);
			}
			arrCardTypeIds = ctStrIds.ToArray();
		}

		// A page counts when its PageType shares any bit with the requested mask. For example, a
		// Card|Folder page counts for a Folder request.
		int CalleFen.Platform.Interop.NativeMethods.INavPropPagesExtension.GetCount(int pageType)
		{
			int num = 0;
			NavPropertyPageTypes type = (NavPropertyPageTypes)pageType;

			foreach (NavPropertyPage pp in this.PropertyPages)
			{
				if ((pp.PageType & type) != 0) num++;
			}

			return num;
		}

		// pageIndex counts only the pages that match the mask. For pages [A:Card, B:Folder,
		// C:Card] with type Card and pageIndex 1, A matches and pageIndex drops to 0, B is
		// skipped, and C is returned.
		void CalleFen.Platform.Interop.NativeMethods.INavPropPagesExtension.GetPropPageInfo(int pageType, int pageIndex, out string pageName, out string classId)
		{
			// Both outputs start as null, so an index past the last matching page returns null
			// name and class id.
			pageName = null;
			classId = null;

			NavPropertyPageTypes type = (NavPropertyPageTypes)pageType;

			foreach (NavPropertyPage pp in this.PropertyPages)
			{
				if ((pp.PageType & type) != 0)
				{
					if (pageIndex == 0)
					{
						pageName = pp.Name;
						// The page's Clsid goes out as a string so the host can create the page
						// object.
						classId = ConvertHelper.GuidToString(pp.Clsid);
						return;
					}

					pageIndex--;
				}
			}
		}

		// Clearing the caches makes the next read of Commands or PropertyPages call CreateCommands
		// or CreatePropertyPages again. Standard commands stay cached. The frame is refreshed only
		// when CardFrame is set.
		protected virtual void Reset()
		{
			commands = null;
			propertyPages = null;

			if (CardFrame != null) CardFrame.Refresh();
		}

		// The default ignores extensionType and returns the runtime class name, so a subclass gets
		// its own name for every extension type.
		protected virtual string GetExtensionName(NavExtensionTypes extensionType)
		{
			return GetType().Name;
		}

		#region Event handlers

		// Both the native and the managed INavEventExtension.OnStartup call this hook. The default
		// does nothing.
		protected virtual void OnStartup()
		{
		}

		// Both the native and the managed INavEventExtension.OnShutdown call this hook. The
		// default does nothing.
		protected virtual void OnShutdown()
		{
		}

		#endregion

		// The order of the returned sequence fixes each command's index. This hook is read once
		// per cache fill, not per call.
		protected virtual IEnumerable<NavCommand> CreateCommands()
		{
			return new List<NavCommand>();
		}

		// By default every command reports Invisible and Disabled, so a subclass that adds
		// commands must override this for them to appear.
		protected virtual NavCommandStatus QueryCommandStatus(NavCommand command, NavCommandContext context)
		{
			return NavCommandStatus.Invisible | NavCommandStatus.Disabled;
		}

		protected virtual void InvokeCommand(NavCommand command, NavCommandContext context)
		{
		}

		// The default asks QueryCommandStatus once per command and returns an array with the same
		// length and order as the input. An override must keep that pairing.
		protected virtual NavCommandStatus[] QueryCommandStatusEx(NavCommand[] commands, NavCommandContext context)
		{
			NavCommandStatus[] statuses = new NavCommandStatus[commands.Length];
			for (int i = 0; i < commands.Length; i++)
				statuses[i] = QueryCommandStatus(commands[i], context);
			return statuses;
		}

		// The returned order fixes the positions that QueryStatusEx indices refer to.
		protected virtual IEnumerable<NavStandardCommand> CreateStandardCommands()
		{
			return new List<NavStandardCommand>();
		}

		// The default hides and disables every standard command. commandParams holds whatever the
		// caller passed, either converted from native or given as a ParameterCollection.
		protected virtual NavCommandStatus QueryStandardCommandStatus(NavStandardCommand command, NavCommandContext context, Object commandParams)
		{
			return NavCommandStatus.Invisible | NavCommandStatus.Disabled;
		}

		protected virtual void InvokeStandardCommand(NavStandardCommand command, NavCommandContext context, Object commandParams)
		{
		}

		// The default calls QueryStandardCommandStatus once per entry, passing the same context
		// and parameters, and returns results in input order.
		protected virtual NavCommandStatus[] QueryStandardCommandStatusEx(NavStandardCommand[] commands, NavCommandContext context, Object commandParams)
		{
			NavCommandStatus[] statuses = new NavCommandStatus[commands.Length];
			for (int i = 0; i < commands.Length; i++)
				statuses[i] = QueryStandardCommandStatus(commands[i], context, commandParams);
			return statuses;
		}

		// NavFolderControlFlags.None is the default answer for every folder.
		protected virtual NavFolderControlFlags QueryFolderControl(NavFolderControlType folderType, Guid folderId)
		{
			return NavFolderControlFlags.None;
		}

		protected virtual void CreateReport(Object grid, InfoRowCollection infoRowCollection, Guid folderId)
		{
		}

		// The default returns an empty array rather than null, so the native caller receives an
		// empty string array.
		protected virtual SecurityIdentifier[] PickAccounts(NavPickerAccountTypes accountTypes)
		{
			return new SecurityIdentifier[0];
		}

		// The three output arrays arrive allocated to accountSids.Length, and the hook writes
		// results at matching positions. A null SecurityIdentifier stands for a null or empty
		// string from the native caller.
		protected virtual void LookupSids(SecurityIdentifier[] accountSids, String[] accountNames, String[] commonNames, NavPickerAccountTypes[] accountTypes)
		{
		}

		// The output arrays are allocated to accountNames.Length, and the hook fills them by
		// matching position.
		protected virtual void LookupAccounts(String[] accountNames, SecurityIdentifier[] accountSids, String[] commonNames, NavPickerAccountTypes[] accountTypes)
		{
		}
		// resultNames is allocated to accountNames.Length, and the hook writes each converted name
		// at the same position.
		protected virtual void LookupNames(NavPickerNameFormat formatOffered, NavPickerNameFormat formatDesired, String[] accountNames, String[] resultNames)
		{
		}

		// Both the native and the managed GetTypes call this hook, with a collection to add folder
		// types to.
		protected virtual void PopulateFolderTypes(INavFolderTypeCollection folderTypes)
		{
		}

		// Reached through the managed GetCardSubTypes, which the native GetCardSubTypes also
		// calls.
		protected virtual void PopulateCardTypes(INavCardTypeCollection cardTypes)
		{
		}

		// cardTypeIds has the same length as cardIds and starts as Guid.Empty. Any entry left
		// empty is reported as null on the native path.
		protected virtual void LookupCardTypes(Guid[] cardIds, Guid[] cardTypeIds)
		{
		}

		// Matching on PageType happens later, so the returned pages may carry any mix of page type
		// flags.
		protected virtual IEnumerable<NavPropertyPage> CreatePropertyPages()
		{
			return new List<NavPropertyPage>();
		}

		#region Drag and Drop

		// The drag hooks are reached only through the managed INavDragDropExtension, and their
		// defaults do nothing.
		protected virtual void OnDragEnter(DragEventArgs e)
		{
		}

		protected virtual void OnDragLeave(DragEventArgs e)
		{
		}

		protected virtual void OnDragOver(DragEventArgs e, CalleFen.Platform.ObjectManager.SystemCards.Folder dropTarget)
		{
		}

		// Setting Effects to None tells the drag source that the drop was not accepted.
		protected virtual void OnDrop(DragEventArgs e, CalleFen.Platform.ObjectManager.SystemCards.Folder dropTarget)
		{
			e.Effects = DragDropEffects.None;
		}
		#endregion

		#region Card creator methods

		// The default false means no creator entry can run unless a subclass overrides this.
		protected virtual bool CanExecuteCardCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, IEnumerable parameters)
		{
			return false;
		}

		// Guid.Empty is returned when no card was created.
		protected virtual Guid ExecuteCardCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, IEnumerable parameters)
		{
			return Guid.Empty;
		}

		// Called through INavCardCreatorExtension with both the initial and the created card ids.
		// The default does nothing.
		protected virtual void AfterExecuteCardCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, Guid createdCardId, IEnumerable parameters)
		{
		}

		// The default reports no creators for any card kind.
		protected virtual IEnumerable<NavCardCreatorInfo> GetCardCreatorsForKind(Guid cardKindId)
		{
			return new List<NavCardCreatorInfo>();
		}

		#endregion

		#region Card creator entry methods

		// The default offers no creator entries.
		protected virtual IEnumerable<NavCardCreatorEntry> GetCardCreatorEntries()
		{
			return new List<NavCardCreatorEntry>();
		}

		// The default offers no creator entries for any card kind.
		protected virtual IEnumerable<NavCardCreatorEntry> GetCardCreatorEntries(Guid cardKindId)
		{
			return new List<NavCardCreatorEntry>();
		}

		#endregion


		#region SID marshaling helpers
		// Null or empty strings leave a null entry. Other strings are parsed by the
		// SecurityIdentifier constructor, which throws ArgumentException if a string is not a
		// valid SID.
		static private SecurityIdentifier[] StringsToSids(string[] accountSids)
		{
			SecurityIdentifier[] sids = new SecurityIdentifier[accountSids.Length];
			for (int i = 0; i < accountSids.Length; ++i)
				if (!String.IsNullOrEmpty(accountSids[i]))
					sids[i] = new SecurityIdentifier(accountSids[i]);

			return sids;
		}

		// SecurityIdentifier.ToString gives the SDDL form, for example "S-1-5-32-544". Null
		// entries stay null, so positions line up with the input.
		static private string[] SidsToStrings(SecurityIdentifier[] accountSids)
		{
			string[] sids = new string[accountSids.Length];
			for (int i = 0; i < accountSids.Length; ++i)
				if (accountSids[i] != null)
					sids[i] = accountSids[i].ToString();

			return sids;
		}
		#endregion
		#region INavExtension Members

		// Returns the virtual SupportedTypes, so overrides reach managed callers too.
		CalleFen.Platform.Extensibility.NavExtensionTypes CalleFen.Platform.Extensibility.INavExtension.SupportedTypes
		{
			get { return SupportedTypes; }
		}

		// Forwards to GetExtensionName, which the native GetName also reaches through this member.
		string CalleFen.Platform.Extensibility.INavExtension.GetName(CalleFen.Platform.Extensibility.NavExtensionTypes extensionType)
		{
			return GetExtensionName(extensionType);
		}

		#endregion

		#region INavDragDropExtension Members

		// Each managed drag and drop member forwards its arguments unchanged to the matching
		// virtual hook.
		void CalleFen.Platform.Extensibility.INavDragDropExtension.OnDragEnter(DragEventArgs e)
		{
			OnDragEnter(e);
		}

		void CalleFen.Platform.Extensibility.INavDragDropExtension.OnDragLeave(DragEventArgs e)
		{
			OnDragLeave(e);
		}

		void CalleFen.Platform.Extensibility.INavDragDropExtension.OnDragOver(DragEventArgs e, CalleFen.Platform.ObjectManager.SystemCards.Folder dropTarget)
		{
			OnDragOver(e, dropTarget);
		}

		void CalleFen.Platform.Extensibility.INavDragDropExtension.OnDrop(DragEventArgs e, CalleFen.Platform.ObjectManager.SystemCards.Folder dropTarget)
		{
			OnDrop(e, dropTarget);
		}

		#endregion

		#region INavCardSubTypesExtension Members

		// The native GetCardSubTypes also comes here after wrapping its COM pointer in a
		// NavCardTypeCollection.
		void CalleFen.Platform.Extensibility.INavCardSubTypesExtension.GetCardSubTypes(CalleFen.Platform.Extensibility.INavCardTypeCollection сardTypesColl)
		{
			PopulateCardTypes(сardTypesColl);
		}

		// Allocates one Guid.Empty slot per card id before LookupCardTypes fills them. A null
		// cardIds array throws NullReferenceException.
		void CalleFen.Platform.Extensibility.INavCardSubTypesExtension.LookupSubTypes(Guid[] cardIds, out Guid[] cardTypeIds)
		{
			cardTypeIds = new Guid[cardIds.Length];
			LookupCardTypes(cardIds, cardTypeIds);
		}
		#endregion

		#region INavFolderTypeExtensionExtension Members

		// Uses the same hook as the native GetTypes, but receives the collection without any
		// wrapping.
		void CalleFen.Platform.Extensibility.INavFolderExtTypesExtension.GetTypes(CalleFen.Platform.Extensibility.INavFolderTypeCollection types)
		{
			PopulateFolderTypes(types);
		}
		#endregion

		#region INavReportExtension Members

		// The managed caller passes an InfoRowCollection and a Guid directly, so no conversion is
		// needed.
		void CalleFen.Platform.Extensibility.INavReportExtension.CreateReport(object grid, CalleFen.Platform.ObjectManager.InfoRowCollection rowCollection, System.Guid folderId)
		{
			CreateReport(grid, rowCollection, folderId);
		}

		#endregion

		// Counts the same cached list as the native Count, so the indices agree on both paths.
		int CalleFen.Platform.Extensibility.INavCommandExtension.Count
		{
			get { return Commands.Count; }
		}

		// Unlike the native path, the Icon object is returned as is, without conversion to bytes.
		NavCommandTypes CalleFen.Platform.Extensibility.INavCommandExtension.GetCommandInfo(int index, ref string cmdName, ref Icon picture, ref string cmdDesc, ref string subCmdName)
		{
			NavCommand cmd = Commands[index];

			cmdName = cmd.Name;
			picture = cmd.Icon;
			cmdDesc = cmd.Description;
			subCmdName = cmd.SubName;
			return cmd.CommandType;
		}

		// Returns the cached NavCommand at this index. A bad index throws
		// ArgumentOutOfRangeException.
		CalleFen.Platform.Extensibility.NavCommand CalleFen.Platform.Extensibility.INavCommandExtension.GetCommand(int index)
		{
			return Commands[index];
		}

		// The selection array goes into the context as given, with no conversion, so a null array
		// reaches the hook as null.
		CalleFen.Platform.Extensibility.NavCommandStatus CalleFen.Platform.Extensibility.INavCommandExtension.QueryStatus(int index, CalleFen.Platform.Extensibility.NavFolderControlType folderType, Guid folderId, Guid[] selectionIds)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = folderType;
			cmdContext.FolderId = folderId;
			cmdContext.Selection = selectionIds;

			NavCommand nativeCommand = Commands[index];
			return QueryCommandStatus(nativeCommand, cmdContext);
		}

		// Builds the context from managed values and passes the command at this index to the
		// InvokeCommand hook.
		void CalleFen.Platform.Extensibility.INavCommandExtension.InvokeCommand(int index, CalleFen.Platform.Extensibility.NavFolderControlType folderType, Guid folderId, Guid[] selectionIds)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = folderType;
			cmdContext.FolderId = folderId;
			cmdContext.Selection = selectionIds;

			NavCommand nativeCommand = Commands[index];
			InvokeCommand(nativeCommand, cmdContext);
		}

		// Resolves each index against the cached list, so results line up with indices. One bad
		// index throws before any status is queried.
		CalleFen.Platform.Extensibility.NavCommandStatus[] CalleFen.Platform.Extensibility.INavCommandExtension.QueryStatusEx(
			int[] indices, CalleFen.Platform.Extensibility.NavFolderControlType folderType, Guid folderId, Guid[] selectionIds)
		{
			NavCommand[] nativeCommands = new NavCommand[indices.Length];
			for (int i = 0; i < indices.Length; i++)
				nativeCommands[i] = Commands[indices[i]];

			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = folderType;
			cmdContext.FolderId = folderId;
			cmdContext.Selection = selectionIds;

			return QueryCommandStatusEx(nativeCommands, cmdContext);
		}

		#region INavStandardCommandExtension Implementation

		// Reports the size of the cached standard command list, the same one the native Count
		// uses.
		int CalleFen.Platform.Extensibility.INavStandardCommandExtension.Count
		{
			get { return StandardCommands.Count; }
		}

		// Returns the enum value at this position.
		NavStandardCommand CalleFen.Platform.Extensibility.INavStandardCommandExtension.GetCommandInfo(int index)
		{
			return StandardCommands[index];
		}

		// Takes the command value directly, not an index, and passes the ParameterCollection to
		// the hook unchanged.
		NavCommandStatus CalleFen.Platform.Extensibility.INavStandardCommandExtension.QueryStatus(NavStandardCommand command, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds, ParameterCollection commandParams)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = folderType;
			cmdContext.FolderId = folderId;
			cmdContext.Selection = selectionIds;

			return QueryStandardCommandStatus(command, cmdContext, commandParams);
		}

		// Builds the context and hands the command value and parameters to InvokeStandardCommand.
		void CalleFen.Platform.Extensibility.INavStandardCommandExtension.InvokeCommand(NavStandardCommand command, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds, ParameterCollection commandParams)
		{
			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = folderType;
			cmdContext.FolderId = folderId;
			cmdContext.Selection = selectionIds;

			InvokeStandardCommand(command, cmdContext, commandParams);
		}

		// Resolves positions in StandardCommands, then asks QueryStandardCommandStatusEx with one
		// shared context.
		NavCommandStatus[] CalleFen.Platform.Extensibility.INavStandardCommandExtension.QueryStatusEx(int[] indices, NavFolderControlType folderType, Guid folderId, Guid[] selectionIds, ParameterCollection commandParams)
		{
			NavStandardCommand[] commands = new NavStandardCommand[indices.Length];
			for (int i = 0; i < indices.Length; i++)
				commands[i] = StandardCommands[indices[i]];

			NavCommandContext cmdContext = new NavCommandContext();
			cmdContext.FolderType = folderType;
			cmdContext.FolderId = folderId;
			cmdContext.Selection = selectionIds;

			return QueryStandardCommandStatusEx(commands, cmdContext, commandParams);
		}

		#endregion

		#region INavEventExtension Implementation

		// Shares the OnStartup hook with the native interface.
		void CalleFen.Platform.Extensibility.INavEventExtension.OnStartup()
		{
			OnStartup();
		}

		void CalleFen.Platform.Extensibility.INavEventExtension.OnShutdown()
		{
			OnShutdown();
		}

		#endregion

		#region INavPickerExtension Implementation

		// Passes the hook's result on as is, including null.
		SecurityIdentifier[] CalleFen.Platform.Extensibility.INavPickerExtension.PickAccounts(NavPickerAccountTypes accountTypes)
		{
			return PickAccounts(accountTypes);
		}

		// Allocates the outputs to the input length before the hook fills them, so each out array
		// lines up with accountSids.
		void CalleFen.Platform.Extensibility.INavPickerExtension.LookupSids(SecurityIdentifier[] accountSids, out String[] accountNames, out String[] commonNames, out NavPickerAccountTypes[] accountTypes)
		{
			accountNames = new String[accountSids.Length];
			commonNames = new String[accountSids.Length];
			accountTypes = new NavPickerAccountTypes[accountSids.Length];
			LookupSids(accountSids, accountNames, commonNames, accountTypes);
		}

		// Allocates the outputs to accountNames.Length before the hook fills them by position.
		void CalleFen.Platform.Extensibility.INavPickerExtension.LookupAccounts(String[] accountNames, out SecurityIdentifier[] accountSids, out String[] commonNames, out NavPickerAccountTypes[] accountTypes)
		{
			accountSids = new SecurityIdentifier[accountNames.Length];
			commonNames = new String[accountNames.Length];
			accountTypes = new NavPickerAccountTypes[accountNames.Length];
			LookupAccounts(accountNames, accountSids, commonNames, accountTypes);
		}

		// result has one slot per name, which the hook fills in place.
		void CalleFen.Platform.Extensibility.INavPickerExtension.LookupNames(NavPickerNameFormat formatOffered, NavPickerNameFormat formatDesired, String[] names, out String[] result)
		{
			result = new String[names.Length];
			LookupNames(formatOffered, formatDesired, names, result);
		}
		#endregion

		#region INavControlExtension Implementation

		// Returns the hook's flags unchanged, while the native FolderControl converts them to an
		// int.
		NavFolderControlFlags CalleFen.Platform.Extensibility.INavControlExtension.FolderControl(NavFolderControlType folderType, Guid folderId)
		{
			return QueryFolderControl(folderType, folderId);
		}

		#endregion

		#region INavPropPagesExtension Implementation

		// Uses the same any-shared-bit test as the native GetCount, so both paths report the same
		// count.
		int CalleFen.Platform.Extensibility.INavPropPagesExtension.GetCount(NavPropertyPageTypes pageType)
		{
			int num = 0;

			foreach (NavPropertyPage pp in this.PropertyPages)
			{
				if ((pp.PageType & pageType) != 0) num++;
			}

			return num;
		}

		// pageIndex counts only matching pages, as on the native path. The page object itself is
		// returned, or null when the index is past the last matching page.
		void CalleFen.Platform.Extensibility.INavPropPagesExtension.GetPropPageInfo(NavPropertyPageTypes pageType, int pageIndex, out NavPropertyPage propPageInfo)
		{
			NavPropertyPageTypes type = pageType;

			propPageInfo = null;

			foreach (NavPropertyPage pp in this.PropertyPages)
			{
				if ((pp.PageType & type) != 0)
				{
					if (pageIndex == 0)
					{
						propPageInfo = pp;
						return;
					}

					pageIndex--;
				}
			}
		}
		#endregion

		#region INavCardCreatorExtension Members

		// The INavCardCreatorExtension members exist only on the managed side. Each forwards its
		// arguments unchanged to the matching virtual hook.
		bool INavCardCreatorExtension.CanExecuteCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, IEnumerable parameters)
		{
			return CanExecuteCardCreator(creatorEntry, initialCardId, parameters);
		}

		Guid INavCardCreatorExtension.ExecuteCreator(NavCardCreatorEntry creatorEntry, Guid initialCardId, IEnumerable parameters)
		{
			return ExecuteCardCreator(creatorEntry, initialCardId, parameters);
		}

		void INavCardCreatorExtension.AfterExecuteCardCreator(
			NavCardCreatorEntry creatorEntry, Guid initialCardId, Guid createdCardId, IEnumerable parameters)
		{
			AfterExecuteCardCreator(creatorEntry, initialCardId, createdCardId, parameters);
		}

		// Returns the hook's sequence directly, which by default is empty.
		IEnumerable<NavCardCreatorInfo> INavCardCreatorExtension.GetCreatorsForKind(Guid id)
		{
			return GetCardCreatorsForKind(id);
		}

		#endregion

		#region INavCardCreatorEntryContainerExtension Members

		// Both overloads forward to the matching GetCardCreatorEntries hook.
		IEnumerable<NavCardCreatorEntry> INavCardCreatorEntryContainerExtension.GetCreatorEntries()
		{
			return GetCardCreatorEntries();
		}

		IEnumerable<NavCardCreatorEntry> INavCardCreatorEntryContainerExtension.GetCreatorEntries(Guid cardKindId)
		{
			return GetCardCreatorEntries(cardKindId);
		}

		#endregion

		#region INavExtensionInitialize Members

		// The host calls this to set the flag that InitializedAsExtension reports.
		void INavExtensionInitialize.InitializeAsExtension()
		{
			initializedAsExtension = true;
		}

		#endregion
	}
}
