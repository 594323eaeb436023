/*
 * Maps TaskPresetGroupChildKindSetting rows of the task card's GroupChildKindSettings section,
 * each holding a Creatable flag and a Kind reference. The map is built once by the static
 * constructor and shared by every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class TaskPresetGroupChildKindSettingMapper : BaseCardSectionRowMapper<TaskPresetGroupChildKindSetting>
	{
		private static ObjectMap map;

		static TaskPresetGroupChildKindSettingMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetGroupChildKindSettingMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetGroupChildKindSetting CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetGroupChildKindSetting(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardTask.GroupChildKindSettings.ID;

			map.Field(TaskPresetGroupChildKindSetting.CreatableProperty, "Creatable");
			map.Reference(TaskPresetGroupChildKindSetting.KindProperty, "Kind");
			// KindSettings uses the same section id as ObjectTypeId above, so its items are rows
			// of the very section this map describes.
			map.Collection(TaskPresetGroupChildKindSetting.KindSettingsProperty, Cards.CardTask.GroupChildKindSettings.ID);
		}
	}
}
