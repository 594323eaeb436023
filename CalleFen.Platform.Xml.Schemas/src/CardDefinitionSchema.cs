/*
 * Maps the card definition XML onto classes that XmlSerializer reads and writes, with
 * CardDefinition as the root element. The root holds arrays of sections, actions, modes,
 * transformations and virtual fields, and SectionType holds further sections of its own type, so a
 * definition forms a tree of any depth. Every bool attribute, and some int and enum ones, pairs
 * with an XmlIgnore flag named ...Specified. The serializer sets that flag when it reads the
 * attribute and writes the attribute only while the flag is true, so an absent attribute stays
 * distinct from an explicit false or 0.
 */
namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml.Serialization;

    /// <summary>
    /// The codes that the FetchMode attribute of a card definition holds.
    /// </summary>
    [System.Serializable()]
    public enum FetchMode
    {
        /// <summary>
        /// Each code is a distinct power of two. CardDefinition.FetchMode stores the number itself
        /// as an int, so the attribute reads, for example, FetchMode="2" for Section.
        /// </summary>
        Card = 1,

        Section = 2,

        SubSection = 4,

        Level = 8,

        Row = 16,
    }

    /// <summary>
    /// A card type definition: its sections, actions, modes, transformations and virtual fields.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("CardDefinition", IsNullable = false)]
    public class CardDefinition
    {
        /// <summary>
        /// XmlArrayItem without XmlArray makes a wrapper element named after the property, here
        /// Name, with one LocalizedString child per entry. A null array writes no wrapper at all.
        /// </summary>
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlArrayItem("Section", IsNullable = false)]
        public SectionType[] Sections { get; set; }

        [XmlArrayItem("Action", IsNullable = false)]
        public CardDefinitionAction[] Actions { get; set; }

        [XmlArrayItem("Mode", IsNullable = false)]
        public CardDefinitionMode[] Modes { get; set; }

        [XmlArrayItem("Transformation", IsNullable = false)]
        public TransformationType[] Transformations { get; set; }

        [XmlArrayItem("VirtualField", IsNullable = false)]
        public VirtualFieldType[] VirtualFields { get; set; }

        /// <summary>
        /// String attributes are written on the CardDefinition element and are left out when null.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        /// <summary>
        /// Version has no Specified flag, so it is always written, as 0 when never set.
        /// </summary>
        [XmlAttribute]
        public int Version { get; set; }

        [XmlAttribute]
        public string LibraryID { get; set; }

        [XmlAttribute]
        public string ProgID { get; set; }

        [XmlAttribute]
        public string DefaultSecurity { get; set; }

        [XmlAttribute]
        public string IconFile { get; set; }

        /// <summary>
        /// One of the <see cref="Schemas.FetchMode"/> codes.
        /// </summary>
        [XmlAttribute]
        public int FetchMode { get; set; }

        /// <summary>
        /// While this flag is false the attribute is not written. Reading a document that lacks it
        /// leaves FetchMode at 0, which is none of the FetchMode codes.
        /// </summary>
        [XmlIgnore]
        public bool FetchModeSpecified { get; set; }

        /// <summary>
        /// Each bool here and its Specified flag follow the same rule: an absent attribute leaves
        /// both of them false.
        /// </summary>
        [XmlAttribute]
        public bool AlwaysRead { get; set; }

        [XmlIgnore]
        public bool AlwaysReadSpecified { get; set; }

        [XmlAttribute]
        public bool CanBeTemplate { get; set; }

        [XmlIgnore]
        public bool CanBeTemplateSpecified { get; set; }

        [XmlAttribute]
        public bool Copyable { get; set; }

        [XmlIgnore]
        public bool CopyableSpecified { get; set; }

        [XmlAttribute]
        public bool CustomXMLExport { get; set; }

        [XmlIgnore]
        public bool CustomXMLExportSpecified { get; set; }

        [XmlAttribute]
        public bool Dictionary { get; set; }

        [XmlIgnore]
        public bool DictionarySpecified { get; set; }

        [XmlAttribute]
        public bool FolderCard { get; set; }

        [XmlIgnore]
        public bool FolderCardSpecified { get; set; }

        [XmlAttribute]
        public bool ItemsSelectable { get; set; }

        [XmlIgnore]
        public bool ItemsSelectableSpecified { get; set; }

        [XmlAttribute]
        public bool NoHardShortcuts { get; set; }

        [XmlIgnore]
        public bool NoHardShortcutsSpecified { get; set; }

        [XmlAttribute]
        public bool NoLockOnOpen { get; set; }

        [XmlIgnore]
        public bool NoLockOnOpenSpecified { get; set; }

        [XmlAttribute]
        public bool NonArchivable { get; set; }

        [XmlIgnore]
        public bool NonArchivableSpecified { get; set; }

        [XmlAttribute]
        public bool NonCreatable { get; set; }

        [XmlIgnore]
        public bool NonCreatableSpecified { get; set; }

        [XmlAttribute]
        public bool NonDeletable { get; set; }

        [XmlIgnore]
        public bool NonDeletableSpecified { get; set; }

        [XmlAttribute]
        public bool NonReplicable { get; set; }

        [XmlIgnore]
        public bool NonReplicableSpecified { get; set; }

        [XmlAttribute]
        public bool NonSearchable { get; set; }

        [XmlIgnore]
        public bool NonSearchableSpecified { get; set; }

        [XmlAttribute]
        public bool NonViewable { get; set; }

        [XmlIgnore]
        public bool NonViewableSpecified { get; set; }

        [XmlAttribute]
        public bool ReplTemplateOnly { get; set; }

        [XmlIgnore]
        public bool ReplTemplateOnlySpecified { get; set; }

        [XmlAttribute]
        public bool ShowLinked { get; set; }

        [XmlIgnore]
        public bool ShowLinkedSpecified { get; set; }

        [XmlAttribute]
        public bool SimpleSecurity { get; set; }

        [XmlIgnore]
        public bool SimpleSecuritySpecified { get; set; }

        [XmlAttribute]
        public bool UIExtension { get; set; }

        [XmlIgnore]
        public bool UIExtensionSpecified { get; set; }
    }

    /// <summary>
    /// The identity shared by card actions: the id and the localized name.
    /// </summary>
    [System.Serializable()]
    public class ActionType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlAttribute]
        public string ID { get; set; }
    }

    /// <summary>
    /// Inherits Name and ID from ActionType, so an Action element carries those two plus its own
    /// Alias.
    /// </summary>
    [System.Serializable()]
    public class CardDefinitionAction : ActionType
    {
        [XmlAttribute]
        public string Alias { get; set; }
    }

    /// <summary>
    /// Has the same members as CardDefinitionAction but is declared on its own rather than derived
    /// from ActionType.
    /// </summary>
    [System.Serializable()]
    public class CardDefinitionMode
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }

    /// <summary>
    /// A card section: its fields, nested sections, constraints, sorting, search words and
    /// display fields.
    /// </summary>
    [System.Serializable()]
    public class SectionType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        /// <summary>
        /// XmlElement on an array drops the wrapper: each field is a repeated Field child directly
        /// inside the section, unlike the wrapped Constraints, SortBy and SearchWords.
        /// </summary>
        [XmlElement("Field")]
        public FieldType[] Field { get; set; }

        /// <summary>
        /// Nested sections are repeated Section children of this same type, which is what lets
        /// sections nest to any depth.
        /// </summary>
        [XmlElement("Section")]
        public SectionType[] Section { get; set; }

        [XmlArrayItem("Constraint", IsNullable = false)]
        public ConstraintType[] Constraints { get; set; }

        /// <summary>
        /// Wrapped as SortBy with Field items whose text is a field alias; the array keeps their
        /// document order.
        /// </summary>
        [XmlArrayItem("Field", IsNullable = false)]
        public SectionTypeField[] SortBy { get; set; }

        [XmlArrayItem("SearchWord", IsNullable = false)]
        public SearchWordType[] SearchWords { get; set; }

        /// <summary>
        /// Has no XML attribute, so it maps to a DisplayFields child element, which is left out
        /// when null.
        /// </summary>
        public SectionTypeDisplayFields DisplayFields { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        /// <summary>
        /// Has no Specified flag, so the section's Type is always written, whatever value it holds.
        /// </summary>
        [XmlAttribute]
        public SectionTypeType Type { get; set; }

        [XmlAttribute]
        public string RowAlias { get; set; }

        /// <summary>
        /// PropName, PropValue, PropDispValue and PropType are plain string attributes, each left
        /// out when null.
        /// </summary>
        [XmlAttribute]
        public string PropName { get; set; }

        [XmlAttribute]
        public string PropValue { get; set; }

        [XmlAttribute]
        public string PropDispValue { get; set; }

        [XmlAttribute]
        public string PropType { get; set; }

        [XmlAttribute]
        public bool AllowConcurrentAccess { get; set; }

        [XmlIgnore]
        public bool AllowConcurrentAccessSpecified { get; set; }

        [XmlAttribute]
        public bool ContainsProperties { get; set; }

        [XmlIgnore]
        public bool ContainsPropertiesSpecified { get; set; }

        [XmlAttribute]
        public bool ItemsSelectable { get; set; }

        [XmlIgnore]
        public bool ItemsSelectableSpecified { get; set; }

        [XmlAttribute]
        public bool LogOptional { get; set; }

        [XmlIgnore]
        public bool LogOptionalSpecified { get; set; }

        [XmlAttribute]
        public bool NonCopyable { get; set; }

        [XmlIgnore]
        public bool NonCopyableSpecified { get; set; }

        [XmlAttribute]
        public bool SuppressSearch { get; set; }

        [XmlIgnore]
        public bool SuppressSearchSpecified { get; set; }

        [XmlAttribute]
        public bool SimpleSecurity { get; set; }

        [XmlIgnore]
        public bool SimpleSecuritySpecified { get; set; }
    }

    [System.Serializable()]
    public class SectionTypeDisplayFields
    {
        /// <summary>
        /// Repeated DisplayField string children with no wrapper; FormatString sits as an attribute
        /// on the same DisplayFields element.
        /// </summary>
        [XmlElement("DisplayField")]
        public string[] DisplayField { get; set; }

        [XmlAttribute]
        public string FormatString { get; set; }
    }

    /// <summary>
    /// A sort field of a section; the text is the field's alias.
    /// </summary>
    [System.Serializable()]
    public class SectionTypeField
    {
        [XmlAttribute]
        public bool Descending { get; set; }

        [XmlIgnore]
        public bool DescendingSpecified { get; set; }

        /// <summary>
        /// XmlText maps the element's text content, so reading &lt;Field
        /// Descending="true"&gt;Name&lt;/Field&gt; gives Value "Name" with Descending and
        /// DescendingSpecified both true.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [System.Serializable()]
    public class SearchWordType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }

    [System.Serializable()]
    public class ConstraintType
    {
        /// <summary>
        /// Each constrained field is a repeated ConstraintField text child.
        /// </summary>
        [XmlElement("ConstraintField")]
        public string[] ConstraintField { get; set; }

        /// <summary>
        /// Unlike SectionType.Type, this enum attribute is optional and depends on TypeSpecified.
        /// </summary>
        [XmlAttribute]
        public ConstraintTypeType Type { get; set; }

        [XmlIgnore]
        public bool TypeSpecified { get; set; }

        [XmlAttribute]
        public bool AllowNulls { get; set; }

        [XmlIgnore]
        public bool AllowNullsSpecified { get; set; }
    }

    /// <summary>
    /// A section field. RefType and RefSection name the card type and section that a reference
    /// field points to; RefFields are the fields taken over from there.
    /// </summary>
    [System.Serializable()]
    public class FieldType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlElement("Enum")]
        public FieldTypeEnum[] Enum { get; set; }

        /// <summary>
        /// Wrapped as RefFields; each item's text names a field of the section given by RefType and
        /// RefSection.
        /// </summary>
        [XmlArrayItem("RefField", IsNullable = false)]
        public FieldTypeRefField[] RefFields { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        /// <summary>
        /// Type is always written, whereas Max, RefKind and CopyBehavior are written only when
        /// their Specified flags are set.
        /// </summary>
        [XmlAttribute]
        public FieldTypeType Type { get; set; }

        [XmlAttribute]
        public string DefaultValue { get; set; }

        /// <summary>
        /// An absent Max (flag false, value 0) stays distinct from an explicit Max="0".
        /// </summary>
        [XmlAttribute]
        public int Max { get; set; }

        [XmlIgnore]
        public bool MaxSpecified { get; set; }

        [XmlAttribute]
        public FieldTypeRefKind RefKind { get; set; }

        [XmlIgnore]
        public bool RefKindSpecified { get; set; }

        [XmlAttribute]
        public string RefType { get; set; }

        [XmlAttribute]
        public string RefSection { get; set; }

        [XmlAttribute]
        public FieldTypeCopyBehavior CopyBehavior { get; set; }

        [XmlIgnore]
        public bool CopyBehaviorSpecified { get; set; }

        [XmlAttribute]
        public bool DeleteLinkedOnValueChange { get; set; }

        [XmlIgnore]
        public bool DeleteLinkedOnValueChangeSpecified { get; set; }

        [XmlAttribute]
        public bool NotNull { get; set; }

        [XmlIgnore]
        public bool NotNullSpecified { get; set; }

        [XmlAttribute]
        public bool ShownInUI { get; set; }

        [XmlIgnore]
        public bool ShownInUISpecified { get; set; }

        [XmlAttribute]
        public bool SuppressSearch { get; set; }

        [XmlIgnore]
        public bool SuppressSearchSpecified { get; set; }

        /// <summary>
        /// Serialized as the System attribute. Inside this class body, the simple name System
        /// refers to this property rather than to the namespace.
        /// </summary>
        [XmlAttribute]
        public bool System { get; set; }

        [XmlIgnore]
        public bool SystemSpecified { get; set; }

        [XmlAttribute]
        public bool UserDependent { get; set; }

        [XmlIgnore]
        public bool UserDependentSpecified { get; set; }
    }

    [System.Serializable()]
    public class FieldTypeEnum
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        /// <summary>
        /// Value has no Specified flag, so every enum entry is written with a number, 0 when never
        /// set.
        /// </summary>
        [XmlAttribute]
        public int Value { get; set; }
    }

    /// <summary>
    /// A field taken over from the referenced section; the text is the source field's name.
    /// </summary>
    [System.Serializable()]
    public class FieldTypeRefField
    {
        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public bool SysField { get; set; }

        [XmlIgnore]
        public bool SysFieldSpecified { get; set; }

        /// <summary>
        /// The text content is held in Value, while Alias and SysField are attributes on the same
        /// RefField element.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// A card transformation; FileRef names the file that holds its rule.
    /// </summary>
    [System.Serializable()]
    public class TransformationType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public TransformationTypeType Type { get; set; }

        /// <summary>
        /// FileRef and Language are left out when null. Default and ContentType are written only
        /// when their Specified flags are set, but Type is always written.
        /// </summary>
        [XmlAttribute]
        public string FileRef { get; set; }

        [XmlAttribute]
        public string Language { get; set; }

        [XmlAttribute]
        public bool Default { get; set; }

        [XmlIgnore]
        public bool DefaultSpecified { get; set; }

        [XmlAttribute]
        public TransformationTypeContentType ContentType { get; set; }

        [XmlIgnore]
        public bool ContentTypeSpecified { get; set; }
    }

    /// <summary>
    /// A virtual field of a card; Data holds its definition.
    /// </summary>
    [System.Serializable()]
    public class VirtualFieldType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        /// <summary>
        /// Data maps to a Data child element holding text, not to an attribute.
        /// </summary>
        public string Data { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }

    /// <summary>
    /// A log: its columns and operations.
    /// </summary>
    [System.Serializable()]
    public class LogType
    {
        /// <summary>
        /// The name and the column and operation lists are wrapped arrays, like those of
        /// CardDefinition.
        /// </summary>
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlArrayItem("Column", IsNullable = false)]
        public LogColumnType[] Columns { get; set; }

        [XmlArrayItem("Operation", IsNullable = false)]
        public LogOperationType[] Operations { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }

    [System.Serializable()]
    public class LogColumnType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }

        /// <summary>
        /// Reuses the field type enum and has no Specified flag, so it is always written.
        /// </summary>
        [XmlAttribute]
        public FieldTypeType Type { get; set; }
    }

    [System.Serializable()]
    public class LogOperationType
    {
        [XmlArrayItem("LocalizedString", IsNullable = false)]
        public LocalizedStringsLocalizedString[] Name { get; set; }

        /// <summary>
        /// Operation attributes reuse LogColumnType and are wrapped as LogAttributes with Attribute
        /// items.
        /// </summary>
        [XmlArrayItem("Attribute", IsNullable = false)]
        public LogColumnType[] LogAttributes { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }
}
