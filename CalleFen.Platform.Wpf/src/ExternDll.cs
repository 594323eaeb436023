/*
 * Holds file names of native Windows libraries as string constants.
 */
using System.Security;

static class ExternDll
{
	public const string Gdi32 = "gdi32.dll";
	public const string Ole32 = "ole32.dll";
	public const string User32 = "user32.dll";
}
