namespace CalleFen.Platform.Xml.Schemas
{
    using System;
    using System.Xml.Serialization;

    // XmlSerializer classes of the search documents: Search (the whole query), SectionQuery (one
    // section's conditions) and FileSearch.

    /// <summary>
    /// A search query: parameters, attributive and full-text parts, scope and options.
    /// </summary>
    [Serializable()]
    [XmlRoot("Search", IsNullable = false)]
    public class Search
    {
        [XmlArrayItem("Param", IsNullable = false)]
        public SearchParam[] Params { get; set; }

        public SearchAttributiveSearch AttributiveSearch { get; set; }

        public FulltextSearchType FulltextSearch { get; set; }

        public ScopeType Scope { get; set; }

        [XmlAttribute]
        public bool AllCards { get; set; }

        [XmlIgnore]
        public bool AllCardsSpecified { get; set; }

        [XmlAttribute]
        public bool DirectXML { get; set; }

        [XmlIgnore]
        public bool DirectXMLSpecified { get; set; }

        [XmlAttribute]
        public int Limit { get; set; }

        [XmlIgnore]
        public bool LimitSpecified { get; set; }

        [XmlAttribute]
        public bool Archived { get; set; }

        [XmlIgnore]
        public bool ArchivedSpecified { get; set; }

        [XmlAttribute]
        public bool Deleted { get; set; }

        [XmlIgnore]
        public bool DeletedSpecified { get; set; }

        [XmlAttribute]
        public SearchCombineResults CombineResults { get; set; }

        [XmlIgnore]
        public bool CombineResultsSpecified { get; set; }

        [XmlAttribute]
        public int SearchTopicHops { get; set; }

        [XmlIgnore]
        public bool SearchTopicHopsSpecified { get; set; }

        [XmlAttribute]
        public int SearchLinkedHops { get; set; }

        [XmlIgnore]
        public bool SearchLinkedHopsSpecified { get; set; }

        /// <summary>
        /// The link types to follow, as the integer of the link-type flags.
        /// </summary>
        [XmlAttribute]
        public int LinkTypes { get; set; }

        [XmlIgnore]
        public bool LinkTypesSpecified { get; set; }

        /// <summary>
        /// The link directions to follow, as the integer of the link-direction flags.
        /// </summary>
        [XmlAttribute]
        public int LinkDirections { get; set; }

        [XmlIgnore]
        public bool LinkDirectionsSpecified { get; set; }
    }

    [Serializable()]
    public class SearchParam
    {
        [XmlAttribute]
        public string Alias { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public SearchTypeInfo Type { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public int Flags { get; set; }

        [XmlIgnore]
        public bool FlagsSpecified { get; set; }
    }

    [Serializable()]
    public class SearchAttributiveSearch
    {
        [XmlElement("CardTypeQuery")]
        public CardTypeQueryType[] CardTypeQuery { get; set; }
    }

    /// <summary>
    /// The section queries that a card type's cards must satisfy; with AllCards every card of
    /// the type is found.
    /// </summary>
    [Serializable()]
    public class CardTypeQueryType
    {
        [XmlElement("SectionQuery")]
        public SectionQuery[] SectionQuery { get; set; }

        [XmlAttribute]
        public string CardTypeID { get; set; }

        [XmlAttribute]
        public bool AllCards { get; set; }

        [XmlIgnore]
        public bool AllCardsSpecified { get; set; }
    }

    /// <summary>
    /// A query over the rows of one section: the conditions, the joined sections, the fields to
    /// return, and how the result combines with the other section queries.
    /// </summary>
    [Serializable()]
    [XmlRoot("SectionQuery", IsNullable = false)]
    public class SectionQuery
    {
        public SectionQueryOptions Options { get; set; }

        public ConditionGroupType ConditionGroup { get; set; }

        [XmlArrayItem("JoinSection", IsNullable = false)]
        public JoinSectionType[] JoinSections { get; set; }

        [XmlArrayItem("Param", IsNullable = false)]
        public SearchParam[] Params { get; set; }

        [XmlArrayItem("Field", IsNullable = false)]
        public string[] ReturnFields { get; set; }

        [XmlAttribute]
        public string SectionTypeID { get; set; }

        [XmlAttribute]
        public SectionQueryOperation Operation { get; set; }

        [XmlIgnore]
        public bool OperationSpecified { get; set; }
    }

    [Serializable()]
    public class SectionQueryOptions
    {
        [XmlAttribute]
        public string Limit { get; set; }
    }

    /// <summary>
    /// A section joined to a section query under the alias Name: its WithField matches the
    /// SectionField of the section named by JoinWith (the main section when empty).
    /// </summary>
    [Serializable()]
    public class JoinSectionType
    {
        [XmlArrayItem("Field", IsNullable = false)]
        public string[] ReturnFields { get; set; }

        [XmlAttribute]
        public string ID { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string TableName { get; set; }

        [XmlAttribute]
        public string JoinWith { get; set; }

        [XmlAttribute]
        public string WithField { get; set; }

        [XmlAttribute]
        public string SectionField { get; set; }
    }

    [Serializable()]
    public class ConditionGroupType
    {
        [XmlElement("Condition")]
        public ConditionType[] Condition { get; set; }

        [XmlElement("ConditionGroup")]
        public ConditionGroupType[] ConditionGroup { get; set; }

        [XmlAttribute]
        public ConditionGroupTypeOperation Operation { get; set; }
    }

    /// <summary>
    /// One condition on a field: the operation, its values, or a parameter that supplies them.
    /// </summary>
    [Serializable()]
    public class ConditionType
    {
        public ConditionTypeField Field { get; set; }

        [XmlElement("Value")]
        public ConditionTypeValue[] Value { get; set; }

        public AggregateType Aggregate { get; set; }

        [XmlAttribute]
        public ConditionTypeOP Op { get; set; }

        [XmlAttribute]
        public string SectionAlias { get; set; }

        [XmlAttribute]
        public bool SystemField { get; set; }

        [XmlIgnore]
        public bool SystemFieldSpecified { get; set; }

        [XmlAttribute]
        public bool Parameter { get; set; }

        [XmlIgnore]
        public bool ParameterSpecified { get; set; }

        [XmlAttribute]
        public string ParameterAlias { get; set; }

        [XmlAttribute]
        public string ParameterName { get; set; }

        [XmlAttribute]
        public string ParameterID { get; set; }
    }

    /// <summary>
    /// The field of a condition; the text is the field's name.
    /// </summary>
    [Serializable()]
    public class ConditionTypeField
    {
        [XmlAttribute]
        public string FieldType { get; set; }

        [XmlAttribute]
        [System.ComponentModel.DefaultValue(FieldSubType.None)]
        public FieldSubType SubType { get; set; } = FieldSubType.None;

        [XmlAttribute]
        public string SubTypeID { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable()]
    public class ConditionTypeValue
    {
        [XmlText]
        public string Value { get; set; }
    }

    [Serializable()]
    public class AggregateType
    {
        public ConditionGroupType ConditionGroup { get; set; }

        [XmlAttribute]
        public string Function { get; set; }

        [XmlAttribute]
        public bool Distinct { get; set; }

        [XmlIgnore]
        public bool DistinctSpecified { get; set; }
    }

    [Serializable()]
    public class FulltextSearchType
    {
        [XmlAttribute]
        public string QueryString { get; set; }

        [XmlAttribute]
        public SearchModeType Mode { get; set; }

        [XmlIgnore]
        public bool ModeSpecified { get; set; }
    }

    /// <summary>
    /// Where a search looks: card types, cards, folders and files.
    /// </summary>
    [Serializable()]
    public class ScopeType
    {
        public ScopeTypeCardTypes CardTypes { get; set; }

        public ScopeTypeCards Cards { get; set; }

        public ScopeTypeFolders Folders { get; set; }

        public ScopeTypeFiles Files { get; set; }
    }

    [Serializable()]
    public class ScopeTypeCardTypes
    {
        [XmlElement("CardType")]
        public CardTypeType[] CardType { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool EnabledSpecified { get; set; }
    }

    [Serializable()]
    public class ScopeTypeCards
    {
        [XmlElement("Card")]
        public CardType[] Card { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool EnabledSpecified { get; set; }
    }

    [Serializable()]
    public class ScopeTypeFolders
    {
        [XmlElement("Folder")]
        public FolderType[] Folder { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool EnabledSpecified { get; set; }
    }

    [Serializable()]
    public class ScopeTypeFiles
    {
        public FileTypeDate Date { get; set; }

        public FileTypeSize Size { get; set; }

        [XmlAttribute]
        public string Mask { get; set; }

        [XmlAttribute]
        public bool Enabled { get; set; }

        [XmlIgnore]
        public bool EnabledSpecified { get; set; }
    }

    /// <summary>
    /// A card type of the scope; the text is the card type id.
    /// </summary>
    [Serializable()]
    public class CardTypeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// A card of the scope; the text is the card id.
    /// </summary>
    [Serializable()]
    public class CardType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// A folder of the scope; the text is the folder id.
    /// </summary>
    [Serializable()]
    public class FolderType
    {
        [XmlAttribute]
        public bool IncludeSubFolders { get; set; }

        [XmlIgnore]
        public bool IncludeSubFoldersSpecified { get; set; }

        [XmlAttribute]
        public bool HasSearchResults { get; set; }

        [XmlIgnore]
        public bool HasSearchResultsSpecified { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [Serializable()]
    public class FileTypeDate
    {
        [XmlAttribute]
        public FileTypeDateLimitType LimitType { get; set; }

        [XmlAttribute]
        public DateTime After { get; set; }

        [XmlIgnore]
        public bool AfterSpecified { get; set; }

        [XmlAttribute]
        public DateTime Before { get; set; }

        [XmlIgnore]
        public bool BeforeSpecified { get; set; }
    }

    [Serializable()]
    public class FileTypeSize
    {
        [XmlAttribute]
        public int Min { get; set; }

        [XmlIgnore]
        public bool MinSpecified { get; set; }

        [XmlAttribute]
        public int Max { get; set; }

        [XmlIgnore]
        public bool MaxSpecified { get; set; }
    }

    /// <summary>
    /// A search for files by name mask, full-text query, creation date and size.
    /// </summary>
    [Serializable()]
    [XmlRoot("FileSearch", IsNullable = false)]
    public class FileSearch
    {
        public FileSearchDate Date { get; set; }

        public FileSearchSize Size { get; set; }

        [XmlAttribute]
        public string Mask { get; set; }

        [XmlAttribute]
        public string FullTextQuery { get; set; }
    }

    [Serializable()]
    public class FileSearchDate
    {
        [XmlAttribute]
        public DateTime After { get; set; }

        [XmlIgnore]
        public bool AfterSpecified { get; set; }

        [XmlAttribute]
        public DateTime Before { get; set; }

        [XmlIgnore]
        public bool BeforeSpecified { get; set; }
    }

    [Serializable()]
    public class FileSearchSize
    {
        [XmlAttribute]
        public int Min { get; set; }

        [XmlIgnore]
        public bool MinSpecified { get; set; }

        [XmlAttribute]
        public int Max { get; set; }

        [XmlIgnore]
        public bool MaxSpecified { get; set; }
    }
}
