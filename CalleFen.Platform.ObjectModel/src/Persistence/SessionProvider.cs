/*
 * Holds a single UserSession for ISessionProvider. The constructor rejects null and the setter
 * always throws, so the session stays fixed for the provider's lifetime.
 */
using System.Runtime.CompilerServices;
using System.Security.Principal;
using ObjectModelSession = CalleFen.Platform.ObjectManager.UserSession;

namespace CalleFen.Platform.ObjectModel.Persistence
{
    internal class SessionProvider : ISessionProvider
    {
        private ObjectModelSession session;

        public SessionProvider(ObjectModelSession session)
        {
            if (session == null)
                throw Error.ArgumentNull("session");
            this.session = session;
        }

        public ObjectModelSession Session
        {
            get
            {
                // The session is set only in the constructor, which already rejected null.
                if (session == null)
                    throw Error.ArgumentNull("session");
                return session;
            }
            set { throw Error.NotSupported(); }
        }
    }
}
