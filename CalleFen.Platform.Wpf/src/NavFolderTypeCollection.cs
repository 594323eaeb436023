/*
 * Wraps a native collection of folder-extension types as an INavFolderTypeCollection. Lookups,
 * adds and removals go straight to the native collection, with GUID keys turned into strings
 * first. The indexers and the non-generic enumerator return the raw native items. AddNew and the
 * generic enumerator wrap items in NavFolderType objects bound to the same UserSession.
 * CollectionEnumerator adapts the native enumerator and releases it on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CalleFen.Platform.Extensibility;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.Wpf
{
	public sealed class NavFolderTypeCollection : CalleFen.Platform.Extensibility.INavFolderTypeCollection, System.Collections.Generic.IEnumerable<CalleFen.Platform.Extensibility.INavFolderType>, System.Collections.IEnumerable
	{
		/// <summary>
		/// The session and the native collection are both required. The cast throws
		/// InvalidCastException when the object is not an IFolderExtTypeCollection.
		/// </summary>
		internal NavFolderTypeCollection(CalleFen.Platform.ObjectManager.UserSession session, object nativeObj)
		{
			if (session == null)
			{
				throw Error.ArgumentNull("session");
			}
			if (nativeObj == null)
			{
				throw Error.ArgumentNull("nativeObj");
			}
			this.session = session;
			this.nativeObj = (IFolderExtTypeCollection)nativeObj;
		}

		/// <summary>
		/// This constructor creates a new, empty native collection by resolving the COM class from
		/// the CLSID and instantiating it. It fails with an exception when that class is not
		/// registered on the machine.
		/// </summary>
		public NavFolderTypeCollection(CalleFen.Platform.ObjectManager.UserSession session) : this(session, System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(ConvertHelper.StringToGuid("6294AD60-00AD-4F30-BA03-C9D2B38093AA"))))
		{
		}

		public int Count
		{
			get
			{
				return this.nativeObj.Count;
			}
		}

		/// <summary>
		/// Returns the native item unwrapped, not an INavFolderType.
		/// </summary>
		public object this[int index]
		{
			get
			{
				return this.nativeObj[index];
			}
		}

		public object this[System.Guid typeId]
		{
			get
			{
				// The GUID key becomes its string form through GuidToString, the same conversion
				// used by Contains, AddNew and Remove.
				return this.nativeObj[ConvertHelper.GuidToString(typeId)];
			}
		}

		internal IFolderExtTypeCollection NativeObj
		{
			get
			{
				return this.nativeObj;
			}
		}

		/// <summary>
		/// The non-generic enumerator is the native one, so it yields raw native items, and this
		/// code never releases it.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.nativeObj.GetEnumerator();
		}

		public bool Contains(System.Guid typeId)
		{
			return this.nativeObj.Contains(ConvertHelper.GuidToString(typeId));
		}

		public CalleFen.Platform.Extensibility.INavFolderType AddNew(System.Guid typeId)
		{
			// The native AddNew creates the entry, and only that returned native object is
			// wrapped, sharing this collection's session.
			IFolderExtType nativeObj = this.nativeObj.AddNew(ConvertHelper.GuidToString(typeId));
			return new NavFolderType(this.session, nativeObj);
		}

		public void Remove(int index)
		{
			this.nativeObj.Remove(index);
		}

		public void Remove(System.Guid typeId)
		{
			this.nativeObj.Remove(ConvertHelper.GuidToString(typeId));
		}

		public void Clear()
		{
			this.nativeObj.Clear();
		}

		public System.Collections.Generic.IEnumerator<CalleFen.Platform.Extensibility.INavFolderType> GetEnumerator()
		{
			return new NavFolderTypeCollection.CollectionEnumerator(this.session, this.nativeObj.GetEnumerator());
		}

		private CalleFen.Platform.ObjectManager.UserSession session;

		private IFolderExtTypeCollection nativeObj;

		/// <summary>
		/// Adapts the native enumerator to IEnumerator&lt;INavFolderType&gt;. The wrapper for the
		/// current position is built lazily and cached, so repeated reads of Current at one
		/// position return the same NavFolderType instance.
		/// </summary>
		private sealed class CollectionEnumerator : System.Collections.Generic.IEnumerator<CalleFen.Platform.Extensibility.INavFolderType>, System.IDisposable, System.Collections.IEnumerator
		{
			internal CollectionEnumerator(CalleFen.Platform.ObjectManager.UserSession session, System.Collections.IEnumerator nativeObj)
			{
				this.session = session;
				this.nativeObj = nativeObj;
			}

			public CalleFen.Platform.Extensibility.INavFolderType Current
			{
				get
				{
					// The cache is empty after MoveNext or Reset, so the first read at each
					// position builds a new wrapper around the native Current.
					if (this.current == null)
					{
						this.current = new NavFolderType(this.session, (CalleFen.Platform.Interop.NativeMethods.IFolderExtType)this.IEnumerator.Current);
					}
					return this.current;
				}
			}

			private System.Collections.IEnumerator IEnumerator
			{
				// After Dispose the field is null, so every member that goes through this property
				// throws ObjectDisposedException.
				get
				{
					if (this.nativeObj == null)
					{
						throw Error.ObjectDisposed(this);
					}
					return this.nativeObj;
				}
			}

			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.IEnumerator.Current;
				}
			}

			public bool MoveNext()
			{
				// The cached wrapper is cleared before advancing so that Current cannot return the
				// previous item's wrapper.
				this.current = null;
				return this.IEnumerator.MoveNext();
			}

			public void Reset()
			{
				this.current = null;
				this.IEnumerator.Reset();
			}

			public void Dispose()
			{
				// Dispose releases the native enumerator's COM reference once. Nulling the field
				// makes later calls no-ops and makes further enumeration throw
				// ObjectDisposedException.
				this.session = null;
				if (this.nativeObj != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(this.nativeObj);
					this.nativeObj = null;
				}
			}

			private CalleFen.Platform.ObjectManager.UserSession session;

			private System.Collections.IEnumerator nativeObj;

			private NavFolderType current;
		}
	}
}
