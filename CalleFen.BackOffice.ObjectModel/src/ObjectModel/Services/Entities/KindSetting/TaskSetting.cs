/*
 * Holds the task kind settings for one extended setting group. The constructor seeds two flags,
 * then builds each child settings object from the group's Groups through the ISettingsService
 * resolved from the context. Each child is exposed through a read-only property tagged with its
 * group name. Operation signatures are built differently, as a collection over the nested
 * OperationSignatures group. Scalar options are auto-properties tagged with ExtensionSetting and
 * DefaultValue.
 */
using System.ComponentModel;

using CalleFen.Platform.ObjectModel;

using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.Tasks;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	[ExtensionSettingGroup("TaskKindSettings")]
	public sealed class TaskSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Each child setting object is created once in the constructor and returned unchanged by
		/// its getter, so callers can edit it in place but cannot swap it out.
		/// </summary>
		private TaskPerformingSetting performingSetting;
		private TaskDelegationSetting delegationSetting;
		private TaskReferenceSetting referenceSetting;
		private TaskRoutingSetting routingSettings;
		private TaskRejectionSetting rejectionSettings;
		private TaskCompletionSetting taskCompletionSetting;
		private TaskChildKindSettings taskChildKindSettings;
		private TaskGroupChildKindSettings taskGroupChildKindSettings;
		private TaskChildCopySetting taskChildCopySetting;
		private ContextualPropertyObjectCollection<TaskOperationSignatureSetting> operationSignatures;
		private TaskEmailNotificationSetting taskEmailNotificationSetting;
		private TRTaskKindSettings trTaskKindSettings;

		internal TaskSetting(
			KindsCardExtendedSettingGroup group,
			CalleFen.Platform.ObjectModel.ObjectContext context)
			: base(group, context)
		{
			// These two flags become true before any child is built; the other scalar settings
			// keep their CLR defaults until something assigns them.
			this.AuthorAdditionalSearchMode = true;
			this.UseBusinessCalendar = true;

			// Each call resolves SettingsService anew, eleven lookups in all, and passes the whole
			// group.Groups; which subgroup a given type reads is decided inside
			// CreateKindPropertyObject.
			this.performingSetting = this.SettingsService.CreateKindPropertyObject<TaskPerformingSetting>(group.Groups);
			this.delegationSetting = this.SettingsService.CreateKindPropertyObject<TaskDelegationSetting>(group.Groups);
			this.referenceSetting = this.SettingsService.CreateKindPropertyObject<TaskReferenceSetting>(group.Groups);
			this.routingSettings = this.SettingsService.CreateKindPropertyObject<TaskRoutingSetting>(group.Groups);
			this.rejectionSettings = this.SettingsService.CreateKindPropertyObject<TaskRejectionSetting>(group.Groups);
			this.taskCompletionSetting = this.SettingsService.CreateKindPropertyObject<TaskCompletionSetting>(group.Groups);
			this.taskChildKindSettings = this.SettingsService.CreateKindPropertyObject<TaskChildKindSettings>(group.Groups);
			this.taskGroupChildKindSettings = this.SettingsService.CreateKindPropertyObject<TaskGroupChildKindSettings>(group.Groups);
			this.taskChildCopySetting = this.SettingsService.CreateKindPropertyObject<TaskChildCopySetting>(group.Groups);
			// This line bypasses the settings service: GetGroup selects the nested group by name,
			// and that group's Groups feed a ContextualPropertyObjectCollection of
			// TaskOperationSignatureSetting built with this context.
			this.operationSignatures = new ContextualPropertyObjectCollection<TaskOperationSignatureSetting>(group.Groups.GetGroup("OperationSignatures").Groups, context);
			this.taskEmailNotificationSetting = this.SettingsService.CreateKindPropertyObject<TaskEmailNotificationSetting>(group.Groups);
			this.trTaskKindSettings = this.SettingsService.CreateKindPropertyObject<TRTaskKindSettings>(group.Groups);
		}

		/// <summary>
		/// The constructor sets this to true, matching the declared default.
		/// </summary>
		[ExtensionSetting("AuthorAdditionalSearchMode")]
		[DefaultValue(true)]
		public bool AuthorAdditionalSearchMode { get; set; }

		[ExtensionSettingGroup("Performing")]
		public TaskPerformingSetting Performing { get { return this.performingSetting; } }

		[ExtensionSettingGroup("Delegation")]
		public TaskDelegationSetting Delegation { get { return this.delegationSetting; } }

		[ExtensionSettingGroup("References")]
		public TaskReferenceSetting Reference { get { return this.referenceSetting; } }

		[ExtensionSettingGroup("Routing")]
		public TaskRoutingSetting Routing { get { return this.routingSettings; } }

		[ExtensionSettingGroup("Rejection")]
		public TaskRejectionSetting Rejection { get { return this.rejectionSettings; } }

		[ExtensionSettingGroup("Completion")]
		public TaskCompletionSetting Completion { get { return this.taskCompletionSetting; } }

		[ExtensionSettingGroup("TaskKind")]
		public TaskChildKindSettings ChildKind { get { return this.taskChildKindSettings; } }

		[ExtensionSettingGroup("TaskGroupKind")]
		public TaskGroupChildKindSettings GroupChildKind { get { return this.taskGroupChildKindSettings; } }

		[ExtensionSettingGroup("TaskCopy")]
		public TaskChildCopySetting ChildCopy { get { return this.taskChildCopySetting; } }

		/// <summary>
		/// Unlike the other child properties, this one returns the collection built in the
		/// constructor rather than a single settings object.
		/// </summary>
		[ExtensionSettingGroup("OperationSignatures")]
		public ContextualPropertyObjectCollection<TaskOperationSignatureSetting> OperationSignatures { get { return this.operationSignatures; } }

		[ExtensionSettingGroup("EmailNotification")]
		public TaskEmailNotificationSetting EmailNotification { get { return this.taskEmailNotificationSetting; } }

		[ExtensionSettingGroup("EmailNotification")]
		public TRTaskKindSettings TaskRoutingTaskKindSettings { get { return this.trTaskKindSettings; } }

		[ExtensionSetting("UseAsContainer"), DefaultValue(false)]
		public bool UseAsContainer { get; set; }

		[ExtensionSetting("AttachmentEditMode"), DefaultValue(AttachmentEditMode.Readonly)]
		public AttachmentEditMode AttachmentEditMode { get; set; }

		[ExtensionSetting("UseBusinessCalendar"), DefaultValue(false)]
		public bool UseBusinessCalendar { get; set; }

		/// <summary>
		/// Looked up from Context on every access rather than cached, so each read returns whatever
		/// ISettingsService the context holds at that moment.
		/// </summary>
		private ISettingsService SettingsService
		{
			get { return this.Context.GetService<ISettingsService>(); }
		}
	}
}
