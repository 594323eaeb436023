/*
 * Manages the task and task-group entries of a task list, and builds task trees and node text for
 * display. The public add, create and remove methods check their arguments, then share one lock
 * sequence: if the list is not newly created, refuse it when locked, take the lock if it is free,
 * change the Tasks or TaskGroups collection, release the lock if this call took it, and save. The
 * Ex variants let callers skip locking and saving. Adds, copies and removes write a log entry
 * against the parent card, and tree and node queries go to the server extension proxy and to saved
 * views.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Gets its collaborators from Context on each access, except the two dictionary cards, which
	/// are cached for the life of the instance.
	/// </summary>
	sealed class TaskListService : ContextService, ITaskListService
	{

		UserSession UserSession => Context.GetService<UserSession>();

		NavigatorCard NavigatorCard
		{
			// Loads the navigator dictionary card on first use and keeps it in the field below, so
			// later calls skip the card manager.
			get { return navigatorCard ?? (navigatorCard = (NavigatorCard)UserSession.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.NavigatorCard.ID, false)); }
		}
		NavigatorCard navigatorCard;

		/// <summary>
		/// Cached the same way as NavigatorCard: read from the card manager once, on first access.
		/// </summary>
		ViewCard ViewCard => viewCard ?? (viewCard = (ViewCard)UserSession.CardManager.GetDictionary(CalleFen.Platform.Cards.Constants.SavedViewCard.ID, false));
		ViewCard viewCard;
		/// <summary>
		/// These services are looked up on each access, so a later change in the context's
		/// registrations takes effect at once.
		/// </summary>
		IObjectStateService ObjectStateService => Context.GetService<IObjectStateService>();

		IServerExtensionProxyService ServerExtensionProxy => Context.GetService<IServerExtensionProxyService>();

		ILogService LogService => Context.GetService<ILogService>();

		#region ITaskListService Members	
		
		public TaskList CreateTaskList()
		{
			var taskList = new TaskList();
			// Registers the new list with the context so later lock, state and save calls can find
			// it.
			Context.AddObject(taskList);
			return taskList;
		}

		/// <summary>
		/// Locks and saves by default; the result is an existing entry if the task is already in
		/// the list.
		/// </summary>
		public TaskListTask AddTask(TaskList taskList, Task task, BaseCard parentCard)
		{
			return AddTaskInt(taskList, task, parentCard, true);
		}
		
		/// <summary>
		/// Passing false for lockAndSave leaves locking and saving to the caller, who must then
		/// save the list.
		/// </summary>
		public TaskListTask AddTaskEx(TaskList taskList, Task task, BaseCard parentCard, bool lockAndSave)
		{
			return AddTaskInt(taskList, task, parentCard, lockAndSave);
		}
		
		public TaskListTask CopyTask(TaskList taskList, Task task, BaseCard parentCard)
		{
			// Always locks and saves, and unlike AddTask it does not look for an existing entry,
			// so copying the same task twice adds two entries.
			var tltask = CreateTask(taskList, task, false, null);
			if (tltask != null)
			{
				var logDetails = new LogItemDetailsCollection();
				// The log entry uses the task's card kind name, not the task's own name.
				logDetails.Add(Localization.LocalizationManager.GetLibraryId(), "TaskListService_ChildTaskCopied", task.SystemInfo.CardKind.Name);
				LogService.AddLogMessage(parentCard, Task.CopyChildTaskOperation, logDetails);
			}

			return tltask;
		}

		/// <summary>
		/// Does not check for duplicates and writes no log entry; AddTask is the variant that does
		/// both.
		/// </summary>
		public TaskListTask CreateTask(TaskList taskList, Task task, bool onControl, StaffEmployee controller)
		{
			return CreateTaskInt(taskList, task, onControl, controller, true);
		}

		public TaskListTask CreateTaskEx(TaskList taskList, Task task, bool onControl, StaffEmployee controller, bool lockAndSave)
		{
			return CreateTaskInt(taskList, task, onControl, controller, lockAndSave);
		}

		/// <summary>
		/// Always goes through the lock sequence and always saves, even when the task is not in the
		/// list.
		/// </summary>
		public void RemoveTask(TaskList taskList, Task task, BaseCard parentCard)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			if (task == null) throw ServiceError.ArgumentNull("task");
			if (parentCard == null) throw ServiceError.ArgumentNull("parentCard");

			// Проверяем объект на создание
			var taskListState = ObjectStateService.GetObjectState(taskList);
			var unlockRequired = false;
			// A null state, or a state flagged Created, skips all lock checks, since a new list
			// has nothing stored to lock.
			if (taskListState != null && !taskListState.Flags.HasFlag(ObjectStateFlags.Created))
			{
				// Either locked status throws at once, before anything changes. Any status other
				// than NotLocked or the two locked ones leaves unlockRequired false.
				var taskListLockStatus = Context.GetObjectLockInfo(taskList).Status;
				// проверяем на захват
				if (taskListLockStatus == ObjectLockStatus.CheckedInAndLocked || taskListLockStatus == ObjectLockStatus.CheckedOutAndLocked)
				{
					throw ServiceError.ObjectLockedException(Resources.TaskListService_TaskListLocked);
				}
				// если нет, захватываем
				unlockRequired = taskListLockStatus == ObjectLockStatus.NotLocked
								 ? Context.LockObject(taskList, false)
								 : false;
			}

			// Compares references through the object casts, so only the same Task instance
			// matches; an equal but separately loaded object is not found.
			var taskListTask = taskList.Tasks.FirstOrDefault(item => (object)item.Task == (object)task);
			// With no match, nothing is removed or logged, but the list is still unlocked if
			// needed and saved.
			if (taskListTask != null)
			{
				taskList.Tasks.Remove(taskListTask);

				var logDetails = new LogItemDetailsCollection();
				logDetails.Add(Localization.LocalizationManager.GetLibraryId(), "TaskListService_TaskRemoved", task.MainInfo.Name);
				LogService.AddLogMessage(parentCard, Task.RemoveChildTaskOperation, logDetails);
			}

			// Разблокируем при нужде
			if (unlockRequired)
				Context.UnlockObject(taskList);

			// Сохраняем всё
			Context.SaveObject(taskList);
		}

		
		/// <summary>
		/// Unlike AddTask, this does not look for an existing entry, so adding the same group twice
		/// gives two entries.
		/// </summary>
		public TaskListTaskGroup AddTaskGroup(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard)
		{
			return AddTaskGroupInt(taskList, taskGroup, parentCard, true);
		}
		
		public TaskListTaskGroup AddTaskGroupEx(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard, bool lockAndSave)
		{
			return AddTaskGroupInt(taskList, taskGroup, parentCard, lockAndSave);
		}
		
		public TaskListTaskGroup CreateTaskGroup(TaskList taskList, TaskGroup taskGroup)
		{
			return CreateTaskGroupInt(taskList, taskGroup, true);
		}
		
		public TaskListTaskGroup CreateTaskGroupEx(TaskList taskList, TaskGroup taskGroup, bool lockAndSave)
		{
			return CreateTaskGroupInt(taskList, taskGroup, lockAndSave);
		}

		/// <summary>
		/// Same lock, remove, log and save order as RemoveTask, with groups matched by reference.
		/// </summary>
		public void RemoveTaskGroup(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			if (taskGroup == null) throw ServiceError.ArgumentNull("taskGroup");
			if (parentCard == null) throw ServiceError.ArgumentNull("parentCard");

			// Проверяем объект на создание
			var taskListState = ObjectStateService.GetObjectState(taskList);
			var unlockRequired = false;
			if (taskListState != null && !taskListState.Flags.HasFlag(ObjectStateFlags.Created))
			{
				var taskListLockStatus = Context.GetObjectLockInfo(taskList).Status;
				// проверяем на захват
				if (taskListLockStatus == ObjectLockStatus.CheckedInAndLocked || taskListLockStatus == ObjectLockStatus.CheckedOutAndLocked)
				{
					throw ServiceError.ObjectLockedException(Resources.TaskListService_TaskListLocked);
				}
				// если нет, захватываем
				unlockRequired = taskListLockStatus == ObjectLockStatus.NotLocked
								 ? Context.LockObject(taskList, false)
								 : false;
			}

			// A reference comparison, as in RemoveTask.
			var taskListTaskGroup = taskList.TaskGroups.FirstOrDefault(item => (object)item.TaskGroup == (object)taskGroup);
			if (taskListTaskGroup != null)
			{
				taskList.TaskGroups.Remove(taskListTaskGroup);

				var logDetails = new LogItemDetailsCollection();
				logDetails.Add(Localization.LocalizationManager.GetLibraryId(), "TaskListService_TaskGroupRemoved", taskGroup.MainInfo.Name);
				LogService.AddLogMessage(parentCard, Task.RemoveChildTaskGroupOperation, logDetails);
			}

			// Разблокируем при нужде
			if (unlockRequired)
				Context.UnlockObject(taskList);

			// Сохраняем всё
			Context.SaveObject(taskList);

		}

		/// <summary>
		/// Entries with no id become Guid.Empty through GetValueOrDefault and are then filtered
		/// out. An empty kind list is passed as the kind filter.
		/// </summary>
		public IEnumerable<TaskTreeInfo> GetTasksTree(TaskList taskList)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			return ServerExtensionProxy.GetTasksTreeWithKindsFilter(
																	taskList.Tasks.Select(item => item.TaskId.GetValueOrDefault()).Where(x => x != Guid.Empty), 
																	taskList.TaskGroups.Select(item => item.TaskGroupId.GetValueOrDefault()).Where(x => x != Guid.Empty), 																	
																	new List<Guid>()
																	);
		}

		/// <summary>
		/// The same id lists as the overload above, with the caller's kind ids as the filter.
		/// </summary>
		public IEnumerable<TaskTreeInfo> GetTasksTree(TaskList taskList, IEnumerable<Guid> kindIds)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			return ServerExtensionProxy.GetTasksTreeWithKindsFilter(
																	taskList.Tasks.Select(item => item.TaskId.GetValueOrDefault()).Where(x => x != Guid.Empty), 
																	taskList.TaskGroups.Select(item => item.TaskGroupId.GetValueOrDefault()).Where(x => x != Guid.Empty), 
																	kindIds
																	);
		}

		/// <summary>
		/// Only rootTasks is checked here; the group sequence goes on to the overload below as is.
		/// </summary>
		public IEnumerable<TaskTreeInfo> GetTasksTree(IEnumerable<Task> rootTasks, IEnumerable<TaskGroup> rootTaskGroups)
		{
			if (rootTasks == null) throw ServiceError.ArgumentNull("rootTasks");
			return GetTasksTree(rootTasks, rootTaskGroups, new List<Guid>());
		}

		public IEnumerable<TaskTreeInfo> GetTasksTree(IEnumerable<Task> rootTasks, IEnumerable<TaskGroup> rootTaskGroups, IEnumerable<Guid> allowedTaskKindIds)
		{
			if (rootTasks == null) throw ServiceError.ArgumentNull("rootTasks");

			// Null items are skipped. The ids come from each object's reference in the context,
			// not from stored TaskId values, and ToList evaluates both sequences before the proxy
			// call.
			var taskIds = rootTasks.Where(item => item != null).Select(item => Context.GetObjectRef(item).Id).ToList();
			var taskGroupIds = rootTaskGroups.Where(item => item != null).Select(item => Context.GetObjectRef(item).Id).ToList();

			return ServerExtensionProxy.GetTasksTreeWithKindsFilter(taskIds, taskGroupIds, allowedTaskKindIds);
		}

		/// <summary>
		/// Returns an empty string when the view is missing, has no rows, or a delegate node has no
		/// matching row. An empty savedViewId is rejected as a null argument.
		/// </summary>
		public string GetTaskNodeInfo(TaskTreeNodeInfo nodeInfo, Guid savedViewId)
		{
			if (nodeInfo == null) throw ServiceError.ArgumentNull("nodeInfo");
			if (savedViewId == Guid.Empty)  throw ServiceError.ArgumentNull("savedViewId");
			var result = new StringBuilder();	
			// A missing view is only traced with a timestamp and does not throw.
			if (ViewCard.ViewExists(savedViewId))
			{
				// The request is built from the node's task, then pointed at the saved view with
				// archived rows included.
				var request = UserSession.CardManager.GetViewRequestFromInstance(nodeInfo.Task);
				request.ShowArchived = true;
				request.ViewId = savedViewId;
				var data = UserSession.CardManager.GetViewData(request);

				if (data.Count > 0)
				{
					// View settings are optional; without them, raw field names act as captions.
					var viewSettings = NavigatorCard.ViewSettings.Contains(savedViewId) ? NavigatorCard.ViewSettings[savedViewId] : null;

					if (nodeInfo.NodeType == TaskTreeNodeType.Delegate)
					{
						// Finds the field whose caption, or field name when no setting exists, is
						// exactly "DelegateId" by ordinal comparison.
						var delegateIdColumnName = 
							data.Fields.FirstOrDefault(item => string.CompareOrdinal((viewSettings != null && viewSettings.Columns.Contains(item) ? viewSettings.Columns[item].Caption : item), "DelegateId") == 0);
						if (!string.IsNullOrEmpty(delegateIdColumnName))
						{
							// A null id in a row reads as Guid.Empty, and only the first matching
							// row is used.
							var dataRow = data.FirstOrDefault(item => item.GetGuid(delegateIdColumnName).GetValueOrDefault() == nodeInfo.DelegateId);
							if (dataRow != null)
								BuildNodeInfo(nodeInfo, dataRow, data.Fields, viewSettings, result);
						}
					}
					else
					{
						// Non-delegate nodes get one block per row, all appended to the same
						// builder.
						foreach (var dataRow in data)
						{
							BuildNodeInfo(nodeInfo, dataRow, data.Fields, viewSettings, result);
						}
					}
				}
			}
			else
			{
				Trace.Write(string.Format("{0} {1}", DateTime.Now, Resources.TaskListService_TaskTreeSavedViewNotExists));
			}
			return result.ToString();
		}



		#endregion

		#region Internal Operations.

		/// <summary>
		/// Looks for an entry with the task's context id first, so a repeat add returns the
		/// existing entry without saving or logging again.
		/// </summary>
		TaskListTask AddTaskInt(TaskList taskList, Task task, BaseCard parentCard, bool lockAndSave)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			if (task == null) throw ServiceError.ArgumentNull("task");
			if (parentCard == null) throw ServiceError.ArgumentNull("parentCard");
			var taskId = Context.GetObjectRef(task).Id;
			// Entries whose TaskId is null never match.
			var tltask = taskList.Tasks.FirstOrDefault(item => item.TaskId.HasValue && item.TaskId.Value == taskId);

			if (tltask == null)
			{
				tltask = CreateTaskInt(taskList, task, false, null, lockAndSave);
				if (tltask != null)
				{
					var logDetails = new LogItemDetailsCollection();
					logDetails.Add(Localization.LocalizationManager.GetLibraryId(), "TaskListService_ChildTaskCreated", task.SystemInfo.CardKind.Name);
					// The trailing true is an extra argument that the other log calls in this
					// class do not pass.
					LogService.AddLogMessage(parentCard, Task.CreateChildTaskOperation, logDetails, true);
				}
			}

			return tltask;
		}

		/// <summary>
		/// The entry is added to the collection before the unlock and save, so a thrown save leaves
		/// it added in memory.
		/// </summary>
		TaskListTask CreateTaskInt(TaskList taskList, Task task, bool onControl, StaffEmployee controller, bool lockAndSave)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			if (task == null) throw ServiceError.ArgumentNull("task");

			var unlockRequired = false;
			if (lockAndSave)
			{
				// Проверяем объект на создание
				var taskListState = ObjectStateService.GetObjectState(taskList);
				if (taskListState != null && !taskListState.Flags.HasFlag(ObjectStateFlags.Created))
				{
					var taskListLockStatus = Context.GetObjectLockInfo(taskList).Status;
					// проверяем на захват
					if (taskListLockStatus == ObjectLockStatus.CheckedInAndLocked || taskListLockStatus == ObjectLockStatus.CheckedOutAndLocked)
					{
						throw ServiceError.ObjectLockedException(Resources.TaskListService_TaskListLocked);
					}
					// если нет, захватываем
					unlockRequired = taskListLockStatus == ObjectLockStatus.NotLocked 
									 ? Context.LockObject(taskList, false) 
									 : false;
				}
			}

			// Создаём новую задачу
			var tltask = 
				new TaskListTask
					{
						Task = task, 
						OnControl = onControl, 
						Controller = controller
					};

			// Засовываем задание
			taskList.Tasks.Add(tltask);

			if (lockAndSave)
			{
				// Разблокируем при нужде
				if (unlockRequired)
					Context.UnlockObject(taskList);

				// Сохраняем всё
				Context.SaveObject(taskList);
			}

			return tltask;
		}

		/// <summary>
		/// Delegates the lock and save to CreateTaskGroupInt, then logs the group's card kind name
		/// against the parent card.
		/// </summary>
		TaskListTaskGroup AddTaskGroupInt(TaskList taskList, TaskGroup taskGroup, BaseCard parentCard, bool lockAndSave)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			if (taskGroup == null) throw ServiceError.ArgumentNull("taskGroup");
			if (parentCard == null) throw ServiceError.ArgumentNull("parentCard");

			var tltaskGroup = CreateTaskGroupInt(taskList, taskGroup, lockAndSave);
			if (tltaskGroup != null)
			{
				var logDetails = new LogItemDetailsCollection();
				logDetails.Add(Localization.LocalizationManager.GetLibraryId(), "TaskListService_ChildTaskGroupCreated", taskGroup.SystemInfo.CardKind.Name);
				LogService.AddLogMessage(parentCard, Task.CreateChildTaskGroupOperation, logDetails);
			}

			return tltaskGroup;
		}

		/// <summary>
		/// Shares its lock and save handling with CreateTaskInt. A status other than NotLocked leaves
		/// unlockRequired false.
		/// </summary>
		TaskListTaskGroup CreateTaskGroupInt(TaskList taskList, TaskGroup taskGroup, bool lockAndSave)
		{
			if (taskList == null) throw ServiceError.ArgumentNull("taskList");
			if (taskGroup == null) throw ServiceError.ArgumentNull("taskGroup");

			var unlockRequired = false;
			if (lockAndSave)
			{
				// Проверяем объект на создание
				var taskListState = ObjectStateService.GetObjectState(taskList);
				if (taskListState != null && !taskListState.Flags.HasFlag(ObjectStateFlags.Created))
				{
					var taskListLockStatus = Context.GetObjectLockInfo(taskList).Status;
					// проверяем на захват
					if (taskListLockStatus == ObjectLockStatus.CheckedInAndLocked || taskListLockStatus == ObjectLockStatus.CheckedOutAndLocked)
					{
						throw ServiceError.ObjectLockedException(Resources.TaskListService_TaskListLocked);
					}
					// если нет, захватываем
					unlockRequired = taskListLockStatus == ObjectLockStatus.NotLocked
									 ? Context.LockObject(taskList, false)
									 : false;
				}
			}

			var tltaskGroup =
				new TaskListTaskGroup
				{
					TaskGroup = taskGroup
				};

			taskList.TaskGroups.Add(tltaskGroup);

			if (lockAndSave)
			{
				// Разблокируем при нужде
				if (unlockRequired)
					Context.UnlockObject(taskList);

				// Сохраняем всё
				Context.SaveObject(taskList);
			}

			return tltaskGroup;
		}

		/// <summary>
		/// Builds one "Caption: Value" line per field, each followed by a blank line, sorted by
		/// column order.
		/// </summary>
		void BuildNodeInfo(TaskTreeNodeInfo nodeInfo, InfoRow infoRow, IEnumerable<string> fields, ViewSettings viewSettings, StringBuilder builder)
		{
			var column = new List<TaskColumnInfo>();
			foreach (var field in fields)
			{
                // Fields whose names start with an underscore are left out of the text.
                if (field.StartsWith("_"))
                    continue;

                var viewColumn = viewSettings != null && viewSettings.Columns.Contains(field) ? viewSettings.Columns[field] : null;
				    
				var caption = viewColumn != null ? viewColumn.Caption : field;

				// For delegate nodes the DelegateId column itself is left out, since the row was
				// picked by it.
				if (!(nodeInfo.NodeType == TaskTreeNodeType.Delegate && string.CompareOrdinal(caption, "DelegateId") == 0))
				{
					// A configured column keeps its Order. An unconfigured one goes after the
					// current maximum: with orders 3 and 5 already added, it gets 6, and as the
					// first column it gets 1.
					var order = 1;
					if (viewColumn != null)
					{
						order = viewColumn.Order;
					}
					else if (column.Any())
					{
						order += column.Max(item => item.Order);
					}

			        // A null value prints as an empty string.
			        var value = infoRow.GetObject(field);

                    column.Add(new TaskColumnInfo(order, caption, value == null ? string.Empty : value.ToString()));
				}
			}

			// OrderBy is a stable sort, so columns with equal Order keep their field order.
			column = new List<TaskColumnInfo>(column.OrderBy(item => item.Order));
			for (var i = 0; i < column.Count; i++)
			{
				builder.AppendLine(column[i].ToString());
				builder.AppendLine();
			}
		}

		#endregion

		#region Private Types.
		/// <summary>
		/// A private holder for one column's order, caption and value text, used only by
		/// BuildNodeInfo.
		/// </summary>
		class TaskColumnInfo
		{
			public TaskColumnInfo(int order, string caption, string value)
			{
				Order = order;
				Caption = caption;
				Value = value;
			}

			public int Order { get; private set; }

			public string Caption { get; private set; }

			public string Value { get; private set; }

			public override string ToString()
			{
				// The format used for each line of node text.
				return string.Format("{0}: {1}", Caption, Value);
			}

		}
		#endregion
	}
}
