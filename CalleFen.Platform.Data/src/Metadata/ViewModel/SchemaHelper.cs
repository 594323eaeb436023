/*
 * Converts between the XML view schema and the view model. GUIDs become the text the schema
 * stores, and each enumeration has a pair of methods, one per direction. The casts carry the
 * underlying number across unchanged, while the aggregate pair goes through switches that throw on
 * any value they do not name.
 */
using System;
using CalleFen.Platform.Data.Metadata.CardModel;
using Schema = CalleFen.Platform.Xml.Schemas;

namespace CalleFen.Platform.Data.Metadata.ViewModel
{
    /// <summary>
    /// Maps the view-schema enumerations to the view-model ones and back. Where the two list the
    /// same members in the same order the value is cast; aggregate functions are listed in
    /// another order and are mapped by name.
    /// </summary>
    internal static class SchemaHelper
    {
        /// <summary>
        /// Format D gives 32 hex digits in hyphenated groups, 36 characters in all, and ToUpper
        /// turns a–f into A–F. For example, 0f8fad5b-d9cb-469f-a165-70867728950e is written
        /// 0F8FAD5B-D9CB-469F-A165-70867728950E.
        /// </summary>
        public static string GetGuid(Guid g)
        {
            return g.ToString("D").ToUpper();
        }

        /// <summary>
        /// A cast checks nothing: a number that one enumeration lacks passes through as an unnamed
        /// value instead of failing. The paired enumerations must therefore keep the same members
        /// at the same numbers.
        /// </summary>
        public static DataType ConvertTypeInfo(Schema.TypeInfo type)
        {
            return (DataType)type;
        }

        public static Schema.TypeInfo ConvertTypeInfo(DataType type)
        {
            return (Schema.TypeInfo)type;
        }

        public static DataConditionOperation ConvertConditionOperation(Schema.ConditionOperation operation)
        {
            return (DataConditionOperation)operation;
        }

        public static Schema.ConditionOperation ConvertConditionOperation(DataConditionOperation operation)
        {
            return (Schema.ConditionOperation)operation;
        }

        public static DataConditionGroupOperation ConvertConditionGroupOperation(Schema.ConditionGroupOperation operation)
        {
            return (DataConditionGroupOperation)operation;
        }

        public static Schema.ConditionGroupOperation ConvertConditionGroupOperation(DataConditionGroupOperation operation)
        {
            return (Schema.ConditionGroupOperation)operation;
        }

        /// <summary>
        /// The schema type is named ComputationGroupOperation while the model one is
        /// ComputationOperation; the pair still relies on equal numbering, as every cast here does.
        /// </summary>
        public static ComputationOperation ConvertComputationOperation(Schema.ComputationGroupOperation operation)
        {
            return (ComputationOperation)operation;
        }

        public static Schema.ComputationGroupOperation ConvertComputationOperation(ComputationOperation operation)
        {
            return (Schema.ComputationGroupOperation)operation;
        }

        public static ComputationPartType ConvertComputationPartType(Schema.ComputationPartType type)
        {
            return (ComputationPartType)type;
        }

        public static Schema.ComputationPartType ConvertComputationPartType(ComputationPartType type)
        {
            return (Schema.ComputationPartType)type;
        }

        public static DataItemFunction ConvertDataItemFunction(Schema.DataItemFunction function)
        {
            return (DataItemFunction)function;
        }

        public static Schema.DataItemFunction ConvertDataItemFunction(DataItemFunction function)
        {
            return (Schema.DataItemFunction)function;
        }

        public static JoinDefType ConvertJoinDefType(Schema.JoinDefType type)
        {
            return (JoinDefType)type;
        }

        public static Schema.JoinDefType ConvertJoinDefType(JoinDefType type)
        {
            return (Schema.JoinDefType)type;
        }

        /// <summary>
        /// Avg, Min and Max become Average, Minimum and Maximum, and the others keep their names.
        /// Any value outside the seven cases, such as a number cast into the enum, throws from
        /// MetdataError.InvalidEnumValue with the argument name.
        /// </summary>
        public static AggregateFunction ConvertAggregateFunction(Schema.AggregationFunction function)
        {
            switch (function)
            {
                case Schema.AggregationFunction.None: return AggregateFunction.None;
                case Schema.AggregationFunction.Count: return AggregateFunction.Count;
                case Schema.AggregationFunction.Sum: return AggregateFunction.Sum;
                case Schema.AggregationFunction.Avg: return AggregateFunction.Average;
                case Schema.AggregationFunction.Min: return AggregateFunction.Minimum;
                case Schema.AggregationFunction.Max: return AggregateFunction.Maximum;
                case Schema.AggregationFunction.Concatenate: return AggregateFunction.Concatenate;
                default: throw MetdataError.InvalidEnumValue("function", function);
            }
        }

        /// <summary>
        /// Mirrors the switch above, so a value converted there and back returns unchanged. A
        /// member added to either enumeration needs a case in both switches.
        /// </summary>
        public static Schema.AggregationFunction ConvertAggregateFunction(AggregateFunction function)
        {
            switch (function)
            {
                case AggregateFunction.None: return Schema.AggregationFunction.None;
                case AggregateFunction.Count: return Schema.AggregationFunction.Count;
                case AggregateFunction.Sum: return Schema.AggregationFunction.Sum;
                case AggregateFunction.Average: return Schema.AggregationFunction.Avg;
                case AggregateFunction.Minimum: return Schema.AggregationFunction.Min;
                case AggregateFunction.Maximum: return Schema.AggregationFunction.Max;
                case AggregateFunction.Concatenate: return Schema.AggregationFunction.Concatenate;
                default: throw MetdataError.InvalidEnumValue("function", function);
            }
        }
    }
}
