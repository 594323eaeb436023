/*
 * Renders metadata-editor view model objects as short, SQL-like text for display: computation
 * groups and parts, case items, data items with functions, condition groups and single conditions,
 * section fields and computed fields. Most public GetDescription and GetShortDescription overloads
 * return an empty string for null input. Nested groups are written by recursive BuildDescription
 * helpers that append into one StringBuilder, wrapping each subgroup in parentheses and joining
 * siblings with the group's operator. Literals are quoted by data type, and the And and Or
 * captions come from localized resources.
 */
using System;
using System.Text;
using System.Collections.Generic;
using CalleFen.Platform.Data.Metadata.ViewModel;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Tools.CardManager.MetadataEditor;

namespace CalleFen.Platform.Tools.CardManager.MetadataEditor.Controls
{
    internal static class ViewHelper
    {
        internal static string GetShortDescription(ComputationGroup computationGroup)
        {
            if (computationGroup == null)
            {
                return string.Empty;
            }

            // Example: a group with operation Add is shown as "[ + ]".
            return string.Format("[ {0} ]", GetOperation(computationGroup.Operation));
        }

        /// <summary>
        /// Picks the text by part type. A Switch shows its caption followed by the switched data
        /// item in parentheses, a condition list shows only its caption, and Simple or any other
        /// type shows the data item itself.
        /// </summary>
        internal static string GetShortDescription(ComputationPart computationPart)
        {
            if (computationPart == null)
            {
                return string.Empty;
            }

            switch (computationPart.Type)
            {
                case ComputationPartType.Switch:
                    return string.Format("{0} ({1})", Resources.Caption_ComputationPartSwitch, GetDescription(computationPart.DataItem));

                case ComputationPartType.Conditions:
                    return Resources.Caption_ComputationPartConditionList;

                case ComputationPartType.Simple:
                default:
                    return GetDescription(computationPart.DataItem);
            }
        }

        /// <summary>
        /// Builds one line of a case list. A normal item with check value abc and data item S.F
        /// reads "When 'abc' Then S.F". An Else item drops both keywords and reads "Else S.F",
        /// because its condition text is itself "Else".
        /// </summary>
        internal static string GetShortDescription(CaseItem caseItem)
        {
            if (caseItem == null)
            {
                return string.Empty;
            }

            return string.Format("{0}{1}{2} {3}", (caseItem.Else ? string.Empty : "When "),
                                                    GetDescription(caseItem),
                                                    (caseItem.Else ? string.Empty : " Then"),
                                                    GetDescription(caseItem.DataItem));
        }

        /// <summary>
        /// Checks in order: Else first, then a non-empty check value in quotes, then a condition
        /// group in square brackets. An item with none of these reads "Empty".
        /// </summary>
        internal static string GetDescription(CaseItem caseItem)
        {
            if (caseItem == null)
            {
                return string.Empty;
            }

            if (caseItem.Else)
            {
                return "Else";
            }

            if (!string.IsNullOrEmpty(caseItem.CheckValue))
            {
                return string.Format("'{0}'", caseItem.CheckValue);
            }

            if (caseItem.ConditionGroup != null)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("[");
                BuildDescription(caseItem.ConditionGroup, builder);
                builder.Append("]");
                
                return builder.ToString();
            }

            return "Empty";
        }

        /// <summary>
        /// A data item without a section name is a literal and is always quoted as a string,
        /// whatever it holds. With a section name it is written as Section.Value, unquoted.
        /// </summary>
        internal static string GetDescription(DataItem dataItem)
        {
            if (dataItem == null)
            {
                return string.Empty;
            }

            string value = string.IsNullOrEmpty(dataItem.SectionName) ? ViewHelper.GetDescription(DataType.String, dataItem.Value) :
                                                                        string.Format("{0}.{1}", dataItem.SectionName, dataItem.Value);

            // The function wraps the value built above. Example: Left with parameter 3 on S.F
            // becomes "LEFT(S.F,3)". GetDate discards the value entirely.
            if (dataItem.Function != DataItemFunction.None)
            {
                switch (dataItem.Function)
                {
                    case DataItemFunction.Left:
                        // A missing parameter becomes an empty string, so Left without parameters
                        // on S.F gives "LEFT(S.F,)".
                        value = string.Format("LEFT({0},{1})", value, GetParameter(dataItem.Parameters, 0));
                        break;

                    case DataItemFunction.Right:
                        value = string.Format("RIGHT({0},{1})", value, GetParameter(dataItem.Parameters, 0));
                        break;

                    case DataItemFunction.Replace:
                        value = string.Format("REPLACE({0},'{1}','{2}')", value, GetParameter(dataItem.Parameters, 0), GetParameter(dataItem.Parameters, 1));
                        break;

                    case DataItemFunction.Substring:
                        value = string.Format("SUBSTRING({0},{1},{2})", value, GetParameter(dataItem.Parameters, 0), GetParameter(dataItem.Parameters, 1));
                        break;

                    case DataItemFunction.DateAdd:
                        // Unlike the other functions, DATEADD puts the value last, after the date
                        // part and the amount.
                        value = string.Format("DATEADD('{0}',{1},{2})", GetParameter(dataItem.Parameters, 0), GetParameter(dataItem.Parameters, 1), value);
                        break;

                    case DataItemFunction.DatePart:
                        value = string.Format("DATEPART('{0}',{1})", GetParameter(dataItem.Parameters, 0), value);
                        break;

                    case DataItemFunction.GetDate:
                        value = "GETDATE()";
                        break;

                    case DataItemFunction.Negate:
                        value = string.Format("-{0}", value);
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Binary values get a 0x prefix, and string, unique-id, decimal and date values are
        /// single-quoted. Every other type is returned as given.
        /// </summary>
        public static string GetDescription(DataType type, string value)
        {
            switch (type)
            {
                case DataType.Binary:
                    return string.Format("0x{0}", value);

                case DataType.String:
                case DataType.UniqueId:
                case DataType.Decimal:
                case DataType.DateTime:
                    return string.Format("'{0}'", value);

                default:
                    return value;
            }
        }

        /// <summary>
        /// Shows only the group's operator caption in brackets, not its members;
        /// GetShortDescription for a condition group returns the same text.
        /// </summary>
        internal static string GetDescription(DataConditionGroup conditionGroup)
        {
            if (conditionGroup == null)
            {
                return string.Empty;
            }

            return string.Format("[{0}]", (conditionGroup.Operation == DataConditionGroupOperation.And) ? Resources.Caption_And : Resources.Caption_Or);
        }

        internal static string GetShortDescription(DataConditionGroup conditionGroup)
        {
            if (conditionGroup == null)
            {
                return string.Empty;
            }

            return string.Format("[{0}]", (conditionGroup.Operation == DataConditionGroupOperation.And) ? Resources.Caption_And : Resources.Caption_Or);
        }

        /// <summary>
        /// conditionItem is dereferenced without a null check, so callers must pass an item. A
        /// section name makes it a field reference, S.F; otherwise the value is formatted by the
        /// item's own data type.
        /// </summary>
        internal static string GetDescription(DataConditionItem conditionItem)
        {
            if (!string.IsNullOrEmpty(conditionItem.SectionName))
            {
                return string.Format("{0}.{1}", conditionItem.SectionName, conditionItem.Value);
            }

            return GetDescription(conditionItem.Type, conditionItem.Value);
        }

        /// <summary>
        /// Maps each operation to its SQL-like symbol; any value not listed reads "Unknown".
        /// </summary>
        internal static string GetDescription(DataConditionOperation dataConditionOperation)
        {
            switch (dataConditionOperation)
            {
                case DataConditionOperation.Equals:
                    return "==";

                case DataConditionOperation.NotEquals:
                    return "!=";

                case DataConditionOperation.GreaterThan:
                    return ">";

                case DataConditionOperation.GreaterEqual:
                    return ">=";

                case DataConditionOperation.LessThan:
                    return "<";

                case DataConditionOperation.LessEqual:
                    return "<=";

                case DataConditionOperation.IsNull:
                    return "IS NULL";

                case DataConditionOperation.IsNotNull:
                    return "IS NOT NULL";

                case DataConditionOperation.OneOf:
                    return "IN";

                case DataConditionOperation.NotOneOf:
                    return "NOT IN";

                case DataConditionOperation.StrEquals:
                    return "STREQUALS";

                case DataConditionOperation.StrNotEquals:
                    return "NOT STREQUALS";

                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// A null condition yields an empty string, because the builder returns before writing
        /// anything.
        /// </summary>
        internal static string GetDescription(DataCondition dataCondition)
        {
            StringBuilder builder = new StringBuilder();
            BuildDescription(dataCondition, builder);
            return builder.ToString();
        }

        /// <summary>
        /// Puts the section alias, not the section name, in front of the field name.
        /// </summary>
        internal static string GetDescription(SectionFieldRef sectionField)
        {
            if (sectionField == null)
            {
                return string.Empty;
            }

            return string.Format("{0}.{1}", sectionField.SectionAlias, sectionField.Name);
        }

        /// <summary>
        /// The top-level group is written without outer parentheses; only nested groups get them.
        /// </summary>
        internal static string GetDescription(ComputedField computedField)
        {
            if (computedField == null)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            BuildDescription(computedField.ComputationGroup, builder);
            
            return builder.ToString();
        }

        /// <summary>
        /// Matches on Name, the alias that a saved data item holds, with ordinal, case-sensitive
        /// equality. The first match wins, and a null list or no match returns null.
        /// </summary>
        public static JoinInfo FindJoin(List<JoinInfo> joins, string name)
        {
            if (joins != null)
            {
                foreach (JoinInfo joinInfo in joins)
                {
                    if (joinInfo.Name == name)
                    {
                        return joinInfo;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Parts are written before subgroups, whatever their order in the model. An Add group with
        /// parts A and B and a Multiply subgroup holding C and D gives "A + B + (C * D)".
        /// ComputationParts is read without a null check, while ComputationGroups may be null.
        /// </summary>
        private static void BuildDescription(ComputationGroup compGroup, StringBuilder builder)
        {
            if (compGroup == null)
            {
                return;
            }

            // The flag turns true once anything has been written, so the operator goes only
            // between items and never before the first.
            bool first = false;
            string op = string.Format(" {0} ", GetOperation(compGroup.Operation));
            for (int i = 0; i < compGroup.ComputationParts.Count; i++)
            {
                if (first)
                {
                    builder.Append(op);
                }
                
                builder.Append(GetShortDescription(compGroup.ComputationParts[i]));
                first = true;
            }

            if (compGroup.ComputationGroups != null)
            {
                for (int i = 0; i < compGroup.ComputationGroups.Count; i++)
                {
                    if (first)
                    {
                        builder.Append(op);
                    }

                    builder.Append("(");
                    BuildDescription(compGroup.ComputationGroups[i], builder);
                    builder.Append(")");

                    first = true;
                }
            }
        }

        /// <summary>
        /// Uses the same layout as the computation variant: conditions first, then each subgroup in
        /// parentheses, all joined by the localized And or Or caption. Here both lists may be null.
        /// </summary>
        private static void BuildDescription(DataConditionGroup condGroup, StringBuilder builder)
        {
            if (condGroup == null)
            {
                return;
            }

            bool first = false;
            string op = string.Format(" {0} ", (condGroup.Operation == DataConditionGroupOperation.And) ? Resources.Caption_And : Resources.Caption_Or);

            if (condGroup.Conditions != null)
            {
                for (int i = 0; i < condGroup.Conditions.Count; i++)
                {
                    if (first)
                    {
                        builder.Append(op);
                    }
                    BuildDescription(condGroup.Conditions[i], builder);
                    first = true;
                }
            }
            if (condGroup.ConditionGroups != null)
            {
                for (int i = 0; i < condGroup.ConditionGroups.Count; i++)
                {
                    if (first)
                    {
                        builder.Append(op);
                    }

                    builder.Append("(");
                    BuildDescription(condGroup.ConditionGroups[i], builder);
                    builder.Append(")");

                    first = true;
                }
            }
        }

        /// <summary>
        /// The first item is the left operand, and the operator follows it. Later items are the
        /// right operands, separated by commas from the third item on. Items A, B and C with OneOf
        /// give "A IN B, C"; a single item with IsNull gives "A IS NULL " with a trailing space.
        /// </summary>
        private static void BuildDescription(DataCondition condition, StringBuilder builder)
        {
            if (condition == null)
            {
                return;
            }

            for (int i = 0; i < condition.ConditionItems.Count; i++)
            {
                if (i > 1)
                {
                    builder.Append(", ");
                }

                if (string.IsNullOrEmpty(condition.ConditionItems[i].SectionName))
                {
                    builder.Append(GetDescription(condition.ConditionItems[i].Type, condition.ConditionItems[i].Value));
                }
                else
                {
                    builder.AppendFormat("{0}.{1}", condition.ConditionItems[i].SectionName, condition.ConditionItems[i].Value);
                }

                if (i == 0)
                {
                    builder.AppendFormat(" {0} ", GetDescription(condition.Operation));
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null list or an index past the end; a negative index is
        /// not checked.
        /// </summary>
        private static string GetParameter(ViewObjectCollection<DataItemParameter> parameters, int idx)
        {
            if ((parameters == null) || (idx >= parameters.Count))
            {
                return string.Empty;
            }

            return  parameters[idx].Value;
        }

        /// <summary>
        /// Maps arithmetic and logical operations to their symbols; any other value reads
        /// "Unknown".
        /// </summary>
        private static string GetOperation(ComputationOperation operation)
        {
            switch (operation)
            {
                case ComputationOperation.Add:
                    return "+";

                case ComputationOperation.Subtract:
                    return "-";

                case ComputationOperation.Multiply:
                    return "*";

                case ComputationOperation.Divide:
                    return "/";

                case ComputationOperation.And:
                    return "AND";

                case ComputationOperation.Or:
                    return "OR";

                default:
                    return "Unknown";
            }
        }
    }
}
