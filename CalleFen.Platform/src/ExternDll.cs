/// <summary>
/// Holds native library file names as constants for interop declarations to reference by name.
/// </summary>
internal static class ExternDll
{
	public const string Advapi32 = "advapi32.dll";
	public const string Authz    = "authz.dll";
	public const string Cabinet  = "cabinet.dll";
	public const string Gdi32    = "gdi32.dll";
	public const string Kernel32 = "kernel32.dll";
	public const string Ole32    = "ole32.dll";
}
