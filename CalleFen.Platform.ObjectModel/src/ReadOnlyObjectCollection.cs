using System;
using System.Collections;
using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Базовый класс для реализации read-only коллекций объектов модели.
	/// </summary>
	/// <typeparam name="T">Тип объектов модели, находящихся в коллекции.</typeparam>
	public abstract class ReadOnlyObjectCollection<T> : ObjectCollectionBase<T>, ICollection<T> where T : ObjectBase
	{
		/// <summary>
		/// Filled only by CreateCollection; read through Items so it is initialized first.
		/// </summary>
		private List<T> items;

		/// <summary>
		/// Создает экземпляр класса <see cref="ReadOnlyObjectCollection{T}"/>.
		/// </summary>
		protected ReadOnlyObjectCollection()
		{
		}

		/// <summary>
		/// Создает экземпляр класса <see cref="ReadOnlyObjectCollection{T}"/>.
		/// </summary>
		/// <param name="initialData">Сведения о инициализации коллекции.<see cref="ObjectCollectionInitializationData"/>.</param>
		protected ReadOnlyObjectCollection(ObjectCollectionInitializationData initialData) : base(initialData)
		{
		}

		/// <summary>
		/// Коллекция объектов.
		/// </summary>
		protected IList<T> Items
		{
			// EnsureInitialized is expected to call CreateCollection, so items is set before it is
			// returned.
			get
			{
				EnsureInitialized();
				return items;
			}
		}

		/// <summary>
		/// Доступ к элементу коллекции по его индексу.
		/// </summary>
		/// <param name="index">Индекс элемента.</param>
		/// <returns>Требуемый элемент.</returns>
		public T this[int index]
		{
			get { return Items[index]; }
		}

		// ICollection Members

		bool ICollection<T>.IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Every mutating member throws, both the explicit ICollection members and the base class
		/// overrides.
		/// </summary>
		void ICollection<T>.Add(T item)
		{
			throw OMError.CollectionReadOnly();
		}

		bool ICollection<T>.Remove(T item)
		{
			throw OMError.CollectionReadOnly();
		}

		void ICollection<T>.Clear()
		{
			throw OMError.CollectionReadOnly();
		}

		/// <summary>
		/// Указывает, содержит ли коллекция определенный элемент.
		/// </summary>
		/// <param name="item">Элемент, проверяемый на присутствие в коллекции.</param>
		/// <returns>Значение <see langword="true"/>, если элемент обнаружен в коллекции; в противном случае — значение <see langword="false"/>.</returns>
		public bool Contains(T item)
		{
			return Items.Contains(item);
		}

		/// <summary>
		/// Копирует элементы коллекции в массив объектов модели, начиная с указанного элемента массива.
		/// </summary>
		/// <param name="array">Массив объектов, в который копируются элементы коллекции. Индексация должна начинаться с нуля (нижняя граница).</param>
		/// <param name="arrayIndex">Элемент массива, начиная с которого копируются скопированные элементы.</param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			Items.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Возвращает перечислитель, который выполняет итерацию по элементам коллекции.
		/// </summary>
		/// <returns>Объект <see cref="IEnumerator{T}"/>, который может выполнять итерацию по коллекции.</returns>
		public override IEnumerator<T> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		protected override void AddItem(T item)
		{
			throw OMError.CollectionReadOnly();
		}

		protected override bool RemoveItem(T item)
		{
			throw OMError.CollectionReadOnly();
		}

		protected override void ClearItems()
		{
			throw OMError.CollectionReadOnly();
		}

		/// <summary>
		/// A null source gives an empty list; the source is copied, so later changes to it do not
		/// reach the collection. Returns the item count.
		/// </summary>
		protected override int CreateCollection(IEnumerable<T> items)
		{
			if (items != null)
				this.items = new List<T>(items);
			else
				this.items = new List<T>();
			return this.items.Count;
		}
	}
}
