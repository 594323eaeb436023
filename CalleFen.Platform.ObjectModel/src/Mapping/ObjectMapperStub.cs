/*
 * Stands in for a mapper registered by type in ObjectMapperFactory.RegisterObjectMapper, so a
 * factory can list its mappers without constructing any. Every IObjectMapper member forwards to
 * MapperInstance, which builds mapperType with the stored ObjectContext on first use and reuses it
 * afterwards; results and exceptions come from that instance unchanged.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    sealed class ObjectMapperStub : IObjectMapper
    {
        private readonly ObjectContext context;
        private readonly Type mapperType;
        private IObjectMapper mapperInstance;

        public ObjectMapperStub(ObjectContext context, Type mapperType)
        {
            this.context = context;
            this.mapperType = mapperType;
        }

        /// <summary>
        /// Returns the registered type without creating the mapper, whereas
        /// ObjectMapper&lt;T&gt;.MapperType reports GetType() of an instance that already exists.
        /// </summary>
        public Type MapperType
        {
            get { return mapperType; }
        }

        public IObjectMapper MapperInstance
        {
            get
            {
                // Activator.CreateInstance needs a public constructor taking an ObjectContext; a
                // failure leaves mapperInstance null, so the next call retries.
                if (mapperInstance == null)
                    mapperInstance = (IObjectMapper)Activator.CreateInstance(mapperType, context);

                return mapperInstance;
            }
        }

        public IObjectRef GetObjectRef(object objectId)
        {
            return MapperInstance.GetObjectRef(objectId);
        }

        public IObjectRef GetObjectRef(global::CalleFen.Platform.ObjectModel.Persistence.PropertyStore propertyStore)
        {
            return MapperInstance.GetObjectRef(propertyStore);
        }

        public IObjectRef GetObjectRef(ObjectBase objectInstance)
        {
            return MapperInstance.GetObjectRef(objectInstance);
        }

        public QueryObject TransformQuery(QueryObject query)
        {
            return MapperInstance.TransformQuery(query);
        }

        public ObjectMap Mapping
        {
            // This is read through on each access, so the ObjectMap is whatever the built mapper
            // returns at that moment; the stub keeps no map of its own.
            get { return MapperInstance.Mapping; }
        }

        /// <summary>
        /// For a mapper derived from ObjectMapper&lt;T&gt;, objectRef is cast to ObjectRef&lt;T&gt;
        /// there, so a reference for another type fails with InvalidCastException.
        /// </summary>
        public ObjectBase LoadObject(IObjectRef objectRef)
        {
            return MapperInstance.LoadObject(objectRef);
        }

        public ObjectBase LoadObject(IObjectRef objectRef, IDictionary<string, object> parameters)
        {
            return MapperInstance.LoadObject(objectRef, parameters);
        }

        public ObjectBase LoadObject(global::CalleFen.Platform.ObjectModel.Persistence.PropertyStore propertyStore)
        {
            return MapperInstance.LoadObject(propertyStore);
        }

        /// <summary>
        /// The mapper is created on whichever member is called first, including save or delete, not
        /// only on loads.
        /// </summary>
        public void SaveObject(ObjectBase objectInstance)
        {
            MapperInstance.SaveObject(objectInstance);
        }

        public void RefreshObject(ObjectBase objectInstance)
        {
            MapperInstance.RefreshObject(objectInstance);
        }

        public void SaveSecurity(ObjectBase objectInstance)
        {
            MapperInstance.SaveSecurity(objectInstance);
        }

        public IObjectRef CreateObject(ObjectBase objectInstance)
        {
            return MapperInstance.CreateObject(objectInstance);
        }

        public void DeleteObject(ObjectBase objectInstance)
        {
            MapperInstance.DeleteObject(objectInstance);
        }

        /// <summary>
        /// Moving, copying, locking and unlocking reach ObjectMapper&lt;T&gt; defaults that throw
        /// NotSupportedException unless the concrete mapper overrides them.
        /// </summary>
        public void MoveObject(ObjectBase objectInstance, ObjectBase newParent)
        {
            MapperInstance.MoveObject(objectInstance, newParent);
        }

        public ObjectBase CopyObject(ObjectBase objectInstance, ObjectBase newParent)
        {
            return MapperInstance.CopyObject(objectInstance, newParent);
        }

        public bool ObjectExists(IObjectRef objectRef, bool checkCache)
        {
            return MapperInstance.ObjectExists(objectRef, checkCache);
        }

        public ObjectBase GetParentObject(ObjectBase objectInstance, Type parentObjectType)
        {
            return MapperInstance.GetParentObject(objectInstance, parentObjectType);
        }

        public bool LockObject(IObjectRef objectRef, bool permanently)
        {
            return MapperInstance.LockObject(objectRef, permanently);
        }

        public void UnlockObject(IObjectRef objectRef)
        {
            MapperInstance.UnlockObject(objectRef);
        }

        /// <summary>
        /// By default ObjectMapper&lt;T&gt; answers with ObjectLockStatus.Free, so mappers without
        /// card locking report objects as unlocked.
        /// </summary>
        public ObjectLockInfo GetObjectLockInfo(IObjectRef objectRef)
        {
            return MapperInstance.GetObjectLockInfo(objectRef);
        }
    }
}
