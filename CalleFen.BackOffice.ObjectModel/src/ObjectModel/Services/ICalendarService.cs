using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Управляет свойствами календарей.
	/// </summary>
	public interface ICalendarService
	{
		/// <summary>
		/// Добавляет рабочее время будня в календарь.
		/// </summary>
		/// <param name="startTime">Рабочее время начала дня.</param>
		/// <param name="endTime">Рабочее время окончания дня.</param>
		CalendarWorkTime AddCalendarWorkTime(DateTime startTime, DateTime endTime);

		/// <summary>
		/// Добавляет информацию о календаре.
		/// </summary>
		/// <param name="year">Год.</param>
		CalendarYear AddCalendarYear(Int32 year);

		/// <summary>
		/// Добавляет информацию о выделенном дне.
		/// </summary>
		/// <param name="day">День.</param>
		CalendarDay AddCalendarDay(Int32 day);

		/// <summary>
		/// Добавляет рабочее время по умолчанию в календарь.
		/// </summary>
		/// <param name="startTime">Рабочее время начала дня.</param>
		/// <param name="endTime">Рабочее время окончания дня.</param>
		CalendarDefaultWorkTime AddCalendarDefaultWorkTime(DateTime startTime, DateTime endTime);

		/// <summary>
		/// Получает идентификатор календаря. Если выделить участники не имеют календаря по умолчанию, то категорию с календарем по умолчанию будет создана.
		/// </summary>
		/// <param name="items">Список документов <see cref="ObjectBase"/>.</param>
		/// <remarks>Данный метод следует использовать только в случае, когда необходимо получить календарь для коллекции участников проекта, 
		/// так как метод не проверяет является ли элемент заполненным, а просто пытается получает первый календарь в списке.
		/// Если нужно получить календарь для одного элемента проекта, нужно использовать метод GetCalendarID.</remarks>
		Guid GetCalendarID(IEnumerable<ObjectBase> items);

		/// <summary>
		/// Получает идентификатор календаря. Если выделить участники не имеют календаря по умолчанию, то категорию с календарем по умолчанию будет создана.
		/// </summary>
		/// <param name="items">Список идентификаторов объектов.</param>
		Guid GetCalendarID(IEnumerable<Guid> items);

		/// <summary>
		/// Получает продолжительность рабочих часов в указанном календаре между указанными реальными датами.
		/// </summary>
		/// <param name="calendarId">Идентификатор календаря.</param>
		/// <param name="start">Начальная дата.</param>
		/// <param name="end">Конечная дата.</param>
		/// <returns>Продолжительность рабочих часов.</returns>
		Double GetDuration(Guid calendarId, DateTime start, DateTime end);

		/// <summary>
		/// Получает конечную дату в указанном календаре от начальной даты со сдвигом на указанное количество рабочих часов.
		/// </summary>
		/// <param name="calendarId">Идентификатор календаря.</param>
		/// <param name="start">Начальная дата.</param>
		/// <param name="hours">Сдвиг в рабочих часах.</param>
		/// <returns>Дата, со сдвигом в рабочих часах.</returns>
		/// <exception cref="System.ArgumentNullException">Календарь не найден.</exception>
		DateTime GetEndDate(Guid calendarId, DateTime start, Double hours);

		/// <summary>
		/// Получает начальную дату в указанном календаре до конечной даты со сдвигом на указанное количество рабочих часов.
		/// </summary>
		/// <param name="calendarId">Идентификатор календаря.</param>
		/// <param name="end">Конечная дата.</param>
		/// <param name="hours">Сдвиг в рабочих часах.</param>
		/// <returns>Дата, со сдвигом в рабочих часах.</returns>
		/// <exception cref="System.ArgumentNullException">Календарь не найден.</exception>
		DateTime GetStartDate(Guid calendarId, DateTime end, Double hours);
	}
}
