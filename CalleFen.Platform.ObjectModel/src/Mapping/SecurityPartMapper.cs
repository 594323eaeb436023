/*
 * Moves an object's security descriptor between a property store and the property named by the
 * object map's security mapping, and does nothing when the map has none. Reading registers an
 * accessor delegate that builds the security value from the stored binary form. Writing stores the
 * property's descriptor back only when the property holds a value.
 */
namespace CalleFen.Platform.ObjectModel.Mapping
{
	using CalleFen.Platform.ObjectModel.Persistence;
	using System.Security.AccessControl;

	internal class SecurityPartMapper : ObjectPartMapper
	{
		public SecurityPartMapper(ObjectContext objectContext) : base(objectContext) { }

		public override void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values)
		{
			if (objectMap.SecurityMap == null)
				return;

			values.Add(objectMap.SecurityMap.ObjectProperty, delegate(ObjectPropertyAccessorDelegateArgs arg)
				{
					byte[] securityBinaryForm =
						store.GetObjectAccessControl(objectMap.SecurityMap.AccessControlType);
					// When nothing is stored, the default value for the access control type is
					// returned instead of a security object bound to the owner.
					if (securityBinaryForm != null)
					{
						IPersistentStore persistentStore = ObjectContext.GetService<IPersistentStore>();
						return new ObjectBaseSecurity(objectMap.SecurityMap.Name, securityBinaryForm,
							ObjectContext.GetObject(objectMap.SecurityMap.ObjectProperty.OwnerType, store), persistentStore);
					}
					return ObjectBaseSecurity.GetDefaultValue(objectMap.SecurityMap.AccessControlType);
				});
		}

		public override void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance)
		{
			if (objectMap.SecurityMap == null)
				return;

			// An unset property leaves the stored descriptor untouched.
			if (!objectInstance.HasValue(objectMap.SecurityMap.ObjectProperty))
				return;

			ObjectBaseSecurity security = (ObjectBaseSecurity)objectInstance.GetValue(objectMap.SecurityMap.ObjectProperty);

			// Every access control section is written, not only the ones that changed.
			store.SetObjectAccessControl(objectMap.SecurityMap.AccessControlType, security.GetAccessControl(AccessControlSections.All));
		}
	}
}
