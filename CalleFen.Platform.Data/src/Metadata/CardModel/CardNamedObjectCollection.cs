namespace CalleFen.Platform.Data.Metadata.CardModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Collection for CardNamedObjects with ability to select item by its keyed Id
    /// </summary>
    /// <typeparam name="T">The type of objects stored in the collection</typeparam>
    public class CardNamedObjectCollection<T> : CardObjectCollection<T> where T : CardNamedObject
    {
        /// <summary>
        /// Index by Id kept next to the list; every change to the list updates it.
        /// </summary>
        private readonly Dictionary<Guid, T> keyedItems;

        public CardNamedObjectCollection(CardObject parent)
            : base(parent)
        {
            this.keyedItems = new Dictionary<Guid, T>();
        }

        public T this[Guid id]
        {
            get
            {
                // An unknown Id throws KeyNotFoundException; use TryGetValue or Contains to check
                // first.
                return this.keyedItems[id];
            }
        }

        public bool TryGetValue(Guid id, out T item)
        {
            return this.keyedItems.TryGetValue(id, out item);
        }

        public bool Contains(Guid id)
        {
            return this.keyedItems.ContainsKey(id);
        }

        public bool Remove(Guid id)
        {
            T item;
            // Removal by Id goes through Remove(item), so parent detachment and index cleanup
            // happen in RemoveItem.
            return this.keyedItems.TryGetValue(id, out item) && this.Remove(item);
        }

        /// <summary>
        /// Inserts an element into the Collection&lt;T&gt; at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which item should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert.
        /// </param>
        /// <exception cref="System.ArgumentException">Throws if <paramref name="item"/> assigned to another parent.</exception>
        protected override void InsertItem(int index, T item)
        {
            // A duplicate Id is rejected before anything changes. Base insert comes next, so the
            // parent check runs before indexing.
            if (this.keyedItems.ContainsKey(item.Id))
            {
                throw new ArgumentException("An item with the same Id already exists in the collection.", "item");
            }

            base.InsertItem(index, item);
            this.keyedItems.Add(item.Id, item);
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to replace.
        /// </param>
        /// <param name="item">
        /// The new value for the element at the specified index.
        /// </param>
        /// <exception cref="System.ArgumentException">Throws if <paramref name="item"/> assigned to another parent.</exception>
        protected override void SetItem(int index, T item)
        {
            // The old item is read before replacement so its Id can be dropped from the index.
            T oldItem = this.Items[index];
            T existing;
            if (this.keyedItems.TryGetValue(item.Id, out existing) && !ReferenceEquals(existing, oldItem))
            {
                throw new ArgumentException("An item with the same Id already exists in the collection.", "item");
            }

            base.SetItem(index, item);
            this.keyedItems.Remove(oldItem.Id);
            // Indexer assignment rather than Add, so replacing an item with one of the same Id
            // does not throw.
            this.keyedItems[item.Id] = item;
        }

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to remove.
        /// </param>
        protected override void RemoveItem(int index)
        {
            T item = this.Items[index];
            // Id is taken before removal because the base call drops the item from Items.
            base.RemoveItem(index);
            this.keyedItems.Remove(item.Id);
        }

        /// <summary>
        /// Removes all elements from the Collection&lt;T&gt;.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            this.keyedItems.Clear();
        }
    }
}
