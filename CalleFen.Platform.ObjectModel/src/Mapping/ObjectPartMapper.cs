/*
 * Base for part mappers, each of which reads one part of an object map from a property store into
 * a value collection and writes changed values back, sharing the object context and a list of
 * system field names.
 */
using CalleFen.Platform.ObjectModel.Persistence;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	internal abstract class ObjectPartMapper : IObjectPartMapper
	{
		protected ObjectPartMapper(ObjectContext objectContext)
		{
			_objectContext = objectContext;
		}

		/// <summary>Контекст объектной модели, в котором выполняется обработчик.</summary>
		protected ObjectContext ObjectContext
		{
			get
			{
				return _objectContext;
			}
		}

		/// <summary>
		/// Field and reference part mappers refuse to write these field names back to the store.
		/// </summary>
		protected static readonly string[] SystemFields = new string[] { "InstanceID", "RowID", "SysRowTimestamp" };

		private readonly ObjectContext _objectContext;

		public abstract void MapObjectPart(ObjectMap objectMap, PropertyStore store, ObjectPropertyValueCollection values);
		public abstract void PersistObjectPart(ObjectMap objectMap, PropertyStore store, ObjectBase objectInstance);
	}
}
