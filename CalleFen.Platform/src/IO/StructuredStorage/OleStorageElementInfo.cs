using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.IO.StructuredStorage
{
	/// <summary>
	/// STATSTG: statistics of a storage element, filled in by IStream.Stat. Name stays null when
	/// the caller asks for STATFLAG_NONAME.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal sealed class OleStorageElementInfo
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string Name;
		public OleStorageElementType Type;
		public long Size;
		public System.Runtime.InteropServices.ComTypes.FILETIME ModificationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME AccessTime;
		public OleStorageMode Mode;
		public int LocksSupported;
		public Guid ClassId;
		public int StateBits;
		public int Reserved;
	}
}
