/*
 * Maps a Categories row of the category list card to CategoryListCategory, with one static map
 * built once for all instances.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	/// <summary>
	/// The BaseCardSectionRowMapper base adds its Mapping getter. That getter locks the map and
	/// adds the section's custom fields and sections on top of the CategoryID reference set here.
	/// </summary>
	public class CategoryListCategoryMapper : BaseCardSectionRowMapper<CategoryListCategory>
	{
		private static ObjectMap map;

		public CategoryListCategoryMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
		protected override CategoryListCategory CreateObject(ObjectInitializationData data)
		{
			return new CategoryListCategory(data);
		}

		static CategoryListCategoryMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardCategoryList.ID;
			map.ObjectTypeId = CardCategoryList.Categories.ID;
			map.Reference(CategoryListCategory.CategoryProperty, "CategoryID");
		}
	}
}
