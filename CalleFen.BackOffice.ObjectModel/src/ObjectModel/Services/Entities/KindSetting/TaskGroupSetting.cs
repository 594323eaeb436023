/*
 * Holds the settings of a task group card kind: default and delegation task card kinds, two link
 * type ids, and a nested reference setting object that the settings service builds from the
 * group's subgroups.
 */
using System;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки вида карточки группы заданий.
	/// </summary>
	[ExtensionSettingGroup("TaskGroupKindSettings")]
	public sealed class TaskGroupSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Assigned once in the constructor and returned by Reference.
		/// </summary>
		private TaskGroupReferenceSetting referenceSetting;

		internal TaskGroupSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// The settings service is fetched from this.Context, which the base constructor has
			// already set, so the call works inside the constructor.
			this.referenceSetting = this.SettingsService.CreateKindPropertyObject<TaskGroupReferenceSetting>(group.Groups);
		}

		/// <summary>
		/// Настройки ссылок.
		/// </summary>
		[ExtensionSettingGroup("References")]
		[ResCategory("TaskGroupKindSettings")]
		[ResDisplayName("References")]
		[ResDescription("References")]
		public TaskGroupReferenceSetting Reference
		{ 
			// Returns the object created in the constructor; the field is not reassigned.
			get { return this.referenceSetting; } 
		}

		/// <summary>
		/// Вид задания по умолчанию.
		/// </summary>
		[ExtensionSetting("DefaultTaskCardKind")]
		[ResCategory("TaskGroupKindSettings")]
		[ResDisplayName("DefaultTaskCardKind")]
		[ResDescription("DefaultTaskCardKind")]
		public Guid DefaultTaskCardKind { get; set; }

		/// <summary>
		/// Вид карточки задания, используемый при делегировании.
		/// </summary>
		[ExtensionSetting("TaskCardKindResponsiblePerformer")]
		[ResCategory("TaskGroupKindSettings")]
		[ResDisplayName("TaskCardKindResponsiblePerformer")]
		[ResDescription("TaskCardKindResponsiblePerformer")]
		public Guid TaskCardKindResponsiblePerformer { get; set; }

		/// <summary>
		/// Идентификатор типа связи Тема-Задание.
		/// </summary>
		[ExtensionSetting("TasksLinkType")]
		[ResCategory("TaskGroupKindSettings")]
		[ResDisplayName("TasksLinkType")]
		[ResDescription("TasksLinkType")]
		public Guid TasksLinkType { get; set; }

		/// <summary>
		/// Идентификатор типа связи на задание по URL.
		/// </summary>
		[ExtensionSetting("UrlLinkType")]
		[ResCategory("TaskGroupKindSettings")]
		[ResDisplayName("UrlLinkType")]
		[ResDescription("UrlLinkType")]
		public Guid UrlLinkType { get; set; }

		/// <summary>
		/// Looked up from the context on each access rather than cached; within this class only the
		/// constructor uses it.
		/// </summary>
		private ISettingsService SettingsService { get { return this.Context.GetService<ISettingsService>(); } }
	}
}
