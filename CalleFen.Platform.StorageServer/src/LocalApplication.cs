/*
 * Wraps another IApplication and forwards its application state, settings, database and extension
 * lists and extension lookups to it, while reporting a fixed principal of its own as the user. The
 * forwarding properties return the wrapped application's objects as they are, so one shared
 * application can be presented under another identity.
 */
namespace CalleFen.Platform.StorageServer
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Security.Principal;

    internal sealed class LocalApplication : IApplication
    {
        public LocalApplication(IApplication application, IPrincipal user)
        {
            // Both arguments are required, so a null fails here rather than on the first forwarded
            // call.
            if (application == null)
                throw new ArgumentNullException("application");
            if (user == null)
                throw new ArgumentNullException("user");

            this.application = application;
            this.user = user;
        }

        public IDictionary AppState
        {
            get { return application.AppState; }
        }

        public NameValueCollection AppSettings
        {
            get { return application.AppSettings; }
        }

        public NameValueCollection Databases
        {
            get { return application.Databases; }
        }

        public NameValueCollection Extensions
        {
            get { return application.Extensions; }
        }

        public IPrincipal User
        {
            get { return user; }
        }

        public Object GetExtension(string name)
        {
            return application.GetExtension(name);
        }

        private IApplication application;

        private IPrincipal user;
    }
}
