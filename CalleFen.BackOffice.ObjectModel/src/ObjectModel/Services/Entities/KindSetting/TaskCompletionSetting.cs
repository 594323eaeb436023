/*
 * Groups the task completion settings into four parts: main requirements, automatic report
 * creation, completion that depends on related tasks, and report parameters. The constructor
 * builds each part through the settings service from this group's subgroups. Read-only properties
 * expose those instances, and each property is marked as a setting group.
 */
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки завершения задачи
	/// </summary>
	[ExtensionSettingGroup("Completion")]
	public sealed class TaskCompletionSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Each part is created once in the constructor and never reassigned, so the properties
		/// always return the same instances.
		/// </summary>
		private TaskCompletionMainSetting taskCompletionMainSetting;
		private TaskAutoCompletionSetting taskAutoCompletionSetting;
		private TaskDependingOnRelatedTasksCompletionSetting taskDependingOnRelatedTasksCompletionSetting;
		private TaskCompletionParametersSetting taskCompletionParametersSetting;

		internal TaskCompletionSetting(KindsCardExtendedSettingGroup group, ObjectContext context) :
			base(group, context)
		{
			// The settings service comes from Context, which the base constructor receives before
			// this body runs, so these calls need a context that provides ISettingsService.
			taskCompletionMainSetting = SettingsService.CreateKindPropertyObject<TaskCompletionMainSetting>(group.Groups);
			taskAutoCompletionSetting = SettingsService.CreateKindPropertyObject<TaskAutoCompletionSetting>(group.Groups);
			taskDependingOnRelatedTasksCompletionSetting = SettingsService.CreateKindPropertyObject<TaskDependingOnRelatedTasksCompletionSetting>(group.Groups);
			taskCompletionParametersSetting = SettingsService.CreateKindPropertyObject<TaskCompletionParametersSetting>(group.Groups);
		}

		/// <summary>
		/// Resolved from the context on every access rather than cached.
		/// </summary>
		private ISettingsService SettingsService
		{
			get
			{
				return Context.GetService<ISettingsService>();
			}
		}

		/// <summary>
		/// Основные настройки
		/// </summary>
		[ExtensionSettingGroup("CompletionMain")]
		[ResCategory("Completion"), ResDisplayName("CompletionMain"), ResDescription("CompletionMain")]
		[Browsable(true)]
		public TaskCompletionMainSetting TaskCompletionMainSetting
		{
			get
			{
				return taskCompletionMainSetting;
			}
		}

		/// <summary>
		/// Настройки автоматического создания отчетов
		/// </summary>
		[ExtensionSettingGroup("CompletionMain")]
		[ResCategory("Completion"), ResDisplayName("CompletionMain"), ResDescription("CompletionMain")]
		[Browsable(true)]
		public TaskAutoCompletionSetting TaskAutoCompletionSetting
		{
			get
			{
				return taskAutoCompletionSetting;
			}
		}

		/// <summary>
		/// Настройки завершения задачи в зависимости от связанных задач
		/// </summary>
		[ExtensionSettingGroup("DependingOnRelatedTasksCompletion")]
		[ResCategory("Completion"), ResDisplayName("DependingOnRelatedTasksCompletion"), ResDescription("DependingOnRelatedTasksCompletion")]
		[Browsable(true)]
		public TaskDependingOnRelatedTasksCompletionSetting TaskDependingOnRelatedTasksCompletionSetting
		{
			get
			{
				return taskDependingOnRelatedTasksCompletionSetting;
			}
		}

		/// <summary>
		/// Настройки параметров отчета о выполнении задачи
		/// </summary>
		[ExtensionSettingGroup("CompletionParameters")]
		[ResCategory("Completion"), ResDisplayName("CompletionParameters"), ResDescription("CompletionParameters")]
		[Browsable(true)]
		public TaskCompletionParametersSetting TaskCompletionParametersSetting
		{
			get
			{
				// Returns the report-parameters part built in the constructor; there is no setter,
				// so callers change that object's properties instead of replacing it.
				return taskCompletionParametersSetting;
			}
		}
	}
}
