/*
 * A list of filter conditions plus the ConditionJoinOperation that combines them; the second
 * constructor copies the given conditions.
 */
using System.Collections.Generic;
using CalleFen.Platform.ObjectManager.SearchModel;


namespace CalleFen.Platform.SystemCards.ObjectModel
{
	public class FilterConditionCollection : List<FilterCondition>
	{
		public FilterConditionCollection()
		{
		}

		public FilterConditionCollection(IEnumerable<FilterCondition> conditions)
			: base(conditions)
		{
		}

		public ConditionJoinOperation Operation { get; set; }
	}
}
