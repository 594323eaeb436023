/*
 * Document load sources, implicitly numbered 0 to 3 from Manual.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	public enum DocumentLoadSource
	{
		Manual,
		FileSystem,
		Scanner,
		Recognize,
	}
}
