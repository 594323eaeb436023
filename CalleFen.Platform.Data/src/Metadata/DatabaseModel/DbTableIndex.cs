/*
 * Models a database table index with its columns and its clustered and unique flags. The internal
 * constructor builds it from an Xml.Schemas.DbTableIndex, naming it with GetIndexName and adding
 * one column per column definition. Accept hands the columns to the visitor before the index
 * itself.
 */
using System;
using System.Text;

namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    /// <summary> Database table index. </summary>
    public sealed class DbTableIndex : DbNamedObject
    {
        private readonly DbNamedObjectCollection<DbTableIndexColumn> columns;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DbTableIndex(string name)
            : base(name)
        {
            columns = new DbNamedObjectCollection<DbTableIndexColumn>(this);
        }

        #region Schema loading

        /// <summary>
        /// The name is computed in the constructor chain because the base constructor needs it
        /// before the body runs.
        /// </summary>
        internal DbTableIndex(Xml.Schemas.DbTableIndex indexInfo)
            : this(GetIndexName("idx", indexInfo.Name, indexInfo.Columns))
        {
            // A flag not marked specified stays false.
            if (indexInfo.ClusteredSpecified)
            {
                Clustered = indexInfo.Clustered;
            }
            if (indexInfo.UniqueSpecified)
            {
                Unique = indexInfo.Unique;
            }

            if (indexInfo.Columns != null)
            {
                foreach (var col in indexInfo.Columns)
                {
                    columns.Add(new DbTableIndexColumn(col));
                }
            }
        }

        #endregion

        /// <summary>
		/// Index columns collection.
		/// </summary>
        public DbNamedObjectCollection<DbTableIndexColumn> Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// Clustering flag.
        /// </summary>
        public bool Clustered
        {
            get;
            set;
        }

        /// <summary>
        /// Uniqueness flag.
        /// </summary>
        public bool Unique
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public override void Accept(DbObjectVisitor visitor)
        {
            if (visitor == null)
            {
                throw Error.ArgumentNull("visitor");
            }

            // If PreVisit returns false, neither the columns nor the index are visited.
            if (visitor.PreVisit(this))
            {
                columns.Accept(visitor);
                visitor.Visit(this);
            }
        }

        /// <summary>
        /// Builds a name from the prefix plus either the explicit name or every column name, each
        /// preceded by an underscore. With prefix "idx", name "Main" gives "idx_Main". An empty
        /// name with columns A and B gives "idx_A_B", and an empty name with no columns gives just
        /// "idx". An explicit name wins even when columns exist.
        /// </summary>
        internal static string GetIndexName(string prefix, string name, params Xml.Schemas.DbTableIndexColumn[] columns)
        {
            StringBuilder sb = new StringBuilder(prefix);
            if (String.IsNullOrEmpty(name))
            {
                if (columns != null)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        sb.Append("_");
                        sb.Append(columns[i].Name);
                    }
                }
            }
            else
            {
                sb.Append("_");
                sb.Append(name);
            }
            return sb.ToString();
        }
    }
}
