using System.Collections.Generic;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;

namespace CalleFen.Platform.ObjectModel.Mapping
{
    /// <summary>
    /// Maps one kind of object to persistence storage; IObjectMapperFactory returns one mapper per
    /// requested object Type. References can be built from an identifier, a property store or an
    /// instance. CreateObject returns the new reference, while SaveObject returns nothing.
    /// SaveSecurity is a separate member from SaveObject. The lock members mirror ILockManager,
    /// which accepts either a reference or an instance. TransformQuery may return the query partly
    /// transformed or unchanged, so callers go on with its return value rather than the argument
    /// they passed.
    /// </summary>
    public interface IObjectMapper
    {
        /// <summary>
        /// Gets an object reference by specifed object identifier.
        /// </summary>
        /// <param name="objectId">An object identifier.</param>
        /// <returns>An object reference.</returns>
        IObjectRef GetObjectRef(object objectId);

        /// <summary>
        /// Gets an object reference by specifed object persistance property store.
        /// </summary>
        /// <param name="propertyStore">Property store.</param>
        /// <returns>An object reference.</returns>
        IObjectRef GetObjectRef(PropertyStore propertyStore);

        /// <summary>
        /// Gets an object reference by the object instance.
        /// </summary>
        /// <param name="objectInstance">An object.</param>
        /// <returns>An object reference.</returns>
        IObjectRef GetObjectRef(ObjectBase objectInstance);

        /// <summary>
        /// Searches for object by object reference.
        /// </summary>
        /// <param name="objectRef">An object reference.</param>
        /// <param name="checkCache">Indication whether to check for object in object context. False for the first approach.</param>
        /// <returns>True of object has been found in persistance storage, false - otherwise.</returns>
        bool ObjectExists(IObjectRef objectRef, bool checkCache);

        /// <summary>
        /// Loads object's parts from a persistence storage.
        /// </summary>
        /// <param name="objectRef">Reference to object for which the parts has to be loaded.</param>
        ObjectBase LoadObject(IObjectRef objectRef);

        /// <summary>
        /// Loads object's parts from persistence storage.
        /// </summary>
        /// <param name="objectRef">Reference to object for which the parts has to be loaded.</param>
        /// <param name="parameters">Object's parameters collection.</param>
        ObjectBase LoadObject(IObjectRef objectRef, IDictionary<string, object> parameters);

        /// <summary>
        /// Loads object's parts from persistence storage.
        /// </summary>
        /// <param name="propertyStore">Object's property store.</param>
        ObjectBase LoadObject(PropertyStore propertyStore);

        /// <summary>
        /// Saves object to persistence store.
        /// </summary>
        /// <param name="objectInstance">Object to be saved.</param>
        void SaveObject(ObjectBase objectInstance);

        /// <summary>
        /// Refreshes object from persistence store.
        /// </summary>
        /// <param name="objectInstance">Object to be refreshed.</param>
        void RefreshObject(ObjectBase objectInstance);

        /// <summary>
        /// Saves security properties of the object.
        /// </summary>
        /// <param name="objectInstance">Object to be saved.</param>
        void SaveSecurity(ObjectBase objectInstance);

        /// <summary>
        /// Creates the object in persistence store.
        /// </summary>
        /// <param name="objectInstance">Object to be created.</param>
        /// <returns>Identificator of the persisted object instance.</returns>
        IObjectRef CreateObject(ObjectBase objectInstance);

        /// <summary>
        /// Deletes the object from persistence store.
        /// </summary>
        /// <param name="objectInstance">Object to be deleted.</param>
        void DeleteObject(ObjectBase objectInstance);

        /// <summary>
        /// Moves the object to another section.
        /// </summary>
        /// <param name="objectInstance">Object to be moved.</param>
        /// <param name="newParent">New parent to be placed.</param>
        void MoveObject(ObjectBase objectInstance, ObjectBase newParent);

        /// <summary>
        /// Copies the object to new parent.
        /// </summary>
        /// <param name="objectInstance">Object to be copied.</param>
        /// <param name="newParent">New parent to be placed.</param>
        /// <returns>Copy of the current object instance.</returns>
        ObjectBase CopyObject(ObjectBase objectInstance, ObjectBase newParent);

        /// <summary>
        /// Locks the object.
        /// </summary>
        /// <param name="objectRef">Reference to an object being locked.</param>
        /// <param name="permanently">Indication whether the lock is temporary or
        /// permanent.</param>
        /// <returns>true if object has beeen locked.</returns>
        bool LockObject(IObjectRef objectRef, bool permanently);

        /// <summary>
		/// Unlocks permanently locked object.
		/// </summary>
		/// <param name="objectRef">Reference to and object being unlocked.</param>
        void UnlockObject(IObjectRef objectRef);

        /// <summary>
        /// Gets the lock information for the object.
        /// </summary>
		/// <param name="objectRef">Reference to an object for which the
		/// information is being retrieved.</param>
        ObjectLockInfo GetObjectLockInfo(IObjectRef objectRef);

        /// <summary>
        /// Gets the parent object for the item.
        /// </summary>
        /// <param name="objectInstance">The object being requested for its parent.</param>
        /// <param name="parentObjectType">Type of the parent object being requested for.</param>
        ObjectBase GetParentObject(ObjectBase objectInstance, System.Type parentObjectType);

        /// <summary>
        /// Transforms query by applying overlayed transformations and calculations.
        /// </summary>
        /// <param name="query">The query to transform.</param>
        /// <returns>The query that is partly, completely or not transformed.</returns>
        QueryObject TransformQuery(QueryObject query);

        /// <summary>
        /// Gets mapping resolver.
        /// </summary>
        ObjectMap Mapping { get; }

        /// <summary>
        /// Gets type of the mapper.
        /// </summary>
        System.Type MapperType { get; }
    }
}
