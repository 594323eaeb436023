/*
 * Keeps the mapper factories known to one ObjectContext. RegisterFactory wraps each new factory
 * type in an ObjectMapperFactoryStub bound to that context, so the factory itself is built only
 * when first used. Factories exposes the stubs in registration order.
 */
using System;
using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    sealed class ObjectMapperFactoryRegistry : IObjectMapperFactoryRegistry
    {
        private readonly ObjectContext context;
        private readonly List<IObjectMapperFactory> factories = new List<IObjectMapperFactory>();
        /// <summary>
        /// This list runs alongside factories and holds each registered type once, so a duplicate
        /// is found by its type rather than by its stub instance, and a second registration of the
        /// same type is silently ignored.
        /// </summary>
        private readonly List<Type> factoriesTypes = new List<Type>();

        public ObjectMapperFactoryRegistry(ObjectContext context)
        {
            this.context = context;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<IObjectMapperFactory> Factories
        {
            get
            {
                return factories.AsReadOnly();
            }
        }

        public void RegisterFactory(Type factoryType)
        {
            if (factoryType == null) throw Error.ArgumentNull("factoryType");
            if (!factoriesTypes.Contains(factoryType))
            {
                factories.Add(new ObjectMapperFactoryStub(context, factoryType));
                factoriesTypes.Add(factoryType);
            }
        }
    }
}
