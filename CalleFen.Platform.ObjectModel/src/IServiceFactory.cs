/*
 * Declares a single lookup that returns an object for a requested service type.
 */
namespace CalleFen.Platform.ObjectModel
{
    public interface IServiceFactory
    {
        object GetService(System.Type serviceType);
    }
}
