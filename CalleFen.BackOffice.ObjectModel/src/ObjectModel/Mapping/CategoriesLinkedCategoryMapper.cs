/*
 * Maps a LinkedCategories row of the categories dictionary to CategoriesLinkedCategory through one
 * static map built once and shared by all instances.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	public class CategoriesLinkedCategoryMapper : DictionaryRowMapper<CategoriesLinkedCategory>
	{
		private static ObjectMap map;

		public CategoriesLinkedCategoryMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CategoriesLinkedCategory CreateObject(ObjectInitializationData data)
		{
			return new CategoriesLinkedCategory(data);
		}

		static CategoriesLinkedCategoryMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefCategories.ID;
			map.ObjectTypeId = RefCategories.LinkedCategories.ID;
			// The row's only mapped value is the CategoryID reference, and the reference map
			// returned by Reference is further set up with a linked field pair, both named Name.
			map.Reference(CategoriesLinkedCategory.CategoryIDProperty, "CategoryID").WithLinkedField("Name", "Name");
		}
	}
}
