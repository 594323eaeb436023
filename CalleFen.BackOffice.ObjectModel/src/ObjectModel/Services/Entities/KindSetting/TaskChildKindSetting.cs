using System;
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройки типа дочерней задачи/группы
	/// </summary>
	public sealed class TaskChildKindSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Cached on first read; it is not reset when KindId changes directly.
		/// </summary>
		private KindsCardKind kind;
		private ContextualPropertyObjectCollection<TaskChildKindSetting> cardKinds;

		internal TaskChildKindSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			// Child kinds are stored in this group's "KindSettings" subgroup, so entries can nest
			// without limit.
			cardKinds = new ContextualPropertyObjectCollection<TaskChildKindSetting>(group.Groups.GetGroup("KindSettings").Groups, Context);
		}

		/// <summary>
		/// Ссылка на обЪэкт
		/// </summary>
		[ExtensionSetting("Kind")]
		[ResCategory("KindSettings"), ResDisplayName("Kind"), ResDescription("Kind")]
		[Browsable(true)]
		public Guid KindId { get; set; }

		public KindsCardKind Kind
		{
			get
			{
				// Loaded lazily by id; an empty id leaves Kind null.
				if (kind == null
					&& KindId != Guid.Empty)
					kind = Context.GetObject<KindsCardKind>(KindId);

				return kind;
			}
			set
			{
				kind = value;
				// Storing the reference id keeps KindId, the persisted value, in step with the
				// object.
				KindId = value != null ? Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}

		/// <summary>
		/// Создаваемая задача (если false - создается группа)
		/// </summary>
		[ExtensionSetting("Creatable")]
		[ResCategory("KindSettings"), ResDisplayName("Creatable"), ResDescription("Creatable")]
		[Browsable(false)]
		public bool Creatable { get; set; }

		/// <summary>
		/// Hidden in the designer grid but still saved and loaded as a nested group.
		/// </summary>
		[ExtensionSettingGroup("KindSettings")]
		[ResCategory("KindSettings"), ResDisplayName("KindSettings"), ResDescription("KindSettings")]
		[Browsable(false)]
		public ContextualPropertyObjectCollection<TaskChildKindSetting> Kinds
		{
			get { return cardKinds; }
		}
	}

}
