using System;
using System.Linq;

using CalleFen.Platform.ObjectModel.Persistence;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Loads plain fields into property values and writes changed, writable fields back to storage.
	/// </summary>
	internal sealed class FieldPartMapper : ObjectPartMapper
	{
		public FieldPartMapper(ObjectContext objectContext)
			: base(objectContext)
		{
		}

		public override void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values)
		{
			// ToArray takes a copy, so the loop does not run over the live field collection.
			foreach (FieldMap fieldMap in objectMap.Fields.ToArray())
			{
				MapField(fieldMap, store, values);
			}
		}

		public override void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance)
		{
			// Обрабатываем только свойства плоской структуры
			foreach (FieldMap map in objectMap.Fields)
			{
				// Only writable, non-virtual properties that have a value and have changed are
				// written. Untouched fields keep their stored value.
				if //	Свойство не является свойством только для чтения,
					//	свойство присутствует и оно было изменено
					(
						map.ObjectProperty.ReadOnly == false &&
						map.ObjectProperty.Virtual == false &&
						objectInstance.HasValue(map.ObjectProperty) &&
						objectInstance.ValueChanged(map.ObjectProperty)
					)
				{
					SaveField(map, store, objectInstance);
				}
			}
		}

		private static void SaveField(FieldMap fieldMap, PropertyStore store, ObjectBase objectInstance)
		{
			if (SystemFields.Contains(fieldMap.FieldName))
			{
				// A system field may not be written, so the save is rejected here.
				throw OMError.PropertyIsSystem(fieldMap.FieldName, fieldMap.ObjectProperty.OwnerType);
			}
			if (fieldMap.ObjectProperty.ReadOnly)
			{
				OMError.PropertyReadOnly(fieldMap.FieldName, fieldMap.ObjectProperty.OwnerType);
			}

			store.SetValue(fieldMap.FieldName, objectInstance.GetValue(fieldMap.ObjectProperty));
		}

		private static void MapField(FieldMap fieldMap, PropertyStore store, ObjectPropertyValueCollection values)
		{
			object val;
			var propertyType = fieldMap.ObjectProperty.PropertyType;

			// Guid, bool and string get typed readers, including nullable forms. Everything else
			// is read as a raw value.
			if (propertyType == typeof(Guid) || propertyType == typeof(Guid?))
				val = store.GetGuid(fieldMap.FieldName);
			else if (propertyType == typeof(bool) || propertyType == typeof(bool?))
				val = store.GetBoolean(fieldMap.FieldName);
			else if (propertyType == typeof(string))
				val = store.GetString(fieldMap.FieldName);
			else
				val = store.GetValue(fieldMap.FieldName);

			// A null stored value adds nothing, so the property stays unset and does not hold an
			// explicit null.
			if (val != null)
			{
				values.Add(fieldMap.ObjectProperty, val);
			}
		}
	}
}
