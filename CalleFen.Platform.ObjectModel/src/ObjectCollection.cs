#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
#endregion

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Представляет сгенерированную коллекцию объектов.
	/// </summary>
	/// <typeparam name="T">Тип объектов в коллекции.</typeparam>
	public class ObjectCollection<T> : ObjectCollectionBase<T>, IHackedCollection, IList<T>, IList where T : ObjectBase
	{
		private List<T> _items;
		/// <summary>
		/// Set before calling base.RemoveItem. Whichever of RemoveItem or the overridden
		/// OnCollectionChanged runs first takes the item out of _items and clears the flag, so the
		/// item is removed exactly once.
		/// </summary>
		private bool _needRemoveItem;

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectCollection{T}"/> class.
		/// </summary>
		public ObjectCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectCollection{T}"/> class.
		/// </summary>
		public ObjectCollection(ObjectCollectionInitializationData initialData)
			: base(initialData)
		{
		}

		/// <summary>
		/// List of objects
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		protected IList<T> Items
		{
			get
			{
				EnsureInitialized();
				return _items;
			}
		}

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index" /> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1" />.</exception>
		/// <exception cref="System.NotSupportedException">The property is set and the <see cref="T:System.Collections.Generic.IList`1" /> is read-only.</exception>
		public T this[int index]
		{
			get { return Items[index]; }
			set { Items[index] = value; }
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Determines whether the <see cref="T:System.Collections.Generic.ICollection`1" /> contains a specific value.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
		/// <returns>
		/// true if <paramref name="item" /> is found in the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false.
		/// </returns>
		public bool Contains(T item)
		{
			return Items.Contains(item);
		}

		/// <summary>
		/// Adds an <see cref="T:System.Collections.Generic.ICollection`1" /> object to the end of the <see cref="T:System.Collections.Generic.ICollection`1" />.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="P:System.Collections.Generic.ICollection`1.IsReadOnly" /> property of the <see cref="T:System.Collections.Generic.ICollection`1" /> is true. </exception>
		public void Add(T item)
		{
			this.AddItem(item);
		}

		/// <summary>
		/// Adds a range of <see cref="T:CalleFen.Platform.ObjectModel.ObjectCollection`1" /> objects to the end of the <see cref="T:CalleFen.Platform.ObjectModel.ObjectCollection`1" />.
		/// </summary>
		/// <param name="items">The collection of object to add to the <see cref="T:CalleFen.Platform.ObjectModel.ObjectCollection`1" />.</param>
		public void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
				Add(item);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.Generic.ICollection`1" />.
		/// </summary>
		/// <param name="item">The object to remove from the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
		/// <returns>
		/// true if <paramref name="item" /> was successfully removed from the <see cref="T:System.Collections.Generic.ICollection`1" />; otherwise, false. This method also returns false if <paramref name="item" /> is not found in the original <see cref="T:System.Collections.Generic.ICollection`1" />.
		/// </returns>
		/// <exception cref="T:System.NotSupportedException">The <see cref="P:System.Collections.Generic.ICollection`1.IsReadOnly" /> property of the <see cref="T:System.Collections.Generic.ICollection`1" /> is true. </exception>
		public bool Remove(T item)
		{
			return this.RemoveItem(item);
		}

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.Generic.IList`1" />.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="T:System.Collections.Generic.IList`1" />.</param>
		/// <returns>
		/// The index of <paramref name="item" /> if found in the list; otherwise, -1.
		/// </returns>
		public int IndexOf(T item)
		{
			return Items.IndexOf(item);
		}

		/// <summary>
		/// Inserts an item to the <see cref="T:System.Collections.Generic.IList`1" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item" /> should be inserted.</param>
		/// <param name="item">The object to insert into the <see cref="T:System.Collections.Generic.IList`1" />.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index" /> is not a valid index in the <see cref="T:System.Collections.Generic.IList`1" />.</exception>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.IList`1" /> is read-only.</exception>
		public void Insert(int index, T item)
		{
			// The item is inserted into the list before base.AddItem parents, tracks, counts and
			// announces it, so OnCollectionChanged can find the item's index.
			if (CheckIfCanAdd(item))
			{
				Items.Insert(index, item);
				base.AddItem(item);
			}
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		public void RemoveAt(int index)
		{
			var item = Items[index];
			this.RemoveItem(item);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void Clear()
		{
			ClearItems();
		}

		/// <summary>
		/// Copies the items to an array, starting at the specified index.
		/// </summary>
		public void CopyTo(T[] array, int arrayIndex)
		{
			Items.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
		/// </returns>
		public override IEnumerator<T> GetEnumerator()
		{
			return Items.GetEnumerator();
		}

		/// <summary>
		/// Converts the collection to an array
		/// </summary>
		/// <returns>
		/// Converted array
		/// </returns>
		public T[] ToArray()
		{
			EnsureInitialized();
			return _items.ToArray();
		}

		/// <summary>
		/// Adds an item and invokes collection changed event
		/// </summary>
		/// <param name="item">Object to add</param>
		protected override void AddItem(T item)
		{
			if (CheckIfCanAdd(item))
			{
				this.Items.Add(item);
				// The item is added to the list before base.AddItem raises the event, so
				// OnCollectionChanged can find the item's index.
				base.AddItem(item);
			}
		}

		/// <summary>
		/// Removes the specified item and invokes collection changed event
		/// </summary>
		/// <param name="item">Object to remove</param>
		/// <returns>
		///  <c>true</c> if object successfully removed; otherwise, <c>false</c>.
		/// </returns>
		protected override bool RemoveItem(T item)
		{
			if (CheckIfCanRemove(item))
			{
				_needRemoveItem = true;
				base.RemoveItem(item);
				if (_needRemoveItem)
				{
					Items.Remove(item);
					_needRemoveItem = false;
				}
				return true;
			}

			return false;
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// The base raises Add and Remove events without an index; they are re-created here
			// with the item's position in _items.
			if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex < 0 && e.NewItems != null && e.NewItems.Count > 0)
			{
				e = new NotifyCollectionChangedEventArgs(e.Action, e.NewItems, this.Items.IndexOf((T)e.NewItems[0]));
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex < 0 && e.OldItems != null && e.OldItems.Count > 0)
			{
				e = new NotifyCollectionChangedEventArgs(e.Action, e.OldItems, this.Items.IndexOf((T)e.OldItems[0]));
				// The index is taken while the item is still in the list; only after that is the
				// item removed, so the Remove event carries its former position.
				if (_needRemoveItem)
				{
					Items.Remove((T)e.OldItems[0]);
					_needRemoveItem = false;
				}
			}

			base.OnCollectionChanged(e);
		}

		internal void AddWithoutTracking(T item)
		{
			if (CheckIfCanAdd(item))
			{
				// Before the collection is loaded, the item is only parented. It is expected to
				// arrive with the loaded items, and the item count is not touched.
				if (IsInitialized)
				{
					Items.Add(item);
					base.AddItemWithoutTracking(item);
				}
				else
				{
					// Item doesn't contained in underlying collection yet. It also will be
					// invisible in tracking service
					ObjectHelper.SetObjectParent(item, this);
				}
			}
		}

		internal bool RemoveWithoutTracking(T item)
		{
			if (CheckIfCanRemove(item))
			{
				if (IsInitialized)
				{
					Items.Remove(item);
					base.RemoveItemWithoutTracking(item);
				}
				else
				{
					ObjectHelper.SetObjectParent(item, null);
				}

				return true;
			}

			return false;
		}


		void IHackedCollection.AddWithoutTracking(ObjectBase item)
		{
			AddWithoutTracking((T)item);
		}

		bool IHackedCollection.RemoveWithoutTracking(ObjectBase item)
		{
			return RemoveWithoutTracking((T)item);
		}

		/// <summary>
		/// Clears the collection items.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			Items.Clear();
		}

		/// <summary>
		/// Creates the underlying collection
		/// </summary>
		protected override int CreateCollection(IEnumerable<T> items)
		{
			// The returned count becomes the base's count and marks the collection as initialized.
			_items = items != null ? new List<T>(items) : new List<T>();
			return _items.Count;
		}

		int IList.Add(object value)
		{
			int result = -1;
			if (CheckIfCanAdd((T)value))
			{
				// Unlike Add(T), this path calls base.AddItem directly, so CheckIfCanAdd runs
				// twice; the second check sees the item before it has a parent.
				result = ((IList)Items).Add(value);
				base.AddItem((T)value);
			}

			return result;
		}

		void IList.Clear()
		{
			ClearItems();
		}

		bool IList.Contains(object value)
		{
			return ((IList)Items).Contains(value);
		}

		int IList.IndexOf(object value)
		{
			return ((IList)Items).IndexOf(value);
		}

		/// <summary>
		/// Inserts through Insert(int, T), which parents, tracks, counts and announces the item.
		/// </summary>
		void IList.Insert(int index, object value)
		{
			Insert(index, (T)value);
		}

		bool IList.IsFixedSize
		{
			get { return ((IList)Items).IsFixedSize; }
		}

		bool IList.IsReadOnly
		{
			get { return ((IList)Items).IsReadOnly; }
		}

		void IList.Remove(object value)
		{
			if (CheckIfCanRemove((T)value))
			{
				((IList)Items).Remove(value);
				base.RemoveItem((T)value);
			}
		}

		/// <summary>
		/// This IList path changes the list without tracking, parenting, a count update or a
		/// notification.
		/// </summary>
		void IList.RemoveAt(int index)
		{
			((IList)Items).RemoveAt(index);
		}

		object IList.this[int index]
		{
			get { return ((IList)Items)[index]; }
			set { ((IList)Items)[index] = value; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((IList)Items).CopyTo(array, index);
		}

		int ICollection.Count
		{
			get { return ((IList)Items).Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return ((IList)Items).IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return ((IList)Items).SyncRoot; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
