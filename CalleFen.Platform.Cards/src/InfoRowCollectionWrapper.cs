/*
 * Wraps a list of ViewInfoRow items so that callers reading through the indexer or the enumerator
 * get each row's native COM object rather than the managed wrapper. Every other list and
 * collection member passes straight through to the wrapped list. Because of this, Add, Contains,
 * IndexOf, Remove and CopyTo work with the stored ViewInfoRow items, while reads return the
 * converted native objects.
 */
namespace CalleFen.Platform.Cards
{
	#region CalleFen using statements

	using System;
	using System.Collections;

	#region Private using statements

	using ObjectManager;
	using ObjectManager.SystemCards;

	#endregion

	#endregion

	public class InfoRowCollectionWrapper : IList
	{
		/// <summary>
		/// The wrapped list. Its items are cast to ViewInfoRow on every read, so it must hold only
		/// ViewInfoRow instances.
		/// </summary>
		private IList selectedItems;

		public InfoRowCollectionWrapper(IList selectedItems)
		{
			this.selectedItems = selectedItems;
		}

		#region IList Members

		public int Add(object value)
		{
			return this.selectedItems.Add(value);
		}

		public void Clear()
		{
			this.selectedItems.Clear();
		}

		public bool Contains(object value)
		{
			return this.selectedItems.Contains(value);
		}

		public int IndexOf(object value)
		{
			return this.selectedItems.IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			this.selectedItems.Insert(index, value);
		}

		public bool IsFixedSize
		{
			get { return this.selectedItems.IsFixedSize; }
		}

		public bool IsReadOnly
		{
			get { return this.selectedItems.IsReadOnly; }
		}

		public void Remove(object value)
		{
			this.selectedItems.Remove(value);
		}

		public void RemoveAt(int index)
		{
			this.selectedItems.RemoveAt(index);
		}

		/// <summary>
		/// Reads convert the ViewInfoRow at the index to its native object, marshalled to COM as an
		/// interface. Writes throw NotSupportedException, so the list cannot be changed through the
		/// indexer.
		/// </summary>
		public object this[int index]
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
			get
			{
				return ComFactory.GetNativeObject(((ViewInfoRow)this.selectedItems[index]).Native);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion

		#region ICollection Implementation

		/// <summary>
		/// Copies the stored ViewInfoRow items unchanged, without converting them the way the
		/// indexer does.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			this.selectedItems.CopyTo(array, index);
		}

		public int Count
		{
			get { return this.selectedItems.Count; }
		}

		public bool IsSynchronized
		{
			get { return this.selectedItems.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return this.selectedItems.SyncRoot; }
		}

		#endregion

		public System.Collections.IEnumerator GetEnumerator()
		{
			return new InfoRowListEnumerator(this.selectedItems.GetEnumerator());
		}

		/// <summary>
		/// Wraps the inner list's enumerator and converts Current in the same way as the indexer.
		/// MoveNext and Reset pass through unchanged.
		/// </summary>
		public class InfoRowListEnumerator : System.Collections.IEnumerator
		{
			private IEnumerator enumerator;

			public InfoRowListEnumerator(IEnumerator enumerator)
			{
				this.enumerator = enumerator;
			}

			#region IEnumerator Members

			public object Current
			{
				[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
				get 
				{
					return ComFactory.GetNativeObject(((ViewInfoRow)this.enumerator.Current).Native);
				}
			}

			public bool MoveNext()
			{
				return this.enumerator.MoveNext();
			}

			public void Reset()
			{
				this.enumerator.Reset();
			}
			#endregion
		}
	}
}
