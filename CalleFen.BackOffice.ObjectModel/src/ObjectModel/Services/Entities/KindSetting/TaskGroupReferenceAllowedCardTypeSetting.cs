using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройка разрешенного типа карточки, которые можно ссылаться с группового задания.
	/// </summary>
	[ExtensionSettingGroup("AllowedCardTypes")]
	public sealed class TaskGroupReferenceAllowedCardTypeSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardKindSetting> kinds;

		/// <summary>
		/// One allowed card type together with the kinds allowed within it.
		/// </summary>
		internal TaskGroupReferenceAllowedCardTypeSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// Kinds are read from the nested "CardKinds" group, which must exist, matching the
			// group the property is stored as.
			this.kinds = new ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardKindSetting>(group.Groups.GetGroup("CardKinds").Groups, Context);
		}

		/// <summary>
		/// Идентификатор типа карточки.
		/// </summary>
		[ExtensionSetting("CardType")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("CardType")]
		[ResDescription("CardType")]
		public Guid CardTypeId { get; set; }

		/// <summary>
		/// Признак того, возможно ли создавать в карточке группового задания подчиненные карточки данного типа.
		/// <para>Значение, указывающее, можно ли создавать в карточке группового задания подчиненные карточки данного типа.</para>
		/// </summary>
		[ExtensionSetting("Creatable")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("Creatable")]
		[ResDescription("Creatable")]
		public bool Creatable { get; set; }

		/// <summary>
		/// Признак того, возможно ли ссылаться с карточки группового задания на подчиненные карточки карточки данного типа.
		/// <para>Значение, указывающее, можно ли ссылаться с карточки группового задания на подчиненные карточки карточки данного типа.</para>
		/// </summary>
		[ExtensionSetting("WithChildren")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("WithChildren")]
		[ResDescription("WithChildren")]
		public bool WithChildren { get; set; }

		/// <summary>
		/// Коллекция вложенных видов документов.
		/// </summary>
		[ExtensionSettingGroup("CardKinds")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("CardKinds")]
		[ResDescription("CardKinds")]
		public ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardKindSetting> Kinds => this.kinds;
	}
}
