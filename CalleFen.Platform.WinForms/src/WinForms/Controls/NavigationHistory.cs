/*
 * Keeps a back/forward list of visited NavigationPath entries with a cursor at CurrentIndex.
 * Outside code sees it as a read-only IList, and every interface mutator throws. The owning
 * NavigationToolStrip changes it only through the internal Add, MoveBack and MoveForward, and
 * through the public Clear. Adding while the cursor sits in the middle discards the forward
 * entries, as a browser history does.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalleFen.Platform.WinForms.Controls
{
	public sealed class NavigationHistory : 
		IList<NavigationPath>
	{
		/// <summary>
		/// Told to refresh its controls when the history is cleared.
		/// </summary>
		NavigationToolStrip owner;

		List<NavigationPath> items = new List<NavigationPath>();

		/// <summary>
		/// Points at the current entry, and stays 0 while the list is empty or holds one entry.
		/// </summary>
		int currentIndex;

		internal NavigationHistory(NavigationToolStrip owner)
		{
			if (owner == null)
				throw Error.ArgumentNull("owner");

			this.owner = owner;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public int CurrentIndex
		{
			get
			{
				return currentIndex;
			}
		}

		public NavigationPath this[int index]
		{
			get { return this.items[index]; }
		}

		NavigationPath IList<NavigationPath>.this[int index]
		{
			get { return this[index]; }
			set { throw Error.NotSupported(); }
		}

		void IList<NavigationPath>.Insert(int index, NavigationPath item)
		{
			throw Error.NotSupported();
		}

		void IList<NavigationPath>.RemoveAt(int index)
		{
			throw Error.NotSupported();
		}

		bool ICollection<NavigationPath>.IsReadOnly
		{
			get { return true; }
		}

		void ICollection<NavigationPath>.Add(NavigationPath item)
		{
			throw Error.NotSupported();
		}

		bool ICollection<NavigationPath>.Remove(NavigationPath item)
		{
			throw Error.NotSupported();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public void Clear()
		{
			this.items.Clear();
			// Resets the cursor so that the next Add starts again at index 0.
			this.currentIndex = 0;

			this.owner.UpdateControls();
		}

		public bool Contains(NavigationPath item)
		{
			return this.items.Contains(item);
		}

		public int IndexOf(NavigationPath item)
		{
			return this.items.IndexOf(item);
		}

		public void CopyTo(NavigationPath[] array, int arrayIndex)
		{
			this.items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<NavigationPath> GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		internal void Add(NavigationPath item)
		{
			// Drops the entries after the cursor. Example: with [A,B,C] and currentIndex 0,
			// RemoveRange(1,2) leaves [A], and adding D then gives [A,D] with currentIndex 1. A
			// single-entry list has nothing ahead of its cursor, so it skips this step.
			if (this.items.Count > 1 && this.currentIndex + 1 < this.items.Count)
			{
				this.items.RemoveRange(this.currentIndex + 1, this.items.Count - this.currentIndex - 1);
			}

			// The first entry goes in at index 0 and leaves the cursor at 0. Each later entry
			// becomes the new current one.
			if (this.items.Count > 0)
			{
				this.items.Add(item);
				this.currentIndex += 1;
			}
			else
				this.items.Add(item);
		}

		internal NavigationPath MoveForward()
		{
			// The cursor moves before the lookup, so callers must make sure that CurrentIndex <
			// Count - 1. Otherwise the list indexer throws.
			this.currentIndex++;

			return this.items[this.currentIndex];
		}

		internal NavigationPath MoveBack()
		{
			// The caller must check that CurrentIndex > 0 before calling.
			this.currentIndex--;

			return this.items[this.currentIndex];
		}
	}
}
