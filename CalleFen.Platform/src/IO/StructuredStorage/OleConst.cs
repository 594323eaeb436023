using System;

namespace CalleFen.Platform.IO.StructuredStorage
{
	/// <summary>
	/// Several members share the value zero (Default, Read, FailIfThere, Direct), so a HasFlag test
	/// for any of them is always true; test the access, share and create groups by value instead.
	/// </summary>
	[Flags]
	internal enum OleStorageMode : int
	{
		Default = 0x00000000,
		Read = 0x00000000,
		Write = 0x00000001,
		ReadWrite = 0x00000002,
		ShareExclusive = 0x00000010,
		ShareDenyWrite = 0x00000020,
		/// <summary>
		/// ShareDenyRead and ShareDenyWrite together equal 0x30 as well, so the share group is one
		/// numeric field rather than independent bits.
		/// </summary>
		ShareDenyRead = 0x00000030,
		ShareDenyNone = 0x00000040,
		Priority = 0x00040000,
		FailIfThere = 0x00000000,
		Create = 0x00001000,
		Convert = 0x00020000,
		Direct = 0x00000000,
		Transacted = 0x00010000,
		NoScratch = 0x00100000,
		NoSnapshot = 0x00200000,
		Simple = 0x08000000,
		DirectSWMR = 0x00400000,
		DeleteOnRelease = 0x04000000
	}

	/// <summary>
	/// Not a flags type: Any and DocFile are plain values, not combinations of Storage and File.
	/// </summary>
	internal enum OleStorageType : int
	{
		/// <summary>
		/// Indicates a storage object.
		/// </summary>
		Storage = 0x00000000,

		/// <summary>
		/// Indicates a stream object.
		/// </summary>
		File = 0x00000003,

		/// <summary>
		/// Indicates either a storage or a stream object.
		/// </summary>
		Any = 0x00000004,

		/// <summary>
		/// Indicates that this object has been created by and is being managed by the Storage Docfile OLE component.
		/// </summary>
		DocFile = 0x00000005
	}
}
