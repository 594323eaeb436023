/*
 * Maintains a tree of categories held in one dictionary object from the context, where top-level
 * categories sit in its CategoryCollection and nested ones in each parent's Categories. Callers
 * can add, rename, move, deep-copy, delete and relink categories, check locks across the tree, and
 * push the NotAvailable flag down a subtree. Folder and saved-search work (deleting, rebuilding)
 * is handed to a CategoryBuilder built from the current Context and Session. Identity is compared
 * by the context object reference Id, not by instance. Name lookups search the loaded collections
 * first and query the server only when nothing matches locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.SystemCards.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Tree recursion passes through Categories and, for the top level, through the dictionary's
	/// CategoryCollection, so most methods branch on whether the parent is null.
	/// </summary>
	internal sealed class CategoriesService : SessionContextService, ICategoriesService
	{
		/// <summary>
		/// Идентификатор представления-дайджеста.
		/// </summary>
		private readonly Guid digestRowId = new Guid("03000000-0000-0000-0000-000000000000");

		/// <summary>
		/// Re-read from the context on every access rather than cached in a field.
		/// </summary>
		private Categories CategoriesDictionary
		{
			get
			{
				return this.Context.GetObject<Categories>(RefCategories.ID);
			}
		}

		private ILockService LockService
		{
			get
			{
				return this.Context.GetService<ILockService>();
			}
		}

		/// <summary>
		/// Добавить категорию.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		/// <returns>Добавленная категория.</returns>
		public CategoriesCategory AddCategory(CategoriesCategory parentCategory)
		{
			// The new category has no name or other values set, and it is attached at the top
			// level when parentCategory is null.
			var category = new CategoriesCategory();
			if (parentCategory == null)
			{
				this.CategoriesDictionary.CategoryCollection.Add(category);
			}
			else
			{
				parentCategory.Categories.Add(category);
			}

			return category;
		}

		/// <summary>
		/// Переименовать категорию.
		/// </summary>
		/// <param name="category">Категория.</param>
		/// <param name="name">Новое имя категории.</param>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="category"/>.</exception>
		public void RenameCategory(CategoriesCategory category, string name)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			// Folder and saved search names are derived from the category name, so they are
			// refreshed after it; descendant searches are renamed as well.
			category.Name = name;

			// The folder name is updated only when a folder exists; categories without one skip
			// this step.
			if (category.Folder != null)
			{
				category.Folder.Name = category.Name;
			}

			this.RenameSearch(category);
		}

		/// <summary>
		/// Удалить категорию.
		/// </summary>
		/// <param name="category">Категория.</param>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="category"/>.</exception>
		/// <exception cref="InvalidOperationException">Объект занят другим пользователем.</exception>
		public void DeleteCategory(CategoriesCategory category)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			// Only LockedByAnotherUser blocks deletion here, and the exception message includes
			// the category name.
			if (this.Context.GetObjectLockInfo(category).Status == ObjectLockStatus.LockedByAnotherUser)
			{
				throw new InvalidOperationException(string.Format(Resources.CategoriesService_CategoryLocked, category.Name));
			}

			// The Id is captured before the builder runs, and the private overload reloads the
			// category by that Id before removing it.
			Guid categoryId = this.Context.GetObjectRef(category).Id;
			var categoryBuilder = new CategoryBuilder(this.Context, this.Session);
			categoryBuilder.DeleteFolder(category);
			categoryBuilder.DeleteSearches(category);

			this.DeleteCategory(categoryId);
		}

		/// <summary>
		/// Удалить все каталоги для данного узла категорий и всех его потомков.
		/// </summary>
		public void DeleteAllFolders()
		{
			// If the root folder reference resolves to nothing, the method does nothing.
			FoldersFolder rootFolder = this.Context.GetObject<FoldersFolder>(this.CategoriesDictionary.Main.RootFolderRef);

			if (rootFolder != null)
			{
				var categoryBuilder = new CategoryBuilder(this.Context, this.Session);
				categoryBuilder.DeleteAllFolders(rootFolder);
			}
		}

		/// <summary>
		/// Изменить связанные категории.
		/// </summary>
		/// <param name="category">Категория.</param>
		/// <param name="addedLinkedCategories">Категории, которые нужно добавить.</param>
		/// <param name="deletedLinkedCategories">Категории, которые нужно удалить.</param>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="category"/>.</exception>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="addedLinkedCategories"/>.</exception>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="deletedLinkedCategories"/>.</exception>
		public void ChangeLinkedCategories(CategoriesCategory category, IEnumerable<CategoriesCategory> addedLinkedCategories, IEnumerable<CategoriesCategory> deletedLinkedCategories)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}
			else if (addedLinkedCategories == null)
			{
				throw Error.ArgumentNull("addedLinkedCategories");
			}
			else if (deletedLinkedCategories == null)
			{
				throw Error.ArgumentNull("deletedLinkedCategories");
			}

			// Matches are collected first and removed afterwards, so LinkedCategories is not
			// changed while it is being enumerated.
			var linkedCategoriesForDelete = new List<CategoriesLinkedCategory>();
			foreach (CategoriesLinkedCategory linkedCategory in category.LinkedCategories)
			{
				foreach (CategoriesCategory delCategory in deletedLinkedCategories)
				{
					// A link matches when its target has the same object Id as a requested
					// category, and the inner break stops at the first match.
					if (this.ObjectsEquals(linkedCategory.Category, delCategory))
					{
						linkedCategoriesForDelete.Add(linkedCategory);
						break;
					}
				}
			}

			// Removals run before additions, so a category present in both lists ends up linked
			// through a newly created link object.
			foreach (CategoriesLinkedCategory linkedCategoryForDelete in linkedCategoriesForDelete)
			{
				category.LinkedCategories.Remove(linkedCategoryForDelete);
			}

			foreach (CategoriesCategory addCategory in addedLinkedCategories)
			{
				// Each added category becomes a new link entry.
				category.LinkedCategories.Add(new CategoriesLinkedCategory { Category = addCategory });
			}
		}

		public void RebuildFolders(ILongProcessManager manager)
		{
			if (manager == null)
			{
				throw Error.ArgumentNull("manager");
			}

			// The manager is handed straight to the builder, which does the rebuild.
			var builder = new CategoryBuilder(this.Context, this.Session);
			builder.Rebuild(manager);
		}

		/// <summary>
		/// Вставить категорию.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		/// <param name="categoryToCopy">Копируемая категория.</param>
		/// <returns>Вставленная категория.</returns>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="categoryToCopy"/>.</exception>
		public CategoriesCategory PasteCategory(CategoriesCategory parentCategory, CategoriesCategory categoryToCopy)
		{
			if (categoryToCopy == null)
			{
				throw Error.ArgumentNull("categoryToCopy");
			}

			var sourceToDest = new Dictionary<Guid, CategoriesCategory>();
			CategoriesCategory clone = CreateClone(categoryToCopy, sourceToDest);
			// The unique name is worked out against the target parent's children before the clone
			// is added to them.
			clone.Name = GetUniqueTreeName(clone.Name, parentCategory);

			if (parentCategory == null)
			{
				this.CategoriesDictionary.CategoryCollection.Add(clone);
			}
			else
			{
				parentCategory.Categories.Add(clone);
			}

			// CorrectLinks repoints links that target a category inside the copied subtree at that
			// category's clone, while links to categories outside the subtree keep their original
			// targets.
			this.CorrectLinks(clone, sourceToDest);
			this.CopyRights(categoryToCopy, sourceToDest);

			return clone;
		}

		/// <summary>
		/// Переместить категорию в другую родительскую категорию.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		/// <param name="categoryToMove">Перемещаемая категория.</param>
		/// <returns>Результат выполнения операции.</returns>
		public bool MoveCategory(CategoriesCategory parentCategory, CategoriesCategory categoryToMove)
		{
			if (categoryToMove == null)
			{
				throw Error.ArgumentNull("categoryToMove");
			}

			if (this.CanMoveCategory(parentCategory, categoryToMove))
			{
				// A null parent means the category moves to the top-level collection.
				ObjectCollection<CategoriesCategory> destCategories = parentCategory == null ? this.CategoriesDictionary.CategoryCollection : parentCategory.Categories;
				this.Context.MoveObject(categoryToMove, destCategories);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Можно ли переместить одну категорию в другую.
		/// </summary>
		/// <param name="parentCategory">Родительская категория.</param>
		/// <param name="category">Категория.</param>
		/// <returns>Результат проверки.</returns>
		public bool CanMoveCategory(CategoriesCategory parentCategory, CategoriesCategory category)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			// Both at the top level: a top-level category cannot be moved to the top level again,
			// so this returns false.
			if (parentCategory == null && category.Parent == null)
			{
				return false;
			}

			// This walks up from the proposed parent to the top. If the category is met on the
			// way, the target is the category itself or one of its descendants. Example: with A >
			// B > C, moving A under C visits C, then B, then A, finds A and returns false.
			for (CategoriesCategory par = parentCategory; par != null; par = par.Parent)
			{
				if (this.ObjectsEquals(category, par))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Найти категорию.
		/// </summary>
		/// <param name="parentCategory">Родительская категория <paramref name="name"/>.</param>
		/// <param name="name">Название категории.</param>
		/// <returns>Категория.</returns>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="name"/>.</exception>
		public CategoriesCategory FindCategoryByName(CategoriesCategory parentCategory, string name)
		{
			// An empty name is rejected with the same ArgumentNull error as a null name.
			if (string.IsNullOrEmpty(name))
			{
				throw Error.ArgumentNull("name");
			}

			// сначала ищем среди тех, кто на клиенте, если не нашли, то ищем на сервере
			CategoriesCategory findCat = (parentCategory == null
				? this.CategoriesDictionary.CategoryCollection
				: parentCategory.Categories).FirstOrDefault(cat => cat != null && string.Equals(cat.Name, name, StringComparison.OrdinalIgnoreCase));

			if (findCat == null)
			{
				// The server query needs both the name and the parent row to match, with
				// Guid.Empty standing for the top level.
				var query = new QueryObject(CategoriesCategory.NameProperty.Name, name)
				{
					Operation = QueryOperation.And
				};

				query.AddCriterion("ParentTreeRowID", parentCategory == null ? Guid.Empty : this.Context.GetObjectRef(parentCategory).Id, CompareOperation.Equal);

				findCat = this.Context.FindObject<CategoriesCategory>(query);
			}

			return findCat;
		}

		/// <summary>
		/// Проверка, есть ли такое же имя в родительской категории.
		/// </summary>
		/// <param name="category">Категория.</param>
		/// <param name="name">Имя.</param>
		/// <returns>True, если есть.</returns>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="category"/>.</exception>
		public bool OtherCategoryWithSameNameExists(CategoriesCategory category, string name)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			// сначала ищем среди тех, кто на клиенте, если не нашли, то ищем на сервере
			CategoriesCategory parentCategory = category.Parent;
			// Siblings are compared case-insensitively by ordinal rules, and the category itself
			// is excluded by comparing object Ids.
			bool found = ((parentCategory != null ? parentCategory.Categories : this.CategoriesDictionary.CategoryCollection).FirstOrDefault(cat
						=> cat != null && string.Equals(cat.Name, name, StringComparison.OrdinalIgnoreCase) && this.Context.GetObjectRef(category).Id != this.Context.GetObjectRef(cat).Id)) != null;

			if (!found)
			{
				var query = new QueryObject(CategoriesCategory.NameProperty.Name, name)
				{
					Operation = QueryOperation.And
				};

				query.AddCriterion("ParentTreeRowID", parentCategory == null ? Guid.Empty : this.Context.GetObjectRef(parentCategory).Id, CompareOperation.Equal);
				// The RowID criterion excludes the category itself from the server result as well.
				query.AddCriterion("RowID", this.Context.GetObjectRef(category).Id, CompareOperation.NotEqual);

				found = this.Context.FindObject<CategoriesCategory>(query) != null;
			}

			return found;
		}

		/// <summary>
		/// Проверяет, заблокрована ли какая-нибудь категория из категорий и их потомков другим пользователем.
		/// </summary>
		/// <param name="category">Родительская категория.</param>
		/// <returns>True, если дочерние категории заблокированы другим пользователем.</returns>
		public bool IsCategoryChildLockedByAnotherUser(CategoriesCategory category)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			// Depth-first over descendants only; the given category's own lock is not checked.
			// Returns true at the first locked child found.
			foreach (CategoriesCategory childCategory in category.Categories)
			{
				if (this.LockService.IsObjectLockedByAnotherUser(childCategory))
				{
					return true;
				}

				if (this.IsCategoryChildLockedByAnotherUser(childCategory))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Проверяет, заблокрована ли какая-нибудь зависимая категория другим пользователем.
		/// </summary>
		/// <param name="category">Родительская категория.</param>
		/// <returns>True, если дочерние категории заблокированы другим пользователем.</returns>
		public bool IsDependentCategoryLockedbyAnotherUser(CategoriesCategory category)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			// The search starts at the top level because any category in the tree may link to this
			// one.
			return this.IsDependentCategoryLockedbyAnotherUser(this.CategoriesDictionary.CategoryCollection, this.Context.GetObjectRef(category).Id);
		}

		/// <summary>
		/// Распространить "недоступность" флага на дочерние категории.
		/// </summary>
		/// <param name="category">Категория.</param>
		/// <exception cref="ArgumentNullException">Не инициализирован параметр <paramref name="category"/>.</exception>
		public void PropagateNotAvailable(CategoriesCategory category)
		{
			if (category == null)
			{
				throw Error.ArgumentNull("category");
			}

			foreach (CategoriesCategory subCategory in category.Categories)
			{
				// The flag is assigned only when it differs, but the recursion still visits every
				// subcategory.
				if (subCategory.NotAvailable != category.NotAvailable)
				{
					subCategory.NotAvailable = category.NotAvailable;
				}

				this.PropagateNotAvailable(subCategory);
			}
		}

		/// <summary>
		/// Заблокирована ли какая-либо связанная категория другим пользователем.
		/// </summary>
		/// <param name="categories">Категории.</param>
		/// <param name="idToFind">Идентификатор предполагаемой родительской категории.</param>
		/// <returns>True, если какая-либо зависимая категория заблокирована другим пользователем.</returns>
		private bool IsDependentCategoryLockedbyAnotherUser(IEnumerable<CategoriesCategory> categories, Guid idToFind)
		{
			foreach (CategoriesCategory category in categories)
			{
				// A category counts only if it links to idToFind and is itself locked by another
				// user; a category that has the link but no lock does not stop the search of its
				// children.
				if (category.LinkedCategories.Any(linkedCategory => this.Context.GetObjectRef(linkedCategory.Category).Id == idToFind) && this.LockService.IsObjectLockedByAnotherUser(category))
				{
					return true;
				}

				if (this.IsDependentCategoryLockedbyAnotherUser(category.Categories, idToFind))
				{
					return true;
				}
			}

			return false;
		}

		private void RenameSearch(CategoriesCategory category)
		{
			if (category.Search != null)
			{
				// Only categories that have a saved search are renamed, but their children are
				// still visited.
				category.Search.Name = CategoryBuilder.GetSavedSearchName(category);
			}

			foreach (CategoriesCategory childCategory in category.Categories)
			{
				this.RenameSearch(childCategory);
			}
		}

		private string GetUniqueTreeName(string name, CategoriesCategory parentCategory)
		{
			string newName = name;
			// Names are compared case-insensitively, so "docs" blocks "Docs".
			var existNames = new HashSet<string>(from cat in parentCategory == null ? this.CategoriesDictionary.CategoryCollection : parentCategory.Categories
												 select cat.Name, StringComparer.OrdinalIgnoreCase);

			int index = 1;
			// The counter is appended to the original name and does not build on earlier tries.
			// Example: if "Docs" and "docs1" exist, "Docs" is taken, "Docs1" matches "docs1", so
			// the result is "Docs2".
			while (existNames.Contains(newName))
			{
				newName = name + index;
				index++;
			}

			return newName;
		}

		private void CorrectLinks(CategoriesCategory clone, Dictionary<Guid, CategoriesCategory> sourceToDest)
		{
			foreach (CategoriesLinkedCategory linkedCat in clone.LinkedCategories)
			{
				// Links in the clone still point at the source categories at this stage, so their
				// Ids are source Ids and can be looked up in the map.
				Guid catID = this.Context.GetObjectRef(linkedCat.Category).Id;

				CategoriesCategory destinationCat;
				if (sourceToDest.TryGetValue(catID, out destinationCat))
				{
					linkedCat.Category = destinationCat;
				}
			}

			foreach (CategoriesCategory childClone in clone.Categories)
			{
				this.CorrectLinks(childClone, sourceToDest);
			}
		}

		private void CopyRights(CategoriesCategory category, Dictionary<Guid, CategoriesCategory> sourceToDest)
		{
			// Every source category in the copied subtree has an entry in the map, so the lookup
			// is for clones created by CreateClone.
			Guid categoryID = this.Context.GetObjectRef(category).Id;
			CategoriesCategory newCategory;
			if (sourceToDest.TryGetValue(categoryID, out newCategory))
			{
				CategoriesService.CopySecurity(category, newCategory);
			}

			foreach (CategoriesCategory childCategory in category.Categories)
			{
				this.CopyRights(childCategory, sourceToDest);
			}
		}

		/// <summary>
		/// Makes a deep copy of name, comment, flags, view, children and links; no folder or saved
		/// search is set on the clone. Children are cloned inside the AddRange, so descendants are
		/// added to sourceToDest before their parent.
		/// </summary>
		private CategoriesCategory CreateClone(CategoriesCategory category, Dictionary<Guid, CategoriesCategory> sourceToDest)
		{
			Guid sourceID = this.Context.GetObjectRef(category).Id;
			var clone = new CategoriesCategory();

			clone.Name = category.Name;
			clone.Comment = category.Comment;
			clone.NotAvailable = category.NotAvailable;
			clone.SearchChildren = category.SearchChildren;
			// A category without a view gets the digest view, loaded by digestRowId.
			clone.View = category.View ?? this.Context.GetObject<SavedViewsView>(this.digestRowId);
			clone.Categories.AddRange(from childCategory in category.Categories
									  select this.CreateClone(childCategory, sourceToDest));

			// The copied links still point at the same targets as the source; PasteCategory
			// repoints them afterwards through CorrectLinks.
			clone.LinkedCategories.AddRange(from linkedCat in category.LinkedCategories select new CategoriesLinkedCategory { Category = linkedCat.Category });

			// Dictionary.Add throws if the same source Id is added twice.
			sourceToDest.Add(sourceID, clone);

			return clone;
		}

		private static void CopySecurity(CategoriesCategory categoryFrom, CategoriesCategory categoryTo)
		{
			// All access-control sections are copied as one descriptor, and the copy is skipped
			// when the target has no Security object.
			byte[] securityDescriptor = categoryFrom.Security.GetAccessControl(AccessControlSections.All);
			if (categoryTo.Security != null)
			{
				categoryTo.Security.SetAccessControl(securityDescriptor, AccessControlSections.All, new CalleFen.Platform.Security.AccessControl.AccessControlPropagation());
			}
		}

		private void DeleteCategory(Guid id)
		{
			CategoriesCategory category = this.Context.GetObject<CategoriesCategory>(id);

			// Child Ids are taken into an array first because each recursive call removes a child
			// from the collection being read. Children are deleted before their parent.
			foreach (Guid childID in
				(from childCategory in category.Categories
				 select this.Context.GetObjectRef(childCategory).Id).ToArray())
			{
				this.DeleteCategory(childID);
			}

			// Links to the deleted category are removed from every category in the whole tree, not
			// just from its relatives.
			this.RemoveLinkedCategory(this.CategoriesDictionary.CategoryCollection, id);

			CategoriesCategory parent = category.Parent;
			if (parent == null)
			{
				this.CategoriesDictionary.CategoryCollection.Remove(category);
			}
			else
			{
				parent.Categories.Remove(category);
			}
		}

		private void RemoveLinkedCategory(IEnumerable<CategoriesCategory> categories, Guid idToFind)
		{
			foreach (CategoriesCategory category in categories)
			{
				// Only the first link to idToFind is removed from each category.
				CategoriesLinkedCategory linkedCategory = category.LinkedCategories.FirstOrDefault(lc => this.Context.GetObjectRef(lc.Category).Id == idToFind);
				if (linkedCategory != null)
				{
					category.LinkedCategories.Remove(linkedCategory);
				}

				this.RemoveLinkedCategory(category.Categories, idToFind);
			}
		}

		private bool ObjectsEquals<T>(T obj1, T obj2)
			where T : ObjectBase
		{
			// Two nulls count as equal, and a single null is never equal to an object.
			if (obj1 == null && obj2 == null)
			{
				return true;
			}

			if (obj1 == null || obj2 == null)
			{
				return false;
			}

			return this.Context.GetObjectRef(obj1).Id == this.Context.GetObjectRef(obj2).Id;
		}
	}
}
