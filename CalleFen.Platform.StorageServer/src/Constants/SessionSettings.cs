/*
 * Keys for named session settings: user and client identity, role flags, server and base details,
 * storage and paging options, logging and license data. Several keys differ from their member
 * names, so anything that matches keys sees the string value, not the constant's name. Seven keys
 * share a name with a DefaultSettings constant: the compression, streaming, block size, page size,
 * page storage, compress size and locale entries.
 */
namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class SessionSettings
	{
		public const string AccountName				= "AccountName";
		public const string UserID						= "UserID";
		public const string EmployeeID					= "EmployeeID";
		public const string ComputerName				= "ComputerName";
		public const string ComputerAddress				= "ComputerAddress";
		public const string AppID						= "AppID";
		public const string LocaleID					= "LocaleID";
		/// <summary>
		/// The key is "UserProfile", without the ID ending of the member name.
		/// </summary>
		public const string UserProfileID				= "UserProfile";
		public const string ClientVersion				= "ClientVersion";
		public const string IsAdmin						= "IsAdmin";
		public const string IsSecurityAdmin				= "IsSecurityAdmin";
		public const string IsPowerUser					= "IsPowerUser";
		public const string IsArchiveOperator			= "IsArchiveOperator";
		/// <summary>
		/// The key is the short form "IsSQCreator", not the member name.
		/// </summary>
		public const string IsSearchQueryCreator		= "IsSQCreator";
		public const string ServerVersion				= "ServerVersion";
		public const string BaseVersion					= "BaseVersion";
		public const string BaseName					= "BaseName";
		public const string BaseReadOnly				= "BaseReadOnly";
		public const string ReplState					= "ReplState";
		public const string FullTextSearchEnabled		= "FullTextSearchEnabled";
		public const string UseStreaming				= "UseStreaming";
		/// <summary>
		/// Two keys drop their member name entirely: "Compression" here and "Logging" for
		/// LogStrategy below.
		/// </summary>
		public const string UsingCompression			= "Compression";
		public const string FileBlockSize				= "FileBlockSize";
		public const string PageSize					= "PageSize";
		public const string StorePageInDatabase			= "StorePageInDatabase";
		public const string MinCompressSize				= "MinCompressSize";
		public const string LogStrategy					= "Logging";
		public const string License						= "License";		// серийный номер лицензии
		public const string Features					= "Features";		// возможности лицензии - сейчас только полнотекстовый поиск (F)
		public const string Languages					= "Languages";		// локали в которые внедрен DV
		public const string ExpirationDate				= "ExpirationDate";	// дата окончания действия лицензии (или получения обновления).
		public const string UpdateLimit					= "UpdateLimit";
	}
}
