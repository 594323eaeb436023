/*
 * Lists the date and time parts, from Year down to Millisecond, that query expressions refer to.
 */
using System;
using CalleFen.Platform.Data.Scripting.SqlQuery;

namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum DatePart


	enum DatePart
	{
		Year,
		Quarter,
		Month,
		DayOfYear,
		Day,
		Week,
		WeekDay,
		Hour,
		Minute,
		Second,
		Millisecond
	}


	#endregion
}
