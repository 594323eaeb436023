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
	/// <typeparam name="T">Тип объекта-строки карточки, наследник <see cref="ObjectBase" />.</typeparam>
	/// <remarks>Обеспечивает получение объектов, содержащихся в таблицах системы хранения данных, отображаемых на карточки и словарные секции.</remarks>
	/// <threadsafety static="true" instance="false" />
	public abstract class RowMapperBase<T> : ObjectMapperBase<T>, IParentalObjectMapper where T : ObjectBase
	{
		/// <summary>Инициализирует новый экземпляр класса <see cref="RowMapperBase{T}" />.</summary>
		/// <param name="context">Контекст объектной модели, в котором используется преобразователь.</param>
		protected RowMapperBase(ObjectContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Получает объектную ссылку на объект-строку (дочерний относительно карточки) на основе свойства хранилища объектной модели,
		/// выбрасывает исключение InvalidOperationException, если идентификатор строки не задан.
		/// </summary>
		/// <param name="propertyStore">
		/// The <see cref="PropertyStore"/> that contains persisted object instance values.
		/// </param>
		public override ObjectRef<T> GetObjectRef(PropertyStore propertyStore)
		{
			// A row's identity is its RowID field. A missing or empty RowID cannot form a
			// reference.
			var id = propertyStore.GetGuid("RowID");
			if (!id.HasValue || id.Value == Guid.Empty)
			{
				throw new InvalidOperationException();
			}

			return new ObjectRef<T>(id.Value);
		}

		/// <summary>Возвращает объектную ссылку на объект-строку.</summary>
		/// <param name="objectInstance">Объект, с которым связана ссылка.</param>
		public override ObjectRef<T> GetObjectRef(T objectInstance)
		{
			// As with cards, each call returns a new random identifier.
			return new ObjectRef<T>(Guid.NewGuid());
		}

		/// <summary>Создаёт объект.</summary>
		/// <param name="objectInstance">Объект, который создаётся.</param>
		public override ObjectRef<T> CreateObject(T objectInstance)
		{
			var parentStore = GetParentStore(objectInstance);
			var ownerRef = ObjectContext.GetObjectRef<T>(objectInstance);
			// The row is created as a child of its parent store, and the reference decides the new
			// row's id.
			parentStore.CreateChildObject(Mapping.ObjectTypeId, ownerRef.Id);

			return ownerRef;
		}

		/// <summary>Удаляет объект.</summary>
		/// <param name="objectInstance">Объект, который удаляется.</param>
		public override void DeleteObject(T objectInstance)
		{
			var parentStore = GetParentStore(objectInstance);
			var ownerRef = ObjectContext.GetObjectRef<T>(objectInstance);

			parentStore.RemoveChildObject(Mapping.ObjectTypeId, ownerRef.Id);
		}

		/// <summary>Перемещает объект.</summary>
		/// <param name="objectInstance">Объект, который перемещается.</param>
		/// <param name="newParent">Объект-строка, который будет являться родителем-объектом-строкой для перемещаемого объекта-строки.</param>
		public override void MoveObject(T objectInstance, ObjectBase newParent)
		{
			PropertyStore store = GetStore(objectInstance);

			if (newParent != null)
			{
				IObjectRef parentRef = ObjectContext.GetObjectRef(newParent);
				store.ChangeParent(parentRef.Id);
			}
			else
				store.ChangeParent(Guid.Empty);
		}

		/// <summary>Копирует объект.</summary>
		/// <param name="objectInstance">Объект, который копируется.</param>
		/// <param name="newParent">Объект-строка, который будет являться родителем-объектом-строкой для перемещаемого объекта-строки.</param>
		/// <returns>Копия объекта.</returns>
		public override T CopyObject(T objectInstance, ObjectBase newParent)
		{
			PropertyStore sourceStore = GetStore(objectInstance);

			PropertyStore destStore = null;
			if (newParent != null)
			{
				IObjectRef parentRef = ObjectContext.GetObjectRef(newParent);
				destStore = sourceStore.CopyChildObject(parentRef.Id);
			}
			else
				destStore = sourceStore.CopyChildObject(Guid.Empty);

			return ObjectContext.GetObject<T>(destStore);
		}

		/// <summary>
		/// Запрашивает исключительную блокировку объекта, для редактирования
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на загружаемый объект.</param>
		/// <param name="permanently">
		///		Если задано значение true, при записи объектной модели в базу данных (SaveObjectModel метод) устанавливает идентификатор состояния объекта.
		///		И производит явную блокировку.
		///		В случае false, идентификатор состояния объекта не меняется, а запрос на блокировку накапливается.
		/// </param>
		public override bool LockObject(ObjectRef<T> objectRef, bool permanently)
		{
			PropertyStore store = GetStore(objectRef);
			return store.LockObject(permanently);
		}

		/// <summary>
		/// Снимает исключительную блокировку объекта.
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на объект, блокировку которого нужно снять.</param>
		public override void UnlockObject(ObjectRef<T> objectRef)
		{
			PropertyStore store = GetStore(objectRef);
			store.UnlockObject();
		}

		/// <summary>
		/// Получает информацию о блокировке объекта-строки.
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на объект-строку.</param>
		/// <exception cref="ObjectModel.ObjectModelException">
		/// Если ошибка доступа к объекту.
		/// </exception>
		/// <exception cref="OMError.ObjectNotFound">
		/// Невозможно получить информацию о блокировке объекта, так как объект с заданной ссылкой не найден.
		/// </exception>
		public override ObjectLockInfo GetObjectLockInfo(ObjectRef<T> objectRef)
		{
			try
			{
				var propertyStore = GetStore(objectRef);
				if (propertyStore == null)
				{
					return new ObjectLockInfo(ObjectLockStatus.Free);
				}

				return propertyStore.GetObjectLockInfo();
			}
			catch (StorageServerException sse)
			{
				// Same error mapping as cards: code 1347 means the object was not found.
				if (sse.ErrorCode == 1347)
				{
					throw OMError.ObjectNotFound(objectRef.Id, sse);
				}

				throw OMError.ObjectModelException(sse);
			}
		}

		protected abstract PropertyStore GetParentStore(T objectInstance);
		protected internal abstract PropertyStore GetParentPropertyStore(ObjectBase objectInstance);

		/// <summary>
		/// The explicit interface member forwards to the abstract one, so callers without T can
		/// still get the parent store.
		/// </summary>
		PropertyStore IParentalObjectMapper.GetParentPropertyStore(ObjectBase objectInstance)
		{
			return GetParentPropertyStore(objectInstance);
		}
	}
}
