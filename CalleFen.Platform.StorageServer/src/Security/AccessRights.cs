using System;
using System.Security;

namespace CalleFen.Platform.StorageServer.Security
{
	/// <summary>
	/// Описание флагов для прав доступа https://msdn2.microsoft.com/en-us/library/aa394063.aspx
	/// Специфические права доступа - https://msdn2.microsoft.com/en-us/library/aa394389.aspx
	/// Стандартные права - https://msdn2.microsoft.com/en-us/library/aa379607.aspx
	/// </summary>
	[Flags]
	internal enum AccessRights
	{
		// Стандартные CalleFen права
		None					= 0x00000000,
		/// <summary>
		/// The low bits hold rights specific to this application.
		/// </summary>
		READ					= 0x00000001,
		WRITE					= 0x00000002,
		CREATE_CONTENT			= 0x00000004,
		DELETE_CONTENT			= 0x00000008,
		COPY					= 0x00000010,

		// Стандартные Windows права
		DELETE					= 0x00010000,
		READ_CONTROL			= 0x00020000,
		WRITE_DAC				= 0x00040000,
		WRITE_OWNER             = 0x00080000,
		SYNCHRONIZE				= 0x00100000,
		ACCESS_SYSTEM_SECURITY	= 0x01000000,
		GENERIC_ALL				= 0x10000000,
		GENERIC_EXECUTE			= 0x20000000,
		GENERIC_WRITE			= 0x40000000,
		/// <summary>
		/// Bit 31 does not fit in int without the unchecked cast, so this value is negative.
		/// </summary>
		GENERIC_READ			= unchecked((int)0x80000000),

		// Составные права
		IMPLICIT_POWERUSER_RIGHTS = READ,
		IMPLICIT_ADMIN_RIGHTS = WRITE_DAC | READ_CONTROL | WRITE_OWNER | READ,
		IMPLICIT_SECURITY_ADMIN_RIGHTS = ACCESS_SYSTEM_SECURITY | WRITE_DAC | WRITE_OWNER | READ_CONTROL| READ
	}
}
