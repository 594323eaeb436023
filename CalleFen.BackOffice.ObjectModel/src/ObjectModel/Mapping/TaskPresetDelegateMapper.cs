/*
 * Maps rows of a task's DelegationPresets section, which TaskPreset.DelegatesProperty points at,
 * to TaskPresetDelegate objects. Each row binds four references, Employee, Unit, Group and Role,
 * plus a SearchWord field. The static constructor builds the shared map once.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetDelegateMapper : BaseCardSectionRowMapper<TaskPresetDelegate>
	{
		private static ObjectMap map;

		static TaskPresetDelegateMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetDelegateMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetDelegate CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetDelegate(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.DelegationPresets.ID;

			map.Reference(TaskPresetDelegate.EmployeeProperty, "Employee");
			map.Reference(TaskPresetDelegate.UnitProperty, "Unit");
			map.Reference(TaskPresetDelegate.GroupProperty, "Group");
			// Here RoleProperty is stored as "Role", while the selected-performer map stores its
			// role as "StaffRole".
			map.Reference(TaskPresetDelegate.RoleProperty, "Role");
			
			map.Field(TaskPresetDelegate.SearchWordProperty, "SearchWord");
		}
	}
}
