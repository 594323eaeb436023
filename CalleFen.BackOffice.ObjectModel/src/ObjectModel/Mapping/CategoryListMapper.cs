/*
 * Maps the category list card to CategoryList. The shared static map ties the card's Categories
 * section to a collection property, and CategoryListCategoryMapper maps that section's rows using
 * the same section id.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	public class CategoryListMapper : BaseCardMapper<CategoryList>
	{
		private static ObjectMap map;

		public CategoryListMapper(ObjectContext context)
			: base(context)
		{
		}
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

        protected override CategoryList CreateObject(ObjectInitializationData data)
        {
            return new CategoryList(data);
        }

        static CategoryListMapper()
        {
            InitializeObjectMap();
        }

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// This card id is also the ParentObjectId in CategoryListCategoryMapper's map.
			map.ObjectTypeId = CardCategoryList.ID;
			map.Collection(CategoryList.CategoriesProperty, CardCategoryList.Categories.ID);
		}
	}
}
