/*
 * Exposes the group-task kind settings: a mode for selecting kinds and a collection of per-kind
 * settings, each of which can nest further kinds.
 */
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек для группового задания.
	/// </summary>
	[ExtensionSettingGroup("TaskGroupKind")]
	public sealed class TaskGroupChildKindSettings : ContextualPropertyObject
	{
		/// <summary>
		/// Built once in the constructor; Kinds returns this same instance.
		/// </summary>
		private ContextualPropertyObjectCollection<TaskGroupChildKindSetting> kinds;

		internal TaskGroupChildKindSettings(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// Items come from the "KindSettings" subgroup, the same name that Kinds is stored
			// under, and each item gets this object's Context.
			this.kinds = new ContextualPropertyObjectCollection<TaskGroupChildKindSetting>(group.Groups.GetGroup("KindSettings").Groups, Context);
		}

		/// <summary>
		/// Режим отбора видов.
		/// </summary>
		[ExtensionSetting("KindType")]
		[ResCategory("TaskGroupKind")]
		[ResDisplayName("KindType")]
		[ResDescription("KindType")]
		[Browsable(true)]
		public ChildTaskKindType KindType { get; set; }

		/// <summary>
		/// Коллекция вложенных настроек для видов.
		/// </summary>
		[ExtensionSettingGroup("KindSettings")]
		[ResCategory("TaskGroupKind")]
		[ResDisplayName("KindSettings")]
		[ResDescription("KindSettings")]
		[Browsable(true)]
		public ContextualPropertyObjectCollection<TaskGroupChildKindSetting> Kinds => this.kinds;
	}
}
