/*
 * Holds the single routing-type setting of a task preset, reached through TaskPreset.Routing,
 * which creates the row when none is stored.
 */
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform.ObjectModel;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Настройки маршрутизации задачи. 
	/// </summary>
	public class TaskPresetRouting : BaseCardSectionRow
	{
		/// <summary>
		/// The only descriptor of this row; RoutingType reads and writes it with a cast to
		/// TaskRoutingType.
		/// </summary>
		public static readonly ObjectProperty RoutingTypeProperty = ObjectProperty.Register("RoutingType", typeof(TaskRoutingType), typeof(TaskPresetRouting));

		internal TaskPresetRouting() { }
		internal TaskPresetRouting(ObjectInitializationData data) : base(data) { }

		public TaskRoutingType RoutingType
		{
			get
			{
				return (TaskRoutingType)GetValue(RoutingTypeProperty);
			}
			set
			{
				SetValue(RoutingTypeProperty, value);
			}
		}
	}
}
