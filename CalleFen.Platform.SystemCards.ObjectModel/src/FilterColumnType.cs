/*
 * Describes, for each view data type, how a filter on a column of that type behaves: an alias, the
 * CLR type of filter values, the field type for search conditions, the view column type, the
 * allowed operations and the default one. The setters are private, so only this class can fill in
 * a column type, and WellKnownColumnTypes does so for eight data types. Every operation is taken
 * from FilterConditionOperation.WellKnownOperations, so entries share those operation objects.
 */
using System;
using System.Collections.Generic;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.ObjectManager.ViewModel;
using CalleFen.Platform.ObjectManager.Metadata;


namespace CalleFen.Platform.SystemCards.ObjectModel
{
    /// <summary>
    /// Dictionary entries are shared instances, and DateFormat is the only public setter, so
    /// assigning it on an entry changes it for every user of that entry.
    /// </summary>
    public class FilterColumnType
    {
        internal FilterColumnType()
        {
        }

        /// <summary>
        /// A short name per entry that need not match the DataType name, for example "Float" for
        /// DataType.Double and "UniqueId" for DataType.Reference.
        /// </summary>
        public String Alias { get; private set; }
        /// <summary>
        /// No entry in WellKnownColumnTypes sets this, so it stays null until a caller assigns it.
        /// </summary>
        public String DateFormat { get; set; }
        /// <summary>
        /// DateTime, Decimal, Double and Int32 share the NumericOperations list object, and String
        /// and UnistringText share StringOperations, so an edit to either static list reaches every
        /// type that uses it.
        /// </summary>
        public IEnumerable<FilterConditionOperation> Operations { get; private set; }
        /// <summary>
        /// Equals for every entry except String and UnistringText, which default to Contains; in
        /// each entry the default is also a member of Operations.
        /// </summary>
        public FilterConditionOperation DefaultOperation { get; private set; }
        /// <summary>
        /// Not unique per entry: String and UnistringText both use System.String, and Reference
        /// uses Guid.
        /// </summary>
        public Type ValueRawType { get; private set; }
        /// <summary>
        /// For example, DataType.Double maps to FieldType.Float and DataType.Reference maps to
        /// FieldType.UniqueId.
        /// </summary>
        internal FieldType ConditionFieldType { get; private set; }
        /// <summary>
        /// Equals the dictionary key in every entry, so an entry can report its own key.
        /// </summary>
        internal DataType ViewColumnType { get; private set; }

        /// <summary>
        /// Offers equality, set membership and the four ordering comparisons, with no range or text
        /// operations. Static initializers run in text order, so this list and StringOperations
        /// must stay above WellKnownColumnTypes; otherwise those entries would get null Operations.
        /// </summary>
        internal static readonly List<FilterConditionOperation> NumericOperations = new List<FilterConditionOperation>
        {
            FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.NotEquals],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.OneOf],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.NotOneOf],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.GreaterThan],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.GreaterEqual],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.LessThan],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.LessEqual]
        };

        /// <summary>
        /// This list is shared by String and UnistringText. It adds Between, NotBetween, StartsWith
        /// and the Contains family, and has no greater or less comparisons.
        /// </summary>
        internal static readonly List<FilterConditionOperation> StringOperations = new List<FilterConditionOperation>
        {
            FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.NotEquals],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.OneOf],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.NotOneOf],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.BetweenValues],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.NotBetweenValues],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.StartsWith],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.Contains],
            FilterConditionOperation.WellKnownOperations[ConditionOperation.NotContains]
        };

        /// <summary>
        /// Keyed by view DataType; the collection initializer throws on a repeated key. Boolean and
        /// Reference get their own lists with only the equality and membership operations.
        /// </summary>
        internal static readonly Dictionary<DataType, FilterColumnType> WellKnownColumnTypes = new Dictionary<DataType, FilterColumnType>
        {
            {
                DataType.Boolean,
                new FilterColumnType
                {
                    Alias = "Bool",
                    ValueRawType = typeof(Boolean),
                    ConditionFieldType = FieldType.Boolean,
                    ViewColumnType = DataType.Boolean,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                    Operations = new List<FilterConditionOperation>
                    {
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.NotEquals],
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.OneOf],
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.NotOneOf]
                    }
                }
            },
            {
                DataType.DateTime,
                new FilterColumnType
                {
                    Alias = "DateTime",
                    ValueRawType = typeof(DateTime),
                    ConditionFieldType = FieldType.DateTime,
                    ViewColumnType = DataType.DateTime,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                    Operations = FilterColumnType.NumericOperations
                }
            },
            {
                DataType.Decimal,
                new FilterColumnType
                {
                    Alias = "Decimal",
                    ValueRawType = typeof(Decimal),
                    ConditionFieldType = FieldType.Decimal,
                    ViewColumnType = DataType.Decimal,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                    Operations = FilterColumnType.NumericOperations
                }
            },
            {
                DataType.Double,
                new FilterColumnType
                {
                    Alias = "Float",
                    ValueRawType = typeof(Double),
                    ConditionFieldType = FieldType.Float,
                    ViewColumnType = DataType.Double,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                    Operations = FilterColumnType.NumericOperations
                }
            },
            {
                DataType.Int32,
                new FilterColumnType
                {
                    Alias = "Integer",
                    ValueRawType = typeof(Int32),
                    ConditionFieldType = FieldType.Integer,
                    ViewColumnType = DataType.Int32,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                    Operations = FilterColumnType.NumericOperations
                }
            },
            {
                DataType.String,
                new FilterColumnType
                {
                    Alias = "String",
                    ValueRawType = typeof(String),
                    ConditionFieldType = FieldType.String,
                    ViewColumnType = DataType.String,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Contains],
                    Operations = FilterColumnType.StringOperations
                }
            },
            {
                DataType.UnistringText,
                new FilterColumnType
                {
                    Alias = "Unistring",
                    ValueRawType = typeof(String),
                    ConditionFieldType = FieldType.Unistring,
                    ViewColumnType = DataType.UnistringText,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Contains],
                    Operations = FilterColumnType.StringOperations
                }
            },
            {
                DataType.Reference,
                new FilterColumnType
                {
                    Alias = "UniqueId",
                    ValueRawType = typeof(Guid),
                    ConditionFieldType = FieldType.UniqueId,
                    ViewColumnType = DataType.Reference,
                    DefaultOperation = FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                    Operations = new List<FilterConditionOperation>
                    {
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.Equals],
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.NotEquals],
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.OneOf],
                        FilterConditionOperation.WellKnownOperations[ConditionOperation.NotOneOf]
                    }
                }
            }
        };
    }
}
