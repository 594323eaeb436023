using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Типа ссылок, которыми связаны документы с объектом маршрута.
	/// </summary>
	[ExtensionSettingGroup("MainDocumentLinkTypes")]
	[Obsolete("TODO: remove or use")]
	sealed class RouteReferenceLinkTypeSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="RouteReferenceLinkTypeSetting" />.
		/// </summary>
		/// <param name="group">Группа настроек, содержащая текущий экземпляр, или <see langword="null" />, если текущий экземпляр является корневым объектом.</param>
		/// <param name="context">Контекст введения объекта.</param>
		internal RouteReferenceLinkTypeSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Признак того, что нужно создавать копию связи при копировании файла.
		/// </summary>
		[ExtensionSetting("CopyLink")]
		[ResCategory("MainDocumentLinkTypes")]
		[ResDisplayName("CopyLink")]
		[ResDescription("CopyLink")]
		public bool CopyLink { get; set; }

		/// <summary>
		/// Идентификатор типа связи.
		/// </summary>
		[ExtensionSetting("LinkType")]
		[ResCategory("MainDocumentLinkTypes")]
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
				// An empty identifier means no link type and avoids a lookup in the context.
				if (LinkTypeId == Guid.Empty)
				{
					return null;
				}

				// The link type is looked up on every read, with no caching.
				return Context.GetObject<LinksLinkType>(LinkTypeId);
			}

			set
			{
				// Setting null stores Guid.Empty.
				LinkTypeId = value != null ? Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
