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
        
        AND,
        
        OR,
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
        
        EQUALS,
        
        EQ,
        
        NOTEQUALS,
        
        NE,
        
        LESSEQUAL,
        
        LE,
        
        LESSTHAN,
        
        LT,
        
        GREATEREQUAL,
        
        GE,
        
        GREATERTHAN,
        
        GT,
        
        STARTSWITH,
        
        STW,
        
        ENDSWITH,
        
        ENW,
        
        CONTAINS,
        
        CNT,
        
        NOTCONTAINS,
        
        NOTCNT,
        
        ISNULL,
        
        NL,
        
        ISNOTNULL,
        
        NOTNL,
        
        ONEOF,
        
        IN,
        
        NOTONEOF,
        
        NIN,
        
        STREQUALS,
        
        STREQ,
        
        STRNOTEQUALS,
        
        STRNE,

        BETWEEN,

        BTW,

        NOTBETWEEN,

        NBTW,

        ISCHILDOF,

        CH,

        ISPARENTOF,

        PAR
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
        
        Short,
        
        Int,
        
        Long,
        
        Single,
        
        Double,
        
        Decimal,
        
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
        
        RowGUID,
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
        
        Integer,
        
        Double,
        
        Date,
        
        Boolean,
        
        Employee,
        
        Department,
        
        Group,
        
        Role,
        
        Universal,
        
        Time,
        
        DateTime,
        
        PartnerEmployee,
        
        PartnerDepartment,
        
        CardReference,
        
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
        
        Simple,
        
        Weak,
        
        Auto,
        
        Hard,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum FieldTypeType
    {
        
        @int,
        
        @bool,
        
        datetime,
        
        date,
        
        time,
        
        @enum,
        
        bitmask,
        
        uniqueid,
        
        userid,
        
        @string,
        
        unistring,
        
        fileid,
        
        @float,
        
        refid,
        
        refcardid,
        
        text,
        
        unitext,
        
        binary,
        
        image,
        
        sdid,
        
        @decimal,
        
        variant,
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
        
        AND,
        
        OR,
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
    public enum SectionQueryOperation
    {
        
        OR,
        
        AND,
        
        ANDNOT,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum SectionTypeType
    {
        
        @struct,
        
        coll,
        
        tree,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum TransformationTypeContentType
    {
        
        Text,
        
        XML,
        
        Binary,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Serializable()]
    public enum TransformationTypeType
    {
        
        XSLT,
        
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
