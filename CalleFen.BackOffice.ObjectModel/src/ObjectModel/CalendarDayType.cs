/*
 * Day classification: Working is 0, NonWorking 1, Holiday 2.
 */
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel
{
	public enum CalendarDayType: int
	{
		Working = 0,
		NonWorking = 1,
		Holiday = 2
	}
}
