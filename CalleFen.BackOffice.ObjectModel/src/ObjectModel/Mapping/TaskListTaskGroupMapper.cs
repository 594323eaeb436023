/*
 * Maps TaskGroups rows of task-list cards to TaskListTaskGroup objects. The static map holds just
 * one reference column, TaskGroup, so each row links a task list to a task group.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    public class TaskListTaskGroupMapper : BaseCardSectionRowMapper<TaskListTaskGroup>
    {
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static TaskListTaskGroupMapper()
		{
			InitializeObjectMap();
		}

		public TaskListTaskGroupMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskListTaskGroup CreateObject(ObjectInitializationData data)
		{
			return new TaskListTaskGroup(data);
        }

	#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

            map.ObjectTypeId = CardTaskList.TaskGroups.ID;

            // This is mapped with Reference, so the row holds a link to the task-group object
            // rather than copies of its columns.
            map.Reference(TaskListTaskGroup.TaskGroupProperty, "TaskGroup");

		}

		#endregion

		#endregion
	}
}
