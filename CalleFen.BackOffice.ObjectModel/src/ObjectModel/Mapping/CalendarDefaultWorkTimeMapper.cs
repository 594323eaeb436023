/*
 * Maps the calendar card's default work-time rows, StartTime and EndTime, to
 * CalendarDefaultWorkTime objects; the static constructor builds the map once, and GetObjectMap
 * hands that shared instance to every mapper.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class CalendarDefaultWorkTimeMapper : BaseCardSectionRowMapper<CalendarDefaultWorkTime>
	{
		private static ObjectMap map;

		static CalendarDefaultWorkTimeMapper()
		{
			InitializeObjectMap();
		}

		public CalendarDefaultWorkTimeMapper( ObjectContext context ) : base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CalendarDefaultWorkTime CreateObject( ObjectInitializationData data )
		{
			return new CalendarDefaultWorkTime( data );
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// ParentObjectId names the calendar card itself, the ID that CalendarMapper uses as
			// its own ObjectTypeId.
			map.ParentObjectId = CardCalendar.ID;
			map.ObjectTypeId = CardCalendar.DefaultWorkTime.ID;
			map.Field( CalendarDefaultWorkTime.StartTimeProperty, "StartTime" );
			map.Field( CalendarDefaultWorkTime.EndTimeProperty, "EndTime" );
		}
	}
}
