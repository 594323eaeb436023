/*
 * Holds the message settings for task routing: an XSLT string, a flag for showing the linked
 * document in the message, and a maximum mail attachment size. The row is reached through
 * TaskPreset.TaskRouting.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Настройки маршрутизации задачи. 
	/// </summary>
	public class TaskRoutingPreset : BaseCardSectionRow
	{
		internal TaskRoutingPreset() { }
		internal TaskRoutingPreset(ObjectInitializationData data) : base(data) { }

		/// <summary>
		/// Backed by a descriptor stored under the name IncomingTasksMessageXslt, so lookups by
		/// name must use that string, not MessageXslt.
		/// </summary>
		public string MessageXslt
		{
			get { return (string)GetValue(MessageXsltProperty); }
			set { SetValue(MessageXsltProperty, value); }
		}

		public bool ShowLinkedDocumentInMessage
		{
			get { return (bool)GetValue(ShowLinkedDocumentInMessageProperty); }
			set { SetValue(ShowLinkedDocumentInMessageProperty, value); }
		}

		public int MailAttachmentsMaxSize
		{
			get { return (int)GetValue(MailAttachmentsMaxSizeProperty); }
			set { SetValue(MailAttachmentsMaxSizeProperty, value); }
		}

		/// <summary>
		/// These descriptors come after the properties in the source. Static initializers still run
		/// before any instance exists, so the order does not affect the getters.
		/// </summary>
		public static readonly ObjectProperty MessageXsltProperty = ObjectProperty.Register("IncomingTasksMessageXslt", typeof(string), typeof(TaskRoutingPreset));
		public static readonly ObjectProperty ShowLinkedDocumentInMessageProperty = ObjectProperty.Register("ShowLinkedDocumentInMessage", typeof(bool), typeof(TaskRoutingPreset));
		public static readonly ObjectProperty MailAttachmentsMaxSizeProperty = ObjectProperty.Register("MailAttachmentsMaxSize", typeof(int), typeof(TaskRoutingPreset));
	}
}
