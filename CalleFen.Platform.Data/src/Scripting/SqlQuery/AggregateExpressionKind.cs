/*
 * Lists the aggregate functions a query expression can use, Count through VarP.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum AggregateExpressionKind


	enum AggregateExpressionKind
	{
		Count,
		Min,
		Max,
		Sum,
		Average,
		StdDev,
		StdDevP,
		Var,
		VarP
	}


	#endregion
}
