/*
 * Maps the calendar card itself to Calendar objects. Its map holds no plain fields, only three
 * collections whose section IDs lead to the MainInfo, DefaultWorkTime and Years row mappers.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class CalendarMapper : BaseCardMapper<Calendar>
	{
		private static ObjectMap map;

		static CalendarMapper()
		{
			InitializeObjectMap();
		}

		public CalendarMapper( ObjectContext context ) : base( context )
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override Calendar CreateObject( ObjectInitializationData data )
		{
			return new Calendar( data );
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// No ParentObjectId is set here; the row mappers use this card ID as their parent
			// instead.
			map.ObjectTypeId = CardCalendar.ID;
			map.Collection( Calendar.MainInfoProperty, CardCalendar.MainInfo.ID );
			map.Collection( Calendar.DefaultWorkTimeProperty, CardCalendar.DefaultWorkTime.ID );
			map.Collection( Calendar.YearsProperty, CardCalendar.Years.ID );
		}
	}
}
