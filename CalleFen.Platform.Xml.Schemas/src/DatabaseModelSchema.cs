/*
 * Reads and writes database-model documents through XmlSerializer as a tree of objects. A DbModel
 * holds schemas, and each schema holds arrays of tables, views, procedures and functions. Each
 * table in turn holds columns, constraints and indexes. Each attribute of value type comes with an
 * XSpecified flag that the serializer checks on write and sets on read. That flag is the only way
 * to tell a missing attribute from one that holds the type's default. DbTable also serves as the
 * return shape of table-valued functions, so a table and a function's table result share one
 * structure.
 */
namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml.Serialization;

    // XmlSerializer classes of the database-model documents (DbModel): schemas with their
    // tables, views, procedures and functions. Everything is in the DatabaseModel namespace,
    // like the enums DbDataType, DbParameterDirection, DbSortOrder, DbTableColumnModifier and
    // DbTableForeignKeyAction.

    /// <summary>
    /// A database model: the schemas it describes.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    [XmlRoot("DbModel", Namespace = DbModel.Namespace, IsNullable = false)]
    public class DbModel
    {
        /// <summary>
        /// The XML namespace of the database-model documents.
        /// </summary>
        internal const string Namespace = "http://schemas.callefen.com/Platform/2008-10-31/DatabaseModel";

        /// <summary>
        /// The XmlArrayItem setting wraps the schemas in a Schemas element with one Schema child
        /// each; if the wrapper is absent the array stays null, and null entries are not written.
        /// </summary>
        [XmlArrayItem("Schema", IsNullable = false)]
        public DbSchema[] Schemas { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbSchema
    {
        [XmlArrayItem("Table", IsNullable = false)]
        public DbTable[] Tables { get; set; }

        [XmlArrayItem("View", IsNullable = false)]
        public DbView[] Views { get; set; }

        [XmlArrayItem("Procedure", IsNullable = false)]
        public DbProcedure[] Procedures { get; set; }

        [XmlArrayItem("Function", IsNullable = false)]
        public DbFunction[] Functions { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// A table: its columns, constraints and indexes, and the file group it is stored in.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTable
    {
        [XmlArrayItem("Column", IsNullable = false)]
        public DbTableColumn[] Columns { get; set; }

        /// <summary>
        /// With no XML attribute this is written as a child element named Constraints, and is left
        /// out when null.
        /// </summary>
        public DbTableConstraints Constraints { get; set; }

        [XmlArrayItem("Index", IsNullable = false)]
        public DbTableIndex[] Indexes { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The file group is only a name string here; no storage object is attached to the table.
        /// </summary>
        [XmlAttribute]
        public string FileGroup { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableColumn
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public DbDataType DataType { get; set; }

        /// <summary>
        /// When this flag is false the DataType attribute is not written, whatever DataType holds.
        /// On read, a missing attribute leaves DataType at its enum default and the flag false, so
        /// check the flag before using DataType.
        /// </summary>
        [XmlIgnore]
        public bool DataTypeSpecified { get; set; }

        /// <summary>
        /// Size, Precision and Scale each have their own flag, so any mix can be present; for
        /// example Size 50 with only SizeSpecified true writes Size="50" and neither Precision nor
        /// Scale.
        /// </summary>
        [XmlAttribute]
        public int Size { get; set; }

        [XmlIgnore]
        public bool SizeSpecified { get; set; }

        [XmlAttribute]
        public int Precision { get; set; }

        [XmlIgnore]
        public bool PrecisionSpecified { get; set; }

        [XmlAttribute]
        public int Scale { get; set; }

        [XmlIgnore]
        public bool ScaleSpecified { get; set; }

        /// <summary>
        /// Without NullableSpecified a false Nullable could not be told from a column that does not
        /// state nullability.
        /// </summary>
        [XmlAttribute]
        public bool Nullable { get; set; }

        [XmlIgnore]
        public bool NullableSpecified { get; set; }

        /// <summary>
        /// A space-separated list, for example "Identity" or "RowGUID".
        /// </summary>
        [XmlAttribute]
        public DbTableColumnModifier[] Modifiers { get; set; }
    }

    /// <summary>
    /// The constraints of a table, in document order.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableConstraints
    {
        /// <summary>
        /// The element name chooses the runtime type: a Unique child is read as
        /// DbTableUniqueConstraint, a ForeignKey child as DbTableForeignKeyConstraint, and so on.
        /// Items keeps the document's mixed order, so callers type-test each entry. On write, each
        /// entry's type picks its element name, and every entry must be one of these four types.
        /// </summary>
        [XmlElement("Unique", typeof(DbTableUniqueConstraint))]
        [XmlElement("ForeignKey", typeof(DbTableForeignKeyConstraint))]
        [XmlElement("Check", typeof(DbTableCheckConstraint))]
        [XmlElement("Default", typeof(DbTableDefaultConstraint))]
        public object[] Items { get; set; }
    }

    /// <summary>
    /// A unique constraint, or the primary key when PrimaryKey is true.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableUniqueConstraint
    {
        /// <summary>
        /// Key columns reuse the index column type, so each key column can carry its own sort
        /// order.
        /// </summary>
        [XmlArrayItem("Column", IsNullable = false)]
        public DbTableIndexColumn[] Columns { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// PrimaryKey is only written when PrimaryKeySpecified is true; a missing attribute reads
        /// as false with the flag false.
        /// </summary>
        [XmlAttribute]
        public bool PrimaryKey { get; set; }

        [XmlIgnore]
        public bool PrimaryKeySpecified { get; set; }

        [XmlAttribute]
        public bool Clustered { get; set; }

        [XmlIgnore]
        public bool ClusteredSpecified { get; set; }
    }

    /// <summary>
    /// A foreign key from SourceColumn to TargetColumn, a qualified column name.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableForeignKeyConstraint
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Both ends of the key are plain strings, and nothing here checks that they name existing
        /// columns.
        /// </summary>
        [XmlAttribute]
        public string SourceColumn { get; set; }

        [XmlAttribute]
        public string TargetColumn { get; set; }

        /// <summary>
        /// Each action has its own flag, so a key can state an update action and leave the delete
        /// action unstated.
        /// </summary>
        [XmlAttribute]
        public DbTableForeignKeyAction OnDeleteAction { get; set; }

        [XmlIgnore]
        public bool OnDeleteActionSpecified { get; set; }

        [XmlAttribute]
        public DbTableForeignKeyAction OnUpdateAction { get; set; }

        [XmlIgnore]
        public bool OnUpdateActionSpecified { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableCheckConstraint
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The check expression is kept as raw text and is not parsed.
        /// </summary>
        [XmlAttribute]
        public string Expression { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableDefaultConstraint
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The default is tied to its column by name only.
        /// </summary>
        [XmlAttribute]
        public string Column { get; set; }

        [XmlAttribute]
        public string Expression { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableIndex
    {
        [XmlArrayItem("Column", IsNullable = false)]
        public DbTableIndexColumn[] Columns { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool Clustered { get; set; }

        [XmlIgnore]
        public bool ClusteredSpecified { get; set; }

        /// <summary>
        /// Clustered and Unique are separate optional flags; if UniqueSpecified is false the
        /// attribute is left out, not written as false.
        /// </summary>
        [XmlAttribute]
        public bool Unique { get; set; }

        [XmlIgnore]
        public bool UniqueSpecified { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableIndexColumn
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// A column with SortOrderSpecified false states no order; SortOrder then holds the enum
        /// default.
        /// </summary>
        [XmlAttribute]
        public DbSortOrder SortOrder { get; set; }

        [XmlIgnore]
        public bool SortOrderSpecified { get; set; }
    }

    /// <summary>
    /// Table storage in a file group.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTableFileGroup
    {
        /// <summary>
        /// Holds only the group's name, as an attribute.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// Table storage in a partition scheme, partitioned on PartitionColumn.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbTablePartitionScheme
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// The partition column is named by string, like the other column references in this model.
        /// </summary>
        [XmlAttribute]
        public string PartitionColumn { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbView
    {
        /// <summary>
        /// An untagged string property becomes a Body child element whose text is the SQL body.
        /// </summary>
        public string Body { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbProcedure
    {
        /// <summary>
        /// Parameters sit in a Parameters wrapper element, in declaration order.
        /// </summary>
        [XmlArrayItem("Parameter", IsNullable = false)]
        public DbParameter[] Parameters { get; set; }

        public string Body { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// As with the other optional booleans, read NotEncrypt only when NotEncryptSpecified is
        /// true.
        /// </summary>
        [XmlAttribute]
        public bool NotEncrypt { get; set; }

        [XmlIgnore]
        public bool NotEncryptSpecified { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbFunction
    {
        [XmlArrayItem("Parameter", IsNullable = false)]
        public DbParameter[] Parameters { get; set; }

        /// <summary>
        /// Result is a child element that holds either a scalar type or a table shape.
        /// </summary>
        public DbFunctionResult Result { get; set; }

        public string Body { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public bool NotEncrypt { get; set; }

        [XmlIgnore]
        public bool NotEncryptSpecified { get; set; }
    }

    /// <summary>
    /// What a function returns: a scalar, or a table.
    /// </summary>
    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbFunctionResult
    {
        /// <summary>
        /// Exactly one child is expected: Scalar is read as DbFunctionScalarResult and Table as
        /// DbTable, so a caller must type-test Item.
        /// </summary>
        [XmlElement("Scalar", typeof(DbFunctionScalarResult))]
        [XmlElement("Table", typeof(DbTable))]
        public object Item { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbFunctionScalarResult
    {
        /// <summary>
        /// These type fields follow the column type fields, each with its own flag, but have no
        /// Nullable.
        /// </summary>
        [XmlAttribute]
        public DbDataType DataType { get; set; }

        [XmlIgnore]
        public bool DataTypeSpecified { get; set; }

        [XmlAttribute]
        public int Size { get; set; }

        [XmlIgnore]
        public bool SizeSpecified { get; set; }

        [XmlAttribute]
        public int Precision { get; set; }

        [XmlIgnore]
        public bool PrecisionSpecified { get; set; }

        [XmlAttribute]
        public int Scale { get; set; }

        [XmlIgnore]
        public bool ScaleSpecified { get; set; }
    }

    [System.Serializable()]
    [XmlType(Namespace = DbModel.Namespace)]
    public class DbParameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// When DirectionSpecified is false no direction is written, and a reader sees the enum
        /// default.
        /// </summary>
        [XmlAttribute]
        public DbParameterDirection Direction { get; set; }

        [XmlIgnore]
        public bool DirectionSpecified { get; set; }

        [XmlAttribute]
        public DbDataType DataType { get; set; }

        [XmlIgnore]
        public bool DataTypeSpecified { get; set; }

        [XmlAttribute]
        public int Size { get; set; }

        [XmlIgnore]
        public bool SizeSpecified { get; set; }

        [XmlAttribute]
        public int Precision { get; set; }

        [XmlIgnore]
        public bool PrecisionSpecified { get; set; }

        [XmlAttribute]
        public int Scale { get; set; }

        [XmlIgnore]
        public bool ScaleSpecified { get; set; }

        /// <summary>
        /// Nullable follows the same flag rule as a table column's Nullable.
        /// </summary>
        [XmlAttribute]
        public bool Nullable { get; set; }

        [XmlIgnore]
        public bool NullableSpecified { get; set; }

        /// <summary>
        /// The parameter's default value, as SQL text.
        /// </summary>
        [XmlAttribute]
        public string Default { get; set; }
    }
}
