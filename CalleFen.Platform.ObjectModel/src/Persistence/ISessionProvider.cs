/*
 * Declares a readable and writable UserSession on the implementing object.
 */
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.ObjectModel.Persistence
{
	public interface ISessionProvider
	{
		UserSession Session { get; set; }
	}
}
