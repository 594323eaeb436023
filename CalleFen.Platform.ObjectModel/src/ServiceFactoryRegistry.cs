/*
 * Keeps a list of factory instances, creating each one from a Type through Activator and skipping
 * types already present.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CalleFen.Platform.ObjectModel
{
    internal sealed class ServiceFactoryRegistry : IServiceFactoryRegistry
    {
        private readonly List<IServiceFactory> factories = new List<IServiceFactory>();

        public ReadOnlyCollection<IServiceFactory> Factories
        {
            // AsReadOnly wraps the live list, so later registrations show through a collection
            // that was returned earlier.
            get { return factories.AsReadOnly(); }
        }

        public void RegisterFactory(Type factory)
        {
            if (factory == null)
            {
                throw Error.ArgumentNull("factory");
            }

            // do not add duplicate
            if (factories.All(x => x.GetType() != factory))
            {
                // The duplicate check above compares exact runtime types, so a subclass of a
                // registered factory is still added. Activator needs a public parameterless
                // constructor, and the cast throws if the type does not implement IServiceFactory.
                factories.Add((IServiceFactory)Activator.CreateInstance(factory));
            }
        }
    }
}
