using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting.Tasks
{
	/// <summary>
	/// Task-routing settings of a task kind, stored in the "TaskRouting" group: the XSLT of the
	/// message that carries a task to its performer, whether the linked document goes into the
	/// message, and the largest size of the attachments. TaskSettingsMap copies them into the
	/// task's routing preset (TaskRoutingPreset).
	/// </summary>
	[ExtensionSettingGroup("TaskRouting")]
	public sealed class TRTaskKindSettings : ContextualPropertyObject
	{
		internal TRTaskKindSettings(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// XSLT-шаблон для формирования тела сообщения с заданием.
		/// </summary>
		[ExtensionSetting("MessageXslt", ExtensionSettingType.LargeText)]
		public string MessageXslt { get; set; }

		/// <summary>
		/// Признак, добавлять ли связанный документ в сообщение.
		/// </summary>
		[ExtensionSetting("ShowLinkedDocumentInMessage")]
		public bool ShowLinkedDocumentInMessage { get; set; }

		/// <summary>
		/// Наибольший размер вложений сообщения; 0 — без ограничения.
		/// </summary>
		[ExtensionSetting("MailAttachmentsMaxSize")]
		[DefaultValue(0)]
		public int MailAttachmentsMaxSize { get; set; }
	}
}
