/*
 * Wraps a native card subtype collection and hands out NavCardType wrappers. It keeps one wrapper
 * per type Id in navTypes, so reading by index, by Id or by enumeration returns the same object
 * for the same type. Count and Contains go straight to the native collection. AddNew, the indexers
 * and the typed enumerator all pass through GetNavCardTypeInstance. Remove and Clear update the
 * native collection first and then the cache, locking on this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CalleFen.Platform.Extensibility;
using CalleFen.Platform.Interop;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Wpf
{
	/// <summary>
	/// Represents a collection of navigation card types.
	/// </summary>
	public sealed class NavCardTypeCollection : INavCardTypeCollection
	{
		private UserSession session;
		private NativeMethods.ICardSubTypeCollection nativeObj;

		/// <summary>
		/// Creates a fresh native collection by COM activation of the class registered under this
		/// CLSID.
		/// </summary>
		public NavCardTypeCollection(UserSession session) : this(session, Activator.CreateInstance(Type.GetTypeFromCLSID(ConvertHelper.StringToGuid("729BC24D-18F7-47B1-B34F-F0493101941B")))) { }
			
		/// <summary>
		/// Wrappers handed out so far, keyed by type Id.
		/// </summary>
		private SortedList<Guid, NavCardType> navTypes = new SortedList<Guid, NavCardType>();

		/// <summary>
		/// Both arguments are required, and nativeObj must implement ICardSubTypeCollection or the
		/// cast throws InvalidCastException.
		/// </summary>
		internal NavCardTypeCollection(UserSession session, object nativeObj)
		{
			if (session == null)
				throw Error.ArgumentNull("session");

			if (nativeObj == null)
				throw Error.ArgumentNull("nativeObj");

			this.session = session;
			this.nativeObj = (NativeMethods.ICardSubTypeCollection)nativeObj;
		}

		internal NativeMethods.ICardSubTypeCollection NativeObj
		{
			get { return nativeObj; }
		}

		internal INavCardType AddNew(Guid typeId, object cardType)
		{
			return AddNew(typeId, cardType, null);
		}

		internal INavCardType AddNew(Guid typeId, object cardType, object cardLibrary)
		{
			// The native side takes the Id as a string. cardType and cardLibrary are passed
			// through unchanged.
			return GetNavCardTypeInstance(session, nativeObj.AddNew(ConvertHelper.GuidToString(typeId), cardType, cardLibrary));
		}

		internal NavCardType GetNavCardTypeInstance(UserSession session, object nativeObj)
		{
lock (this)
{
			// A wrapper is always built just to read its Id. If that Id is already cached, the new
			// wrapper is dropped, so reading this[0] twice returns the first wrapper both times.
			NavCardType instance = new NavCardType(session, nativeObj);
			NavCardType existing = null;
			Guid id = ((INavCardType)instance).Id;
			if (navTypes.TryGetValue(id, out existing))
			{
				// discard new instance
				return existing;
			}

			// remember new instance
			navTypes.Add(id, instance);
			return instance;
}
		}

		int INavCardTypeCollection.Count
		{
			get { return nativeObj.Count; }
		}

		object INavCardTypeCollection.this[int index]
		{
			get { return GetNavCardTypeInstance(session, nativeObj[index]); }
		}

		object INavCardTypeCollection.this[Guid typeId]
		{
			get { return GetNavCardTypeInstance(session, nativeObj[ConvertHelper.GuidToString(typeId)]); }
		}

		bool INavCardTypeCollection.Contains(Guid typeId)
		{
			return nativeObj.Contains(ConvertHelper.GuidToString(typeId));
		}

		INavCardType INavCardTypeCollection.AddNew(Guid typeId)
		{
			return AddNew(typeId, null, null);
		}

		void INavCardTypeCollection.Remove(int index)
		{
			// Going through the indexer finds the Id, and it may cache the wrapper just before the
			// Id-based removal drops it again.
			NavCardType navType = (NavCardType)((INavCardTypeCollection)this)[index];
			((INavCardTypeCollection)this).Remove(((INavCardType)navType).Id);
		}

		void INavCardTypeCollection.Remove(Guid typeId)
		{
lock (this)
{
			// The native removal runs first, so if it throws, the cache is left unchanged.
			nativeObj.Remove(ConvertHelper.GuidToString(typeId));
			if (navTypes.ContainsKey(typeId))
				navTypes.Remove(typeId);
}
		}

		void INavCardTypeCollection.Clear()
		{
			lock (this)
			{
			nativeObj.Clear();
			navTypes.Clear();
			}
		}

		#region IEnumerable
		IEnumerator<INavCardType> IEnumerable<INavCardType>.GetEnumerator()
		{
			// Wraps the raw native enumerator so that each element comes out as a cached
			// NavCardType.
			return new CollectionEnumerator(session, ((IEnumerable)this).GetEnumerator(), this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic path returns the native enumerator directly, yielding raw native
			// objects rather than wrappers.
			return nativeObj.GetEnumerator();
		}
		#endregion IEnumerable

		#region CollectionEnumerator
		private sealed class CollectionEnumerator : IEnumerator<INavCardType>, IEnumerator
		{
			private UserSession session;
			private IEnumerator nativeObj;
			private NavCardType current;
			private NavCardTypeCollection parentCollection;

			public CollectionEnumerator(UserSession session, IEnumerator nativeObj, NavCardTypeCollection parentCollection)
			{
				this.session = session;
				this.nativeObj = nativeObj;
				this.parentCollection = parentCollection;
			}

			public INavCardType Current
			{
				get
				{
					// The wrapper is built on the first read after each move and then reused until
					// the next move.
					if (current == null)
						current = parentCollection.GetNavCardTypeInstance(session, IEnumerator.Current);
					return current;
				}
			}

			private IEnumerator IEnumerator
			{
				get
				{
					// Dispose nulls nativeObj, so any use afterwards throws
					// ObjectDisposedException.
					if (nativeObj == null)
						throw Error.ObjectDisposed(this);

					return nativeObj;
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return IEnumerator.Current;
				}
			}

			public bool MoveNext()
			{
				// Clearing current makes the next Current read wrap the new element.
				current = null;
				return IEnumerator.MoveNext();
			}

			public void Reset()
			{
				current = null;
				IEnumerator.Reset();
			}

			public void Dispose()
			{
				// Dispose only drops references, and the wrappers stay cached in the parent
				// collection.
				session = null;
				parentCollection = null;

				if (nativeObj != null)
					nativeObj = null;
			}
		}
		#endregion CollectionEnumerator
	}
}
