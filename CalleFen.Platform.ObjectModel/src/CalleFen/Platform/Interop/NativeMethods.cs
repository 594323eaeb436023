using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// The native declarations this assembly uses.
	/// </summary>
	internal static partial class NativeMethods
	{
		public static IntPtr IntPtrAdd(IntPtr pointer, int offset)
		{
			return new IntPtr(pointer.ToInt64() + offset);
		}

		[DllImport(ExternDll.Advapi32)]
		public static extern int LsaFreeMemory(IntPtr buffer);

		[DllImport(ExternDll.Advapi32)]
		public static extern int LsaClose(IntPtr objectHandle);

		/// <summary>
		/// The secure object as the native security editor sees it: ids as braced strings and
		/// descriptors as self-relative binary images.
		/// </summary>
		[ComVisible(true)]
		[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
		public interface ISecureObject
		{
			string ID { get; }
			string SecurityClassID { get; }
			string Name { get; }
			string FullName { get; }
			object Parent { get; }
			object GetSecurity(int securityInformation);
			void SetSecurity(object securityDescriptor, int securityInformation);
		}
	}
}
