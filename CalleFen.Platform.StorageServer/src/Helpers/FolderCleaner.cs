/*
 * Deletes the subfolders and shortcuts under a folder that the `dvsys_folder_get_items_to_purge`
 * procedure selects, after checking read access on the starting folder. Purge resets the three
 * collections and fills them from the procedure's two result sets. It then deletes the shortcuts
 * before the folders. A failed deletion is traced, and the parent of the failed item is added to
 * an exclusion set that RemoveFolders consults. That parent is therefore skipped if it appears
 * later in the folder list, and the skip passes on to its own parent in turn.
 */
#region Using directives

using System;
using System.Collections.Generic;

using CalleFen.Platform.Data.Metadata.CardModel;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Constants;
using CalleFen.Platform.StorageServer.Methods;
using CalleFen.Platform.StorageServer.Search;
using CalleFen.Platform.StorageServer.Extensibility;
using CalleFen.Platform.StorageServer.Security;
using CalleFen.Platform.StorageServer.Helpers;

using CalleFen.Platform.Data;
using CalleFen.Platform.StorageServer;

using System.Diagnostics;


#endregion

namespace CalleFen.Platform.StorageServer.Helpers
{
	internal sealed class FolderCleaner
	{
		#region .  Fields  .

		private SessionRequest request;
		/// <summary>
		/// Pairs of shortcut ID and the ID of the folder holding it, from the second result set.
		/// </summary>
		private List<KeyValuePair<Guid, Guid>> shortcuts;
		/// <summary>
		/// Pairs of folder ID and parent folder ID, kept in the order the procedure returns them;
		/// RemoveFolders relies on this order.
		/// </summary>
		private List<KeyValuePair<Guid, Guid>> subFolders;
		/// <summary>
		/// Used only as a set of folder IDs that must not be deleted; the values stored are always
		/// null.
		/// </summary>
		private Dictionary<Guid, string> excludedFolders;

		#endregion
		#region .  Constructor  .

		public FolderCleaner(SessionRequest sessRequest)
		{
			request = sessRequest;
			shortcuts = new List<KeyValuePair<Guid, Guid>>();
			subFolders = new List<KeyValuePair<Guid, Guid>>();
			excludedFolders = new Dictionary<Guid, string>();
		} 

		#endregion
		#region .  Methods  .

		/// <summary>
		/// The access check covers only the starting folder; deletion rights on each child are left
		/// to RowMethods.DeleteRow. Without read access the call throws InvalidRow before anything
		/// is fetched.
		/// </summary>
		public void Purge(Guid folderID, bool recursive, DateTime maxDate)
		{
			if (!SecurityMethods.AccessCheckRow(folderID, SystemSections.FolderCard.Folders, AccessRights.READ, false))
				throw ExceptionHelper.CreateException(ErrorCodeEnum.InvalidRow);

			// The instance keeps its lists between calls, so a second Purge would otherwise reuse
			// the previous folder's items and exclusions.
			Clear();
			FetchChildObjects(folderID, recursive, maxDate);
			// Shortcuts go first so that a failed shortcut marks its folder as excluded before any
			// folder deletion is attempted.
			RemoveShortcuts();
			RemoveFolders();
		}

		private void Clear()
		{
			shortcuts.Clear();
			subFolders.Clear();
			excludedFolders.Clear();
		}

		private void FetchChildObjects(Guid folderID, bool recursive, DateTime maxDate)
		{
			using(DatabaseCommand cmd = request.Connection.PrepareProcedure("dvsys_folder_get_items_to_purge"))
			{
				cmd.SetParameter("FolderID", folderID);
				cmd.SetParameter("MaxDate", maxDate);   
				cmd.SetParameter("Recursive", recursive);
				using (SessionRequest.Current.StartCounter(SessionRequest.Counters.FolderSqlProcessing))
				{
					// The first result set holds the folders and the second holds the shortcuts;
					// NextResult switches between them.
					DataReader reader = cmd.ExecuteReader();
					while (reader.Read())
						subFolders.Add(new KeyValuePair<Guid, Guid>(reader.GetGuid("FolderID"), reader.GetGuid("ParentFolderID")));

					reader.NextResult();
					while (reader.Read())
						shortcuts.Add(new KeyValuePair<Guid, Guid>(reader.GetGuid("ShortcutID"), reader.GetGuid("ParentFolderID")));
				}
				// Errors reported by the procedure are checked only after both result sets have
				// been read into the lists.
				cmd.CheckError();
			}
		}

		private void RemoveShortcuts()
		{
            foreach (KeyValuePair<Guid, Guid> pair in shortcuts)
			{
				try
				{
                    RowMethods.DeleteRow(SystemSections.FolderCard.Shortcuts, pair.Key, true);
				}
				catch (Exception ex)
				{
                    StorageServerTrace.Runtime.TraceEvent(TraceEventType.Warning, 0, Resources.Trace_UnableToDeleteShortcut,
                        pair.Key, pair.Value, ex.Message);
                    // The folder that still holds the undeleted shortcut must survive, so it is
                    // excluded from RemoveFolders.
                    ExcludeFolder(pair.Value);
				}
			}
		}

		private void RemoveFolders()
		{
			for (int i = 0; i < subFolders.Count; i++)
			{
				// A folder is skipped, with no delete attempt, if an earlier failure in a shortcut
				// or a subfolder has already excluded it.
				bool excludeSubFolder = excludedFolders.ContainsKey(subFolders[i].Key);
				if (!excludeSubFolder)
				{
					try
					{
						RowMethods.DeleteRow(SystemSections.FolderCard.Folders, subFolders[i].Key, true);
					}
					catch (Exception ex)
					{
						StorageServerTrace.Runtime.TraceEvent(TraceEventType.Warning, 0, Resources.Trace_UnableToDeleteFolder,
							subFolders[i].Key, ex.Message);
						excludeSubFolder = true;
					}
				}

				// A skipped or failed folder excludes its parent. For example, with the list [A
				// under P, P under R], a failure on A excludes P. P is then skipped when it is
				// reached, which in turn excludes R.
				if (excludeSubFolder)
					ExcludeFolder(subFolders[i].Value);
			}
		}

		/// <summary>
		/// The ContainsKey guard stops Dictionary.Add from throwing when the same parent is
		/// excluded more than once.
		/// </summary>
		private void ExcludeFolder(Guid id)
		{
			if (!excludedFolders.ContainsKey(id))
				excludedFolders.Add(id, null);
		}  

		#endregion
	}
}
