using System;

using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.StorageServer;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Преобразователь объектов типов, подлежащих регистрации в пространстве имён
	/// <see cref="CalleFen.Platform.ObjectModel.Mapping" />,
	/// соответствующих объектам-строкам в элементах управления,
	/// для которых определены преобразователи объектов-строке.
	/// </summary>
	/// <typeparam name="T">Тип объекта-строки словаря, наследник <see cref="ObjectBase" />.</typeparam>
	/// <remarks>Обеспечивает получение объектов, содержащихся в таблицах системы хранения данных, отображаемых на карточки и словарные секции.</remarks>
	public abstract class DictionaryRowMapper<T> : RowMapperBase<T> where T : ObjectBase
	{
		/// <summary>Инициализирует новый экземпляр класса <see cref="DictionaryRowMapper{T}" />.</summary>
		/// <param name="context">Контекст объектной модели, в котором используется преобразователь.</param>
		protected DictionaryRowMapper(ObjectContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Rows live as children of a fixed parent record, so existence is checked inside that
		/// parent.
		/// </summary>
		public override bool ObjectExists(ObjectRef<T> objectRef, bool checkCache)
		{
			// A row mapping with no parent id cannot locate its rows at all.
			if (Mapping.ParentObjectId == Guid.Empty)
			{
				throw new InvalidOperationException("Dictionary row mapping must have parent object identifier.");
			}

			try
			{
				var parentStore = PersistentStore.GetObject(Mapping.ParentObjectId, false);
				return parentStore.ChildObjectExists(objectRef.Id, Mapping.ObjectTypeId, checkCache);
			}
			catch
			{
				// Any failure, including a missing parent, is reported as "does not exist" instead
				// of being thrown.
				return false;
			}
		}

		/// <summary>
		/// Получает хранилище свойств объекта-дочернего относительно словарной секции,
		/// соответствующего переданной объектной ссылке объекта-дочернего относительно словарной секции.
		/// Причём, хранилище свойств возвращается без обновления.
		/// </summary>
		/// <param name="objectRef">Объект-дочерний относительно словарной секции.</param>
		/// <exception cref="InvalidOperationException">
		/// Объектная ссылка объекта-дочернего относительно словарной секции не соответствует идентификатору этой секции.
		/// </exception>
		protected override PropertyStore GetStore(ObjectRef<T> objectRef)
		{
			if (Mapping.ParentObjectId == Guid.Empty)
			{
				throw new InvalidOperationException("Dictionary row mapping must have parent object identifier.");
			}

			var parentStore = PersistentStore.GetObject(Mapping.ParentObjectId, false);
			// An absent row returns null, which lock info treats as a free lock.
			if (!parentStore.ChildObjectExists(objectRef.Id, Mapping.ObjectTypeId, true))
			{
				return null;
			}

			return parentStore.GetChildObject(objectRef.Id, Mapping.ObjectTypeId);
		}

		/// <summary>
		/// Получает хранилище свойств объекта-дочернего относительно словарной секции, соответствующего переданному идентифицирующему объекту-дочернему относительно словарной секции объекте.
		/// Причём, хранилище свойств возвращается без обновления.
		/// </summary>
		/// <param name="objectInstance">Объект-дочерний относительно словарной секции.</param>
		protected override PropertyStore GetStore(T objectInstance)
		{
			var objectRef = ObjectContext.GetObjectRef<T>(objectInstance);
			return GetStore(objectRef);
		}

		/// <summary>
		/// Получает хранилище свойств объекта (родителя дочернего объекта-дочернего относительно словарной секции), соответствующего переданному идентифицирующему объекту-дочернему относительно словарной секции объекте.
		/// Причём, хранилище свойств возвращается без обновления.
		/// </summary>
		/// <param name="objectInstance">Объект-дочерний относительно словарной секции.</param>
		protected override PropertyStore GetParentStore(T objectInstance)
		{
			//	Сперва проверяем, имеет ли родительский объект определённый маппинг
			//	(имеются в виду соответствия полей объекта и элемента карточки или типа объекта и раздела в хранилище)
			//	Если нет -- вычисляем родителя как родителя в дереве объектной модели
			ObjectBase parentObject = ObjectHelper.GetParentObjectBase(objectInstance);
			// A mapped parent object wins over the store tree. Its mapper decides whether the
			// parent is a root record or the child of a fixed record.
			if (parentObject != null)
			{
				IObjectRef ownerRef = this.ObjectContext.GetObjectRef(parentObject);

				var mapper = this.ObjectContext.GetObjectMapper(ownerRef.Type);
				if (mapper.Mapping.ParentObjectId == Guid.Empty)
					return PersistentStore.GetObject(ownerRef.Id, false);

				return PersistentStore.GetObject(mapper.Mapping.ParentObjectId, false).GetChildObject(ownerRef.Id, mapper.Mapping.ObjectTypeId);
			}

			var ownerObjectRef = this.ObjectContext.GetObjectRef<T>(objectInstance);
			var propertyStore = GetStore(ownerObjectRef);

			// The first lookup passes true (marked in the code as the new-object case). If that
			// finds nothing, a second lookup passes false.
			PropertyStore ownerStore = propertyStore == null ? null : propertyStore.GetParentObject(true);  //добавление нового объекта

			if (ownerStore == null && propertyStore != null)
			{
				ownerStore = propertyStore.GetParentObject(false);
			}
			// As a last resort the mapping's fixed parent record is used.
			return ownerStore ?? PersistentStore.GetObject(Mapping.ParentObjectId, false);
		}

		/// <summary>
		/// Получает хранилище свойств объекта (родителя дочернего объекта-дочернего относительно словарной секции), соответствующего переданному идентифицирующему объекту-дочернему относительно словарной секции объекте.
		/// </summary>
		/// <param name="objectInstance">Объект-дочерний относительно словарной секции.</param>
		protected internal override PropertyStore GetParentPropertyStore(ObjectBase objectInstance)
		{
			// The check is whether T is assignable from the instance type. Any other instance
			// gives null.
			if (objectInstance == null || typeof(T).IsAssignableFrom(objectInstance.GetType()) == false)
				return null;

			T dictObjectInstance = (T) objectInstance;

			return GetParentStore(dictObjectInstance);
		}
	}
}
