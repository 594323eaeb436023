/*
 * Maps rows of a task's DelegatedPerformers section, reached through
 * TaskDelegate.DelegatedPerformersProperty, to TaskDelegatedPerformer objects with one Employee
 * reference. The map is built once in the static constructor and shared by every instance.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskDelegatedPerformerMapper : BaseCardSectionRowMapper<TaskDelegatedPerformer>
	{
		private static ObjectMap map;

		static TaskDelegatedPerformerMapper()
		{
			InitializeObjectMap();
		}

		public TaskDelegatedPerformerMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskDelegatedPerformer CreateObject(ObjectInitializationData data)
		{
			return new TaskDelegatedPerformer(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.DelegatedPerformers.ID;

			// Uses the same "EmployeeDisplayString"/"DisplayString" linked-field pairing as the
			// current and regular performer maps.
			map.Reference(TaskDelegatedPerformer.EmployeeProperty, "Employee")
				.WithLinkedField("EmployeeDisplayString", "DisplayString");
		}
	}
}
