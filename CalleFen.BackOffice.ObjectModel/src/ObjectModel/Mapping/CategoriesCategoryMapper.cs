/*
 * Maps a row of the categories dictionary's Categories section to CategoriesCategory, using one
 * ObjectMap built once by the static constructor and returned to every mapper instance.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	public class CategoriesCategoryMapper : DictionaryRowMapper<CategoriesCategory>
	{
		private static ObjectMap map;

		public CategoriesCategoryMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CategoriesCategory CreateObject(ObjectInitializationData data)
		{
			return new CategoriesCategory(data);
		}

		static CategoriesCategoryMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// ParentObjectId names the dictionary that owns the section and ObjectTypeId names the
			// section itself; CategoriesMapper uses the same two ids as its own type and
			// collection.
			map.ParentObjectId = RefCategories.ID;
			map.ObjectTypeId = RefCategories.Categories.ID;
			map.Field(CategoriesCategory.NameProperty, "Name");
			map.Field(CategoriesCategory.SearchChildrenProperty, "SearchChildren");
			map.Field(CategoriesCategory.CommentProperty, "Comment");
			map.Field(CategoriesCategory.SyncTagProperty, "SyncTag");
			map.Field(CategoriesCategory.NotAvailableProperty, "NotAvailable");
			// The row's own section id is reused as a child collection, so categories nest: each
			// category row can hold rows of the same section type.
			map.Collection(CategoriesCategory.CategoriesProperty, RefCategories.Categories.ID);
			map.Reference(CategoriesCategory.FolderProperty, "FolderID");
			map.Reference(CategoriesCategory.ViewProperty, "ViewID");
			map.Reference(CategoriesCategory.SearchProperty, "SearchID");
			map.Collection(CategoriesCategory.LinkedCategoriesProperty, RefCategories.LinkedCategories.ID);
			map.Security(CategoriesCategory.SecurityProperty, ObjectAccessControlType.DenyListToAll);
		}
	}
}
