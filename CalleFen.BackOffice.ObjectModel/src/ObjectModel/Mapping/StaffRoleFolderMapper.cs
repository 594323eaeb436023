/*
 * Maps StaffRoleFolder rows in the RoleFolders section of the staff reference card, using the same
 * FolderId and ShowInTab columns that StaffGroupFolderMapper uses for GroupFolders. The shared map
 * comes from the static constructor, and CreateObject wraps the initialization data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class StaffRoleFolderMapper : DictionaryRowMapper<StaffRoleFolder>
	{
		private static ObjectMap map;

		static StaffRoleFolderMapper()
		{
			InitializeObjectMap();
		}

		public StaffRoleFolderMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override StaffRoleFolder CreateObject(ObjectInitializationData data)
		{
			return new StaffRoleFolder(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefStaff.ID;
			map.ObjectTypeId 	= Cards.RefStaff.RoleFolders.ID;

			map.Field(StaffRoleFolder.FolderIdProperty, "FolderId");
			map.Field(StaffRoleFolder.ShowInTabProperty, "ShowInTab");
		}
	}
}
