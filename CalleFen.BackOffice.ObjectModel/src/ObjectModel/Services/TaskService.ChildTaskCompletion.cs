/*
 * Runs the cascading completion, recall and deletion of nested tasks and task groups, and also
 * signs files and looks up deputies. On completion, the preset flags of the task and of its parent
 * decide which tasks and task groups are collected. Tasks are completed before groups, and each
 * group completes its own child tasks first. On recall, the recall step runs first, and deletion
 * is collected only afterwards. Deletion goes depth-first: a card is detached from its owning list
 * and from every task list linking to it, and only then deleted. Completion can also be queued as
 * a platform action that starts a workflow scenario with the task id. Ids of cards that could not
 * be handled are gathered in a shared notProcessedTasks list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SystemCards;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	internal sealed partial class TaskService : ContextService, ITaskService
	{
		/// <summary>
		/// Signs each file named in mainFileIds. The key is the file card id, and the value is the
		/// id stored in the added signature part. The current version is downloaded to a local path
		/// and opened as a stream. That stream is signed together with PKCS#9 attributes: file
		/// name, file id, version id and the signer's object ref id.
		/// </summary>
		private void ComputeFilesSignature(
			BaseCardSignature signature,
			X509Certificate2 certificate,
			BaseCard reconcileLogCard,
			Dictionary<Guid, Guid> mainFileIds,
			DigitalSignatureKind signatureKind,
			bool skipOCSPCheck)
		{
			// This is the object ref id of the current user, not of a signature; it goes into
			// every file's attributes as Pkcs9Employee.
			Guid signatureId = Context.GetObjectRef(CurrentUser).Id;

			foreach (var mainFileId in mainFileIds)
			{
				var file = (VersionedFileCard)UserSession.CardManager.GetCard(mainFileId.Key);

				// Missing cards and files whose current version is empty (size 0 or less) are
				// skipped, so they get no signature part at all.
				if ((file == null) || (file.CurrentVersion.LongSize <= 0))
					continue;

				// The stream is disposed only after both signature parts for this file have been
				// computed.
				using (var stream = File.OpenRead(Context.GetService<IVersionedFileCardService>().Download(file)))
				{
					var signatureProperties = new List<Pkcs9AttributeObject>
					{
						new System.Security.Cryptography.Pkcs.Pkcs9DocumentName(file.Name),
						new Pkcs9DocumentFile(file.Id),
						new Pkcs9DocumentVersion(file.CurrentVersion.VersionId),
						new Pkcs9Employee(signatureId)
					};

					// The two ComputeSignature calls differ only in the fourth argument (true
					// here, false below). Both use the same stream and the same attributes.
					byte[] signaturePart = BaseCardService.ComputeSignature(stream, certificate, signatureProperties.ToArray(), true, signatureKind, skipOCSPCheck);
					// The expiry date comes from certificate?.NotAfter, so it is null when there
					// is no certificate. The part is always recorded with status Valid.
					BaseCardService.AddSignaturePart(signature,
													 Services.DocumentService.MainFileSignaturePartType,
													 signaturePart,
													 $"File {file.CurrentVersion.Name}",
													 mainFileId.Value,
													 file.CurrentVersion.VersionId,
													 reconcileLogCard,
													 certificate?.NotAfter,
													 BaseCardSignaturePartStatus.Valid);
					// The second part, of type MainFileWithContentSignaturePartType, is added only
					// when a certificate is given.
					if (certificate != null)
					{
						byte[] signaturePart2 = BaseCardService.ComputeSignature(stream, certificate, signatureProperties.ToArray(), false, signatureKind, skipOCSPCheck);
						BaseCardService.AddSignaturePart(signature,
																		 Services.DocumentService.MainFileWithContentSignaturePartType,
																		 signaturePart2,
																		 $"File {file.CurrentVersion.Name}",
																		 mainFileId.Value,
																		 file.CurrentVersion.VersionId,
																		 reconcileLogCard,
																		 certificate?.NotAfter,
																		 BaseCardSignaturePartStatus.Valid);
					}
				}
			}
		}

		/// <summary>
		/// Appends one row to the reconcile log's signature-history section, recording the cycle
		/// number, the stage card's ref id and the signature's ref id. If the section is absent,
		/// nothing is written.
		/// </summary>
		private void AddDataToSignaturesHistory(BaseCard reconcileLogCard, BaseCardSignature signature, BaseCard reconcileStageCard, int reconcileCycle)
		{
			IList section1 = reconcileLogCard.GetSection(CardReconcileLogSignaturesHistorySectionId);

			if (section1 != null)
			{
				var newRow = new BaseCardSectionRow();
				section1.Add(newRow);
				newRow[CardReconcileLogSignatureHistoryCycleField]    = reconcileCycle;
				newRow[CardReconcileLogSignatureHistoryStageField]    = Context.GetObjectRef(reconcileStageCard).Id;
				newRow[CardReconcileLogSignatureHistorySignatureField] = Context.GetObjectRef(signature).Id;
			}
		}

		/// <summary>
		/// Получить список сотрудников, замещённых заданным сотрудником
		/// </summary>
		/// <param name="employee">Заданный сотрудник</param>
		/// <param name="taskCurrentPerformers">Информация о текущих исполнителях</param>
		/// <param name="assistant">Учитывать, является ли связка "сотрудник-заместитель" помощником?</param>
		private List<StaffEmployee> FindDeputies(StaffEmployee employee, IEnumerable<TaskCurrentPerformer> taskCurrentPerformers, bool assistant)
		{
			// Collects the current performers for whom the given employee is listed as a deputy.
			// With assistant set, only deputy entries flagged Assistant count. The order of
			// taskCurrentPerformers is kept, and repeated performers are returned repeatedly.
			var deputies = new List<StaffEmployee>();
			foreach (var taskCurrentPerformer in taskCurrentPerformers)
			{
				// Only the first deputy entry for the employee is looked at, so a later Assistant
				// entry for the same employee is ignored.
				StaffDeputy deputy = taskCurrentPerformer.Employee.Deputies.FirstOrDefault(item => item.Employee == employee);
				if (deputy != null)
					if (assistant)
					{
						if (deputy.Assistant)
							deputies.Add(taskCurrentPerformer.Employee);
					}
					else
					{
						deputies.Add(taskCurrentPerformer.Employee);
					}
			}
			return deputies;
		}

		/// <summary>
		/// Получить первого из списка сотрудников, замещённых заданным сотрудником
		/// </summary>
		/// <param name="employee">Заданный сотрудник</param>
		/// <param name="taskCurrentPerformers">Информация о текущих исполнителях</param>
		/// <param name="assistant">Учитывать, является ли связка "сотрудник-заместитель" помощником?</param>
		private StaffEmployee FindDeputy(StaffEmployee employee, IEnumerable<TaskCurrentPerformer> taskCurrentPerformers, bool assistant)
		{
			// Returns null when no performer is deputised by the employee.
			return FindDeputies(employee, taskCurrentPerformers, assistant).FirstOrDefault();
		}

		/// <summary> 
		/// Равны ли заданные задания по идентификатору карточки
		/// </summary>
		/// <param name="task1">Первое задания</param>
		/// <param name="task2">Второе задания</param>
		private bool TaskIdsEquals(Task task1, Task task2)
		{
			// Returns false whenever either task is null, even when both are null.
			if (task1 == null || task2 == null)
				return false;
			return Context.GetObjectRef(task1).Id == Context.GetObjectRef(task2).Id;
		}

		/// <summary>
		/// Получить "описание" карточки
		/// </summary>
		private string GetCardDescription(Task task)
		{
			// Falls back in order: Description, then MainInfo.Name, then the card type's display
			// name. For example, an empty description with a name "Review" gives "Review".
			string result = task.Description;
			if (string.IsNullOrEmpty(result))
			{
				result = task.MainInfo.Name;
				if (string.IsNullOrEmpty(result))
					result = task.CardType.DisplayName.ToString();
			}
			return result;
		}

		/// <summary>
		/// Получить полный список подзадач (включая текущую задачу)
		/// </summary>
		private List<Task> GetSubtasks(Task task)
		{
			//составляем список записей с полным определением их дочерних заданий
			var tasks = new List<Task> {task};
			// The result is preorder, depth-first. For a root A with children B (which has child
			// C) and D, the list is [A, B, C, D]. Nothing checks for repeats, so a task reachable
			// twice appears twice.
			FillSubtasks(task, tasks);
			return tasks;
		}

		/// <summary>
		/// Дополнить список "полным" определением дочерних заданий
		/// </summary>
		private void FillSubtasks(Task task, List<Task> tasks)
		{
			if (task.MainInfo.ChildTaskList != null)
			{
				// Descends only through child tasks; task groups in the child list are not visited
				// here.
				IEnumerable<Task> childTasks = task.MainInfo.ChildTaskList.Tasks.Select(x => x.Task);
				if (childTasks != null)
					foreach (Task childTask in childTasks)
					{
						tasks.Add(childTask);
						FillSubtasks(childTask, tasks);
					}
			}
		}

		/// <summary>
		/// Returns the task groups in the task's child list plus all groups nested in their task
		/// lists, in preorder. Tasks inside those groups are not searched. With no child list, the
		/// result is empty.
		/// </summary>
		private IList<TaskGroup> GetSubTaskGroups(Task task)
		{
			List<TaskGroup> result = new List<TaskGroup>();

			IEnumerable<TaskGroup> subTaskGroups = task.MainInfo.ChildTaskList?.TaskGroups.Select(x => x.TaskGroup);

			if (subTaskGroups != null)
			{
				foreach (TaskGroup subTaskGroup in subTaskGroups)
				{
					result.Add(subTaskGroup);
					GetSubTaskGroups(subTaskGroup, result);
				}
			}

			return result;
		}

		/// <summary>
		/// Appends into the caller's result list and returns that same list, so the recursion
		/// shares one collection.
		/// </summary>
		private IList<TaskGroup> GetSubTaskGroups(
			TaskGroup taskGroup, List<TaskGroup> result)
		{
			var subGroups = taskGroup.MainInfo.TaskList?.TaskGroups.Select(x => x.TaskGroup);
			if (subGroups != null)
			{
				foreach (TaskGroup subGroup in subGroups)
				{
					result.Add(subGroup);
					GetSubTaskGroups(subGroup, result);
				}
			}
			return result;
		}

		#region Завершение вложенных заданий

		/// <summary>
		/// Завершить вложенные задания и группы заданий
		/// </summary>
		/// <param name="task">Задание</param>
		/// <param name="notProcessedTasks">Не завершённые задания</param>
		public void ProcessChildTasksOnTaskCompletion(Task task, out IList<Guid> notProcessedTasks)
		{
			// Order matters here. Tasks are collected first, then completed, then groups are
			// completed. Completing a group also completes its child tasks, so tasks already
			// handled are skipped later by TaskCanBeCompleted.
			notProcessedTasks = new List<Guid>();
			List<Task> taskList = new List<Task>();
			List<TaskGroup> taskGroupList = new List<TaskGroup>();
			CollectTasksAndTaskGroupsToComplete(task, taskList, taskGroupList);
			CompleteTasks(taskList, notProcessedTasks);
			CompleteTaskGroup(taskGroupList, notProcessedTasks);
		}

		/// <summary>
		/// Завершить задание сохдавшие группу заданий
		/// </summary>
		/// <param name="taskGroup">Задание</param>
		/// <param name="notProcessed">Не завершаемые задания</param>
		public void CompleteTaskGroupParentTask(TaskGroup taskGroup, out Task notProcessed)
		{
			// Finds the task whose child list holds this group and applies that task's
			// auto-completion rule, with the group's id treated as the card just completed.
			// notProcessed is that task when its completion was recorded as failed, and null
			// otherwise.
			List<Guid> notProcessedTasks = new List<Guid>();
			var task = GetTaskGroupParentTask(taskGroup);
			if (task != null && MustCompleteParentTask(taskGroup.GetObjectId(), task))
			{
				CompleteTasks(new List<Task> { task }, notProcessedTasks);
			}
			notProcessed = notProcessedTasks.Count > 0 ? task : null;
		}

		#endregion Завершение вложенных заданий

		#region Отмена вложенных заданий
		/// <summary>
		/// Удаление вложенных заданий
		/// </summary>
		/// <param name="task">Задание</param>
		/// <param name="notProcessedTasks">Не завершаемые задания</param>
		public void ProcessChildTasksOnTaskRecall(Task task, out IList<Guid> notProcessedTasks)
		{
			// Recall runs before anything is collected for deletion, and tasks are recalled before
			// task groups. Both steps share notProcessedTasks with the deletions that follow.
			notProcessedTasks = new List<Guid>();
			List<Task> taskList = new List<Task>();
			List<TaskGroup> taskGroupList = new List<TaskGroup>();
			CollectTasksAndTaskGroupsToRecall(task, taskList, taskGroupList);

			RecallTasks(taskList, notProcessedTasks);
			RecallTaskGroups(notProcessedTasks, taskGroupList);

			//Далее разбираемся с удалением нужных заданий и групп заданий
			List<Task> taskListToDelete = new List<Task>();
			List<TaskGroup> taskGroupListToDelete = new List<TaskGroup>();
			CollectTasksAndTaskGroupsToDelete(task, taskListToDelete, taskGroupListToDelete);

			// Deleting tasks before groups keeps each card's children gone before the card itself
			// is detached and deleted.
			DeleteTasks(task, notProcessedTasks, taskListToDelete);
			DeleteTaskGroups(task, notProcessedTasks, taskGroupListToDelete);
		}

		/// <summary>
		/// Удаление групп заданий
		/// </summary>
		private bool DeleteTaskGroups(
			Task task,
			IList<Guid> notProcessedTasks,
			List<TaskGroup> taskGroupList)
		{
			// For each group, its child tasks are deleted first. Only when all of them succeed is
			// the group detached from task's child list and other lists, and then deleted. Returns
			// true only if no group failed.
			bool hasErrors = false;
			foreach (var taskGroup in taskGroupList)
			{
				try
				{
					// The first argument is a TaskGroup, so the DeleteTasks overload that detaches
					// tasks from the group's TaskList is used.
					if (DeleteTasks(taskGroup, notProcessedTasks, GetChildTasks(taskGroup)))
					{
						RemoveFromTaskLists(task, task.MainInfo.ChildTaskList, taskGroup);
						DeleteObject(taskGroup);
					}
					else
					{
						hasErrors = true;
					}
				}
				catch (Exception ex)
				{
					// After an exception, hasErrors is set only when AddToNotProcessed actually
					// added the id. That happens only for a locked card that is not yet listed.
					Trace.TraceError($"Could not delete task group {taskGroup.GetObjectId()}: " + ex);
					hasErrors |= AddToNotProcessed(taskGroup, notProcessedTasks);
				}
			}
			return !hasErrors;
		}

		/// <summary>
		/// Удаление заданий группы заданий
		/// </summary>
		/// <param name="taskGroup">Группа заданий в которой находится taskList</param>
		/// <param name="notProcessedTasks">Задания которые не завершаются</param>
		/// <param name="taskList">Удаляемые задания</param>
		private bool DeleteTasks(
			TaskGroup taskGroup,
			IList<Guid> notProcessedTasks,
			List<Task> taskList)
		{
			// Deletes the tasks of a group. Each task's child tasks and child groups are removed
			// first, then the task is detached from the group's TaskList and deleted.
			bool hasErrors = false;
			foreach (Task task in taskList)
			{
				try
				{
					// The non-short-circuit & tries both child tasks and child groups even when
					// one fails. The task itself is deleted only if both succeed. For example, if
					// a child task fails, the child groups are still deleted but the parent task
					// stays.
					if (DeleteTasks(task, notProcessedTasks, GetChildTasks(task))
						& DeleteTaskGroups(task, notProcessedTasks, GetChildTaskGroups(task)))
					{
						RemoveFromTaskLists(taskGroup, taskGroup.MainInfo.TaskList, task);
						DeleteObject(task);
					}
					else
					{
						hasErrors = true;
					}
				}
				catch (Exception ex)
				{
					Trace.TraceError($"Could not delete task {task.GetObjectId()}: " + ex);
					hasErrors |= AddToNotProcessed(task, notProcessedTasks);
				}
			}
			return !hasErrors;
		}

		/// <summary>
		/// Удаление заданий
		/// </summary>
		/// <param name="task">Задание в котором находится taskList</param>
		/// <param name="notProcessedTasks">Задания которые не завершаются</param>
		/// <param name="taskList">Удаляемые задания</param>
		private bool DeleteTasks(
			Task task,
			IList<Guid> notProcessedTasks,
			List<Task> taskList)
		{
			// Same recursion as the group overload, except that the deleted tasks are detached
			// from task.MainInfo.ChildTaskList.
			bool hasErrors = false;
			foreach (Task delTask in taskList)
			{
				try
				{
					if (DeleteTasks(delTask, notProcessedTasks, GetChildTasks(delTask))
						& DeleteTaskGroups(delTask, notProcessedTasks, GetChildTaskGroups(delTask)))
					{
						RemoveFromTaskLists(task, task.MainInfo.ChildTaskList, delTask);
						DeleteObject(delTask);
					}
					else
					{
						hasErrors = true;
					}
				}
				catch (Exception ex)
				{
					Trace.TraceError($"Could not delete task {delTask.GetObjectId()}: " + ex);
					hasErrors |= AddToNotProcessed(delTask, notProcessedTasks);
				}
			}
			return !hasErrors;
		}

		/// <summary>
		/// Removes the group from the given list through TaskListService and accepts the context
		/// changes. Then it strips the group from every other task list linking to it. Any
		/// exception rolls back pending context changes and is rethrown to the caller's catch.
		/// </summary>
		private void RemoveFromTaskLists(Task parentTask, TaskList taskList, TaskGroup group)
		{
			try
			{
				if (taskList != null)
				{
					TaskListService.RemoveTaskGroup(taskList, group, parentTask);
					Context.AcceptChanges();
				}
				// This runs even when taskList is null, so link-based lists are still cleaned.
				RemoveFromTaskLists(group);
			}
			catch
			{
				Context.RollbackChanges();
				throw;
			}
		}

		/// <summary>
		/// The parent may be a task or a task group; the child task is removed from parent's list,
		/// then from every other task list linking to it.
		/// </summary>
		private void RemoveFromTaskLists(BaseCard parent, TaskList taskList, Task childTask)
		{
			try
			{
				if (taskList != null)
				{
					TaskListService.RemoveTask(taskList, childTask, parent);
					Context.AcceptChanges();
				}
				RemoveFromTaskLists(childTask);
			}
			catch
			{
				Context.RollbackChanges();
				throw;
			}
		}

		/// <summary>
		/// In each task list that links to the task, the first entry whose TaskId matches is
		/// removed and the list is saved. Lists without a matching entry are left unsaved.
		/// </summary>
		private void RemoveFromTaskLists(Task task)
		{
			var taskId = task.GetObjectId();
			foreach (var holdingTaskList in GetHoldingTaskLists(taskId))
			{
				var member = holdingTaskList.Tasks.FirstOrDefault(m => m.TaskId == taskId);
				if (member != null)
				{
					holdingTaskList.Tasks.Remove(member);
					Context.SaveObject(holdingTaskList);
				}
			}
		}

		/// <summary>
		/// Same as the task version, but matches entries in the TaskGroups collection by
		/// TaskGroupId.
		/// </summary>
		private void RemoveFromTaskLists(TaskGroup taskGroup)
		{
			var taskGroupId = taskGroup.GetObjectId();

			foreach (TaskList holdingTaskList in GetHoldingTaskLists(taskGroupId))
			{
				TaskListTaskGroup member = holdingTaskList.TaskGroups.FirstOrDefault(m => m.TaskGroupId == taskGroupId);
				if (member != null)
				{
					holdingTaskList.TaskGroups.Remove(member);
					Context.SaveObject(holdingTaskList);
				}
			}
		}

		/// <summary>
		/// Получить список списков заданий, ссылающихся на указанную карточку
		/// </summary>
		/// <param name="cardId">Идентификатор карточки задания или группы заданий</param>
		private List<TaskList> GetHoldingTaskLists(Guid cardId)
		{
			// Asks the card manager for cards linking to cardId (LinkDirection.ToCard) and keeps
			// only task-list cards. Any that fail to load as a TaskList are skipped.
			var result = new List<TaskList>();

			var links = UserSession.CardManager.GetLinksToCard(cardId, CalleFen.Platform.Data.Metadata.CardModel.LinkDirection.ToCard, 1);

			foreach (CardData card in links.Where(card => card.Type.Id == CardTaskList.ID).ToList())
			{
				TaskList taskList = Context.GetObject<TaskList>(card.Id);
				if (taskList != null)
					result.Add(taskList);
			}

			return result;
		}

		/// <summary>
		/// Marks the card deleted in the context, then saves it so the deletion is persisted.
		/// </summary>
		private void DeleteObject(BaseCard objectBase)
		{
			Context.DeleteObject(objectBase);
			Context.SaveObject(objectBase);
		}

		#endregion Отмена вложенных заданий

		public void CompleteChildTaskProcess(ActionParameter item)
		{
			// Builds the "Complete" scenario script. If it comes back null or empty, no process is
			// started.
			string scriptXml = GenerateScriptXml("Complete");
			if (!string.IsNullOrEmpty(scriptXml))
			{
				RunProcess(item, scriptXml, "CompleteChildTaskProcess");
			}
		}

		public void RecallChildTaskProcess(ActionParameter item)
		{
			string scriptXml = GenerateScriptXml("Recall");
			if (!string.IsNullOrEmpty(scriptXml))
			{
				RunProcess(item, scriptXml, "RecallChildTaskProcess");
			}
		}

		/// <summary>
		/// Creates the scenario process as the current user and passes the task id in a variable
		/// named "Документ". The id is parsed from the action's Data. When Data is not a string or
		/// not a Guid, TryParse leaves Guid.Empty and the process still starts.
		/// </summary>
		private void RunProcess(ActionParameter actionParameter, string scriptXml, string processName)
		{
			var process = ProcessService.GetProcess(scriptXml, processName, ProcessExecutionMode.Scenario,
						CurrentUser.AccountName);

			var variable = process.Variables.AddNew();
			variable.Name = $"Документ";

			Guid taskId = Guid.Empty;
			Guid.TryParse(actionParameter.Data as string, out taskId);

			variable.Value = taskId;

			variable.TypeID = 00000000;
			variable.VarType = default(CalleFen.Workflow.Objects.VarTypeEnum);
			variable.GateID = DvGateId;

			process.Start(CurrentUser.AccountName, ProcessService.WorkflowLibrary.Dictionary, default(ExecutionModeEnum), true);
		}

		/// <summary>
		/// Queues one accepted action whose Data is the task id as a string. RunProcess later
		/// parses that string back to a Guid. ThrowOnError is false on this action.
		/// </summary>
		private void CompleteAlsoChildTasks(Task task)
		{
			if (NeedCompleteParentOrChildTasks(task))
			{
				var actions = new List<ActionInfo>
				{
					new ActionInfo
					{
						Object = (ObjectBase) task.SystemInfo,
						Data = task.GetObjectId().ToString(),
						Recurrent = false,
						ThrowOnError = false,
						State = new ActionState {Action = CompleteChildTaskProcess}
					}
				};
				Context.ActionsList.AcceptedActions.SetItems(actions);
			}
		}

		/// <summary>
		/// Метод проверяет платформенные действия: есть ли привязанные к действиям
		/// связанные с завершением вложенных и родительских заданий
		/// </summary>
		/// <param name="task">Задача</param>
		private bool NeedCompleteParentOrChildTasks(Task task)
		{
			// True when any of three holds: children completion is enabled and child tasks exist;
			// group completion is enabled and child groups exist; or the parent task must be
			// completed.
			return (task.Preset.Completion.CompleteChildren && HasChildTasks(task)) ||
				   (task.Preset.Completion.CompleteTaskGroups && HasChildTaskGroups(task)) ||
				   NeedCompleteParentTask(task);
		}

		/// <summary>
		/// Проверить, нужно ли завершать родительское задание
		/// </summary>
		/// <param name="task">Задание</param>
		/// <returns>Результат проверки</returns>
		private bool NeedCompleteParentTask(Task task)
		{
			// With a loaded ParentTask, the parent's auto-completion rule decides. Otherwise the
			// raw ParentTask field of the card data is read, and any non-empty id counts as true
			// without checking that rule.
			Task parentTask = task.MainInfo.ParentTask;
			if (parentTask != null)
			{
				//у задания есть основное задание
				return MustCompleteParentTask(task.GetObjectId(), parentTask);
			}
			else
			{
				//получаем родительское задание
				Guid? parentTaskId = UserSession.CardManager.GetCardData(task.GetObjectId(), false)
					.Sections[CardTask.MainInfo.ID]
					.FirstRow.GetGuid("ParentTask");

				return parentTaskId.HasValue && parentTaskId != Guid.Empty;
			}
		}

		/// <summary>
		/// Проверить наличие вложенных заданий у задания (по списку)
		/// </summary>
		/// <param name="task">Задание</param>
		/// <returns>Результат проверки истина или ложь</returns>
		private static bool HasChildTasks(Task task)
		{
			// A missing child list means no child tasks.
			var childTaskList = task.MainInfo.ChildTaskList;
			if (childTaskList == null)
				return false;
			return childTaskList.Tasks.Count > 0;
		}

		/// <summary>
		/// Проверить наличие вложенных групп заданий у задания (по списку)
		/// </summary>
		/// <param name="task">Задание</param>
		/// <returns>Результат проверки истина или ложь</returns>
		private static bool HasChildTaskGroups(Task task)
		{
			// A missing child list means no child groups.
			var childTaskList = task.MainInfo.ChildTaskList;
			if (childTaskList == null)
				return false;
			return childTaskList.TaskGroups.Count > 0;
		}

		/// <summary>
		/// Получить список заданий для завершения
		/// </summary>
		/// <param name="task">Задание</param>
		/// <param name="taskList">Список заданий</param>
		/// <param name="taskGroupList">Список групп заданий</param>
		private void CollectTasksAndTaskGroupsToComplete(Task task, List<Task> taskList,
			List<TaskGroup> taskGroupList)
		{
			// Builds a plan of completion actions and then expands them. When the parent must
			// complete, the parent is added, along with its groups if its preset allows that.
			// withSubTasks records whether the parent's preset completes children.
			List<CompleteTaskAction> actionTasks = new List<CompleteTaskAction>();
			List<CompleteTaskGroupAction> actionGroups = new List<CompleteTaskGroupAction>();
			bool withSubTasks = false;

			// получаем информацию по текущему заданию
			Task parentTask = task.MainInfo.ParentTask;
			if (parentTask != null && MustCompleteParentTask(task.GetObjectId(), parentTask))
			{
				withSubTasks = parentTask.Preset.Completion.CompleteChildren;
				actionTasks.Add(new CompleteTaskAction(parentTask));
				if (parentTask.Preset.Completion.CompleteTaskGroups)
					actionGroups.Add(new CompleteTaskGroupAction(parentTask));
			}

			if (task.Preset.Completion.CompleteChildren)
			{
				// When the parent's preset already completes children, the current task is not
				// added as a separate action.
				if (!withSubTasks)
					actionTasks.Add(new CompleteTaskAction(task));
			}
			if (task.Preset.Completion.CompleteTaskGroups)
				actionGroups.Add(new CompleteTaskGroupAction(task));

			// Actions marked WithSubTasks expand to the whole subtree including their root, as in
			// GetSubtasks; other actions add just their task.
			foreach (var actionTask in actionTasks)
			{
				if (actionTask.WithSubTasks)
					taskList.AddRange(GetSubtasks(actionTask.Task));
				else
					taskList.Add(actionTask.Task);
			}
			// Only groups under each action's task are gathered, never the task itself.
			foreach (var actionGroup in actionGroups)
				taskGroupList.AddRange(GetSubTaskGroups(actionGroup.Task));
		}

		/// <summary>
		/// Завершение группы заданий
		/// </summary>
		/// <param name="taskGroupList">Список завершаемых групп заданий</param>
		/// <param name="notProcessedTasks">Задания, которые не могут быть завершены</param>
		private void CompleteTaskGroup(List<TaskGroup> taskGroupList, IList<Guid> notProcessedTasks)
		{
			// Groups that are already completed, or whose completion is not allowed, are skipped.
			// For the others, child tasks are completed first, then the group is moved to the
			// kind-setting state whose built-in state is Completed. The group is saved even when
			// no such state exists.
			foreach (TaskGroup taskGroup in taskGroupList)
			{
				if (!TaskGroupCanBeCompleted(taskGroup))
					continue;
				CompleteTasks(GetChildTasks(taskGroup), notProcessedTasks);
				try
				{
					var endState = taskGroup.SystemInfo.State.BuiltInState;
					if (endState != TaskGroup.CompletedState.Id)
					{
						StatesState state = StateService.GetPreferredCardKindSetting(taskGroup.SystemInfo.CardKind)
							.States.FirstOrDefault(x => x.BuiltInState == TaskGroup.CompletedState.Id);

						if (state != null)
						{
							Context.GetService<IStateService>().ChangeState(taskGroup, state);
						}

						Context.SaveObject(taskGroup);
					}
				}
				catch
				{
					// The group is recorded only if it is locked and not already listed, as in
					// AddToNotProcessed.
					AddToNotProcessed(taskGroup, notProcessedTasks);
				}
			}
		}

		/// <summary>
		/// Завершение заданий
		/// </summary>
		/// <param name="taskList">Список заданий отправляемых на завершения</param>
		/// <param name="notProcessedTasks">Задания которые не завершены</param>
		private void CompleteTasks(List<Task> taskList, IList<Guid> notProcessedTasks)
		{
			// Each completable task is handed to CompleteTask, which yields its target built-in
			// state. That state is mapped to the matching state in the task's preferred kind
			// setting, and the task is changed and saved only when its current state differs.
			foreach (Task task in taskList)
			{
				try
				{
					if (TaskCanBeCompleted(task))
					{
						BuiltInState endState = CompleteTask(task, null);
						if (endState == null)
						{
							// A null end state records the id directly, without the duplicate or
							// lock checks that AddToNotProcessed applies.
							notProcessedTasks.Add(Context.GetObjectRef(task).Id);
							continue;
						}

						StatesState state = StateService.GetPreferredCardKindSetting(task.SystemInfo.CardKind)
							.States.FirstOrDefault(x => x.BuiltInState == endState.Id);
						if (task.SystemInfo.State != state)
						{
							//Принудительно контролируем возможность установки состояния
							if (!StateService.IsOperationAllowedFull(Task.CompleteOperation, task))
								throw ServiceError.OperationAccessDenied(Task.CompleteOperation.LocalizedName);

							Context.GetService<IStateService>().ChangeState(task, state);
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

		/// <summary>
		/// Возвращает родительское задание для группы заданий если это группа заданий создана
		///													при помощи функционала гнездования
		/// </summary>
		/// <param name="taskGroup">Группа заданий</param>
		private Task GetTaskGroupParentTask(TaskGroup taskGroup)
		{
			// Scans the group's references for task cards, preferring CardHardlink over Card when
			// it is non-empty. Returns the first loaded task whose child list contains this group,
			// or null if there is none. Null references are skipped by the ?. check.
			var taskGroupId = taskGroup.GetObjectId();
			if (taskGroup.MainInfo.ReferenceList != null)
			{
				foreach (ReferenceListReference reference in taskGroup.MainInfo.ReferenceList.References)
				{
					if (reference?.CardType != CardTask.ID)
						continue;
					var id = (reference.CardHardlink != Guid.Empty) ? reference.CardHardlink : reference.Card;
					if (id != Guid.Empty)
					{
						Task task = Context.GetObject<Task>(id);
						if (task?.MainInfo.ChildTaskList != null)
						{
							if (task.MainInfo.ChildTaskList.TaskGroups.Any(tg => tg.TaskGroupId == taskGroupId))
								return task;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Должно ли быть завершено родительское задание
		/// </summary>
		/// <param name="cardId">Идентификатор карточки которую отправили на завершение</param>
		/// <param name="parentTask">Родительские задания</param>
		/// <returns>Результат проверки истина или ложь</returns>
		private static bool MustCompleteParentTask(Guid cardId, Task parentTask)
		{
			// AfterCompletionAnyChildren always gives true. AfterCompletionAllChildren gives true
			// only when every other child is done. Any other type gives false.
			TaskAutoCompletionType complationType = parentTask.Preset.Completion.AutoCompletionType;
			return complationType == TaskAutoCompletionType.AfterCompletionAnyChildren ||
				   (complationType == TaskAutoCompletionType.AfterCompletionAllChildren &&
					// или если тип завершения равен всем вложенным заданиям,
					// то нужно чтобы вложенные задания были завершены
					OtherChildTasksCompleted(cardId, parentTask));
		}

		/// <summary>
		/// Проверяет что остальные вложенные задания завершены
		/// </summary>
		/// <param name="cardId">Идентификатор карточки которую отправили на завершение</param>
		/// <param name="parentTask">Родительское задание</param>
		private static bool OtherChildTasksCompleted(Guid cardId, Task parentTask)
		{
			// cardId is excluded so the card being completed counts as done. For example, with
			// children T1 completed, T2 equal to cardId, and group G1 open, the result is false.
			// parentTask is expected to have a child list.
			bool result = true;

			var tasks = parentTask.MainInfo.ChildTaskList.Tasks.Select(x => x.Task);
			foreach (Task task in tasks)
			{
				if (!TaskCompleted(task) && task.GetObjectId() != cardId)
				{
					result = false;
					break;
				}
			}

			var taskGroups = parentTask.MainInfo.ChildTaskList.TaskGroups.Select(x => x.TaskGroup);
			foreach (var taskGroup in taskGroups)
			{
				if (!TaskGroupCompleted(taskGroup) && taskGroup.GetObjectId() != cardId)
				{
					result = false;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Признак того, что группа заданий завершена.
		/// </summary>
		private static bool TaskGroupCompleted(TaskGroup taskGroup)
		{
			// A group counts as completed only in the Completed built-in state.
			return taskGroup.SystemInfo.State.BuiltInState == TaskGroup.CompletedState.Id;
		}

		/// <summary>
		/// Признак того, что группа заданий может быть завершена пользователем.
		/// </summary>
		private bool TaskGroupCanBeCompleted(TaskGroup taskGroup)
		{
			// Requires both that the group is not yet completed and that the state service allows
			// the complete operation.
			return !TaskGroupCompleted(taskGroup) && StateService.IsOperationAllowed(TaskGroup.CompleteOperation, taskGroup);
		}

		/// <summary>
		/// Признак того, что задание завершено.
		/// </summary>
		private static bool TaskCompleted(Task task)
		{
			var builtInState = task.SystemInfo.State.BuiltInState;
			// Both the Completed and the Acceptance built-in states count as completed for a task.
			return builtInState == Task.CompletedState.Id || builtInState == Task.AcceptanceState.Id;
		}

		/// <summary>
		/// Признак того, что задание может быть завершено пользователем.
		/// </summary>
		private bool TaskCanBeCompleted(Task task)
		{
			// An already completed task is never completed again, which lets overlapping collected
			// lists pass through harmlessly.
			return !TaskCompleted(task) && StateService.IsOperationAllowed(Task.CompleteOperation, task);
		}


		/// <summary>
		/// Получить дочерние задания
		/// </summary>
		private static List<Task> GetChildTasks(Task task)
		{
			// Never returns null. A missing list gives an empty list, and entries with no loaded
			// Task are dropped.
			return task.MainInfo.ChildTaskList?.Tasks
					.Where(t => t?.Task != null)
					.Select(t => t.Task)
					.ToList() ?? new List<Task>();
		}

		/// <summary>
		/// Получить дочернии задания
		/// </summary>
		private static List<Task> GetChildTasks(TaskGroup taskGroup)
		{
			// Same rules as the task overload, applied to the group's TaskList.
			return taskGroup.MainInfo.TaskList?.Tasks
					.Where(t => t?.Task != null)
					.Select(t => t.Task)
					.ToList() ?? new List<Task>();
		}

		/// <summary>
		/// Получить дочерние группы заданий
		/// </summary>
		private static List<TaskGroup> GetChildTaskGroups(Task task)
		{
			// Same rules, for the task groups in the task's child list.
			return task.MainInfo.ChildTaskList?.TaskGroups
					.Where(t => t?.TaskGroup != null)
					.Select(t => t.TaskGroup)
					.ToList() ?? new List<TaskGroup>();
		}

		/// <summary>
		/// Добавить к не обработанным
		/// </summary>
		/// <param name="card">Карточка</param>
		/// <param name="notProcessedTasks">Список не обрабатываемых карточек</param>
		private bool AddToNotProcessed(BaseCard card, IList<Guid> notProcessedTasks)
		{
			// Adds the card's id only when it is not already listed and the card's lock status is
			// anything but Unlocked, and returns whether it was added. Any error during the lookup
			// is traced and yields false.
			bool result = false;
			try
			{
				var cardId = Context.GetObjectRef(card).Id;
				if (!notProcessedTasks.Contains(cardId) && Context.GetObjectLockInfo(card).Status != ObjectLockStatus.Unlocked)
				{
					notProcessedTasks.Add(cardId);
					result = true;
				}
			}
			catch (Exception e)
			{
				Trace.TraceError(e.ToString());
			}
			return result;
		}
	}
}
