/*
 * Stands in for a mapper factory registered by type. FactoryInstance creates the real factory
 * through Activator.CreateInstance with the stored ObjectContext on first access and caches it,
 * and Mappers and GetObjectMapper forward to that instance.
 */
using System;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    sealed class ObjectMapperFactoryStub : IObjectMapperFactory
    {
        private readonly ObjectContext context;
        private readonly Type factoryType;
        private IObjectMapperFactory factoryInstance;

        public ObjectMapperFactoryStub(ObjectContext context, Type factoryType)
        {
            this.context = context;
            this.factoryType = factoryType;
        }

        public Type FactoryType
        {
            get { return factoryType; }
        }

        public IObjectMapperFactory FactoryInstance
        {
            get
            {
                // This needs a public constructor of factoryType that takes an ObjectContext; if
                // construction throws, the field stays null and the next access tries again.
                if (factoryInstance == null)
                    factoryInstance = (IObjectMapperFactory)Activator.CreateInstance(factoryType, context);

                return factoryInstance;
            }
        }

        public ReadOnlyCollection<IObjectMapper> Mappers
        {
            get
            {
                return FactoryInstance.Mappers;
            }
        }

        public IObjectMapper GetObjectMapper(Type objectType)
        {
            return FactoryInstance.GetObjectMapper(objectType);
        }
    }
}
