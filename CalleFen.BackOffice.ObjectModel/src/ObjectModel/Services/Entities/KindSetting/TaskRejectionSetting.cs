/*
 * Holds one rejection option, a flag for asking for a comment.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	[ExtensionSettingGroup("Rejection")]
	public sealed class TaskRejectionSetting : ContextualPropertyObject
	{
		internal TaskRejectionSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// The attribute carries "RequestComment", shorter than the property name.
		/// </summary>
		[ExtensionSetting("RequestComment")]
		[ResCategory("Rejection")]
		[ResDisplayName("RequestComment")]
		[ResDescription("RequestComment")]
		[Browsable(true)]
		public bool RequestCommentAtTaskRejection
		{
			get;
			set;
		}
	}
}
