/*
 * Declares the enums of the search model: how conditions and results combine, comparison
 * operations, field subtypes, file date limits, full-text search modes, parameter flags and
 * section query operations.
 */
using System;

namespace CalleFen.Platform.Data.Metadata.SearchModel
{
    /// <summary>
    /// Логическая операция объединения условий в группе.
    /// </summary>
    public enum ConditionGroupOperation
    {
        And,
        Or,
    }

    /// <summary>
    /// Операция условного выражения.
    /// </summary>
    public enum ConditionOperation
    {
        Equals,
        NotEquals,
        LessEqual,
        LessThan,
        GreaterEqual,
        GreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        NotContains,
        IsNull,
        IsNotNull,
        OneOf,
        NotOneOf,
        StrEquals,
        StrNotEquals, 
        Between,
        NotBetween, 
        IsChildOf,
        IsParentOf, 
    }

    /// <summary>
    /// None is 0, the default for an unset subtype.
    /// </summary>
    public enum FieldSubtype
    {
        None,
        String,
        Int,
        Double,
        Date,
        Bool,
        Employee,
        Department,
        Group,
        Role,
        Universal,
        Time,
        DateTime,
        PartnerEmployee,
        PartnerDepartment,
        CardRef,
        CardType,
        CardState,
    }

    public enum FileDateLimit
    {
        None,
        LastDay,
        LastTwoDays,
        LastWeek,
        LastMonth,
        UserDefined,
    }

    public enum FullTextSearchMode
    {
        CardsAndFiles,
        Cards,
        Files,
        FilesByName,
    }

    public enum SearchCombineResults
    {
        And,
        Or,
    }

    /// <summary>
    /// ContextWord and Collection are separate bits and may be combined, giving 3.
    /// </summary>
    [Flags]
    public enum SearchParameterFlags
    {
        None = 0,
        ContextWord = 1,
        /// <summary>The value is a list of values (part 011 binds it as a table).</summary>
        Collection = 2,
    }

    /// <summary>
    /// Or is 0 here, while And is 0 in ConditionGroupOperation and SearchCombineResults. Casting
    /// between these enums by number therefore swaps meaning: SectionQueryOperation.Or becomes And.
    /// </summary>
    public enum SectionQueryOperation
    {
        Or,
        And,
        AndNot,
    }
}
