/*
 * Keeps a lazily loaded list of setting objects, each wrapping one child group of a groups
 * collection, and turns list edits back into changes to that collection. Every list member first
 * calls EnsureInitialized, so the first access of any kind runs Deserialize, which builds one item
 * per group. Removals only record the removed item; the group itself leaves the collection when
 * Serialize runs, which then serializes each remaining item. AddNew is the one member here that
 * both creates a group and adds it to the collection.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;

	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;

	/// <summary>
	/// Lets component-model tools such as a property grid treat the instance as a collection.
	/// </summary>
	[TypeConverter(typeof(CollectionConverter))]
	public class PropertyObjectCollection<T> : IList<T>, IList
		where T : PropertyObject
	{
		/// <summary>
		/// Read by Deserialize to build the items and shrunk by Serialize when deletions are
		/// applied.
		/// </summary>
		private KindsCardExtendedSettingGroupCollection groups;
		/// <summary>
		/// False until Deserialize first runs; EnsureInitialized tests it.
		/// </summary>
		private bool initialized = false;
		private Collection<T> items;
		/// <summary>
		/// Items removed since the last Serialize, whose groups are still in the groups collection
		/// until then.
		/// </summary>
		private List<T> deletedItems;

		public PropertyObjectCollection(KindsCardExtendedSettingGroupCollection groups)
		{
			// A null collection is refused here, so later members use it without checks.
			if (groups == null)
			{
				throw CalleFen.Platform.Error.ArgumentNull("groups");
			}

			this.items = new Collection<T>();
			this.deletedItems = new List<T>();
			this.groups = groups;
		}

		/// <summary>
		/// Gives derived collections the same groups collection.
		/// </summary>
		protected KindsCardExtendedSettingGroupCollection Groups
		{
			get { return this.groups; }
		}

		/// <summary>
		/// Does not load first: on an instance never touched, both lists are empty and nothing
		/// happens. Deletions are applied before the remaining items serialize into their groups.
		/// </summary>
		public virtual void Serialize()
		{
			foreach (T item in this.deletedItems)
			{
				this.groups.Remove(item.Group);
			}

			// Emptied so a later Serialize does not try to remove the same groups again.
			this.deletedItems.Clear();

			foreach (T item in this.items)
			{
				item.Serialize();
			}
		}

		/// <summary>
		/// Rebuilds the list from the groups as they are now, so values changed on the old items
		/// but not yet serialized are lost.
		/// </summary>
		public virtual void Deserialize()
		{
			// The flag is set before Add runs. It calls EnsureInitialized, which
			// would otherwise call Deserialize again and recurse without end.
			lock (this)
			{
				this.initialized = true;
				// The inner lists are emptied directly, so no group is recorded for removal. Each
				// group is loaded again below.
				this.items.Clear();
				this.deletedItems.Clear();

				foreach (KindsCardExtendedSettingGroup group in this.groups)
				{
					// Each new instance reads its values from its group before it joins the list.
					T propertyObject = this.CreateInstance(group);
					propertyObject.Deserialize();

					this.Add(propertyObject);
				}
			}
		}

		/// <summary>
		/// Creates a group whose name is a new GUID in the braced format, adds it to the
		/// collection, and wraps it in a new item.
		/// </summary>
		public virtual T AddNew()
		{
			KindsCardExtendedSettingGroup group = new KindsCardExtendedSettingGroup()
			{
				Name = Guid.NewGuid().ToString("B")
			};

			// Must come before the group is added: loading afterwards would let Deserialize build
			// an item for the new group, and the Add below would append a second one.
			this.EnsureInitialized();
			this.groups.Add(group);
			// Needs a constructor of T taking just the group, public or not.
			T result = (T)Activator.CreateInstance(typeof(T), BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[1] { group }, System.Globalization.CultureInfo.CurrentCulture);
			this.Add(result);

			return result;
		}

		/// <summary>
		/// Only records the item at index as deleted; the caller takes it out of the list
		/// afterwards. A negative index, which IndexOf gives for an absent item, records nothing.
		/// </summary>
		protected void RemoveItem(int index)
		{
			if (index < 0)
			{
				return;
			}

			this.deletedItems.Add(this[index]);
		}

		/// <summary>
		/// Records every current item as deleted; Clear empties the list only after this.
		/// </summary>
		protected void ClearItems()
		{
			foreach (T item in this.items)
			{
				this.deletedItems.Add(item);
			}
		}

		protected virtual void EnsureInitialized()
		{
			if (!this.initialized)
			{
				this.Deserialize();
			}
		}

		/// <summary>
		/// Rejects a null group, then builds T through a constructor taking only that group.
		/// </summary>
		protected virtual T CreateInstance(KindsCardExtendedSettingGroup group)
		{
			if (group == null)
			{
				throw new ArgumentNullException("group");
			}

			return (T)Activator.CreateInstance(typeof(T), BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[1] { group }, System.Globalization.CultureInfo.InvariantCulture);
		}

		#region IList<T> Members

		/// <summary>
		/// Appends the item as it is; unlike AddNew, no group is added to the collection.
		/// </summary>
		public void Add(T item)
		{
			this.EnsureInitialized();
			this.items.Add(item);
		}

		public void Clear()
		{
			this.EnsureInitialized();
			// Must run before the list is emptied, or nothing would be left to record.
			this.ClearItems();

			this.items.Clear();
		}

		public bool Contains(T item)
		{
			this.EnsureInitialized();

			return this.items.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.EnsureInitialized();
			this.items.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get
			{
				this.EnsureInitialized();
				return this.items.Count;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				this.EnsureInitialized();
				return ((IList<T>)this.items).IsReadOnly;
			}
		}

		public bool Remove(T item)
		{
			this.EnsureInitialized();
			// The index is found before removal; for an absent item it is -1, so nothing is
			// recorded and Remove returns false.
			this.RemoveItem(this.items.IndexOf(item));

			return this.items.Remove(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			this.EnsureInitialized();

			return this.items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			this.EnsureInitialized();

			return this.items.GetEnumerator();
		}

		public void CopyTo(Array array, int index)
		{
			this.EnsureInitialized();
			((ICollection)this.items).CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get
			{
				this.EnsureInitialized();
				return ((ICollection)this.items).IsSynchronized;
			}
		}

		public object SyncRoot
		{
			get
			{
				this.EnsureInitialized();
				return ((ICollection)this.items).SyncRoot;
			}
		}

		public int IndexOf(T item)
		{
			this.EnsureInitialized();

			return this.items.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			this.EnsureInitialized();
			this.items.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			this.EnsureInitialized();
			// Recorded first because RemoveItem reads the item at index; an index past the end
			// throws there before the list changes.
			this.RemoveItem(index);

			this.items.RemoveAt(index);
		}

		public T this[int index]
		{
			get
			{
				this.EnsureInitialized();
				return this.items[index];
			}
			set
			{
				this.EnsureInitialized();
				this.items[index] = value;
			}
		}

		public int Add(object value)
		{
			this.EnsureInitialized();
			return ((IList)this.items).Add(value);
		}

		public bool Contains(object value)
		{
			this.EnsureInitialized();

			return ((IList)this.items).Contains(value);
		}

		public int IndexOf(object value)
		{
			this.EnsureInitialized();

			return ((IList)this.items).IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			this.EnsureInitialized();
			((IList)this.items).Insert(index, value);
		}

		public bool IsFixedSize
		{
			get
			{
				this.EnsureInitialized();
				return ((IList)this.items).IsFixedSize;
			}
		}

		public void Remove(object value)
		{
			this.EnsureInitialized();
			// Same order as Remove(T): record by index, then remove.
			this.RemoveItem(((IList)this.items).IndexOf(value));

			((IList)this.items).Remove(value);
		}

		object IList.this[int index]
		{
			get
			{
				this.EnsureInitialized();
				return ((IList)this.items)[index];
			}
			set
			{
				this.EnsureInitialized();
				((IList)this.items)[index] = value;
			}
		}

		#endregion
	}
}
