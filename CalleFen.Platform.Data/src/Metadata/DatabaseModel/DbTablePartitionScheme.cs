namespace CalleFen.Platform.Data.Metadata.DatabaseModel
{
    using System;
    using CalleFen.Platform.Xml.Schemas;

    /// <summary>
    /// Represents partitioned table
    /// </summary>
    public sealed class DbTablePartitionScheme : DbTableStorage, ICloneable
    {
        /// <summary>
        /// Creates new instance of <see cref="DbTablePartitionScheme"/>
        /// </summary>
        public DbTablePartitionScheme()
        {
        }

        /// <summary>
        /// schemeInfo is dereferenced directly, so it must not be null.
        /// </summary>
        internal DbTablePartitionScheme(CalleFen.Platform.Xml.Schemas.DbTablePartitionScheme schemeInfo)
        {
            Name = schemeInfo.Name;
            PartitionColumn = schemeInfo.PartitionColumn;
        }

        /// <summary>
        /// Partition scheme name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Partition scheme column
        /// </summary>
        public string PartitionColumn { get; set; }

        #region ICloneable Members

        /// <summary>
        /// This explicitly implemented member returns the same copy as the typed Clone below.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region Overrides of DbTableStorage

        public override void Accept(DbObjectVisitor visitor)
        {
            if (visitor == null)
                throw Error.ArgumentNull("visitor");

            // A partition scheme has no child objects, so the visitor gets only this node.
            if (visitor.PreVisit(this))
                visitor.Visit(this);
        }

        #endregion

        /// <summary>
        /// Clone table partition scheme
        /// </summary>
        /// <returns>Table partition scheme</returns>
        public DbTablePartitionScheme Clone()
        {
            // Both properties are strings, which are immutable. A member-wise copy therefore gives
            // an independent scheme.
            return new DbTablePartitionScheme
            {
                Name = Name,
                PartitionColumn = PartitionColumn
            };
        }
    }
}
