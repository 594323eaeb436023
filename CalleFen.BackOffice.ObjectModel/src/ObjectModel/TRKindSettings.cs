/*
 * Setting names for task routing kinds; Name is the outer group, and TaskSettingsNames holds the
 * task group's own name and its item keys.
 */
using CalleFen.Platform.ObjectManager;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public static class TRKindSettings
	{
		public const string Name = "TasksRoutingKindSettings";

		public static class TaskSettingsNames
		{
			//настройки задач
			public const string Name = "TasksRoutingTaskKindSettings";

			public const string MessageXslt = "MessageXslt";

			public const string ShowLinkedDocumentInMessage = "ShowLinkedDocumentInMessage";

			/// <summary>
			/// Key for a maximum attachment size; no unit is fixed here.
			/// </summary>
			public const string MailAttachmentsMaxSize = "MailAttachmentsMaxSize";
		}
	}
}
