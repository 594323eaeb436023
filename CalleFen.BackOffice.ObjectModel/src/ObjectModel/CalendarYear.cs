/*
 * Holds one year row of Calendar.Years: the year number and the CalendarDay rows that belong to
 * it.
 */
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class CalendarYear : BaseCardSectionRow
	{
		internal CalendarYear()
		{
		}

		internal CalendarYear(ObjectInitializationData data) : base(data)
		{
		}

		public int Year
		{
			get
			{
				return (int)this.GetValue(CalendarYear.YearProperty);
			}
			set
			{
				this.SetValue(CalendarYear.YearProperty, value);
			}
		}

		/// <summary>
		/// Days holds the year's day rows, and the setter replaces the collection wholesale.
		/// </summary>
		public ObjectCollection<CalendarDay> Days
		{
			get
			{
				return (ObjectCollection<CalendarDay>)this.GetValue(CalendarYear.DaysProperty);
			}
			set
			{
				this.SetValue(CalendarYear.DaysProperty, value);
			}
		}

		public static ObjectProperty YearProperty = ObjectProperty.Register("Year", typeof(int), typeof(CalendarYear));

		public static ObjectProperty DaysProperty = ObjectProperty.Register("Days", typeof(ObjectCollection<CalendarDay>), typeof(CalendarYear));
	}
}
