/*
 * Describes one link type entry: the link type, kept by id, and a flag for copying the link.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	[ExtensionSettingGroup("MainDocumentLinkTypes")]
	public sealed class TaskReferenceLinkTypeSetting : ContextualPropertyObject
	{
		internal TaskReferenceLinkTypeSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		[ExtensionSetting("CopyLink")]
		[ResCategory("MainDocumentLinkTypes")]
		[ResDisplayName("CopyLink")]
		[ResDescription("CopyLink")]
		[Browsable(true)]
		public bool CopyLink
		{
			get;
			set;
		}

		[ExtensionSetting("LinkType")]
		[ResCategory("MainDocumentLinkTypes")]
		[ResDisplayName("LinkType")]
		[ResDescription("LinkType")]
		[Browsable(true)]
		public Guid LinkTypeId
		{
			get;
			set;
		}

		/// <summary>
		/// Not cached: each read with a non-empty id asks the context again, and Guid.Empty returns
		/// null without a lookup. The setter stores only the reference id, or Guid.Empty for null.
		/// </summary>
		public LinksLinkType LinkType
		{
			get
			{
				return this.LinkTypeId != Guid.Empty ? this.Context.GetObject<LinksLinkType>(this.LinkTypeId) : null;
			}
			set
			{
				this.LinkTypeId = value != null ? this.Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
