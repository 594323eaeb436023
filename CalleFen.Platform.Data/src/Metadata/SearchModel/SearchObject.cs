/*
 * Base of the search model objects. Each one keeps a link to its parent, which only this assembly
 * can set, and a user data dictionary created on first access. GetParent walks the parent links
 * upward to find the nearest ancestor of a requested type.
 */
namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    using System.Collections;
    using System.Collections.Specialized;

    public abstract class SearchObject
    {
        private SearchObject parent;
        private IDictionary userData;

        public SearchObject Parent
        {
            get
            {
                return this.parent;
            }

            internal set
            {
                this.parent = value;
            }
        }

        public IDictionary UserData
        {
            get
            {
                if (this.userData == null)
                {
                    this.userData = new HybridDictionary();
                }

                return this.userData;
            }
        }

        public abstract void Accept(SearchObjectVisitor visitor);

        public T GetParent<T>() where T : SearchObject
        {
            return this.GetParent<T>(false);
        }

        public T GetParent<T>(bool throwIfMissing) where T : SearchObject
        {
            // The walk starts at the parent, so the object itself is never returned even if it is
            // a T. When nothing matches, it throws only if throwIfMissing is true and otherwise
            // returns null.
            for (SearchObject parent = this.parent; parent != null; parent = parent.Parent)
            {
                T obj = parent as T;

                if (obj != null)
                {
                    return obj;
                }
            }

            if (throwIfMissing)
            {
                throw MetdataError.MissingParent(null, typeof(T));
            }

            return default(T);
        }
    }
}
