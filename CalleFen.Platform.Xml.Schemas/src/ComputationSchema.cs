namespace CalleFen.Platform.Xml.Schemas
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum AggregationFunction
    {
        
        None,
        
        Min,
        
        Max,
        
        Count,
        
        Avg,
        
        Sum,
        
        Concatenate,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum AggregationTypeFunction
    {
        
        Count,
        
        Min,
        
        Max,
        
        Sum,
        
        Avg,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ComputationGroupOperation
    {
        
        Add,
        
        Subtract,
        
        Multiply,
        
        Divide,
        
        And,
        
        Or,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ComputationPartType
    {
        
        Simple,
        
        Switch,
        
        ConditionList,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum ConditionGroupOperation
    {
        
        And,
        
        Or,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ConditionGroupTypeOperation
    {
        
        [XmlEnum("AND")] And,
        
        [XmlEnum("OR")] Or,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum ConditionOperation
    {
        
        EQUALS,
        
        NOTEQUALS,
        
        LESSEQUAL,
        
        LESSTHAN,
        
        GREATEREQUAL,
        
        GREATERTHAN,
        
        ISNULL,
        
        ISNOTNULL,
        
        ONEOF,
        
        NOTONEOF,
        
        STREQUALS,
        
        STRNOTEQUALS,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum ConditionTypeOP
    {
        
        [XmlEnum("EQUALS")] @Equals,
        
        [XmlEnum("EQ")] AllEquals,
        
        [XmlEnum("NOTEQUALS")] NotEquals,
        
        [XmlEnum("NE")] AllNotEquals,
        
        [XmlEnum("LESSEQUAL")] LessEqual,
        
        [XmlEnum("LE")] AllLessEqual,
        
        [XmlEnum("LESSTHAN")] LessThan,
        
        [XmlEnum("LT")] AllLessThan,
        
        [XmlEnum("GREATEREQUAL")] GreaterEqual,
        
        [XmlEnum("GE")] AllGreaterEqual,
        
        [XmlEnum("GREATERTHAN")] GreaterThan,
        
        [XmlEnum("GT")] AllGreaterThan,
        
        [XmlEnum("STARTSWITH")] StartsWith,
        
        [XmlEnum("STW")] AllStartsWith,
        
        [XmlEnum("ENDSWITH")] EndsWith,
        
        [XmlEnum("ENW")] AllEndsWith,
        
        [XmlEnum("CONTAINS")] Contains,
        
        [XmlEnum("CNT")] AllContains,
        
        [XmlEnum("NOTCONTAINS")] NotContains,
        
        [XmlEnum("NOTCNT")] AllNotContains,
        
        [XmlEnum("ISNULL")] IsNull,
        
        [XmlEnum("NL")] AllIsNull,
        
        [XmlEnum("ISNOTNULL")] IsNotNull,
        
        [XmlEnum("NOTNL")] AllIsNotNull,
        
        [XmlEnum("ONEOF")] OneOf,
        
        [XmlEnum("IN")] AllOneOf,
        
        [XmlEnum("NOTONEOF")] NotOneOf,
        
        [XmlEnum("NIN")] AllNotOneOf,
        
        [XmlEnum("STREQUALS")] StrEquals,
        
        [XmlEnum("STREQ")] AllStrEquals,
        
        [XmlEnum("STRNOTEQUALS")] StrNotEquals,
        
        [XmlEnum("STRNE")] AllStrNotEquals,

        [XmlEnum("BETWEEN")] Between,

        [XmlEnum("BTW")] AllBetween,

        [XmlEnum("NOTBETWEEN")] NotBetween,

        [XmlEnum("NBTW")] AllNotBetween,

        [XmlEnum("ISCHILDOF")] IsChildOf,

        [XmlEnum("CH")] AllIsChildOf,

        [XmlEnum("ISPARENTOF")] IsParentOf,

        [XmlEnum("PAR")] AllIsParentOf
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum ConstraintTypeType
    {
        
        UniqueGlobal,
        
        UniqueCard,
        
        UniqueSection,
        
        UniqueTree,
        
        Index,
        
        UniqueIndex,
        
        ClusteredIndex,
        
        UniqueClusteredIndex,

        PrimaryKey,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum DataItemFunction
    {
        
        None,
        
        Left,
        
        Right,
        
        Substring,
        
        Replace,
        
        GetDate,
        
        DateAdd,
        
        DatePart,
        
        Negate,
        
        ToString,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.callefen.com/Platform/2008-10-31/DatabaseModel")]
    public enum DbDataType
    {
        
        Bit,
        
        Byte,
        
        [XmlEnum("Short")] SmallInt,
        
        [XmlEnum("Int")] Integer,
        
        [XmlEnum("Long")] BigInt,
        
        [XmlEnum("Single")] Float,
        
        Double,
        
        [XmlEnum("Decimal")] Money,
        
        DateTime,
        
        Date,
        
        Time,
        
        Timestamp,
        
        String,
        
        FixedString,
        
        AnsiString,
        
        FixedAnsiString,
        
        Text,
        
        AnsiText,
        
        Binary,
        
        Guid,
        
        SysName,
        
        Variant,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.callefen.com/Platform/2008-10-31/DatabaseModel")]
    public enum DbParameterDirection
    {
        
        In,
        
        Out,
        
        InOut,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.callefen.com/Platform/2008-10-31/DatabaseModel")]
    public enum DbSortOrder
    {
        
        Ascending,
        
        Descending,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.callefen.com/Platform/2008-10-31/DatabaseModel")]
    public enum DbTableColumnModifier
    {
        
        Identity,
        
        [XmlEnum("RowGUID")] RowGuid,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.callefen.com/Platform/2008-10-31/DatabaseModel")]
    public enum DbTableForeignKeyAction
    {
        
        NoAction,
        
        Cascade,
        
        SetNull,
        
        SetDefault,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    public enum FieldSubType
    {
        
        String,
        
        [XmlEnum("Integer")] Int,
        
        Double,
        
        Date,
        
        [XmlEnum("Boolean")] Bool,
        
        Employee,
        
        Department,
        
        Group,
        
        Role,
        
        Universal,
        
        Time,
        
        DateTime,
        
        PartnerEmployee,
        
        PartnerDepartment,
        
        [XmlEnum("CardReference")] CardRef,
        
        CardType,
        
        CardState,

        None
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum FieldTypeCopyBehavior
    {
        
        Null,
        
        Copy,
        
        CreateNew,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum FieldTypeRefKind
    {
        
        [XmlEnum("Simple")] None,
        
        Weak,
        
        Auto,
        
        Hard,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum FieldTypeType
    {
        
        [XmlEnum("int")] Int,
        
        [XmlEnum("bool")] Bool,
        
        [XmlEnum("datetime")] DateTime,
        
        [XmlEnum("date")] Date,
        
        [XmlEnum("time")] Time,
        
        [XmlEnum("enum")] Enum,
        
        [XmlEnum("bitmask")] Bitmask,
        
        [XmlEnum("uniqueid")] UniqueId,
        
        [XmlEnum("userid")] UserId,
        
        [XmlEnum("string")] String,
        
        [XmlEnum("unistring")] Unistring,
        
        [XmlEnum("fileid")] FileId,
        
        [XmlEnum("float")] Float,
        
        [XmlEnum("refid")] RefId,
        
        [XmlEnum("refcardid")] RefCardId,
        
        [XmlEnum("text")] Text,
        
        [XmlEnum("unitext")] Unitext,
        
        [XmlEnum("binary")] Binary,
        
        [XmlEnum("image")] Image,
        
        [XmlEnum("sdid")] Sdid,
        
        [XmlEnum("decimal")] Decimal,
        
        [XmlEnum("variant")] Variant,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum FileTypeDateLimitType
    {
        
        LastDay,
        
        LastTwoDays,
        
        LastWeek,
        
        LastMonth,
        
        UserDefined,
        
        None,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
    public enum ItemsChoiceType
    {
        
        [System.Xml.Serialization.XmlEnumAttribute("##any:")]
        Item,
        
        X509CRL,
        
        X509Certificate,
        
        X509IssuerSerial,
        
        X509SKI,
        
        X509SubjectName,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
    public enum ItemsChoiceType1
    {
        
        [System.Xml.Serialization.XmlEnumAttribute("##any:")]
        Item,
        
        PGPKeyID,
        
        PGPKeyPacket,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
    [System.Serializable()]
    public enum ItemsChoiceType2
    {
        
        [System.Xml.Serialization.XmlEnumAttribute("##any:")]
        Item,
        
        KeyName,
        
        KeyValue,
        
        MgmtData,
        
        PGPData,
        
        RetrievalMethod,
        
        SPKIData,
        
        X509Data,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum JoinDefType
    {
        
        Regular,
        
        Tree,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum MethodCallParameterType
    {
        
        @bool,
        
        @byte,
        
        @short,
        
        integer,
        
        @long,
        
        single,
        
        @double,
        
        @decimal,
        
        uniqueidentifier,
        
        @char,
        
        @string,
        
        datetime,
        
        text,
        
        binary,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum ParameterTypeType
    {
        
        @bool,
        
        integer,
        
        @double,
        
        @string,
        
        uniqueidentifier,
        
        datetime,
        
        text,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum ReportTypeParameterType
    {
        
        @string,
        
        integer,
        
        @double,
        
        datetime,
        
        @bool,
        
        uniqueidentifier,

        text,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum SearchCombineResults
    {
        
        [XmlEnum("AND")] And,
        
        [XmlEnum("OR")] Or,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    public enum SearchModeType
    {
        
        CardsAndFiles,
        
        Cards,
        
        Files,
        
        FilesByName,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    public enum SearchTypeInfo
    {
        
        [XmlEnum("int")] Int,
        
        [XmlEnum("bool")] Bool,
        
        [XmlEnum("datetime")] DateTime,
        
        [XmlEnum("uniqueid")] UniqueId,
        
        [XmlEnum("string")] String,
        
        [XmlEnum("unistring")] Unistring,
        
        [XmlEnum("float")] Float,
        
        [XmlEnum("decimal")] Decimal,
        
        [XmlEnum("binary")] Binary,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum SectionQueryOperation
    {
        
        [XmlEnum("OR")] Or,
        
        [XmlEnum("AND")] And,
        
        [XmlEnum("ANDNOT")] AndNot,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum SectionTypeType
    {
        
        [XmlEnum("struct")] Struct,
        
        [XmlEnum("coll")] Table,
        
        [XmlEnum("tree")] Tree,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum TransformationTypeContentType
    {
        
        Text,
        
        [XmlEnum("XML")] Xml,
        
        Binary,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum TransformationTypeType
    {
        
        [XmlEnum("XSLT")] Xslt,
        
        InfoPath,
        
        Custom,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Serializable()]
    public enum TypeInfo
    {
        
        @int,
        
        @bool,
        
        datetime,
        
        uniqueid,
        
        @string,
        
        unistring,
        
        @float,
        
        @decimal,

        binary,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum configurationSecurityClassAccessRightAccessFlag
    {
        
        AccessSpecific,
        
        AccessGeneral,
        
        AccessContainer,
        
        AccessProperty,
        
        AccessDefault,
        
        ContainerInheritAce,
        
        InheritOnlyAce,
        
        ObjectInheritAce,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum configurationSecurityClassAccessRightAccessMapping
    {
        
        GenericAll,
        
        GenericExecute,
        
        GenericRead,
        
        GenericWrite,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum configurationSecurityClassInheritTypeFlag
    {
        ContainerInheritAce,
        InheritOnlyAce,
        ObjectInheritAce,
    }
}
