/*
 * Maps TaskGroupPresetsDelegate rows in the DelegationPresets section of the task group card;
 * these are the items of the Delegates collection declared by TaskGroupPresetsMapper. Each row
 * holds four references (employee, unit, group and role) plus a SearchWord field. The map behind
 * them is built once by the static constructor.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class TaskGroupPresetsDelegateMapper : BaseCardSectionRowMapper<TaskGroupPresetsDelegate>
	{
		private static ObjectMap map;

		static TaskGroupPresetsDelegateMapper()
		{
			InitializeObjectMap();
		}

		public TaskGroupPresetsDelegateMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskGroupPresetsDelegate CreateObject(ObjectInitializationData data)
		{
			return new TaskGroupPresetsDelegate(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardTaskGroup.DelegationPresets.ID;

			map.Reference(TaskGroupPresetsDelegate.EmployeeProperty, "Employee");
			map.Reference(TaskGroupPresetsDelegate.UnitProperty, "Unit");
			map.Reference(TaskGroupPresetsDelegate.GroupProperty, "Group");
			map.Reference(TaskGroupPresetsDelegate.RoleProperty, "Role");

			map.Field(TaskGroupPresetsDelegate.SearchWordProperty, "SearchWord");
		}
	}
}
