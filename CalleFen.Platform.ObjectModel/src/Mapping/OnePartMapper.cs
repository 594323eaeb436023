/*
 * Maps each single-child property of an object map to a lazy accessor that loads the child object
 * by identifier; persisting does nothing, because the child's own mapper writes it.
 */
using CalleFen.Platform.ObjectModel.Persistence;

namespace CalleFen.Platform.ObjectModel.Mapping
{
	internal sealed class OnePartMapper : ObjectPartMapper
	{
		public OnePartMapper(ObjectContext objectContext)
			: base(objectContext)
		{
		}

		public override void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values)
		{
			foreach (HasOneMap hasOneMap in objectMap.Ones)
			{
				MapOne(hasOneMap, store, values);
			}
		}

		public override void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance)
		{
			// Ничего не делаем, записью свойств-объектов занимаются их корневые объекты (RowMapper)
		}

		private void MapOne(HasOneMap map, PropertyStore store, ObjectPropertyValueCollection values)
		{
			// The first child in the map's section is looked up and its identifier captured now,
			// while the object itself is fetched only when the property is read.
			PropertyStore childStore = store.GetFirstChild(map.SectionId);
			var childObjectId = childStore.ObjectId;

			values.Add(map.ObjectProperty,
				new ObjectPropertyAccessorDelegate(
				args =>
				this.ObjectContext.GetObject(map.ObjectProperty.PropertyType, childObjectId)));
		}
	}
}
