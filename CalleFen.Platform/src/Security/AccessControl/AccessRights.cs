using System;
using System.Security.AccessControl;

namespace CalleFen.Platform.Security.AccessControl
{
	/// <summary>
	/// These bits are independent and may be combined; All is the union of all but Unprotected, so
	/// adding a member means updating All too.
	/// </summary>
	[Flags]
	public enum AccessControlPropagation
	{
		None = 0x00000000,
		OwnerRecurse = 0x00000001,
		ResetDaclTree = 0x00000002,
		ResetSaclTree = 0x00000004,
		/// <summary>
		/// The members below are read by the storage server's security code; the descriptor
		/// methods of SecurityManager act on the three bits above only.
		/// </summary>
		UseDiscretionaryAclProtection = 0x00000008,
		UseSystemAclProtection = 0x00000010,
		UseMandatoryLabel = 0x00000020,
		Unprotected = 0x00000040,
		Default = UseDiscretionaryAclProtection | UseSystemAclProtection | UseMandatoryLabel,
		All = OwnerRecurse | ResetDaclTree | ResetSaclTree | Default
	}

	/// <summary>
	/// GenericRead occupies the sign bit and needs unchecked to fit in an int, so a mask holding it
	/// compares as negative.
	/// </summary>
	[Flags]
	public enum FileDataRights
	{
		// Standard Access Rights
		GenericRead = unchecked((int)0x80000000),
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000,
		Delete = 0x00010000,
		ReadPermissions = 0x00020000,
		ChangePermissions = 0x00040000,
		TakeOwnership = 0x00080000,
		StandardRightsAll = 0x000F0000,

		// Object Specific Access Rights
		ReadData = 1 << 0,
		WriteData = 1 << 1,
		Copy = 1 << 4,
		/// <summary>
		/// 0x0013 is ReadData (1) | WriteData (2) | Copy (16); it must match the specific bits
		/// defined above.
		/// </summary>
		SpecificRightsAll = 0x0013,

		// Generic rights mappings
		Read = ReadData | ReadPermissions,
		Modify = WriteData | Copy,
		Own = ReadPermissions | ChangePermissions | TakeOwnership,
		/// <summary>
		/// FullControl lists the specific and standard bits one by one and deliberately leaves out
		/// the Generic* bits.
		/// </summary>
		FullControl = Delete | ReadPermissions | ChangePermissions | TakeOwnership | ReadData | WriteData | Copy
	}

	[Flags]
	public enum CardDataRights
	{
		// Standard Access Rights
		GenericRead = unchecked((int)0x80000000),
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000,
		Delete = 0x00010000,
		ReadPermissions = 0x00020000,
		ChangePermissions = 0x00040000,
		TakeOwnership = 0x00080000,
		StandardRightsAll = 0x000F0000,

		// Object Specific Access Rights
		ReadData = 1 << 0,
		WriteData = 1 << 1,
		CreateChildObjects = 1 << 2,
		DeleteChildObjects = 1 << 3,
		Copy = 1 << 4,
		/// <summary>
		/// 0x001F covers bits 0 to 4, the five card-specific rights above.
		/// </summary>
		SpecificRightsAll = 0x001F,

		// Generic rights mappings
		Read = ReadData | ReadPermissions,
		Modify = WriteData | CreateChildObjects | DeleteChildObjects | Copy,
		Own = ReadPermissions | ChangePermissions | TakeOwnership,
		FullControl = Delete | ReadPermissions | ChangePermissions | TakeOwnership | ReadData | WriteData | CreateChildObjects | DeleteChildObjects | Copy
	}

	[Flags]
	public enum ReportRights
	{
		// Standard Access Rights
		GenericRead = unchecked((int)0x80000000),
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000,
		ReadPermissions = 0x00020000,
		ChangePermissions = 0x00040000,
		TakeOwnership = 0x00080000,
		/// <summary>
		/// 0x000E0000 is StandardRightsAll without Delete, because reports have no Delete right.
		/// </summary>
		StandardRightsAll = 0x000E0000,

		// Object Specific Access Rights
		ReadData = 1 << 0,
		SpecificRightsAll = 0x0001,

		// Generic rights mappings
		Read = ReadData | ReadPermissions,
		Own = ReadPermissions | ChangePermissions | TakeOwnership,
		/// <summary>
		/// Reports define no Modify mapping; ReadData is the only specific right they have.
		/// </summary>
		FullControl = TakeOwnership | ReadPermissions | ChangePermissions | ReadData
	}

	public interface IPickerExtension
	{
		/// <summary>
		/// The handle is the owner window for the account picker dialog.
		/// </summary>
		System.Security.Principal.SecurityIdentifier[] PickAccounts(nint dialogOwner);
		/// <summary>
		/// The four arrays run parallel: entry i of each output array describes sids[i], so they
		/// should all have the same length.
		/// </summary>
		void LookupSids(System.Security.Principal.SecurityIdentifier[] sids, string[] commonNames, string[] objectClasses, string[] objectUPNs);
	}
}
