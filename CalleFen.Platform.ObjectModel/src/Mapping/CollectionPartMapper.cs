using System;
using System.Collections.Generic;

using CalleFen.Platform.ObjectModel.Persistence;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Fills collection properties lazily: a property's children are fetched only when it is first
	/// read.
	/// </summary>
	internal sealed class CollectionPartMapper : ObjectPartMapper
	{
		public CollectionPartMapper(ObjectContext objectContext)
			: base(objectContext)
		{
		}

		public override void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values)
		{
			foreach (var collectionMap in objectMap.Collections)
			{
				MapCollection(collectionMap, objectMap.ObjectTypeId, store, values);
			}
		}

		/// <summary>
		/// Collections are written by the mappers of their item objects, so the owner writes
		/// nothing here.
		/// </summary>
		public override void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance)
		{
			// Ничего не делаем, записью свойств-векторов занимаются их корневые объекты (RowMapper)
		}

		/// <summary>
		/// Отображает одно свойство объектной модели, соответствующее коллекции объектных ссылок дочерних объектов.
		/// По коллекции объектных ссылок получает, из объектного хранилища, и добавляет экземпляры объектов.
		/// </summary>
		/// <param name="map">Отображение свойства объектной модели, которое соответствует коллекции объектных ссылок дочерних объектов.</param>
		/// <param name="objectTypeId">Идентификатор типа отображаемого объекта-владельца коллекции объектных ссылок на дочерние объекты.</param>
		/// <param name="store">Хранилище свойств объектной модели, в котором у объекта-владельца коллекции, будут получены дочерние (в свойстве) объекты.</param>
		/// <param name="values">Коллекция значений свойств объектов, через которую производится добавление значения свойства дочерних объектов.</param>
		private void MapCollection(CollectionMap map, Guid objectTypeId, PropertyStore store, ObjectPropertyValueCollection values)
		{
			// The owner's id and root flag are copied into locals now, so the deferred accessor
			// below does not keep the store alive.
			var ownerObjectId = store.ObjectId;
			var isOwnerObjectRoot = store.IsRoot;

			values.Add(map.ObjectProperty,
				new ObjectPropertyAccessorDelegate(
					args => GetCollection(ownerObjectId, isOwnerObjectRoot, objectTypeId, map)));
		}

		private object GetCollection(Guid objectId, bool isRoot, Guid objectTypeId, CollectionMap collectionMap)
		{
			System.Type pt = collectionMap.ObjectProperty.PropertyType;

			// The property type must be a collection type that TypeHelper recognises, because it
			// is built through Activator with the initialization data.
			if (!TypeHelper.IsCollectionType(pt))
				throw new InvalidOperationException("Awaiting collection assignable from ObjectCollection<>");

			Type innerType = TypeHelper.GetCollectionItemType(pt);

			if (innerType == null)
				throw new InvalidOperationException("Can't find collection item type");

			ObjectCollectionInitializationData data = new ObjectCollectionInitializationData();

			data.ItemsGettingDelegate =
					delegate()
					{
						var store = ObjectContext.GetService<IPersistentStore>();
						PropertyStore ownerObjectStore = null;
						try
						{
							// A root owner is fetched directly without refresh. A non-root owner
							// is located as a child inside its parent, using the type id as the
							// parent id.
							ownerObjectStore = isRoot
								? store.GetObject(objectId, false)
								: store.GetObject(objectTypeId, objectId).GetChildObject(objectId, objectTypeId);
						}
						catch (ObjectNotFoundException)
						{
						}

						// A missing owner gives an empty list instead of an error.
						if (ownerObjectStore == null)
							return new List<ObjectBase>();

						PropertyStore[] childObjectStores = null;

						// When the section equals the owner type, all children are taken.
						// Otherwise only the children of that section are taken.
						if (collectionMap.SectionId == objectTypeId)
						{
							childObjectStores = ownerObjectStore.GetChildObjects();
						}
						else
						{
							childObjectStores = ownerObjectStore.GetChildObjects(collectionMap.SectionId);
						}

						return ObjectContext.GetObjects(innerType, childObjectStores);
					};

			// The collection type needs a constructor that accepts
			// ObjectCollectionInitializationData.
			return Activator.CreateInstance(pt, data);
		}
	}
}
