/*
 * Maps rows of a task's CurrentPerformers section to TaskCurrentPerformer objects, each holding
 * one Employee reference. The static constructor builds the shared map once, and
 * Task.CurrentPerformersProperty uses the same section id.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskCurrentPerformerMapper : BaseCardSectionRowMapper<TaskCurrentPerformer>
	{
		private static ObjectMap map;

		static TaskCurrentPerformerMapper()
		{
			InitializeObjectMap();
		}

		public TaskCurrentPerformerMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskCurrentPerformer CreateObject(ObjectInitializationData data)
		{
			return new TaskCurrentPerformer(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.CurrentPerformers.ID;

			// Chains WithLinkedField with "EmployeeDisplayString" and "DisplayString" onto the
			// Employee reference, the same pairing used in the delegated and regular performer
			// maps.
			map.Reference(TaskCurrentPerformer.EmployeeProperty, "Employee")
				.WithLinkedField("EmployeeDisplayString", "DisplayString");
		}
	}
}
