/*
 * Lists the built-in functions a query expression can name, such as Substring or GetDate.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum BuiltInExpressionKind


	enum BuiltInExpressionKind
	{
		Contains,
		IsNull,
		DataLength,
		Upper,
		Left,
		Right,
		Substring,
		Replace,
		GetDate
	}


	#endregion
}
