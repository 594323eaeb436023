/*
 * Builds task group cards and carries them through their life: creation as a card of a kind,
 * optionally under a parent task or card, adding selected performers and delegate presets,
 * validation, sending to performance, recall and the completion notice. Sending turns each
 * selected performer into a child task in the group's task list through the task service, copies
 * the group's fields onto it, and starts either all of the tasks or only the first, depending on
 * the execution type. Recall walks the same task list back. State moves go through
 * ChangeToBuiltInState, which maps a built-in state to the matching state of the card's kind. Each
 * step that changes a card saves it through the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Task groups: a group of tasks sent to its selected performers together (in parallel) or one
	/// after the other (serially), with the presets of the tasks it makes. Built as the task service
	/// builds tasks: the group is a card of its kind, its tasks are child tasks kept in its task list.
	/// </summary>
	internal sealed class TaskGroupService : ContextService, ITaskGroupService
	{
		/// <summary>
		/// Assembly-qualified type name of the task group card extension. GetKindSettings passes it
		/// to the settings service to pick the TaskGroupSetting stored for a kind.
		/// </summary>
		private const string CardTaskGroupExtensionTypeName = "CalleFen.BackOffice.Cards.CardTaskGroup.Extensibility.Extension, CalleFen.BackOffice.Cards, Version=5.5.0.0, Culture=neutral, PublicKeyToken=7148afe997f90519";

		/// <summary>
		/// Each service property asks the context again on every access; this class caches none of
		/// them.
		/// </summary>
		private IBaseCardService BaseCardService
		{
			get { return Context.GetService<IBaseCardService>(); }
		}

		private ITaskService TaskService
		{
			get { return Context.GetService<ITaskService>(); }
		}

		private ITaskListService TaskListService
		{
			get { return Context.GetService<ITaskListService>(); }
		}

		private IStateService StateService
		{
			get { return Context.GetService<IStateService>(); }
		}

		private IStaffService StaffService
		{
			get { return Context.GetService<IStaffService>(); }
		}

		private ISettingsService SettingsService
		{
			get { return Context.GetService<ISettingsService>(); }
		}

		/// <summary>
		/// The group is registered with the context before InitializeSystemInfo fills its kind and
		/// system fields, and it is saved only after that, so the saved card already carries the
		/// kind.
		/// </summary>
		public TaskGroup CreateTaskGroup(KindsCardKind kind)
		{
			if (kind == null)
				throw Error.ArgumentNull("kind");

			TaskGroup taskGroup = new TaskGroup { CardType = Context.GetService<IMetadataProvider>().GetCard(CardTaskGroup.ID) };
			Context.AddObject(taskGroup);
			BaseCardService.InitializeSystemInfo(taskGroup, kind);
			Context.SaveObject(taskGroup);
			return taskGroup;
		}

		/// <summary>
		/// The group takes the work group of its parent task, document or task group, and goes into the
		/// parent task's child task list (made when missing), else into the parent card's task list.
		/// </summary>
		public TaskGroup CreateChildTaskGroup(Task parentTask, KindsCardKind kind, BaseCard parentCard, TaskList taskList)
		{
			// taskList is required even when parentTask is given, although in that case it goes
			// unused.
			if (kind == null)
				throw ServiceError.ArgumentNull("kind");
			if (parentCard == null)
				throw ServiceError.ArgumentNull("parentCard");
			if (taskList == null)
				throw ServiceError.ArgumentNull("taskList");

			TaskGroup taskGroup = new TaskGroup { CardType = Context.GetService<IMetadataProvider>().GetCard(CardTaskGroup.ID) };
			Context.AddObject(taskGroup);
			// The work group comes from the first of parent task, Document parent or TaskGroup
			// parent that applies. For any other kind of parent card without a parent task, the
			// work group stays unset.
			taskGroup.MainInfo.Author = StaffService.GetCurrentEmployee();
			if (parentTask != null)
				taskGroup.MainInfo.WorkGroup = parentTask.MainInfo.WorkGroup;
			else if (parentCard is Document)
				taskGroup.MainInfo.WorkGroup = ((Document)parentCard).MainInfo.WorkGroup;
			else if (parentCard is TaskGroup)
				taskGroup.MainInfo.WorkGroup = ((TaskGroup)parentCard).MainInfo.WorkGroup;

			BaseCardService.InitializeSystemInfo(taskGroup, kind);
			Context.SaveObject(taskGroup);

			// A parent task without a child task list gets a new one here, after the group is
			// saved. The group is then added to whichever list was chosen, with parentCard as its
			// card.
			if (parentTask != null && parentTask.MainInfo.ChildTaskList == null)
				parentTask.MainInfo.ChildTaskList = TaskListService.CreateTaskList();
			TaskListService.AddTaskGroup(parentTask != null ? parentTask.MainInfo.ChildTaskList : taskList, taskGroup, parentCard);
			return taskGroup;
		}

		public TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");
			// Each public overload wraps one staff object or search word in a new selected
			// performer and appends it through the static helper, which also checks routeStage for
			// null.
			return AddSelectedPerformer(routeStage, new TaskGroupSelectedPerformer { Employee = employee });
		}

		public TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			return AddSelectedPerformer(routeStage, new TaskGroupSelectedPerformer { Unit = unit });
		}

		public TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffGroup group)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			return AddSelectedPerformer(routeStage, new TaskGroupSelectedPerformer { Group = group });
		}

		public TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, StaffRole role)
		{
			if (role == null)
				throw Error.ArgumentNull("role");
			return AddSelectedPerformer(routeStage, new TaskGroupSelectedPerformer { Role = role });
		}

		public TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, Guid searchWordId)
		{
			// An empty Guid counts as a missing search word and is reported as a null argument.
			if (searchWordId == Guid.Empty)
				throw Error.ArgumentNull("searchWordId");
			return AddSelectedPerformer(routeStage, new TaskGroupSelectedPerformer { SearchWord = searchWordId });
		}

		public TaskGroupSetting GetKindSettings(KindsCardKind kind)
		{
			if (kind == null)
				throw ServiceError.ArgumentNull("kind");

			return SettingsService.GetKindPropertyObject<TaskGroupSetting>(kind, CardTaskGroupExtensionTypeName);
		}

		/// <summary>The author, the name and at least one performer are required (the task's rule).</summary>
		public bool ValidateBeforeSendToPerformance(TaskGroup assignment, out string errorMessage)
		{
			if (assignment == null)
				throw Error.ArgumentNull("assignment");

			// Every missing field is collected before the message is built, so one call reports
			// all of them. For example, a group with an author but no name and no performers
			// returns false, and the message is the prefix followed by the name and performers
			// resources joined by ", ".
			List<string> missing = new List<string>();
			if (assignment.MainInfo.Author == null)
				missing.Add(Resources.TaskService_Author);
			if (String.IsNullOrWhiteSpace(assignment.MainInfo.Name))
				missing.Add(Resources.TaskService_Name);
			if (assignment.SelectedPerformers.Count == 0)
				missing.Add(Resources.TaskService_Performers);

			errorMessage = missing.Count == 0 ? String.Empty : Resources.TaskService_CompleteRequiredFields + String.Join(", ", missing);
			return missing.Count == 0;
		}

		/// <summary>False when no performer of the group is active and none has an active deputy.</summary>
		public bool ValidateInactivePerformers(TaskGroup taskGroup, out string errorMessage)
		{
			if (taskGroup == null)
				throw Error.ArgumentNull("taskGroup");

			errorMessage = String.Empty;
			// Each selected performer is expanded to the employees it stands for (unit, group,
			// role or search word), and repeats are dropped before the check.
			List<StaffEmployee> performers = taskGroup.SelectedPerformers.SelectMany(p => GetEmployees(taskGroup, p)).Distinct().ToList();
			// One active employee is enough to pass. The deputy check runs over the whole list
			// only when none of the employees is active.
			if (!performers.Any(item => item.Status == StaffEmployeeStatus.Active) && !StaffService.HasActiveDeputy(performers))
			{
				errorMessage = Resources.TaskService_InactivePerformers;
				return false;
			}
			return true;
		}

		public void SendToPerformance(TaskGroup taskGroup, KindsCardKind taskKind)
		{
			SendToPerformance(taskGroup, taskKind, taskKind);
		}

		/// <summary>
		/// Makes a task of <paramref name="taskKind"/> for each selected performer in their order (of
		/// <paramref name="taskKindResponsiblePerformer"/> for the group's responsible performer), with
		/// the group's name, content, terms and control; starts them all when the group runs in
		/// parallel, else the first; and moves the group to performance.
		/// </summary>
		public void SendToPerformance(TaskGroup taskGroup, KindsCardKind taskKind, KindsCardKind taskKindResponsiblePerformer)
		{
			if (taskGroup == null)
				throw ServiceError.ArgumentNull("taskGroup");
			if (taskKind == null)
				throw ServiceError.ArgumentNull("taskKind");

			// Both the access check and the validation throw before anything is changed, so a
			// refused call leaves the group without a new task list and without tasks.
			if (!StateService.IsOperationAllowedFull(TaskGroup.SendToPerformanceOperation, taskGroup))
				throw ServiceError.OperationAccessDenied(TaskGroup.SendToPerformanceOperation.LocalizedName);

			string errorMessage;
			if (!ValidateBeforeSendToPerformance(taskGroup, out errorMessage))
				throw Error.InvalidOperation(errorMessage);

			if (taskGroup.MainInfo.TaskList == null)
				taskGroup.MainInfo.TaskList = TaskListService.CreateTaskList();

			List<Task> tasks = new List<Task>();
			// Performers are taken in ascending Order, not in the collection's own order, and this
			// decides which task comes first and, in serial mode, which task starts. For example,
			// Orders 2, 0 and 1 make the task for Order 0 first.
			foreach (TaskGroupSelectedPerformer performer in taskGroup.SelectedPerformers.OrderBy(p => p.Order))
			{
				// Only an employee performer can be the responsible one, matched by the context's
				// object reference Ids; units, groups, roles and search words never match. A null
				// taskKindResponsiblePerformer falls back to taskKind.
				bool responsible = performer.Employee != null && taskGroup.MainInfo.ResponsiblePerformer != null &&
					Context.GetObjectRef(performer.Employee).Id == Context.GetObjectRef(taskGroup.MainInfo.ResponsiblePerformer).Id;
				Task task = TaskService.CreateChildTaskEx(null, responsible && taskKindResponsiblePerformer != null ? taskKindResponsiblePerformer : taskKind,
					taskGroup, taskGroup.MainInfo.TaskList, true);
				task.MainInfo.Name = taskGroup.MainInfo.Name;
				task.MainInfo.Content = taskGroup.MainInfo.Content;
				task.MainInfo.StartDate = taskGroup.MainInfo.StartDate;
				task.MainInfo.EndDate = taskGroup.MainInfo.EndDate;
				task.MainInfo.OnControl = taskGroup.MainInfo.OnControl;
				task.MainInfo.Controller = taskGroup.MainInfo.Controller;
				task.MainInfo.ControlDate = taskGroup.MainInfo.ControlDate;
				task.MainInfo.RequiresAcceptance = taskGroup.MainInfo.RequiresAcceptance;
				task.MainInfo.WorkGroup = taskGroup.MainInfo.WorkGroup;
				AddSelectedPerformer(task.MainInfo, performer);
				tasks.Add(task);
			}

			// A parallel group starts every task; any other execution type starts only the first.
			// For example, three performers in serial mode give three tasks, of which one is
			// started. Each started task is moved to its kind's started state and saved.
			foreach (Task task in taskGroup.MainInfo.ExecutionType == TaskGroupExecutionType.Parallel ? tasks : tasks.Take(1))
			{
				TaskService.StartTask(task);
				ChangeToBuiltInState(task, Task.StartedState);
				Context.SaveObject(task);
			}

			// The group moves to performance only after its tasks exist and the first ones are
			// started.
			ChangeToBuiltInState(taskGroup, TaskGroup.PerformanceState);
			Context.SaveObject(taskGroup);
		}

		/// <summary>
		/// Recalls the group's tasks that can be recalled, then moves the group to its recalled state.
		/// Gives the names of the tasks that could not be recalled, one per line (empty when all were).
		/// </summary>
		public string RecallTaskGroup(TaskGroup taskGroup)
		{
			if (taskGroup == null)
				throw ServiceError.ArgumentNull("taskGroup");

			if (!StateService.IsOperationAllowedFull(TaskGroup.RecallOperation, taskGroup))
				throw ServiceError.OperationAccessDenied(TaskGroup.RecallOperation.LocalizedName);

			StringBuilder notRecalled = new StringBuilder();
			// A group that was never sent has no task list, but it still moves to the recalled
			// state below.
			if (taskGroup.MainInfo.TaskList != null)
			{
				foreach (TaskListTask item in taskGroup.MainInfo.TaskList.Tasks)
				{
					Task task = item.Task;
					// Null, already recalled and completed tasks are skipped and are not reported
					// as failures.
					if (task == null || task.SystemInfo.State.BuiltInState == Task.RecalledState.Id ||
						task.SystemInfo.State.BuiltInState == Task.CompletedState.Id)
						continue;
					// A failure on one task is written to the trace as a warning, its name is
					// collected, and the loop goes on. For example, with task A completed, B
					// recallable and C failing, B is recalled and the result is C followed by a
					// line break.
					try
					{
						TaskService.RecallTask(task);
						ChangeToBuiltInState(task, Task.RecalledState);
						Context.SaveObject(task);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.TraceWarning(ex.ToString());
						notRecalled.AppendLine(task.MainInfo.Name);
					}
				}
			}

			// The group moves to its recalled state even when some of its tasks could not be
			// recalled.
			ChangeToBuiltInState(taskGroup, TaskGroup.RecalledState);
			Context.SaveObject(taskGroup);
			return notRecalled.ToString();
		}

		public TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffEmployee employee)
		{
			// The delegate overloads take the staff object or search word as given and append it
			// to the presets' Delegates; only presets is checked for null.
			return AddDelegatePreset(presets, new TaskGroupPresetsDelegate { Employee = employee });
		}

		public TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffUnit unit)
		{
			return AddDelegatePreset(presets, new TaskGroupPresetsDelegate { Unit = unit });
		}

		public TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffGroup group)
		{
			return AddDelegatePreset(presets, new TaskGroupPresetsDelegate { Group = group });
		}

		public TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, StaffRole role)
		{
			return AddDelegatePreset(presets, new TaskGroupPresetsDelegate { Role = role });
		}

		public TaskGroupPresetsDelegate AddDelegatePresetSearchWord(TaskGroupPresets presets, Guid searchWordId)
		{
			return AddDelegatePreset(presets, new TaskGroupPresetsDelegate { SearchWord = searchWordId });
		}

		/// <summary>Numbers the performers 0, 1, ... in the order of the collection.</summary>
		public void ReorderSelectedPerformers(ObjectCollection<TaskGroupSelectedPerformer> selectedPerformers)
		{
			if (selectedPerformers == null)
				throw Error.ArgumentNull("selectedPerformers");

			// The append helper gives a new performer an Order equal to Count. That value lands
			// after the last Order only while the orders run 0 to Count-1, which this renumbering
			// restores after performers are removed or moved.
			int order = 0;
			foreach (TaskGroupSelectedPerformer performer in selectedPerformers)
				performer.Order = order++;
		}

		/// <summary>
		/// The notice to the group's author that the group is completed; null when the author is not
		/// an employee of this server.
		/// </summary>
		public MailNotificationInfo GetTaskGroupCompletionMailNotificationInfo(TaskGroup taskGroup, string taskGroupCardUrl)
		{
			if (taskGroup == null)
				throw Error.ArgumentNull("taskGroup");
			if (String.IsNullOrWhiteSpace(taskGroupCardUrl))
				throw Error.ArgumentNull("taskGroupCardUrl");
			// Each precondition throws: the group must be in the completed built-in state, and its
			// author must exist and have an e-mail address.
			if (taskGroup.SystemInfo.State.BuiltInState != TaskGroup.CompletedState.Id)
				throw Error.NotSupported("Task group not in completed state.");
			if (taskGroup.MainInfo.Author == null)
				throw Error.ArgumentNull("taskGroup.MainInfo.Author");
			if (String.IsNullOrWhiteSpace(taskGroup.MainInfo.Author.Email))
				throw Error.ArgumentNull("taskGroup.MainInfo.Author.Email");

			// An author from another server gets no notice: the method returns null rather than
			// throwing.
			if (!StaffService.IsEmployeeFromCurrentServer(taskGroup.MainInfo.Author))
				return null;

			// The completing user is the current employee; when there is none, the body names an
			// empty string in that place.
			StaffEmployee completedBy = StaffService.GetCurrentEmployee();
			return new MailNotificationInfo(taskGroup.MainInfo.Author.Email,
				String.Format(Resources.TaskService_CompletionMailNotificationInfo, taskGroup.MainInfo.Name),
				String.Format(Resources.TaskService_CompletionMailNotificationInfoBody, taskGroup.MainInfo.Name,
					completedBy == null ? String.Empty : completedBy.DisplayName, taskGroupCardUrl));
		}

		private static TaskGroupSelectedPerformer AddSelectedPerformer(TaskGroup routeStage, TaskGroupSelectedPerformer performer)
		{
			if (routeStage == null)
				throw Error.ArgumentNull("routeStage");
			// Order takes the count before the add, so with two performers already present the new
			// one gets Order 2 and comes last in SendToPerformance's ordering.
			performer.Order = routeStage.SelectedPerformers.Count;
			routeStage.SelectedPerformers.Add(performer);
			return performer;
		}

		private static TaskGroupPresetsDelegate AddDelegatePreset(TaskGroupPresets presets, TaskGroupPresetsDelegate presetDelegate)
		{
			if (presets == null)
				throw Error.ArgumentNull("presets");
			presets.Delegates.Add(presetDelegate);
			return presetDelegate;
		}

		/// <summary>The group's selected performer becomes the task's.</summary>
		private void AddSelectedPerformer(TaskMainInfo mainInfo, TaskGroupSelectedPerformer performer)
		{
			// Only the first field that is set, in the order employee, unit, group, role, search
			// word, is passed on. A performer with none of them set adds nothing to the task.
			if (performer.Employee != null)
				TaskService.AddSelectedPerformer(mainInfo, performer.Employee);
			else if (performer.Unit != null)
				TaskService.AddSelectedPerformer(mainInfo, performer.Unit);
			else if (performer.Group != null)
				TaskService.AddSelectedPerformer(mainInfo, performer.Group);
			else if (performer.Role != null)
				TaskService.AddSelectedPerformer(mainInfo, performer.Role);
			else if (performer.SearchWord != Guid.Empty)
				TaskService.AddSelectedPerformer(mainInfo, performer.SearchWord);
		}

		/// <summary>The employees a selected performer stands for.</summary>
		private IEnumerable<StaffEmployee> GetEmployees(TaskGroup taskGroup, TaskGroupSelectedPerformer performer)
		{
			if (performer.Employee != null)
				return new[] { performer.Employee };
			if (performer.Unit != null)
				return StaffService.GetUnitEmployees(performer.Unit, true, false);
			if (performer.Group != null)
				return StaffService.GetGroupEmployees(performer.Group);
			if (performer.Role != null)
				return StaffService.GetRoleEmployees(performer.Role);
			// A search word is resolved relative to the group's author. A performer with nothing
			// set stands for no employee.
			if (performer.SearchWord != Guid.Empty)
				return PerformerSearchWordsManager.GetEmployeesSearchWord(Context, taskGroup.MainInfo.Author, performer.SearchWord);
			return Enumerable.Empty<StaffEmployee>();
		}

		/// <summary>Moves the card to the state of its kind that stands for the built-in state, when the kind has one.</summary>
		private void ChangeToBuiltInState(BaseCard card, BuiltInState builtInState)
		{
			// The states come from the preferred setting of the card's kind, and the first one
			// marked with the built-in state's Id is taken.
			StatesState state = StateService.GetPreferredCardKindSetting(card.SystemInfo.CardKind).States
				.FirstOrDefault(s => s.BuiltInState == builtInState.Id);
			// When the kind defines no matching state, the card keeps its state without any error.
			// The change is also skipped when the card is already in that state.
			if (state != null && card.SystemInfo.State != state)
				StateService.ChangeState(card, state);
		}
	}
}
