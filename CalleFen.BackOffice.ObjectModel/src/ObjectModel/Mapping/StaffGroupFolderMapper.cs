/*
 * Maps StaffGroupFolder rows, each a folder id and a ShowInTab flag, in the GroupFolders section
 * of the staff reference card, using one ObjectMap filled by the static constructor.
 * StaffRoleFolderMapper binds the same two columns for RoleFolders.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class StaffGroupFolderMapper : DictionaryRowMapper<StaffGroupFolder>
	{
		private static ObjectMap map;

		static StaffGroupFolderMapper()
		{
			InitializeObjectMap();
		}

		public StaffGroupFolderMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override StaffGroupFolder CreateObject(ObjectInitializationData data)
		{
			return new StaffGroupFolder(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = Cards.RefStaff.ID;
			map.ObjectTypeId 	= Cards.RefStaff.GroupFolders.ID;

			map.Field(StaffGroupFolder.FolderIdProperty, "FolderId");
			map.Field(StaffGroupFolder.ShowInTabProperty, "ShowInTab");
		}
	}
}
