using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек, описывающие настройки связей с объектом по умолчанию для группового задания.
	/// </summary>
	[ExtensionSettingGroup("References")]
	public sealed class TaskGroupReferenceSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<TaskGroupReferenceLinkTypeSetting> allowedLinkTypes;

		private ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardTypeSetting> allowedCardTypes;

		/// <summary>
		/// Group-task references are split into allowed link types and allowed card types.
		/// </summary>
		internal TaskGroupReferenceSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// Both nested groups, "AllowedLinkTypes" and "AllowedCardTypes", must exist when this
			// object is built.
			this.allowedLinkTypes = new ContextualPropertyObjectCollection<TaskGroupReferenceLinkTypeSetting>(group.Groups.GetGroup("AllowedLinkTypes").Groups, Context);
			this.allowedCardTypes = new ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardTypeSetting>(group.Groups.GetGroup("AllowedCardTypes").Groups, Context);
		}

		/// <summary>
		/// Коллекция типов связей, с которыми возможно добавлять подчиненные карточки.
		/// </summary>
		[ExtensionSettingGroup("AllowedLinkTypes")]
		[ResCategory("References")]
		[ResDisplayName("AllowedLinkTypes")]
		[ResDescription("AllowedLinkTypes")]
		public ContextualPropertyObjectCollection<TaskGroupReferenceLinkTypeSetting> AllowedLinkTypes => this.allowedLinkTypes;
		
		/// <summary>
		/// Коллекция типов карточек, которые возможно ссылать подчиненные карточки.
		/// </summary>
		[ExtensionSettingGroup("AllowedCardTypes")]
		[ResCategory("References")]
		[ResDisplayName("AllowedCardTypes")]
		[ResDescription("AllowedCardTypes")]
		public ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardTypeSetting> AllowedCardTypes => this.allowedCardTypes;
	}
}
