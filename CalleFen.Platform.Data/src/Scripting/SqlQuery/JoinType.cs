/*
 * Lists the join kinds a query can use: cross, inner and three outer joins.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum JoinType


	enum JoinType
	{
		Cross,
		Inner,
		LeftOuter,
		RightOuter,
		FullOuter
	}


	#endregion
}
