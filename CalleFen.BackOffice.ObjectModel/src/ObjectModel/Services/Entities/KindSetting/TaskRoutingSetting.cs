/*
 * Holds a single setting, the task type used when a task is rerouted, stored under the Routing
 * group.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	[ExtensionSettingGroup("Routing")]
	public sealed class TaskRoutingSetting : ContextualPropertyObject 
	{
		/// <summary>
		/// Internal like the other settings constructors, so code outside this assembly cannot call
		/// it directly.
		/// </summary>
		internal TaskRoutingSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		/// <summary>
		/// Тип задания при перенаправлении.
		/// </summary>
		[ExtensionSetting("RoutingType")]
		[ResCategory("Routing")]
		[ResDisplayName("RoutingType")]
		[ResDescription("RoutingType")]
		[System.ComponentModel.Browsable(true)]
		public TaskRoutingType RoutingType { get; set; }

	}
}
