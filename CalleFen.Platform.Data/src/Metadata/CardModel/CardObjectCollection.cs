namespace CalleFen.Platform.Data.Metadata.CardModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Generic collection of CardObjects
    /// </summary>
    /// <typeparam name="T">The type of objects stored in the collection</typeparam>
    public class CardObjectCollection<T> : Collection<T> where T : CardObject
    {
        /// <summary>
        /// Owner given to every item on insert; it is the collection's owner, not the collection
        /// itself.
        /// </summary>
        private readonly CardObject parent;

        /// <summary>
        /// Initializes a new instance of the CardObjectCollection&lt;T&gt; class.
        /// </summary>
        /// <param name="parent">The parent CardObject</param>
        public CardObjectCollection(CardObject parent)
            : base()
        {
            if (parent == null)
            {
                throw Error.ArgumentNull("parent");
            }

            this.parent = parent;
        }

        /// <summary>
        /// Gets the parent CardObject
        /// </summary>
        public CardObject Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>Executes the specified visitor across all items in the collection.</summary>
        /// <param name="visitor">Visitor to execute</param>
        /// <exception cref="System.ArgumentNullException">Throws if <paramref name="visitor"/> is null.</exception>
        public void Accept(CardObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // Items are visited in collection order; any item's Accept that throws stops the
            // remaining ones.
            foreach (CardObject obj in this.Items)
            {
                obj.Accept(visitor);
            }
        }

        /// <summary>
        /// Each item goes through Add and so through InsertItem; if one item fails the parent
        /// check, items added before it stay in the collection.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw Error.ArgumentNull("items");
            }

            foreach (T item in items)
            {
                base.Add(item);
            }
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
            // An item may belong to only one owner, and adding it twice to this collection fails
            // too, since the first add set its parent.
            if (item.Parent != null)
            {
                throw MetdataError.ItemAlreadyHaveParent("item", item);
            }

            base.InsertItem(index, item);
            // Parent is set after the base insert, so a failed insert leaves the item unowned.
            item.Parent = this.Parent;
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
            // The replacement must be unowned; the check comes before the old item is touched.
            if (item.Parent != null)
            {
                throw MetdataError.ItemAlreadyHaveParent("item", item);
            }

            T oldItem = this.Items[index];
            base.SetItem(index, item);
            // The replaced item is detached, so it can be added elsewhere.
            oldItem.Parent = null;
            item.Parent = this.Parent;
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
            // Detaching before removal lets the item be added to another collection later.
            item.Parent = null;
            base.RemoveItem(index);
        }

        /// <summary>
        /// Removes all elements from the Collection&lt;T&gt;.
        /// </summary>
        protected override void ClearItems()
        {
            // Every item is released before clearing so none keeps a parent after leaving the
            // collection.
            foreach (CardObject item in this.Items)
            {
                item.Parent = null;
            }

            base.ClearItems();
        }
    }
}
