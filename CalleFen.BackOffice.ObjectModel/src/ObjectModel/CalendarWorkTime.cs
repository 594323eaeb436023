/*
 * Holds one work-time interval of a CalendarDay, listed in its WorkTime collection, as a start and
 * end DateTime in the row's property store.
 */
using System;
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class CalendarWorkTime : BaseCardSectionRow
	{
		internal CalendarWorkTime()
		{
		}

		internal CalendarWorkTime(ObjectInitializationData data) : base(data)
		{
		}

		public DateTime StartTime
		{
			get
			{
				return (DateTime)this.GetValue(CalendarWorkTime.StartTimeProperty);
			}
			set
			{
				this.SetValue(CalendarWorkTime.StartTimeProperty, value);
			}
		}

		public DateTime EndTime
		{
			get
			{
				return (DateTime)this.GetValue(CalendarWorkTime.EndTimeProperty);
			}
			set
			{
				this.SetValue(CalendarWorkTime.EndTimeProperty, value);
			}
		}

		/// <summary>
		/// These are registered with CalendarWorkTime as the owner type, separately from the
		/// StartTime and EndTime keys in CalendarDefaultWorkTime.
		/// </summary>
		public static ObjectProperty StartTimeProperty = ObjectProperty.Register("StartTime", typeof(DateTime), typeof(CalendarWorkTime));

		public static ObjectProperty EndTimeProperty = ObjectProperty.Register("EndTime", typeof(DateTime), typeof(CalendarWorkTime));
	}
}
