/*
 * Reads the reference fields of an object map as lazy accessors and writes changed references
 * back. On load, a stored identifier yields either the raw identifier or the loaded target object,
 * with the linked field values passed along. On save, a parent reference moves the row under the
 * new parent, while any other reference stores the target's identifier or null.
 */
using System;
using System.Linq;

using CalleFen.Platform.ObjectModel.Persistence;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	internal sealed class ReferencePartMapper : ObjectPartMapper
	{
		public ReferencePartMapper(ObjectContext objectContext)
			: base(objectContext)
		{
		}

		private void MapReference(ReferenceMap map, PropertyStore store, ObjectPropertyValueCollection values)
		{
			Guid? referenceId = store.GetGuid(map.FieldName);

			// A missing or empty identifier adds no value, so the property stays unset.
			if (!referenceId.HasValue || referenceId.Value == Guid.Empty)
			{
				return;
			}

			// Linked field values are read from the store now and keyed by source field name, so a
			// duplicate source name makes ToDictionary throw.
			var linkedFields = map.LinkedFields.ToDictionary(linkedField => linkedField.SourceFieldName, linkedField => store.GetValue(linkedField.FieldName));

			// The accessor returns the bare identifier when only the reference value is requested,
			// and otherwise fetches the target object through the context.
			values.Add(map.ObjectProperty,
				new ObjectPropertyAccessorDelegate(
				(args =>
				args.ReferenceValueAccess
				? referenceId.Value
				: this.ObjectContext.GetObject(map.ObjectProperty.PropertyType, referenceId.Value, linkedFields)
				)));
		}

		private void SaveReference(ReferenceMap referenceMap, PropertyStore store, ObjectBase objectInstance)
		{
			if(SystemFields.Contains(referenceMap.FieldName))
				throw OMError.PropertyIsSystem(referenceMap.FieldName, referenceMap.ObjectProperty.OwnerType);

			if (referenceMap.ObjectProperty.ReadOnly)
				throw OMError.PropertyReadOnly(referenceMap.FieldName, referenceMap.ObjectProperty.OwnerType);

			ObjectBase propertyValue = objectInstance.GetValue(referenceMap.ObjectProperty) as ObjectBase;

			if (IsParentReference(referenceMap))
			{
				SaveParentReference(propertyValue, store, referenceMap);
				return;
			}

			SaveReference(propertyValue, store, referenceMap);
		}

		private void SaveParentReference(ObjectBase propertyValue, PropertyStore store, ReferenceMap map)
		{
			if (propertyValue == null)
				return;

			var propertyValueRef = this.ObjectContext.GetObjectRef(propertyValue);
			var storeGuid = store.GetGuid(map.FieldName);
			// Example: stored parent A and new value B lead to ChangeParent(B), while a stored
			// parent equal to B leads to no call.
			if (!storeGuid.HasValue || storeGuid.Value == propertyValueRef.Id) return;	// Если в хранилище нет ссылки на родителя – то это добавляемый объект, если есть - совпадает ли ссылка на родителя с новым родителем

			store.ChangeParent(propertyValueRef.Id);
		}

		private void SaveReference(ObjectBase propertyValue, PropertyStore store, ReferenceMap map)
		{
			object value = null;
			if (propertyValue != null)
				value = this.ObjectContext.GetObjectRef(propertyValue).Id;

			// A null property value clears the stored field.
			store.SetValue(map.FieldName, value);
		}

		private static bool IsParentReference(ReferenceMap map)
		{
			return map.FieldName == "ParentRowID" || map.FieldName == "ParentTreeRowID";
		}

		public override void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values)
		{
			foreach (ReferenceMap referenceMap in objectMap.References)
			{
				MapReference(referenceMap, store, values);
			}
		}

		public override void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance)
		{
			// Обрабатываются только "плоские" ссылки
			foreach (ReferenceMap reference in objectMap.References)
			{
				// Only writable, non-system references that have a value and have changed are
				// saved; all others keep their stored value.
				if //	Свойство не является свойством только для чтения,
					//	не является системным,
					//	свойство присутствует и оно было изменено
					(
						reference.ObjectProperty.ReadOnly == false &&
						!SystemFields.Contains(reference.FieldName) &&
						objectInstance.HasValue(reference.ObjectProperty) &&
						objectInstance.ValueChanged(reference.ObjectProperty)
					)
				{
					SaveReference(reference, store, objectInstance);
				}
			}
		}
	}
}
