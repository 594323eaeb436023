using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary>
    /// Представляет коллекцию объектов, находящихся в одном родительском узле.
    /// </summary>
    /// <typeparam name="T">Тип объекта, для которого создается коллекция.</typeparam>
    [DebuggerDisplay("Count = {Count}")]
    public class DbObjectCollection<T> : Collection<T> where T : DbObject
    {
        /// <summary>
        /// Every item in this collection has this object as its Parent, and an item outside any
        /// collection has a null Parent.
        /// </summary>
        private readonly DbObject parent;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DbObjectCollection&lt;T&gt;"/>.
        /// </summary>
        /// <param name="parent">Родительский объект.</param>
        public DbObjectCollection(DbObject parent)
        {
            if (parent == null)
                throw Error.ArgumentNull("parent");

            this.parent = parent;
        }

        /// <summary>
        /// Возвращает родительский объект коллекции.
        /// </summary>
        /// <value>Родительский объект коллекции.</value>
        public DbObject Parent { get { return parent; } }

        /// <summary>
        /// Выполняет обход всех объектов коллекции в соответствии с реализацией паттерна "Посетитель".
        /// </summary>
        /// <param name="visitor"><see cref="DbObjectVisitor"/>, содержащий реализацию паттерна "Посетитель".</param>
        public void Accept(DbObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // Items are visited in collection order.
            foreach (T dbObject in this.Items)
            {
                dbObject.Accept(visitor);
            }
        }

        /// <summary>
        /// Добавляет список объектов <paramref name="items"/> в конец коллекции.
        /// </summary>
        /// <param name="items">Список объектов, которые следует добавить в коллекцию.</param>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw Error.ArgumentNull("items");

            // Items are added one by one, so if one item already has a parent, the items before it
            // stay added.
            foreach (T item in items)
                this.Add(item);
        }

        /// <summary>
        /// Объединяет элементы с двух коллекций для одного объекта.
        /// </summary>
        /// <param name="other">Коллекция, объединяемая с текущей.</param>
        public void Merge(DbObjectCollection <T> other)
        {
            if (other == null)
                throw Error.ArgumentNull("other");

            // Each item is taken from the front of other and removed before it is added. Removing
            // it clears its Parent, so the parent check in InsertItem lets it through. When the
            // loop ends, other is empty.
            while (other.Count > 0)
            {
                T item = other[0];
                other.Remove(item);
                this.Add(item);
            }
        }

        /// <summary>
        /// Вставляет элемент в указанный индекс коллекции.
        /// </summary>
        /// <param name="index">Индекс, по которому следует вставить элемент.</param>
        /// <param name="item">Объект для вставки.</param>
        protected override void InsertItem(int index, T item)
        {
            // An item that already belongs to a parent is rejected before the list changes. Moving
            // an item requires removing it from its old collection first.
            if (item.Parent != null)
                throw MetdataError.ItemAlreadyHaveParent("item", item);

            base.InsertItem(index, item);
            // Parent is set only after the base insert succeeds.
            item.Parent = Parent;
        }

        /// <summary>
        /// Устанавливает значение элемента по указанному индексу.
        /// </summary>
        /// <param name="index">Индекс для установки значения.</param>
        /// <param name="item">Задаваемое значение.</param>
        protected override void SetItem(int index, T item)
        {
            // The check runs before the old item is detached, so a rejected item leaves the slot
            // and its parent link unchanged. Putting an item back into its own slot also throws,
            // because its Parent is already set.
            if (item.Parent != null)
                throw MetdataError.ItemAlreadyHaveParent("item", item);

            T oldItem = Items[index];
            oldItem.Parent = null;

            base.SetItem(index, item);
            item.Parent = Parent;
        }

        /// <summary>
        /// Удаляет из коллекции объект по указанному индексу.
        /// </summary>
        /// <param name="index">Индекс удаляемого объекта.</param>
        protected override void RemoveItem(int index)
        {
            // The item is read before the base call, because after removal the index no longer
            // refers to it.
            T item = Items[index];
            item.Parent = null;

            base.RemoveItem(index);
        }

        /// <summary>
        /// Удаляет все объекты коллекции.
        /// </summary>
        protected override void ClearItems()
        {
            // Parents are cleared first, because after base.ClearItems the items can no longer be
            // reached.
            foreach (T item in Items)
            {
                item.Parent = null;
            }

            base.ClearItems();
        }
    }
}
