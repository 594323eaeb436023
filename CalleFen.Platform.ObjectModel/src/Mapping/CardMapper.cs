using System;

using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.StorageServer;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>Предоставляет функциональность для работы с карточками.</summary>
	/// <typeparam name="T">Тип объекта-владельца, наследник <see cref="ObjectBase" />.</typeparam>
	public abstract class CardMapper<T> : ObjectMapperBase<T> where T : ObjectBase
	{
		/// <summary>Инициализирует новый экземпляр класса <see cref="CardMapper{T}" />.</summary>
		/// <param name="context">Контекст объектной модели, в котором используется преобразователь.</param>
		protected CardMapper(ObjectContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Получает объектную ссылку на карточку на основе свойства хранилища объектной модели,
		/// выбрасывает исключение InvalidOperationException, если идентификатор карточки не задан.
		/// </summary>
		/// <param name="propertyStore">
		/// The <see cref="PropertyStore"/> that contains persisted object instance values.
		/// </param>
		public override ObjectRef<T> GetObjectRef(PropertyStore propertyStore)
		{
			// The card's own identity comes from the stored InstanceID field, not from any field
			// in the mapping.
			var id = propertyStore.GetGuid("InstanceID");
			// A missing or empty InstanceID means the record has no usable identity, so no
			// reference is built for it.
			if (!id.HasValue || id.Value == Guid.Empty)
			{
				throw new InvalidOperationException();
			}

			return new ObjectRef<T>(id.Value);
		}

		/// <summary>Возвращает ссылку на объект.</summary>
		/// <param name="objectInstance">Объект, с которым связана ссылка.</param>
		public override ObjectRef<T> GetObjectRef(T objectInstance)
		{
			// Every call returns a fresh identifier, so two calls for the same instance give
			// different references.
			return new ObjectRef<T>(Guid.NewGuid());
		}

		/// <summary>Определяет существует ли объект.</summary>
		/// <param name="objectRef">Объектная ссылка на существующий объект.</param>
		/// <param name="checkCache">
		/// Если задано значение true, ищет только в том персистентном хранилище, которое соответствует типу объекта.
		/// Если задано значение false, также выполняет поиск в других хранилищах.
		/// </param>
		public override bool ObjectExists(ObjectRef<T> objectRef, bool checkCache)
		{
			// Cards are looked up by their own identifier, unlike dictionaries, which use the
			// mapped type identifier.
			return PersistentStore.ObjectExists(objectRef.Id, checkCache);
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданной идентифицирующей его объектной ссылке.
		/// Причём, хранилище свойств возвращается без обновления.
		/// </summary>
		/// <param name="objectRef">Объект.</param>
		protected override PropertyStore GetStore(ObjectRef<T> objectRef)
		{
			// The single-argument overload always asks the store to refresh (true), even though
			// the summary says the store comes back without refreshing.
			return PersistentStore.GetObject(objectRef.Id, true);
		}

		/// <summary>Получает хранилище свойств объекта, соответствующего переданной идентифицирующей его объектной ссылке.</summary>
		/// <param name="objectRef">Объект.</param>
		/// <param name="refresh">Определяет, обновлена ли должна быть версия полученного объекта.</param>
		protected override PropertyStore GetStore(ObjectRef<T> objectRef, bool refresh)
		{
			return PersistentStore.GetObject(objectRef.Id, refresh);
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданному идентифицирующему объекту.
		/// </summary>
		/// <param name="objectInstance">Объект.</param>
		protected override PropertyStore GetStore(T objectInstance)
		{
			var objectRef = ObjectContext.GetObjectRef<T>(objectInstance);
			return PersistentStore.GetObject(objectRef.Id, true);
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданному идентифицирующему объекту.
		/// </summary>
		/// <param name="objectInstance">Объект.</param>
		/// <param name="refresh">Определяет, обновлена ли должна быть версия полученного объекта.</param>
		protected override PropertyStore GetStore(T objectInstance, bool refresh)
		{
			var objectRef = ObjectContext.GetObjectRef<T>(objectInstance);
			return PersistentStore.GetObject(objectRef.Id, refresh);
		}

		/// <summary>Создаёт объект.</summary>
		/// <param name="objectInstance">Объект, который создаётся.</param>
		public override ObjectRef<T> CreateObject(T objectInstance)
		{
			// The persistent store creates the record and assigns its identity; the context then
			// derives the reference from that new store.
			var propertyStore = PersistentStore.CreateObject(Mapping.ObjectTypeId);

			return ObjectContext.GetObjectRef<T>(propertyStore);
		}

		/// <summary>Удаляет объект.</summary>
		/// <param name="objectInstance">Объект, который удаляется.</param>
		public override void DeleteObject(T objectInstance)
		{
			var objectRef = ObjectContext.GetObjectRef<T>(objectInstance);
			PersistentStore.DeleteObject(objectRef.Id);
		}

		/// <summary>
		/// Запрашивает исключительную блокировку объекта для редактирования,
		/// устанавливая или обновляя идентификатор состояния объекта <see cref="ObjectHeader.StateId" />.
		/// </summary>
		/// <param name="objectRef">Объектная ссылка на загружаемый объект.</param>
		/// <param name="permanently">
		/// Если задано значение true, при записи объектной модели в базу данных (SaveObjectModel метод) устанавливает идентификатор состояния объекта.
		/// И производит явную блокировку.
		/// В случае false, идентификатор состояния объекта не меняется, а запрос на блокировку накапливается.
		/// </param>
		/// <returns>true – если блокировка установлена успешно; false в противном случае.</returns>
		public override bool LockObject(ObjectRef<T> objectRef, bool permanently)
		{
			// The lock acts on the card's property store. The permanently flag is passed straight
			// through.
			return GetStore(objectRef).LockObject(permanently);
		}

		/// <summary>Снимает исключительную блокировку объекта.</summary>
		/// <param name="objectRef">Объектная ссылка на объект, блокировку которого нужно снять.</param>
		public override void UnlockObject(ObjectRef<T> objectRef)
		{
			GetStore(objectRef).UnlockObject();
		}

		/// <summary>
		/// Получает информацию о блокировке объекта.
		/// </summary>
		/// <param name="objectRef">Ссылка на объект карточки.</param>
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
				// A null store is reported as a free lock instead of an error.
				var propertyStore = GetStore(objectRef);
				if (propertyStore == null)
				{
					return new ObjectLockInfo(ObjectLockStatus.Free);
				}

				return propertyStore.GetObjectLockInfo();
			}
			catch (StorageServerException sse)
			{
				// Storage error code 1347 becomes an object-not-found error. Every other storage
				// failure is wrapped as a general object-model error.
				if (sse.ErrorCode == 1347)
				{
					throw OMError.ObjectNotFound(objectRef.Id, sse);
				}

				throw OMError.ObjectModelException(sse);
			}
		}

		/// <summary>
		/// Преобразование критериев поиска у поискового запроса в соответствии с маппингом объектной модели – для запроса на поиск карточек.
		/// </summary>
		/// <param name="query">Объект запроса на поиск.</param>
		/// <returns>Объект поиска, который может быть выполнен для получения списка объектных ссылок, соответствующих объектам, удовлетворяющим критериям поиска.</returns>
		public override QueryObject TransformQuery(QueryObject query)
		{
			var result = base.TransformQuery(query);
			// Cards are searched by their own type identifier. The base class uses the parent
			// object identifier instead.
			result.ObjectTypeId = Mapping.ObjectTypeId;

			return result;
		}
	}
}
