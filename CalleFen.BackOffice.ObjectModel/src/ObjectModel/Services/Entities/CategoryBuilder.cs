/*
 * Rebuilds a virtual folder tree that mirrors the category dictionary, with one folder per
 * category, each pointing to a hidden saved search that finds that category's cards. Rebuild first
 * deletes the folders of the categories in CategoryCollection and every subfolder of the root. It
 * then walks the categories depth first, recreating each category's saved search and folder and
 * copying the category's security onto the folder. Each folder or category is committed on its own
 * with AcceptChanges, or rolled back and logged on failure, so a failure skips only that category
 * and its subcategories. Progress messages and cancellation go through the manager handed to
 * Rebuild.
 */
using System;
using System.Linq;
using System.Security.AccessControl;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.Security;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.SystemCards.ObjectModel;
using ObjectStatus = CalleFen.Platform.ObjectModel.ObjectStateFlags;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Also serves as the ILongProcessManager and IMessageLogger for its own work, forwarding
	/// messages, pending flags and cancellation to the manager stored by Rebuild. Before Rebuild is
	/// called, it logs nothing and reports no pending cancel or pause.
	/// </summary>
	internal sealed class CategoryBuilder : ILongProcessManager, IMessageLogger
	{
		private readonly ObjectContext context;
		/// <summary>
		/// Null until the first Rebuild call, which sets it; it is not cleared afterwards.
		/// </summary>
		private ILongProcessManager manager;
		private readonly CategorySearchBuilder searchBuilder;

		/// <summary>
		/// Guards Cancel so the manager is canceled and the message logged only once per run;
		/// Rebuild resets it.
		/// </summary>
		private bool canceled = false;
		/// <summary>
		/// Id of the saved-search group that receives new category searches; FindGroup matches it
		/// against each group's object ref id.
		/// </summary>
		private Guid categoryGroupId = new Guid("{EEEEEEEE-EEEE-0002-EEEE-000000000000}");
		/// <summary>
		/// Object ref id of a view that CreateCategoryFolder treats like having no view, so such
		/// folders get no default view.
		/// </summary>
		private readonly Guid digestRowId = new Guid("03000000-0000-0000-0000-000000000000");

		public CategoryBuilder(ObjectContext context, UserSession session)
		{
			this.context = context;
			this.searchBuilder = new CategorySearchBuilder(context, session);
		}

		/// <summary>
		/// Looked up from the context on every access; it is not cached.
		/// </summary>
		private Categories CatigoriesDictionary
		{
			get { return this.context.GetObject<Categories>(RefCategories.ID); }
		}
		
		private UserSession Session
		{
			get { return this.context.GetService<UserSession>(); }
		}
		
		private SavedSearches SavedSearches
		{
			get
			{
				// Fetches the saved-search dictionary data each time the property is read, then
				// resolves it in this context.
				var data = this.Session.CardManager.GetDictionaryData(CalleFen.Platform.Cards.Constants.SavedSearchCard.ID, false);
				return this.context.GetObject<SavedSearches>(data.Id);
			}
		}

		private SavedSearchesGroup CategorySearchGroup
		{
			// Null when no group with categoryGroupId exists anywhere in the group tree.
			get { return this.FindGroup(this.SavedSearches.Groups, this.categoryGroupId); }
		}

		private ILogService LogService
		{
			get { return this.context.GetService<ILogService>(); }
		}

		private IObjectStateService StateService
		{
			get { return this.context.GetService< IObjectStateService>(); }
		}

		public void Rebuild(ILongProcessManager manager)
		{
			// Stored first so that LogMessage and the cancellation checks below can reach it.
			this.manager = manager;
			this.canceled = false;

			var rootFolder = this.context.GetObject<FoldersFolder>(this.CatigoriesDictionary.Main.RootFolderRef);

			this.LogMessage(Resources.CategoriesService_RebuildStarted);
			// Each deletion commits on its own, so deletions already made stay in place if the run
			// is canceled here.
			this.DeleteAllFolders(rootFolder);
			this.Rebuild(rootFolder, this.CatigoriesDictionary.CategoryCollection);
			// The completion message is skipped when the run was canceled.
			if (!this.Canceling())
			{
				this.LogMessage(Resources.CategoriesService_RebuildCompleted);
			}
		}

		/// <summary>
		/// Deletes the folder only if it has been saved. On success it clears the category's Folder
		/// link and commits both changes together.
		/// </summary>
		public void DeleteFolder(CategoriesCategory category)
		{
			var folderName = string.Empty;

			try
			{
				if (category.Folder != null && this.DeleteFolderInternal(category.Folder, out folderName))
				{
					category.Folder = null;
					this.context.AcceptChanges();
					this.LogMessage(string.Format(Resources.CategoriesService_FolderDeleted, folderName));
				}
			}
			catch (System.Exception ex)
			{
				// Discards the pending deletion before the error is logged and the loop moves on.
				this.context.RollbackChanges();
				this.LogMessage(string.Format(Resources.CategoriesService_FolderDeletionError, folderName, ex.Message));
			}
		}

		public void DeleteAllFolders(FoldersFolder folder)
		{
			if (folder != null)
			{
				// First clears folders linked from the dictionary's categories, then any folders
				// still under the given folder.
				foreach (var category in this.CatigoriesDictionary.CategoryCollection)
				{
					if (this.Canceling())
					{
						break;
					}

					this.DeleteFolder(category);
				}

				// Takes a snapshot so the loop walks a fixed list while folders are deleted.
				var sourceFolders = folder.Folders.ToList();
				foreach (var subFolder in sourceFolders)
				{
					if (this.Canceling())
					{
						return;
					}

					this.DeleteFolder(subFolder);
				}
			}
		}

		/// <summary>
		/// Recursively drops the saved search of the category and of all its descendants. Nothing
		/// is committed here.
		/// </summary>
		public void DeleteSearches(CategoriesCategory category)
		{
			if (category.Search != null)
			{
				this.DeleteCategorySearch(category);
			}
			foreach (var subCategory in category.Categories)
			{
				this.DeleteSearches(subCategory);
			}
		}

		/// <summary>
		/// Keeps at most 200 path characters: a 250-character path becomes "..." plus its last 197
		/// characters, 200 in all. CreateSavedSearchQuery looks up existing queries by this name,
		/// so two paths ending in the same 197 characters share one name.
		/// </summary>
		public static string GetSavedSearchName(CategoriesCategory category)
		{
			var path = category.Path;
			if (path.Length > 200)
			{
				path = "..." + path.Substring(path.Length - 197);
			}
			return string.Format(Resources.CategoriesService_SavedSearchName, path);
		}

		/// <summary>
		/// Searches the group tree depth first, checking each group before its children, by object
		/// ref id. Null entries are skipped, and null is returned when nothing matches.
		/// </summary>
		private SavedSearchesGroup FindGroup(System.Collections.Generic.IEnumerable<SavedSearchesGroup> groups, Guid id)
		{
			foreach (var group in groups)
			{
				if (group != null)
				{
					if (this.context.GetObjectRef(group).Id == id)
					{
						return group;
					}
					var searchResult = this.FindGroup(group.Groups, id);
					if (searchResult != null)
					{
						return searchResult;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same commit-or-rollback pattern as the public overload, for folders that are
		/// not linked from a category.
		/// </summary>
		private void DeleteFolder(FoldersFolder folder)
		{
			var folderName = string.Empty;

			try
			{
				if (this.DeleteFolderInternal(folder, out folderName))
				{
					this.context.AcceptChanges();
					this.LogMessage(string.Format(Resources.CategoriesService_FolderDeleted, folderName));
				}
			}
			catch (System.Exception ex)
			{
				this.context.RollbackChanges();
				this.LogMessage(string.Format(Resources.CategoriesService_FolderDeletionError, folder.Name, ex.Message));
			}
		}

		private bool DeleteFolderInternal(FoldersFolder folder, out string folderName)
		{
			// Only persistent folders are deleted. A folder that is not persistent is left alone,
			// and the caller neither commits nor logs.
			if ((this.StateService.GetObjectState(folder).Flags & ObjectStatus.Persistent) != 0)
			{
				folderName = folder.Name;
				this.context.DeleteObject(folder);
				return true;
			}

			folderName = null;
			return false;
		}

		/// <summary>
		/// Creates a subcategory's folder under its parent's folder. When a category fails, its
		/// whole subtree is skipped.
		/// </summary>
		private void Rebuild(FoldersFolder parentFolder, System.Collections.Generic.IEnumerable<CategoriesCategory> categories)
		{
			foreach (var category in categories)
			{
				if (this.Canceling())
				{
					return;
				}

				var categoryFolder = this.RefreshCategoryFolder(parentFolder, category);
				if (categoryFolder != null)
				{
					this.Rebuild(categoryFolder, category.Categories);
				}
			}
		}

		/// <summary>
		/// Returns the new folder, or null after a rollback when any step throws.
		/// </summary>
		private FoldersFolder RefreshCategoryFolder(FoldersFolder parentFolder, CategoriesCategory category)
		{
			try
			{
				if (category.Search != null)
				{
					// Removes the old search before building the new one. CreateSavedSearchQuery
					// may then reuse a saved query that has the same name.
					this.DeleteCategorySearch(category);
				}

				category.Search = this.CreateCategorySearch(category);
				category.Folder = this.CreateCategoryFolder(parentFolder, category);

				this.SetSecurityToFolder(category);

				// Links the folder to its search by the search's object ref id, so it must come
				// after both objects exist.
				category.Folder.Reference = this.context.GetObjectRef(category.Search).Id;
				// Commits the search, folder, security and link in one step.
				this.context.AcceptChanges();
				    
				this.LogMessage(string.Format(Resources.CategoriesService_FolderCreated, category.Folder.Name, category.Name));
				    
				return category.Folder;
			}
			catch (System.Exception ex)
			{
				this.context.RollbackChanges();

				this.LogMessage(string.Format(Resources.CategoriesService_FolderCreationError, category.Name, ex.Message));
			}

			return null;
		}

		private FoldersFolder CreateCategoryFolder(FoldersFolder parentFolder, CategoriesCategory category)
		{
			var folder = new FoldersFolder();
			// Attaches the folder to its parent before its properties are set.
			parentFolder.Folders.Add(folder);

			folder.Name = category.Name;
			folder.FolderType = FolderType.Virtual;
			if(category.View == null || this.context.GetObjectRef(category.View).Id == this.digestRowId)
			{
				folder.DefaultView = null;
			}
			else
			{
				folder.DefaultView = category.View;
			}

			return folder;
		}

		private void SetSecurityToFolder(CategoriesCategory category)
		{
			// Copies every access-control section of the category to the folder. Nothing is copied
			// when the folder has no security object.
			var security = category.Security.GetAccessControl(AccessControlSections.All);
			if (category.Folder.Security != null)
			{
				category.Folder.Security.SetAccessControl(security, AccessControlSections.All, 0);
			}
		}

		private SavedSearchesQuery CreateCategorySearch(CategoriesCategory category)
		{
			var query = this.searchBuilder.GetSearchQuery(category);
			return this.CreateSavedSearchQuery(category, query.GetXml());
		}

		private void DeleteCategorySearch(CategoriesCategory category)
		{
			// Deletes the search from the context only if it is persistent, but clears the
			// category's reference in either case.
			if (category.Search != null)
			{
				if ((this.StateService.GetObjectState(category.Search).Flags & ObjectStatus.Persistent) != 0)
				{
					this.context.DeleteObject(category.Search);
				}
				category.Search = null;
			}
		}

		private SavedSearchesQuery CreateSavedSearchQuery(CategoriesCategory category, string queryText)
		{
			var name = CategoryBuilder.GetSavedSearchName(category);
			var queryObject = new QueryObject();
			queryObject.AddCriterion("Name", name);
			// Looks for an existing query with the same generated name so that a rebuild reuses it
			// instead of adding a duplicate.
			var query = this.context.FindObject<SavedSearchesQuery>(queryObject);
			if (query != null)
			{
				var state = this.StateService.GetObjectState(query);
				// A query that is new or marked deleted in this context is not reused, and a fresh
				// one is created instead.
				if ((state.Flags & ObjectStatus.New) != 0 || (state.Flags & ObjectStatus.Deleted) != 0)
				{
					query = null;
				}
			}

			if (query == null)
			{
				query = new SavedSearchesQuery(this.Session);
				// New queries are added to the group found by categoryGroupId.
				this.CategorySearchGroup.Queries.Add(query);
			}

			query.Name = name;
			// Hidden is set, and the text is overwritten even when a query is reused.
			query.Hidden = true;
			query.Text = queryText;

			return query;
		}

		public void LogMessage(string message)
		{
			if (this.manager != null)
			{
				this.manager.LogMessage(message);
			}
		}

		public bool CancellationPending
		{
			get { return this.manager != null && this.manager.CancellationPending; }
		}

		public bool PausePending
		{
			get { return this.manager != null && this.manager.PausePending; }
		}

		public void Cancel()
		{
			if (!this.canceled)
			{
				this.LogMessage(Resources.CategoriesService_RebuildCanceled);

				this.manager.Cancel();
				this.canceled = true;
			}
		}
	}
}
