/*
 * Fixed strings for view queries: table aliases, a CTE name, a row-limit parameter name, a
 * delimiter token, name suffixes, a row size limit and the words Today and Now.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class ViewElements
	{
		public const string MainTableAlias		= "Main";
		public const string InstAlias			= "Inst";
		public const string InstDateAlias		= "tDate";
		public const string InstReadAlias		= "tInstRead";
		public const string ShortcutAlias		= "Shortcuts";
		public const string CardsAlias			= "tCards";
		public const string AggregateAlias		= "tAgg";
		public const string DataAlias			= "tData";
		public const string TreeAlias			= "Tree";
		public const string TreeCTE				= "TreeCTE";
		public const string RowLimitParam		= "RowLimit";
		public const string DelimiterToken		= "#DELIM#";
		/// <summary>
		/// The four suffixes are plain name endings: _archive, Str, Eng and Ch.
		/// </summary>
		public const string ArchiveSuffix		= "_archive";
		public const string StringsSuffix		= "Str";
		public const string InvariantLangSuffix	= "Eng";
		public const string ChildSuffix			= "Ch";
		public const int MaxRowSize				= 7000;
		public const string TodayWord			= "Today";
		public const string NowWord				= "Now";
	}
}
