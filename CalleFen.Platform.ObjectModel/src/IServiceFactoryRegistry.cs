/*
 * Lists the registered factories as read-only and registers a new factory given only its Type.
 */
using System;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.ObjectModel
{
    public interface IServiceFactoryRegistry
    {
        ReadOnlyCollection<IServiceFactory> Factories { get; }
        void RegisterFactory(Type factory);
    }
}
