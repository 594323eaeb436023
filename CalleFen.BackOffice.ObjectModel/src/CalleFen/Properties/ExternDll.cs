/*
 * Constants naming Windows system DLLs, one per library; because they are compile-time constants,
 * they can be used where attribute arguments require constant values, such as a DllImport library
 * name.
 */
namespace CalleFen.Properties
{
	internal static class ExternDll
	{
		public const string AclUI = "aclui.dll";
		public const string Advapi32 = "advapi32.dll";
		public const string Comctl32 = "comctl32.dll";
		public const string DsUIExt = "dsuiext.dll";
		public const string Ole32 = "ole32.dll";
		public const string Kernel32 = "kernel32.dll";
		public const string Shell32 = "shell32.dll";
		public const string ShlWApi = "shlwapi.dll";
		public const string User32 = "user32.dll";
		public const string Crypt32 = "crypt32.dll";
		public const string CryptUi = "cryptui.dll";
		public const string CryptDlg = "cryptdlg.dll";
	}
}
