using System;
using System.Runtime.InteropServices;

namespace CalleFen.Platform.Interop
{
	/// <summary>
	/// The native declarations this assembly uses.
	/// </summary>
	internal static partial class NativeMethods
	{
		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CloseHandle(IntPtr handle);
	}
}
