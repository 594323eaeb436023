/*
 * Small shared types for locks, search, user roles, file data and security. Most are enums with
 * explicit values; FileDataInfo is the one struct and carries a file's IDs, name, extension and
 * size plus its archive, offline and storage states. Several enums define alias members that share
 * a value with another member, so a switch cannot list both.
 */
using System;
using System.Data.SqlTypes;

namespace CalleFen.Platform.StorageServer
{
	internal enum LockTypeEnum
	{
		Shared		= 0,
		Exclusive	= 1
	}

	internal enum QueryParameterFlagEnum
	{
		None				= 0,
		ContextWord			= 1,
	}

	[Flags]
	internal enum SearchFlagEnum
	{
		None				= 0,
		SavedQuery			= 0x01,
		/// <summary>
		/// Load is an alias of SavedQuery, so both test the same 0x01 bit.
		/// </summary>
		Load				= SavedQuery
	}

	internal enum SearchLimitType
	{
		LIMIT_LEAVE_IDS = 0,
		LIMIT_REMOVE_IDS = 1,
		LIMIT_ADD_FOLDERS = 2,
		LIMIT_ADD_TYPES = 3,
		LIMIT_BY_TYPES = 4,
		LIMIT_VIEWABLE = 5
	}

    [Flags]
    public enum UserRoles
    {
        None = 0,
        User = 1,
        PowerUser = 2,
        Administrator = 4,
        SecurityAdministrator = 8,
        ArchiveOperator = 16,
        SearchQueryCreator = 32,
        /// <summary>
        /// All ORs the six roles together: 1+2+4+8+16+32 = 63.
        /// </summary>
        All = User | PowerUser | Administrator | SecurityAdministrator | ArchiveOperator | SearchQueryCreator
    }

	internal enum SearchReturnEnum
	{
		SEARCH_RETURN_CARDS = 0,
		SEARCH_RETURN_FOLDER = 1
	}

	internal struct FileDataInfo
	{
		public Guid ID;
		public Guid BinaryID;
		public string Name;
		public string Ext;
		public Int64 Size;
		public ArchiveStateEnum ArchiveState;
		public OfflineStateEnum OfflineState;
		public StorageStateEnum StorageState;
	}

	internal enum OfflineStateEnum
	{
		OFFLINE_STATE_ONLINE		= 0,
		/// <summary>
		/// NONE is an alias of ONLINE; both are 0.
		/// </summary>
		OFFLINE_STATE_NONE			= OFFLINE_STATE_ONLINE,
		OFFLINE_STATE_OFFLINE		= 1,
		OFFLINE_STATE_OFFLINE_AUTO_RESTORE = 2
	}

	internal enum StorageStateEnum
	{
		Field		= 0,		
		/// <summary>
		/// FileSystem is an alias of Field; both are 0, and FileStream is 1, the same numbers as
		/// DatabaseFileStorageTypes.
		/// </summary>
		FileSystem	= Field,
        FileStream	= 1
    }

	/// <summary>
	/// Подробно https://msdn2.microsoft.com/en-us/library/aa446639.aspx
	/// </summary>
	[Flags]
	internal enum SecurityInformation : uint
	{
		/// <summary>
		/// The first five values follow the Windows SECURITY_INFORMATION bits.
		/// </summary>
		OWNER_SECURITY_INFORMATION  = 0x00000001,
		GROUP_SECURITY_INFORMATION  = 0x00000002,
		DACL_SECURITY_INFORMATION   = 0x00000004,
		SACL_SECURITY_INFORMATION   = 0x00000008,
		LABEL_SECURITY_INFORMATION  = 0x00000010,
		SI_OWNER_RECURSE			= 0x00000100,
		SI_RESET_DACL_TREE			= 0x00004000,
		SI_RESET_SACL_TREE			= 0x00008000
	}
}
