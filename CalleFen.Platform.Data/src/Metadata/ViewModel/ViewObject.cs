/*
 * Base of the view model objects, built the same way as the search model base. Each one has a
 * parent link that only this assembly can set and a user data HybridDictionary created on first
 * access. GetParent climbs the parent links to the nearest ancestor of the requested type.
 */
namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    using System.Collections;
    using System.Collections.Specialized;

    public abstract class ViewObject
    {
        private ViewObject parent;
        private IDictionary userData;

        public ViewObject Parent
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

        public abstract void Accept(ViewObjectVisitor visitor);

        public T GetParent<T>() where T : ViewObject
        {
            return this.GetParent<T>(false);
        }

        public T GetParent<T>(bool throwIfMissing) where T : ViewObject
        {
            // The search begins at the parent rather than at this object. When no ancestor
            // matches, it throws only if throwIfMissing is true and otherwise returns null.
            for (ViewObject parent = this.parent; parent != null; parent = parent.Parent)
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
