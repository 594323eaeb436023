/*
 * Maps the categories dictionary itself to Categories. Its static map links the Main and
 * Categories sections as collections, whose rows CategoriesMainMapper and CategoriesCategoryMapper
 * map.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	public class CategoriesMapper : DictionaryMapper<Categories>
	{
		private static ObjectMap map;

		public CategoriesMapper(ObjectContext context)
			: base(context)
		{
		}
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override Categories CreateObject(ObjectInitializationData data)
		{
			return new Categories(data);
		}

		static CategoriesMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// No ParentObjectId is set here, unlike the row mappers: this id is the one that those
			// row maps name as their parent.
			map.ObjectTypeId = RefCategories.ID;
			map.Collection(Categories.MainProperty, RefCategories.Main.ID);
			map.Collection(Categories.CategoriesProperty, RefCategories.Categories.ID);
		}
	}
}
