/*
 * Represents one day row inside a CalendarYear: its number, its CalendarDayType and the work-time
 * intervals that apply that day. Values live in the base row's property store under the three
 * registered keys, and each getter casts what GetValue returns.
 */
using System;
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class CalendarDay : BaseCardSectionRow
	{
		internal CalendarDay()
		{
		}

		internal CalendarDay(ObjectInitializationData data) : base(data)
		{
		}

		public int DayNumber
		{
			get
			{
				// The cast unboxes to int, so the store must hold a boxed int here; null or
				// another type makes the cast throw.
				return (int)this.GetValue(CalendarDay.DayNumberProperty);
			}
			set
			{
				this.SetValue(CalendarDay.DayNumberProperty, value);
			}
		}

		public CalendarDayType Type
		{
			get
			{
				return (CalendarDayType)this.GetValue(CalendarDay.TypeProperty);
			}
			set
			{
				this.SetValue(CalendarDay.TypeProperty, value);
			}
		}

		/// <summary>
		/// The day's intervals are CalendarWorkTime rows, and the setter swaps in a whole
		/// collection rather than editing the existing one.
		/// </summary>
		public ObjectCollection<CalendarWorkTime> WorkTime
		{
			get
			{
				return (ObjectCollection<CalendarWorkTime>)this.GetValue(CalendarDay.WorkTimeProperty);
			}
			set
			{
				this.SetValue(CalendarDay.WorkTimeProperty, value);
			}
		}

		public static ObjectProperty DayNumberProperty = ObjectProperty.Register("DayNumber", typeof(int), typeof(CalendarDay));

		public static ObjectProperty TypeProperty = ObjectProperty.Register("Type", typeof(CalendarDayType), typeof(CalendarDay));

		public static ObjectProperty WorkTimeProperty = ObjectProperty.Register("WorkTime", typeof(ObjectCollection<CalendarWorkTime>), typeof(CalendarDay));
	}
}
