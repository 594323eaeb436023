using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Автоматическое создание отчетов.
	/// </summary>
	[ExtensionSettingGroup("CompletionMain")]
	public class TaskAutoCompletionSetting : ContextualPropertyObject
	{
		internal TaskAutoCompletionSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Тип автоматического создания отчетов
		/// </summary>
		[ExtensionSetting("TaskAutoCompletionType")]
		[ResCategory("CompletionMain"), ResDisplayName("TaskAutoCompletionType"), ResDescription("TaskAutoCompletionType")]
		[Browsable(true)]
		public TaskAutoCompletionType AutoCompletionType { get; set; }

		/// <summary>
		/// Завершать дочерние задачи при завершении текущей
		/// </summary>
		[ExtensionSetting("CompleteChildrenAtTaskCompletion")]
		[ResCategory("CompletionMain"), ResDisplayName("CompleteChildrenAtTaskCompletion"), ResDescription("CompleteChildrenAtTaskCompletion")]
		[Browsable(true)]
		public bool CompleteChildrenAtTaskCompletion { get; set; }

		/// <summary>
		/// Завершать дочерние задачи от групп при завершении группы
		/// </summary>
		[ExtensionSetting("CompleteChildrenTaskGroups")]
		[ResCategory("CompletionMain"), ResDisplayName("CompleteChildrenTaskGroups"), ResDescription("CompleteChildrenTaskGroups")]
		[Browsable(true)]
		public bool CompleteChildrenTaskGroups { get; set; }

		/// <summary>
		/// Аннулировать подзадачи при завершении родительской
		/// </summary>
		[ExtensionSetting("RecallChildrenMode")]
		[ResCategory("CompletionMain"), ResDisplayName("RecallChildrenMode"), ResDescription("RecallChildrenMode")]
		[Browsable(true)]
		public RecallChildrenMode RecallChildrenMode { get; set; }

		/// <summary>
		/// Аннулировать задачи групп при завершении задачи
		/// </summary>
		[ExtensionSetting("RecallChildrenTaskGroupsMode")]
		[ResCategory("CompletionMain"), ResDisplayName("RecallChildrenTaskGroupsMode"), ResDescription("RecallChildrenTaskGroupsMode")]
		[Browsable(true)]
		public RecallChildrenTaskGroupsMode RecallChildrenTaskGroupsMode { get; set; }
	}
}
