/*
 * Maps the Main section row of the categories dictionary to CategoriesMain with one static map,
 * created once in the static constructor and shared by all instances.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

	public class CategoriesMainMapper : DictionaryRowMapper<CategoriesMain>
	{
		private static ObjectMap map;

		public CategoriesMainMapper(ObjectContext context)
			: base(context)
		{
		}
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CategoriesMain CreateObject(ObjectInitializationData data)
		{
			return new CategoriesMain(data);
		}

		static CategoriesMainMapper()
		{
			InitializeObjectMap();
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefCategories.ID;
			map.ObjectTypeId = RefCategories.Main.ID;
			// RootFolderRefProperty is mapped as a plain field on RootFolderID, not through
			// Reference as FolderID, ViewID and SearchID are in CategoriesCategoryMapper.
			map.Field(CategoriesMain.RootFolderRefProperty, "RootFolderID");
		}
	}
}
