using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Mapping;
namespace CalleFen.Platform.ObjectModel
{
    /// <summary>
	/// Provides access to persistent objects.
	/// </summary>
	public interface IObjectContext
	{
		/// <summary>
		/// Creates new object reference instance by specified object type and object identifier.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <param name="objectId">Object identifier.</param>
		/// <returns>Object reference.</returns>
		IObjectRef GetObjectRef(Type objectType, object objectId);

		/// <summary>
		/// Creates new object reference instance by specified object type and protperty store.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <param name="propertyStore">Property store.</param>
		/// <returns>Object reference.</returns>
		IObjectRef GetObjectRef(Type objectType, PropertyStore propertyStore);

		/// <summary>
		/// Creates new object reference instance by specified type and object identifier.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objectId">Object identifier.</param>
		/// <returns>Object reference.</returns>
		ObjectRef<T> GetObjectRef<T>(object objectId) where T : ObjectBase;

		/// <summary>
		/// Creates new object reference instance by specified type and property store.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="propertyStore">Property store.</param>
		/// <returns>Object reference.</returns>
		ObjectRef<T> GetObjectRef<T>(PropertyStore propertyStore) where T : ObjectBase;

		/// <summary>
		/// Creates new object reference instance from the specified object.
		/// </summary>
		/// <param name="objectInstance">Object to be referenced.</param>
		/// <returns>Object reference.</returns>
		IObjectRef GetObjectRef(ObjectBase objectInstance);

		/// <summary>
		/// Creates new object reference instance from the specified object.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objectInstance">Object to be referenced.</param>
		/// <returns>Object reference.</returns>
		ObjectRef<T> GetObjectRef<T>(T objectInstance) where T : ObjectBase;

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <param name="objectId">Object identifier.</param>
		/// <param name="parameters">Object additional parameters.</param>
		/// <returns>Persistent object instance.</returns>
		ObjectBase GetObject(Type objectType, object objectId, IDictionary<string, object> parameters);

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <param name="objectId">Object identifier.</param>
		/// <returns>Persistent object instance.</returns>
		ObjectBase GetObject(Type objectType, object objectId);

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <param name="propertyStore">Property store.</param>
		/// <returns>Persistent object instance.</returns>
		ObjectBase GetObject(Type objectType, PropertyStore propertyStore);

		/// <summary>
		/// Gets a collection of objects by specified object property stores.
		/// </summary>
		/// <param name="objectType">Object type.</param>
		/// <param name="propertyStores">Object property stores.</param>
		/// <returns>Persistent object instance.</returns>
		IEnumerable<ObjectBase> GetObjects(Type objectType, IEnumerable<PropertyStore> propertyStores);

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objectId">Object identifier.</param>
		/// <param name="parameters">Object additional parameters.</param>
		/// <returns>Persistent object instance.</returns>
		T GetObject<T>(object objectId, IDictionary<string, object> parameters) where T : ObjectBase;

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objectId">Object identifier.</param>
		/// <returns>Persistent object instance.</returns>
		T GetObject<T>(object objectId) where T : ObjectBase;

		/// <summary>
		/// Gets a collection of objects by specified object property stores.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="propertyStores">An collection of property store used to load objects.</param>
		IEnumerable<T> GetObjects<T>(IEnumerable<PropertyStore> propertyStores) where T : ObjectBase;

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="propertyStore">Object store.</param>
		/// <returns>Persistent object instance.</returns>
		T GetObject<T>(PropertyStore propertyStore) where T : ObjectBase;

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objectRef">Object reference.</param>
		/// <returns>Persistent object instance.</returns>
		T GetObject<T>(ObjectRef<T> objectRef) where T : ObjectBase;
		
		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <param name="objectRef">Object reference.</param>
		/// <returns>Persistent object instance.</returns>
		ObjectBase GetObject(IObjectRef objectRef);

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <param name="objectRef">Object reference.</param>
		/// <param name="parameters">Object additional parameters.</param>
		/// <returns>Persistent object instance.</returns>
		ObjectBase GetObject(IObjectRef objectRef, IDictionary<string, object> parameters);

		/// <summary>
		/// Gets an object by specified object reference.
		/// </summary>
		/// <param name="objectRef">Object reference.</param>
		/// <param name="propertyStore">Obejct store.</param>
		/// <returns>Persistent object instance.</returns>
		ObjectBase GetObject(IObjectRef objectRef, PropertyStore propertyStore);

		/// <summary>
		/// Saves an object and returns its reference.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objectInstance">Object to save.</param>
		/// <returns>Saved object reference.</returns>
		ObjectRef<T> SaveObject<T>(T objectInstance) where T : ObjectBase;

		/// <summary>
		/// Saves an object and returns its reference.
		/// </summary>
		/// <param name="objectInstance">Object to save.</param>
		/// <returns>Saved object reference.</returns>
		IObjectRef SaveObject(ObjectBase objectInstance);

		/// <summary>
		/// Saves a collection of objects.
		/// </summary>
		/// <typeparam name="T">Object type.</typeparam>
		/// <param name="objects">Collection of objects to save.</param>
		void SaveObjects<T>(IEnumerable<T> objects) where T : ObjectBase;

        /// <summary>
        /// Adds an object to a context.
        /// </summary>
        /// <param name="objectInstance">Stand-alone object to be associate with the context.</param>
        void AddObject(ObjectBase objectInstance);

		/// <summary>
		/// Deletes an object.
		/// </summary>
		/// <param name="objectInstance">Object to delete.</param>
		void DeleteObject(ObjectBase objectInstance);

		/// <summary>
		/// Commits context changes on all objects used in the cotext.
		/// </summary>
		void AcceptChanges();

		/// <summary>
		/// Discards all changes in the context.
		/// </summary>
		void RollbackChanges();

		/// <summary>
		/// Gets user account name.
		/// </summary>
		string UserAccount { get; }

		/// <summary>
		/// Informs if a context was closed.
		/// </summary>
		bool IsClosed { get; }
	}
}
