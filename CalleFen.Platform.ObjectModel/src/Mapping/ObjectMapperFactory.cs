using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Предоставляет базовую реализацию <see cref="IObjectMapperFactory"/>.
    /// </summary>
    public abstract class ObjectMapperFactory : IObjectMapperFactory
    {
        /// <summary>
        /// Both fields are set in the constructor and never reassigned; only RegisterObjectMapper
        /// adds to the dictionary.
        /// </summary>
        private readonly ObjectContext context;
        private readonly Dictionary<Type, IObjectMapper> mappers;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="ObjectMapperFactory"/>.
        /// </summary>
        /// <param name="context">Контекст объекта, представляющий эту фабрику.</param>
        protected ObjectMapperFactory(ObjectContext context)
        {
            if (context == null) throw Error.ArgumentNull("context");

            this.context = context;
            this.mappers = new Dictionary<Type, IObjectMapper>();
        }

        /// <summary>
        /// Возвращает список мапперов, представленных этой фабрикой.
        /// </summary>
        public ReadOnlyCollection<IObjectMapper> Mappers
        {
            // Returns a fresh snapshot copy each call, so registrations made later do not appear
            // in an already returned list.
            get { return mappers.Values.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// При переопределении в наследнике возвращает экземпляр маппера для указанного типа объекта.
        /// </summary>
        /// <param name="objectType">Тип объекта, для которого следует вернуть маппер.</param>
        /// <returns>Экземпляр маппера или значение <see langword="null"/> если маппера для типа не существует.</returns>
        public virtual IObjectMapper GetObjectMapper(Type objectType)
        {
            // Looks up the exact type only: a mapper registered for a base type is not returned
            // for a derived type.
            if (objectType == null) throw Error.ArgumentNull("objectType");

            IObjectMapper mapper;
            if (mappers.TryGetValue(objectType, out mapper))
                return mapper;

            // A missing registration gives null rather than an exception, so callers must check
            // the result.
            return null;
        }

        /// <summary>
        /// Регистрирует маппер в фабрике.
        /// </summary>
        /// <param name="objectType">Тип объекта, с которым работает маппер.</param>
        /// <param name="mapperType">Тип маппера.</param>
        protected void RegisterObjectMapper(Type objectType, Type mapperType)
        {
            if (objectType == null) throw Error.ArgumentNull("objectType");
            if (mapperType == null) throw Error.ArgumentNull("mapperType");

            // Registering the same object type twice fails fast instead of overwriting the first
            // mapper.
            if (mappers.ContainsKey(objectType)) throw OMError.MapperAlreadyRegistered(objectType);

            // Only the mapper type is stored; the stub creates the mapper on first use, so a bad
            // mapper type surfaces then, not here.
            mappers.Add(objectType, new ObjectMapperStub(context, mapperType));
        }
    }
}
