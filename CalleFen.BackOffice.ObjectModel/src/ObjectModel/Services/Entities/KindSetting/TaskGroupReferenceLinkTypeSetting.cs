using System;
using CalleFen.Platform.ObjectModel;

#pragma warning disable 1591

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Настройка типа связи между групповым заданием и подчиненной карточкой.
	/// </summary>
	[ExtensionSettingGroup("AllowedLinkTypes")]
	public sealed class TaskGroupReferenceLinkTypeSetting : ContextualPropertyObject
	{
		internal TaskGroupReferenceLinkTypeSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Идентификатор типа связи.
		/// </summary>
		[ExtensionSetting("LinkType")]
		[ResCategory("AllowedLinkTypes")]
		[ResDisplayName("LinkType")]
		[ResDescription("LinkType")]
		public Guid LinkTypeId { get; set; }

		/// <summary>
		/// Получает или задает тип связи.
		/// </summary>
		public LinksLinkType LinkType
		{
			get
			{
				// An empty identifier yields null without a lookup.
				if (this.LinkTypeId == Guid.Empty)
				{
					return null;
				}

				return Context.GetObject<LinksLinkType>(this.LinkTypeId);
			}

			set
			{
				// Setting null stores Guid.Empty.
				LinkTypeId = value != null ? Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
