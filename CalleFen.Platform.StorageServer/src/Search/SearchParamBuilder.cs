/*
 * Turns search conditions into SQL comparison text and collects the named parameters and tree
 * subqueries that the text refers to. TranslateParameters first loads caller-declared parameters
 * by alias. Each TranslateCondition call then builds four pieces and feeds them to an operator
 * template: a type guard for variant fields, references to parameters (an existing declared one,
 * or new ones numbered p0, p1 and so on made from literal values), and the field wrapped in casts.
 * The parameter dictionary and the TreeExpander list grow across calls and are read through
 * Parameters and Scripts once every condition is translated. Reset empties both and restarts both
 * counters so the builder can serve another query.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Collections.ObjectModel;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Search
{
    /// <summary>
    /// Instance state is shared by every translation call until Reset, so one builder belongs to
    /// one query at a time.
    /// </summary>
    internal sealed class SearchParamBuilder
    {
        /// <summary>
        /// Prefix for generated parameter names; with m_paramNumber it yields p0, p1, p2 and so on.
        /// </summary>
        private const string ParamTemplate = "p";
        /// <summary>
        /// Context word on a declared parameter that, for date parameters under LessEqual or
        /// GreaterThan, pushes the bound to the last second of the day.
        /// </summary>
        private const string TodayContextWord = "Today";
        
        /// <summary>
        /// Database metadata whose CardDefs supplies sections and fields for type guards; it is
        /// also handed to each TreeExpander.
        /// </summary>
        private DatabaseParameters m_base;
        /// <summary>
        /// Declared and generated parameters keyed by alias; Dictionary.Add throws on a duplicate
        /// alias, so a declared alias such as p0 clashes with the first generated name.
        /// </summary>
        private Dictionary<string, SearchParameter> m_params;
        /// <summary>
        /// Subquery builders created for IsChildOf and IsParentOf conditions, kept in creation
        /// order.
        /// </summary>
        private List<TreeExpander> m_scripts;
        /// <summary>
        /// Counter for generated parameter names, post-incremented on each use and set back to zero
        /// by Reset.
        /// </summary>
        private int m_paramNumber;
        /// <summary>
        /// Counter for generated subquery aliases, post-incremented on each use and set back to
        /// zero by Reset.
        /// </summary>
        private int m_scriptNumber;
        private bool m_serializeParams;

        /// <summary>
        /// Конструктор билдера SQL-параметров для запроса
        /// </summary>
        /// <param name="baseParams">Базовые параметры поиска</param>
        public SearchParamBuilder(DatabaseParameters baseParams)
            : this(baseParams, false)
        {
        }

        /// <summary>
        /// Конструктор билдера SQL-параметров для запроса
        /// </summary>
        /// <param name="baseParams">Базовые параметры поиска</param>
        /// <param name="serializeParams">Параметры тела процедуры развернуты в массивы констант (отл)</param>
        public SearchParamBuilder(DatabaseParameters baseParams, bool serializeParams)
        {
            // Both counters start at zero, so the first generated names are p0 and Table0.
            m_base = baseParams;
            m_params = new Dictionary<string, SearchParameter>();
            m_scripts = new List<TreeExpander>();
            m_paramNumber = 0;
            m_scriptNumber = 0;
            m_serializeParams = serializeParams;
        }

        /// <summary>
        /// Получить базовые параметры запроса
        /// </summary>
        public DatabaseParameters Base
        {
            get { return m_base; }
        }

        /// <summary>
        /// Получить параметры запроса
        /// </summary>
        public IDictionary<string, SearchParameter> Parameters
        {
            get { return m_params; }
        }

        /// <summary>
        /// Получить параметры запроса
        /// </summary>
        public ReadOnlyCollection<TreeExpander> Scripts
        {
            // AsReadOnly wraps the live list, so scripts added later still show through an earlier
            // wrapper.
            get { return m_scripts.AsReadOnly(); }
        }

        /// <summary>
        /// Информация о наличии агрегатной функции
        /// </summary>
        /// <param name="condition">Условие поиска</param>
        /// <returns>Наличие агрегатной функции</returns>
        public static bool HasAggregate(Condition condition)
        {
            // An aggregate counts only when a function name is set; TranslateCondition then skips
            // the variant type guard.
            return condition.ConditionAggregate != null && !String.IsNullOrEmpty(condition.ConditionAggregate.Function);
        }

        /// <summary>
        /// Получить тип поля условия
        /// </summary>
        /// <param name="field">Поле условия</param>
        /// <returns>Тип поля</returns>
        public static FieldType GetFieldType(ConditionField field)
        {
            // A missing field is treated as a Unicode string, which also picks the string branches
            // of the casts and type guards.
            if (field == null)
            {
                return FieldType.Unistring;
            }
            else
            {
                // A set subtype overrides the declared type; for example any field with subtype
                // Int is handled as Int whatever its FieldType.
                switch (field.SubType)
                {
                    case FieldSubtype.None:
                        return field.FieldType;

                    case FieldSubtype.Bool:
                        return FieldType.Bool;

                    case FieldSubtype.DateTime:
                        return FieldType.DateTime;

                    case FieldSubtype.Date:
                        return FieldType.Date;

                    case FieldSubtype.Time:
                        return FieldType.Time;

                    case FieldSubtype.Double:
                        return FieldType.Float;

                    case FieldSubtype.Int:
                        return FieldType.Int;

                    // The reference-like subtypes all map to UniqueId and are compared as
                    // identifiers.
                    case FieldSubtype.CardRef:
                    case FieldSubtype.CardType:
                    case FieldSubtype.CardState:
                    case FieldSubtype.Universal:
                    case FieldSubtype.Employee:
                    case FieldSubtype.Role:
                    case FieldSubtype.Department:
                    case FieldSubtype.Group:
                    case FieldSubtype.PartnerEmployee:
                    case FieldSubtype.PartnerDepartment:
                        return FieldType.UniqueId;

                    // Any subtype without its own case falls back to Unistring.
                    default:
                        return FieldType.Unistring;
                }
            }
        }

        /// <summary>
        /// Получить выражение для поля поиска
        /// </summary>
        /// <param name="field">Наименование поля в БД</param>
        /// <param name="condition">Условие поиска</param>
        /// <param name="isVariant">Флаг типа данных Variant</param>
        /// <returns>Интерфейс сборщика выражения</returns>
        public static string GetFieldExpression(string field, Condition condition, bool isVariant)
        {
            // The effective type, with the subtype applied, decides which casts are stacked around
            // the field.
            FieldType fieldType = GetFieldType(condition.ConditionField);

            if (isVariant ||
                ((fieldType == FieldType.Text || fieldType == FieldType.Unitext) &&
                (condition.Operation == ConditionOperation.Equals || condition.Operation == ConditionOperation.NotEquals)))
            {
                // Variant fields, and text fields under Equals or NotEquals, are cast to a concrete SQL type
                // so that the comparison can be made.
                field = "CAST(" + field + " AS " + GetSqlType(fieldType) + ")";
            }

            // Non-variant fields with a subtype go through a database cast function picked by
            // CastDataBySubType; IsNull and IsNotNull skip it because their templates use only the
            // raw field.
            if (!isVariant && condition.ConditionField != null 
                && condition.ConditionField.SubType != FieldSubtype.None && condition.Operation != ConditionOperation.IsNull && condition.Operation != ConditionOperation.IsNotNull)
            {                
                field = CastDataBySubType(field, condition.ConditionField.SubType);
            }
       
            // Casts stack in order: a variant Date field becomes CAST(CAST(CAST(CAST(f AS
            // datetime) AS float) AS int) AS datetime).
            if (fieldType == FieldType.Date || (fieldType == FieldType.DateTime && 
                (condition.Operation == ConditionOperation.Equals || condition.Operation == ConditionOperation.NotEquals)))
            {
                // Casting to float and then to int drops the time fraction, so the field is
                // compared as a whole day, matching the truncated value that TranslateValue
                // produces.
                field = String.Format("CAST(CAST(CAST({0} AS float) AS int) AS datetime)", field);
            }

            return field;
        }
        
        /// <summary>
        /// Перевести параметры запроса
        /// </summary>
        /// <param name="parameters">Входные параметры запроса</param>
        public void TranslateParameters(SearchObjectCollection<CalleFen.Platform.Data.Metadata.SearchModel.SearchParameter> parameters)
        {
            // A null collection adds nothing.
            if (parameters != null)
            {
                foreach (CalleFen.Platform.Data.Metadata.SearchModel.SearchParameter parameter in parameters)
                {
                    SearchParameter newParameter = SearchParameter.CreateParameter(parameter);
                    // Declared parameters are stored under their alias so that a condition can
                    // name them through ParameterName.
                    m_params.Add(newParameter.Alias, newParameter);
                }
            }
        }

        /// <summary>
        /// Получить выражение условия поиска
        /// </summary>
        /// <param name="operation">Оператор для создания условия</param>
        /// <param name="fieldExpression">Название поля</param>
        /// <param name="values">Выражение для перечня значений поиска</param>
        /// <param name="typeLimit">Ограничения типов данных при поиске варианта</param>
        /// <returns>Результат трансляции выражения условия условия поиска</returns>
        public string TranslateOperation(ConditionOperation operation, string fieldExpression, string values, string typeLimit, string rawField)
        {
            string expression;
            // Template slots: {0} the cast field expression, {1} the joined values or tree script,
            // {2} the type guard ending in AND, {3} the raw field.
            switch (operation)
            {
                case ConditionOperation.Equals:
                    expression = "({2}{0} = {1})";
                    break;

                case ConditionOperation.NotEquals:
                    // NotEquals also matches rows where the raw field is NULL, because "<>" alone would
                    // leave them out.
                    expression = "(({2}{0} <> {1}) OR ({3} IS NULL))";
                    break;

                case ConditionOperation.LessEqual:
                    expression = "({2}{0} <= {1})";
                    break;

                case ConditionOperation.LessThan:
                    expression = "({2}{0} < {1})";
                    break;

                case ConditionOperation.GreaterEqual:
                    expression = "({2}{0} >= {1})";
                    break;

                case ConditionOperation.GreaterThan:
                    expression = "({2}{0} > {1})";
                    break;

                case ConditionOperation.StartsWith:
                    // The LIKE operations pass the value to a database function that builds the
                    // pattern, with '#' as escape character; the numeric argument differs per
                    // operation.
                    expression = "({2}{0} LIKE [dbo].[dvfn_search_get_pattern]({1}, 1, '#') ESCAPE '#')";
                    break;

                case ConditionOperation.EndsWith:
                    expression = "({2}{0} LIKE [dbo].[dvfn_search_get_pattern]({1}, 2, '#') ESCAPE '#')";
                    break;

                case ConditionOperation.Contains:
                    expression = "({2}{0} LIKE [dbo].[dvfn_search_get_pattern]({1}, 0, '#') ESCAPE '#')";
                    break;

                case ConditionOperation.NotContains:
                    expression = "({2}{0} NOT LIKE [dbo].[dvfn_search_get_pattern]({1}, 0, '#') ESCAPE '#')";
                    break;

                // Null tests use only {3}, so neither the type guard nor any cast is applied to
                // them.
                case ConditionOperation.IsNull:
                    expression = "({3} IS NULL)";
                    break;

                case ConditionOperation.IsNotNull:
                    expression = "({3} IS NOT NULL)";
                    break;

                // Values arrive comma-joined from SerializeParameters, as in IN(@p0, @p1).
                case ConditionOperation.OneOf:
                    expression = "({2}{0} IN({1}))";
                    break;

                case ConditionOperation.NotOneOf:
                    expression = "({2}{0} NOT IN({1}))";
                    break;

                // Between depends on SerializeParameters joining its two values with AND, giving
                // BETWEEN @p0 AND @p1.
                case ConditionOperation.Between:
                    expression = "({2}{0} BETWEEN {1})";
                    break;

                case ConditionOperation.NotBetween:
                    expression = "({2}{0} NOT BETWEEN {1})";
                    break;

                // Both sides are upper-cased, so the comparison ignores letter case.
                case ConditionOperation.StrEquals:
                    expression = "({2}UPPER({0}) = UPPER({1}))";
                    break;

                case ConditionOperation.StrNotEquals:
                    expression = "({2}UPPER({0}) <> UPPER({1}))";
                    break;

                // For tree operations {1} holds the TreeExpander's condition script, which is used
                // as an IN list.
                case ConditionOperation.IsChildOf:
                case ConditionOperation.IsParentOf:
                    expression = "({2}{0} IN({1}))";
                    break;
                default:
                    // Any operation not listed throws an internal-failure error.
                    throw ExceptionHelper.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_InvalidConditionOperation);
            }
            // String.Format ignores slots a template does not use.
            return String.Format(expression, fieldExpression, values, typeLimit, rawField);
        }

        /// <summary>
        /// Перевести условие поиска
        /// </summary>
        /// <param name="condition">Условие поиска</param>
        /// <param name="field">Псевдоним поля БД</param>
        /// <returns>Результат трансляции условия поиска</returns>
        public string TranslateCondition(Condition condition, string field, SearchJoinBuilder joinBuilder)
        {
            TreeExpander treeExpander = null;
            bool isVariant = false;
            // Aggregate conditions skip the section lookup entirely, leaving typeLimit empty and
            // isVariant false.
            string typeLimit = HasAggregate(condition) ? string.Empty : GetTypeLimit(joinBuilder, condition, out isVariant);
            // Parameters are collected before the branch, so generated ones are registered in
            // m_params even when a TreeExpander consumes the list.
            List<string> parameters = GetParameters(condition);
            // Tree operations (IsChildOf, IsParentOf) put their values into a TreeExpander under a new alias; the
            // expander's script replaces the serialized list of values.
            if (condition.Operation == ConditionOperation.IsChildOf || condition.Operation == ConditionOperation.IsParentOf)
            {
                // Aliases Table0, Table1 and so on are handed out in call order.
                treeExpander = new TreeExpander(m_base, GenerateScriptAlias(), condition, joinBuilder, parameters);
                m_scripts.Add(treeExpander);
            }
            // Non-tree conditions join their parameter references with the separator
            // SerializeParameters picks for the operation.
            string scriptCondition = (treeExpander != null ? treeExpander.GetConditionScript() : SerializeParameters(parameters, condition.Operation));
            // The raw field goes in as well for templates that test NULL, such as NotEquals,
            // IsNull and IsNotNull.
            return TranslateOperation(condition.Operation, GetFieldExpression(field, condition, isVariant), scriptCondition, typeLimit, field);
        }

        /// <summary>
        /// Registers parameters made from the condition's literal values just as TranslateCondition
        /// does, but returns only the joined reference list, with no operator, cast or guard.
        /// </summary>
        public string SerializeParameters(Condition condition)
        {
            return SerializeParameters(GetParameters(condition), condition.Operation);
        }
        

        /// <summary>
        /// Очистить список параметров и скриптов
        /// </summary>
        public void Reset()
        {
            // Clearing also drops parameters loaded by TranslateParameters, so they must be loaded
            // again before the next query.
            m_params.Clear();
            m_scripts.Clear();
            m_paramNumber = 0;
            m_scriptNumber = 0;
        }

        /// <summary>
        /// Генерировать имя параметра
        /// </summary>
        /// <returns>Имя сгенерированного параметра</returns>
        private string GenerateParamName()
        {
            // Post-increment: the first call returns p0 and leaves the counter at 1.
            return String.Format("{0}{1}", ParamTemplate, m_paramNumber++);
        }

        /// <summary>
        /// Cгенерировать псевдоним подвыборки
        /// </summary>
        /// <returns>Псевдоним сгенерированной подвыборки</returns>
        private string GenerateScriptAlias()
        {
            // Post-increment: the first call returns Table0 and leaves the counter at 1.
            return String.Format("Table{0}", m_scriptNumber++);
        }

        /// <summary>
        /// Сгенерировать ограничения типов данных вариативного поля 
        /// </summary>
        /// <param name="joinBuilder">Сборщик соединений</param>
        /// <param name="condition">Условие поиска</param>
        /// <param name="isVariant">Флаг вариативности поля (для обработки статических полей с вариантным типом)</param>
        /// <returns>Условие на тип поля</returns>
        private string GetTypeLimit(SearchJoinBuilder joinBuilder, Condition condition, out bool isVariant)
        {
            // An out parameter must be set on every path; it stays false when the section is not
            // found.
            isVariant = false;
            string typeLimit = String.Empty;
            // System fields skip the join builder's section-name lookup.
            Guid sectionID = (condition.IsSystemField ? Guid.Empty : joinBuilder.GetSectionID(condition.SectionName));
            CardSection section = m_base.CardDefs.GetSection(sectionID);
            if (section != null)
            {
                // When the condition targets the section's PropValue field (name compared ignoring
                // case) and PropType is set, a guard on the PropType field's enum value is added.
                if (String.Compare(section.PropValue, condition.ConditionField.Name, true) == 0 &&
                    !String.IsNullOrEmpty(section.PropType))
                {
                    typeLimit = GetPropTypeCondition(section.FindField(section.PropType), condition.ConditionField.SubType, joinBuilder.GetSectionAlias(condition));
                }

                // Only a field that exists in the section and has type Variant is treated as
                // variant.
                SectionField field = section.FindField(condition.ConditionField.Name);
                if (field != null)
                {
                    isVariant = field.FieldType == FieldType.Variant;
                }
  
                // The two guards concatenate, each ending in AND, e.g. [a].[T] = 3 AND
                // SQL_VARIANT_PROPERTY([a].[V], 'baseType') IN ('int', 'smallint', 'tinyint') AND.
                if (isVariant)
                {
                    typeLimit += GetDataTypeCondition(condition.ConditionField, joinBuilder.GetSectionAlias(condition));
                }
            }

            // The result is empty or ends in AND, so it can prefix the comparison in the {2} slot
            // of TranslateOperation.
            return typeLimit;
        }

        /// <summary>
        /// Сгенерировать ограничения на тип данных поля
        /// </summary>
        /// <param name="field">Искомое поле</param>
        /// <param name="sectionAlias">Псевдоним поля в подзапросе</param>
        /// <returns>Выражение уточнения типа данных поля</returns>
        private string GetDataTypeCondition(ConditionField field, string sectionAlias)
        {
            string typeRestriction;
            // Allowed base types follow the effective type, so a Double subtype limits a variant
            // to float and real.
            switch (GetFieldType(field))
            {
                case FieldType.Bool:
                    typeRestriction = "'bit'";
                    break;

                case FieldType.Float:
                    typeRestriction = "'float', 'real'";
                    break;

                case FieldType.Decimal:
                    typeRestriction = "'decimal', 'numeric', 'money', 'smallmoney', 'bigint'";
                    break;

                case FieldType.Int:
                case FieldType.Enum:
                case FieldType.Bitmask:
                    typeRestriction = "'int', 'smallint', 'tinyint'";
                    break;

                case FieldType.DateTime:
                case FieldType.Date:
                case FieldType.Time:
                    typeRestriction = "'datetime', 'smalldatetime'";
                    break;

                case FieldType.UniqueId:
                case FieldType.RefCardId:
                case FieldType.FileId:
                case FieldType.RefId:
                case FieldType.UserId:
                case FieldType.Sdid:
                    typeRestriction = "'uniqueidentifier'";
                    break;

                // Types not listed, including the string types, accept the character base types.
                default:
                    typeRestriction = "'char', 'nchar', 'varchar', 'nvarchar'";
                    break;
            }

            // Example: alias s, field Value and type Int give SQL_VARIANT_PROPERTY([s].[Value],
            // 'baseType') IN ('int', 'smallint', 'tinyint') AND.
            return String.Format("SQL_VARIANT_PROPERTY([{0}].[{1}], 'baseType') IN ({2}) AND ", sectionAlias, field.Name, typeRestriction);
        }

        /// <summary>
        /// Сгенерировать ограничения на тип вариативного поля
        /// </summary>
        /// <param name="field">Искомое поле</param>
        /// <param name="subType">Тип поля для поиска</param>
        /// <param name="sectionAlias">Псевдоним поля в подзапросе</param>
        /// <returns>Выражение уточнения типа вариативного поля</returns>
        private string GetPropTypeCondition(SectionField field, FieldSubtype subType, string sectionAlias)
        {
            // -1 stands for no matching enum value found.
            int value = -1;
            // Without a subtype, or when the PropType field has no enum values, there is nothing
            // to match and no guard is produced.
            if (subType != FieldSubtype.None && field.EnumValues.Count > 0)
            {
                // The subtype's enum name is matched ignoring case against the PropType field's
                // value names; subtype Int would match a value named int.
                string searchValue = Enum.GetName(typeof(FieldSubtype), subType);
                foreach (FieldEnumValue enumValue in field.EnumValues)
                {
                    if (String.Compare(searchValue, enumValue.Name, true) == 0)
                    {
                        value = enumValue.Value;
                        break;
                    }
                }
            }

            // An unmatched subtype adds no guard.
            if (value == -1)
            {
                return String.Empty;
            }

            // Example: alias s, field PropType and matched value 3 give [s].[PropType] = 3 AND.
            return String.Format("[{0}].[{1}] = {2} AND ", sectionAlias, field.Name, value);
        }

        /// <summary>
        /// Получить список параметров условия (без сериализации)
        /// </summary>
        /// <param name="condition">Условие поиска</param>
        /// <returns>Список параметров условия</returns>
        private List<string> GetParameters(Condition condition)
        {
            List<string> parameters = new List<string>();
            // Null tests take no values, so they get an empty list.
            if (condition.Operation != ConditionOperation.IsNull && condition.Operation != ConditionOperation.IsNotNull)
            {
                SearchParameter parameter;
                // A declared parameter named by the condition takes precedence; if the name is set
                // but not found, the literal values are used instead.
                if (!String.IsNullOrEmpty(condition.ParameterName) && m_params.TryGetValue(condition.ParameterName, out parameter))
                {
                    string expression = null;
                    if (parameter.IsCollection)
                    {
                        // Collection parameters are read from a table named after the alias: alias
                        // ids gives (SELECT [Item] FROM @idsTable).
                        expression = String.Format("(SELECT [Item] FROM @{0}Table)", parameter.Alias);
                    }
                    else
                    {
                        // A scalar parameter appears either as its ToString() text or as @alias,
                        // depending on m_serializeParams.
                        expression = m_serializeParams ? parameter.ToString() : String.Format("@{0}", parameter.Alias);

                        if ((parameter.DbType == System.Data.DbType.DateTime) ||
                            (parameter.DbType == System.Data.DbType.DateTime2) ||
                            (parameter.DbType == System.Data.DbType.Date))
                        {
                            // Only these two operations shift the bound, because both compare
                            // against the end of the bound day.
                            if (condition.Operation == ConditionOperation.LessEqual || condition.Operation == ConditionOperation.GreaterThan)
                            {
                                // With the Today context word, LessEqual and GreaterThan move the bound 86399
                                // seconds forward to 23:59:59 of that day, so the whole day counts
                                // as "up to and including".
                                if (String.Compare(parameter.ContextWord, TodayContextWord, true) == 0)
                                {
                                    // Example: @p0 becomes DATEADD("second", 86399, @p0).
                                    expression = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "DATEADD(\"second\", 86399, {0})", expression);
                                }
                            }
                        }
                    }
                    parameters.Add(expression);
                }
                else if (condition.Value != null)
                {
                    // Each literal becomes its own parameter: values 'a' and 'b' produce p0 and p1
                    // and the list [@p0, @p1] when not serializing.
                    for (int i = 0; i < condition.Value.Length; ++i)
                    {
                        // The stored value is the normalized text from TranslateValue, typed by
                        // the field's declared type and subtype.
                        parameter = SearchParameter.CreateParameter(
                            GenerateParamName(),
                            condition.ConditionField.FieldType,
                            condition.ConditionField.SubType,
                            TranslateValue(condition.Value[i], condition.ConditionField.FieldType, condition.ConditionField.SubType, condition.Operation));
                        m_params.Add(parameter.Alias, parameter);
                        parameters.Add(m_serializeParams ? parameter.ToString() : String.Format("@{0}", parameter.Alias));
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Cериализовать параметры условия
        /// </summary>
        /// <param name="list">Список параметров</param>
        /// <param name="operation">Условие поиска</param>
        /// <returns>Результат сериализации параметров</returns>
        private string SerializeParameters(List<string> list, ConditionOperation operation)
        {
            StringBuilder expression = new StringBuilder();
            // Example: [@p0, @p1] gives @p0 AND @p1 for Between and NotBetween and @p0, @p1 for
            // the others; an empty list gives an empty string.
            string divisorString = operation == ConditionOperation.Between || operation == ConditionOperation.NotBetween ? " AND " : ", ";
            for (int i = 0; i < list.Count; ++i)
            {
                if (i > 0)
                {
                    expression.Append(divisorString);
                }
                expression.Append(list[i]);
            }

            return expression.ToString();
        }

        /// <summary>
        /// ПЕревести значение поля
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="fieldSubType"></param>
        /// <param name="fieldValue">Значение на входе</param>
        /// <returns>Значение поля</returns>
        private string TranslateValue(string fieldValue, FieldType fieldType, FieldSubtype fieldSubType, ConditionOperation operation)
        {
            // A null value yields an empty string.
            string retValue = String.Empty;

            if (fieldValue != null)
            {
                // Surrounding quotes are removed before any type-specific parsing.
                retValue = RemoveQuotes(fieldValue);
                // Dates are handled when the subtype is Date or DateTime, or when there is no
                // subtype and the type is Date or DateTime.
                if (fieldSubType == FieldSubtype.Date || fieldSubType == FieldSubtype.DateTime ||
                    (fieldSubType == FieldSubtype.None && (fieldType == FieldType.Date || fieldType == FieldType.DateTime)))
                {
                    try
                    {
                        // The value is first read as a number, with a comma accepted as decimal
                        // separator.
                        double doubleValue = double.Parse(retValue.Replace(',', '.'), System.Globalization.NumberFormatInfo.InvariantInfo);
                        // Example: 45000.75 becomes 44998.75, then 44998 when the day is
                        // truncated.
                        doubleValue -= 2.0;
                        if (fieldSubType == FieldSubtype.Date ||
                            (fieldType == FieldType.Date && fieldSubType == FieldSubtype.None) ||
                            (operation == ConditionOperation.Equals || operation == ConditionOperation.NotEquals))
                        {
                            // Truncation applies to Date fields and to any date under Equals or
                            // NotEquals; the int cast rounds toward zero, so -3.5 becomes -3.
                            doubleValue = (int)doubleValue;
                        }

                        // The number is clamped to a fixed range; 3000000 becomes 2958463 and
                        // -60000 becomes -53690.
                        if (doubleValue < -53690.0)
                        {
                            doubleValue = -53690.0;
                        }
                        else if (doubleValue > 2958463.0)
                        {
                            doubleValue = 2958463.0;
                        }

                        // Invariant formatting keeps a dot as decimal separator whatever the
                        // server culture.
                        retValue = doubleValue.ToString(NumberFormatInfo.InvariantInfo);
                    }
                    catch
                    {
                        // Это не дабл (не дату можут быть различные форматы)
                        try
                        {
                            // When the number parse fails the text is read as an invariant-culture
                            // date; if that fails too, the unquoted text is returned unchanged.
                            DateTime dt = DateTime.Parse(retValue, CultureInfo.InvariantCulture);
                            // Years before 1753 are raised to the first day of 1753.
                            if (dt.Year < 1753)
                            {
                                dt = new DateTime(1753, 1, 1);
                            }
                            else if (dt.Year > 9999)
                            {
                                dt = new DateTime(9999, 12, 31);
                            }
                            // The date is written as yyyy-MM-dd with zero padding.
                            retValue = dt.Year.ToString("0000") + "-" + dt.Month.ToString("00") + "-" + dt.Day.ToString("00");

                            // если на часть дата время не отбрасываем
                            if (operation != ConditionOperation.Equals && operation != ConditionOperation.NotEquals &&
                                ((fieldType == FieldType.DateTime && fieldSubType == FieldSubtype.None) || fieldSubType == FieldSubtype.DateTime))
                            {
                                retValue += " " + dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00") + ":" + dt.Second.ToString("00") + "." + dt.Millisecond.ToString("000");
                            }
                        }
                        catch
                        {
                            // нечего не делаем
                        }
                    }
                }
                else if (fieldSubType == FieldSubtype.Double || (fieldSubType == FieldSubtype.None && fieldType == FieldType.Float))
                {
                    // значения типа float передаются как dbl, нужно перевести в нужную строку
                    try
                    {
                        // Parsing and reprinting writes the number in invariant form, so 1.50
                        // becomes 1.5; text that does not parse is kept as is.
                        retValue = double.Parse(retValue, System.Globalization.NumberFormatInfo.InvariantInfo).ToString(NumberFormatInfo.InvariantInfo);
                    }
                    catch
                    {
                        // нечего не делаем
                    }
                }
                else if (fieldSubType == FieldSubtype.None && fieldType == FieldType.Decimal)
                {
                    // значения типа decimal передаются как строки, нужно перевести в нужную строку
                    try
                    {
                        // Decimal keeps its scale, so 1.50 stays 1.50; text that does not parse is
                        // kept as is.
                        retValue = decimal.Parse(retValue, CultureInfo.InvariantCulture).ToString(NumberFormatInfo.InvariantInfo);
                    }
                    catch
                    {
                        // нечего не делаем
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Убрать обрамляющие одинарные кавычки
        /// </summary>
        /// <param name="quotedLine">Стоковое представление</param>
        /// <returns>Строковое представление</returns>
        private string RemoveQuotes(string quotedLine)
        {
            // Stripping starts only on a leading quote; 'it''s' becomes it's, while 'abc, with no
            // closing quote, becomes abc with doubled quotes left alone.
            if (quotedLine.Length > 0 && quotedLine[0] == '\'')
            {
                quotedLine = quotedLine.Remove(0, 1);
                if (quotedLine.Length > 0 && quotedLine[quotedLine.Length - 1] == '\'')
                {
                    quotedLine = quotedLine.Substring(0, quotedLine.Length - 1);
                    quotedLine = quotedLine.Replace("''", "'");  // двойные одинарные кавычки нужно заменить на одиные
                }
            }

            return quotedLine;
        }

        /// <summary>
        /// Убрать обрамляющие скобки
        /// </summary>
        /// <param name="parLine">Строковое представление</param>
        /// <returns>Строковое представление</returns>
        private string RemoveParentheses(string parLine)
        {
            if (parLine.Length > 0 && parLine[0] == '(' && parLine[parLine.Length - 1] == ')')
            {
                parLine = parLine.Substring(1, parLine.Length - 2);
            }

            return parLine;
        }
        
        /// <summary>
        /// Получить SQL-тип для поля
        /// </summary>
        /// <param name="type">Перечисляемый тип</param>
        /// <returns>SQL-тип поля</returns>
        private static string GetSqlType(FieldType type)
        {
            // Target type for the CAST in GetFieldExpression; Decimal casts to decimal(19, 4),
            // String and Text to varchar(8000), and other unlisted types to nvarchar(4000).
            switch (type)
            {
                case FieldType.Bool:
                    return "bit";

                case FieldType.Float:
                    return "float";

                case FieldType.Decimal:
                    return "decimal(19, 4)";

                case FieldType.Int:
                case FieldType.Enum:
                case FieldType.Bitmask:
                    return "int";

                case FieldType.DateTime:
                case FieldType.Date:
                case FieldType.Time:
                    return "datetime";

                case FieldType.UniqueId:
                case FieldType.RefCardId:
                case FieldType.FileId:
                case FieldType.RefId:
                case FieldType.UserId:
                case FieldType.Sdid:
                    return "uniqueidentifier";

                case FieldType.String:
                case FieldType.Text:
                    return "varchar(8000)";

                default:
                    return "nvarchar(4000)";
            }
        }

        // функции преобразования типов данных полей
        private static string CastDataBySubType(string field, FieldSubtype subType)
        {
            // Subtypes without a case leave caster empty, and the field comes back unchanged.
            string caster = string.Empty;
            switch (subType)
            {
                case FieldSubtype.Int:
                    caster = @"[dbo].[dvfn_int_cast]({0})";
                    break;
                case FieldSubtype.Double:
                    caster = @"[dbo].[dvfn_real_cast]({0})";
                    break;
                case FieldSubtype.Date:
                case FieldSubtype.Time:
                case FieldSubtype.DateTime:
                    caster = @"[dbo].[dvfn_date_cast]({0})";
                    break;
                case FieldSubtype.Bool:
                    caster = @"[dbo].[dvfn_bit_cast]({0})";
                    break;
                case FieldSubtype.CardRef:
                case FieldSubtype.CardType:
                case FieldSubtype.CardState:
                case FieldSubtype.Universal:
                case FieldSubtype.Employee:
                case FieldSubtype.Role:
                case FieldSubtype.Department:
                case FieldSubtype.Group:
                case FieldSubtype.PartnerEmployee:
                case FieldSubtype.PartnerDepartment:
                    caster = @"[dbo].[dvfn_guid_cast]({0})";
                    break;
            }
            // Example: subtype Int turns f into [dbo].[dvfn_int_cast](f).
            return (caster.Length > 0 ? String.Format(caster, field) : field);
        }
    }
}
