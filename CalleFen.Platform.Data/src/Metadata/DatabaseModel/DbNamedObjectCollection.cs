using System;
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary>
    /// Представляет коллекцию именованных объектов базы данных.
    /// <seealso cref="DbObjectCollection&lt;T&gt;"/>
    /// </summary>
    public class DbNamedObjectCollection<T> : DbObjectCollection<T> where T : DbNamedObject
    {
        private readonly Dictionary<string, T> keyedItems;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DbNamedObjectCollection&lt;T&gt;"/>
        /// </summary>
        /// <param name="parent">Родительский объект.</param>
        public DbNamedObjectCollection(DbObject parent)
            : base(parent)
        {
            // Lookups by name ignore letter case, so "Id" and "ID" are the same key.
            this.keyedItems = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Получает значение объекта по указанному имени.
        /// </summary>
        /// <value>Объект, полученный по указанному имени.</value>
        public T this[string name]
        {
            get
            {
                if (name == null)
                    throw Error.ArgumentNull("name");

                // An unknown name throws KeyNotFoundException. Use TryGetValue or Contains to
                // check first.
                return keyedItems[name];
            }
        }

        /// <summary>
        /// Определяет, содержит ли <see cref="DbNamedObjectCollection&lt;T&gt;"/> указанное имя объекта.
        /// </summary>
        /// <param name="name">Имя объекта для проверки содержимого.</param>
        public bool TryGetValue(string name, out T item)
        {
            if (name == null)
                throw Error.ArgumentNull("name");

            return keyedItems.TryGetValue(name, out item);
        }

        /// <summary>
        /// Определяет, содержит ли <see cref="DbNamedObjectCollection&lt;T&gt;"/> указанное имя объекта.
        /// </summary>
        /// <param name="name">Имя объекта для проверки содержимого.</param>
        public bool Contains(string name)
        {
            if (name == null)
                throw Error.ArgumentNull("name");

            return keyedItems.ContainsKey(name);
        }

        /// <summary>
        /// Удаляет из коллекции объект по указанному имени.
        /// </summary>
        /// <param name="name">Имя удаляемого объекта.</param>
        /// <returns>Значение <see langword="true">true</see>, если удаление осуществлено успешно, иначе <see langword="false">false</see>.</returns>
        public bool Remove(string name)
        {
            if (name == null)
                throw Error.ArgumentNull("name");

            T item;
            // The && stops at an unknown name and returns false without touching the list.
            // Otherwise the item is removed through the list, which also clears its name entry and
            // its Parent.
            return keyedItems.TryGetValue(name, out item) && this.Remove(item);
        }

        /// <summary>
        /// Вставляет элемент в указанный индекс коллекции.
        /// </summary>
        /// <param name="index">Индекс, по которому следует вставить элемент.</param>
        /// <param name="item">Объект для вставки.</param>
        protected override void InsertItem(int index, T item)
        {
            // The base call runs first, so an item that already has a parent is rejected before
            // the name index changes. A name already present, ignoring case, makes Dictionary.Add
            // throw.
            base.InsertItem(index, item);
            try
            {
                this.keyedItems.Add(item.Name, item);
            }
            catch
            {
                base.RemoveItem(index);
                throw;
            }
        }

        /// <summary>
        /// Устанавливает значение элемента по указанному индексу.
        /// </summary>
        /// <param name="index">Индекс для установки значения.</param>
        /// <param name="item">Задаваемое значение.</param>
        protected override void SetItem(int index, T item)
        {
            // The old item is captured before it is replaced, because its name is needed to drop
            // its index entry.
            T oldItem = Items[index];
            T existing;
            if (this.keyedItems.TryGetValue(item.Name, out existing) && !ReferenceEquals(existing, oldItem))
                throw new ArgumentException("An item with the same name already exists in the collection.", "item");
            base.SetItem(index, item);
            // The old name is removed before the new one is written, so a replacement with the
            // same name, or one differing only in case, keeps exactly one entry.
            this.keyedItems.Remove(oldItem.Name);
            this.keyedItems[item.Name] = item;
        }

        /// <summary>
        /// Удаляет из коллекции объект по указанному индексу.
        /// </summary>
        /// <param name="index">Индекс удаляемого объекта.</param>
        protected override void RemoveItem(int index)
        {
            // The item is read before removal, because its name is needed to update the index.
            T item = Items[index];
            base.RemoveItem(index);
            this.keyedItems.Remove(item.Name);
        }

        /// <summary>
        /// Удаляет все объекты коллекции.
        /// </summary>
        protected override void ClearItems()
        {
            // The base call clears every Parent link, then the name index is emptied so it matches
            // the empty list.
            base.ClearItems();
            this.keyedItems.Clear();
        }
    }
}
