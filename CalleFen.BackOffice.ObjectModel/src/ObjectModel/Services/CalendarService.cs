/*
 * Works out working time against a calendar: the hours between two moments, the moment a given
 * number of working hours ends after a start, and the moment they must begin before an end. Each
 * date is resolved to a CalendarDay by looking for that date's year and day number in the
 * calendar. If none is found, it uses the same day from the calendar's template year. Failing
 * that, it builds a weekday schedule. An empty calendar id, or a null calendar, sends every date
 * to the built-in schedule. The remaining methods create validated calendar parts and resolve a
 * calendar id from an employee or from its chain of units.
 */
namespace CalleFen.BackOffice.ObjectModel.Services
{
    #region references
    //BOS - System
    using System;
    using System.Collections.Generic;
    using System.Linq;
	using System.Diagnostics;

    // BOS - Platform
    using CalleFen.Platform;
    using CalleFen.Platform.ObjectManager;
    using CalleFen.Platform.ObjectModel;
    #endregion

    /// <summary> Calendar Service </summary>
    internal sealed class CalendarService : ContextService, ICalendarService
    {
        /// <summary>
        /// Year number of the template CalendarYear that GetDefaultDay looks up. It is a leap year
        /// (divisible by 4, not by 100), so its 366 day numbers give February 29 a slot of its own.
        /// </summary>
        private const int defaultYear = 1796;  // Високосный год
        /// <summary>
        /// DayOfYear here is 60. In a non-leap year, dates from day 60 on are shifted by one to
        /// line up with template numbering. For example, March 1, 2023 is day 60 and maps to
        /// template day 61, which is March 1 in the template year.
        /// </summary>
        private static DateTime febriary29 = new DateTime(defaultYear,2,29);

        /// <summary>
        /// Built-in weekday intervals are 9:00–13:00 and 14:00–18:00. Callers read only the time
        /// part, so the shared date has no effect.
        /// </summary>
        private static readonly DateTime firstStartTime = new DateTime(2000, 1, 1, 9, 0, 0);
        private static readonly DateTime firstEndTime = new DateTime(2000, 1, 1, 13, 0, 0);
        private static readonly DateTime secondStartTime = new DateTime(2000, 1, 1, 14, 0, 0);
        private static readonly DateTime secondEndTime = new DateTime(2000, 1, 1, 18, 0, 0);

        private bool defaultCalendarLoaded;
        private Guid defaultCalendarId;

        public CalendarService()
        {
        }

        private UserSession Session
        {
            get { return Context.GetService<UserSession>(); }
        }

        /// <summary>Create calendar object work time</summary>
        /// <param name="startTime">Start time</param>
        /// <param name="endTime">Последнее время</param>
        /// <returns>New calendar working time</returns>
        public CalendarWorkTime AddCalendarWorkTime(DateTime startTime, DateTime endTime)
        {
            // Equal times pass and give a zero-length interval; only a reversed pair is rejected.
            if (startTime > endTime)
                throw Error.ArgumentOutOfRange("endTime", endTime);

            return new CalendarWorkTime
            {
                StartTime = startTime,
                EndTime = endTime
            };
        }

        /// <summary>Create a calendar object, the default work time</summary>
        /// <param name="startTime">Start time</param>
        /// <param name="endTime">Last-time</param>
        /// <returns>New calendar default working time</returns>
        public CalendarDefaultWorkTime AddCalendarDefaultWorkTime(DateTime startTime, DateTime endTime)
        {
            if (startTime > endTime)
                throw Error.ArgumentOutOfRange("endTime", endTime);

            return new CalendarDefaultWorkTime
            {
                StartTime = startTime,
                EndTime = endTime
            };
        }

        /// <summary>Create a calendar object Year</summary>
        /// <param name="year">Year</param>
        /// <returns>New calendar year</returns>
        public CalendarYear AddCalendarYear(int year)
        {
            // Only the lower bound is checked; any positive year is accepted.
            if (year <= 0)
                throw Error.ArgumentOutOfRange("year", year);

            return new CalendarYear
            {
                Year = year
            };
        }

        /// <summary>Create calendar object the day</summary>
        /// <param name="day">The day number in the current year</param>
        /// <returns>The new calendar day</returns>
        public CalendarDay AddCalendarDay(int day)
        {
            // Only the lower bound is checked; a day number above 366 is not rejected here.
            if (day <= 0)
                throw Error.ArgumentOutOfRange("day", day);

            return new CalendarDay
            {
                DayNumber = day
            };
        }

        /// <summary>Get duration</summary>
        /// <param name="calendarId">The calendar identifier</param>
        /// <param name="start">Start date</param>
        /// <param name="end">End date</param>
        /// <returns>Hours</returns>
        public double GetDuration(Guid calendarId, DateTime start, DateTime end)
        {
            // An empty id skips the lookup, so every day comes from the built-in schedule.
            var calendar = calendarId != Guid.Empty ? Context.GetObject<Calendar>(calendarId) : null;

            CalendarYear year = null;
            double minutes = 0;
            // Visits each calendar date from start.Date to end.Date inclusive. If end is earlier
            // than start, the count is negative, the body never runs and the result is 0.
            for (var i = 0; i <= (end.Date - start.Date).Days; i++)  // Сутки
			{
                var date = start.AddDays(i);
                // The year record is reused until the date crosses into another year, which avoids
                // searching Years for every day.
                if (year == null || year.Year != date.Year)
                {
                    year = calendar?.Years.FirstOrDefault(item => item.Year == date.Year);
                }

                // A missing year or day number falls through to GetDefaultDay, so day is never
                // null below.
                var day = year?.Days.FirstOrDefault(item => item.DayNumber == date.DayOfYear);
                if (day == null)
                {
                    day = GetDefaultDay(calendar, date);
                }

                foreach (var workTime in day.WorkTime)  // Интервалы в сутках
				{
                    // если рабочее окончание меньше времени старта и если эти дни
                    if (workTime.EndTime.TimeOfDay >= start.TimeOfDay || start.Date != date.Date)
                    {
                        // если рабочее начало больше времени окончания и если эти дни
                        if (workTime.StartTime.TimeOfDay > end.TimeOfDay && end.Date == date.Date)
                        {
                            break;
                        }
                        // Intervals are clipped to the start and end times on those dates. Example
                        // with the built-in schedule, 10:30 to 15:00 on one weekday: 10:30–13:00
                        // gives 150 and 14:00–15:00 gives 60, so 210 minutes, or 3.5 hours.
                        var s = workTime.StartTime.TimeOfDay < start.TimeOfDay && start.Date == date.Date
                                ? start.TimeOfDay
                                : workTime.StartTime.TimeOfDay;
                        var e = workTime.EndTime.TimeOfDay > end.TimeOfDay && end.Date == date.Date
                                ? end.TimeOfDay
                                : workTime.EndTime.TimeOfDay;
                        
                        // Each clipped interval is rounded up to whole minutes separately, so
                        // leftover seconds in several intervals can add more than one minute in
                        // total.
                        minutes += Math.Ceiling((e - s).TotalMinutes);
                    }
                }
            }
            return minutes / 60;
        }

        /// <summary>Get end date</summary>
        /// <param name="calendarId">The calendar identifier</param>
        /// <param name="start">Start date</param>
        /// <param name="hours">Hours</param>
        /// <returns>End date</returns>
        public DateTime GetEndDate(Guid calendarId, DateTime start, double hours)
        {
            var calendar = calendarId != Guid.Empty ? Context.GetObject<Calendar>(calendarId) : null;

            if (calendar == null)
            {
                Logging($"Calendar is null, id = {calendarId}");
            }

            // Seconds and smaller units of start are dropped, so every computation starts on a
            // whole minute.
            start = new DateTime(start.Year, start.Month, start.Day, start.Hour, start.Minute, 0);
            CalendarYear year = null;
            var d = start;
            DateTime time;
            double timeSpan;
            var i = 0;
            // If hours is zero or negative, the loop never runs and the truncated start is
            // returned.
            var minutes = hours * 60;
            // Steps one day at a time until the remaining minutes fit inside an interval. A
            // schedule with no working time keeps stepping until the date overflows.
            while (minutes > 0)
            {
                try
                {
                    // Passing DateTime.MaxValue throws; it is rethrown with a calendar message so
                    // an endless non-working calendar surfaces as an error.
                    d = start.Date.AddDays(i);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new ArgumentOutOfRangeException(Resources.CalendarService_InvalidCalendar, ex);
                }

                if (year == null || year.Year != d.Year)
                {
                    year = calendar?.Years.FirstOrDefault(item => item.Year == d.Year);
                }

                var day = year?.Days.FirstOrDefault(item => item.DayNumber == d.DayOfYear);
                if (day == null)
                {
                    day = GetDefaultDay(calendar, d);
                }
                else
                {
                    Logging($" Is calendar day: idDay = {day.GetObjectId()} dayNumber = {day.DayNumber}," +
                                $" type = {day.Type}, count workTime = {day.WorkTime.Count()}");
                }

                foreach (var workTime in day.WorkTime)
                {
                    // если рабочее окончание меньше времени старта сегоднЯ то берем рабочий интервал ЗАВТРА
                    if (workTime.EndTime.TimeOfDay >= start.TimeOfDay || start.Date != d.Date)  // Если время интервала больше, чем время% старт
                    {
                        // Если начало интервала меньше старта и старт сегодня
                         if (workTime.StartTime.TimeOfDay < start.TimeOfDay && start.Date == d.Date)
                        {
                            timeSpan = workTime.EndTime.TimeOfDay > start.TimeOfDay
                                ? (workTime.EndTime.TimeOfDay - start.TimeOfDay).TotalMinutes
                                : 0;
                            // Only the hour, minute and second of time are used later, so its date
                            // part does not matter.
                            time = start;   // Установить время = времени старта
                        }
                        else
                        {
                            timeSpan = (workTime.EndTime.TimeOfDay - workTime.StartTime.TimeOfDay).TotalMinutes;
                            // рабочее начало + количество минут
                            time = workTime.StartTime;
                        }

                        // Remaining minutes that fit exactly end at the interval's end rather than
                        // rolling into the next one. Example: Monday 16:00 plus 3 hours leaves 60
                        // minutes after the 14–18 interval, and Tuesday's 9:00 interval gives
                        // Tuesday 10:00.
                        if (minutes <= timeSpan)
                        {
                            time = time.AddMinutes(minutes);  // Добавить минуты к времени (по алгоритму = длина интервала)
                            // The result takes its date from d and its time from the interval, so
                            // fractional minutes survive as seconds.
                            return new DateTime(d.Year, d.Month, d.Day, time.Hour, time.Minute, time.Second);
                        }
                        minutes -= timeSpan;
                    }
                }
                i++;
            }
            // Reached only when the requested minutes were not positive from the start, because
            // any remaining amount that fits returns inside the loop.
            return d;
        }

        /// <summary>
        /// Writes a diagnostic line through Trace, prefixed with the local time.
        /// </summary>
        private void Logging(string message)
        {
            Trace.WriteLine($"{DateTime.Now}: SUP-3146: {message}");
        }

        /// <summary>Get the start date</summary>
        /// <param name="calendarId">The calendar identifier</param>
        /// <param name="end">End date</param>
        /// <param name="hours">Hours</param>
        /// <returns>The starting date</returns>
        public DateTime GetStartDate(Guid calendarId, DateTime end, double hours)
        {
            var calendar = calendarId != Guid.Empty ? Context.GetObject<Calendar>(calendarId) : null;
            // Seconds and smaller units of end are dropped, matching GetEndDate.
            end = new DateTime(end.Year, end.Month, end.Day, end.Hour, end.Minute, 0);
            CalendarYear year = null;
            var d = end;
            var minutes = hours * 60;
            var i = 0;
            while (minutes > 0)
            {
                double timeSpan;
                DateTime time;
                // Walks backward one day at a time; going below DateTime.MinValue throws
                // ArgumentOutOfRangeException unwrapped.
                d = end.Date.AddDays(-i);
                if (year == null || year.Year != d.Year)
                {
                    year = calendar?.Years.FirstOrDefault(item => item.Year == d.Year);
                }

                var day = year?.Days.FirstOrDefault(item => item.DayNumber == d.DayOfYear);
                if (day == null)
                {
                    day = GetDefaultDay(calendar, d);
                }

                // Intervals are visited last to first so time is consumed backward from the end.
                for (var j = day.WorkTime.Count - 1; j >= 0; j--)
                {
                    var workTime = day.WorkTime[j];
                    // если рабочее окончание больше времени конца и если эти дни
                    if (workTime.EndTime.TimeOfDay > end.TimeOfDay && end.Date == d.Date)
                    {
                        timeSpan = workTime.StartTime.TimeOfDay < end.TimeOfDay
                                ? (end.TimeOfDay - workTime.StartTime.TimeOfDay).TotalMinutes
                                : 0;

                        time = end;
                    }
                    else
                    {
                        timeSpan = (workTime.EndTime.TimeOfDay - workTime.StartTime.TimeOfDay).TotalMinutes;
                        time = workTime.EndTime;
                    }

                    if (minutes <= timeSpan)
                    {
                        // Example: ending Tuesday 10:00 with 3 hours, 9:00–10:00 uses 60 minutes.
                        // Monday's 14:00–18:00 then has room for the remaining 120, giving Monday
                        // 16:00.
                        time = time.AddMinutes(-minutes);
                        return new DateTime(d.Year, d.Month, d.Day, time.Hour, time.Minute, time.Second);
                    }
                    minutes -= timeSpan;
                }
                i++;
            }
            // As in GetEndDate, this return is reached only for zero or negative hours, giving the
            // truncated end.
            return d;
        }

        /// <summary>Get calendar identifier</summary>
        /// <param name="items">Objects for searching</param>
        /// <returns>Calendar ID. If Calendar isn't find then Empty Guid</returns>
        [Obsolete("Set enumerable with the one instance identifier")]
        public Guid GetCalendarID(IEnumerable<Guid> items)
        {
            if (items == null)
                throw Error.ArgumentNull("items");

            var objects = new List<ObjectBase>();
            // Each id is tried as an employee first and then as a unit. Ids that match neither are
            // dropped, and order is kept.
            foreach (var id in items)
            {
                var employee = Context.GetObject<StaffEmployee>(id);
                if (employee != null)
                {
                    objects.Add(employee);
                    continue;
                }

                var unit = Context.GetObject<StaffUnit>(id);
                if (unit != null)
                {
                    objects.Add(unit);
                }
            }

            // The overload below reads only the first object, so later ids affect nothing.
            return GetCalendarID(objects);
        }

        /// <summary>Get calendar identifier</summary>
        /// <param name="items">Objects for searching</param>
        /// <returns>Calendar ID. If Calendar isn't find then Empty Guid</returns>
        [Obsolete("Set enumerable with the one instance of a base object")]
        public Guid GetCalendarID(IEnumerable<ObjectBase> items)
        {
            if (items == null)
                throw Error.ArgumentNull("items");

            var calendarId = Guid.Empty;
            // An empty sequence gives null here, which matches no branch, so Guid.Empty is
            // returned.
            var item = items.FirstOrDefault();
            if (item is StaffEmployee)
            {
                var employee = (StaffEmployee) item;
                calendarId = employee.CalendarID;
                if (calendarId == Guid.Empty)
                {
                    // An employee without its own calendar falls back to its unit. If that unit is
                    // null, no branch matches and Guid.Empty is returned.
                    item = employee.Unit;
                }
            }
            if (calendarId == Guid.Empty && item is StaffUnit)
            {
                var unit = (StaffUnit) item;
                calendarId = unit.CalendarID;

                if (calendarId == Guid.Empty)
                {
                    // Climbs parent units until one has a calendar; if none does, Guid.Empty is
                    // returned.
                    for (var parent = unit.ParentUnit; parent != null; parent = parent.ParentUnit)
                    {
                        if (parent.CalendarID == Guid.Empty)
                            continue;

                        calendarId = parent.CalendarID;
                        break;
                    }
                }
            }
            return calendarId;
        }

        /// <summary>
        /// Builds a fresh day that is not stored anywhere. Weekend days get NonWorking with no
        /// intervals, so they add no time in the date calculations.
        /// </summary>
        private CalendarDay GetRootDefaultDay(Calendar calendar, DateTime date)
        {
            var result = new CalendarDay();

            result.DayNumber = date.DayOfYear;

            // Weekday values run from Monday through Friday consecutively; Saturday and Sunday
            // fall outside this range.
            if (date.DayOfWeek >= DayOfWeek.Monday && date.DayOfWeek <= DayOfWeek.Friday)
            {
                result.Type = CalendarDayType.Working;

                // The calendar's own default intervals are copied when present; otherwise the two
                // built-in intervals are used.
                if (calendar != null && calendar.DefaultWorkTime != null && calendar.DefaultWorkTime.Count > 0)
                {
                    foreach (var defaultWorkTime in calendar.DefaultWorkTime)
                    {
                        result.WorkTime.Add(new CalendarWorkTime
                        {
                            StartTime = defaultWorkTime.StartTime,
                            EndTime = defaultWorkTime.EndTime
                        });
                    }
                }
                else
                {
                    result.WorkTime.Add(new CalendarWorkTime
                    {
                        StartTime = firstStartTime,
                        EndTime = firstEndTime
                    });

                    result.WorkTime.Add(new CalendarWorkTime
                    {
                        StartTime = secondStartTime,
                        EndTime = secondEndTime
                    });
                }
            }
            else
            {
                result.Type = CalendarDayType.NonWorking;
            }

            return result;
        }

        private CalendarDay GetDefaultDay(Calendar calendar, DateTime date)
        {
            // The template year is an ordinary entry in Years whose Year equals defaultYear.
            var year = calendar?.Years.FirstOrDefault(item => item.Year == defaultYear);
            CalendarDay result = null;
            if (year != null)
            {
                int correction = 0;
                // Only non-leap dates need the shift. In leap years, day numbers already match the
                // template year's.
                if (DateTime.IsLeapYear(date.Year) == false)
                    if (date.DayOfYear >= febriary29.DayOfYear)
                        correction = 1;

                result = year.Days.FirstOrDefault(item => item.DayNumber == date.DayOfYear + correction);
            }

            // A missing template year or day number falls back to the built-in weekday schedule.
            if (result == null)
            {
                result = GetRootDefaultDay(calendar, date);
            }

            return result;
        }
    }
}
