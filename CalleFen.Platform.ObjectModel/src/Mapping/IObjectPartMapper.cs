/*
 * Declares two internal contracts: a part mapper that, given an ObjectMap and a PropertyStore,
 * either fills a value collection or persists an object instance, and a parental mapper that
 * supplies an object's parent PropertyStore.
 */
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;
namespace CalleFen.Platform.ObjectModel.Mapping
{
	internal interface IObjectPartMapper
	{
		/// <summary>
		/// Calculated object map.
		/// </summary>
		void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values);

		void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance);
	}

	internal interface IParentalObjectMapper
	{
		PropertyStore GetParentPropertyStore(ObjectBase objectInstance);
	}
}
