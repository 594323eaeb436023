/*
 * Moves a task between performers and toward completion: taking it to work, manual delegation and
 * cancelling it, rejection, stopping execution, and checking and building completion parameters.
 * Most public operations first reject a null task and ask StateService whether the operation is
 * allowed in the task's current state. They then edit the performer list, MainInfo fields and
 * TaskDelegate records, and the state-changing ones finish with a localized log entry through
 * LogService. Delegation history is a chain of TaskDelegate records linked through
 * PreviousDelegate, and the GetLastDelegate overloads read it from a stack filled by
 * FillAllDelegates. The completion check picks a target built-in state from the delegation and
 * acceptance flags, then looks for a matching Complete branch in the card kind's state machine.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CalleFen.BackOffice.ObjectModel.Services.Entities;
    using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
    using CalleFen.BackOffice.Xml.Schemas;
    using CalleFen.Platform.ObjectModel;

    using Localization = global::CalleFen.BackOffice.Localization;

    /// <summary>
    /// Сервис для работы с задачами.
    /// </summary>
    internal sealed partial class TaskService : ContextService, ITaskService
    {
        /// <summary>
        /// Проверяет наличие активных исполнителей в текущей задаче.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <param name="errorMessage">Сообщение об ошибке.</param>
        public bool ValidateInactivePerformers(Task task, out string errorMessage)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            // The out parameter is set before any return and stays empty when the check passes.
            errorMessage = string.Empty;
            // The check fails only when no performer has Active status and StaffService also finds
            // no active deputy for them. Example: two performers who are both not Active and have
            // no active deputy give false with the resource message; one Active performer is
            // enough for true.
            var performers = GetPerformers(task);

            // Проверка на активного исполнителя
            if (!performers.Any(item => item.Status == StaffEmployeeStatus.Active) &&
                !StaffService.HasActiveDeputy(performers))
            {
                errorMessage = Resources.TaskService_InactivePerformers;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Взять в работу.
        /// </summary>
        public void TakeToWork(Task task)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            // The permission check runs before any field is touched, so a denied call leaves the
            // task unchanged.
            if (!StateService.IsOperationAllowedFull(Task.TakeToWorkOperation, task))
            {
                throw ServiceError.OperationAccessDenied(Task.TakeToWorkOperation.LocalizedName);
            }

            // The actual start date is stamped only on the first take; later takes keep it. The
            // actual end date is always cleared, so a task taken back into work no longer carries
            // a finish date.
            if (task.MainInfo.StartDateActual == null)
            {
                task.MainInfo.StartDateActual = DateTime.Now;
            }

            task.MainInfo.EndDateActual = null;

            // In the started, delegated and not-accepted states the performer list is rewritten so
            // that a single employee owns the task: the current user, or the employee found by
            // FindDeputy. ForManager is cleared in both state groups.
            if (task.SystemInfo.State.BuiltInState == Task.StartedState.Id ||
                task.SystemInfo.State.BuiltInState == Task.DelegatedState.Id ||
                task.SystemInfo.State.BuiltInState == Task.NotAcceptedState.Id)
            {
                task.MainInfo.ForManager = false;

                // SingleOrDefault throws if the current user appears in the list more than once.
                // When the user appears exactly once, all other co-performers are dropped and only
                // the current user remains.
                if (task.CurrentPerformers
                    .SingleOrDefault(item => item.Employee == CurrentUser) != null)
                {
                    // Если в задании был явно указан текущий пользователь, концовку передавать пользователю
                    task.CurrentPerformers.Clear();
                    task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = CurrentUser });
                }
                else
                {
                    // Если задача значится за другим сотрудником, то...
                    var parent = FindDeputy(CurrentUser, task.CurrentPerformers, true);
                    // A non-null result from FindDeputy with true becomes the sole performer in
                    // place of the current user, and no delegation record is written on this path.
                    if (parent != null)
                    {
                        // ...переназначить сотруднику-оригиналу если есть замещение...
                        task.CurrentPerformers.Clear();
                        task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = parent });
                    }
                    else
                    {
                        // ...иначе - делегировать текущему пользователю, переназначив концовку на него
                        AddTaskDelegate(
                            task,
                            DateTime.Now,
                            FindDeputy(CurrentUser, task.CurrentPerformers, false),
                            TaskDelegateReason.Automatic,
                            task.CurrentPerformers.Count == 1 ? task.CurrentPerformers[0].Employee : CurrentUser,
                            false,
                            false,
                            task.CurrentPerformers.Select(item => item.Employee),
                            new List<StaffEmployee> { CurrentUser });

                        // The automatic delegation record is added before the list is cleared
                        // because its arguments are built from the old performers. The source is
                        // the single old performer if there was exactly one, otherwise the current
                        // user. Example: performers [A, B] and current user C with no deputy link
                        // give a record from C, with A and B as the old performers and C as the
                        // target, and the list becomes [C].
                        task.CurrentPerformers.Clear();
                        task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = CurrentUser });
                    }
                }
            }
            else if (task.SystemInfo.State.BuiltInState == Task.ReturnFromTheDelegationState.Id ||
                     task.SystemInfo.State.BuiltInState == Task.DeferredState.Id ||
                     task.SystemInfo.State.BuiltInState == Task.RejectedState.Id ||
                     task.SystemInfo.State.BuiltInState == Task.NotAcceptedState.Id)
            {
                // In these states only the first current performer is looked at. Nothing changes
                // when the list is empty, when the first performer is already the current user, or
                // when FindDeputy with true links the current user to that performer.
                task.MainInfo.ForManager = false;

                var performer = task.CurrentPerformers.FirstOrDefault();
                if (performer != null && performer.Employee != CurrentUser)
                {
                    // Не в работе - не со стола - берут в работу не свое => делегирование
                    if (FindDeputy(CurrentUser, new List<TaskCurrentPerformer> { performer }, true) == null)
                    {
                        // This is the same automatic delegation as above, applied when the current
                        // user takes someone else's task without a deputy link to its first
                        // performer.
                        AddTaskDelegate(
                            task,
                            DateTime.Now,
                            FindDeputy(CurrentUser, task.CurrentPerformers, false),
                            TaskDelegateReason.Automatic,
                            task.CurrentPerformers.Count == 1 ? task.CurrentPerformers[0].Employee : CurrentUser,
                            false,
                            false,
                            task.CurrentPerformers.Select(item => item.Employee),
                            new List<StaffEmployee> { CurrentUser });

                        task.CurrentPerformers.Clear();
                        task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = CurrentUser });
                    }
                }
            }

            // When the single remaining performer is the controller, control is dropped:
            // controller, control date and the acceptance flag are cleared. With
            // RequiresAcceptance false, CanCompleteTaskByCompletionParameter then targets the
            // completed state directly instead of acceptance.
            if (task.CurrentPerformers.Count == 1 && task.CurrentPerformers[0].Employee == task.MainInfo.Controller)
            {
                task.MainInfo.Controller = null;
                task.MainInfo.ControlDate = null;
                task.MainInfo.RequiresAcceptance = false;
            }

            // The log entry is built from a resource key in the localization library, with the
            // current user's display name as its argument.
            LogItemDetailsCollection details = new LogItemDetailsCollection();
            details.Add(
                Localization.LocalizationManager.GetLibraryId(),
                "TaskService_TakeTaskToWork",
                new[] { CurrentUser.DisplayName });

            LogService.AddLogMessage(
                task,
                Task.TakeToWorkOperation,
                details);
        }

        #region Delegate

        /// <summary>
        /// Делегирует текущую задачу определенному сотруднику, либо сотруднику из списка доступных.
        /// </summary>
        public bool Delegate(
            Task task,
            TaskSetting taskSetting,
            IEnumerable<StaffEmployee> delegates,
            StaffEmployee noticeable,
            bool restrictDelegation,
            bool returnAfterDelegation,
            string comment)
        {
            // Forwards to the overload without a task setting.
            return Delegate(
                task,
                delegates,
                noticeable,
                restrictDelegation,
                returnAfterDelegation,
                comment);
        }

        /// <summary>
        /// Делегирует текущую задачу определенному сотруднику, либо сотруднику из списка доступных.
        /// Если делегировать может только определенный список пользователей, будет выбран следующий по списку, если таковой отсутствует, то будет делегирование первому доступному
        /// </summary>
        public bool Delegate(
            Task task,
            IEnumerable<StaffEmployee> delegates,
            StaffEmployee noticeable,
            bool restrictDelegation,
            bool returnAfterDelegation,
            string comment)
        {
            // The current user is used as the acting employee for the delegation.
            return Delegate(
                task,
                delegates,
                noticeable,
                restrictDelegation,
                returnAfterDelegation,
                comment,
                CurrentUser);
        }

        /// <summary>
        /// Делегирует текущую задачу определенному сотруднику, либо сотруднику из списка доступных.
        /// Если делегировать может только определенный список пользователей, будет выбран следующий по списку, если таковой отсутствует, то будет делегирование первому доступному
        /// </summary>
        public bool Delegate(
            Task task,
            IEnumerable<StaffEmployee> delegates,
            StaffEmployee noticeable,
            bool restrictDelegation,
            bool returnAfterDelegation,
            string comment,
            StaffEmployee delegatedUser)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            // delegates must hold at least one non-null entry; an empty sequence, or one that
            // contains only nulls, is reported as a null argument.
            if (delegates == null || !delegates.Any(item => item != null))
            {
                throw Platform.Error.ArgumentNull(nameof(delegates));
            }

            if (!StateService.IsOperationAllowedFull(Task.DelegateOperation, task))
            {
                throw ServiceError.OperationAccessDenied(Task.DelegateOperation.LocalizedName);
            }

            if (delegatedUser == null)
            {
                throw Platform.Error.ArgumentNull(nameof(delegatedUser));
            }

            // Manual delegation needs the preset's manual flag and at least one target mode,
            // either any employee or employees from a list. A preset with both modes off is
            // rejected even when the manual flag is on.
            if (!task.Preset.AllowDelegateManual ||
                (!task.Preset.AllowDelegateToAnyEmployee && !task.Preset.AllowDelegateToEmployeeFromList))
            {
                throw ServiceError.InvalidOperation(Resources.TaskService_ManualDelegationNotAllowed);
            }

            // Delegation goes ahead only if GetDelegatePerformer returns a performer for the
            // acting user. Otherwise the method throws the not-found error at the end, so it never
            // returns false.
            var taskPerformer = GetDelegatePerformer(task, noticeable, delegatedUser ?? CurrentUser);
            if (taskPerformer != null)
            {
                // If FindDeputy with true returns an employee for the acting user, that employee
                // is recorded as the source of the delegation instead of the acting user.
                var delegateUserParent = FindDeputy(delegatedUser, task.CurrentPerformers, true);
                var delegation = AddTaskDelegate(
                    task,
                    DateTime.Now,
                    taskPerformer,
                    TaskDelegateReason.Delegation,
                    delegateUserParent ?? delegatedUser,
                    returnAfterDelegation,
                    false,
                    task.CurrentPerformers.Select(item => item.Employee),
                    delegates);

                // A null or empty comment is neither stored on the record nor added to the task.
                if (!string.IsNullOrEmpty(comment))
                {
                    // Text over MaxCommentLength is cut to exactly that length. The cut text goes
                    // both to the delegation record and to the task comment. Example: a comment
                    // one character over the limit loses its last character.
                    if (comment.Length > MaxCommentLength)
                    {
                        comment = comment.Substring(0, MaxCommentLength);
                    }
                    delegation.Comment = comment;
                    AddComment(task, delegatedUser ?? CurrentUser, comment);
                }

                task.MainInfo.ForManager = false;
                // The old performers are cleared and replaced with the delegates.
                // restrictDelegation set to true turns AllowDelegateManual off, so a later
                // Delegate call on this task fails the preset check above until CancelDelegate
                // recomputes the flag.
                task.CurrentPerformers.Clear();
                DefineCurrentPerformers(task, delegates);
                task.Preset.AllowDelegateManual = !restrictDelegation;

                // CreateMessages is set on every successful delegation.
                task.MainInfo.CreateMessages = true;

                // With more than one delegate the log uses the alternate resource text; with one,
                // it uses that employee's display name.
                string delegateUserName = delegates.Count() > 1
                                              ? Resources.TaskService_DelegateAlternate
                                              : delegates.First().DisplayName;

                LogItemDetailsCollection details = new LogItemDetailsCollection();
                details.Add(
                    Localization.LocalizationManager.GetLibraryId(),
                    "TaskService_DelegateTask",
                    delegateUserName);

                LogService.AddLogMessage(
                    task,
                    Task.DelegateOperation,
                    details);

                return true;
            }

            throw ServiceError.InvalidOperation(Resources.TaskService_DelegateNotFound);
        }

        /// <summary>
        /// Отменяет последнее делегирование
        /// </summary>
        /// <param name="task">Задание</param>
        public StatesState CancelDelegate(Task task)
        {
            // Returns the state the task should move to, or null when there is nothing to cancel;
            // this method does not assign task.SystemInfo.State itself.
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

#pragma warning disable 612
            if (!this.StateService.IsOperationAllowedFull(Task.CancelDelegationOperation, task))
#pragma warning restore 612
            {
                throw ServiceError.OperationAccessDenied(Task.CancelDelegationOperation.LocalizedName);
            }

            // The manual delegation flag is recomputed from the kind settings and the task-group
            // performer settings, which undoes a restriction set by Delegate.
            task.Preset.AllowDelegateManual = GetAllowDelegateManual(task);

            // A Delegation-reason record is preferred. An Automatic one, as written by TakeToWork,
            // is cancelled only when the task is in work. In every other case null is returned
            // before any change or log entry.
            var currentDelegation = GetLastDelegate(task, TaskDelegateReason.Delegation);
            if (currentDelegation == null)
            {
                if (task.SystemInfo.State.BuiltInState == Task.InWorkState.Id)
                {
                    currentDelegation = GetLastDelegate(task, TaskDelegateReason.Automatic);
                    if (currentDelegation == null)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            // The performers are restored to the employees listed in the record's
            // DelegatedPerformers.
            DefineCurrentPerformers(task, currentDelegation.DelegatedPerformers.Select(perf => perf.Employee));

            // The target state is chosen before the record is deleted because HasPreviousDelegate
            // walks the chain from this record. It is delegated if an earlier unreturned
            // delegation remains, otherwise started.
            var resultState =
                HasPreviousDelegate(currentDelegation) ? Task.DelegatedState : Task.StartedState;

            // After this record is deleted, ActualDelegates is rebuilt from the DelegatedTo list
            // of the Delegation-reason record that GetLastDelegate now returns. It is left empty
            // when there is none.
            Context.DeleteObject(currentDelegation);

            task.ActualDelegates.Clear();

            var previousDelegation = GetLastDelegate(task, TaskDelegateReason.Delegation);
            if (previousDelegation != null)
            {
                foreach (var delegatedTo in previousDelegation.DelegatedTo)
                {
                    task.ActualDelegates.Add(new TaskActualDelegate { Employee = delegatedTo.Employee });
                }
            }

            // The employee who cancelled is stored on the task, while the log below uses
            // CurrentUser's display name.
            task.MainInfo.CancelDelegationUser = this.StaffService.GetCurrentEmployee();

            // The result is the state from the preferred card kind setting whose built-in state
            // matches the chosen one. It is null if that kind defines no such state.
            var result = this.StateService.GetPreferredCardKindSetting(task.SystemInfo.CardKind)
                .States.FirstOrDefault(item => item.BuiltInState == resultState.Id);

            LogItemDetailsCollection details = new LogItemDetailsCollection();
            details.Add(
                Localization.LocalizationManager.GetLibraryId(),
                "TaskService_CancelDelegation",
                CurrentUser.DisplayName,
                task.MainInfo.Name);

            this.LogService.AddLogMessage(
                task,
                Task.CancelDelegationOperation,
                details);

            return result;
        }

        /// <summary>
        /// Returns true when any earlier record in the chain has Returned false. Example: for C
        /// with PreviousDelegate B (Returned) and B with PreviousDelegate A (not Returned), B does
        /// not count, the recursion reaches A, and the result is true; a chain where every earlier
        /// record is Returned gives false.
        /// </summary>
        private static bool HasPreviousDelegate(TaskDelegate taskDelegate)
        {
            var parent = taskDelegate.PreviousDelegate;

            return parent != null && (!parent.Returned || (HasPreviousDelegate(parent)));
        }

        /// <summary>
        /// Возвращает исполнителя атрибута (метод в основном используется для определения делегата).
        /// </summary>
        public IEnumerable<StaffEmployee> ResolveDelegatePerformer(Task task)
        {
            // Resolves for the current user.
            return ResolveDelegatePerformer(task, CurrentUser);
        }

        /// <summary>
        /// Возвращает исполнителя атрибута (метод в основном используется для определения делегата).
        /// </summary>
        public IEnumerable<StaffEmployee> ResolveDelegatePerformer(Task task, StaffEmployee delegatedEmployee)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            if (delegatedEmployee == null)
            {
                throw Platform.Error.ArgumentNull(nameof(delegatedEmployee));
            }

            // A user who is already a current performer resolves to just that user, with no deputy
            // lookup.
            if (IsUserCurrentPerformer(task, delegatedEmployee))
            {
                return new List<StaffEmployee> { delegatedEmployee };
            }

            // Проверка замещений
            var result = FindDeputies(delegatedEmployee, task.CurrentPerformers, true);
            if (result.Count == 0)
            {
                result = FindDeputies(delegatedEmployee, task.CurrentPerformers, false);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Проверяет делегирована ли текущая задача.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <returns>Признак текущего состояния делегирования.</returns>
        public bool IsTaskDelegated(Task task)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            // The walk starts at the newest Delegation-reason record and goes back through
            // PreviousDelegate.
            var delegation = GetLastDelegate(task, TaskDelegateReason.Delegation);
            while (delegation != null)
            {
                // The condition is true for any record that is not a return-type delegation, or
                // that is one but has not been returned yet. Example: the newest record has Return
                // and Returned set and the one before has Return false, so the result is true. A
                // chain of only returned return-type records gives false.
                if (!delegation.Return || (delegation.Return && !delegation.Returned))
                {
                    return true;
                }

                delegation = delegation.PreviousDelegate;
            }

            return false;
        }

        /// <summary>
        /// Возвращает последнее делегирование для задачи.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <returns>Последнее делегирование.</returns>
        public TaskDelegate GetLastDelegate(Task task)
        {
            // The record on top of the stack filled by FillAllDelegates is taken as the last one.
            // An empty stack gives null.
            Stack<TaskDelegate> delegations = new Stack<TaskDelegate>();
            FillAllDelegates(task.Delegates, delegations);
            if (delegations.Count > 0)
            {
                return delegations.Pop();
            }

            return null;
        }

        /// <summary>
        /// Возвращает последнее делегирование по признаку для задачи.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <param name="returned">Признак возврата задачи.</param>
        /// <returns>Последнее делегирование.</returns>
        public TaskDelegate GetLastDelegate(Task task, bool returned)
        {
            Stack<TaskDelegate> delegates = new Stack<TaskDelegate>();
            FillAllDelegates(task.Delegates, delegates);

            // Enumerating a Stack goes from top to bottom, so this returns the record nearest the
            // top whose Returned flag equals the argument, or null.
            return delegates.FirstOrDefault(item => item.Returned == returned);
        }

        /// <summary>
        /// Возвращает признак включено ли задание для ручного делегирования и разрешено ли ручное делегирование задания текущему пользователю
        /// </summary>
        /// <param name="task">Задание</param>
        /// <returns>Признак включено ли задание для ручного делегирования</returns>
        private bool GetAllowDelegateManual(Task task)
        {
            // Manual delegation is allowed only when both the kind settings and the task-group
            // performer settings allow it.
            var taskSettingsAllowDelegateManual = GetTaskSettingsAllowDelegateManual(task);

            return GetCurrentUserAllowDelegateManual(task) && taskSettingsAllowDelegateManual;
        }

        /// <summary>
        /// Возвращает признак включено ли задание для ручного делегирования из настроек задания
        /// </summary>
        /// <param name="task">Задание</param>
        /// <returns>Признак включено ли задание для ручного делегирования</returns>
        private bool GetTaskSettingsAllowDelegateManual(Task task)
        {
            var setting = this.KindService.GetPreferredCardKindByExtendedSettings(task.SystemInfo.CardKind);

            var taskSetting = GetKindSettings(setting);

            // A card kind with no task settings allows manual delegation by default.
            if (taskSetting == null)
            {
                return true;
            }

            return taskSetting.Delegation.AllowDelegateManual;
        }

        /// <summary>
        /// Возвращает признак разрешено ли ручное делегирование задания текущему пользователю
        /// </summary>
        /// <param name="task">Задание</param>
        /// <returns>Признак разрешено ли ручное делегирование задания текущему пользователю</returns>
        private bool GetCurrentUserAllowDelegateManual(Task task)
        {
            // The default is to allow. It is overridden only when all of these hold: the task's
            // parent is a TaskGroup, the task has exactly one selected performer, that performer
            // appears among the group's selected performers by object id, and that entry uses its
            // own settings.
            var userAllow = true;
            Guid taskId = Context.GetObjectRef(task).Id;
            TaskGroup parentTaskGroup;
            if ((parentTaskGroup = GetTaskParent(taskId) as TaskGroup) != null)
            {
                // With a null MainInfo or SelectedPerformers, the null-conditional comparison is
                // false and the default stays.
                if (task.MainInfo?.SelectedPerformers?.Count() == 1)
                {
                    StaffEmployee taskPerformer = task.MainInfo.SelectedPerformers.First().Employee;
                    if (taskPerformer != null)
                    {
                        Guid taskPreformerId = Context.GetObjectRef(taskPerformer).Id;
                        // Entries are matched by object reference id rather than by object
                        // identity, and entries without an employee are skipped.
                        var checkTaskGroupSelectedPerformer =
                            parentTaskGroup.SelectedPerformers.FirstOrDefault(
                                x =>
                                x.Employee != null &&
                                Context.GetObjectRef(x.Employee).Id == taskPreformerId);

                        if (checkTaskGroupSelectedPerformer != null)
                        {
                            if (checkTaskGroupSelectedPerformer.Presets.UseOwnSettings)
                            {
                                userAllow = checkTaskGroupSelectedPerformer.Presets.AllowDelegateManual;
                            }
                        }
                    }
                }
            }

            return userAllow;
        }

        #endregion

        #region Reject

        /// <summary>
        /// Отклоняет задачу.
        /// </summary>
        public void RejectTask(Task task, StaffEmployee employee, string comment)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            if (employee == null)
            {
                throw Platform.Error.ArgumentNull(nameof(employee));
            }

            if (!this.StateService.IsOperationAllowedFull(Task.RejectOperation, task))
            {
                throw ServiceError.OperationAccessDenied(Task.RejectOperation.LocalizedName);
            }

            // Only the rejecting employee, an optional comment and a log entry are recorded; the
            // task state is not changed here, and unlike Delegate the comment is not shortened.
            task.MainInfo.RejectedUser = employee;
            if (!string.IsNullOrEmpty(comment))
            {
                AddComment(task, employee, comment);
            }

            LogItemDetailsCollection details = new LogItemDetailsCollection();
            details.Add(
                Localization.LocalizationManager.GetLibraryId(),
                "TaskService_TaskRejectedComplete");

            LogService.AddLogMessage(
                task,
                Task.RejectOperation,
                details);
        }
        #endregion

        #region CloseTasks

        /// <summary>
        /// Останавливает выполнение задачи.
        /// </summary>
        public void StopExecutionTask(Task task)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            if (!this.StateService.IsOperationAllowedFull(Task.StopExecutionOperation, task))
            {
                throw ServiceError.OperationAccessDenied(Task.StopExecutionOperation.LocalizedName);
            }

            // The completion fields are updated first, then the task is flagged as stopped, then
            // its child tasks are completed, and the log entry is written last.
            CompleteTaskUpdateFields(task, CurrentUser, true);
            task.MainInfo.ExecutionStopped = true;

            CompleteAlsoChildTasks(task);

            LogItemDetailsCollection details = new LogItemDetailsCollection();
            details.Add(
                Localization.LocalizationManager.GetLibraryId(),
                "TaskService_TaskStopExecution",
                CurrentUser.DisplayName,
                task.MainInfo.Name);

            LogService.AddLogMessage(
                task,
                Task.StopExecutionOperation,
                details);
        }

        /// <summary>
        /// Останавливает выполнение связанных задач.
        /// </summary>
        public TaskStopExecutionInfo StopExecutionRelatedTask(Task task, bool force)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            // The work is done by the server extension, addressed by the task's object id, and
            // force is passed through unchanged.
            return ServerExtensionProxy.StopExecutionRelatedTasks(
                Context.GetObjectRef(task).Id,
                force);
        }
        #endregion

        #region CompleteTasks
        /// <summary>
        /// Проверяет возможность завершить задачу.
        /// </summary>
        public bool CanCompleteTask(Task task, TaskSetting taskSetting, out string errorMessage)
        {
            // Checks on behalf of the current user.
            return CanCompleteTask(task, taskSetting, CurrentUser, out errorMessage);
        }

        /// <summary>
        /// Проверяет возможность завершить задачу.
        /// </summary>
        public bool CanCompleteTask(Task task, TaskSetting taskSetting, StaffEmployee completedUser, out string errorMessage)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            if (taskSetting == null)
            {
                throw Platform.Error.ArgumentNull(nameof(taskSetting));
            }

            if (completedUser == null)
            {
                throw Platform.Error.ArgumentNull(nameof(completedUser));
            }

            errorMessage = string.Empty;

            // Requiring a report file takes precedence, and only a reference of a report link type
            // from the settings satisfies it. A required plain report is satisfied by either
            // non-empty report text or such a reference. Example: ReportRequired, empty report
            // text and one report-type reference gives true.
            if (task.Preset.Completion.ReportFileRequired)
            {
                if (!CheckReportTypeReferences(taskSetting.Reference.ReportLinkTypes, task.MainInfo.ReferenceList))
                {
                    errorMessage = Resources.TaskService_NeedAddReportFile;
                    return false;
                }
            }
            else if (task.Preset.Completion.ReportRequired)
            {
                if (string.IsNullOrEmpty(task.MainInfo.Report) &&
                    !CheckReportTypeReferences(taskSetting.Reference.ReportLinkTypes, task.MainInfo.ReferenceList))
                {
                    errorMessage = Resources.TaskService_NeedAddReport;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Проверяет возможность завершить задачу по параметрам завершения.
        /// </summary>
        public bool CanCompleteTaskByCompletionParameter(Task task, out StatesStateMachineBranch branch)
        {
            // Checks on behalf of the current user.
            return CanCompleteTaskByCompletionParameter(task, CurrentUser, out branch);
        }

        private bool CanCompleteTaskByCompletionParameter(Task task, StaffEmployee completedUser, out StatesStateMachineBranch branch)
        {
            bool result = false;
            BuiltInState endState = null;
            branch = null;

            // If any delegation needs the task returned and GetDelegatedPerformer finds someone,
            // the target is the return-from-delegation state. Otherwise the target is acceptance
            // when acceptance is required and the controller is not completing, or the completed
            // state.
            if (NeedAnyDelegateReturnTask(task.Delegates))
            {
                if (GetDelegatedPerformer(task) == null)
                {
                    if (task.MainInfo.RequiresAcceptance)
                    {
                        if (CompletedByController(task, completedUser))
                        {
                            endState = Task.CompletedState;
                        }
                        else
                        {
                            endState = Task.AcceptanceState;
                        }
                    }
                    else
                    {
                        endState = Task.CompletedState;
                    }
                }
                else
                {
                    endState = Task.ReturnFromTheDelegationState;
                }
            }
            else if (task.MainInfo.RequiresAcceptance)
            {
                if (CompletedByController(task, completedUser))
                {
                    endState = Task.CompletedState;
                }
                else
                {
                    endState = Task.AcceptanceState;
                }
            }
            else
            {
                endState = Task.CompletedState;
            }

            if (endState != null)
            {
                // A branch qualifies only if it starts at the task's current state object, ends at
                // a state with the chosen built-in state, and uses the Complete operation.
                // Branches missing any of the three parts are skipped.
                Guid currentStateId = task.SystemInfo.State.GetObjectId();
                var branches = StateService.GetStateMachineBranches(task.SystemInfo.CardKind)
                                           .Where(
                                               x =>
                                               x.StartState != null && x.EndState != null && x.Operation != null &&
                                               x.StartState.GetObjectId() == currentStateId &&
                                               x.EndState.BuiltInState == endState.Id &&
                                               x.Operation.BuiltInOperation == Task.CompleteOperation.Id)
                                           .ToArray();

                // A Line branch is preferred over a Script branch. Without either the result is
                // false and branch stays null.
                branch = branches.FirstOrDefault(x => x.BranchType == StatesStateMachineBranchBranchType.Line);
                if (branch != null)
                {
                    result = true;
                }
                else
                {
                    branch = branches.FirstOrDefault(x => x.BranchType == StatesStateMachineBranchBranchType.Script);
                    if (branch != null)
                    {
                        result = true;
                    }
                }
            }

            if (result)
            {
                // Even with a branch found, the answer is false unless access checking allows the
                // Complete operation on this task.
                result = AccessCheckingService.IsOperationAllowed(task, Task.CompleteOperation);
            }

            return result;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when the sole current performer is the
        /// controller, or when the completing user is the controller. Example: performers [A, B]
        /// with controller B completing gives true; with controller B and user A completing it
        /// gives false.
        /// </summary>
        private static bool CompletedByController(Task task, StaffEmployee completedUser)
        {
            return task.CurrentPerformers.Count == 1 && task.CurrentPerformers[0].Employee == task.MainInfo.Controller || (task.MainInfo.Controller == completedUser);
        }

        /// <summary>
        /// Возвращает список параметров завершения без значений.
        /// </summary>
        public IEnumerable<TaskCompletionParameterItemSetting> GetCompletionParametersWithEmptyValue(
            Task task,
            TaskSetting taskSetting,
            CompletionParameterDemand demandType,
            bool? showInCompletionDialog)
        {
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            if (taskSetting == null)
            {
                throw Platform.Error.ArgumentNull(nameof(taskSetting));
            }

            List<TaskCompletionParameterItemSetting> result = new List<TaskCompletionParameterItemSetting>();
            if (taskSetting.Completion.TaskCompletionParametersSetting.Parameters.Count > 0)
            {
                // A null showInCompletionDialog ignores that flag and filters only by demand type;
                // a value keeps only parameters whose flag equals it.
                foreach (TaskCompletionParameterItemSetting parameter in 
                    showInCompletionDialog.HasValue
                    ? taskSetting.Completion.TaskCompletionParametersSetting.Parameters.Where(x => x.ShowInCompletionDialog == showInCompletionDialog && x.DemandType == demandType)
                    : taskSetting.Completion.TaskCompletionParametersSetting.Parameters.Where(x => x.DemandType == demandType))
                {
                    // A parameter is listed only when HasCompletionParameterValue finds no value
                    // for its section field.
                    if (!HasCompletionParameterValue(task, parameter.SectionId, parameter.FieldAlias))
                    {
                        result.Add(parameter);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Проверяет наличие значения у параметра завершения задачи.
        /// </summary>
        public bool HasCompletionParameterValue(Task task, Guid sectionId, string fieldAlias)
        {
            // Only the first row of the section is read, and a missing or empty section counts as
            // no value.
            var section = task.GetSection(sectionId);

            if (section == null || section.Count == 0)
            {
                return false;
            }

            var value = (section[0] as BaseCardSectionRow)[fieldAlias];

            // An empty string, Guid.Empty and integer zero count as no value. Zero is accepted
            // when the field is an enumeration, where zero can be a real choice.
            if (value == null || ((value is string) && string.IsNullOrEmpty((string)value)) ||
                (value is Guid && (Guid)value == Guid.Empty) ||
                (value is int && (int)value == 0 && !CompletionParameterIsEnum(sectionId, fieldAlias)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Возвращает параметры завершения.
        /// </summary>
        public IEnumerable<TaskCompletionParameter> GetCompletionParameters(Task task)
        {
            // As this is an iterator, the argument check and everything after it run only when
            // enumeration starts, not at the call.
            if (task == null)
            {
                throw Platform.Error.ArgumentNull(nameof(task));
            }

            if ((task.Preset.Completion.CompletionOptions != null) &&
                task.Preset.Completion.CompletionOptions.Any())
            {
                // Kind settings are read at most once, on the first option, and their
                // AdditionalOptions are added to each parameter built from the preset's options.
                var kindOptionsAccessed = false;
                TaskCompletionParameter kindCompletionParameter = null;

                foreach (var option in task.Preset.Completion.CompletionOptions)
                {
                    TaskCompletionParameter item = new TaskCompletionParameter(Context, option);
                    if (!kindOptionsAccessed)
                    {
                        var setting = GetKindSettings(task.SystemInfo.CardKind);
                        if (setting != null)
                        {
                            kindCompletionParameter = new TaskCompletionParameter(setting);
                        }

                        kindOptionsAccessed = true;
                    }

                    if (kindCompletionParameter != null)
                    {
                        item.AddOptions(kindCompletionParameter.AdditionalOptions);
                    }

                    yield return item;
                }
            }
            else if (task.SystemInfo.CardKind != null)
            {
                // Without preset options, the only result is a single parameter built from the
                // kind settings, and there is no result when the task has no card kind or no
                // setting.
                var setting = GetKindSettings(task.SystemInfo.CardKind);
                if (setting != null)
                {
                    yield return new TaskCompletionParameter(setting);
                }
            }
        }

        /// <summary>
        /// Добавляет стандартный параметр к параметру завершения задачи.
        /// </summary>
        public TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, System.Drawing.Icon icon, int value)
        {
            // Adds the parameter with no state operation.
            return AddTaskCompletionParameter(task, name, icon, value, null);
        }

        /// <summary>
        /// Добавляет стандартный параметр к параметру завершения задачи.
        /// </summary>
        public TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, System.Drawing.Icon icon, int value, StatesOperation operation)
        {
            if (task == null)
            {
                throw ServiceError.ArgumentNull(nameof(task));
            }

            // A name that is null, empty or whitespace is rejected.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw ServiceError.ArgumentNull(nameof(name));
            }

            // The parameter is converted to a completion option and appended to the preset, so
            // GetCompletionParameters yields it on later enumerations.
            TaskCompletionParameter parameter = new TaskCompletionParameter(Context, task, name, icon, value, operation);
            TaskCompletionOption option = parameter.ToCompletionOption();
            task.Preset.Completion.CompletionOptions.Add(option);

            return parameter;
        }

        /// <summary>
        /// Добавляет стандартный параметр к параметру завершения задачи.
        /// </summary>
        public TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, System.Drawing.Image icon, int value)
        {
            // Adds the parameter with no state operation.
            return AddTaskCompletionParameter(task, name, icon, value, null);
        }

        /// <summary>
        /// Добавляет стандартный параметр к параметру завершения задачи.
        /// </summary>
        public TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, System.Drawing.Image icon, int value, StatesOperation operation)
        {
            if (task == null)
            {
                throw ServiceError.ArgumentNull(nameof(task));
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw ServiceError.ArgumentNull(nameof(name));
            }

            // Same steps as the Icon overload, taking the icon as an Image.
            TaskCompletionParameter parameter = new TaskCompletionParameter(Context, task, name, icon, value, operation);
            TaskCompletionOption option = parameter.ToCompletionOption();
            task.Preset.Completion.CompletionOptions.Add(option);

            return parameter;
        }
        #endregion
    }
}
