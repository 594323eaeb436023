/*
 * Base for nodes in a database object tree. Each node keeps a link to its parent, which can be set
 * only from within the assembly, and a user-data dictionary created on first access. Ancestor
 * lookup walks the parent links upward, and visitors are dispatched through the abstract Accept.
 */
using System.Collections;


namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary>
    /// Represents an instance of a database object.
    /// </summary>
    public abstract class DbObject
    {
        private DbObject parent;
        private IDictionary userData;
        public abstract void Accept(DbObjectVisitor visitor);


        protected DbObject()
        {
        }


        /// <summary>Gets the parent object.</summary>
        public DbObject Parent
        {
            get { return parent; }
            internal set { parent = value; }
        }


        /// <summary>Gets the collection with user data.</summary>
        public IDictionary UserData
        {
            get { return userData ?? (userData = new System.Collections.Specialized.HybridDictionary()); }
        }


        public T GetParent<T>()
            where T : DbObject
        {
            return GetParent<T>(false);
        }

        public T GetParent<T>(bool throwIfMissing)
            where T : DbObject
        {
            // The walk starts at the parent, not at this object, so this object is never returned
            // even when it is itself a T.
            for (DbObject node = parent; node != null; node = node.Parent)
            {
                T result = node as T;

                if (result != null)
                    return result;
            }

            // When throwIfMissing is false, a missing ancestor yields null instead of an
            // exception.
            if (throwIfMissing)
                throw MetdataError.MissingParent(null, typeof(T));

            return null;
        }
    }
}
