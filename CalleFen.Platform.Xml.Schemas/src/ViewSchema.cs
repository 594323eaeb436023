/*
 * XmlSerializer classes for three root documents: ViewRequest, Sorting and VirtualField. A
 * ViewRequest lists Elements, and each Element reads one section through SectionFields,
 * ComputedFields, JoinDefs and a ConditionGroup. ComputationGroup and ConditionGroup contain lists
 * of themselves, so computations and conditions form trees. The sort entries of a Sorting document
 * and of a ViewRequest are separate classes, linked only by implicit conversions. Optional
 * value-type attributes use the XmlSerializer Specified pattern, and those without a Specified
 * partner are always written.
 */
namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml.Serialization;

    // XmlSerializer classes of the view documents: ViewRequest (a view definition), Sorting (a
    // custom sorting of a view) and VirtualField, with the computation, condition and join parts
    // they share.

    /// <summary>
    /// A view definition: its output columns, the section elements it reads, parameters and
    /// sorting.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("ViewRequest", IsNullable = false)]
    public class ViewRequest
    {
        /// <summary>
        /// XmlArrayItem turns each array into a wrapper element named after the property, here
        /// Columns holding Column children; Elements, Params and Sorting below have the same shape.
        /// </summary>
        [XmlArrayItem("Column", IsNullable = false)]
        public ViewRequestColumn[] Columns { get; set; }

        [XmlArrayItem("Element", IsNullable = false)]
        public ViewRequestElement[] Elements { get; set; }

        [XmlArrayItem("Param", IsNullable = false)]
        public Param[] Params { get; set; }

        /// <summary>
        /// This gives a Sorting element with DataSort children inside the ViewRequest, the same
        /// markup as a standalone Sorting document.
        /// </summary>
        [XmlArrayItem("DataSort", IsNullable = false)]
        public ViewRequestDataSort[] Sorting { get; set; }

        /// <summary>
        /// Version has no Specified partner, so it is always written and reads as 0 when absent.
        /// </summary>
        [XmlAttribute]
        public int Version { get; set; }
    }

    [System.Serializable()]
    public class ViewRequestColumn
    {
        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Because TypeInfo is serialized as an attribute, XmlSerializer can handle it only as a
        /// simple type such as an enum.
        /// </summary>
        [XmlAttribute]
        public TypeInfo Type { get; set; }
    }

    /// <summary>
    /// The part of a view that reads one section: its fields, computed fields, joins and
    /// conditions.
    /// </summary>
    [System.Serializable()]
    public class ViewRequestElement
    {
        [XmlArrayItem("SectionField", IsNullable = false)]
        public SectionField[] SectionFields { get; set; }

        [XmlArrayItem("ComputedField", IsNullable = false)]
        public ComputedField[] ComputedFields { get; set; }

        [XmlArrayItem("JoinDef", IsNullable = false)]
        public JoinDef[] JoinDefs { get; set; }

        /// <summary>
        /// With no attribute, ConditionGroup is written as a child element named after the
        /// property, and it stays null when that element is absent.
        /// </summary>
        public ConditionGroup ConditionGroup { get; set; }

        [XmlAttribute]
        public string SectionTypeID { get; set; }

        /// <summary>
        /// SkipInstanceLimit is written only when SkipInstanceLimitSpecified is true; after
        /// reading, the flag tells an absent attribute apart from an explicit false.
        /// </summary>
        [XmlAttribute]
        public bool SkipInstanceLimit { get; set; }

        [XmlIgnore]
        public bool SkipInstanceLimitSpecified { get; set; }
    }

    [System.Serializable()]
    public class ViewRequestDataSort
    {
        [XmlAttribute]
        public string SortColumn { get; set; }

        /// <summary>
        /// Ascending and Order have no Specified partners, so they are always written; an absent
        /// Ascending reads as false and an absent Order reads as 0.
        /// </summary>
        [XmlAttribute]
        public bool Ascending { get; set; }

        [XmlAttribute]
        public int Order { get; set; }
    }

    /// <summary>
    /// A custom sorting of a view, kept apart from the view definition.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("Sorting", IsNullable = false)]
    public class Sorting
    {
        /// <summary>
        /// Because this array holds SortingDataSort, not ViewRequestDataSort, it must be converted
        /// element by element through the operators below, since C# does not apply user-defined
        /// conversions to whole arrays.
        /// </summary>
        [XmlElement("DataSort")]
        public SortingDataSort[] DataSort { get; set; }
    }

    /// <summary>
    /// A sort entry of a custom sorting. It has the same content as a view's
    /// <see cref="ViewRequestDataSort"/>, and converts to and from it.
    /// </summary>
    [System.Serializable()]
    public class SortingDataSort
    {
        [XmlAttribute]
        public string SortColumn { get; set; }

        [XmlAttribute]
        public bool Ascending { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        /// <summary>
        /// The conversion builds a new object with the three attributes copied, so a later change
        /// to one side does not reach the other. A null source gives null instead of throwing.
        /// </summary>
        public static implicit operator ViewRequestDataSort(SortingDataSort sort)
        {
            return sort == null ? null : new ViewRequestDataSort { SortColumn = sort.SortColumn, Ascending = sort.Ascending, Order = sort.Order };
        }

        /// <summary>
        /// This is the reverse of the conversion above. For example, a ViewRequestDataSort with
        /// SortColumn "A", Ascending true and Order 2 becomes a SortingDataSort with those same
        /// three values.
        /// </summary>
        public static implicit operator SortingDataSort(ViewRequestDataSort sort)
        {
            return sort == null ? null : new SortingDataSort { SortColumn = sort.SortColumn, Ascending = sort.Ascending, Order = sort.Order };
        }
    }

    /// <summary>
    /// A view parameter; ContextWord names the context value that fills it.
    /// </summary>
    [System.Serializable()]
    public class Param
    {
        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public TypeInfo Type { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string ContextWord { get; set; }

        /// <summary>
        /// Flags is written only when FlagsSpecified is true, so a Param read without a Flags
        /// attribute keeps 0 with FlagsSpecified false.
        /// </summary>
        [XmlAttribute]
        public int Flags { get; set; }

        [XmlIgnore]
        public bool FlagsSpecified { get; set; }
    }

    /// <summary>
    /// A section field output by a view element, under the alias Alias.
    /// </summary>
    [System.Serializable()]
    public class SectionField
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public string SectionAlias { get; set; }
    }

    /// <summary>
    /// A field computed from a computation group, or chosen by the first matching case item.
    /// </summary>
    [System.Serializable()]
    public class ComputedField
    {
        /// <summary>
        /// ComputationGroup and ResultSwitch are independent child elements; each one reads as null
        /// when its element is absent.
        /// </summary>
        public ComputationGroup ComputationGroup { get; set; }

        /// <summary>
        /// ResultSwitch is a wrapper element whose CaseItem children fill the array.
        /// </summary>
        [XmlArrayItem("CaseItem", IsNullable = false)]
        public CaseItem[] ResultSwitch { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }

    [System.Serializable()]
    public class ComputationGroup
    {
        /// <summary>
        /// Child groups sit in a ComputationGroups wrapper, and each child can nest again, so the
        /// tree can be any depth.
        /// </summary>
        [XmlArrayItem("ComputationGroup", IsNullable = false)]
        public ComputationGroup[] ComputationGroups { get; set; }

        /// <summary>
        /// ComputationParts is a single child element, not an array.
        /// </summary>
        public ComputationGroupComputationParts ComputationParts { get; set; }

        [XmlAttribute]
        public ComputationGroupOperation Operation { get; set; }

        [XmlAttribute]
        public TypeInfo Type { get; set; }
    }

    /// <summary>
    /// The parts of a computation group, and the aggregation applied to them.
    /// </summary>
    [System.Serializable()]
    public class ComputationGroupComputationParts
    {
        public Aggregation Aggregation { get; set; }

        /// <summary>
        /// XmlElement adds no wrapper: the ComputationPart elements sit directly inside
        /// ComputationParts, written after Aggregation in declaration order.
        /// </summary>
        [XmlElement("ComputationPart")]
        public ComputationPart[] ComputationPart { get; set; }
    }

    [System.Serializable()]
    public class ComputationPart
    {
        public DataItem DataItem { get; set; }

        [XmlArrayItem("CaseItem", IsNullable = false)]
        public CaseItem[] CaseItems { get; set; }

        /// <summary>
        /// Type has no Specified partner, so every ComputationPart carries it.
        /// </summary>
        [XmlAttribute]
        public ComputationPartType Type { get; set; }
    }

    [System.Serializable()]
    public class CaseItem
    {
        public DataItem DataItem { get; set; }

        public ConditionGroup ConditionGroup { get; set; }

        [XmlAttribute]
        public string CheckValue { get; set; }

        /// <summary>
        /// Else and Order each have a Specified flag, so a CaseItem may carry neither attribute; a
        /// false OrderSpecified means the 0 in Order did not come from the document.
        /// </summary>
        [XmlAttribute]
        public bool Else { get; set; }

        [XmlIgnore]
        public bool ElseSpecified { get; set; }

        [XmlAttribute]
        public int Order { get; set; }

        [XmlIgnore]
        public bool OrderSpecified { get; set; }
    }

    /// <summary>
    /// A value: a section field, a parameter or a constant, optionally passed through a
    /// function with parameters.
    /// </summary>
    [System.Serializable()]
    public class DataItem
    {
        /// <summary>
        /// Parameters is a wrapper whose Parameter children hold their values as element text.
        /// </summary>
        [XmlArrayItem("Parameter", IsNullable = false)]
        public DataItemParameter[] Parameters { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string SectionAlias { get; set; }

        [XmlAttribute]
        public TypeInfo Type { get; set; }

        [XmlAttribute]
        public string Default { get; set; }

        [XmlAttribute]
        public DataItemFunction Function { get; set; }

        /// <summary>
        /// When FunctionSpecified is false, no Function attribute is written, and after reading,
        /// Function holds only the enum's default value.
        /// </summary>
        [XmlIgnore]
        public bool FunctionSpecified { get; set; }

        /// <summary>
        /// FetchName, IsParam and ProtectNull follow the same pattern: each bool is written only
        /// when its Specified flag is true.
        /// </summary>
        [XmlAttribute]
        public bool FetchName { get; set; }

        [XmlIgnore]
        public bool FetchNameSpecified { get; set; }

        [XmlAttribute]
        public bool IsParam { get; set; }

        [XmlIgnore]
        public bool IsParamSpecified { get; set; }

        [XmlAttribute]
        public bool ProtectNull { get; set; }

        [XmlIgnore]
        public bool ProtectNullSpecified { get; set; }
    }

    [System.Serializable()]
    public class DataItemParameter
    {
        /// <summary>
        /// XmlText maps the element's text content to this property; for example,
        /// &lt;Parameter&gt;abc&lt;/Parameter&gt; gives Value "abc".
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [System.Serializable()]
    public class Aggregation
    {
        /// <summary>
        /// Function and Type have no Specified partners and are always written.
        /// </summary>
        [XmlAttribute]
        public AggregationFunction Function { get; set; }

        [XmlAttribute]
        public TypeInfo Type { get; set; }

        [XmlAttribute]
        public string SectionAlias { get; set; }

        [XmlAttribute]
        public string PrimaryKey { get; set; }

        [XmlAttribute]
        public TypeInfo KeyType { get; set; }

        /// <summary>
        /// KeyType is written only when KeyTypeSpecified is true, while PrimaryKey is a string and
        /// is simply left out when null.
        /// </summary>
        [XmlIgnore]
        public bool KeyTypeSpecified { get; set; }

        /// <summary>
        /// String attributes such as Delimiter, OrderSection and OrderField are not written when
        /// null, and they read as null when absent.
        /// </summary>
        [XmlAttribute]
        public string Delimiter { get; set; }

        [XmlAttribute]
        public bool Distinct { get; set; }

        /// <summary>
        /// Distinct and OrderDescending each need their Specified flag set to appear in the output.
        /// </summary>
        [XmlIgnore]
        public bool DistinctSpecified { get; set; }

        [XmlAttribute]
        public string OrderSection { get; set; }

        [XmlAttribute]
        public string OrderField { get; set; }

        [XmlAttribute]
        public bool OrderDescending { get; set; }

        [XmlIgnore]
        public bool OrderDescendingSpecified { get; set; }
    }

    [System.Serializable()]
    public class ConditionGroup
    {
        [XmlArrayItem("Condition", IsNullable = false)]
        public Condition[] Conditions { get; set; }

        /// <summary>
        /// Conditions and nested ConditionGroups are two separate wrappers, so a group can mix leaf
        /// conditions with subgroups under one Operation attribute.
        /// </summary>
        [XmlArrayItem("ConditionGroup", IsNullable = false)]
        public ConditionGroup[] ConditionGroups { get; set; }

        [XmlAttribute]
        public ConditionGroupOperation Operation { get; set; }
    }

    [System.Serializable()]
    public class Condition
    {
        /// <summary>
        /// The operands of a condition sit in a ConditionItems wrapper of ConditionItem elements.
        /// </summary>
        [XmlArrayItem("ConditionItem", IsNullable = false)]
        public ConditionConditionItem[] ConditionItems { get; set; }

        [XmlAttribute]
        public ConditionOperation Operation { get; set; }
    }

    /// <summary>
    /// An operand of a view condition: a section field, a parameter or a constant (the text).
    /// </summary>
    [System.Serializable()]
    public class ConditionConditionItem
    {
        [XmlAttribute]
        public string SectionAlias { get; set; }

        [XmlAttribute]
        public TypeInfo Type { get; set; }

        /// <summary>
        /// Unlike DataItem.Type, this Type is optional: it is written only when TypeSpecified is
        /// true.
        /// </summary>
        [XmlIgnore]
        public bool TypeSpecified { get; set; }

        [XmlAttribute]
        public bool IsParam { get; set; }

        [XmlIgnore]
        public bool IsParamSpecified { get; set; }

        /// <summary>
        /// The operand is the element's text beside its attributes; for example, &lt;ConditionItem
        /// SectionAlias="s"&gt;X&lt;/ConditionItem&gt; gives SectionAlias "s" and Value "X".
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// A join of a view element to another section or table, under the alias Alias.
    /// </summary>
    [System.Serializable()]
    public class JoinDef
    {
        /// <summary>
        /// ConditionGroup and TreeInfo are optional child elements of a join and stay null when
        /// absent.
        /// </summary>
        public ConditionGroup ConditionGroup { get; set; }

        public TreeInfo TreeInfo { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public JoinDefType Type { get; set; }

        [XmlAttribute]
        public string SectionID { get; set; }

        [XmlAttribute]
        public string TableName { get; set; }

        [XmlAttribute]
        public string SourceAlias { get; set; }

        [XmlAttribute]
        public string SourceField { get; set; }

        [XmlAttribute]
        public string DestField { get; set; }

        [XmlAttribute]
        public TypeInfo DestFieldType { get; set; }

        /// <summary>
        /// DestFieldType and PrimaryKeyFieldType each appear only when their Specified flags are
        /// true.
        /// </summary>
        [XmlIgnore]
        public bool DestFieldTypeSpecified { get; set; }

        [XmlAttribute]
        public string PrimaryKeyField { get; set; }

        [XmlAttribute]
        public TypeInfo PrimaryKeyFieldType { get; set; }

        [XmlIgnore]
        public bool PrimaryKeyFieldTypeSpecified { get; set; }
    }

    [System.Serializable()]
    public class TreeInfo
    {
        [XmlAttribute]
        public string KeyField { get; set; }

        [XmlAttribute]
        public string ParentKeyField { get; set; }

        /// <summary>
        /// KeyFieldType has no Specified partner and is always written, while IsParentExpansion is
        /// optional.
        /// </summary>
        [XmlAttribute]
        public TypeInfo KeyFieldType { get; set; }

        [XmlAttribute]
        public bool IsParentExpansion { get; set; }

        [XmlIgnore]
        public bool IsParentExpansionSpecified { get; set; }
    }

    /// <summary>
    /// A virtual field: a section field or a computed field, with the joins it needs.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("VirtualField", IsNullable = false)]
    public class VirtualField
    {
        /// <summary>
        /// The two XmlElement attributes make Item a choice. When writing, the serializer picks the
        /// element name from the runtime type, SectionField or ComputedField; when reading, it
        /// builds the type that matches the element name. Any other type in Item cannot be
        /// serialized.
        /// </summary>
        [XmlElement("SectionField", typeof(SectionField))]
        [XmlElement("ComputedField", typeof(ComputedField))]
        public object Item { get; set; }

        /// <summary>
        /// JoinDefs is a wrapper of JoinDef elements, as in ViewRequestElement.
        /// </summary>
        [XmlArrayItem("JoinDef", IsNullable = false)]
        public JoinDef[] JoinDefs { get; set; }

        [XmlAttribute]
        public string SectionTypeID { get; set; }

        [XmlAttribute]
        public TypeInfo Type { get; set; }

        /// <summary>
        /// Version is always written and reads as 0 when absent.
        /// </summary>
        [XmlAttribute]
        public int Version { get; set; }
    }
}
