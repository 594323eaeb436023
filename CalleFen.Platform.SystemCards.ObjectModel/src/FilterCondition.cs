/*
 * One filter rule: a column, the value to compare with and the operation to apply.
 */
using System;


namespace CalleFen.Platform.SystemCards.ObjectModel
{
	public class FilterCondition
	{
		public FilterColumn Column { get; set; }
		public Object Value { get; set; }
		public FilterConditionOperation Operation { get; set; }
	}
}
