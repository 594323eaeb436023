using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек, которая описывает настройки проверки уникальности документа в журнале регистрации.
	/// </summary>
	[ExtensionSettingGroup("UniqueAttributes")]
	public sealed class DocumentUniqueAttributesSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Field settings are kept in the nested "Fields" group of this settings group.
		/// </summary>
		private PropertyObjectCollection<CardFieldSetting> fields;
		
		internal DocumentUniqueAttributesSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// Uniqueness defaults to combining the fields with And, matching the DefaultValue
			// attribute below.
			this.DocumentUniqueAttributesUnionType = CardUniqueAttributesUnionType.And;
			// Fails if the settings group has no nested "Fields" group.
			this.fields = new PropertyObjectCollection<CardFieldSetting>(group.Groups.GetGroup("Fields").Groups);
		}

		/// <summary>
		/// Способ объединения уникальных полей.
		/// </summary>
		[ExtensionSetting("DocumentUniqueAttributesUnionType")]
		[Browsable(true)]
		[ResCategory("DocumentKindSettings")]
		[ResDisplayName("DocumentUniqueAttributesUnionType")]
		[ResDescription("DocumentUniqueAttributesUnionType")]
		[DefaultValue(CardUniqueAttributesUnionType.And)]
		public CardUniqueAttributesUnionType DocumentUniqueAttributesUnionType { get; set; }

		/// <summary>
		/// Коллекция свойств полей документа по которым идет проверка уникальности документа при регистрации.
		/// </summary>
		[ExtensionSettingGroup("Fields")]
		[Browsable(true)]
		[ResCategory("UniqueAttributes")]
		[ResDisplayName("Fields")]
		[ResDescription("Fields")]
		public PropertyObjectCollection<CardFieldSetting> Fields => this.fields;
	}
}
