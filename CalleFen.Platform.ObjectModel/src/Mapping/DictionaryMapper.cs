using System;

using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.StorageServer;


namespace CalleFen.Platform.ObjectModel.Mapping
{
	/// <summary>
	/// Преобразователь объектов типов, подлежащих регистрации в пространстве имён
	/// <see cref="CalleFen.Platform.ObjectModel.Mapping" />,
	/// соответствующих словарям, для которых определены преобразователи.
	/// </summary>
	/// <typeparam name="T">Тип словаря, наследник <see cref="ObjectBase" />.</typeparam>
	/// <remarks>Обеспечивает получение объектов, содержащихся в таблицах системы хранения данных, отображаемых на карточки.</remarks>
	public abstract class DictionaryMapper<T> : ObjectMapperBase<T> where T : ObjectBase
	{
		/// <summary>Инициализирует новый экземпляр класса <see cref="DictionaryMapper{T}" />.</summary>
		/// <param name="context">Контекст объектной модели, в котором используется преобразователь.</param>
		protected DictionaryMapper(ObjectContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Получает объектную ссылку на словарь на основе свойства хранилища объектной модели.
		/// </summary>
		/// <param name="propertyStore">
		/// The <see cref="PropertyStore"/> that contains persisted object instance values.
		/// </param>
		public override ObjectRef<T> GetObjectRef(PropertyStore propertyStore)
		{
			// A dictionary is a single object per type, so its reference is always the mapped type
			// identifier, whatever store is passed.
			return new ObjectRef<T>(Mapping.ObjectTypeId);
		}

		/// <summary>Возвращает ссылку на объект.</summary>
		/// <param name="objectInstance">Объект, с которым связана ссылка.</param>
		public override ObjectRef<T> GetObjectRef(T objectInstance)
		{
			return new ObjectRef<T>(Mapping.ObjectTypeId);
		}

		/// <summary>
		/// Создаёт объект, не соответствует словарям.
		/// Выбрасывает исключение InvalidOperationException.
		/// </summary>
		/// <param name="objectInstance">Объект, который создаётся.</param>
		/// <exception cref="InvalidOperationException">
		/// При попытке создания объекта словаря.
		/// </exception>
		public override ObjectRef<T> CreateObject(T objectInstance)
		{
			// Dictionaries exist once per type and cannot be created through the mapper.
			throw new InvalidOperationException("Not allowed to create dictionary object.");
		}

		/// <summary>
		///	Удаляет объект, не соответствует словарям.
		/// Выбрасывает исключение InvalidOperationException.
		/// </summary>
		/// <param name="objectInstance">Объект, который удаляется.</param>
		/// <exception cref="InvalidOperationException">
		/// При попытке удаления объекта словаря.
		/// </exception>
		public override void DeleteObject(T objectInstance)
		{
			// Deletion is refused for the same reason: the dictionary object is fixed by its type.
			throw new InvalidOperationException("Not allowed to delete dictionary object.");
		}

		/// <summary>Определяет существует ли объект.</summary>
		/// <param name="objectRef">Объектная ссылка на существующий объект.</param>
		/// <param name="checkCache">
		/// Если задано значение true, ищет только в том персистентном хранилище, которое соответствует типу объекта.
		/// Если задано значение false, также выполняет поиск в других хранилищах.
		/// </param>
		public override bool ObjectExists(ObjectRef<T> objectRef, bool checkCache)
		{
			// The objectRef argument is ignored. Existence is checked by the type identifier,
			// since that is the dictionary's identity.
			return PersistentStore.ObjectExists(Mapping.ObjectTypeId, checkCache);
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданной идентифицирующей его объектной ссылке.
		/// Причём, хранилище свойств возвращается без обновления.
		/// </summary>
		/// <param name="objectRef">Объект.</param>
		protected override PropertyStore GetStore(ObjectRef<T> objectRef)
		{
			// The objectRef is ignored here too. Every store request resolves to the same
			// type-keyed record.
			return PersistentStore.GetObject(Mapping.ObjectTypeId, true);
		}

		/// <summary>Получает хранилище свойств объекта, соответствующего переданной идентифицирующей его объектной ссылке.</summary>
		/// <param name="objectRef">Объект.</param>
		/// <param name="refresh">Определяет, обновлена ли должна быть версия полученного объекта.</param>
		protected override PropertyStore GetStore(ObjectRef<T> objectRef, bool refresh)
		{
			// Only the refresh flag differs from the overload above. The reference still plays no
			// part.
			return PersistentStore.GetObject(Mapping.ObjectTypeId, refresh);
		}

		/// <summary>
		/// Получает хранилище свойств объекта, соответствующего переданному идентифицирующему объекту.
		/// Причём, хранилище свойств возвращается без обновления.
		/// </summary>
		/// <param name="objectInstance">Объект.</param>
		protected override PropertyStore GetStore(T objectInstance)
		{
			// Like the reference overload, this one passes true for refresh even though the
			// summary says no refresh.
			return PersistentStore.GetObject(Mapping.ObjectTypeId, true);
		}
	}
}
