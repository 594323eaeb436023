namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary>
    /// Represents a database table.
    /// </summary>
    public sealed class DbTable : DbNamedObject
    {
        private readonly DbNamedObjectCollection<DbTableColumn> columns;
        private readonly DbNamedObjectCollection<DbTableConstraint> constraints;
        private readonly DbNamedObjectCollection<DbTableIndex> indexes;


        /// <summary>Initializes an instance of the class.</summary>
        /// <param name="name">The name of the table.</param>
        public DbTable(string name)
            : base(name)
        {
            // Each collection is given this table, presumably so items added through it get this
            // table as their parent.
            columns = new DbNamedObjectCollection<DbTableColumn>(this);
            constraints = new DbNamedObjectCollection<DbTableConstraint>(this);
            indexes = new DbNamedObjectCollection<DbTableIndex>(this);
        }


        internal DbTable(CalleFen.Platform.Xml.Schemas.DbTable tableInfo)
            : this(tableInfo.Name)
        {
            // BlobFileGroup is not read from the schema element and stays null after this
            // constructor.
            FileGroup = tableInfo.FileGroup;

            // Columns, constraints and indexes are each optional in the schema; a missing element
            // leaves the collection empty instead of failing.
            if (tableInfo.Columns != null)
                foreach (CalleFen.Platform.Xml.Schemas.DbTableColumn columnInfo in tableInfo.Columns)
                    columns.Add(new DbTableColumn(columnInfo));

            if (tableInfo.Constraints != null)
                foreach (object constraintInfo in tableInfo.Constraints.Items)
                    constraints.Add(DbTableConstraint.Create(constraintInfo));

            if (tableInfo.Indexes != null)
                foreach (CalleFen.Platform.Xml.Schemas.DbTableIndex indexInfo in tableInfo.Indexes)
                    indexes.Add(new DbTableIndex(indexInfo));
        }


        /// <summary>Gets a collection of the table's columns.</summary>
        public DbNamedObjectCollection<DbTableColumn> Columns
        {
            get { return columns; }
        }


        /// <summary>Gets a collection of the table's constraints.</summary>
        public DbNamedObjectCollection<DbTableConstraint> Constraints
        {
            get { return constraints; }
        }


        /// <summary>Gets a collection of the table's indexes.</summary>
        public DbNamedObjectCollection<DbTableIndex> Indexes
        {
            get { return indexes; }
        }


        /// <summary>Gets the name of the corresponding SQL file group.</summary>
        public string FileGroup { get; set; }


        /// <summary>Gets the name of the corresponding SQL file group for blob fields.</summary>
        public string BlobFileGroup { get; set; }


        public override void Accept(DbObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // PreVisit returning false skips the whole table, children included.
            if (visitor.PreVisit(this))
            {
                // Children are visited before the table itself, in the order columns, constraints,
                // indexes, so a visitor sees a table only after everything it contains.
                columns.Accept(visitor);
                constraints.Accept(visitor);
                indexes.Accept(visitor);

                visitor.Visit(this);
            }
        }
    }
}
