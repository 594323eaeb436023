/*
 * Maps the calendar card's day rows, with DayNumber and Type fields plus a WorkTime collection, to
 * CalendarDay objects; one static map, built when the type is first used, serves every instance.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class CalendarDayMapper : BaseCardSectionRowMapper<CalendarDay>
	{
		private static ObjectMap map;

		static CalendarDayMapper()
		{
			InitializeObjectMap();
		}

		public CalendarDayMapper( ObjectContext context ) : base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CalendarDay CreateObject( ObjectInitializationData data )
		{
			return new CalendarDay( data );
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardCalendar.ID;
			map.ObjectTypeId = CardCalendar.Days.ID;
			map.Field( CalendarDay.DayNumberProperty, "DayNumber" );
			map.Field( CalendarDay.TypeProperty, "Type" );
			// WorkTime rows are mapped by CalendarWorkTimeMapper, whose ObjectTypeId is this same
			// section ID.
			map.Collection( CalendarDay.WorkTimeProperty, CardCalendar.WorkTime.ID );
		}
	}
}
