/*
 * Creates task cards and changes them, and writes what it changed to the card journal. A new task
 * is created empty, from a template, as a copy, or as a child of a parent task or card. Service
 * properties fetch their services from the shared Context on every read, so the methods share no
 * state of their own. Child creation runs in a set order: add the object, reset the roles cache,
 * fill the parent-derived fields, initialize the system info and defaults, copy from the parent or
 * link to it, save, and then register in a task list. Operations that change a task check
 * permission through StateService first and log a localized details entry afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Cards;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform;
using CalleFen.Platform.Data;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards;
using StorageServer = CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.Localization;
using KindSetting = CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using ObjectState = CalleFen.Platform.ObjectManager.ObjectState;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    internal sealed partial class TaskService : ContextService, ITaskService
    {
        #region Constants

        private const string TaskCompletionOptionField = "TaskCompletionOption";
        private const string TaskSignatureLabelField = "TaskSignatureLabel";

        private const string FileTypeField = "FileType";
        private const string FileIdField = "FileId";
        private const string DocFileIdField = "DocFileId";
        private const string SignatureListField = "SignatureList";
        private const string CardReconcileLogSignatureHistoryCycleField = "Cycle";
        private const string CardReconcileLogSignatureHistoryStageField = "Stage";
        private const string CardReconcileLogSignatureHistorySignatureField = "Signature";

        /// <summary>
        /// Format text with two placeholders: {0} is the subject of the notification and {1} is the
        /// employee.
        /// </summary>
        private const string CannotSendMailNotificationToEmployee = "Can not send mail notification about '{0}' to employee {1}, because it's email address is empty.";

        private const string CardTaskExtensionTypeName = "CalleFen.BackOffice.Cards.CardTask.Extensibility.Extension, CalleFen.BackOffice.Cards, Version=5.5.0.0, Culture=neutral, PublicKeyToken=7148afe997f90519";
        private const string CardDocumentExtensionTypeName = "CalleFen.BackOffice.Cards.CardDocument.Extensibility.Extension, CalleFen.BackOffice.Cards, Version=5.5.0.0, Culture=neutral, PublicKeyToken=7148afe997f90519";

        private const string HtmlBodyTag = "<body>";
        private const int MaxCommentLength = 2048;

        /// <summary>
        /// Written into journal details in place of a missing old date or a missing controller, as
        /// ChangeTaskExecutionDate and ChangeTaskController do.
        /// </summary>
        private const string ValueNotSetText = "<>";

        #endregion

        #region Context Services

        /// <summary>
        /// These properties resolve a service from Context on every access and cache nothing, so
        /// the lookup is repeated each time a method reads one.
        /// </summary>
        private UserSession UserSession
        {
            get { return Context.GetService<UserSession>(); }
        }

        private IBaseCardService BaseCardService
        {
            get { return Context.GetService<IBaseCardService>(); }
        }

        private IDocumentService DocumentService
        {
            get { return Context.GetService<IDocumentService>(); }
        }

        private IStaffService StaffService
        {
            get { return Context.GetService<IStaffService>(); }
        }

        /// <summary>
        /// Each read calls StaffService again, so a method that reads CurrentUser several times
        /// asks for the employee each time.
        /// </summary>
        private StaffEmployee CurrentUser
        {
            get { return StaffService.GetCurrentEmployee(); }
        }

        private IStateService StateService
        {
            get { return Context.GetService<IStateService>(); }
        }

        private IAccessCheckingService AccessCheckingService
        {
            get { return Context.GetService<IAccessCheckingService>(); }
        }

        private IRoleModelService RoleModelService
        {
            get { return Context.GetService<IRoleModelService>(); }
        }

        private ISettingsService SettingsService
        {
            get { return Context.GetService<ISettingsService>(); }
        }

        private IKindService KindService
        {
            get { return Context.GetService<IKindService>(); }
        }

        private IReferenceListService ReferenceListService
        {
            get { return Context.GetService<IReferenceListService>(); }
        }

        private ILogService LogService
        {
            get { return Context.GetService<ILogService>(); }
        }

        private ITaskListService TaskListService
        {
            get { return Context.GetService<ITaskListService>(); }
        }

        private IServerExtensionProxyService ServerExtensionProxy
        {
            get { return Context.GetService<IServerExtensionProxyService>(); }
        }

        private IManageProcessService ProcessService
        {
            get { return Context.GetService<IManageProcessService>(); }
        }

        #endregion

        #region Методы ITaskService

        /// <summary>
        /// The author is always overwritten with the current employee, even when the method then
        /// returns early. Kind settings are mapped only when the preset is not yet initialized and
        /// the card kind is known.
        /// </summary>
        public void InitializeDefaults(Task task)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            task.MainInfo.Author = CurrentUser;
            if (!task.Preset.Initialized && task.SystemInfo != null && task.SystemInfo.CardKind != null)
            {
                // With no preferred kind for the task's kind, the author is the only thing this
                // method has set.
                KindsCardKind preferredKind = KindService.GetPreferredCardKindByExtendedSettings(task.SystemInfo.CardKind);
                if (preferredKind == null)
                    return;
                KindSetting.TaskSetting kindSettings = GetKindSettings(preferredKind);
                // A kind with no task settings leaves the task fields as they are.
                if (kindSettings != null)
                    TaskSettingsMap.MapSettings(task, kindSettings);
            }
        }

        /// <summary>
        /// The taskSetting argument is ignored; only the task is passed on.
        /// </summary>
        [Obsolete("This method is obsolete. Do not use it at all. If you want to initialize default task kind settings, use InitializeDefaults with Task instance as parameter")]
        public void InitializeDefaults(Task task, KindSetting.TaskSetting taskSetting)
        {
            InitializeDefaults(task);
        }

        /// <summary>
        /// Always returns null and leaves the task unchanged.
        /// </summary>
        [Obsolete("This method is obsolete. Do not use it at all. If you want to initialize default task kind settings, use InitializeDefaults with Task instance as parameter")]
        public KindSetting.TaskSetting ApplyDefaultSettings(Task task, bool newCard)
        {
            return null;
        }

        [Obsolete("This method is obsolete. Do not use it at all, because it does nothing")]
        public void ApplyTaskSettings(Task task, KindSetting.TaskSetting taskSetting)
        {
        }

        #endregion

        #region Методы ITaskDefaultsService

        /// <summary>
        /// Each overload appends a new delegate preset with exactly one target set: a search word,
        /// employee, unit, group or role. Presets already in the list are not checked, so the same
        /// target can be added twice.
        /// </summary>
        public TaskPresetDelegate AddDelegatePreset(Task task, Guid searchWord)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            TaskPresetDelegate presetDelegate = new TaskPresetDelegate { SearchWord = searchWord };
            task.Preset.Delegates.Add(presetDelegate);
            return presetDelegate;
        }
        public TaskPresetDelegate AddDelegatePreset(Task task, StaffEmployee employee)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            TaskPresetDelegate presetDelegate = new TaskPresetDelegate { Employee = employee };
            task.Preset.Delegates.Add(presetDelegate);
            return presetDelegate;
        }
        public TaskPresetDelegate AddDelegatePreset(Task task, StaffUnit unit)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            TaskPresetDelegate presetDelegate = new TaskPresetDelegate { Unit = unit };
            task.Preset.Delegates.Add(presetDelegate);
            return presetDelegate;
        }
        public TaskPresetDelegate AddDelegatePreset(Task task, StaffGroup group)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            TaskPresetDelegate presetDelegate = new TaskPresetDelegate { Group = group };
            task.Preset.Delegates.Add(presetDelegate);
            return presetDelegate;
        }
        public TaskPresetDelegate AddDelegatePreset(Task task, StaffRole role)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            TaskPresetDelegate presetDelegate = new TaskPresetDelegate { Role = role };
            task.Preset.Delegates.Add(presetDelegate);
            return presetDelegate;
        }
        /// <summary>
        /// There is no null check here, so a null task fails on the Preset access with a
        /// NullReferenceException.
        /// </summary>
        public TaskPresetChildCopyField AddChildCopyField(Task task)
        {
            TaskPresetChildCopyField childCopyField = new TaskPresetChildCopyField();
            task.Preset.ChildCopyFields.Add(childCopyField);
            return childCopyField;
        }
        /// <summary>
        /// Works on the given collection only and touches no task, so the caller decides which
        /// preset owns the child kind setting.
        /// </summary>
        public TaskPresetChildKindSetting AddChildKindSettings(KindsCardKind kindsCardKind, ObjectCollection<TaskPresetChildKindSetting> kindSettings, bool creatable)
        {
            TaskPresetChildKindSetting taskPresetChildKindSetting = new TaskPresetChildKindSetting { Kind = kindsCardKind, Creatable = creatable };
            kindSettings.Add(taskPresetChildKindSetting);
            return taskPresetChildKindSetting;
        }

        #endregion

        #region Методы ITaskManageService

        /// <summary>
        /// Uses the root kind of the task card type as the kind of the new task.
        /// </summary>
        public Task CreateTask()
        {
            return CreateTask(KindService.GetCardType(CardTask.ID).RootKind);
        }

        public Task CreateTask(KindsCardKind kind)
        {
            if (kind == null)
                throw Error.ArgumentNull("kind");

            // The object is added to Context before InitializeSystemInfo runs and is saved only
            // after it, so the saved task already carries its kind.
            Task task = new Task { CardType = Context.GetService<IMetadataProvider>().GetCard(CardTask.ID) };
            Context.AddObject(task);
            BaseCardService.InitializeSystemInfo(task, kind);
            Context.SaveObject(task);
            return task;
        }

        /// <summary>
        /// The checks run in this order: id not empty, card exists, card is of the task type, card
        /// is a template. An empty id is reported as a null argument.
        /// </summary>
        public Task CreateTaskFromTemplate(Guid templateId)
        {
            if (templateId == Guid.Empty)
                throw Error.ArgumentNull("templateId");
            if (UserSession.CardManager.GetCardState(templateId) != ObjectState.Existing)
                throw Error.InvalidOperation(Resources.TaskService_TaskTemplateNotFound);
            CardData templateCardData = UserSession.CardManager.GetCardData(templateId);
            if (templateCardData.Type.Id != CardTask.ID)
                throw Error.InvalidOperation(Resources.TaskService_WrongTaskTemplate);
            if (!templateCardData.IsTemplate)
                throw Error.InvalidOperation(Resources.TaskService_TaskIsNotTemplate);
            // Copies the template's card data, clears the template flag on the copy only, and then
            // loads the copy through Context as a Task.
            CardData newCardData = templateCardData.Copy();
            newCardData.IsTemplate = false;
            return Context.GetObject<Task>(newCardData.Id);
        }

        public Task CreateChildTask(Task parentTask, KindsCardKind kind, BaseCard parentCard, TaskList parentCardTaskList)
        {
            // Always locks and saves the task list while the new task is added to it.
            return CreateChildTaskEx(parentTask, kind, parentCard, parentCardTaskList, true);
        }

        /// <summary>
        /// parentCard and parentCardTaskList are required even when a parent task is given,
        /// although the list is then used only to check for null. parentTask may be null.
        /// </summary>
        public Task CreateChildTaskEx(Task parentTask, KindsCardKind kind, BaseCard parentCard, TaskList parentCardTaskList, bool lockAndSave)
        {
            if (kind == null)
                throw ServiceError.ArgumentNull("kind");
            if (parentCard == null)
                throw ServiceError.ArgumentNull("parentCard");
            if (parentCardTaskList == null)
                throw ServiceError.ArgumentNull("parentCardTaskList");

            Task task = new Task { CardType = Context.GetService<IMetadataProvider>().GetCard(CardTask.ID) };
            Context.AddObject(task);
            // The id of the newly added, still empty task is needed here so that the roles cache
            // is reset for that card before its fields are filled.
            Guid newTaskId = Context.GetObjectRef(task).Id;
            ExtensionMethod resetRolesCacheMethod = UserSession.ExtensionManager.GetExtensionMethod("BackOfficeExtension", "ResetRolesCache");
            // If the extension does not provide this method, the cache reset is skipped.
            if (resetRolesCacheMethod != null)
            {
                resetRolesCacheMethod.Parameters.AddNew("cardId",
                    ParameterValueType.Guid, newTaskId);
                resetRolesCacheMethod.Execute();
            }

            task.MainInfo.ParentTask = parentTask == null ? null : parentTask;
            task.MainInfo.Author = CurrentUser;
            if (parentTask != null)
            {
                // Finds the parent's delegation that has not been returned and lists the current
                // user as a delegated performer. SingleOrDefault throws if more than one
                // delegation matches, or if one delegation lists the user twice.
                var delegation = parentTask.Delegates.SingleOrDefault(item =>
                    !item.Returned && item.DelegatedPerformers.SingleOrDefault(item2 =>
                        Context.GetObjectRef(item2.Employee).Id == Context.GetObjectRef(CurrentUser).Id) != null);
                task.MainInfo.Delegate = delegation;

                // The work group comes from the parent task first, then from a parent document or
                // task group. For any other parent card type it stays unset.
                task.MainInfo.WorkGroup = parentTask.MainInfo.WorkGroup;
            }
            else if (parentCard is Document)
            {
                Document document = (Document)parentCard;
                task.MainInfo.WorkGroup = document.MainInfo.WorkGroup;
            }
            else if (parentCard is TaskGroup)
            {
                TaskGroup parentTaskGroup = (TaskGroup)parentCard;
                task.MainInfo.WorkGroup = parentTaskGroup.MainInfo.WorkGroup;
            }

            BaseCardService.InitializeSystemInfo(task, kind);
            // Runs after InitializeSystemInfo because it reads SystemInfo.CardKind. It sets Author
            // to the current user again.
            InitializeDefaults(task);

            // CopyDataFromParentTask and AddLinkOnParentCard both reject a null setting, so a kind
            // without task settings makes this call throw.
            KindSetting.TaskSetting taskSetting = GetKindSettings(task.SystemInfo.CardKind);
            if (parentTask != null)
            {
                CopyDataFromParentTask(task, taskSetting, parentTask);
            }
            else
            {
                AddLinkOnParentCard(task, taskSetting, parentCard);
            }

            // The task is saved before it is added to a list, so the list refers to a stored card.
            Context.SaveObject(task);
            // The parent's child task list is created the first time a child is added.
            if (parentTask != null && parentTask.MainInfo.ChildTaskList == null)
                parentTask.MainInfo.ChildTaskList = TaskListService.CreateTaskList();
            // With a parent task the new task goes into that task's child list. Otherwise it goes
            // into the list passed in for the parent card.
            TaskListService.AddTaskEx(parentTask != null ? parentTask.MainInfo.ChildTaskList : parentCardTaskList, task, parentCard, lockAndSave);
            return task;
        }

        public Task CopyTask(Task task)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");

            // The copy is made on the card data level, so the result has a new id and is then
            // loaded through Context.
            CardData sourceCardData = UserSession.CardManager.GetCardData(Context.GetObjectRef(task).Id);
            CardData cardDataCopy = sourceCardData.Copy();
            Task taskCopy = Context.GetObject<Task>(cardDataCopy.Id);
            // Resets the copy to the kind's first state whose built-in state is initialization. If
            // the kind has no such state, the state becomes null.
            taskCopy.SystemInfo.State = StateService.GetStates(taskCopy.SystemInfo.CardKind).FirstOrDefault(item => item.BuiltInState == Task.InitializationState.Id);
            taskCopy.Comments.Clear();
            Context.SaveObject(taskCopy);

            // запись копирования задачи в журнал
            LogItemDetailsCollection detailsXml = new LogItemDetailsCollection();
            detailsXml.Add(LocalizationManager.GetLibraryId(), "TaskService_TaskCopied", new string[] { task.Description });
            // The entry is written on the source task, not on the copy.
            LogService.AddLogMessage(task, Task.CopyChildTaskOperation, detailsXml);

            return taskCopy;
        }

        [Obsolete("This method is obsolete. Do not use it. Use CopyResultsToParentTask method with task and parentTask parameters.")]
        public void CopyResultsToParentTask(Task task, TaskCopyResultsOptions options)
        {
            // Reads the parent from the task itself, so a task with no parent fails the null check
            // in the other overload.
            CopyResultsToParentTask(task, task.MainInfo.ParentTask, options);
        }

        public void CopyResultsToParentTask(Task task, Task parentTask, TaskCopyResultsOptions options)
        {
            if (task == null)
                throw Error.ArgumentNull("task");
            if (parentTask == null)
                throw Error.ArgumentNull("parentTask");
            if (options == null)
                throw Error.ArgumentNull("options");

            // Only a completed task may pass its results up. The error is raised as a
            // null-argument error that carries the task name.
            if (task.SystemInfo.State.BuiltInState != Task.CompletedState.Id)
                throw Error.ArgumentNull(string.Format(
                    Resources.TaskService_TaskIsNotInCompletedState, task.MainInfo.Name));
            if (!StateService.IsOperationAllowedFull(Task.CopyResultsToParentTaskOperation, task))
                throw ServiceError.OperationAccessDenied(Task.CopyResultsToParentTaskOperation.LocalizedName);

            // копирование итогового сообщения
            if (options.CopyReport && !string.IsNullOrWhiteSpace(task.MainInfo.Report))
            {
                // Only a lock held by another user or session stops the copy. The parent task
                // itself is not locked here.
                ObjectLockInfo parentTaskReportLockInfo = Context.GetObjectLockInfo(parentTask);
                if (parentTaskReportLockInfo.Status == ObjectLockStatus.LockedByAnotherUser
                    || parentTaskReportLockInfo.Status == ObjectLockStatus.LockedByAnotherSession)
                {
                    throw ServiceError.ObjectLockedException(
                        string.Format(Resources.TaskListService_TaskLockedByUser, parentTask.MainInfo.Name,
                        parentTaskReportLockInfo.Owner));
                }
                // The new parent report is built as the old parent report, a blank line, the name
                // of whoever completed the child, and then the child report. For example, parent
                // "Draft ready" and child "Signed" by a completer shown as "Clerk" give "Draft
                // ready", an empty line, "Clerk", and then "Signed".
                StringBuilder reportStringBuilder = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(parentTask.MainInfo.Report))
                {
                    reportStringBuilder.AppendLine(parentTask.MainInfo.Report).AppendLine();
                }
                if (task.MainInfo.CompletedUser != null)
                {
                    reportStringBuilder.AppendLine(task.MainInfo.CompletedUser.DisplayName);
                }
                reportStringBuilder.Append(task.MainInfo.Report);
                parentTask.MainInfo.Report = reportStringBuilder.ToString();
            }

            // копирование вложений
            if (options.References.Count > 0)
            {
                // привязка копии
                if (options.CopyReferences || options.CopyReferencesBehavior == CopyReferencesBehaviorMode.UseResultLink)
                {
                    ObjectLockInfo referenceListLockInfo = Context.GetObjectLockInfo(parentTask.MainInfo.ReferenceList);
                    if (referenceListLockInfo.Status == ObjectLockStatus.LockedByAnotherUser
                        || referenceListLockInfo.Status == ObjectLockStatus.LockedByAnotherSession)
                    {
                        throw ServiceError.ObjectLockedException(
                            string.Format(Resources.TaskListService_ReferenceListLockedByUser, parentTask.MainInfo.Name,
                            referenceListLockInfo.Owner));
                    }
                    // Lock only when nobody holds the list. If this session already holds it, the
                    // flag is false, so the list is unlocked below only when this method took the
                    // lock.
                    bool needUnlockReferenceList = referenceListLockInfo.Status == ObjectLockStatus.NotLocked
                        ? Context.LockObject(parentTask.MainInfo.ReferenceList, false) : false;
                    foreach (ReferenceListReference reference in options.References)
                    {
                        ReferenceListService.CreateReferenceFromReference(parentTask.MainInfo.ReferenceList, reference);
                    }
                    if (needUnlockReferenceList)
                    {
                        Context.UnlockObject(parentTask.MainInfo.ReferenceList);
                    }
                    Context.SaveObject(parentTask.MainInfo.ReferenceList);
                }
                // создание копии и привязка ее
                else if (options.CopyReferencesBehavior == CopyReferencesBehaviorMode.CreateResultCopy)
                {
                    ObjectLockInfo referenceListLockInfo = Context.GetObjectLockInfo(parentTask.MainInfo.ReferenceList);
                    if (referenceListLockInfo.Status == ObjectLockStatus.LockedByAnotherUser
                        || referenceListLockInfo.Status == ObjectLockStatus.LockedByAnotherSession)
                    {
                        throw ServiceError.ObjectLockedException(
                            string.Format(Resources.TaskListService_ReferenceListLockedByUser, parentTask.MainInfo.Name,
                            referenceListLockInfo.Owner));
                    }
                    bool needUnlockReferenceList = referenceListLockInfo.Status == ObjectLockStatus.NotLocked
                        ? Context.LockObject(parentTask.MainInfo.ReferenceList, false) : false;
                    foreach (ReferenceListReference reference in options.References)
                    {
                        CardData referencedCardData = UserSession.CardManager.GetCardData(reference.Card);
                        if (referencedCardData != null)
                        {
                            CardData referencedCardDataCopy = referencedCardData.Copy();
                            ReferenceListService.CreateReference(parentTask.MainInfo.ReferenceList,
                                reference.Type, referencedCardDataCopy.Id, reference.CardType, false);
                        }
                    }
                    if (needUnlockReferenceList)
                    {
                        Context.UnlockObject(parentTask.MainInfo.ReferenceList);
                    }
                    // A behavior mode other than the two handled here leaves the reference list
                    // untouched.
                    Context.SaveObject(parentTask.MainInfo.ReferenceList);
                }
            }

            // запись копирования результатов в журнал
            LogService.AddLogMessage(task, Task.CopyResultsToParentTaskOperation,
                string.Format(Resources.TaskService_CopiedResultsToParentTask, task.Description, parentTask.Description));
        }

        public void CopyDataFromParentTask(Task task, KindSetting.TaskSetting taskSetting, Task parentTask)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");
            if (taskSetting == null)
                throw ServiceError.ArgumentNull("taskSetting");
            if (parentTask == null)
                throw ServiceError.ArgumentNull("parentTask");

            // Fields are copied before references.
            CopyFieldsFromParentTask(task, parentTask);
            CopyReferencesFromParentTask(task, parentTask);
        }

        public void AddLinkOnParentCard(Task task, KindSetting.TaskSetting taskSetting, BaseCard card)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");
            if (taskSetting == null)
                throw ServiceError.ArgumentNull("taskSetting");
            if (card == null)
                throw ServiceError.ArgumentNull("card");

            // The link type is chosen by the parent card type. If it stays null, no reference is
            // added.
            LinksLinkType linkType = null;

            // карточка
            if (card.CardType.Id == CardTaskGroup.ID)
            {
                // For a task group parent the link type comes from the group kind's settings. An
                // empty Guid there means no link type is configured.
                KindSetting.TaskGroupSetting taskGroupSetting =
                    Context.GetService<ITaskGroupService>().GetKindSettings(card.SystemInfo.CardKind);
                if (taskGroupSetting != null && taskGroupSetting.TasksLinkType != Guid.Empty)
                    linkType = Context.GetObject<LinksLinkType>(taskGroupSetting.TasksLinkType);
            }
            // Сверка документов
            else if (card.CardType.Id == CardReconcile.ID)
            {
                // For a reconciliation card the first configured attachment link type is used.
                if (taskSetting.Reference != null && taskSetting.Reference.AttachmentLinkTypes != null)
                {
                    KindSetting.TaskReferenceLinkTypeSetting linkTypeSetting = taskSetting.Reference.AttachmentLinkTypes.FirstOrDefault();
                    if (linkTypeSetting != null)
                        linkType = linkTypeSetting.LinkType;
                }
            }
            // сообщение
            else
            {
                // For any other card the first configured main document link type is used.
                if (taskSetting.Reference != null && taskSetting.Reference.MainDocumentLinkTypes != null)
                {
                    KindSetting.TaskReferenceLinkTypeSetting linkTypeSetting = taskSetting.Reference.MainDocumentLinkTypes.FirstOrDefault();
                    if (linkTypeSetting != null)
                        linkType = linkTypeSetting.LinkType;
                }
            }

            if (linkType != null)
            {
                // The reference list is created and saved on demand, before it is attached to the
                // task.
                if (task.MainInfo.ReferenceList == null)
                {
                    ReferenceList referenceList = ReferenceListService.CreateReferenceList();
                    Context.SaveObject(referenceList);
                    task.MainInfo.ReferenceList = referenceList;
                }
                // The reference is labelled with the card description, or with the card type name
                // when the description is empty.
                ReferenceListService.CreateReference(task.MainInfo.ReferenceList, linkType, card,
                        string.IsNullOrEmpty(card.Description) ? card.CardType.Name : card.Description, false);
            }
        }

        public BuiltInState GetTaskBuiltInState(Task task)
        {
            if (task == null)
                throw Error.ArgumentNull("task");

            // A task without a state gives null. A state whose built-in id is not registered for
            // the task card type also gives null.
            if (task.SystemInfo.State == null)
                return null;
            return BuiltInState.GetRegistered(CardTask.ID).FirstOrDefault(state => state.Id == task.SystemInfo.State.BuiltInState);
        }

        public void ChangeTaskCurrentPerformer(Task task, StaffEmployee employee)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");
            if (employee == null)
                throw ServiceError.ArgumentNull("employee");

            if (!StateService.IsOperationAllowedFull(Task.ChangeCurrentPerformerOperation, task))
                throw ServiceError.OperationAccessDenied(Task.ChangeCurrentPerformerOperation.LocalizedName);
            // When the task has no current performers, nothing is replaced and nothing is logged,
            // even though the permission check above has already passed.
            if (task.CurrentPerformers.Count > 0)
            {
                // Only the first old performer's name goes to the journal, but the whole list is
                // cleared and replaced with the single new employee.
                StaffEmployee oldCurrentPerformer = task.CurrentPerformers.First().Employee;
                task.CurrentPerformers.Clear();
                task.CurrentPerformers.Add(new TaskCurrentPerformer { Employee = employee });

                string oldCurrentPerformerName = (oldCurrentPerformer == null) ? string.Empty : oldCurrentPerformer.DisplayName;
                LogItemDetailsCollection detailsXml = new LogItemDetailsCollection();
                detailsXml.Add(LocalizationManager.GetLibraryId(), "TaskService_CurrentPerformerChanged", new string[] { oldCurrentPerformerName, employee.DisplayName });
                LogService.AddLogMessage(task, Task.ChangeCurrentPerformerOperation, detailsXml);
            }
        }

        public void ChangeTaskExecutionDate(Task task, DateTime? newStartDate, DateTime? newEndDate, string comment)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");
            // At least one of the two dates is required. Any date that is passed must not be
            // DateTime.MinValue.
            if (!newStartDate.HasValue && !newEndDate.HasValue)
                throw ServiceError.ArgumentNull("newStartDate and newEndDate");

            if (newStartDate.HasValue && (newStartDate == DateTime.MinValue || newStartDate == null))
                throw ServiceError.ArgumentNull("newStartDate");
            if (newEndDate.HasValue && (newEndDate == DateTime.MinValue || newEndDate == null))
                throw ServiceError.ArgumentNull("newEndDate");
            if (!StateService.IsOperationAllowedFull(Task.ChangeExecutionDateOperation, task))
                throw ServiceError.OperationAccessDenied(Task.ChangeExecutionDateOperation.LocalizedName);

            DateTime? currentStartDate = task.MainInfo.StartDate;
            DateTime? oldEndDate = task.MainInfo.EndDate;

            // Сохраняем предыдущие даты.
            task.MainInfo.StartDateBeforePostponement = currentStartDate;
            task.MainInfo.EndDateBeforePostponement = oldEndDate;

            // A date that is not passed keeps the task's current value, so the range check
            // compares the dates the task will end up with.
            var referenceStartDate = newStartDate.HasValue ? (DateTime?) newStartDate.Value : currentStartDate;
            var referenceEndDate = newEndDate.HasValue ? (DateTime?) newEndDate.Value : oldEndDate;

            // A missing date counts as DateTime.MinValue here. For example, with a current start
            // at 09:00 and only a new end at 08:00 the same day, the span is -1 hour and the call
            // throws. With no current start and only a new end, the span is positive and the call
            // passes.
            var timeSpan = referenceEndDate.GetValueOrDefault() - referenceStartDate.GetValueOrDefault();
            if (timeSpan.TotalHours < 0)
                throw ServiceError.ArgumentOutOfRange("EndDate - StartDate");

            // Every accepted call counts as one postponement, even when the dates are unchanged.
            task.MainInfo.PostponementCount++;

            if (task.MainInfo.StartDate != referenceStartDate)
                task.MainInfo.StartDate = referenceStartDate;
            if (task.MainInfo.EndDate != referenceEndDate)
                task.MainInfo.EndDate = referenceEndDate;

            if (!string.IsNullOrEmpty(comment))
            {
                // A comment needs the separate add-comment permission. That is checked only after
                // the dates have been changed in memory.
                if (!StateService.IsOperationAllowedFull(Task.AddCommentOperation, task))
                    throw ServiceError.OperationAccessDenied(Task.AddCommentOperation.LocalizedName);
                AddComment(task, CurrentUser, string.Format(Resources.TaskService_ChangeExecutionDateComment, comment));
            }

            // The old values are logged in a fixed invariant format, for example 09:00 on some day
            // becomes dd.MM.yyyy 09:00. A missing or MinValue date is logged as ValueNotSetText.
            string oldStartDateText = (currentStartDate.HasValue && currentStartDate.Value != DateTime.MinValue) ? currentStartDate.Value.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) : ValueNotSetText;
            string oldEndDateText = (oldEndDate.HasValue && oldEndDate.Value != DateTime.MinValue) ? oldEndDate.Value.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) : ValueNotSetText;
            LogItemDetailsCollection detailsXml = new LogItemDetailsCollection();
            detailsXml.Add(LocalizationManager.GetLibraryId(), "TaskService_ExecutionDateChanged", new string[] { oldStartDateText, oldEndDateText });
            LogService.AddLogMessage(task, Task.ChangeExecutionDateOperation, detailsXml);
        }

        public void ChangeTaskController(Task task, StaffEmployee employee, DateTime? сontrolDate)
        {
            if (task == null)
                throw ServiceError.ArgumentNull("task");
            if (employee == null)
                throw ServiceError.ArgumentNull("employee");
            if (!StateService.IsOperationAllowedFull(Task.EditInspectionParamsOperation, task))
                throw ServiceError.OperationAccessDenied(Task.EditInspectionParamsOperation.LocalizedName);

            StaffEmployee oldController = task.MainInfo.Controller;
            // The controller is always replaced. The control date changes only when a value is
            // passed; otherwise the task's existing date is kept and logged.
            task.MainInfo.Controller = employee;
            if (сontrolDate.HasValue)
                task.MainInfo.ControlDate = сontrolDate;

            // "G" is formatted with the current culture, unlike the invariant format used for
            // execution dates.
            string controlDate = !task.MainInfo.ControlDate.HasValue ? ValueNotSetText
                : task.MainInfo.ControlDate.Value.ToString("G");

            string oldControllerText = oldController == null ? ValueNotSetText : oldController.DisplayName;

            LogItemDetailsCollection detailsXml = new LogItemDetailsCollection();
            detailsXml.Add(LocalizationManager.GetLibraryId(), "TaskService_ControllerChanged",
                new string[] { oldControllerText, employee.DisplayName, controlDate });

            LogService.AddLogMessage(task, Task.EditInspectionParamsOperation, detailsXml);
        }

        public bool ValidateForBegin(Task task, out string errorMessage)
        {
            if (task == null)
                throw Error.ArgumentNull("task");

            // On success errorMessage still holds the resource prefix rather than an empty string,
            // so callers have to use the return value.
            errorMessage = string.Empty;

            // Each missing field appends its resource name to the prefix, separated by ", ". For
            // example, a missing author and a blank name give the prefix followed by the author
            // name, then ", ", then the name label.
            StringBuilder errorMessageStringBuilder = new StringBuilder(Resources.TaskService_CompleteRequiredFields);
            bool isCorrectRequiredFields = true;
            if (task.MainInfo.Author == null)
            {
                errorMessageStringBuilder.Append(Resources.TaskService_Author);
                isCorrectRequiredFields = false;
            }
            // A name made only of whitespace counts as missing.
            if (string.IsNullOrEmpty(task.MainInfo.Name) || string.IsNullOrEmpty(task.MainInfo.Name.Trim()))
            {
                if (!isCorrectRequiredFields)
                    errorMessageStringBuilder.Append(", ");
                errorMessageStringBuilder.Append(Resources.TaskService_Name);
                isCorrectRequiredFields = false;
            }
            // A null performer list and an empty one are both rejected.
            if (task.MainInfo.SelectedPerformers == null || task.MainInfo.SelectedPerformers.Count == 0)
            {
                if (!isCorrectRequiredFields)
                    errorMessageStringBuilder.Append(", ");
                errorMessageStringBuilder.Append(Resources.TaskService_Performers);
                isCorrectRequiredFields = false;
            }
            errorMessage = errorMessageStringBuilder.ToString();
            return isCorrectRequiredFields;
        }

        #endregion
    }
}
