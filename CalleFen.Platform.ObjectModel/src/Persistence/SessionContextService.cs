/*
 * Exposes the user session of the context's persistent store, or null when that store does not
 * provide one.
 */
namespace CalleFen.Platform.ObjectModel.Persistence
{
	using CalleFen.Platform.ObjectManager;

	public abstract class SessionContextService : ContextService
	{
		public SessionContextService() { }

		public UserSession Session
		{
			get 
			{
				ISessionProvider sessionProvider = this.Context.GetService<IPersistentStore>() as ISessionProvider;

				if (sessionProvider == null)
					return null;

				return sessionProvider.Session; 
			}
		}
	}
}
