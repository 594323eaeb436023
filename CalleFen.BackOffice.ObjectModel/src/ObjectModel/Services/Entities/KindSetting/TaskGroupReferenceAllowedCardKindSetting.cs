using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройка вида карточки, которые можно ссылаться с группового задания.
	/// </summary>
	public sealed class TaskGroupReferenceAllowedCardKindSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Cached kind object, loaded on first access from KindId.
		/// </summary>
		private KindsCardKind kind;

		private ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardKindSetting> cardKinds;

		internal TaskGroupReferenceAllowedCardKindSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// Nested kinds are read from the "CardKinds" subgroup of this group, so settings can
			// nest to any depth.
			this.cardKinds = new ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardKindSetting>(group.Groups.GetGroup("CardKinds").Groups, Context);
		}

		/// <summary>
		/// Идентификатор вида карточки.
		/// </summary>
		[ExtensionSetting("CardKind")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("CardKind")]
		[ResDescription("CardKind")]
		public Guid KindId { get; set; }

		/// <summary>
		/// Получает или задает вид документа.
		/// </summary>
		public KindsCardKind Kind
		{
			get
			{
				// The kind is loaded once; changing KindId later does not refresh the cached kind.
				if (this.kind == null && this.KindId != Guid.Empty)
				{
					this.kind = Context.GetObject<KindsCardKind>(this.KindId);
				}

				return this.kind;
			}

			set
			{
				this.kind = value;
				// Setting null clears the identifier to Guid.Empty as well as the cache.
				KindId = value != null ? Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}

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
		[ResCategory("CardKinds")]
		[ResDisplayName("CardKinds")]
		[ResDescription("CardKinds")]
		public ContextualPropertyObjectCollection<TaskGroupReferenceAllowedCardKindSetting> Kinds => cardKinds;

		/// <summary>
		/// Идентификатор вида родительского документа в подчиненных карточках.
		/// </summary>
		[ExtensionSetting("ParentCardKind")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("ParentCardKind")]
		[ResDescription("ParentCardKind")]
		public Guid ParentKindId { get; set; }

		/// <summary>
		/// Идентификатор типа родительского документа в подчиненных карточках.
		/// </summary>
		[ExtensionSetting("ParentCardType")]
		[ResCategory("AllowedCardTypes")]
		[ResDisplayName("ParentCardType")]
		[ResDescription("ParentCardType")]
		public Guid ParentCardTypeId { get; set; }
	}
}
