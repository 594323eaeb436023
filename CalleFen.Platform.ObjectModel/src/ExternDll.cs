/// <summary>
/// Names Windows system libraries as string constants, each with its .dll extension; because they
/// are const, the text is compiled into any code that uses it.
/// </summary>
internal static class ExternDll
{
	public const string Authz = "authz.dll";
	public const string Cabinet = "cabinet.dll";
	public const string Gdi32 = "gdi32.dll";
	public const string Ole32 = "ole32.dll";
	public const string User32 = "user32.dll";
	public const string Advapi32 = "advapi32.dll";
	public const string Kernel32 = "kernel32.dll";
	public const string Shlwapi = "shlwapi.dll";
	public const string Shell32 = "shell32.dll";
	public const string ShFolder = "shfolder.dll";
}
