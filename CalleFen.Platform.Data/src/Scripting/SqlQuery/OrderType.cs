/*
 * Lists the sort directions for an ordering, with None when no direction is given.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum OrderType


	enum OrderType
	{
		None,
		Ascending,
		Descending
	}


	#endregion
}
