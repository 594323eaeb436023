using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Группа настроек, описывающие настройки связей с объектом по умолчанию для маршрута.
	/// </summary>
	[ExtensionSettingGroup("References")]
	[Obsolete("TODO: remove or use")]
	sealed class RouteReferenceSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<RouteReferenceLinkTypeSetting> mainDocuments;

		private ContextualPropertyObjectCollection<RouteReferenceLinkTypeSetting> attachments;

		/// <summary>
		/// Both nested groups, "MainDocumentLinkTypes" and "AttachmentDocumentLinkTypes", must
		/// exist when this object is built.
		/// </summary>
		internal RouteReferenceSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
			// Link types for main documents and for attachments are kept in separate collections
			// of the same setting type.
			this.mainDocuments = new ContextualPropertyObjectCollection<RouteReferenceLinkTypeSetting>(group.Groups.GetGroup("MainDocumentLinkTypes").Groups, Context);
			this.attachments = new ContextualPropertyObjectCollection<RouteReferenceLinkTypeSetting>(group.Groups.GetGroup("AttachmentDocumentLinkTypes").Groups, Context);
		}

		/// <summary>
		/// Признак того, что основные документы не показываются в списке связанных документах на карточке.
		/// </summary>
		[ExtensionSetting("MainDocumentsInvisible")]
		[ResCategory("References")]
		[ResDisplayName("MainDocumentsInvisible")]
		[ResDescription("MainDocumentsInvisible")]
		public bool MainDocumentInvisible { get; set; }

		/// <summary>
		/// Признак того, что вложения не показываются в списке связанных документах на карточке.
		/// </summary>
		[ExtensionSetting("AttachmentInvisible")]
		[ResCategory("References")]
		[ResDisplayName("AttachmentInvisible")]
		[ResDescription("AttachmentInvisible")]
		public bool AttachmentInvisible { get; set; }

		/// <summary>
		/// Коллекция типов ссылок c основными документами.
		/// </summary>
		[ExtensionSettingGroup("MainDocumentLinkTypes")]
		[ResCategory("References")]
		[ResDisplayName("MainDocumentLinkTypes")]
		[ResDescription("MainDocumentLinkTypes")]
		public ContextualPropertyObjectCollection<RouteReferenceLinkTypeSetting> MainDocumentLinkTypes => this.mainDocuments;
		
		/// <summary>
		/// Коллекция типов ссылок c вложениями.
		/// </summary>
		[ExtensionSettingGroup("AttachmentDocumentLinkTypes")]
		[ResCategory("References")]
		[ResDisplayName("AttachmentDocumentLinkTypes")]
		[ResDescription("AttachmentDocumentLinkTypes")]
		public ContextualPropertyObjectCollection<RouteReferenceLinkTypeSetting> AttachmentLinkTypes => this.attachments;
	}
}
