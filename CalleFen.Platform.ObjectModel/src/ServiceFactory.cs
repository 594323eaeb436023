/*
 * Base class that routes the explicit IServiceFactory.GetService call to a protected abstract
 * method, which subclasses implement.
 */
using System;

namespace CalleFen.Platform.ObjectModel
{
    public abstract class ServiceFactory : IServiceFactory
    {
        protected abstract object GetService(Type serviceType);

        object IServiceFactory.GetService(Type serviceType)
        {
            return this.GetService(serviceType);
        }
    }
}
