using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
	/// <summary>
	/// Представляет коллекцию объектов модели поиска.
	/// </summary>
	/// <typeparam name="T">Тип объекта модели поиска.</typeparam>
	/// <threadsafety static="true" instance="false"/>
	public class SearchObjectCollection<T> : Collection<T> where T : SearchObject
	{
		/// <summary>
		/// The owner is fixed at construction; every added item gets it as its Parent.
		/// </summary>
		private readonly SearchObject parent;

		/// <summary>
		/// Инициализирует новый экземпляр объекта <see cref="SearchObjectCollection{T}"/>, являющегося
		/// частью заданного объекта поиска.
		/// </summary>
		/// <param name="parent">Объект поиска, которому принадлежит данная коллекция.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="parent"/> имеет значение
		/// <b>null</b> в .NET, либо <b>Nothing</b> в Visual Basic .NET.</exception>
		public SearchObjectCollection(SearchObject parent)
		{
			if(parent == null)
				throw Error.ArgumentNull("parent");

			this.parent = parent;
		}

		/// <summary>
		/// Получает объект поиска, в состав которого входит данная коллекция.
		/// </summary>
		public SearchObject Parent
		{
			get { return parent; }
		}

		/// <summary>
		/// Передает интерфейсу <see cref="SearchObjectVisitor"/> объект, предоставляющий
		/// доступ к составу данного объекта.
		/// </summary>
		/// <param name="visitor">Объект <see cref="SearchObjectVisitor"/>, через который
		/// осуществляется доступ к данному объекту.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="visitor"/> не задан (равен
		/// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET).</exception>
		public void Accept(SearchObjectVisitor visitor)
		{
			if(visitor == null)
				throw Error.ArgumentNull("visitor");

			// Visits items in index order.
			foreach(T item in Items)
				item.Accept(visitor);
		}

		/// <summary>
		/// Добавляет элементы в конец коллекции.
		/// </summary>
		/// <param name="items">Элементы, добавляемые в коллекцию.</param>
		/// <exception cref="ArgumentNullException">Объект <paramref name="items"/> равен
		/// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET.</exception>
		/// <exception cref="InvalidOperationException">Один или более элементов уже принадлежат иной коллекции.</exception>
		public void AddRange(IEnumerable<T> items)
		{
			if(items == null)
				throw Error.ArgumentNull("items");

			// Items are added one at a time, so a failure partway leaves the earlier items already
			// added.
			foreach(T item in items)
				Add(item);
		}

		/// <summary>
		/// Вставляет элемент в коллекцию по указанному индексу.
		/// </summary>
		/// <param name="index">Нулевой индекс, с которого начинается вставка элемента.</param>
		/// <param name="item">Объект для вставки.</param>
		/// <exception cref="ArgumentOutOfRangeException">В параметре <paramref name="index"/>
		/// задано значение, вышедшее за границы коллекции.</exception>
		/// <exception cref="ArgumentNullException">Объект <paramref name="item"/> имеет значение
		/// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET.</exception>
		/// <exception cref="InvalidOperationException">Объект <paramref name="item"/> уже принадлежит иной коллекции.</exception>
		protected override void InsertItem(int index, T item)
		{
			// A null item fails here with NullReferenceException, because item.Parent is read
			// before any check.
			if(item.Parent != null)
				throw MetdataError.ItemAlreadyHaveParent("item", (object) item);

			// The base insert runs first, so Parent is only set once the insert has succeeded.
			base.InsertItem(index, item);
			item.Parent = this.Parent;
		}

		/// <summary>
		/// Заменяет элемент в коллекции по указанному индексу.
		/// </summary>
		/// <param name="index">Нулевой индекс, с которого начинается вставка элемента.</param>
		/// <param name="item">Объект для вставки.</param>
		/// <exception cref="ArgumentOutOfRangeException">В параметре <paramref name="index"/>
		/// задано значение, вышедшее за границы коллекции.</exception>
		/// <exception cref="ArgumentNullException">Объект <paramref name="item"/> имеет значение
		/// <b>null</b> в .NET, или <b>Nothing</b> в Visual Basic .NET.</exception>
		/// <exception cref="InvalidOperationException">Объект <paramref name="item"/> уже принадлежит иной коллекции.</exception>
		protected override void SetItem(int index, T item)
		{
			// Only the new item is checked; the item being replaced is detached, so it can be
			// added elsewhere.
			if(item.Parent != null)
				throw MetdataError.ItemAlreadyHaveParent("item", (object) item);

			T oldItem = this.Items[index];
			base.SetItem(index, item);
			oldItem.Parent = null;
			item.Parent = this.Parent;
		}

		/// <summary>
		/// Удаляет элемент, расположенный по указанному индексу.
		/// </summary>
		/// <param name="index">Нулевой индекс удаляемого элемента.</param>
		/// <exception cref="ArgumentOutOfRangeException">В параметре <paramref name="index"/>
		/// задано значение, вышедшее за границы коллекции.</exception>
		protected override void RemoveItem(int index)
		{
			// The parent is cleared before removal so the item can be added to another collection.
			T item = Items[index];
			item.Parent = null;

			base.RemoveItem(index);
		}

		/// <summary>
		/// Удаляет все элементы из коллекции.
		/// </summary>
		protected override void ClearItems()
		{
			// Parents are cleared before Clear empties the list.
			foreach(T item in Items)
				item.Parent = null;

			base.ClearItems();
		}
	}
}
