/*
 * Holds the child-task kind settings: a kind type and a collection of child kind entries. The
 * entries are stored under the "KindSettings" subgroup of this setting's group, and each entry can
 * hold its own nested entries.
 */
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки типа дочерней задачи
	/// </summary>
	[ExtensionSettingGroup("TaskKind")]
	public sealed class TaskChildKindSettings : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<TaskChildKindSetting> kinds; 

		internal TaskChildKindSettings(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// Created once from the "KindSettings" subgroup and exposed read-only through Kinds.
			kinds = new ContextualPropertyObjectCollection<TaskChildKindSetting>(group.Groups.GetGroup("KindSettings").Groups, Context);
		}

		/// <summary>
		/// Тип задачи
		/// </summary>
		[ExtensionSetting("KindType")]
		[ResCategory("TaskKind"), ResDisplayName("KindType"), ResDescription("KindType")]
		[Browsable(true)]
		public ChildTaskKindType KindType { get; set; }

		[ExtensionSettingGroup("KindSettings")]
		[Browsable(true)]
		[ResCategory("TaskKind"), ResDisplayName("KindSettings"), ResDescription("KindSettings")]
		public ContextualPropertyObjectCollection<TaskChildKindSetting> Kinds
		{
			get { return kinds; }
		}
	}
}
