/*
 * Stand-in for the kernel32.dll functions that part 002 calls: FileTimeToDosDateTime and
 * DosDateTimeToFileTime. Like Windows, neither converts between time zones. A FILETIME counts
 * 100-nanosecond intervals since 1601-01-01; a DOS date holds the years 1980 to 2107 and a DOS
 * time counts seconds in steps of two. Part 006 calls LocalAlloc and LocalFree for the buffers it
 * hands to crypt32 (fixed memory only, as 006 asks for).
 */
#include <stdlib.h>
#include "win32.h"

#define LMEM_MOVEABLE 0x0002u
#define LMEM_ZEROINIT 0x0040u

#define TICKS_PER_SECOND 10000000LL

/* days from 1601-01-01 to the given date of the Gregorian calendar */
static int64_t days_from_1601(int64_t year, int month, int day)
{
	static const int days_before_month[] = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };
	int64_t y = year - 1601;
	int leap = (year % 4 == 0 && year % 100 != 0) || year % 400 == 0;
	return y * 365 + y / 4 - y / 100 + y / 400 + days_before_month[month - 1] + (month > 2 && leap) + day - 1;
}

static int days_in_month(int year, int month)
{
	static const int days[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	int leap = (year % 4 == 0 && year % 100 != 0) || year % 400 == 0;
	return days[month - 1] + (month == 2 && leap);
}

EXPORT BOOL FileTimeToDosDateTime(const int64_t *fileTime, uint16_t *fatDate, uint16_t *fatTime)
{
	if (fileTime == NULL || fatDate == NULL || fatTime == NULL || *fileTime < 0)
		return fail(ERROR_INVALID_PARAMETER);
	int64_t seconds = *fileTime / TICKS_PER_SECOND;
	int64_t days = seconds / 86400;
	int second_of_day = (int)(seconds % 86400);

	int year = 1601 + (int)(days / 366);
	while (days_from_1601(year + 1, 1, 1) <= days)
		year++;
	if (year < 1980 || year > 2107)
		return fail(ERROR_INVALID_PARAMETER);
	int month = 1;
	while (month < 12 && days_from_1601(year, month + 1, 1) <= days)
		month++;
	int day = (int)(days - days_from_1601(year, month, 1)) + 1;

	*fatDate = (uint16_t)(((year - 1980) << 9) | (month << 5) | day);
	*fatTime = (uint16_t)(((second_of_day / 3600) << 11) | ((second_of_day / 60 % 60) << 5) | (second_of_day % 60 / 2));
	return TRUE;
}

EXPORT BOOL DosDateTimeToFileTime(uint16_t fatDate, uint16_t fatTime, int64_t *fileTime)
{
	int year = 1980 + (fatDate >> 9), month = (fatDate >> 5) & 0x0F, day = fatDate & 0x1F;
	int hour = fatTime >> 11, minute = (fatTime >> 5) & 0x3F, second = (fatTime & 0x1F) * 2;
	if (fileTime == NULL || month < 1 || month > 12 || day < 1 || day > days_in_month(year, month)
		|| hour > 23 || minute > 59 || second > 59)
		return fail(ERROR_INVALID_PARAMETER);
	*fileTime = ((days_from_1601(year, month, day) * 86400) + hour * 3600 + minute * 60 + second) * TICKS_PER_SECOND;
	return TRUE;
}

EXPORT void *LocalAlloc(uint32_t flags, size_t bytes)
{
	if (flags & LMEM_MOVEABLE)
	{
		errno = ERROR_NOT_SUPPORTED;
		return NULL;
	}
	void *memory = (flags & LMEM_ZEROINIT) ? calloc(1, bytes ? bytes : 1) : malloc(bytes ? bytes : 1);
	if (memory == NULL)
		errno = ERROR_NOT_ENOUGH_MEMORY;
	return memory;
}

/* answers NULL, as Windows does when the memory is freed */
EXPORT void *LocalFree(void *memory)
{
	free(memory);
	return NULL;
}
