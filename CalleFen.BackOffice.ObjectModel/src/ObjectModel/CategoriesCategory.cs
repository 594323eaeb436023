/*
 * Describes one category of the categories card. Each category has a name, references to a folder,
 * a saved view and a saved search, flags, links to other categories, nested child categories and
 * its own security. Nested Categories collections form a tree, and Parent walks one level up it.
 * Path joins the names from the root down to this node and caches the result in a private field.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
	using System.Text;
    using CalleFen.Platform;
    using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.SystemCards.ObjectModel;
	
	[Serializable()]
	public class CategoriesCategory : ObjectBase
	{
		public static ObjectProperty NameProperty;
		public static ObjectProperty FolderProperty;
		public static ObjectProperty SearchChildrenProperty;
		public static ObjectProperty CommentProperty;
		public static ObjectProperty ViewProperty;
		public static ObjectProperty SearchProperty;
		public static ObjectProperty SyncTagProperty;
		public static ObjectProperty NotAvailableProperty;
		public static ObjectProperty LinkedCategoriesProperty;
		public static ObjectProperty CategoriesProperty;
		public static ObjectProperty SecurityProperty;

		/// <summary>
		/// Cache for Path. It is filled on the first successful build and never cleared, so a later
		/// rename or move of this node or any ancestor leaves the old text.
		/// </summary>
		private string path;

		static CategoriesCategory()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(System.String), typeof(CategoriesCategory));
			FolderProperty = ObjectProperty.Register("Folder", typeof(FoldersFolder), typeof(CategoriesCategory));
			SearchChildrenProperty = ObjectProperty.Register("SearchChildren", typeof(System.Boolean), typeof(CategoriesCategory));
			CommentProperty = ObjectProperty.Register("Comment", typeof(System.String), typeof(CategoriesCategory));
			ViewProperty = ObjectProperty.Register("View", typeof(SavedViewsView), typeof(CategoriesCategory));
			SearchProperty = ObjectProperty.Register("Search", typeof(SavedSearchesQuery), typeof(CategoriesCategory));
			SyncTagProperty = ObjectProperty.Register("SyncTag", typeof(System.String), typeof(CategoriesCategory));
			NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(System.Boolean), typeof(CategoriesCategory));
			LinkedCategoriesProperty = ObjectProperty.Register("LinkedCategories", typeof(ObjectCollection<CategoriesLinkedCategory>), typeof(CategoriesCategory));
			CategoriesProperty = ObjectProperty.Register("Categories", typeof(ObjectCollection<CategoriesCategory>), typeof(CategoriesCategory));
			// Security is registered with a default from ObjectBaseSecurity for discretionary
			// access control and has no setter, so it is changed through the returned object.
			SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(CategoriesCategory), default(ObjectPropertyOptions), ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.Discretionary));
		}

		internal CategoriesCategory() : base()
		{
		}

		internal CategoriesCategory(ObjectInitializationData data) : base(data)
		{
		}

		public System.String Name
		{
			get { return (System.String)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		public FoldersFolder Folder
		{
			get { return (FoldersFolder)GetValue(FolderProperty); }
			set { SetValue(FolderProperty, value); }
		}

		public System.Boolean SearchChildren
		{
			get { return (System.Boolean)GetValue(SearchChildrenProperty); }
			set { SetValue(SearchChildrenProperty, value); }
		}

		public System.String Comment
		{
			get { return (System.String)GetValue(CommentProperty); }
			set { SetValue(CommentProperty, value); }
		}

		public SavedViewsView View
		{
			get { return (SavedViewsView)GetValue(ViewProperty); }
			set { SetValue(ViewProperty, value); }
		}

		public SavedSearchesQuery Search
		{
			get { return (SavedSearchesQuery)GetValue(SearchProperty); }
			set { SetValue(SearchProperty, value); }
		}

		public System.String SyncTag
		{
			get { return (System.String)GetValue(SyncTagProperty); }
			set { SetValue(SyncTagProperty, value); }
		}

		public System.Boolean NotAvailable
		{
			get { return (System.Boolean)GetValue(NotAvailableProperty); }
			set { SetValue(NotAvailableProperty, value); }
		}

		public ObjectCollection<CategoriesLinkedCategory> LinkedCategories
		{
			get { return (ObjectCollection<CategoriesLinkedCategory>)GetValue(LinkedCategoriesProperty); }
			set { SetValue(LinkedCategoriesProperty, value); }
		}

		public ObjectCollection<CategoriesCategory> Categories
		{
			get { return (ObjectCollection<CategoriesCategory>)GetValue(CategoriesProperty); }
			set { SetValue(CategoriesProperty, value); }
		}

		public ObjectBaseSecurity Security
		{
			get { return (ObjectBaseSecurity)GetValue(SecurityProperty); }
		}

		/// <summary>
		/// Resolved by ObjectHelper.GetParent; a null result ends the upward walk in Path.
		/// </summary>
		public CategoriesCategory Parent
		{
			get { return ObjectHelper.GetParent<CategoriesCategory>(this); }
		}

		public string Path
		{
			get
			{
				// Any exception while building returns the placeholder text from Resources and
				// leaves the cache empty, so the next read tries again.
				try
				{
					// An empty result is not cached: for a root node with a null or empty name,
					// the path is rebuilt on every read.
					if (String.IsNullOrEmpty(path))
					{
						StringBuilder newPath = new StringBuilder();
						string name = this.Name;
						CategoriesCategory parent = this.Parent;
						newPath.Insert(0, name);
						while (parent != null)
						{
							newPath.Insert(0, "\\");
							// Each step prepends a separator and then the parent name. For a root
							// "A", a child "B" and this node "C", the builder goes C, then B\C,
							// then A\B\C. A null parent name inserts nothing but leaves its
							// separator, because StringBuilder.Insert ignores null.
							newPath.Insert(0, parent.Name);
							parent = parent.Parent;
						}
						path = newPath.ToString();
					}

					return path;
				}
				catch (Exception)
				{
					// может валиться ошибка при доступе к родителям, т.к. не полная загрузка данных 
					return Resources.Common_ValueUnavailable;
				}

			}
		}
	}
}
