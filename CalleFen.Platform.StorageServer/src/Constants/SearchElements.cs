/*
 * Shared constants for the storage server: one fixed instance GUID, a set of short table alias
 * strings grouped as ExprVariable values, and one flag value.
 */
using System;

namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class SearchElements
	{
		#region Public fields

		public static readonly Guid GlobalInstancesGuid = new Guid("00000000-0000-0000-0000-000000000001");

		// ExprVariable values
		public const string InstAlias = "tInst";
		public const string InstDateAlias = "tDate";
		public const string InstReadAlias = "tInstRead";
		public const string ShortcutAlias = "tSh";
		public const string SearchAlias = "tSearch";
		public const string DataAlias = "tData";
		public const string FilesAlias = "tFiles";
		public const string BinaryAlias = "tBin";
		public const string CardDefsAlias = "tCardDefs";
		public const string SearchResultsAlias = "tRes";

		/// <summary>
		/// Only one bit is set (value 8), so this flag combines with other flags by OR and is
		/// tested by AND.
		/// </summary>
		public const int NonSearchableFlag = 0x08;

		#endregion
	}
}
