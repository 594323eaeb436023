/*
 * Maps the work-time rows, StartTime and EndTime, to CalendarWorkTime objects, with the map built
 * once in the static constructor and shared by every instance.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class CalendarWorkTimeMapper : BaseCardSectionRowMapper<CalendarWorkTime>
	{
		private static ObjectMap map;

		static CalendarWorkTimeMapper()
		{
			InitializeObjectMap();
		}

		public CalendarWorkTimeMapper( ObjectContext context ) : base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CalendarWorkTime CreateObject( ObjectInitializationData data )
		{
			return new CalendarWorkTime( data );
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// The parent is the calendar card, not the Days section, even though these rows are
			// reached through a day's WorkTime collection.
			map.ParentObjectId = CardCalendar.ID;
			map.ObjectTypeId = CardCalendar.WorkTime.ID;
			map.Field( CalendarWorkTime.StartTimeProperty, "StartTime" );
			map.Field( CalendarWorkTime.EndTimeProperty, "EndTime" );
		}
	}
}
