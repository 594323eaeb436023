/*
 * Holds one default work interval of a calendar, listed in Calendar.DefaultWorkTime, as a start
 * and end DateTime kept in the row's property store.
 */
using System;
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class CalendarDefaultWorkTime : BaseCardSectionRow
	{
		internal CalendarDefaultWorkTime()
		{
		}

		internal CalendarDefaultWorkTime(ObjectInitializationData data) : base(data)
		{
		}

		public DateTime StartTime
		{
			get
			{
				// Unboxing needs a stored DateTime, so a null or other value makes the cast throw
				// instead of yielding a default.
				return (DateTime)this.GetValue(CalendarDefaultWorkTime.StartTimeProperty);
			}
			set
			{
				this.SetValue(CalendarDefaultWorkTime.StartTimeProperty, value);
			}
		}

		public DateTime EndTime
		{
			get
			{
				return (DateTime)this.GetValue(CalendarDefaultWorkTime.EndTimeProperty);
			}
			set
			{
				this.SetValue(CalendarDefaultWorkTime.EndTimeProperty, value);
			}
		}

		public static ObjectProperty StartTimeProperty = ObjectProperty.Register("StartTime", typeof(DateTime), typeof(CalendarDefaultWorkTime));

		public static ObjectProperty EndTimeProperty = ObjectProperty.Register("EndTime", typeof(DateTime), typeof(CalendarDefaultWorkTime));
	}
}
