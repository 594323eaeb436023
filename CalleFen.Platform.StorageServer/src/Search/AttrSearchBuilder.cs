namespace CalleFen.Platform.StorageServer.Search
{
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Text;

	using CalleFen.Platform.StorageServer.Constants;
	using CalleFen.Platform.StorageServer.Database;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Data.Metadata.SearchModel;

	/// <summary>
	/// Формирует T-SQL скрипт для атрибутивного поиска.
	/// </summary>
	internal sealed class AttrSearchBuilder
	{
		/// <summary>
		/// Параметры подключения к БД и вспомогательные структуры данных.
		/// </summary>
		private readonly DatabaseParameters baseParameters;

		/// <summary>
		/// Провайдер вспомогательных процедура для работы с метаданными.
		/// </summary>
		private readonly IMetadataProvider metadataProvider;

		/// <summary>
		/// Формируемый скрипт.
		/// </summary>
		private readonly StringBuilder builder;

		/// <summary>
		/// Поиск по архивным карточкам.
		/// </summary>
		private bool includeArchived;

		/// <summary>
		/// Поиск по удаленным карточкам.
		/// </summary>
		private bool includeDeleted;

		/// <summary>
		/// Используются фильтры.
		/// </summary>
		private bool hasLimit;

		/// <summary>
		/// Создает экземпляр <see cref="AttrSearchBuilder"/>.
		/// </summary>
		/// <param name="baseParameters">Параметры подключения к БД и вспомогательные структуры данных.</param>
		public AttrSearchBuilder(DatabaseParameters baseParameters)
		{
			this.baseParameters = baseParameters;
			metadataProvider = baseParameters.CardDefs;
			builder = new StringBuilder();
		}

		/// <summary>
		/// Возвращает или устанавливает значение параметра TOP.
		/// </summary>
		public int TopNumber
		{
			get;
			set;
		}

		/// <summary>
		/// Формирует T-SQL скрипт для атрибутивного поиска.
		/// </summary>
		/// <param name="search">Параметры поиска.</param>
		/// <returns>T-SQL скрипт.</returns>
		public string GetSqlScript(SearchQuery search)
		{
			Init(search);
			int pos = builder.Length;
			GenerateSearchByCardTypeScript(search);
			GenerateAttributeSearchScript(search);
			// Helper-table scripts go in front of the search script, at the position recorded
			// before it. They can only be built now, because translating the conditions is what
			// fills paramBuilder.Scripts.
			BuildHelperTables(search.ParamBuilder, pos);
			return builder.ToString();
		}

		/// <summary>
		/// Формирует T-SQL скрипт для поиска по секции.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="sectionQuery">Параметры поиска по секции.</param>
		/// <param name="sectionTypeID">ID типа секции.</param>
		/// <param name="instanceID">ID экземпляра карточки.</param>
		/// <returns>T-SQL скрипт.</returns>
		public string GetSqlScript(SearchParamBuilder paramBuilder, CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery sectionQuery, Guid sectionTypeID, Guid instanceID)
		{
			InitSectionSearch();
			int pos = builder.Length;
			SearchJoinBuilder joinBuilder = new SearchJoinBuilder(metadataProvider, sectionQuery, sectionTypeID, "tSec");
			joinBuilder.SearchArchived = includeArchived;
			joinBuilder.SearchDeleted = includeDeleted;
			builder.AppendLine("INSERT [dbo].[#dvsys_search] WITH(TABLOCK) ([InstanceID])");
			builder.Append("SELECT ");
			int optionPos = builder.Length;
			TranslateOptions(sectionQuery.Limit);
			builder.AppendFormat("{0}.[RowID]", joinBuilder.FromTableAlias);
			builder.AppendLine();
			int insertPos = builder.Length;
			builder.Append("WHERE ");
			Card card = ((CardObject)metadataProvider.GetSection(sectionTypeID)).GetParent<Card>();
			// Sections of file cards are not limited to one card instance; CardFlags holds no file-card flag
			// (None here), so the InstanceID filter and its wrapping parentheses are always added.
			bool isRegularSection = (card.CardFlags & CardFlags.None) == 0;
			if (isRegularSection)
			{
				builder.AppendFormat("tSec.[InstanceID] = '{0:D}'", instanceID);
				builder.AppendLine();
				builder.AppendLine("AND (");
			}

			TranslateConditions(paramBuilder, builder, joinBuilder, sectionQuery.ConditionGroup);
			if (isRegularSection)
			{
				builder.AppendLine(")");
			}

			// The JOIN text is inserted between the select list and WHERE only after the
			// conditions are translated, because translating them is what registers the joins in
			// joinBuilder.
			builder.Insert(insertPos, joinBuilder.ToString());
			if (joinBuilder.HasDuplicates)
			{
				// optionPos is recorded before any TOP text, so DISTINCT goes in ahead of it and
				// yields "SELECT DISTINCT TOP n", the order T-SQL requires.
				builder.Insert(optionPos, "DISTINCT ");
			}

			BuildHelperTables(paramBuilder, pos);
			return builder.ToString();
		}

		/// <summary>
		/// Формирует T-SQL скрипт для поиска по секции.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="sectionQuery">Параметры поиска по секции.</param>
		/// <param name="tableName">Название таблицы, к которой необходимо выполнить запрос.</param>
		/// <param name="sortColumn">Название колонки, по которой необходимо сортировать.</param>
		/// <returns>T-SQL скрипт.</returns>
		public string GetSqlScript(SearchParamBuilder paramBuilder, CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery sectionQuery, string tableName, string sortColumn)
		{
			InitSectionSearch();
			int pos = builder.Length;
			SearchJoinBuilder joinBuilder = new SearchJoinBuilder(metadataProvider, sectionQuery, tableName, "tFrom");
			joinBuilder.SearchArchived = includeArchived;
			joinBuilder.SearchDeleted = includeDeleted;
			builder.Append("SELECT ");
			TranslateOptions(sectionQuery.Limit);
			TranslateReturnFields(sectionQuery, joinBuilder);
			builder.AppendLine();
			int insertPos = builder.Length;
			builder.Append("WHERE ");
			TranslateConditions(paramBuilder, builder, joinBuilder, sectionQuery.ConditionGroup);
			if (!string.IsNullOrEmpty(sortColumn))
			{
				builder.AppendFormat("ORDER BY {0}.[{1}] DESC", joinBuilder.FromTableAlias, EscapeIdentifier(sortColumn));
				builder.AppendLine();
			}

			// The joins collected while translating the return fields and conditions are spliced
			// in before WHERE, after any ORDER BY has been appended.
			builder.Insert(insertPos, joinBuilder.ToString());
			BuildHelperTables(paramBuilder, pos);
			return builder.ToString();
		}

		/// <summary>
		/// Экранирует имя объекта для использования в квадратных скобках.
		/// </summary>
		/// <param name="name">Имя объекта.</param>
		/// <returns>Экранированное имя.</returns>
		private static string EscapeIdentifier(string name)
		{
			// Doubling "]" keeps the name inside the [ ] brackets around it. A null name passes
			// through unchanged.
			return name == null ? null : name.Replace("]", "]]");
		}

		/// <summary>
		/// Инициализирует внутренние поля класса.
		/// </summary>
		/// <param name="search">Параметры поиска.</param>
		private void Init(SearchQuery search)
		{
			// The builder is reused between calls, so it must be emptied before each script is
			// built.
			builder.Length = 0;
			includeArchived = search.IncludeArchived;
			includeDeleted = search.IncludeDeleted;
			// When there is a limit, the rows already exist in #dvsys_search, and the later
			// statements mark them with UPDATE ... SET [Enabled] = 1 instead of inserting new
			// ones.
			hasLimit = search.HasLimit;
		}

		/// <summary>
		/// Инициализирует внутренние поля класса.
		/// </summary>
		private void InitSectionSearch()
		{
			builder.Length = 0;
			includeArchived = false;
			// Section searches never look at archived cards but always include deleted ones,
			// whatever the last full search used.
			includeDeleted = true;
			hasLimit = false;
		}

		/// <summary>
		/// Добавляет вспомогательные таблицы.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="pos">Позиция.</param>
		private void BuildHelperTables(SearchParamBuilder paramBuilder, int pos)
		{
			// Every expander is inserted at the same position, so each one lands before the ones
			// inserted earlier. The helper scripts therefore end up in the reverse of their order
			// in Scripts.
			foreach (TreeExpander expander in paramBuilder.Scripts)
			{
				builder.Insert(pos, expander.GetScript(includeArchived));
			}
		}

		/// <summary>
		/// Формирование запроса по полям.
		/// </summary>
		/// <param name="returnFields">Список возвращаемых полей.</param>
		/// <param name="tableAlias">Таблица, из которой происходит выборка полей.</param>
		private void SerializeReturnFields(string[] returnFields, string tableAlias)
		{
			if (returnFields == null)
			{
				// A null field list selects every column of the table. An empty array writes no
				// columns at all.
				builder.AppendFormat("{0}.*", tableAlias);
				return;
			}

			for (int index = 0; index < returnFields.Length; ++index)
			{
				if (index > 0)
				{
					builder.Append(", ");
				}

				builder.AppendFormat("{0}.[{1}]", tableAlias, EscapeIdentifier(returnFields[index]));
			}
		}

		/// <summary>
		/// Преобразует запрос по полям в T-SQL.
		/// </summary>
		/// <param name="section">Секция запроса, содержит список возвращаемых полей.</param>
		/// <param name="joinBuilder">JOIN-заблокировки.</param>
		private void TranslateReturnFields(CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery section, SearchJoinBuilder joinBuilder)
		{
			SerializeReturnFields(section.ReturnFields, joinBuilder.FromTableAlias);
			if (section.JoinSections.Count > 0)
			{
				foreach (JoinSection joinSection in section.JoinSections)
				{
					// Each joined section adds its own fields after a comma and registers a
					// regular join under its name. That name is also used as the table alias.
					builder.Append(", ");
					joinBuilder.AddJoin(joinSection.Name, SectionTypeEnum.Regular);
					SerializeReturnFields(joinSection.ReturnFields, joinSection.Name);
				}
			}
		}

		/// <summary>
		/// Формирование параметров запроса.
		/// </summary>
		/// <param name="limit">Ограничения.</param>
		private void TranslateOptions(int limit)
		{
			// A positive section limit takes precedence over TopNumber. If both are zero or
			// negative, no TOP is written. For example, limit 0 with TopNumber 500 gives "TOP 500
			// ".
			int top = (limit > 0) ? limit : TopNumber;
			if (top > 0)
			{
				builder.AppendFormat("TOP {0} ", top);
			}
		}

		/// <summary>
		/// Формирует список GUID-ов для карточек.
		/// </summary>
		/// <param name="search">Параметры поиска.</param>
		/// <returns>Список GUID-ов для карточек.</returns>
		private ReadOnlyCollection<Guid> GetSearchByCardTypeList(SearchQuery search)
		{
			ReadOnlyCollection<Guid> cardTypeList = null;
			// If the whole search covers all cards, the card type scope is used directly.
			// Otherwise only the card type queries marked AllCards are collected. Null means no
			// card-type-only pass is needed at all.
			if (search.Definition.AllCards)
			{
				cardTypeList = search.CardTypeScope;
			}
			else if (search.Definition.AttributiveSearch != null)
			{
				var list = new System.Collections.Generic.List<Guid>();
				foreach (CardTypeQuery cardTypeQuery in search.Definition.AttributiveSearch.CardTypeQueries)
				{
					if (cardTypeQuery.AllCards)
					{
						list.Add(cardTypeQuery.CardTypeId);
					}
				}

				if (list.Count > 0)
				{
					cardTypeList = list.AsReadOnly();
				}
			}

			return cardTypeList;
		}

		/// <summary>
		/// Формирует T-SQL-скрипт для выборки карточек по типам карточек.
		/// </summary>
		/// <param name="search">Параметры поиска.</param>
		private void GenerateSearchByCardTypeScript(SearchQuery search)
		{
			ReadOnlyCollection<Guid> cardTypeList = GetSearchByCardTypeList(search);
			if (cardTypeList != null)
			{
				if (hasLimit)
				{
					builder.AppendLine("UPDATE [dbo].[#dvsys_search] WITH(TABLOCK)");
					builder.AppendLine("SET [Enabled] = 1");
				}
				else
				{
					builder.AppendLine("INSERT [dbo].[#dvsys_search] WITH(TABLOCK) ([InstanceID], [SDID])");
					builder.Append("SELECT ");
					builder.AppendFormat("{0}.[InstanceID], {0}.[SDID]", "tInst");
					builder.AppendLine();
				}

				// Archived searches read from the view variant of the instances table; all other
				// searches read from the system table.
				builder.AppendFormat("FROM [dbo].[dv{0}_instances] {1} WITH(NOLOCK)", includeArchived ? "view" : "sys", "tInst");
				builder.AppendLine();
				if (hasLimit)
				{
					// Joining to #dvsys_search limits the UPDATE to instances that are already in
					// the result table.
					builder.AppendFormat("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]", "tSearch", "tInst");
					builder.AppendLine();
				}

				// An empty type list does not mean "no types". It selects every card type that is
				// not flagged as non-searchable.
				if (cardTypeList.Count > 0)
				{
					builder.AppendFormat("WHERE {0}.[CardTypeID] IN (", "tInst");
					SearchQuery.SerializeGuids(builder, cardTypeList);
					builder.AppendLine(")");
				}
				else
				{
					builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} ON {1}.[CardTypeID] = {0}.[CardTypeID]", "tCardDefs", "tInst");
					builder.AppendLine();
					builder.AppendFormat("WHERE ISNULL({0}.[Options], 0) & {1} = 0", "tCardDefs", (int)CardFlags.NonSearchable);
					builder.AppendLine();
				}

				// Deleted instances are filtered out only when new rows are inserted. Under a
				// limit, the rows were already chosen when #dvsys_search was filled.
				if (!hasLimit && !includeDeleted)
				{
					builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", "tInst");
					builder.AppendLine();
				}

				builder.AppendLine();
			}
		}

		/// <summary>
		/// Добавляет в T-SQL проверку для секций карточки.
		/// </summary>
		/// <param name="joinBuilder">JOIN-заблокировки.</param>
		/// <param name="sectionAlias">Alias секции.</param>
		private void AppendInstCheck(SearchJoinBuilder joinBuilder, string sectionAlias)
		{
			builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", joinBuilder.GetSectionAlias(sectionAlias, SectionTypeEnum.System));
			builder.AppendLine();
		}

		/// <summary>
		/// Обрабатывает условия и агрегаты к полям в секциях.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="joinBuilder">JOIN-заблокировки.</param>
		/// <param name="condition">Условие, которое следует обработать.</param>
		/// <returns>T-SQL-скрипт.</returns>
		private string ProcessAggregate(SearchParamBuilder paramBuilder, SearchJoinBuilder joinBuilder, Condition condition)
		{
			StringBuilder selectBuilder = new StringBuilder();
			SearchJoinBuilder aggregateJoinBuilder = joinBuilder.CreateAggregateJoinBuilder(condition);
			// The aggregate runs in its own subquery, built by a separate join builder, and is
			// grouped per InstanceID.
			var field = string.Format("{0}.[{1}]", aggregateJoinBuilder.FromTableAlias, condition.ConditionField.Name);
			selectBuilder.AppendFormat(
				"SELECT {0}.[InstanceID], {1}({2} {3}) Data",
				aggregateJoinBuilder.FromTableAlias,
				condition.ConditionAggregate.Function,
				condition.ConditionAggregate.Distinct ? "DISTINCT" : "ALL",
				SearchParamBuilder.GetFieldExpression(field, condition, false));
			selectBuilder.AppendLine();
			int insertPos = selectBuilder.Length;
			bool useCondition = condition.ConditionAggregate.ConditionGroup != null && condition.ConditionAggregate.ConditionGroup.Conditions.Count > 0;
			// A WHERE keyword is written only if something follows it: the aggregate's own
			// condition group, the card type check, or both.
			if (useCondition || aggregateJoinBuilder.CheckCardType)
			{
				selectBuilder.Append("WHERE ");
			}

			if (useCondition)
			{
				selectBuilder.Append("(");
				TranslateConditions(paramBuilder, selectBuilder, aggregateJoinBuilder, condition.ConditionAggregate.ConditionGroup);
				selectBuilder.AppendLine(")");
			}

			if (aggregateJoinBuilder.CheckCardType)
			{
				// The argument tells the card type check whether a condition precedes it and
				// therefore needs a joining operator.
				selectBuilder.Append(aggregateJoinBuilder.GetCheckCardTypeScript(useCondition));
				selectBuilder.AppendLine();
			}

			selectBuilder.Insert(insertPos, aggregateJoinBuilder.ToString());
			selectBuilder.AppendFormat("GROUP BY {0}.[InstanceID]", aggregateJoinBuilder.FromTableAlias);
			selectBuilder.AppendLine();
			var tableName = joinBuilder.AddAggregateJoin(condition, selectBuilder.ToString());
			// Instances that have no rows in the aggregate subquery get 0 instead of NULL, so
			// comparisons such as "count = 0" still match them.
			return string.Format("ISNULL({0}.[Data], 0)", tableName);
		}

		/// <summary>
		/// Трансляция условий к полям секций.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="builder">Построитель.</param>
		/// <param name="joinBuilder">JOIN-заблокировки.</param>
		/// <param name="conditionGroup">Группа условий, содержит условия для секций.</param>
		private void TranslateConditions(SearchParamBuilder paramBuilder, StringBuilder builder, SearchJoinBuilder joinBuilder, ConditionGroup conditionGroup)
		{
			if (conditionGroup == null)
			{
				return;
			}

			// The separator is written only between emitted items. Null conditions and conditions
			// without a field are skipped entirely, so they never leave a dangling AND or OR.
			bool needSeparator = false;
			var separator = conditionGroup.Operation == ConditionGroupOperation.And ? "AND " : "OR ";
			foreach (Condition condition in conditionGroup.Conditions)
			{
				if (condition == null || condition.ConditionField == null)
				{
					continue;
				}

				if (needSeparator)
				{
					builder.Append(separator);
				}

				if (joinBuilder.GetSectionType(condition) == SectionTypeEnum.UserRead)
				{
					TranslateUserReadCondition(paramBuilder, builder, joinBuilder, condition);
				}
				else
				{
					TranslateRegularCondition(paramBuilder, builder, joinBuilder, condition);
				}

				needSeparator = true;
			}

			foreach (ConditionGroup childGroup in conditionGroup.ConditionGroups)
			{
				// Groups that contain nothing translatable are skipped, because they would produce
				// an empty "()" and invalid SQL.
				if (childGroup == null || IsConditionGroupEmpty(childGroup))
				{
					continue;
				}

				if (needSeparator)
				{
					builder.Append(separator);
				}

				// Each child group is wrapped in parentheses, so its own AND/OR binds correctly
				// inside the parent's operator.
				builder.AppendLine("(");
				TranslateConditions(paramBuilder, builder, joinBuilder, childGroup);
				builder.AppendLine(")");
				needSeparator = true;
			}
		}

		/// <summary>
		/// Проверяет, содержит ли группа условий.
		/// </summary>
		/// <param name="conditionGroup">Группа условий.</param>
		/// <returns>Является ли группа условий пустой.</returns>
		private bool IsConditionGroupEmpty(ConditionGroup conditionGroup)
		{
			// A group is empty only if it has no condition with a field and none of its child
			// groups, checked recursively, is non-empty.
			return !conditionGroup.Conditions.Any(condition => (condition != null) && (condition.ConditionField != null)) &&
				!conditionGroup.ConditionGroups.Any(childGroup => childGroup != null && !IsConditionGroupEmpty(childGroup));
		}

		/// <summary>
		/// Трансляция обычного условия поиска к полю.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="builder">Построитель.</param>
		/// <param name="condition">Условие.</param>
		private void TranslateRegularCondition(SearchParamBuilder paramBuilder, StringBuilder builder, SearchJoinBuilder joinBuilder, Condition condition)
		{
			// Добавление информации для JOIN-а.
			joinBuilder.AddJoin(condition);

			bool hasAggregates = SearchParamBuilder.HasAggregate(condition);

			// Обработка агрегата.
			string targetField = hasAggregates
				? ProcessAggregate(paramBuilder, joinBuilder, condition)
				: string.Format("{0}.[{1}]", joinBuilder.GetSectionAlias(condition), joinBuilder.GetTargetField(condition));

			// Формированиу ответа.
			builder.AppendLine(paramBuilder.TranslateCondition(condition, targetField, joinBuilder));
		}

		/// <summary>
		/// Трансляция условия для секции просмотра к полю.
		/// </summary>
		/// <param name="paramBuilder">Параметры SQL-запроса.</param>
		/// <param name="builder">Построитель.</param>
		/// <param name="joinBuilder">JOIN-заблокировки.</param>
		/// <param name="condition">Условие.</param>
		private void TranslateUserReadCondition(SearchParamBuilder paramBuilder, StringBuilder builder, SearchJoinBuilder joinBuilder, Condition condition)
		{
			var sectionAlias = joinBuilder.GetSectionAlias(condition);
			var fieldExpression = string.Format("{0}.[AccountName]", sectionAlias);

			// Добавление информации для JOIN-а.
			joinBuilder.AddJoin(condition.SectionName, SectionTypeEnum.System);

			var sectionAliasReal = joinBuilder.GetSectionAlias(condition.SectionName, SectionTypeEnum.System);

			// Необходимо для правельной обработки условия NOT (c)ontains/(b)eginsWith.
			bool useNegation = false;
			// A negated operation becomes NOT EXISTS over the positive one. This means "no reader
			// matches", not "some reader does not match". For example, NotContains "ivan" excludes
			// a card as soon as any of its readers contains "ivan".
			var operation = TranslateCollectonOperation(condition.Operation, out useNegation);

			// Транслированное условие.
			builder.AppendFormat("{0} EXISTS(", useNegation ? "NOT" : string.Empty);
			builder.AppendLine();
			builder.AppendFormat("SELECT {0}.[InstanceID]", "tInstRead");
			builder.AppendLine();
			builder.AppendFormat("FROM [dbo].[dvsys_instances_read] {0} WITH(NOLOCK)", "tInstRead");
			builder.AppendLine();
			builder.AppendFormat("JOIN [dbo].[dvsys_users] {0} WITH(NOLOCK) ON {0}.[UserID] = {1}.[UserID]", sectionAlias, "tInstRead");
			builder.AppendLine();
			builder.AppendFormat("WHERE {0}.[InstanceID] = {1}.[InstanceID] AND ", "tInstRead", sectionAliasReal);
			builder.AppendLine(paramBuilder.TranslateOperation(operation, SearchParamBuilder.GetFieldExpression(fieldExpression, condition, false), paramBuilder.SerializeParameters(condition), string.Empty, fieldExpression));
			builder.AppendLine(")");
		}

		/// <summary>
		/// Трансляция оператора для коллекции.
		/// </summary>
		/// <param name="operation">Текущий оператор.</param>
		/// <param name="useNegation">Используется отрицание.</param>
		/// <returns>Текущий оператор, или эквивалентный ему.</returns>
		private ConditionOperation TranslateCollectonOperation(ConditionOperation operation, out bool useNegation)
		{
			useNegation = false;

			switch (operation)
			{
				case ConditionOperation.NotContains:
				{
					useNegation = true;
					operation = ConditionOperation.Contains;
					break;
				}

				case ConditionOperation.Contains:
				case ConditionOperation.EndsWith:
				case ConditionOperation.StartsWith:
				// Operations with no negated form, and unknown ones, pass through unchanged with
				// useNegation false.
				default:
					break;
			}

			return operation;
		}

		/// <summary>
		/// Нормализует условия, удаляет секции которые не содержат условий.
		/// </summary>
		/// <param name="conditionGroup">Заблокировка.</param>
		/// <returns>Существует ли входное условие.</returns>
		private bool Normalize(ConditionGroup conditionGroup)
		{
			// The result is true if the group holds any non-null condition, even one without a
			// field, or any child group that is itself non-empty. Child groups without conditions
			// are set to null in place, which changes the caller's query object.
			bool result = false;

			if (conditionGroup != null)
			{
				foreach (Condition condition in conditionGroup.Conditions)
				{
					if (condition != null)
					{
						result = true;
						break;
					}
				}

				for (int index = 0; index < conditionGroup.ConditionGroups.Count; ++index)
				{
					if (Normalize(conditionGroup.ConditionGroups[index]))
					{
						result = true;
					}
					else
					{
						conditionGroup.ConditionGroups[index] = null;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Формирует T-SQL для заблокировки.
		/// </summary>
		/// <param name="search">Параметры поиска.</param>
		/// <param name="section">Заблокировка.</param>
		/// <param name="sectionTypeID">ID типа секции.</param>
		/// <param name="alias">Alias.</param>
		/// <param name="internalRowset"><b>true</b>, если нужно создать внутренний набор, без сохранения результата во временной таблице.</param>
		/// <param name="selectSDID"><b>true</b> если необходимо выбирать SDID.</param>
		/// <returns>Alias основной секции в выдаче.</returns>
		private string TranslateSection(SearchQuery search, CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery section, Guid sectionTypeID, string alias, bool internalRowset, bool selectSDID)
		{
			SearchJoinBuilder joinBuilder = new SearchJoinBuilder(metadataProvider, section, sectionTypeID, alias);
			joinBuilder.SearchArchived = includeArchived;
			joinBuilder.SearchDeleted = includeDeleted;
			// With a limit, the outermost statement updates existing #dvsys_search rows. A nested
			// rowset is always a plain SELECT.
			var useTopOnlyInUpdate = hasLimit && !internalRowset;
			// The section's system table is joined whenever its InstanceID or SDID is needed, or
			// when the card type or the deleted flag has to be checked there.
			var useCheckTable = joinBuilder.CheckCardType || (!useTopOnlyInUpdate && !includeDeleted) ? true : selectSDID;

			int searchReturnParamPosition = -1;
			// The selected InstanceID comes from the system table when that table is joined, and
			// otherwise from the section table itself.
			var rawSectionAlias = useCheckTable ? joinBuilder.GetSectionAlias(joinBuilder.RawFromTableAlias, SectionTypeEnum.System) : joinBuilder.FromTableAlias;
			if (internalRowset)
			{
				builder.Append("SELECT ");
				searchReturnParamPosition = builder.Length;
				builder.AppendFormat("{0}.[InstanceID]", rawSectionAlias);
				if (selectSDID)
				{
					builder.AppendFormat(", {0}.[SDID]", rawSectionAlias);
				}

				builder.AppendLine();
			}
			else if (useTopOnlyInUpdate)
			{
				builder.AppendLine("UPDATE [dbo].[#dvsys_search] WITH(TABLOCK)");
				builder.AppendLine("SET [Enabled] = 1");
			}
			else
			{
				builder.Append("INSERT [dbo].[#dvsys_search] WITH(TABLOCK) ([InstanceID]");
				if (selectSDID)
				{
					builder.Append(", [SDID]");
				}

				builder.AppendLine(")");
				builder.Append("SELECT ");
				searchReturnParamPosition = builder.Length;
				builder.AppendFormat("{0}.[InstanceID]", rawSectionAlias);
				if (selectSDID)
				{
					builder.AppendFormat(", {0}.[SDID]", rawSectionAlias);
				}

				builder.AppendLine();
			}

			int insertPos = builder.Length;
			builder.Append("WHERE (");
			TranslateConditions(search.ParamBuilder, builder, joinBuilder, section.ConditionGroup);
			builder.AppendLine(")");
			if (joinBuilder.CheckCardType)
			{
				builder.Append(joinBuilder.GetCheckCardTypeScript(true));
				builder.AppendLine();
			}

			if (useTopOnlyInUpdate)
			{
				// The join to #dvsys_search restricts the UPDATE to instances that are already in
				// the result, using the same table the card type check reads.
				joinBuilder.AddCustomJoin("tSearch", string.Format("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]", "tSearch", joinBuilder.CheckCardType ? joinBuilder.GetSectionAlias(joinBuilder.RawFromTableAlias, SectionTypeEnum.System) : joinBuilder.FromTableAlias));
			}

			if (useCheckTable)
			{
				joinBuilder.AddJoin(joinBuilder.RawFromTableAlias, SectionTypeEnum.System);
			}

			// Deleted instances are filtered out here only when rows are being inserted or
			// selected, never during the UPDATE pass.
			if (!includeDeleted && !useTopOnlyInUpdate)
			{
				AppendInstCheck(joinBuilder, joinBuilder.RawFromTableAlias);
			}

			foreach (string checkInstAlias in joinBuilder.CheckInstDeletedList)
			{
				joinBuilder.AddJoin(checkInstAlias, SectionTypeEnum.System);
				AppendInstCheck(joinBuilder, checkInstAlias);
			}

			// Проверка карточки для одиночной таблицы.
			if (sectionTypeID == Guid.Empty)
			{
				if (!hasLimit && search.CardTypeScope.Count > 0)
				{
					builder.AppendFormat("AND {0}.[CardTypeID] IN (", joinBuilder.FromTableAlias);
					SearchQuery.SerializeGuids(builder, search.CardTypeScope);
					builder.AppendLine(")");
				}

				joinBuilder.AddCustomJoin("tCardDefs", string.Format("JOIN [dbo].[dvsys_carddefs] {0} WITH(NOLOCK) ON {1}.[CardTypeID] = {0}.[CardTypeID]", "tCardDefs", joinBuilder.FromTableAlias));
				builder.AppendFormat("AND ISNULL({0}.[Options], 0) & {1} = 0", "tCardDefs", (int)CardFlags.NonSearchable);
				builder.AppendLine();
			}

			builder.Insert(insertPos, joinBuilder.ToString());

			// Если ответ о найденной карточке в том числе, то нужно сделать срез.
			if (!internalRowset && joinBuilder.HasDuplicates && searchReturnParamPosition > 0)
			{
				builder.Insert(searchReturnParamPosition, "DISTINCT ");
			}

			return rawSectionAlias;
		}

		/// <summary>
		/// Добавляет пересечение для секций.
		/// </summary>
		/// <param name="operation">Операция с секцией.</param>
		/// <param name="prevSectionAlias">Alias предыдущей секции.</param>
		/// <param name="internalRowset">Добавление выборки.</param>
		/// <returns><b>true</b> если следует добавить скобку для закрытия условия.</returns>
		private bool AppendSection(SectionQueryOperation operation, string prevSectionAlias, bool internalRowset)
		{
			// Or writes no operator outside a nested rowset. In that case the next section is a
			// separate INSERT into the same table, and no closing parenthesis is needed.
			bool result = true;
			if (operation == SectionQueryOperation.Or)
			{
				builder.AppendLine();
				if (internalRowset)
				{
					builder.AppendLine("UNION ALL");
					builder.AppendLine();
				}

				result = false;
			}
			else if (operation == SectionQueryOperation.And)
			{
				if (!UseSubQueries())
				{
					builder.AppendLine();
					builder.AppendLine("INTERSECT");
				}
				else
				{
					// In subquery mode the next section becomes an IN(...) subquery on the
					// previous section's alias, and the caller must close it later.
					builder.AppendFormat("AND {0}.[InstanceID] IN(", prevSectionAlias);
					builder.AppendLine();
				}
			}
			else
			{
				if (!UseSubQueries())
				{
					builder.AppendLine();
					builder.AppendLine("EXCEPT");
				}
				else
				{
					builder.AppendFormat("AND NOT {0}.[InstanceID] IN(", prevSectionAlias);
					builder.AppendLine();
				}
			}

			return result;
		}

		/// <summary>
		/// Формирует T-SQL-скрипт для выборки карточек по найденным секциям.
		/// </summary>
		/// <param name="search">Параметры поиска.</param>
		private void GenerateAttributeSearchScript(SearchQuery search)
		{
			if ((search.Definition.AttributiveSearch != null) && !search.Definition.AllCards)
			{
				foreach (CalleFen.Platform.Data.Metadata.SearchModel.CardTypeQuery cardTypeQuery in search.Definition.AttributiveSearch.CardTypeQueries)
				{
					if (cardTypeQuery.AllCards)
					{
						continue;
					}

					Guid cardTypeId = cardTypeQuery.CardTypeId;
					if (cardTypeId == SearchElements.GlobalInstancesGuid && cardTypeQuery.SectionQueries.Count > 0)
					{
						if ((cardTypeQuery.SectionQueries[0] != null) && Normalize(cardTypeQuery.SectionQueries[0].ConditionGroup))
						{
							TranslateSection(search, cardTypeQuery.SectionQueries[0], Guid.Empty, "tGlobal", false, true);
						}
					}
					else if (search.ContainsCardType(cardTypeId) && cardTypeQuery.SectionQueries.Count > 0)
					{
						int sectionNumber = 0;
						int sectionCount = 0;
						string currentSectionAlias = string.Empty;
						string prevSectionAlias = string.Empty;
						SectionQueryOperation operation = SectionQueryOperation.Or;
						foreach (CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery sectionQuery in cardTypeQuery.SectionQueries)
						{
							if (sectionQuery != null && Normalize(sectionQuery.ConditionGroup))
							{
								// Only non-empty sections receive an alias number, so the aliases
								// stay consecutive (tSec0, tSec1, …) even when some sections are
								// skipped.
								currentSectionAlias = string.Format("tSec{0}", sectionNumber++);
								// A section's operation applies between that section and the next
								// one. For example, A(And) followed by B in subquery mode
								// gives INSERT … SELECT tSec0…, then "AND tSec0.[InstanceID] IN(",
								// B as a nested SELECT, and one closing ")".
								if (prevSectionAlias.Length > 0 && AppendSection(operation, prevSectionAlias, sectionCount > 0))
								{
									sectionCount++;
								}

								// SDID is selected only by the outermost statement in subquery
								// mode, because the IN(...) subqueries must return a single
								// column. With INTERSECT/EXCEPT, every branch has to return the
								// same columns.
								prevSectionAlias = TranslateSection(search, sectionQuery, sectionQuery.SectionId, currentSectionAlias, sectionCount > 0, !UseSubQueries() || sectionCount == 0);
								operation = sectionQuery.Operation;
							}
						}

						// Only IN(...) subqueries need closing parentheses. INTERSECT and EXCEPT
						// need none, but the counter is still drained.
						while (sectionCount-- > 0)
						{
							if (UseSubQueries())
							{
								builder.Append(")");
							}
						}
					}

					// The blank line separates the statements for different card types.
					if (builder.Length > 0)
					{
						builder.AppendLine();
					}
				}
			}
		}

		/// <summary>
		/// Проверяет, используются ли подзапросы.
		/// </summary>
		/// <returns><b>true</b>, если следует использовать подзапросы.</returns>
		private bool UseSubQueries()
		{
			// Subqueries replace INTERSECT/EXCEPT on SQL Server versions below 9. They are also
			// used whenever a limit applies, because then each section works through an UPDATE
			// instead of a set operation.
			return (baseParameters.SqlVersion < 9) || hasLimit;
		}
	}
}
