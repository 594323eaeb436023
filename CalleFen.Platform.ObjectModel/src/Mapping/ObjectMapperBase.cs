using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Базовый класс для обработчиков объектов объектной модели (include ObjectHeader).
	/// Содержит основные методы для создания, чтения, обновления и удаления объектов.
	/// </summary>
	/// <typeparam name="T">Тип объекта-владельца, наследник <see cref="ObjectBase" />.</typeparam>
	public abstract class ObjectMapperBase<T> : ObjectMapper<T> where T : ObjectBase
	{
		/// <summary>
		/// These run in this order on every load. Field, reference, collection and one-child parts
		/// come first, then security.
		/// </summary>
		private readonly IObjectPartMapper[] _objectPartMappers;

		private ObjectMap _objectMap;
		private IPersistentStore _persistentStore;

		/// <summary>
		/// This separate instance is used only by SaveSecurity. The copy in the array is skipped
		/// during SaveObject.
		/// </summary>
		private SecurityPartMapper securityPartMapper = null;

		/// <summary>
		/// Получает отображение объекта в хранилище.
		/// Вовзращает отображение объекта можно переопределить.
		/// </summary>
		/// <returns>Отображение объекта в хранилище.</returns>
		protected abstract ObjectMap GetObjectMap();

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданной идентифицирующей его объектной ссылке.
		/// </summary>
		/// <param name="objectRef">Объект.</param>
		protected abstract PropertyStore GetStore(ObjectRef<T> objectRef);

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданному идентифицирующему объекту.
		/// </summary>
		/// <param name="objectInstance">Объект.</param>
		protected abstract PropertyStore GetStore(T objectInstance);

		/// <summary>
		/// Создаёт объект, соответствующий переданному объекту с данными <see cref="ObjectInitializationData" />.
		/// </summary>
		/// <param name="data">Данные для конструктора объекта.</param>
		protected abstract T CreateObject(ObjectInitializationData data);

		/// <summary>Инициализирует новый экземпляр класса <see cref="ObjectMapperBase{T}" />.</summary>
		/// <param name="context">Контекст объектной модели, в котором используется преобразователь.</param>
		protected ObjectMapperBase(ObjectContext context)
			: base(context)
		{
			// The order matters only as far as later part mappers add values after the earlier
			// ones.
			_objectPartMappers = new IObjectPartMapper[]
				{
					new FieldPartMapper(context),
					new ReferencePartMapper(context),
					new CollectionPartMapper(context),
					new OnePartMapper(context),
					new SecurityPartMapper(context)
				};

			securityPartMapper = new SecurityPartMapper(context);
		}

		/// <summary>"Персистентное" хранилище объектной модели, предоставляющее механизмы хранения.</summary>
		protected IPersistentStore PersistentStore
		{
			get
			{
				// Resolved once from the context on first use and cached for the mapper's
				// lifetime.
				return _persistentStore ?? (_persistentStore = ObjectContext.GetService<IPersistentStore>());
			}
		}

		/// <summary>Маппинг объекта в хранилище.</summary>
		public override ObjectMap Mapping
		{
			get
			{
				// Built on first access. After that it may be replaced when a root store reports a
				// different type.
				return _objectMap ?? (_objectMap = GetObjectMap());
			}
		}

		/// <summary>
		/// Получает ссылку на объект для идентификатора объекта в хранилище объектной модели.
		/// </summary>
		/// <param name="objectId">Идентификатор объекта в хранилище.</param>
		public override ObjectRef<T> GetObjectRef(object objectId)
		{
			// The identifier must be a boxed Guid. Any other type throws InvalidCastException.
			return new ObjectRef<T>((Guid)objectId);
		}

		/// <summary>
		/// Загружает объект, определяемый объектной ссылкой, в объект объектной модели,
		/// при этом, данные передаются в параметрах – словарь пар идентификатора свойства и значений свойства.
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на загружаемый объект.</param>
		public override T LoadObject(ObjectRef<T> objectRef)
		{
			return LoadObject(objectRef, new Dictionary<string, object>());
		}

		/// <summary>
		/// Загружает объект, определяемый объектной ссылкой, с переданными значениями <paramref name="parameters" />.
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на загружаемый объект.</param>
		/// <param name="parameters">Словарь пар свойство–значение для загружаемого объекта.</param>
		public override T LoadObject(ObjectRef<T> objectRef, IDictionary<string, object> parameters)
		{
			ObjectInitializationData data = new ObjectInitializationData();
			LoadObjectData(objectRef, parameters, data);

			return CreateObject(data);
		}

		/// <summary>
		/// Загружает данные объекта, определяемый объектной ссылкой, в объект объектной модели,
		/// при этом, данные передаются в параметрах – словарь пар идентификатора свойства и значений свойства.
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на загружаемый объект.</param>
		/// <param name="parameters">Преобразованная коллекция — словарь.</param>
		/// <param name="data">Данные для конструктора объекта.</param>
		public virtual void LoadObjectData(ObjectRef<T> objectRef, IDictionary<string, object> parameters, ObjectInitializationData data)
		{
			LoadObjectFromParameters(parameters, data);

			// Выполняется отложенно, по факту обращения к свойству.
			data.InitializationDelegate = e =>
				{
					PropertyStore store = GetStore(objectRef, false);

					ObjectMap objectMapping = null;

					// A root record of another type rebuilds the mapping and overwrites the cached
					// one, so later calls use the new mapping.
					if (store.IsRoot && store.TypeId != Mapping.ObjectTypeId)
					{
						objectMapping = RebuildMapping(store.TypeId);
						// This changes shared mapper state for every later load, not just for this
						// object.
						_objectMap = objectMapping;
					}
					else
						objectMapping = Mapping;


					foreach (IObjectPartMapper objectPartMapper in _objectPartMappers)
					{
						objectPartMapper.MapObjectPart(objectMapping, store, e.Values);
					}
				};
		}

		/// <summary>
		/// Перестраивает маппинг объекта в хранилище.
		/// </summary>
		public virtual ObjectMap RebuildMapping(Guid objectTypeId)
		{
			// By default nothing is rebuilt: the current mapping is returned unchanged.
			return Mapping;
		}

		/// <summary>
		/// Загружает свойства объекта, определяемого хранилищем
		/// – <see cref="CalleFen.Platform.ObjectModel.Persistence.PropertyStore" />,
		/// в объект объектной модели.
		/// </summary>
		/// <param name="propertyStore">Свойство хранилища объектной модели.</param>
		public override T LoadObject(PropertyStore propertyStore)
		{
			ObjectInitializationData data = new ObjectInitializationData();
			LoadObjectData(propertyStore, data);
			return CreateObject(data);
		}

		/// <summary>
		/// Загружает свойства объекта, определяемого хранилищем
		/// – <see cref="CalleFen.Platform.ObjectModel.Persistence.PropertyStore" />,
		/// в объект объектной модели.
		/// </summary>
		/// <param name="propertyStore">Свойство хранилища объектной модели.</param>
		/// <param name="data">Данные для конструктора объекта.</param>
		public virtual void LoadObjectData(PropertyStore propertyStore, ObjectInitializationData data)
		{
			// Loads eagerly from an existing store. This path never checks whether the type
			// matches, unlike the deferred path.
			foreach (IObjectPartMapper objectPartMapper in _objectPartMappers)
			{
				objectPartMapper.MapObjectPart(Mapping, propertyStore, data.Values);
			}
		}

		/// <summary>При сохранении проверяет, изменился ли каждый конечный атом.</summary>
		/// <param name="objectInstance">Объект, который сохраняется.</param>
		public override void SaveObject(T objectInstance)
		{
			PropertyStore store = GetStore(objectInstance);

			// The security part is skipped here because rights are written only through
			// SaveSecurity.
			foreach (IObjectPartMapper objectPartPersist in _objectPartMappers)
			{
				// securityPartMapper сохраняет права - отличается сигнатурой сохранения от остальных mapper-ов, которые сохраняют данные объекта
				if (objectPartPersist is SecurityPartMapper == false)
					objectPartPersist.PersistObjectPart(Mapping, store, objectInstance);
			}
		}

		/// <summary>Обновляет объект, перезагружая свойства из хранилища объектной модели.</summary>
		/// <param name="objectInstance">Объект, который обновляется.</param>
		public override void RefreshObject(T objectInstance)
		{
			GetStore(objectInstance).Refresh();
		}

		/// <summary>При сохранении проверяет, изменились ли права на объект.</summary>
		/// <param name="objectInstance">Объект, права на который сохраняются.</param>
		public override void SaveSecurity(T objectInstance)
		{
			PropertyStore store = GetStore(objectInstance, false);

			securityPartMapper.PersistObjectPart(Mapping, store, objectInstance);
		}

		/// <summary>
		/// Получает родительский объект. Если родителей несколько, то будет выбран родитель в соответствии с порядком сортировки свойств хранилища объектной модели.
		/// </summary>
		/// <param name="objectInstance">Объект, родительский объект которого запрашивается.</param>
		/// <param name="parentObjectType">Тип родительского объекта, который запрашивается.</param>
		public override ObjectBase GetParentObject(T objectInstance, Type parentObjectType)
		{
			PropertyStore store = GetStore(objectInstance);

			if (store == null)
				return null;

			// Passes true when the requested parent type is assignable from T.
			PropertyStore parentStore = store.GetParentObject(parentObjectType.IsAssignableFrom(typeof(T)));

			if (parentStore == null)
				return null;

			try
			{
				var parentObject = ObjectContext.GetObject(parentObjectType, parentStore);

				return (ObjectBase)parentObject;
			}
			catch
			{
				// Any failure to materialise the parent is reported as no parent.
				return null;
			}
		}

		/// <summary>
		/// Преобразование критериев поиска у поискового запроса в соответствии с маппингом объектной модели.
		/// </summary>
		/// <param name="query">Объект запроса на поиск.</param>
		/// <remarks>
		/// Каждый объект запроса на поиск может быть выполнен для получения списка объектных ссылок,
		/// соответствующих объектам, удовлетворяющим критериям поиска.
		/// </remarks>
		public override QueryObject TransformQuery(QueryObject query)
		{
			var result = new QueryObject();

			result.Operation = query.Operation;
			// The query targets the parent record. Each criterion keeps its own type, or takes the
			// mapped type when it has none.
			result.ObjectTypeId = Mapping.ParentObjectId;

			foreach (var criterion in query.Criteria)
			{
				FieldMap field = Mapping.Fields.FirstOrDefault(item => item.ObjectProperty.Name == criterion.FieldName);
				ReferenceMap reference = Mapping.References.FirstOrDefault(item => item.ObjectProperty.Name == criterion.FieldName);
				// Property names are turned into storage names by checking fields first, then
				// references. Names that match neither are passed through unchanged.
				string fieldName = field == null ? (reference == null ? criterion.FieldName : reference.FieldName) : field.FieldName;
				result.AddCriterion(fieldName, criterion.Value, criterion.Operation).ObjectTypeId = criterion.ObjectTypeId.HasValue ? criterion.ObjectTypeId : Mapping.ObjectTypeId;
			}

			return result;
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданной идентифицирующей его объектной ссылке.
		/// </summary>
		/// <param name="objectRef">Объект.</param>
		/// <param name="refresh">Определяет, обновлена ли должна быть версия полученного объекта.</param>
		protected virtual PropertyStore GetStore(ObjectRef<T> objectRef, bool refresh)
		{
			// By default refresh is ignored. Subclasses override this when the flag matters.
			return GetStore(objectRef);
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданному идентифицирующему объекту.
		/// </summary>
		/// <param name="objectInstance">Объект.</param>
		/// <param name="refresh">Определяет, обновлена ли должна быть версия полученного объекта.</param>
		protected virtual PropertyStore GetStore(T objectInstance, bool refresh)
		{
			return GetStore(objectInstance);
		}

		/// <summary>Загружает данные в объект из параметров.</summary>
		/// <param name="parameters">Параметры.</param>
		/// <param name="data">Данные для конструктора объекта.</param>
		/// <exception cref="OMError">
		/// Property is not registered.
		/// </exception>
		private static void LoadObjectFromParameters(IEnumerable<KeyValuePair<string, object>> parameters, ObjectInitializationData data)
		{
			// Creates and discards a T instance, so T must have a parameterless constructor, which
			// may be non-public.
			Activator.CreateInstance(
				typeof(T),
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance,
				null,
				null,
				CultureInfo.CurrentCulture
			);

			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				// Every parameter key must name a property registered on T. An unknown key throws
				// before any value is added.
				ObjectProperty objectProperty = ObjectProperty.GetByName(typeof(T), parameter.Key);

				if (objectProperty == null)
				{
					throw OMError.PropertyNotRegistered(parameter.Key, typeof(T));
				}

				data.Values.Add(objectProperty, parameter.Value);
			}
		}
	}
}
