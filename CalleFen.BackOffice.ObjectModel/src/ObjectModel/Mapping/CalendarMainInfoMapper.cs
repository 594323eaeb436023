/*
 * Maps the calendar card's main-info row and its Name field to CalendarMainInfo objects, using a
 * single map built in the static constructor and shared by all instances.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class CalendarMainInfoMapper : BaseCardSectionRowMapper<CalendarMainInfo>
	{
		private static ObjectMap map;

		static CalendarMainInfoMapper()
		{
			InitializeObjectMap();
		}

		public CalendarMainInfoMapper( ObjectContext context ) : base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override CalendarMainInfo CreateObject( ObjectInitializationData data )
		{
			return new CalendarMainInfo( data );
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CardCalendar.ID;
			// CalendarMapper's MainInfo collection points at this same section ID, which is what
			// links the card to these rows.
			map.ObjectTypeId = CardCalendar.MainInfo.ID;
			map.Field( CalendarMainInfo.NameProperty, "Name" );
		}
	}
}
