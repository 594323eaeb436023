/*
 * Maps each row of a task list's Tasks section to a TaskListTask, with an OnControl field plus
 * references to the Task and its Controller. The static constructor builds the map once, and
 * TaskList.TasksProperty uses the same section id.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskListTaskMapper : BaseCardSectionRowMapper<TaskListTask>
	{
		private static ObjectMap map;

		static TaskListTaskMapper()
		{
			InitializeObjectMap();
		}

		public TaskListTaskMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskListTask CreateObject(ObjectInitializationData data)
		{
			return new TaskListTask(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTaskList.Tasks.ID;

			map.Field(TaskListTask.OnControlProperty, "OnControl");

			// Task and Controller are both references, and only OnControl is a plain value.
			map.Reference(TaskListTask.TaskProperty, "Task");
			map.Reference(TaskListTask.ControllerProperty, "Controller");
		}
	}
}
