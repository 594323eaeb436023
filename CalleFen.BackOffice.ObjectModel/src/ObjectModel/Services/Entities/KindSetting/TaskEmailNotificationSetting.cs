using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Settings for e-mail notifications about tasks, stored in the "EmailNotification" group; the
	/// XSLT is stored as large text.
	/// </summary>
	[ExtensionSettingGroup("EmailNotification")]
	public sealed class TaskEmailNotificationSetting : ContextualPropertyObject
	{
		internal TaskEmailNotificationSetting(KindsCardExtendedSettingGroup group, ObjectContext context) : base(group, context)
		{
		}

		/// <summary>
		/// Признак, добавлять ли дополнительные файлы к ответу.
		/// </summary>
		[ExtensionSetting("AddAdditionalFiles")]
		public bool AddAdditionalFiles { get; set; }

		/// <summary>
		/// Признак, добавлять ли основные файлы к ответу.
		/// </summary>
		[ExtensionSetting("AddMainFiles")]
		public bool AddMainFiles { get; set; }

		/// <summary>
		/// XSLT-шаблон для формирования тела сообщения.
		/// </summary>
		[ExtensionSetting("MessageXslt", ExtensionSettingType.LargeText)]
		public string MessageXslt { get; set; }
	}
}
