using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Represents collection of <see cref="ViewObject"/>-based objects.
    /// </summary>
    /// <typeparam name="T">Type of the collection items.</typeparam>
    public class ViewObjectCollection<T> : Collection<T>
        where T : ViewObject
    {
        /// <summary>
        /// The owner is given to every item added here as its Parent, so items point at the owning
        /// object, not at the collection.
        /// </summary>
        private readonly ViewObject parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewObjectCollection&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="parent">A parent object for this collection.</param>
        public ViewObjectCollection(ViewObject parent)
        {
            // A null parent would leave inserted items with a null Parent, and they could then be
            // added to another collection without error.
            if (parent == null)
                throw Error.ArgumentNull("parent");

            this.parent = parent;
        }

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        public ViewObject Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public void Accept(ViewObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            foreach (T item in this.Items)
                item.Accept(visitor);
        }

        /// <summary>
        /// Inserts into the set the elements of a specified array.
        /// </summary>
        /// <param name="items">The array of <see cref="ViewObject"/>-based objects.</param>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw Error.ArgumentNull("items");

            foreach (T item in items)
                this.Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            // An item may belong to one owner only. Moving an item requires removing it first,
            // which resets its Parent to null.
            if (item.Parent != null)
                throw MetdataError.ItemAlreadyHaveParent("item", item);

            base.InsertItem(index, item);
            // Parent is assigned only after the base insert succeeds, so a failing insert (for
            // example an index out of range) leaves the item unowned.
            item.Parent = this.Parent;
        }

        protected override void SetItem(int index, T item)
        {
            // Replacing an item detaches the displaced item, so it can be reinserted elsewhere.
            if (item.Parent != null)
                throw MetdataError.ItemAlreadyHaveParent("item", item);

            T oldItem = this.Items[index];
            base.SetItem(index, item);
            oldItem.Parent = null;
            item.Parent = this.Parent;
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal, since afterwards the index no longer
            // refers to it.
            T item = this.Items[index];
            item.Parent = null;

            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Every item is released before clearing so that the items can be added to another
            // collection later.
            foreach (T item in this.Items)
                item.Parent = null;

            base.ClearItems();
        }
    }
}
