/*
 * Maps a TaskList card of type CardTaskList, filling its Tasks collection from the Tasks section
 * and its TaskGroups collection from the TaskGroups section. TaskListTaskMapper maps the Tasks
 * rows, and the map here is built once and shared.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskListMapper : BaseCardMapper<TaskList>
	{
		private static ObjectMap map;

		static TaskListMapper()
		{
			InitializeObjectMap();
		}

		public TaskListMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskList CreateObject(ObjectInitializationData data)
		{
			return new TaskList(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTaskList.ID;

			map.Collection(TaskList.TasksProperty, CardDefs.CardTaskList.Tasks.ID);
			map.Collection(TaskList.TaskGroupsProperty, CardDefs.CardTaskList.TaskGroups.ID);
		}
	}
}
