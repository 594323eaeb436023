using System;
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки вида для группового задания.
	/// </summary>
	public sealed class TaskGroupChildKindSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Cached kind object, loaded on first access from KindId.
		/// </summary>
		private KindsCardKind kind;

		private ContextualPropertyObjectCollection<TaskGroupChildKindSetting> cardKinds;

		internal TaskGroupChildKindSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// Nested kind settings are read from the "KindSettings" subgroup of this group, so the
			// structure can nest to any depth.
			this.cardKinds = new ContextualPropertyObjectCollection<TaskGroupChildKindSetting>(group.Groups.GetGroup("KindSettings").Groups, Context);
		}

		/// <summary>
		/// Идентификатор вида документа.
		/// </summary>
		[ExtensionSetting("Kind")]
		[ResCategory("KindSettings")]
		[ResDisplayName("Kind")]
		[ResDescription("Kind")]
		[Browsable(true)]
		public Guid KindId { get; set; }

		/// <summary>
		/// Получает или задает вид документа.
		/// </summary>
		public KindsCardKind Kind
		{
			get
			{
				// The kind is loaded only once; setting KindId directly afterwards does not
				// refresh the cached object.
				if (this.kind == null && this.KindId != Guid.Empty)
				{
					this.kind = Context.GetObject<KindsCardKind>(this.KindId);
				}

				return this.kind;
			}

			set
			{
				this.kind = value;
				// Setting null clears both the cache and the identifier to Guid.Empty.
				KindId = value != null ? Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}

		/// <summary>
		/// Признак того, возможно ли создавать в карточке группового задания подчиненные карточки данного типа.
		/// <para>Значение, указывающее, можно ли создавать в карточке группового задания подчиненные карточки данного типа.</para>
		/// </summary>
		[ExtensionSetting("Creatable")]
		[ResCategory("KindSettings")]
		[ResDisplayName("Creatable")]
		[ResDescription("Creatable")]
		[Browsable(false)]
		public bool Creatable { get; set; }

		/// <summary>
		/// Коллекция вложенных видов документов.
		/// </summary>
		[ExtensionSettingGroup("KindSettings")]
		[ResCategory("KindSettings")]
		[ResDisplayName("KindSettings")]
		[ResDescription("KindSettings")]
		[Browsable(false)]
		public ContextualPropertyObjectCollection<TaskGroupChildKindSetting> Kinds => cardKinds;
	}
}
