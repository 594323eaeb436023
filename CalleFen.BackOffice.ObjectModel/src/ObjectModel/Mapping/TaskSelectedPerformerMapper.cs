/*
 * Maps rows of a task's SelectedPerformers section, reached through
 * TaskMainInfo.SelectedPerformersProperty, to TaskSelectedPerformer objects. Each row binds
 * Employee, Unit, Group and role references plus a SearchWord field, in the same shape as the
 * delegation preset map. The map is built once and shared.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskSelectedPerformerMapper : BaseCardSectionRowMapper<TaskSelectedPerformer>
	{
		private static ObjectMap map;

		static TaskSelectedPerformerMapper()
		{
			InitializeObjectMap();
		}

		public TaskSelectedPerformerMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskSelectedPerformer CreateObject(ObjectInitializationData data)
		{
			return new TaskSelectedPerformer(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.SelectedPerformers.ID;

			map.Reference(TaskSelectedPerformer.EmployeeProperty, "Employee");
			map.Reference(TaskSelectedPerformer.UnitProperty, "Unit");
			map.Reference(TaskSelectedPerformer.GroupProperty, "Group");
			// RoleProperty is stored under "StaffRole" here, not "Role" as in
			// TaskPresetDelegateMapper.
			map.Reference(TaskSelectedPerformer.RoleProperty, "StaffRole");
			
			map.Field(TaskSelectedPerformer.SearchWordProperty, "SearchWord");
		}
	}
}
