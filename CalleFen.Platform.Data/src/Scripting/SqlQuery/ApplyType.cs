/*
 * Lists the two apply forms a query can use: cross and outer.
 */
namespace CalleFen.Platform.Data.Scripting.SqlQuery
{
	#region Enum ApplyType


	enum ApplyType
	{
		Cross,
		Outer
	}


	#endregion
}
