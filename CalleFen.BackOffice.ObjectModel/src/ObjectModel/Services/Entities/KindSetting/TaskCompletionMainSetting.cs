/*
 * Holds the two main task completion requirements: whether a report must be entered and whether an
 * original report file must exist.
 */
using System.ComponentModel;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	/// <summary>
	/// Uses the "CompletionMain" group name, the same name declared on TaskAutoCompletionSetting.
	/// </summary>
	[ExtensionSettingGroup("CompletionMain")]
	public class TaskCompletionMainSetting : ContextualPropertyObject
	{
		/// <summary>
		/// Has no state of its own beyond the two flags; the group and context go straight to the
		/// base.
		/// </summary>
		internal TaskCompletionMainSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Требовать ввод отчета при завершении задачи
		/// </summary>
		[ExtensionSetting("ReportRequired")]
		[ResCategory("CompletionMain"), ResDisplayName("ReportRequired"), ResDescription("ReportRequired")]
		[Browsable(true)]
		public bool ReportRequired { get; set; }

		/// <summary>
		/// Требовать наличие подлинника отчета
		/// </summary>
		[ExtensionSetting("ReportFileRequired")]
		[ResCategory("CompletionMain"), ResDisplayName("ReportFileRequired"), ResDescription("ReportFileRequired")]
		[Browsable(true)]
		public bool ReportFileRequired { get; set; }		
	}
}
