/*
 * Maps rows of a task's Performers section, which TaskMainInfo.PerformersProperty points at, to
 * TaskPerformer objects holding an Employee reference. The static constructor builds the shared
 * map once, with the same "EmployeeDisplayString"/"DisplayString" linked field as the other
 * performer maps.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPerformerMapper : BaseCardSectionRowMapper<TaskPerformer>
	{
		private static ObjectMap map;

		static TaskPerformerMapper()
		{
			InitializeObjectMap();
		}

		public TaskPerformerMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPerformer CreateObject(ObjectInitializationData data)
		{
			return new TaskPerformer(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.Performers.ID;

			map.Reference(TaskPerformer.EmployeeProperty, "Employee")
				.WithLinkedField("EmployeeDisplayString", "DisplayString");
		}
	}
}
