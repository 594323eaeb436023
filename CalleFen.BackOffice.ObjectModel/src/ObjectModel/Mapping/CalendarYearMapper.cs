/*
 * Maps the calendar card's year rows, a Year field and a Days collection, to CalendarYear objects;
 * the static constructor fills the shared map before the first mapper is built.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class CalendarYearMapper : BaseCardSectionRowMapper<CalendarYear>
	{
		private static ObjectMap map;

		static CalendarYearMapper()
		{
			InitializeObjectMap();
		}

		public CalendarYearMapper( ObjectContext context ) : base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CalendarYear CreateObject( ObjectInitializationData data )
		{
			return new CalendarYear( data );
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardCalendar.ID;
			map.ObjectTypeId = CardCalendar.Years.ID;
			map.Field( CalendarYear.YearProperty, "Year" );
			// Days leads to CalendarDayMapper, and each day's WorkTime to CalendarWorkTimeMapper,
			// giving the chain Calendar, Years, Days, WorkTime.
			map.Collection( CalendarYear.DaysProperty, CardCalendar.Days.ID );
		}
	}
}
