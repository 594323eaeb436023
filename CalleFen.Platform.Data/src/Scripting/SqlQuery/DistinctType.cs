/*
 * Lists the three distinct settings for a query: None, All and Distinct.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum DistinctType


	enum DistinctType
	{
		None,
		All,
		Distinct
	}


	#endregion
}
