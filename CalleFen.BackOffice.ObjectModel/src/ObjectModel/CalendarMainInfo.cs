/*
 * Holds the calendar's name, as the single row that Calendar.MainInfo creates on demand and reads
 * back.
 */
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public sealed class CalendarMainInfo : BaseCardSectionRow
	{
		internal CalendarMainInfo()
		{
		}

		internal CalendarMainInfo(ObjectInitializationData data) : base(data)
		{
		}

		public string Name
		{
			get
			{
				// string is a reference type, so a null from the store casts without error.
				return (string)this.GetValue(CalendarMainInfo.NameProperty);
			}
			set
			{
				this.SetValue(CalendarMainInfo.NameProperty, value);
			}
		}

		public static ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(CalendarMainInfo));
	}
}
