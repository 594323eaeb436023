/*
 * Defines a card that gathers tasks and task groups into two collections, each stored under a
 * property registered by the static constructor. The card reports no system info and no processes,
 * so both overrides return null and callers of those base members must handle that.
 */
using CalleFen.Platform;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class TaskList : BaseCard
	{
		#region Fields

		/// <summary>
		/// Свойство "Задания"
		/// </summary>
		public static ObjectProperty TasksProperty;

		/// <summary>
		/// Свойство "Группы заданий"
		/// </summary>
		public static ObjectProperty TaskGroupsProperty;

		/// <summary>
		/// Registration runs once per type, before the first instance or static member access, so
		/// TasksProperty and TaskGroupsProperty are set before any getter reads them.
		/// </summary>
		static TaskList()
		{
			TasksProperty = ObjectProperty.Register("Tasks", typeof(ObjectCollection<TaskListTask>), typeof(TaskList));
			TaskGroupsProperty = ObjectProperty.Register("TaskGroups", typeof(ObjectCollection<TaskListTaskGroup>), typeof(TaskList));
		}

		#endregion

		#region Constructors

		internal TaskList() : base()
		{
		}

		internal TaskList(ObjectInitializationData data) : base(data)
		{
		}
		#endregion

		#region Properties

		public override BaseCardSystemInfo SystemInfo
		{
			get
			{
				return null;
			}
		}

		public override ObjectCollection<BaseCardProcess> Processes
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Задания
		/// </summary>
		public ObjectCollection<TaskListTask> Tasks
		{
			get { return (ObjectCollection<TaskListTask>)GetValue(TasksProperty); }
		}

		/// <summary>
		/// Группы заданий
		/// </summary>
		public ObjectCollection<TaskListTaskGroup> TaskGroups
		{
			get { return (ObjectCollection<TaskListTaskGroup>)GetValue(TaskGroupsProperty); }
		}
		#endregion
	}
}
