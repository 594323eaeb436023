/*
 * Holds table names for group operations: two permanent dbo tables and two temporary tables, the
 * latter marked by a leading #.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class GroupOperationTables
	{
		public const string Cards = "[dbo].[dvsys_card_group]";
		public const string Files = "[dbo].[dvsys_file_group]";
		public const string LogMessages = "#LogMessages";
		public const string Locks = "#Locks";
	}
}
