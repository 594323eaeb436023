using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Предоставляет базовую реализацию <see cref="IObjectMapper"/>.
    /// </summary>
    /// <typeparam name="T">Тип объекта, для работы с которым предназначен этот маппер.</typeparam>
    public abstract class ObjectMapper<T> : IObjectMapper where T : ObjectBase
    {
        /// <summary>
        /// Set once in the constructor and never null after it, because the constructor rejects a
        /// null context.
        /// </summary>
        private readonly ObjectContext context;

        /// <summary>
        /// При переопределении в наследнике создает новый экземпляр <see cref="IObjectRef"/> на основе идентификатора объекта.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <returns>Новый экземпляр <see cref="IObjectRef"/>.</returns>
        public abstract ObjectRef<T> GetObjectRef(object objectId);

        /// <summary>
        /// При переопределении в наследнике создает новый экземпляр <see cref="IObjectRef"/> на основе данных из хранилища свойств объекта.
        /// </summary>
        /// <param name="propertyStore">Хранилище свойств объекта, значения которых следует использовать для инициализации <see cref="IObjectRef"/>.</param>
        /// <returns>Новый экземпляр <see cref="IObjectRef"/>.</returns>
        public abstract ObjectRef<T> GetObjectRef(Persistence.PropertyStore propertyStore);

        /// <summary>
        /// При переопределении в наследнике создает новый экземпляр <see cref="IObjectRef"/> на основе данных объекта.
        /// </summary>
        /// <param name="objectInstance">Объект, данные которого следует использовать для инициализации <see cref="IObjectRef"/>.</param>
        /// <returns>Новый экземпляр <see cref="IObjectRef"/>.</returns>
        public abstract ObjectRef<T> GetObjectRef(T objectInstance);

        /// <summary>
        /// При переопределении в наследнике проверяет наличие объекта в базе данных или кэше.
        /// </summary>
        /// <param name="objectRef"><see cref="IObjectRef"/> для объекта, наличие которого следует проверить.</param>
        /// <param name="checkCache">Значение <see langword="true"/>, если следует проверить наличие объекта в кэше; в противном случае - <see langword="false"/>.</param>
        /// <returns>Значение <see langword="true"/>, если кэше объект существует; в противном случае - <see langword="false"/>.</returns>
        public abstract bool ObjectExists(ObjectRef<T> objectRef, bool checkCache);

        /// <summary>
        /// При переопределении в наследнике загружает объект.
        /// </summary>
        /// <param name="objectRef"><see cref="IObjectRef"/> для объекта, который следует загрузить.</param>
        /// <returns>Загруженный объект.</returns>
        public abstract T LoadObject(ObjectRef<T> objectRef);

        /// <summary>
        /// При переопределении в наследнике загружает объект.
        /// </summary>
        /// <param name="objectRef"><see cref="IObjectRef"/> для объекта, который следует загрузить.</param>
        /// <param name="parameters">Словарь параметров (только для внутреннего использования).</param>
        /// <returns>Загруженный объект.</returns>
        public abstract T LoadObject(ObjectRef<T> objectRef, IDictionary<string, object> parameters);

        /// <summary>
        /// При переопределении в наследнике создает объект по данным из хранилища свойств объекта.
        /// </summary>
        /// <param name="propertyStore">Хранилище свойств объекта, значения которых следует использовать для инициализации объекта.</param>
        /// <returns>Созданный объект.</returns>
        public abstract T LoadObject(global::CalleFen.Platform.ObjectModel.Persistence.PropertyStore propertyStore);

        /// <summary>
        /// При переопределении в наследнике сохраняет объект в базу данных.
        /// </summary>
        /// <param name="objectInstance">Объект, который следует сохранить.</param>
        public abstract void SaveObject(T objectInstance);

        /// <summary>
        /// При переопределении в наследнике обновляет объект данными из базы.
        /// </summary>
        /// <param name="objectInstance">Объект, который следует обновить.</param>
        public abstract void RefreshObject(T objectInstance);

        /// <summary>
        /// При переопределении в наследнике сохраняет список доступа объекта в базу данных.
        /// </summary>
        /// <param name="objectInstance">Объект, для которого следует сохранить список доступа.</param>
        public abstract void SaveSecurity(T objectInstance);

        /// <summary>
        /// При переопределении в наследнике сохраняет новый объект в базу данных.
        /// </summary>
        /// <param name="objectInstance">Объект, который следует создать.</param>
        /// <returns>Объект, содержащий данные созданного объекта.</returns>
        public abstract ObjectRef<T> CreateObject(T objectInstance);

        /// <summary>
        /// При переопределении в наследнике удаляет объект из базы данных.
        /// </summary>
        /// <param name="objectInstance">Объект, который следует удалить.</param>
        public abstract void DeleteObject(T objectInstance);

        /// <summary>
        /// При переопределении в наследнике преобразует запрос <see cref="QueryObject"/> для загрузки объектов методом <see cref="IObjectStorageProvider.LoadObjects(ObjectStorage, QueryObject,Persistence.ObjectMetaCacheManager)"/>.
        /// </summary>
        /// <param name="query">Оригинальный запрос <see cref="QueryObject"/>.</param>
        /// <returns>Преобразованный запрос для загрузки объектов методом <see cref="IObjectStorageProvider.LoadObjects(ObjectStorage, QueryObject,Persistence.ObjectMetaCacheManager)"/>.</returns>
        public abstract QueryObject TransformQuery(QueryObject query);

        /// <summary>
        /// При переопределении в наследнике возвращает экземпляр родительского объекта экземпляра объекта типа отличного от типа загруженного объекта.
        /// </summary>
        /// <param name="objectInstance">Экземпляр загруженного объекта.</param>
        /// <param name="parentObjectType">Тип объекта, экземпляр которого следует вернуть.</param>
        /// <returns>Родительский объект.</returns>
        public abstract ObjectBase GetParentObject(T objectInstance, Type parentObjectType);

        /// <summary>
        /// При переопределении в наследнике возвращает структуру, которая описывает правила загрузки и выгрузки полей объекта.
        /// </summary>
        public abstract ObjectMap Mapping { get; }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="ObjectMapper&lt;T&gt;"/>.
        /// </summary>
        /// <param name="context">Контекст объекта, представляющий этот маппер.</param>
        protected ObjectMapper(ObjectContext context)
        {
            // Rejecting null here lets every derived mapper use ObjectContext without its own
            // check.
            if (context == null) throw Error.ArgumentNull("context");

            this.context = context;
        }

        /// <summary>
        /// Возвращает контекст объекта, представляющий этот маппер.
        /// </summary>
        public ObjectContext ObjectContext
        {
            get { return context; }
        }

        // IObjectMapper

        IObjectRef IObjectMapper.GetObjectRef(object objectId)
        {
            // The explicit interface members below adapt the untyped IObjectMapper calls to the
            // typed abstract members of this class.
            return GetObjectRef(objectId);
        }

        IObjectRef IObjectMapper.GetObjectRef(global::CalleFen.Platform.ObjectModel.Persistence.PropertyStore propertyStore)
        {
            return GetObjectRef(propertyStore);
        }

        IObjectRef IObjectMapper.GetObjectRef(ObjectBase objectInstance)
        {
            // A direct cast: passing an object that is not a T throws InvalidCastException rather
            // than returning null; a null argument passes through as null.
            return GetObjectRef((T)objectInstance);
        }

        bool IObjectMapper.ObjectExists(IObjectRef objectRef, bool checkCache)
        {
            // A ref of another type than ObjectRef<T> throws InvalidCastException here, so callers
            // must pick the mapper matching the object type.
            return ObjectExists((ObjectRef<T>)objectRef, checkCache);
        }

        ObjectBase IObjectMapper.LoadObject(IObjectRef objectRef)
        {
            // The double cast through object turns T into ObjectBase; a null result from the
            // derived loader stays null.
            return (ObjectBase)(object)LoadObject((ObjectRef<T>)objectRef);
        }

        ObjectBase IObjectMapper.LoadObject(IObjectRef objectRef, IDictionary<string, object> parameters)
        {
            return (ObjectBase)(object)LoadObject((ObjectRef<T>)objectRef, parameters);
        }

        ObjectBase IObjectMapper.LoadObject(global::CalleFen.Platform.ObjectModel.Persistence.PropertyStore propertyStore)
        {
            return (ObjectBase)(object)LoadObject(propertyStore);
        }

        void IObjectMapper.SaveObject(ObjectBase objectInstance)
        {
            SaveObject((T)objectInstance);
        }

        void IObjectMapper.RefreshObject(ObjectBase objectInstance)
        {
            RefreshObject((T)objectInstance);
        }

        void IObjectMapper.SaveSecurity(ObjectBase objectInstance)
        {
            // The cast goes through object first but still throws if the instance is not a T.
            SaveSecurity((T)(object)objectInstance);
        }

        IObjectRef IObjectMapper.CreateObject(ObjectBase objectInstance)
        {
            return CreateObject((T)objectInstance);
        }

        void IObjectMapper.DeleteObject(ObjectBase objectInstance)
        {
            DeleteObject((T)objectInstance);
        }

        bool IObjectMapper.LockObject(IObjectRef objectRef, bool permanently)
        {
            // Lock calls reach the virtual LockObject below, which throws NotSupportedException
            // unless a derived mapper overrides it.
            return LockObject((ObjectRef<T>)objectRef, permanently);
        }

        void IObjectMapper.UnlockObject(IObjectRef objectRef)
        {
            UnlockObject((ObjectRef<T>)objectRef);
        }

        ObjectLockInfo IObjectMapper.GetObjectLockInfo(IObjectRef objectRef)
        {
            return GetObjectLockInfo((ObjectRef<T>)objectRef);
        }

        ObjectMap IObjectMapper.Mapping
        {
            get { return Mapping; }
        }

        QueryObject IObjectMapper.TransformQuery(QueryObject query)
        {
            return TransformQuery(query);
        }

        ObjectBase IObjectMapper.GetParentObject(ObjectBase objectInstance, Type parentObjectType)
        {
            return GetParentObject((T)objectInstance, parentObjectType);
        }

        void IObjectMapper.MoveObject(ObjectBase objectInstance, ObjectBase newParent)
        {
            // Move and copy reach virtual methods that throw NotSupportedException unless
            // overridden.
            MoveObject((T)objectInstance, newParent);
        }

        ObjectBase IObjectMapper.CopyObject(ObjectBase objectInstance, ObjectBase newParent)
        {
            // The copy is returned as ObjectBase; any override must return a T or null.
            return (ObjectBase)CopyObject((T)objectInstance, newParent);
        }

        // Дополнительные функции

        /// <summary>
        /// Возвращает тип маппера.
        /// </summary>
        public Type MapperType
        {
            // Reports the runtime type of the derived mapper, not ObjectMapper<T>, so two derived
            // mappers give different values.
            get { return GetType(); }
        }

        /// <summary>
        /// Перемещает объект в новый родительский объект. Этот метод должен быть переопределён, только если это необходимо для маппера.
        /// </summary>
        /// <param name="objectInstance">Экземпляр перемещаемого объекта.</param>
        /// <param name="newParent">Экземпляр нового родительского объекта.</param>
        public virtual void MoveObject(T objectInstance, ObjectBase newParent)
        {
            // The default rejects every move; callers that may meet mappers without an override
            // should expect NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Делает копию объекта. Этот метод должен быть переопределён, только если это необходимо для маппера.
        /// </summary>
        /// <param name="objectInstance">Экземпляр копируемого объекта.</param>
        /// <param name="newParent">Экземпляр родительского объекта, в котором следует поместить копию объекта.</param>
        /// <returns>Копия объекта.</returns>
        public virtual T CopyObject(T objectInstance, ObjectBase newParent)
        {
            // The default rejects every copy with NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Устанавливает на объект блокировку карточки.
        /// Этот метод следует переопределять, только если база данных поддерживает блокировку объектов на уровне карточки.
        /// </summary>
        /// <param name="objectRef">Ссылка на объект.</param>
        /// <param name="permanently">Устанавливать ли перманентную блокировку карточки.</param>
        /// <returns>Возвращает значение <see langword="true"/>, если установлена блокировка карточки;
        /// в противном случае - <see langword="false"/>.</returns>
        public virtual bool LockObject(ObjectRef<T> objectRef, bool permanently)
        {
            // Throws rather than returning false, so a false result only ever comes from an
            // override.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Снимает блокировку с объекта. Этот метод следует переопределять, только если база данных поддерживает блокировку объектов на уровне карточки.
        /// </summary>
        /// <param name="objectRef">Ссылка на объект.</param>
        public virtual void UnlockObject(ObjectRef<T> objectRef)
        {
            // Throws NotSupportedException unless overridden, even for an object that was never
            // locked.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Возвращает информацию о блокировке карточки для объекта.
        /// По умолчанию объект считается незаблокированным.
        /// </summary>
        /// <param name="objectRef">Ссылка на объект.</param>
        /// <returns>Информация о блокировке карточки для объекта.</returns>
        public virtual ObjectLockInfo GetObjectLockInfo(ObjectRef<T> objectRef)
        {
            // Unlike the other lock members this default does not throw; it always reports the
            // object as free.
            return new ObjectLockInfo(ObjectLockStatus.Free);
        }
    }
}
