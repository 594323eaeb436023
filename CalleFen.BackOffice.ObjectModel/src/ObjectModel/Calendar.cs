/*
 * Models a calendar card as three sections: one main-info row, a collection of years and a
 * collection of default work-time rows. Each value is kept in the base card's property store under
 * the static ObjectProperty keys registered at the bottom, so the properties hold no fields of
 * their own. The data nests from Calendar to CalendarYear to CalendarDay to CalendarWorkTime.
 */
using System.Runtime.CompilerServices;
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class Calendar : BaseCard
	{
		internal Calendar()
		{
		}

		internal Calendar(ObjectInitializationData data) : base(data)
		{
		}

		public override BaseCardSystemInfo SystemInfo
		{
		    // Calendars expose no system info, so callers reading SystemInfo on a calendar get
		    // null.
		    get { return null; }
		}

		public CalendarMainInfo MainInfo
		{
			get
			{
				// When the section is empty, a blank CalendarMainInfo is added first, so reading
				// MainInfo on a new calendar creates the row rather than failing in First below.
				if (((ObjectCollection<CalendarMainInfo>)this.GetValue(Calendar.MainInfoProperty)).Count == 0)
				{
					((ObjectCollection<CalendarMainInfo>)this.GetValue(Calendar.MainInfoProperty)).Add(new CalendarMainInfo());
				}
				return ((ObjectCollection<CalendarMainInfo>)this.GetValue(Calendar.MainInfoProperty)).First<CalendarMainInfo>();
			}
			set
			{
				// The setter replaces the single CalendarMainInfo row held in the collection
				// registered for this property, which the getter then reads.
				ObjectCollection<CalendarMainInfo> mainInfoRows = (ObjectCollection<CalendarMainInfo>)this.GetValue(Calendar.MainInfoProperty);
				mainInfoRows.Clear();
				mainInfoRows.Add(value);
			}
		}

		public ObjectCollection<CalendarYear> Years
		{
			get
			{
				return (ObjectCollection<CalendarYear>)this.GetValue(Calendar.YearsProperty);
			}
			// Unlike the MainInfo setter, which edits the existing collection, this setter hands a
			// whole new collection to the store.
			set
			{
				this.SetValue(Calendar.YearsProperty, value);
			}
		}

		public ObjectCollection<CalendarDefaultWorkTime> DefaultWorkTime
		{
			get
			{
				return (ObjectCollection<CalendarDefaultWorkTime>)this.GetValue(Calendar.DefaultWorkTimeProperty);
			}
			set
			{
				this.SetValue(Calendar.DefaultWorkTimeProperty, value);
			}
		}

		/// <summary>
		/// The name and collection type given here tie each property to its slot in the card's
		/// store.
		/// </summary>
		public static ObjectProperty MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<CalendarMainInfo>), typeof(Calendar));

		public static ObjectProperty YearsProperty = ObjectProperty.Register("Years", typeof(ObjectCollection<CalendarYear>), typeof(Calendar));

		public static ObjectProperty DefaultWorkTimeProperty = ObjectProperty.Register("DefaultWorkTime", typeof(ObjectCollection<CalendarDefaultWorkTime>), typeof(Calendar));
	}
}
