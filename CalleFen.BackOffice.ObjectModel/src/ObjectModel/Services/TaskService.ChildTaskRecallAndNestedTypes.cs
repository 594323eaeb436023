/*
 * Recalls or deletes the child tasks and child task groups of a task, as set by its preset's
 * completion settings. It also holds the constants and small helper types that TaskService uses.
 * RecallAlsoChildTasks does no recall itself: it queues RecallChildTaskProcess on the context's
 * accepted actions list. The Collect methods fill lists that the caller passes in. RecallTasks and
 * RecallTaskGroups move each item to the built-in recalled state and save it. When an item fails,
 * its id is added to notProcessedTasks and the loop goes on, so one failure does not stop the
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml; using System.Xml.Linq; using System.Xml.Serialization;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using KindSetting = CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	#region Task
	internal sealed partial class TaskService : ContextService, ITaskService
	{
		/// <summary>
		/// Registers one non-recurrent action instead of recalling now. The action carries the
		/// task's system info as its object and the task's object id as string data. ThrowOnError
		/// is false. Nothing is queued when NeedRecallChildTasks returns false.
		/// </summary>
		private void RecallAlsoChildTasks(Task task)
		{
			if (NeedRecallChildTasks(task))
			{
				List<ActionInfo> actions = new List<ActionInfo>
												{
													new ActionInfo
														{
															Object = task.SystemInfo,
															Data = task.GetObjectId().ToString(),
															Recurrent = false,
															ThrowOnError = false,
															State = new ActionState
																		{
																			Action = RecallChildTaskProcess
																		}
														}
												};

				Context.ActionsList.AcceptedActions.SetItems(actions);
			}
		}

		private static bool NeedRecallChildTasks(Task task)
		{
			// && binds tighter than ||, so this reads as (task mode is active and child tasks
			// exist) or (group mode is active and child groups exist). Delete counts as active as
			// well as Recall. For example, RecallChildrenMode Delete with one child task gives
			// true even when the group mode is DoNothing.
			return task.Preset.Completion.RecallChildrenMode != KindSetting.RecallChildrenMode.DoNothing && HasChildTasks(task) ||
				   task.Preset.Completion.RecallChildrenTaskGroupsMode != KindSetting.RecallChildrenTaskGroupsMode.DoNothing && HasChildTaskGroups(task);
		}

		/// <summary>
		/// Walks the tree depth-first. Each child task is judged by its own preset on the recursive
		/// call, not by the root's preset. A child that cannot be recalled is skipped along with
		/// its whole subtree. Only items that pass TaskCanBeRecalled or TaskGroupCanBeRecalled are
		/// added.
		/// </summary>
		private void CollectTasksAndTaskGroupsToRecall(Task task, List<Task> taskList, List<TaskGroup> taskGroupList)
		{
			bool recallChildTasks = task.Preset.Completion.RecallChildrenMode == KindSetting.RecallChildrenMode.Recall;
			bool recallChildTaskGroups = task.Preset.Completion.RecallChildrenTaskGroupsMode == KindSetting.RecallChildrenTaskGroupsMode.Recall;

			if (recallChildTasks)
			{
				foreach (var childTask in GetChildTasks(task))
				{
					if (TaskCanBeRecalled(childTask))
					{
						taskList.Add(childTask);
						CollectTasksAndTaskGroupsToRecall(childTask, taskList, taskGroupList);
					}
				}
			}

			if (recallChildTaskGroups)
			{
				foreach (var childTaskGroup in GetChildTaskGroups(task))
				{
					if (TaskGroupCanBeRecalled(childTaskGroup))
					{
						taskGroupList.Add(childTaskGroup);

						// Tasks inside a recallable group are collected too, and the walk descends
						// into them just as it does for direct children.
						foreach (var childTask in GetChildTasks(childTaskGroup))
						{
							if (TaskCanBeRecalled(childTask))
							{
								taskList.Add(childTask);
								CollectTasksAndTaskGroupsToRecall(childTask, taskList, taskGroupList);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the recall walk, this one is not recursive and does not filter. It adds only
		/// direct children, whatever their state, and only when the mode is Delete.
		/// </summary>
		private void CollectTasksAndTaskGroupsToDelete(Task task, List<Task> taskList, List<TaskGroup> taskGroupList)
		{
			bool deleteChildTasks = task.Preset.Completion.RecallChildrenMode == KindSetting.RecallChildrenMode.Delete;
			bool deleteChildTaskGroups = task.Preset.Completion.RecallChildrenTaskGroupsMode == KindSetting.RecallChildrenTaskGroupsMode.Delete;

			if (deleteChildTasks)
			{
				taskList.AddRange(GetChildTasks(task));
			}

			if (deleteChildTaskGroups)
			{
				taskGroupList.AddRange(GetChildTaskGroups(task));
			}
		}
	}
	#endregion

	#region TaskGroup
	internal sealed partial class TaskService
	{
		/// <summary>
		/// For each group, its child tasks are recalled first, through RecallTasks with its own
		/// per-task error handling. Only after that is the group's state changed. Groups that are
		/// already recalled or not allowed are skipped without being recorded as not processed.
		/// </summary>
		private void RecallTaskGroups(IList<Guid> notProcessedTasks, IList<TaskGroup> taskGroupList)
		{
			foreach (var taskGroup in taskGroupList)
			{
				if (TaskGroupCanBeRecalled(taskGroup))
				{
					RecallTasks(GetChildTasks(taskGroup), notProcessedTasks);

					try
					{
						if (taskGroup.SystemInfo.State.BuiltInState != TaskGroup.RecalledState.Id)
						{
							// When the group's card kind has no state whose built-in state is the
							// recalled one, the state is left as it is. The group is still saved.
							var preferredState = StateService.GetPreferredCardKindSetting(taskGroup.SystemInfo.CardKind)
															 .States.FirstOrDefault(x => x.BuiltInState == TaskGroup.RecalledState.Id);

							if (preferredState != null)
							{
								StateService.ChangeState(taskGroup, preferredState);
							}

							Context.SaveObject(taskGroup);
						}
					}
					catch
					{
						AddToNotProcessed(taskGroup, notProcessedTasks);
					}
				}
			}
		}
	}
	#endregion

	#region Tasks
	internal sealed partial class TaskService
	{
		private void RecallTasks(IList<Task> taskList, IList<Guid> notProcessedTasks)
		{
			// Each task has its own try/catch, so an access-denied error or a save failure on one
			// task does not stop the others.
			foreach (var task in taskList)
			{
				try
				{
					if (TaskCanBeRecalled(task))
					{
						// The target state is the card kind's state whose built-in state is the
						// recalled one. FirstOrDefault gives null when there is no such state.
						var recalledState = StateService.GetPreferredCardKindSetting(task.SystemInfo.CardKind)
														.States.FirstOrDefault(x => x.BuiltInState == Task.RecalledState.Id);

						// Compares the state object itself, whereas TaskRecalled compares only the
						// BuiltInState id.
						if (task.SystemInfo.State != recalledState)
						{
							// The exception thrown here is caught below, and the task ends up in
							// notProcessedTasks.
							if (!StateService.IsOperationAllowedFull(Task.RecallOperation, task))
							{
								throw ServiceError.OperationAccessDenied(Task.RecallOperation.LocalizedName);
							}

							// The log entry is written before the state change. It uses the
							// TaskService_RecallTaskComplete resource with the current user's
							// display name.
							LogItemDetailsCollection details = new LogItemDetailsCollection();
							details.Add(LocalizationManager.GetLibraryId(), "TaskService_RecallTaskComplete", CurrentUser.DisplayName);
							LogService.AddLogMessage(task, Task.RecallOperation, details);

                            Context.GetService<IStateService>().ChangeState(task, recalledState);
							Context.SaveObject(task);
						}
					}
				}
				catch
				{
					AddToNotProcessed(task, notProcessedTasks);
				}
			}
		}

		private static bool TaskGroupRecalled(TaskGroup taskGroup)
		{
			return taskGroup.SystemInfo.State.BuiltInState == TaskGroup.RecalledState.Id;
		}

		/// <summary>
		/// A group can be recalled only if it is not already in the built-in recalled state and the
		/// recall operation is allowed on it.
		/// </summary>
		private bool TaskGroupCanBeRecalled(TaskGroup taskGroup)
		{
			return !TaskGroupRecalled(taskGroup) &&
				   StateService.IsOperationAllowed(TaskGroup.RecallOperation, taskGroup);
		}

		private static bool TaskRecalled(Task task)
		{
			return task.SystemInfo.State.BuiltInState == Task.RecalledState.Id;
		}

		/// <summary>
		/// The same test for tasks. Both conditions short-circuit, so the permission check runs
		/// only for tasks that are not yet recalled.
		/// </summary>
		private bool TaskCanBeRecalled(Task task)
		{
			return !TaskRecalled(task) &&
				   StateService.IsOperationAllowed(Task.RecallOperation, task);
		}
	}
	#endregion

	#region Script
	internal sealed partial class TaskService
	{
		/// <summary>
		/// Builds script settings XML whose C# body calls a WaitingUnlockTasks method named Execute
		/// plus the operation text. For example, "Complete" gives
		/// WaitingUnlockTasks.ExecuteComplete(process, function, objectContext). The operation is
		/// inserted without escaping, so it must be a valid identifier suffix or the generated
		/// script will not compile.
		/// </summary>
		private static string GenerateScriptXml(string operation)
		{
			return @"<Settings>
  <Files>
    <File>CalleFen.BackOffice.Workflow.Functions, Version=5.5.0.0, Culture=neutral, PublicKeyToken=7148afe997f90519</File>
  </Files>
  <VB>False</VB>
  <CodeSource>
    // подключение системных библиотек
    using System;
    using System.Xml;
    using System.Collections.Generic;
    using System.Linq;

    // подключение библиотек СУБП
    using CalleFen.Workflow.Objects;
    using CalleFen.Workflow.Runtime;
    using CalleFen.Workflow.Gates;
    using CalleFen.Workflow.Functions;

    using CalleFen.BackOffice.ObjectModel;
    using CalleFen.BackOffice.Workflow.Functions;
    using CalleFen.Platform.HelperAPI;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.BackOffice.ObjectModel.Services;

    namespace DVScriptHost
    {
      class DVScript
      {
        public ExecResultEnum Execute(ProcessInfo process, ProcFunction function, ObjectContext objectContext)
        {
			return CalleFen.BackOffice.Workflow.Functions.WaitingUnlockTasks.Execute" + operation + @"(process, function, objectContext);
        }
      }
    }
  </CodeSource>
  <CSharp>True</CSharp>
  <DoNotAddReference>False</DoNotAddReference>
  <OldScriptEditor>True</OldScriptEditor>
</Settings>";
		}
	}
	#endregion

	#region Fields and nested types
	internal sealed partial class TaskService
	{
		private readonly Guid CardReconcileStageMainInfoSectionId = new Guid("381CB937-019E-4413-A2BD-646BE7F7250E");
		private readonly Guid CardReconcileLogMainInfoSectionId = new Guid("30C984A9-A9C0-45E4-95D6-9D5FC22F389C");
		private readonly Guid CardReconcileLogFilesSectionId = new Guid("993E8492-A417-417B-BAE6-DF5C88A0D764");
		private readonly Guid CardReconcileLogSignaturesHistorySectionId = new Guid("2DB1F8FE-34F9-416E-87C1-DE522A5CE355");

		/// <summary>
		/// Built once and shared. XmlSerializer construction is costly, and one instance can
		/// serialize and deserialize on many threads.
		/// </summary>
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(SurveyListInfo));
		private static readonly Guid FieldsSignaturePartType = new Guid("F6632338-10A4-429d-93DA-CE3186F72388");
		private static readonly Guid DvGateId = new Guid("DE24E4D4-4097-48C5-8A7F-3B9A6A65810D");

		/// <summary>
		/// Captures CompleteChildren when the object is created. A later change to the preset does
		/// not change WithSubTasks.
		/// </summary>
		private class CompleteTaskAction
		{
			public Task Task;
			public bool WithSubTasks;

			public CompleteTaskAction(Task task)
			{
				this.Task = task;
				WithSubTasks = task.Preset.Completion.CompleteChildren;
			}
		}

		/// <summary>
		/// Holds only the task; it has no sub-task flag.
		/// </summary>
		private class CompleteTaskGroupAction
		{
			public Task Task;

			public CompleteTaskGroupAction(Task task)
			{
				this.Task = task;
			}
		}

		/// <summary>
		/// File names used for task attachments.
		/// </summary>
		private static class AttachmentNames
		{
			public const string Task = "D8F95463.xml";
			public const string TaskSettings = "taskset.xml";
			public const string Document = "doc.xml";
			public const string DocumentFiles = "docfiles.xml";
			public const string DocumentHtml = "doc.htm";
			public const string Survey = "survey.xml";
		}

		/// <summary>
		/// XML names used when reading or writing the document files attachment.
		/// </summary>
		private static class DocumentFileNames
		{
			public const string Files = "Files";
			public const string File = "File";
			public const string FileType = "FileType";
			public const string FileId = "FileId";
			public const string FileName = "FileName";
			public const string FileSize = "FileSize";
			public const string ChangeDate = "ChangeDate";
			public const string CardId = "CardId";
			public const string VisibleOperations = "VisibleOperations";
			public const string EnabledOperations = "EnabledOperations";
			public const string Operation = "Operation";
			public const string OperationId = "OperationId";
			public const string CheckResult = "CheckResult";
		}

		/// <summary>
		/// XML names for the survey attachment: the survey, its questions and their enum values.
		/// </summary>
		private static class SurveyNames
		{
			public const string Survey = "Survey";
			public const string DocumentId = "DocumentId";
			public const string SurveyName = "SurveyName";
			public const string EmployeeId = "EmployeeId";
			public const string Question = "Question";
			public const string DataType = "DataType";
			public const string Name = "Name";
			public const string Text = "Text";
			public const string EnumValue = "EnumValue";
			public const string EnumValueName = "EnumValueName";
			public const string EnumValueId = "EnumValueId";
		}

		/// <summary>
		/// XML names for the task settings attachment: action visibility and enablement, completion
		/// parameters and localized states.
		/// </summary>
		private static class TaskSettingsNames
		{
			public const string Settings = "Settings";
			public const string CardId = "CardId";
			public const string TakeToWorkVisible = "TakeToWorkVisible";
			public const string TakeToWorkEnabled = "TakeToWorkEnabled";
			public const string DelegateVisible = "DelegateVisible";
			public const string DelegateEnabled = "DelegateEnabled";
			public const string CompleteVisible = "CompleteVisible";
			public const string CompleteEnabled = "CompleteEnabled";
			public const string EditRemindersEnabled = "EditRemindersEnabled";
			public const string AddCommentEnabled = "AddCommentEnabled";
			public const string Completion = "Completion";
			public const string Buttons = "Buttons";
			public const string DisplayButtons = "DisplayButtons";
			public const string Parameter = "Parameter";
			public const string ParameterName = "ParameterName";
			public const string ParameterField = "ParameterField";
			public const string ParameterSection = "ParameterSection";
			public const string ParameterSectionId = "ParameterSectionId";
			public const string ParameterType = "ParameterType";
			public const string Required = "Required";
			public const string EnumValue = "EnumValue";
			public const string EnumValueName = "EnumValueName";
			public const string EnumValueId = "EnumValueId";
			public const string EnumInt = "EnumInt";
			public const string States = "States";
			public const string State = "State";
			public const string StateLocale = "StateLocale";
			public const string StateId = "StateId";
			public const string LocaleId = "LocaleId";
			public const string StateName = "StateName";
		}
	}
	#endregion
}
