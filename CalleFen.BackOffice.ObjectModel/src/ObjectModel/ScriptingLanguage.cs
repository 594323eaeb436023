/*
 * Language of a script: Csharp is 0 and VB is 1.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	public enum ScriptingLanguage: int
	{
		Csharp = 0,
		VB = 1
	}
}
