/*
 * SQL-related numeric constants: a command timeout, date range bounds, SQL Server major version
 * numbers, year bounds and a variable size.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class SqlDefaults
	{
		public const int CommandTimeout		= 300;
		public const double MinDateTime		= -53690;
		public const double MaxDateTime		= 2958463;
		public const int Sql2000Version		= 8;
		public const int Sql2005Version		= 9;
		public const int BaseYear			= 1900;
		public const int MinYear			= 1753;
		public const int MaxYear			= 9999;
		public const int VarSize			= 128;
	}
}
