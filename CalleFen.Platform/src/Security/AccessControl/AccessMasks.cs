using System;

namespace CalleFen.Platform.Security.AccessControl
{
	/// <summary>
	/// The generic bits of an access mask.
	/// </summary>
	[Flags]
	internal enum AccessMasks : uint
	{
		GenericRead = 0x80000000,
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000
	}

	/// <summary>
	/// The SECURITY_INFORMATION bits.
	/// </summary>
	internal static class AccessFlags
	{
		public const int OWNER_SECURITY_INFORMATION = 0x00000001;
		public const int GROUP_SECURITY_INFORMATION = 0x00000002;
		public const int DACL_SECURITY_INFORMATION = 0x00000004;
		public const int SACL_SECURITY_INFORMATION = 0x00000008;
		public const int LABEL_SECURITY_INFORMATION = 0x00000010;
	}

	/// <summary>
	/// Sections beyond <see cref="System.Security.AccessControl.AccessControlSections"/>; Label is
	/// the mandatory label, which the callers also write as (AccessControlSections)0x10.
	/// </summary>
	[Flags]
	internal enum ExtendedAccessControlSections
	{
		Label = 0x10
	}
}
