using CalleFen.Platform.Data.Metadata.CardModel;


namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary>
    /// Base class for database objects that have a name.
    /// </summary>
    public abstract class DbNamedObject : DbObject
    {
        private readonly string name;


        /// <summary>
        /// A null name throws; an empty name is accepted.
        /// </summary>
        protected DbNamedObject(string name)
        {
            if (name == null)
                throw Error.ArgumentNull("name");

            this.name = name;
        }


        /// <summary>Gets the name of the object.</summary>
        public string Name
        {
            get { return name; }
        }


        /// <summary>Gets an object's qualified name.</summary>
        public virtual DbQualifiedName GetQualifiedName()
        {
            // The qualified name is built recursively from the nearest named ancestor, so a column
            // inside table "T" yields the parts T and the column name.
            var parent = GetParent<DbNamedObject>();

            if (parent != null)
                return DbQualifiedName.Create(parent.GetQualifiedName(), name);
            else
                return DbQualifiedName.Create(new string[] { name });
        }
    }
}
