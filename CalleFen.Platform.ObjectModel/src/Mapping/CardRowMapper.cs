/*
 * Finds the property stores that hold card child objects. Each object lives as a child of a root
 * card store and is found by its object id together with the mapping's object type id. Reading
 * checks the persistent store and then walks from the root store to the child. Writing first finds
 * the parent store from the object's parent chain, which is either the root store or a nested
 * child of it, and then takes the child from there. A small holder that pairs an object property
 * with a section id sits alongside.
 */
namespace CalleFen.Platform.ObjectModel.Mapping
{
	using System;
	using CalleFen.Platform.ObjectModel.Persistence;

	public abstract class CardRowMapper<T> : RowMapperBase<T> where T : ObjectBase
	{
		protected CardRowMapper(ObjectContext context)
			: base(context)
		{ }

		public override bool ObjectExists(ObjectRef<T> objectRef, bool checkCache)
		{
			// checkCache is passed straight to the persistent store, together with this mapping's
			// type id and the reference id.
			return this.PersistentStore.ObjectExists(Mapping.ObjectTypeId, objectRef.Id, checkCache);
		}

		#region Reading part
		protected override PropertyStore GetStore(ObjectRef<T> objectRef)
		{
			// Returns null instead of throwing when the object is absent, and the cache is
			// consulted for this check.
			if (!PersistentStore.ObjectExists(Mapping.ObjectTypeId, objectRef.Id, true))
				return null;

			PropertyStore rootStore = PersistentStore.GetObject(Mapping.ObjectTypeId, objectRef.Id);

			// The root store is looked up by type and id, and then the child with that same id and
			// type is taken from it.
			return rootStore.GetChildObject(objectRef.Id, Mapping.ObjectTypeId);
		}
		#endregion

		#region Writing part
		protected override PropertyStore GetStore(T objectInstance)
		{
			// The parent store has to be found first, because the child store is fetched from it
			// by the instance's id.
			PropertyStore parentStore = GetParentStore(objectInstance);
			IObjectRef objectRef = ObjectContext.GetObjectRef(objectInstance);

			return parentStore.GetChildObject(objectRef.Id, Mapping.ObjectTypeId);
		}

		protected override PropertyStore GetParentStore(T objectInstance)
		{
			ObjectBase parent = ObjectHelper.GetParentObjectBase(objectInstance);
			ObjectBase rootObject = ObjectHelper.GetTopParentObjectBase(objectInstance);

			// When the parent or the top-level ancestor is missing, control falls through to the
			// read-side lookup at the end.
			if (parent != null && rootObject != null)
			{
				IObjectRef parentRef = this.ObjectContext.GetObjectRef(parent);
				IObjectRef rootObjectRef = this.ObjectContext.GetObjectRef(rootObject);
				PropertyStore rootObjectStore = this.PersistentStore.GetObject(rootObjectRef.Id, false);
				// If the parent is the root, the root store is the parent store. Otherwise the
				// parent is nested inside the root, and its store is taken as a child of the root
				// using the parent mapper's type id.
				if (parentRef.Id == rootObjectRef.Id)
				{
					return rootObjectStore;
				}
				else
				{
					var parentObjectMapper = this.ObjectContext.GetObjectMapper(parentRef.Type);
					var parentMapperAsDynamic = this.GetInterfaceFromMapper<IDynamicObjectMapper>(parentObjectMapper);
					// When this mapper is also the parent's dynamic mapper, it is loaded for the
					// parent before the parent mapper's type id is read. It is loaded for
					// objectInstance afterwards, so it ends set up for the object being written.
					if (this == parentMapperAsDynamic)
						parentMapperAsDynamic.LoadMapperForObject(parent);
					var parentRoot = rootObjectStore.GetChildObject(parentRef.Id, parentObjectMapper.Mapping.ObjectTypeId);
					if (this == parentMapperAsDynamic)
						parentMapperAsDynamic.LoadMapperForObject(objectInstance);
					return parentRoot;
				}
			}

			ObjectRef<T> objectRef = this.ObjectContext.GetObjectRef<T>(objectInstance);

			// In the fallback case the result is the non-tree parent of the read-side store. If
			// that is null, it is the store looked up by this mapping's type and the object id.
			return (this.GetStore(objectRef).GetParentObject(false) ?? PersistentStore.GetObject(Mapping.ObjectTypeId, objectRef.Id));
		}

		/// <summary>
		/// Получить родительский store объекта
		/// </summary>
		/// <param name="objectInstance">Экземпляр объекта, для которого необходимо получить родительский store</param>
		/// <returns>Родительский store</returns>
		protected internal override PropertyStore GetParentPropertyStore(ObjectBase objectInstance)
		{
			// Gives null for a null instance or for one whose type is not assignable to T.
			return (objectInstance != null && typeof(T).IsAssignableFrom(objectInstance.GetType())) ? this.GetParentStore((T)(object)objectInstance) : null;
		}

		#endregion

		/// <summary>
		/// Returns the mapper itself when it implements TInterface, or the instance wrapped by an
		/// ObjectMapperStub. In any other case it returns null.
		/// </summary>
		TInterface GetInterfaceFromMapper<TInterface>(IObjectMapper objectMapper) where TInterface : class
		{
			TInterface result = objectMapper as TInterface;
			if (result == null && objectMapper is ObjectMapperStub)
				result = ((ObjectMapperStub)objectMapper).MapperInstance as TInterface;
			return result;
		}
	}
}

namespace CalleFen.Platform.ObjectModel.Mapping
{
	using System;
	using CalleFen.Platform.ObjectModel.Persistence;

	/// <summary>
	/// Pairs an object property with the section id it maps to. Both are set only by the
	/// constructor.
	/// </summary>
	public class CollectionMap
	{
		public CollectionMap(ObjectProperty objectProperty, Guid sectionId)
		{
			SectionId = sectionId;
			ObjectProperty = objectProperty;
		}
		public Guid SectionId
		{ get; private set; }
		public ObjectProperty ObjectProperty
		{ get; private set; }
	}
}
