/*
 * Keeps a dictionary keyed by GetKeyForItem alongside the base collection's own storage. AddItem,
 * RemoveItem and ClearItems update the base first and then the dictionary, and RemoveItem touches
 * the dictionary only when the base reports a removal. Lookups, membership tests, copying and
 * enumeration all read the dictionary through Items, which calls EnsureInitialized first.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.ObjectModel
{
	/// <summary>
	/// Represents a collection of <see cref="ObjectBase"/> items where each item is of a unique name.
	/// </summary>
	/// <typeparam name="TKey">The generic key parameter.</typeparam>
	/// <typeparam name="TValue">An <see cref="ObjectBase"/> item in the collection.</typeparam>
	public abstract class KeyedObjectCollection<TKey, TValue> : ObjectCollectionBase<TValue>
	   where TValue : ObjectBase
	{
		protected abstract TKey GetKeyForItem(TValue item);

		protected KeyedObjectCollection() {	}

		protected KeyedObjectCollection(ObjectCollectionInitializationData initialData) : base(initialData) {}

		#region Items

		private Dictionary<TKey, TValue> items;

		protected Dictionary<TKey, TValue> Items
		{
			get
			{
				EnsureInitialized();
				return items;
			}
		}

		public TValue this[TKey key]
		{
			get { return Items[key]; }
		}

		#endregion

		#region Public methods

		public bool Contains(TValue item)
		{
			// Scans all values linearly, unlike ContainsKey.
			return Items.ContainsValue(item);
		}

		public bool ContainsKey(TKey key)
		{
			return Items.ContainsKey(key);
		}

		public void Add(TValue item)
		{
			AddItem(item);
		}

		public bool Remove(TValue item)
		{
			return RemoveItem(item);
		}

		public bool Remove(TKey key)
		{
			TValue item;

			if (Items.TryGetValue(key, out item))
			{
				RemoveItem(item);

				return true;
			}
			else
			{
				return false;
			}
		}

		public void Clear()
		{
			ClearItems();
		}

		public void CopyTo(TValue[] array, int arrayIndex)
		{
			Items.Values.CopyTo(array, arrayIndex);
		}

		public override IEnumerator<TValue> GetEnumerator()
		{
			// Items come out in the dictionary's value order, which Dictionary does not tie to
			// insertion order.
			return Items.Values.GetEnumerator();
		}

		#endregion

		#region Non-public methods

		protected override void AddItem(TValue item)
		{
			base.AddItem(item);
			// Dictionary.Add throws ArgumentException when another item already maps to the same
			// key.
			Items.Add(GetKeyForItem(item), item);
		}

		protected override bool RemoveItem(TValue item)
		{
			if (base.RemoveItem(item))
			{
				Items.Remove(GetKeyForItem(item));
				return true;
			}
			else
			{
				return false;
			}
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			Items.Clear();
		}

		protected override int CreateCollection(IEnumerable<TValue> items)
		{
			// Builds a fresh dictionary from the initial items and returns its count; a null
			// sequence gives an empty dictionary and 0.
			this.items = new Dictionary<TKey, TValue>();

			if (items != null)
			{
				foreach (TValue item in items)
				{
					this.items.Add(GetKeyForItem(item), item);
				}
			}

			return this.items.Count;
		}

		#endregion
	}
}
