using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Методы для работы с задачами.
	/// </summary>
	/// <seealso href="PlatformObjectModel~CalleFen.BackOffice.ObjectModel.Services.ITaskService.html">Интерфейс сервиса.</seealso>
	/// <seealso href="PlatformObjectModel~CalleFen.BackOffice.ObjectModel.Services.ServiceFactory.html">Фабрика сервисов</seealso>
	internal sealed partial class TaskService : ContextService, ITaskService
	{
		#region Public methods

		#region Reglament Methods

		#region AcceptTask()

		/// <summary>
		/// Принять работу.
		/// </summary>
		/// <param name="task">Задача.</param>
		public void AcceptTask(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (!StateService.IsOperationAllowedFull(Task.AcceptOperation, task))
				throw ServiceError.OperationAccessDenied(Task.AcceptOperation.LocalizedName);

			// Accepting the work sets the progress to 100% and logs it. The task state is not
			// changed here.
			task.MainInfo.PercentCompleted = 100;

			// Лог
			var logItemDetails = new LogItemDetailsCollection();
			logItemDetails.Add(LocalizationManager.GetLibraryId(), "TaskService_TaskComplete",
				new string[] { CurrentUser.DisplayName, task.MainInfo.Name });
			LogService.AddLogMessage(task, Task.AcceptOperation, logItemDetails);
		}

		#endregion AcceptTask()

		#region AddSelectedPerformer()

		/// <summary>
		/// Добавить сотрудника в коллекцию "Ответственные за выполнение".
		/// </summary>
		/// <param name="mainInfo">Основные реквизиты.</param>
		/// <param name="employee">Сотрудник.</param>
		/// <returns>Ответственный за выполнение.</returns>
		public TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffEmployee employee)
		{
			if (mainInfo == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(mainInfo));
			if (employee == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(employee));

			var selectedPerformer = new TaskSelectedPerformer() { Employee = employee };
			mainInfo.SelectedPerformers.Add(selectedPerformer);

			return selectedPerformer;
		}

		/// <summary>
		/// Добавить подразделение в коллекцию "Ответственные за выполнение".
		/// </summary>
		/// <param name="mainInfo">Основные реквизиты.</param>
		/// <param name="unit">Подразделение.</param>
		/// <returns>Ответственный за выполнение.</returns>
		public TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffUnit unit)
		{
			if (mainInfo == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(mainInfo));
			if (unit == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(unit));

			var selectedPerformer = new TaskSelectedPerformer() { Unit = unit };
			mainInfo.SelectedPerformers.Add(selectedPerformer);

			return selectedPerformer;
		}

		/// <summary>
		/// Добавить группу в коллекцию "Ответственные за выполнение".
		/// </summary>
		/// <param name="mainInfo">Основные реквизиты.</param>
		/// <param name="group">Группа.</param>
		/// <returns>Ответственный за выполнение.</returns>
		public TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffGroup group)
		{
			if (mainInfo == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(mainInfo));
			if (group == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(group));

			var selectedPerformer = new TaskSelectedPerformer() { Group = group };
			mainInfo.SelectedPerformers.Add(selectedPerformer);

			return selectedPerformer;
		}

		/// <summary>
		/// Добавить должность в коллекцию "Ответственные за выполнение".
		/// </summary>
		/// <param name="mainInfo">Основные реквизиты.</param>
		/// <param name="role">Должность.</param>
		/// <returns>Ответственный за выполнение.</returns>
		public TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffRole role)
		{
			if (mainInfo == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(mainInfo));
			if (role == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(role));

			var selectedPerformer = new TaskSelectedPerformer() { Role = role };
			mainInfo.SelectedPerformers.Add(selectedPerformer);

			return selectedPerformer;
		}

		/// <summary>
		/// Добавить "Ответственного за выполнение" в коллекцию "Ответственные за выполнение".
		/// </summary>
		/// <param name="mainInfo">Основные реквизиты.</param>
		/// <param name="searchWordId">Ссылка на поисковое слово.</param>
		/// <returns>Ответственный за выполнение.</returns>
		public TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, Guid searchWordId)
		{
			if (mainInfo == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(mainInfo));
			// An empty Guid is treated as a missing argument.
			if (searchWordId == Guid.Empty)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(searchWordId));

			var selectedPerformer = new TaskSelectedPerformer() { SearchWord = searchWordId };
			mainInfo.SelectedPerformers.Add(selectedPerformer);

			return selectedPerformer;
		}

		#endregion AddSelectedPerformer()

		#region AddPerformer()

		/// <summary>
		/// Добавить исполнителя.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="performer">Сотрудник, которого нужно добавить в коллекцию исполнителей.</param>
		public void AddPerformer(Task task, StaffEmployee performer)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));
			if (performer == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(performer));

			task.MainInfo.Performers.Add(new TaskPerformer { Employee = performer });
		}

		#endregion AddPerformer()

		#region AddComment()

		/// <summary>
		/// Добавить комментарий.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="author">Автор комментария.</param>
		/// <param name="text">Текст.</param>
		/// <returns>Комментарий.</returns>
		public TaskComment AddComment(Task task, StaffEmployee author, string text)
		{
			return AddComment(task, author, text, DateTime.Now);
		}

		#endregion AddComment()

		#region AddComment()

		/// <summary>
		/// Добавить комментарий.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="author">Автор комментария.</param>
		/// <param name="text">Текст.</param>
		/// <param name="creationDate">Дата создания.</param>
		/// <returns>Комментарий.</returns>
		public TaskComment AddComment(Task task, StaffEmployee author, string text, DateTime creationDate)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));
			if (author == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(author));
			// Empty text is rejected the same way as null text.
			if (string.IsNullOrEmpty(text))
				throw CalleFen.Platform.Error.ArgumentNull(nameof(text));

			if (!StateService.IsOperationAllowedFull(Task.AddCommentOperation, task))
				throw ServiceError.OperationAccessDenied(Task.AddCommentOperation.LocalizedName);

			var comment = new TaskComment { Author = author, CreationDate = creationDate, Content = text };
			task.Comments.Add(comment);

			var logItemDetails = new LogItemDetailsCollection();
			logItemDetails.Add(LocalizationManager.GetLibraryId(), "TaskService_AddComment", text, task.MainInfo.Name);
			LogService.AddLogMessage(task, Task.AddCommentOperation, logItemDetails);

			return comment;
		}

		#endregion AddComment()

		#region UpdateComment()

		/// <summary>
		/// Обновить комментарий.
		/// </summary>
		/// <param name="comment">Редактируемый комментарий.</param>
		/// <param name="text">Новый текст комментария.</param>
		public void UpdateComment(TaskComment comment, string text)
		{
			if (comment == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(comment));
			if (string.IsNullOrEmpty(text))
				throw CalleFen.Platform.Error.ArgumentNull(nameof(text));
			
			// Editing needs the right to edit any comment. Without it, the author may still edit a
			// comment of his own if he has the right to edit his own comments.
			if (!StateService.IsOperationAllowedFull(Task.ModifyAnyCommentOperation, comment.GetParent<Task>()))
			{
				if (!(comment.Author == StaffService.GetCurrentEmployee() &&
					StateService.IsOperationAllowedFull(Task.ModifyOwnCommentOperation, comment.GetParent<Task>())))
				{
					throw ServiceError.OperationAccessDenied(Task.ModifyAnyCommentOperation.LocalizedName);
				}
			}

			string oldComment = comment.Content;
			// Editing resets the creation date to now, so the comment then shows the time of its
			// last edit.
			comment.CreationDate = DateTime.Now;
			comment.Content = text;

			var parent = comment.GetParent<Task>();
			// The log operation shows whose comment was changed, not which right allowed the
			// change.
			BuiltInOperation operation = (comment.Author == StaffService.GetCurrentEmployee()) 
				? Task.ModifyOwnCommentOperation 
				: Task.ModifyAnyCommentOperation;

			var details = new LogItemDetailsCollection();
			details.Add(LocalizationManager.GetLibraryId(), "TaskService_CommentEdited", oldComment, comment.Content);
			LogService.AddLogMessage(parent, operation, details);
		}

		#endregion UpdateComment()

		#region RemoveComment()

		/// <summary>
		/// Удалить комментарий.
		/// </summary>
		/// <param name="comment">Удаляемый комментарий.</param>
		public void RemoveComment(TaskComment comment)
		{
			if (comment == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(comment));

			var parent = comment.GetParent<Task>();
			if (!StateService.IsOperationAllowedFull(Task.ModifyAnyCommentOperation, comment.GetParent<Task>()))
			{
				if (!(comment.Author == StaffService.GetCurrentEmployee() &&
					StateService.IsOperationAllowedFull(Task.ModifyOwnCommentOperation, comment.GetParent<Task>())))
				{
					throw ServiceError.OperationAccessDenied(Task.ModifyAnyCommentOperation.LocalizedName);
				}
			}

			// The comment's text is still read after it is removed, to write the log entry.
			parent.Comments.Remove(comment);

			BuiltInOperation operation = (comment.Author == StaffService.GetCurrentEmployee())
				? Task.ModifyOwnCommentOperation
				: Task.ModifyAnyCommentOperation;

			var details = new LogItemDetailsCollection();
			details.Add(LocalizationManager.GetLibraryId(), "TaskService_CommentRemoved", comment.Content);
			LogService.AddLogMessage(parent, operation, details);
		}

		#endregion RemoveComment()
		#endregion Reglament Methods
		
		#region Get methods

		#region GetSelectedPerformers()

		/// <summary>
		/// Получить "Ответственных за выполнение".
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <returns>Коллекция "Ответственных за выполнение".</returns>
		public IEnumerable<StaffEmployee> GetSelectedPerformers(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			return GetPerformers(task);
		}

		#endregion GetSelectedPerformers()

		#endregion Get methods

		#region Delegated Task

		#region CompleteTask(Task task, string comments, StaffEmployee completedUser)

		/// <summary>
		/// Выполнить задачу.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="comments">Комментарии к выполнению.</param>
		/// <param name="completedUser">Сотрудник который выполнил задачу выполнил.</param>
		/// <returns>Состояние, в которое был переведён документ.</returns>
		public BuiltInState CompleteTask(Task task, string comments, StaffEmployee completedUser)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (completedUser == null)
				throw ServiceError.ArgumentNull(nameof(completedUser));

			BuiltInState state = null;

			// When a delegation still waits to be returned, finishing goes back up the chain to
			// the delegating performer instead of closing the task, unless no delegated performer
			// is found.
			if (NeedAnyDelegateReturnTask(task.Delegates))
			{
				// A null delegate means there is nobody to return the task to, so the task is
				// settled as if it had no delegation, but the controller fields are left as they
				// are.
				TaskDelegate currDelegate = GetDelegatedPerformer(task);

				if (currDelegate == null)
				{
					if (task.MainInfo.RequiresAcceptance)
					{
						if (CompletedByController(task, completedUser))
							state = Task.CompletedState;
						else
							state = Task.AcceptanceState;
					}
					else
						state = Task.CompletedState;
				}
				else
				{
					// Делегирование
					task.MainInfo.CompletedUser = completedUser;
					task.Preset.AllowDelegateManual = GetAllowDelegateManual(task);
					// The delegate and its hierarchy are marked as returned before the performers
					// change, so a later call does not find the same delegate waiting again.
					MarkDelegateHierarchyAsReturn(new List<TaskDelegate> { currDelegate });

					// Очистка текущих исполнителей
					task.CurrentPerformers.Clear();
					task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = currDelegate.Performer });

					state = Task.ReturnFromTheDelegationState;
					task.MainInfo.CreateMessages = true;
				}
			}
			else
			{
				if (task.MainInfo.RequiresAcceptance)
				{
					// When the controller completes the task himself, acceptance is dropped and
					// the controller and control date are cleared, so no acceptance step follows.
					if (CompletedByController(task, completedUser))
					{
						task.MainInfo.Controller = null;
						task.MainInfo.ControlDate = null;
						task.MainInfo.RequiresAcceptance = false;
						state = Task.CompletedState;
					}
					else
					{
						state = Task.AcceptanceState;
					}
				}
				else
				{
					state = Task.CompletedState;
				}
			}

			// Only Completed and Acceptance count as finished work; the delegation return is not,
			// so the end date, overdue flag and child tasks are set only for those two outcomes.
			bool isCompletedOrAccepted = state != null && (state.Id == Task.CompletedState.Id || state.Id == Task.AcceptanceState.Id);
			CompleteTaskUpdateFields(task, completedUser, isCompletedOrAccepted);

			// The actual start date is kept if it is already set. It is filled here only when the
			// task is completed without having been started.
			if (task.MainInfo.StartDateActual == null)
			{
				task.MainInfo.StartDateActual = DateTime.Now;
			}

			if (isCompletedOrAccepted)
			{
				// The actual end date is written only if it is empty, so a repeated completion
				// keeps the first end time. TakeTaskToRework clears it for this reason.
				if (task.MainInfo.EndDateActual == null)
				{
					task.MainInfo.EndDateActual = DateTime.Now;
				}

				if (task.MainInfo.EndDate != null)
				{
					// A task with no planned end date is never marked overdue. Example: planned
					// 10:00, actual 10:05 gives true.
					task.MainInfo.IsOverdue = task.MainInfo.EndDateActual > task.MainInfo.EndDate;
				}

				CompleteAlsoChildTasks(task);
			}

			if (state != null)
			{
				string itemFormat = null;
				string[] itemArgs = null;

				// The states are compared by reference here, while isCompletedOrAccepted compares
				// them by Id.
				if (state == Task.CompletedState)
				{
					itemFormat = nameof(Resources.TaskService_TaskComplete);
					itemArgs = new[] { completedUser.DisplayName, task.MainInfo.Name };
				}
				else if (state == Task.ReturnFromTheDelegationState)
				{
					itemFormat = nameof(Resources.TaskService_TaskReturnFromDelegation);
					itemArgs = new[] { task.MainInfo.Name, task.CurrentPerformers[0].Employee.DisplayName };
				}
				else if (state == Task.AcceptanceState)
				{
					itemFormat = nameof(Resources.TaskService_TaskAccept);
					itemArgs = new[] { task.MainInfo.Name };
				}

				if (state == Task.CompletedState)
				{
					// Если задача завершается, то прогресс выполнения 100%
					task.MainInfo.PercentCompleted = 100;
				}

				var logItemDetails = new LogItemDetailsCollection();
				var handle = LocalizationManager.GetLibraryId();
				// If the state matched none of the branches, only the comment (if any) is logged,
				// with no template text.
				if (!string.IsNullOrEmpty(itemFormat))
				{					
					logItemDetails.Add(handle, itemFormat, itemArgs);
				}
				if (!string.IsNullOrEmpty(comments))
				{
					logItemDetails.Add(handle, "Comment", comments);
				}

				// All outcomes are logged under the complete operation, including the return from
				// delegation and the move to acceptance.
				LogService.AddLogMessage(task, Task.CompleteOperation, logItemDetails);
			}
			return state;
		}

		#endregion CompleteTask(Task task, string comments, StaffEmployee completedUser)

		#region CompleteTask(Task task, string comments)

		/// <summary>
		/// Выполнить задачу.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="comments">Комментарии к выполнению.</param>
		/// <returns>Состояние, в которое был переведён документ.</returns>
		public BuiltInState CompleteTask(Task task, string comments)
		{
			// The current user is recorded as the one who completed the task.
			return CompleteTask(task, comments, CurrentUser);
		}

		#endregion CompleteTask(Task task, string comments)
		
		#region DeferTask()

		/// <summary>
		/// Отложить задачу.
		/// </summary>
		/// <param name="task">Задача, которую необходимо отложить.</param>
		public void DeferTask(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (!StateService.IsOperationAllowedFull(Task.DeferOperation, task))
				throw ServiceError.OperationAccessDenied(Task.DeferOperation.LocalizedName);

			// Лог
			var logItemDetails = new LogItemDetailsCollection();
			logItemDetails.Add(LocalizationManager.GetLibraryId(), "TaskService_DeferTask", CurrentUser.DisplayName, task.MainInfo.Name);
			LogService.AddLogMessage(task, Task.DeferOperation, logItemDetails);
		}

		#endregion DeferTask()

		#region DoNotTakeToWorkTask()

		/// <summary>
		/// Не выполнять (обработать) задачу.
		/// </summary>
		/// <param name="task">Задача, которую необходимо не выполнять (обработать).</param>
		public BuiltInState DoNotTakeToWorkTask(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (!StateService.IsOperationAllowedFull(Task.DontTakeToWorkOperation, task))
				throw ServiceError.OperationAccessDenied(Task.DontTakeToWorkOperation.LocalizedName);

			BuiltInState state = null;

			// The stack is filled with every delegate of the hierarchy. LastOrDefault picks from
			// that enumeration order, so a change to FillAllDelegates changes which delegate is
			// chosen.
			Stack<TaskDelegate> taskDelegates = new Stack<TaskDelegate>();
			FillAllDelegates(task.Delegates, taskDelegates);

			TaskDelegate lastDelegate = taskDelegates.LastOrDefault(item => item.Reason == TaskDelegateReason.Delegation);

			// With no manual delegation the task goes back to Started, and every main performer
			// becomes a current performer again.
			if (lastDelegate == null)
			{
				state = Task.StartedState;

				// Очистка текущих исполнителей
				task.CurrentPerformers.Clear();
				foreach (var performer in task.MainInfo.Performers)
				{
					task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = performer.Employee });
				}
			}
			else if (!lastDelegate.Returned)
			{
				// An open manual delegation keeps the task Delegated. An automatic delegate, if
				// there is one, is undone: its performer is restored and its record is taken out
				// of the parent collection.
				state = Task.DelegatedState;

				lastDelegate = taskDelegates.LastOrDefault(item => item.Reason == TaskDelegateReason.Automatic);
				if (lastDelegate != null)
				{
					task.CurrentPerformers.Clear();
					task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = lastDelegate.Performer });
					var collection = lastDelegate.GetParent<ObjectCollection<TaskDelegate>>();
					// The entry is removed only when it is still in its parent collection, so an
					// entry that is already gone causes no error.
					if (collection != null && collection.Contains(lastDelegate))
					{
						collection.Remove(lastDelegate);
					}
				}
			}
			else
			{
				// If the last manual delegation was already returned, the task stays in the
				// return-from-delegation state.
				state = Task.ReturnFromTheDelegationState;
			}

			// Лог
			var logItemDetails = new LogItemDetailsCollection();
			logItemDetails.Add(LocalizationManager.GetLibraryId(), "TaskService_DoNotTakeToWorkTask", CurrentUser.DisplayName, task.MainInfo.Name);
			LogService.AddLogMessage(task, Task.DontTakeToWorkOperation, logItemDetails);

			return state;
		}

		#endregion DoNotTakeToWorkTask()

		#region ChangeTask()

		/// <summary>
		/// Изменить задачу.
		/// </summary>
		/// <param name="task">Задача, которую надо изменить.</param>
		public void ChangeTask(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (!StateService.IsOperationAllowedFull(Task.ChangeOperation, task))
				throw ServiceError.OperationAccessDenied(Task.ChangeOperation.LocalizedName);

			// Лог
			var logItemDetails = new LogItemDetailsCollection();
			logItemDetails.Add(LocalizationManager.GetLibraryId(), "TaskService_ChangeTask", task.MainInfo.Name);
			LogService.AddLogMessage(task, Task.ChangeOperation, logItemDetails);
		}

		#endregion ChangeTask()

		#region TakeTaskToRework()

		/// <summary>
		/// Подготовить задачу к перепланированию срока выполнения.
		/// </summary>
		/// <param name="task">Задача, для которой необходимо перепланировать срок.</param>
		public void TakeTaskToRework(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (!StateService.IsOperationAllowedFull(Task.TakeToReworkOperation, task))
				throw ServiceError.OperationAccessDenied(Task.TakeToReworkOperation.LocalizedName);

			task.MainInfo.EndDateActual = null;

			// Лог
			var logItemDetails = new LogItemDetailsCollection();
			logItemDetails.Add(LocalizationManager.GetLibraryId(), "TaskService_TaskTakeToRework", CurrentUser.DisplayName, task.MainInfo.Name);
			LogService.AddLogMessage(task, Task.TakeToReworkOperation, logItemDetails);
		}

		#endregion TakeTaskToRework()
		#endregion Delegated Task

		#region Реквизиты завершения

		#region AddTaskCompletionOption()
		/// <summary>
		/// Добавить вариант выполнения задачи.
		/// </summary>
		/// <param name="task">Задача, для которой необходимо добавить вариант выполнения.</param>
		/// <param name="name">Наименование варианта выполнения.</param>
		/// <param name="fileId">Файл для отображения пиктограммы.</param>
		/// <param name="value">Значение варианта выполнения.</param>
		/// <param name="operation">Производимая операция.</param>
		/// <returns>Вариант выполнения задачи.</returns>
		public TaskCompletionOption AddTaskCompletionOption(Task task, string name, Guid fileId, int value, StatesOperation operation)
		{
			if (task == null)
			{
				throw ServiceError.ArgumentNull(nameof(task));
			}
			if (String.IsNullOrWhiteSpace(name))
			{
				throw ServiceError.ArgumentNull(nameof(name));
			}

			var result = new TaskCompletionOption();
			result.Name = name;
			result.IconFileId = fileId;
			result.Value = value;
			result.Operation = operation;
			task.Preset.Completion.CompletionOptions.Add(result);

			return result;
		}
		#endregion AddTaskCompletionOption()

		#region AddTaskCompletionAdditionalOption()
		/// <summary>
		/// Добавить дополнительное поле завершения задачи.
		/// </summary>
		/// <param name="task">Задача, для которой необходимо добавить вариант выполнения.</param>
		/// <param name="completionParameter">Параметр завершения.</param>
		/// <param name="sectionId">Идентификатор секции.</param>
		/// <param name="field">Поле.</param>
		/// <param name="required">Обязательное поле.</param>
		/// <param name="showDialog">Отображать окно при выборе.</param>
		/// <returns>Информация об отображении доп. полей в процессе завершения задачи.</returns>
		public TaskCompletionAdditionalOption AddTaskCompletionAdditionalOption(Task task, TaskCompletionParameter completionParameter,
			Guid sectionId, string field, bool required, bool? showDialog)
		{
			if (task == null)
			{
				throw ServiceError.ArgumentNull(nameof(task));
			}
			if (completionParameter == null)
			{
				throw ServiceError.ArgumentNull(nameof(completionParameter));
			}
			if (sectionId == Guid.Empty)
			{
				throw ServiceError.ArgumentOutOfRange(nameof(sectionId));
			}
			if (String.IsNullOrWhiteSpace(field))
			{
				throw ServiceError.ArgumentOutOfRange(nameof(field));
			}

			var result = completionParameter.AddOption(sectionId, field, required, showDialog);

			// The option is matched by value and by a case-sensitive name. If no option in the
			// task's preset matches, an error is thrown; by then AddOption has already been called
			// on completionParameter.
			var item = task.Preset.Completion.CompletionOptions
				.FirstOrDefault(completionOption => completionOption.Value == completionParameter.Value && completionOption.Name.Equals(completionParameter.Name, StringComparison.Ordinal));
			if (item != null)
			{
				item.AdditionalFields.Add(result.ToAdditionalField());
			}
			else
			{
				throw ServiceError.InvalidOperation("Completion option not found in card task");
			}

			return result;
		}
		#endregion AddTaskCompletionAdditionalOption()

		#region AddTaskCompletionAdditionalField()
		/// <summary>
		/// Добавить дополнительное поле для варианта завершения задачи.
		/// </summary>
		/// <param name="task">Задача, для которой необходимо добавить вариант выполнения.</param>
		/// <param name="completionOption">Вариант завершения задачи.</param>
		/// <param name="sectionId">Идентификатор секции.</param>
		/// <param name="field">Поле.</param>
		/// <param name="required">Обязательное поле.</param>
		/// <param name="showDialog">Отображать окно при выборе.</param>
		/// <returns>Информация об отображении доп. полей в процессе завершения задачи.</returns>
		public TaskCompletionOptionAdditionalField AddTaskCompletionAdditionalField(Task task, TaskCompletionOption completionOption,
			Guid sectionId, string field, bool required, TaskCompletionOptionAdditionalFieldShowDialog showDialog)
		{
			if (task == null)
			{
				throw ServiceError.ArgumentNull(nameof(task));
			}
			if (completionOption == null)
			{
				throw ServiceError.ArgumentNull(nameof(completionOption));
			}
			if (sectionId == Guid.Empty)
			{
				throw ServiceError.ArgumentOutOfRange(nameof(sectionId));
			}
			if (String.IsNullOrWhiteSpace(field))
			{
				throw ServiceError.ArgumentOutOfRange(nameof(field));
			}

			var result = new TaskCompletionOptionAdditionalField();
			result.SectionId = sectionId;
			result.Field = field;
			result.Required = required;
			result.ShowDialog = showDialog;
			completionOption.AdditionalFields.Add(result);

			return result;
		}
		#endregion AddTaskCompletionAdditionalField()

		#region SetTaskCompletionResult()
		/// <summary>
		/// Задать результат завершения задачи.
		/// </summary>
		/// <param name="task">Задача, завершения которой устанавливается.</param>
		/// <param name="completionParameter">Параметр завершения.</param>
		public void SetTaskCompletionResult(Task task, TaskCompletionParameter completionParameter)
		{
			if (task == null)
			{
				throw ServiceError.ArgumentNull(nameof(task));
			}
			if (completionParameter == null)
			{
				throw ServiceError.ArgumentNull(nameof(completionParameter));
			}

			// If the completion parameter has the same name as the card kind's settings, the
			// stored result is left as it is.
			if (task.SystemInfo.CardKind != null)
			{
				var kindSettings = GetKindSettings(task.SystemInfo.CardKind);
				if (kindSettings != null && completionParameter.Name.Equals(kindSettings.Name))
				{
					return;
				}
			}

			// The option is looked up by value only. If no option matches, the completion result
			// is set to null.
			task.MainInfo.CompletionResult = task.Preset.Completion.CompletionOptions
				.FirstOrDefault(option => option.Value == completionParameter.Value);
		}
		#endregion SetTaskCompletionResult()

		#endregion Реквизиты завершения

		#region Mail Notification Info

		#region GetTaskCompletionMailNotificationInfo()
		/// <summary>
		/// Получить информацию для уведомления о выполнении задачи.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="taskCardUrl">Строка, однозначно задающая расположение карточки задачи.</param>
		/// <returns>Информация для уведомления о выполнении задачи.</returns>
		public MailNotificationInfo GetTaskCompletionMailNotificationInfo(Task task, string taskCardUrl)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (string.IsNullOrWhiteSpace(taskCardUrl))
				throw CalleFen.Platform.Error.ArgumentNull(nameof(taskCardUrl));

			// Each notice requires its own state and the needed people; a missing author e-mail is
			// reported as a null argument.
			if (task.SystemInfo.State.BuiltInState != Task.CompletedState.Id)
				throw CalleFen.Platform.Error.NotSupported("Task not in completed state.");

			if (task.MainInfo.Author == null)
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.Author");
			
			if (string.IsNullOrWhiteSpace(task.MainInfo.Author.Email))
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.Author.Email");

			if (task.MainInfo.CompletedUser == null)
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.CompletedUser");

			// If the author is not an employee of the current server, no notice is made and null
			// is returned.
			if (!this.StaffService.IsEmployeeFromCurrentServer(task.MainInfo.Author))
				return null;

			return this.CreateMailNotificationInfo(
				task,
				task.MainInfo.Author,
				String.Format(Resources.TaskService_CompletionMailNotificationInfo, task.MainInfo.Name),
				taskCardUrl,
				BeautifulMailType.Completion);
		}
		#endregion GetTaskCompletionMailNotificationInfo()

		#region GetTaskRejectionMailNotificationInfo()
		/// <summary>
		/// Получить информацию для уведомления об отклонении задачи.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="taskCardUrl">Строка, однозначно задающая расположение карточки задачи.</param>
		/// <returns>Информация для уведомления об отклонении задачи.</returns>
		public MailNotificationInfo GetTaskRejectionMailNotificationInfo(Task task, string taskCardUrl)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (string.IsNullOrWhiteSpace(taskCardUrl))
				throw CalleFen.Platform.Error.ArgumentNull(nameof(taskCardUrl));

			if (task.SystemInfo.State.BuiltInState != Task.RejectedState.Id)
				throw CalleFen.Platform.Error.NotSupported("Task not in rejected state.");

			if (task.MainInfo.Author == null)
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.Author");

			if (string.IsNullOrWhiteSpace(task.MainInfo.Author.Email))
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.Author.Email");

			if (task.MainInfo.RejectedUser == null)
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.RejectedUser");

			if (!this.StaffService.IsEmployeeFromCurrentServer(task.MainInfo.Author))
				return null;

			return this.CreateMailNotificationInfo(
				task,
				task.MainInfo.Author,
				String.Format(Resources.TaskService_RejectionMailNotificationInfo, task.MainInfo.Name),
				taskCardUrl,
				BeautifulMailType.Rejection);
		}
		#endregion GetTaskRejectionMailNotificationInfo()

		#region GetTaskAcceptanceMailNotificationInfo()
		/// <summary>
		/// Получить информацию для уведомления о принятии работы.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="taskCardUrl">Строка, однозначно задающая расположение карточки задачи.</param>
		/// <returns>Информация для уведомления о принятии работы.</returns>
		public MailNotificationInfo GetTaskAcceptanceMailNotificationInfo(Task task, string taskCardUrl)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (string.IsNullOrWhiteSpace(taskCardUrl))
				throw CalleFen.Platform.Error.ArgumentNull(nameof(taskCardUrl));

			if (task.SystemInfo.State.BuiltInState != Task.AcceptanceState.Id)
				throw CalleFen.Platform.Error.NotSupported("Task not in acceptance state.");

			// A controller is optional, but a controller who is set must have an e-mail address.
			if (task.MainInfo.Controller != null && string.IsNullOrWhiteSpace(task.MainInfo.Controller.Email))
				throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.Controller.Email");

			// Server membership is checked for the author, but the notice is sent to the
			// controller or to the responsible performer.
			if (!this.StaffService.IsEmployeeFromCurrentServer(task.MainInfo.Author))
				return null;

			StaffEmployee resposibleTaskPerformer = null;
			if (task.MainInfo.Controller != null)
			{
				resposibleTaskPerformer = task.MainInfo.Controller;
			}
			else
			{
				// Without a controller, the notice goes to the responsible performer. That
				// performer must be set, or an error is thrown.
				if (task.MainInfo.ResponsibleTaskPerformerId == Guid.Empty)
					throw CalleFen.Platform.Error.ArgumentNull("task.MainInfo.ResponsibleTaskPerformerId");

				resposibleTaskPerformer = Context.GetObject<StaffEmployee>(task.MainInfo.ResponsibleTaskPerformerId);
			}

			return this.CreateMailNotificationInfo(
				task,
				resposibleTaskPerformer,
				String.Format(Resources.TaskService_AcceptanceMailNotificationInfo, task.MainInfo.Name),
				taskCardUrl,
				BeautifulMailType.Acceptance);
		}
		#endregion GetTaskAcceptanceMailNotificationInfo()

		#endregion Mail Notification Info

		#region Get methods

		/// <summary>
		/// Проверить, является ли текущий пользователь исполнителем.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <returns>True - если пользователь является текущим исполнителем.</returns>
		/// <exception cref="ArgumentNullException">Передан null.</exception>
		public bool IsCurrentUserCurrentPerformer(Task task)
		{
			return IsUserCurrentPerformer(task, CurrentUser);
		}

		/// <summary>
		/// Проверить, является ли пользователь исполнителем.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <param name="user">Пользователь.</param>
		/// <returns>True - если пользователь является текущим исполнителем.</returns>
		/// <exception cref="ArgumentNullException">Передан null.</exception>
		public bool IsUserCurrentPerformer(Task task, StaffEmployee user)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			if (user == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(user));

			foreach (TaskCurrentPerformer performer in task.CurrentPerformers)
			{
				if (performer.Employee != null)
				{
					// Employees are compared by the Id of their object references, not by
					// instance, so different instances of the same employee match.
					if (Context.GetObjectRef(performer.Employee).Id.Equals(Context.GetObjectRef(user).Id))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Проверить, является ли текущий пользователь заместителем исполнителя.
		/// </summary>
		/// <param name="task">Задача.</param>
		/// <returns>True - если пользователь является заместителем исполнителя.</returns>
		/// <exception cref="ArgumentNullException">Передан null.</exception>
		public bool IsCurrentUserDeputyOfCurrentPerformer(Task task)
		{
			if (task == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(task));

			// A current performer with no employee is skipped, as is a null entry among the
			// deputies.
			return task.CurrentPerformers.Any(item => item.Employee != null && item.Employee.Deputies.Any(deputy => deputy != null && deputy.Employee == CurrentUser));
		}

		/// <summary>
		/// Проверить, является ли текущий пользователь заместителем исполнителя.
		/// </summary>
		/// <param name="taskDelegates">Коллекция делегирования задачи.</param>
		/// <returns>True - если пользователь является заместителем исполнителя.</returns>
		/// <exception cref="ArgumentNullException">Передан null.</exception>
		public bool IsCurrentUserDeputyOfAnyDelegatedPerformer(IEnumerable<TaskDelegate> taskDelegates)
		{
			if (taskDelegates == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(taskDelegates));

			// The check runs down the whole delegation tree, and the current user matches as a
			// deputy of any performer in it.
			return taskDelegates.Any(taskDelegate => (taskDelegate.Performer != null && taskDelegate.Performer.Deputies.Any(deputy => deputy.Employee == CurrentUser))
				|| IsCurrentUserDeputyOfAnyDelegatedPerformer(taskDelegate.Delegates));
		}

		/// <summary>
		/// Проверить, является ли текущий пользователь делегированным сотрудником.
		/// </summary>
		/// <param name="taskDelegates">Коллекция делегирования задачи.</param>
		/// <returns>True - если пользователь является делегированным сотрудником.</returns>
		/// <exception cref="ArgumentNullException">Передан null.</exception>
		public bool IsCurrentUserDelegatedEmployee(IEnumerable<TaskDelegate> taskDelegates)
		{
			if (taskDelegates == null)
				throw CalleFen.Platform.Error.ArgumentNull(nameof(taskDelegates));

			return taskDelegates.Any(taskDelegate => taskDelegate.DelegatedEmployee == CurrentUser
				|| IsCurrentUserDelegatedEmployee(taskDelegate.Delegates));
		}

		/// <summary>
		/// Проверить, является ли любой заместитель текущего пользователя делегированным сотрудником.
		/// </summary>
		/// <param name="taskDelegates">Коллекция делегирования задачи.</param>
		/// <returns>True - если заместителей несколько, то любой, иначе True или False.</returns>
		/// <exception cref="ArgumentNullException">Передан null.</exception>
		public bool IsAnyDeputyOfCurrentUserDelegatedEmployee(IEnumerable<TaskDelegate> taskDelegates)
		{
			// A null collection is reported under the argument name "task".
			if (taskDelegates == null)
				throw CalleFen.Platform.Error.ArgumentNull("task");

			// Every delegate here must have a delegated employee; unlike the other checks, there
			// is no null test.
			return taskDelegates.Any(taskDelegate => taskDelegate.DelegatedEmployee.Deputies.Any(deputy => deputy.Employee == CurrentUser)
				|| IsAnyDeputyOfCurrentUserDelegatedEmployee(taskDelegate.Delegates));
		}

		#endregion Get methods
		#endregion Public methods
	}
}
