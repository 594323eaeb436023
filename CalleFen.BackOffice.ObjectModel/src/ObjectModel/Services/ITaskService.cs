/*
 * Declares the task card service contract. It covers creating tasks from kinds, templates or a
 * parent, presets for delegates and child kinds, and changing performer, dates and controller. It
 * also covers delegation, completion with completion parameters and options, and state moves such
 * as taking to work, rejecting, deferring, accepting and recalling. The rest handles comments,
 * selected performers, digital signatures and their verification, attachment preparation into a
 * folder, and handling of child tasks on completion and recall. Several older overloads take a
 * TaskSetting; their obsolete attributes point callers to the newer forms without it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.BackOffice.DigitalSignature;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	public interface ITaskService
	{
		/// <summary>
		/// Current form of default initialization; the obsolete two-argument overload and
		/// ApplyDefaultSettings both point callers to this one.
		/// </summary>
		void InitializeDefaults(Task task);
		[Obsolete("This method is obsolete. Use InitializeDefaults with Task instance as parameter")]
		void InitializeDefaults(Task task, TaskSetting taskSetting);
		[Obsolete("This method is obsolete. Do not use it at all. If you want to initialize default task kind settings, use InitializeDefaults with Task instance as parameter")]
		TaskSetting ApplyDefaultSettings(Task task, bool newCard);
		[Obsolete("This method is obsolete. Do not use it at all, because it does nothing")]
		void ApplyTaskSettings(Task task, TaskSetting taskSetting);

		/// <summary>
		/// The five AddDelegatePreset overloads match the non-None PerformerType members; this one
		/// takes a search word id.
		/// </summary>
		TaskPresetDelegate AddDelegatePreset(Task task, Guid searchWord);
		TaskPresetDelegate AddDelegatePreset(Task task, StaffEmployee employee);
		TaskPresetDelegate AddDelegatePreset(Task task, StaffUnit unit);
		TaskPresetDelegate AddDelegatePreset(Task task, StaffGroup group);
		TaskPresetDelegate AddDelegatePreset(Task task, StaffRole role);
		TaskPresetChildCopyField AddChildCopyField(Task task);
		/// <summary>
		/// Unlike the other Add methods it works on a supplied collection of child kind settings,
		/// not on a task.
		/// </summary>
		TaskPresetChildKindSetting AddChildKindSettings(KindsCardKind kindsCardKind,
			ObjectCollection<TaskPresetChildKindSetting> kindSettings, bool creatable);

		Task CreateTask();
		Task CreateTask(KindsCardKind kind);
		Task CreateTaskFromTemplate(Guid templateId);

		Task CreateChildTask(Task parentTask, KindsCardKind kind, BaseCard parentCard, TaskList parentCardTaskList);
		/// <summary>
		/// Same inputs as CreateChildTask plus a lockAndSave flag the short form does not expose.
		/// </summary>
		Task CreateChildTaskEx(Task parentTask, KindsCardKind kind, BaseCard parentCard, TaskList parentCardTaskList, bool lockAndSave);

		Task CopyTask(Task task);

		[Obsolete("This method is obsolete. Do not use it. Use CopyResultsToParentTask method with task and parentTask parameters.")]
		void CopyResultsToParentTask(Task task, TaskCopyResultsOptions options);
		/// <summary>
		/// Takes the parent task explicitly; the obsolete overload above has no parentTask
		/// parameter.
		/// </summary>
		void CopyResultsToParentTask(Task task, Task parentTask, TaskCopyResultsOptions options);
		void CopyDataFromParentTask(Task task, TaskSetting taskSetting, Task parentTask);
		void AddLinkOnParentCard(Task task, TaskSetting taskSetting, BaseCard card);

		BuiltInState GetTaskBuiltInState(Task task);
		void ChangeTaskCurrentPerformer(Task task, StaffEmployee employee);
		/// <summary>
		/// Both dates are nullable, so either can be passed as null.
		/// </summary>
		void ChangeTaskExecutionDate(Task task, DateTime? newStartDate, DateTime? newEndDate, string comment);
		void ChangeTaskController(Task task, StaffEmployee employee, DateTime? сontrolDate);

		/// <summary>
		/// Both validators return the verdict as a bool and the reason through errorMessage.
		/// </summary>
		bool ValidateForBegin(Task task, out string errorMessage);
		bool ValidateInactivePerformers(Task task, out string errorMessage);

		void TakeToWork(Task task);

		[Obsolete("This method is obsolete: use the method without task settings")]
		bool Delegate(Task task, TaskSetting taskSetting, IEnumerable<StaffEmployee> delegates, StaffEmployee noticeable, bool restrictDelegation, bool returnAfterDelegation, string comment);

		bool Delegate(Task task, IEnumerable<StaffEmployee> delegates, StaffEmployee noticeable, bool restrictDelegation, bool returnAfterDelegation, string comment);

		/// <summary>
		/// Adds delegatedUser to the current Delegate form; only the obsolete overload also takes a
		/// TaskSetting.
		/// </summary>
		bool Delegate(Task task, IEnumerable<StaffEmployee> delegates, StaffEmployee noticeable, bool restrictDelegation, bool returnAfterDelegation, string comment, StaffEmployee delegatedUser);

		/// <summary>
		/// Returns a StatesState, whereas several other state changes return BuiltInState or
		/// nothing.
		/// </summary>
		StatesState CancelDelegate(Task task);

		IEnumerable<StaffEmployee> ResolveDelegatePerformer(Task task);

		IEnumerable<StaffEmployee> ResolveDelegatePerformer(Task task, StaffEmployee delegatedEmployee);

		bool IsTaskDelegated(Task task);

		TaskDelegate GetLastDelegate(Task task);

		TaskDelegate GetLastDelegate(Task task, bool returned);

		void RejectTask(Task task, StaffEmployee employee, string comment);

		void StopExecutionTask(Task task);

		/// <summary>
		/// Unlike StopExecutionTask it takes a force flag and returns a TaskStopExecutionInfo
		/// instead of nothing.
		/// </summary>
		TaskStopExecutionInfo StopExecutionRelatedTask(Task task, bool force);

		bool CanCompleteTask(Task task, TaskSetting taskSetting, out string errorMessage);

		/// <summary>
		/// Adds completedUser, matching the CompleteTask overload that also takes a completedUser.
		/// </summary>
		bool CanCompleteTask(Task task, TaskSetting taskSetting, StaffEmployee completedUser, out string errorMessage);

		/// <summary>
		/// Returns a state machine branch through an out parameter alongside the bool.
		/// </summary>
		bool CanCompleteTaskByCompletionParameter(Task task, out StatesStateMachineBranch branch);

		/// <summary>
		/// Filters by demandType; showInCompletionDialog is a nullable bool, so callers may pass
		/// null.
		/// </summary>
		IEnumerable<TaskCompletionParameterItemSetting> GetCompletionParametersWithEmptyValue(Task task, TaskSetting taskSetting, CompletionParameterDemand demandType,
			bool? showInCompletionDialog);

		bool HasCompletionParameterValue(Task task, Guid sectionId, string fieldAlias);

		IEnumerable<TaskCompletionParameter> GetCompletionParameters(Task task);

		/// <summary>
		/// Four overloads: an Icon or an Image for the picture, each with or without a
		/// StatesOperation.
		/// </summary>
		TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, Icon icon, int value);

		TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, Icon icon, int value, StatesOperation operation);

		TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, Image icon, int value);

		TaskCompletionParameter AddTaskCompletionParameter(Task task, string name, Image icon, int value, StatesOperation operation);

		/// <summary>
		/// Options take a file id where completion parameters take an icon.
		/// </summary>
		TaskCompletionOption AddTaskCompletionOption(Task task, string name, Guid fileId, int value, StatesOperation operation);

		TaskCompletionAdditionalOption AddTaskCompletionAdditionalOption(
			Task task, TaskCompletionParameter completionParameter, Guid sectionId, string field, bool required, bool? showDialog);

		/// <summary>
		/// Attaches to an option rather than a parameter, and its showDialog is an enum where
		/// AddTaskCompletionAdditionalOption uses a nullable bool.
		/// </summary>
		TaskCompletionOptionAdditionalField AddTaskCompletionAdditionalField(
			Task task, TaskCompletionOption completionOption, Guid sectionId, string field, bool required, TaskCompletionOptionAdditionalFieldShowDialog showDialog);

		void SetTaskCompletionResult(Task task, TaskCompletionParameter completionParameter);

		BuiltInState CompleteTask(Task task, string comments);

		BuiltInState CompleteTask(Task task, string comments, StaffEmployee completedUser);

		/// <summary>
		/// The three notification builders all take the task and a taskCardUrl string.
		/// </summary>
		MailNotificationInfo GetTaskCompletionMailNotificationInfo(Task task, string taskCardUrl);

		MailNotificationInfo GetTaskRejectionMailNotificationInfo(Task task, string taskCardUrl);

		MailNotificationInfo GetTaskAcceptanceMailNotificationInfo(Task task, string taskCardUrl);

		BuiltInState DoNotTakeToWorkTask(Task task);

		void DeferTask(Task task);

		void ChangeTask(Task task);

		void AcceptTask(Task task);

		void TakeTaskToRework(Task task);

		TaskComment AddComment(Task task, StaffEmployee author, string text);
		/// <summary>
		/// Allows an explicit creation date, which the shorter overload does not take.
		/// </summary>
		TaskComment AddComment(Task task, StaffEmployee author, string text, DateTime creationDate);

		void UpdateComment(TaskComment comment, string text);

		void RemoveComment(TaskComment comment);

		IEnumerable<StaffEmployee> GetSelectedPerformers(Task task);

		/// <summary>
		/// These five overloads act on TaskMainInfo rather than Task and cover the same performer
		/// kinds as AddDelegatePreset.
		/// </summary>
		TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffEmployee employee);

		TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffUnit unit);

		TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffGroup group);

		TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, StaffRole role);

		TaskSelectedPerformer AddSelectedPerformer(TaskMainInfo mainInfo, Guid searchWordId);

		void AddPerformer(Task task, StaffEmployee performer);

		bool IsCurrentUserCurrentPerformer(Task task);

		bool IsUserCurrentPerformer(Task task, StaffEmployee user);

		bool IsCurrentUserDeputyOfCurrentPerformer(Task task);

		/// <summary>
		/// These three checks take a sequence of TaskDelegate objects instead of a task.
		/// </summary>
		bool IsCurrentUserDeputyOfAnyDelegatedPerformer(IEnumerable<TaskDelegate> taskDelegates);

		bool IsCurrentUserDelegatedEmployee(IEnumerable<TaskDelegate> taskDelegates);

		bool IsAnyDeputyOfCurrentUserDelegatedEmployee(IEnumerable<TaskDelegate> taskDelegates);

		void StartTask(Task task);

		void RecallTask(Task task);

		#region Signed Objects

		SignatureList CreateSignatureList();

		/// <summary>
		/// Four AddSignature overloads: this base form, one adding signatureKind and skipOCSPCheck,
		/// one adding documents, and one adding documents with both of those settings.
		/// </summary>
		BaseCardSignature AddSignature(
			Task task,
			X509Certificate2 certificate,
			StatesOperation operation,
			Guid signatureType,
			IEnumerable<CardFieldSetting> fields);

		BaseCardSignature AddSignature(
			Task task,
			X509Certificate2 certificate,
			StatesOperation operation,
			Guid signatureType,
			IEnumerable<CardFieldSetting> fields,
			DigitalSignatureKind signatureKind,
			bool skipOCSPCheck);

		BaseCardSignature AddSignature(
			Task task,
			X509Certificate2 certificate,
			StatesOperation operation,
			Guid signatureType,
			IEnumerable<CardFieldSetting> fields,
			IEnumerable<Document> documents);

		BaseCardSignature AddSignature(
			Task task,
			X509Certificate2 certificate,
			StatesOperation operation,
			Guid signatureType,
			IEnumerable<CardFieldSetting> fields,
			IEnumerable<Document> documents,
			DigitalSignatureKind signatureKind,
			bool skipOCSPCheck);

		BaseCardSignatureVerification VerifySignature(
			Task task,
			BaseCardSignature signature,
			X509Certificate2 certificate,
			bool signDocument,
			IEnumerable<CardFieldSetting> fields);

		bool IsTaskSignaturePartFields(BaseCardSignaturePart part);

		bool HasTaskCompletionOptionFromReconcileStageCardEqualsWithTaskCompletionResult(Task task);

		void AddSignatureToCardReconcileLog(Task task, X509Certificate2 certificate);

		/// <summary>
		/// Adds signatureKind and skipOCSPCheck, as the longer AddSignature overloads do.
		/// </summary>
		void AddSignatureToCardReconcileLog(Task task, X509Certificate2 certificate, DigitalSignatureKind signatureKind, bool skipOCSPCheck);

		Stream GetSignaturePartStream(
			Task task,
			BaseCardSignaturePart signaturePart,
			IEnumerable<CardFieldSetting> fields);

		SignatureInfo GetPartSignatureInfo(Task task, BaseCardSignaturePart signaturePart, X509Certificate2 certificate);


		/// <summary>
		/// Unlike GetSignaturePartStream it takes no field settings.
		/// </summary>
		Stream GetSignaturePartContentStream(Task task, BaseCardSignaturePart signaturePart);



		#endregion

		List<string> PrepareTaskAttachments(Task task, string folderPath);

		string PrepareTaskSurveyAttachment(Task task, StaffEmployee employee, string folderPath);

		TaskSetting GetKindSettings(KindsCardKind kind);

		string GetExtensionName();

		/// <summary>
		/// Ids of tasks that were not processed come back through notProcessedTasks as a list of
		/// Guids.
		/// </summary>
		void ProcessChildTasksOnTaskCompletion(Task task, out IList<Guid> notProcessedTasks);

		void ProcessChildTasksOnTaskRecall(Task task, out IList<Guid> notProcessedTasks);

		/// <summary>
		/// Reports a single Task, not a list, through notProcessed.
		/// </summary>
		void CompleteTaskGroupParentTask(TaskGroup taskGroup, out Task notProcessed);
	}
}
