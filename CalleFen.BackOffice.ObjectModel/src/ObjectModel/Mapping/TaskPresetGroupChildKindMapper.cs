/*
 * Maps TaskPresetGroupChildKind rows of the task card's GroupChildKindPresets section, each
 * holding one ChildTaskGroupKindType field and a collection of setting rows. The shared map comes
 * from the static constructor, and CreateObject wraps the initialization data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class TaskPresetGroupChildKindMapper : BaseCardSectionRowMapper<TaskPresetGroupChildKind>
	{
		private static ObjectMap map;

		static TaskPresetGroupChildKindMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetGroupChildKindMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetGroupChildKind CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetGroupChildKind(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardTask.GroupChildKindPresets.ID;

			map.Field(TaskPresetGroupChildKind.ChildTaskGroupKindTypeProperty, "ChildTaskGroupKindType");
			// The collection's items are GroupChildKindSettings rows, the section that
			// TaskPresetGroupChildKindSettingMapper maps.
			map.Collection(TaskPresetGroupChildKind.GroupChildKindSettingsProperty, Cards.CardTask.GroupChildKindSettings.ID);
		}
	}
}
