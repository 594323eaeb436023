/*
 * Exposes a native folder extension type collection as INavFolderTypeCollection and turns Guid
 * keys into the native string form for lookup, add and remove. The public constructor creates the
 * native collection from a COM class id, while the internal one wraps an existing native object.
 * Typed enumeration goes through the nested CollectionEnumerator, which wraps each native item in
 * a NavFolderType on demand and releases the native enumerator when disposed. The non-generic
 * GetEnumerator returns the native enumerator directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CalleFen.Platform.Extensibility;
using static CalleFen.Platform.Interop.NativeMethods;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.Platform.WinForms
{
    public sealed class NavFolderTypeCollection : INavFolderTypeCollection
    {
        private sealed class CollectionEnumerator : IEnumerator<INavFolderType>
        {
            private UserSession session;
            private IEnumerator nativeObj;
            private NavFolderType current;

            internal CollectionEnumerator(UserSession session, IEnumerator nativeObj)
            {
                this.session = session;
                this.nativeObj = nativeObj;
            }

            public INavFolderType Current
            {
                get
                {
                    // The wrapper for the current item is cached until the next MoveNext or Reset,
                    // so repeated reads of Current return the same NavFolderType instance.
                    if (this.current == null)
                        this.current = new NavFolderType(this.session, (IFolderExtType)IEnumerator.Current);
                    return this.current;
                }
            }

            /// <summary>
            /// Guards every use of the native enumerator. Once Dispose has set it to null, both
            /// Current properties, MoveNext and Reset throw an ObjectDisposed error.
            /// </summary>
            private IEnumerator IEnumerator
            {
                get
                {
                    if (nativeObj == null)
                        throw Error.ObjectDisposed(this);
                    return nativeObj;
                }
            }

            object IEnumerator.Current
            {
                get { return IEnumerator.Current; }
            }

            public bool MoveNext()
            {
                // Clearing the cache first makes Current build a fresh wrapper for whichever item
                // the native enumerator moves to.
                this.current = null;
                return IEnumerator.MoveNext();
            }

            public void Reset()
            {
                this.current = null;
                IEnumerator.Reset();
            }

            public void Dispose()
            {
                session = null;
                if (nativeObj != null)
                {
                    // ReleaseComObject drops the runtime callable wrapper's hold on the native
                    // enumerator immediately. The null check makes a second Dispose do nothing.
                    Marshal.ReleaseComObject(nativeObj);
                    nativeObj = null;
                }
            }
        }

        private UserSession session;
        private IFolderExtTypeCollection nativeObj;

        internal NavFolderTypeCollection(UserSession session, object nativeObj)
        {
            if (session == null)
                throw Error.ArgumentNull("session");
            if (nativeObj == null)
                throw Error.ArgumentNull("nativeObj");
            this.session = session;
            this.nativeObj = (IFolderExtTypeCollection)nativeObj;
        }

        /// <summary>
        /// Chains to the internal constructor with an instance created from a fixed COM class id,
        /// so the native class has to be creatable on this machine.
        /// </summary>
        public NavFolderTypeCollection(UserSession session) 
            : this(session, Activator.CreateInstance(Type.GetTypeFromCLSID(ConvertHelper.StringToGuid("6294AD60-00AD-4F30-BA03-C9D2B38093AA"))))
        {
        }

        public int Count
        {
            get { return this.nativeObj.Count; }
        }

        /// <summary>
        /// Both indexers return the raw native item, not a NavFolderType wrapper.
        /// </summary>
        public object this[int index]
        {
            get { return this.nativeObj[index]; }
        }

        public object this[Guid typeId]
        {
            get { return this.nativeObj[ConvertHelper.GuidToString(typeId)]; }
        }

        internal IFolderExtTypeCollection NativeObj
        {
            get { return this.nativeObj; }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.nativeObj.GetEnumerator();
        }

        public bool Contains(Guid typeId)
        {
            return this.nativeObj.Contains(ConvertHelper.GuidToString(typeId));
        }

        /// <summary>
        /// Adds the item through the native collection and wraps the returned native item; the
        /// wrapper shares this collection's session.
        /// </summary>
        public INavFolderType AddNew(Guid typeId)
        {
            return new NavFolderType(this.session, this.nativeObj.AddNew(ConvertHelper.GuidToString(typeId)));
        }

        public void Remove(int index)
        {
            this.nativeObj.Remove(index);
        }

        public void Remove(Guid typeId)
        {
            this.nativeObj.Remove(ConvertHelper.GuidToString(typeId));
        }

        public void Clear()
        {
            this.nativeObj.Clear();
        }

        public IEnumerator<INavFolderType> GetEnumerator()
        {
            return new CollectionEnumerator(this.session, this.nativeObj.GetEnumerator());
        }
    }
}
