/*
 * Declares the enums of the view model: aggregate functions, computation kinds and operations,
 * join kinds, data condition operations and their grouping, and item functions.
 */
namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    public enum AggregateFunction
    {
        None,
        Count,
        Sum,
        Average,
        Minimum,
        Maximum,
        Concatenate,
    }

    public enum ComputationPartType
    {
        Simple,
        Switch,
        Conditions,
    }

    public enum JoinDefType
    {
        Regular,
        Tree,
    }

    public enum ComputationOperation
    {
        Add,
        Subtract,
        Multiply,
        Divide,
        And,
        Or,
    }

    /// <summary>
    /// Numbering matches ConditionOperation only up to GreaterThan. IsNull is 6 here but 10 there,
    /// so values must not be cast between the two enums.
    /// </summary>
    public enum DataConditionOperation
    {
        Equals,
        NotEquals,
        LessEqual,
        LessThan,
        GreaterEqual,
        GreaterThan,
        IsNull,
        IsNotNull,
        OneOf,
        NotOneOf,
        StrEquals,
        StrNotEquals,
    }

    public enum DataConditionGroupOperation
    {
        And,
        Or,
    }
    public enum DataItemFunction
    {
        None, Left, Right, Substring, Replace, GetDate, DateAdd, DatePart, Negate, ToString
    }

}
