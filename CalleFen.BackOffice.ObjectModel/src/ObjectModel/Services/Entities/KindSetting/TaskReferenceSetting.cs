/*
 * Holds the reference options: three visibility flags and three lists of link type entries for
 * main documents, attachments and reports. Each list is bound to the child groups of its own named
 * subgroup and uses this object's context, and each GetGroup name is the same as the
 * ExtensionSettingGroup name on the property exposing that list.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	[ExtensionSettingGroup("References")]
	public sealed class TaskReferenceSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting> mainDocuments;
		private ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting> attachments;
		private ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting> reports;

		/// <summary>
		/// All three lists share the element type TaskReferenceLinkTypeSetting and differ only in
		/// the subgroup they are bound to. This internal constructor builds them once, here.
		/// </summary>
		internal TaskReferenceSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			this.mainDocuments = new ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting>(group.Groups.GetGroup("MainDocumentLinkTypes").Groups, this.Context);
			this.attachments = new ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting>(group.Groups.GetGroup("AttachmentDocumentLinkTypes").Groups, this.Context);
			this.reports = new ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting>(group.Groups.GetGroup("ReportDocumentLinkTypes").Groups, this.Context);
		}

		/// <summary>
		/// The attribute carries "MainDocumentsInvisible", which differs from the property name.
		/// </summary>
		[ExtensionSetting("MainDocumentsInvisible")]
		[ResCategory("References")]
		[ResDisplayName("MainDocumentsInvisible")]
		[ResDescription("MainDocumentsInvisible")]
		[Browsable(true)]
		public bool MainDocumentInvisible
		{
			get;
			set;
		}

		[ExtensionSetting("AttachmentInvisible")]
		[ResCategory("References")]
		[ResDisplayName("AttachmentInvisible")]
		[ResDescription("AttachmentInvisible")]
		[Browsable(true)]
		public bool AttachmentInvisible
		{
			get;
			set;
		}

		[ExtensionSetting("ReportInvisible")]
		[ResCategory("References")]
		[ResDisplayName("ReportInvisible")]
		[ResDescription("ReportInvisible")]
		[Browsable(true)]
		public bool ReportInvisible
		{
			get;
			set;
		}

		/// <summary>
		/// Getter only: callers edit the list in place; it stays bound to its subgroup.
		/// </summary>
		[ExtensionSettingGroup("MainDocumentLinkTypes")]
		[Browsable(true)]
		[ResCategory("References")]
		[ResDisplayName("MainDocumentLinkTypes")]
		[ResDescription("MainDocumentLinkTypes")]
		public ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting> MainDocumentLinkTypes
		{
			get
			{
				return this.mainDocuments;
			}
		}

		[ExtensionSettingGroup("AttachmentDocumentLinkTypes")]
		[Browsable(true)]
		[ResCategory("References")]
		[ResDisplayName("AttachmentDocumentLinkTypes")]
		[ResDescription("AttachmentDocumentLinkTypes")]
		public ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting> AttachmentLinkTypes
		{
			get
			{
				return this.attachments;
			}
		}

		[ExtensionSettingGroup("ReportDocumentLinkTypes")]
		[Browsable(true)]
		[ResCategory("References")]
		[ResDisplayName("ReportDocumentLinkTypes")]
		[ResDescription("ReportDocumentLinkTypes")]
		public ContextualPropertyObjectCollection<TaskReferenceLinkTypeSetting> ReportLinkTypes
		{
			get
			{
				return this.reports;
			}
		}
	}
}
