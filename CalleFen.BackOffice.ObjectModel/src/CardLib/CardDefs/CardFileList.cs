/*
 * Holds the alias and identifier of a card type, and in a nested class the alias, identifier and
 * field-name constants of its file section. Code can then address the card, the section and each
 * column by constant instead of by literal string, so a renamed field needs changing here only.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class CardFileList
	{
		public const string Alias = "CardFileList";
		public static readonly Guid ID = new Guid("065E13F8-4E13-4E47-9E2A-A5F86E6439AA");

		public static class Files
		{
			public const string Alias = "Files";
			public const string File = "File";
			public const string FileName = "FileName";
			public const string HardFile = "HardFile";
			public const string HardFileName = "HardFileName";
			public const string AuthorID = "AuthorID";
			public const string CreationDate = "CreationDate";
			public const string Comment = "Comment";
			public const string LoopNum = "LoopNum";
			public const string Stage = "Stage";
			public const string VersionToShow = "VersionToShow";
			public const string Type = "Type";
			public const string DocVerFileId = "DocVerFileId";
			public static readonly Guid ID = new Guid("21122F33-1727-446A-8348-D5BD0CA9FEFD");
		}
	}
}
