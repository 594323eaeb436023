/*
 * Holds the list of card fields whose values are copied into child tasks, as a plain collection
 * over the Fields subgroup.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройка копирования полей дочерних заданий.
	/// </summary>
	[ExtensionSettingGroup("TaskCopy")]
	public sealed class TaskChildCopySetting : ContextualPropertyObject
	{
		private PropertyObjectCollection<CardFieldSetting> fields;

		internal TaskChildCopySetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// The subgroup name Fields matches the ExtensionSettingGroup attribute on CopyFields;
			// the items here do not receive the context.
			this.fields = new PropertyObjectCollection<CardFieldSetting>(group.Groups.GetGroup("Fields").Groups);
		}

		/// <summary>
		/// Поля, значения которых копируются в дочерние задания.
		/// </summary>
		[ExtensionSettingGroup("Fields")]
		[System.ComponentModel.Browsable(true)]
		[ResCategory("TaskCopy")]
		[ResDisplayName("Fields")]
		[ResDescription("Fields")]
		public PropertyObjectCollection<CardFieldSetting> CopyFields
		{
			get { return this.fields; }
		}
	}
}
