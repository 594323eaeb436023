/*
 * Names the seven row and card operation kinds of a batch update as string constants; each value
 * equals its member name.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class BatchUpdateOperations
	{
		public const string AddRow      = "AddRow";
		public const string DeleteRow   = "DeleteRow";
		public const string MoveRow     = "MoveRow";
		public const string CopyRow     = "CopyRow";
		public const string UpdateRow   = "UpdateRow";
		public const string DeleteCard  = "DeleteCard";
		public const string SetCardInfo = "SetCardInfo";
	}
}
