namespace CalleFen.Platform.Data.Scripting.View
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using CalleFen.Platform.Data.Metadata;
	using CalleFen.Platform.Data.Metadata.CardModel;
	using CalleFen.Platform.Data.Metadata.DatabaseModel;
	using CalleFen.Platform.Data.Metadata.ViewModel;
	using CalleFen.Platform.Data.Scripting.SqlQuery;

	/// <summary>
	/// Класс, реализующий построчную трансляцию элементов представления
	/// Цель данного класса - построить скрипт, который извлечет данные, полученные из 
	/// объекта ViewElement (Выбор секций карточек/Вычисляемые поля/Фильтр). Независимая
	/// трансляция элементов представления позволяет сделать код трансляции более структурированным
	/// Для создания объекта трансляции SelectExpression для простых запросов всегда используется
	/// SelectExpressionBuilder. В более сложных случаях, когда построение запроса вкючает само 
	/// в себя построение вложенных запросов, способ построения выбирается в зависимости от целей трансляции
	/// </summary>
	internal sealed class ViewElementTranslator : ViewObjectVisitor
	{
		internal struct ColumnInfo
		{
			public string ColumnName;
			public TypeName ColumnType;

			public ColumnInfo(string columnName, TypeName columnType)
			{
				this.ColumnName = columnName;
				this.ColumnType = columnType;
			}
		}

		private const string TodayWord = "Today";
		private const string MainTableAlias = "Main";
		private const string InstAlias = "Inst";
		private const string InstDateAlias = "tDate";
		private const string InstReadAlias = "tInstRead";
		private const string ShortcutAlias = "Shortcuts";
		private const string CardsAlias = "tCards";
		private const string TreeAlias = "Tree";
		private const string SourceAlias = "tSrc";
		private const string ComputeAlias = "tComp";
		private const string LimitAlias = "tLimit";
		private const string StringsSuffix = "Str";
		private const string InvariantLangSuffix = "Eng";

		private readonly IMetadataProvider metadataProvider;
		private readonly SqlOptions sqlOptions;
		private readonly INamingRules namingRules;
		private readonly ViewElement viewElement;
		private readonly int viewElementIndex;
		private readonly bool includeArchived;
		private readonly Guid viewId;
		// aliases of columns used in sortings
		private readonly HashSet<string> sortColumnAliases;

		private ScriptGenerationInfo scriptGenerationInfo;
		private readonly SelectExpressionBuilder exprBuilder;
		// вспомогательные переменные, которые сохраняют промежуточные условия 
		// при трансляции дерева DataCondition-элемента элемента View.
		private readonly Stack<List<Expression>> conditions;
		// словарь DataJoin-элементов из объекта ViewElement, ключом в словаре является 
		// имя составного объекта
		private readonly Dictionary<string, JoinDef> joinDefs;
		private readonly List<ColumnInfo> columnInfos;
		// список Agv таблиц для трансляции агрегатных вычислений
		private readonly List<AggregateTable> aggTables;
		// объект для проверки объектных элементов дерева view
		private readonly ViewValidator viewValidator;

		// словарь SectionField-элементов из объекта ViewElement, ключом в словаре является 
		// псевдоним поля секции
		private Dictionary<string, SectionFieldRef> sectionFields;
		// словарь ComputedField-элементов из объекта ViewElement, ключом в словаре является 
		// имя вычисляемого поля
		private Dictionary<string, ComputedField> computedFields;
		// индекс агреггатной таблицы для создания уникального алиса
		private int aggIndex;
		// флаг, означающий, что идет трансляция поля в список полей результата
		private bool processField;
		// флаг, означающий, что идет трансляция покомпонентного соединения для создания агломератной таблицы
		private bool processAggregate;
		// флаг, означающий, что идет разворачивание дерева для построения соединения для вспомогательной таблицы дерева
		private bool processTreeJoin;
		// флаг, означающий, что идет трансляция покомпонентного соединения для создания агломератной таблицы для концатенации
		private bool processConcatenation;
		// флаг, означающий, что поле текущего select expression нужно добавить в keyset
		private bool saveFieldInKeySet;
		// индекс функции конкатенации для создания уникального алиса
		private int concatFunctionIndex;
		// колонка представления, транслируется в данный момент
		private string currentColumn;
		// параметры представления
		private readonly ViewParameters viewParameters;

		/// <summary>
		/// Конструктор объекта ViewElementTranslator
		/// </summary>
		/// <param name="metadataProvider">Объект, обеспечивающий доступ к метаданным</param>
		/// <param name="sqlOptions">SQL опции</param>
		/// <param name="view">Представление, для которого производится трансляция</param>
		/// <param name="viewElementIndex">Индекс транслируемого элемента</param>
		/// <param name="viewId">Идентификатор представления</param>
		/// <param name="includeArchived">Представление вкл. архив?</param>
		/// <param name="viewParameters">Параметры представления</param>
		public ViewElementTranslator(IMetadataProvider metadataProvider, SqlOptions sqlOptions, View view, int viewElementIndex, Guid viewId, bool includeArchived, ViewParameters viewParameters)
		{
			if (metadataProvider == null)
				Error.ArgumentNull("metadataProvider");
			if (sqlOptions == null)
				Error.ArgumentNull("sqlOptions");
			if (view == null)
				Error.ArgumentNull("view");
			if (viewParameters == null)
				Error.ArgumentNull("viewParameters");

			this.metadataProvider = metadataProvider;
			this.sqlOptions = sqlOptions;
			namingRules = sqlOptions.NamingRules;
			viewElement = view.Elements[viewElementIndex];
			this.includeArchived = includeArchived;
			this.viewId = viewId;
			this.viewParameters = viewParameters;
			sortColumnAliases = new HashSet<string>(view.Sortings.Select(sorting => sorting.SortColumn));

			exprBuilder = new SelectExpressionBuilder();
			conditions = new Stack<List<Expression>>();

			// сброс счетчика агрегатных таблиц
			aggIndex = 0;
			// сброс счетчика функций конкатенации
			concatFunctionIndex = 0;
			this.viewElementIndex = viewElementIndex;

			joinDefs = new Dictionary<string, JoinDef>();
			columnInfos = new List<ColumnInfo>();
			// инициализирум словари, содержащие секции, вычисляемые поля и соединения наданного 
			// транслируемого элемента view
			foreach (JoinDef joinDef in viewElement.JoinDefs)
				joinDefs.Add(joinDef.Name, joinDef);

			aggTables = new List<AggregateTable>();
			viewValidator = new ViewValidator();
			currentColumn = string.Empty;

			sectionFields = new Dictionary<string, SectionFieldRef>();
			foreach (SectionFieldRef sectionFieldRef in viewElement.SectionFields)
				sectionFields.Add(sectionFieldRef.Alias, sectionFieldRef);

			computedFields = new Dictionary<string, ComputedField>();
			foreach (ComputedField copmutedField in viewElement.ComputedFields)
				computedFields.Add(copmutedField.Name, copmutedField);
		}

		/// <summary>
		/// Метод транслирует элемент view.(Выбор секций карточек/Вычисляемые поля/Фильтр)
		/// </summary>
		/// <param name="scriptGenerationInfo">Описание информации о скрипте для создания view.
		///  Необходимо получить об используемых соединениях и границах транслируемого элемента</param>
		/// <returns>Возвращает SelectExpression объекта трансляции SQL</returns>
		public SelectExpression TranslateViewElement(ScriptGenerationInfo scriptGenerationInfo)
		{
			if (scriptGenerationInfo == null)
				throw Error.ArgumentNull("scriptGenerationInfo");

			// If there is a cycle in joins all sorting by this joins will fail,
			// so check for this before doing anything
			ViewValidator.CheckCycles(this.viewElement.JoinDefs);

			this.scriptGenerationInfo = scriptGenerationInfo;
			conditions.Clear();
			exprBuilder.BeginSelectExpression();
			// Accept fills the FROM clause, the system columns and the filter before the user
			// columns are added.
			viewElement.Accept(this);
			this.processField = true;
			scriptGenerationInfo.ShortcutFields.Add("RowID");
			scriptGenerationInfo.ShortcutFields.Add("Deleted");

			// обработка полей из select-части view, ссылающихся на поля секций
			foreach (ColumnInfo columnInfo in columnInfos)
			{
				viewValidator.SetContext(columnInfo.ColumnName);
				this.currentColumn = columnInfo.ColumnName;
				// The keyset flag is reset for each column. Joins, parameters and sortings set it
				// while the column is being translated.
				saveFieldInKeySet = false;
				SectionFieldRef sectionFieldRef;
				ComputedField computedField;
				if (sectionFields.TryGetValue(columnInfo.ColumnName, out sectionFieldRef))
				{
					ProcessField(sectionFieldRef, columnInfo.ColumnType);
				}
				else if (computedFields.TryGetValue(columnInfo.ColumnName, out computedField))
				{
					ProcessField(computedField, columnInfo.ColumnType);
				}
				else
				{
					// A column that is neither a section field nor a computed field is selected as
					// NULL, so that the element's column list still matches the view.
					AddSelectField(new LiteralExpression(null), columnInfo.ColumnName, columnInfo.ColumnType, sortColumnAliases.Contains(columnInfo.ColumnName), false);
				}
				this.currentColumn = string.Empty;
				viewValidator.ResetContext();
			}
			this.processField = false;
			return exprBuilder.EndSelectExpression();
		}

		/// <summary>
		/// Переносит тип и имя колонки для готового преставления(не из схемы секций и вычисляемых полей)
		/// </summary>
		/// <param name="columnName">Имя колонки.</param>
		/// <param name="sqlType">Sql тип колонки.</param>
		public void AddColumn(string columnName, TypeName sqlType)
		{
			columnInfos.Add(new ColumnInfo(columnName, sqlType));
		}

		/// <summary>
		/// Метод, вызываемый из метода ACcept элемента View с параметром BuildMode.Enter. BuildMode показывает
		/// в каком состоянии элемент - открывающий или закрывающий тег: Enter - открывающий тег, Leave - закрывающий
		/// </summary>
		/// <param name="node">Элемент View c состоянием Enter</param>
		/// <returns>Всегда возвращает false: условия элемента транслируются здесь же</returns>
		public override bool PreVisit(ViewElement node)
		{
			// The instance read table is needed only when the card type is not always marked as
			// read. Rows without a section type start from instances, so they count as read.
			bool csInited = true;
			if (node.SectionTypeId != Guid.Empty)
			{
				string tableName = GetSectionViewOrTableName(node.SectionTypeId);

				exprBuilder.AddTable(tableName, MainTableAlias);
				KeySetTableInfo keySetTableInfo = new KeySetTableInfo(MainTableAlias, tableName, viewElementIndex);
				keySetTableInfo.MainTable = true;
				keySetTableInfo.Add("RowID", DataType.UniqueId);
				scriptGenerationInfo.KeySetTableInfos.Add(keySetTableInfo);

				var parent = metadataProvider.GetSection(node.SectionTypeId).GetParent<Card>();
				csInited = (parent.CardFlags & CardFlags.AlwaysRead) != 0; // характеристики всегда прочитаны
			}
			else
			{
				// Including the archive swaps the instances table for the view over the archive.
				string tableName = includeArchived ? this.GetViewName("instances") : this.GetTableName("instances");
				exprBuilder.AddTable(tableName, MainTableAlias);
				KeySetTableInfo keySetTableInfo = new KeySetTableInfo(MainTableAlias, tableName, viewElementIndex);
				keySetTableInfo.MainTable = true;
				keySetTableInfo.Add("InstanceID", DataType.UniqueId);
				scriptGenerationInfo.KeySetTableInfos.Add(keySetTableInfo);
			}

			// SkipInstanceLimit leaves out the cards table variable. The shortcut columns are then
			// selected as NULL so that the column list keeps the same shape.
			if (!node.SkipInstanceLimit)
				JoinCardsTable();

			JoinInstTable();
			if (!csInited)
				JoinInstReadTable();

			var instAlias = new VariableExpression(InstAlias);
			
			// The system columns come before the user columns, and their aliases begin with an
			// underscore. These names are read by the script generator.
			AddSelectField(instAlias.Property("InstanceID"), "_InstanceID", "InstanceID", new TypeName(DbDataType.Guid), true, true);
			AddSelectField(instAlias.Property("CardTypeID"), "_CardTypeID", null, false, true);
			AddSelectField(instAlias.Property("Deleted"), "_DeletedCard", null, false, true);
			AddSelectField(instAlias.Property("Template"), "_TemplateCard", null, false, true);
			AddSelectField(instAlias.Property("ArchiveState"), "_ArchiveState", null, false, true);
			AddSelectField(instAlias.Property("SDID"), "_SDID", new TypeName(DbDataType.Guid), true, true);

			var instReadAlias = new VariableExpression(InstReadAlias);

			if (csInited)
			{
				AddSelectField(new LiteralExpression(1), "_WasRead", null, false, true);
			}
			else
			{
				AddSelectField(new CaseExpression
				{
					Items = {
                                new CaseExpressionItem{
                                    Condition = instReadAlias.Property("InstanceID").IsNotNull(), 
                                    Result =  new LiteralExpression(1)
                                }
                            },
					DefaultResult = new LiteralExpression(null)
				},
				"_WasRead", new TypeName(DbDataType.Bit), false, true);
			}

			var cardsAlias = new VariableExpression(CardsAlias);
			if (node.SkipInstanceLimit)
			{
				AddSelectField(new LiteralExpression(null), "_ShortcutID", null, false, true);
				AddSelectField(new LiteralExpression(null), "_DeletedShortcut", null, false, true);
				AddSelectField(new LiteralExpression(null), "_HardLink", null, false, true);
			}
			else
			{
				AddSelectField(cardsAlias.Property("RowID"), "_ShortcutID", new TypeName(DbDataType.Guid), true, true);
				AddSelectField(cardsAlias.Property("Deleted"), "_DeletedShortcut", new TypeName(DbDataType.Bit), true, true);
				AddSelectField(cardsAlias.Property("HardLink"), "_HardLink", new TypeName(DbDataType.Bit), true, true);
			}

			// Deleted cards are hidden unless @ShowDeleted = 1. A NULL Deleted value counts as not
			// deleted.
			exprBuilder.AddCondition(ExpressionBuilder.Or(ExpressionBuilder.Equal(ExpressionBuilder.IsNull(instAlias.Property("Deleted"), 0), 0), ExpressionBuilder.Equal(new ParameterExpression("ShowDeleted"), 1)));

			// When archives are excluded, archived rows are always filtered out. Otherwise they
			// are shown only when @ShowArchived = 1.
			if (!this.includeArchived)
			{
				exprBuilder.AddCondition(ExpressionBuilder.Equal(ExpressionBuilder.IsNull(instAlias.Property("ArchiveState"), 0), 0));
			}
			else
			{
				exprBuilder.AddCondition(ExpressionBuilder.Or(ExpressionBuilder.Equal(ExpressionBuilder.IsNull(instAlias.Property("ArchiveState"), 0), 0), ExpressionBuilder.Equal(new ParameterExpression("ShowArchived"), 1)));
			}

			if (viewElement.ConditionGroup != null)
			{
				// Joins used by the filter are added first, so that the aliases exist when the
				// condition is translated.
				AppendJoin(viewElement.ConditionGroup);
				exprBuilder.AddCondition(TranslateConditionGroup(viewElement.ConditionGroup));
			}
			// false stops the visitor from walking the condition group a second time, because it
			// has already been translated here.
			return false;
		}

		/// <summary>
		/// Метод, вызываемый из метода ACcept элемента DataConditionGroup с параметром BuildMode.Enter.
		/// BuildMode показывает в каком состоянии элемент - открывающий или закрывающий тег: Enter - открывающий тег,
		/// Leave - закрывающий
		/// </summary>
		/// <param name="node">Элемент DataConditionGroup c состоянием Enter</param>
		/// <returns>Метод возвращает true, если проходить дальше необходимо, false - иначе</returns>
		public override bool PreVisit(DataConditionGroup node)
		{
			conditions.Push(new List<Expression>());
			return true;
		}

		/// <summary>
		/// Метод, вызываемый из метода ACcept элемента DataCondition с параметром BuildMode.Enter.
		/// BuildMode показывает в каком состоянии элемент - открывающий или закрывающий тег: Enter - открывающий тег,
		/// Leave - закрывающий
		/// </summary>
		/// <param name="node">Элемент DataCondition c состоянием Enter</param>
		/// <returns>Метод возвращает true, если проходить дальше необходимо, false - иначе</returns>
		public override bool PreVisit(DataCondition node)
		{
			Expression operand = TranslateCondition(node);
			if (operand != null)
				conditions.Peek().Add(operand);
			return false;
		}

		public override void Visit(DataConditionGroup node)
		{
			List<Expression> operands = conditions.Pop();
			if (operands.Count > 0)
			{
				// Operands are folded left with one operator: with operands A, B and C and And,
				// the result is ((A AND B) AND C).
				Expression condition = operands[0];
				ExpressionOperator op = node.Operation == DataConditionGroupOperation.And ? ExpressionOperator.And : ExpressionOperator.Or;
				for (int pos = 1; pos < operands.Count; pos++)
					condition = new BinaryExpression(op, condition, operands[pos]);

				// An empty stack means this is the outermost group of the element's own filter, so
				// the combined condition goes straight into the WHERE clause. Otherwise it becomes
				// one operand of the enclosing group. Groups with no translatable conditions add
				// nothing.
				if (conditions.Count == 0)
					exprBuilder.AddCondition(condition);
				else
					conditions.Peek().Add(condition);
			}
		}

		public override bool PreVisit(DataConditionItem node)
		{
			// Only the join is registered here. Main, Tree and conditions without a section need
			// no join.
			if (!String.IsNullOrEmpty(node.SectionName) && node.SectionName != MainTableAlias && node.SectionName != TreeAlias)
				AppendJoinSafe(node.SectionName, node.Value);
			return false;
		}

		#region Вкомпилированные имена
		private string GetTableName(string tableName)
		{
			return FullName("System", namingRules.GetTableName("System", tableName));
		}

		private string GetViewName(string tableName)
		{
			return FullName("System", namingRules.GetViewName("System", tableName));
		}

		private string GetSectionViewName(Guid sectionId)
		{
			string schemaName = GetSchemaName(sectionId);
			return FullName(schemaName, namingRules.GetSectionViewName(schemaName, sectionId));
		}

		private string GetSectionTableName(Guid sectionId)
		{
			string schemaName = GetSchemaName(sectionId);
			return FullName(schemaName, namingRules.GetSectionTableName(schemaName, sectionId, SectionTableType.Main));
		}

		private string GetVarTableName(string tableName)
		{
			return namingRules.GetVarTableName(tableName);
		}

		private string GetSchemaName(Guid sectionId)
		{
			var section = metadataProvider.GetSection(sectionId);
			if (section != null)
			{
				var libraryID = section.GetParent<Card>().LibraryId;
				var library = metadataProvider.GetLibrary(libraryID);
				if (library != null)
				{
					return library.Name;
				}
			}
			// An unknown section or library yields an empty schema name.
			return "";
		}
		#endregion

		/// <summary>
		/// Метод возвращает View или таблицу для секции
		/// </summary>
		/// <param name="sectionId">Guid секции</param>
		/// <returns>SQL имя для View или таблицы</returns>
		/// <exception cref="ScriptingException">Возбуждает исключение, если не найдена кэширующая таблица для секции</exception>
		private string GetSectionViewOrTableName(Guid sectionId)
		{
			CardSection section = metadataProvider.GetSection(sectionId);
			if (section == null)
				throw ScriptingError.CannotFindLinkedSection(sectionId);
			Card card = section.GetParent<Card>();
			// Dictionary and non-archivable cards have no archive view, so their table is always
			// used.
			bool noView = (card.CardFlags & CardFlags.Dictionary) != 0 || (card.CardFlags & CardFlags.NonArchivable) != 0;
			string sectionViewName = includeArchived && !noView ? GetSectionViewName(sectionId) : GetSectionTableName(sectionId);
			return sectionViewName;
		}

		/// <summary>
		/// Преобразует условие фильтра, если таковое имеется
		/// </summary>
		/// <param name="condition">объект, соответствующий условию фильтра</param>
		/// <returns>возвращает объект трансляции SQL розультата фильтрации</returns>
		private Expression TranslateCondition(DataCondition condition)
		{
			// A condition with no items or with a null first item produces no expression and is
			// left out of its group.
			if (condition.ConditionItems.Count > 0 && condition.ConditionItems[0] != null)
			{
				Expression operand1 = TranslateItem(condition.ConditionItems[0], condition.Operation, 0);
				DataType operand1Type = condition.ConditionItems[0].Type;

				Expression operand2 = null;
				// For OneOf and NotOneOf every item after the first is part of the IN list. Null
				// items are skipped, and an empty list is still passed on.
				if (condition.Operation == DataConditionOperation.OneOf || condition.Operation == DataConditionOperation.NotOneOf)
				{
					// если операция в условии oneOf или notOneOf, то второй операнд должен быть списком
					ListExpression list = new ListExpression();
					for (int pos = 1; pos < condition.ConditionItems.Count; pos++)
					{
						if (condition.ConditionItems[pos] != null)
							list.Expressions.Add(TranslateItem(condition.ConditionItems[pos], condition.Operation, pos));
					}
					operand2 = list;
				}
				else if (condition.Operation == DataConditionOperation.IsNull || condition.Operation == DataConditionOperation.IsNotNull)
				{
					operand2 = null;
				}
				else if (condition.ConditionItems.Count > 1 && condition.ConditionItems[1] != null)
				{
					operand2 = TranslateItem(condition.ConditionItems[1], condition.Operation, 1);
				}

				return TranslateConditionOperation(condition.Operation, operand1, operand2, operand1Type);
			}
			return null;
		}

		/// <summary>
		/// Построение бинарного выражения
		/// </summary>
		/// <param name="operation">Операция</param>
		/// <param name="operand1">Первый операнд</param>
		/// <param name="operand2">Второй операнд</param>
		/// <param name="operand1Type">Тип первого операнда</param>
		/// <returns>Возвращает объект трансляции SQL</returns>
		private Expression TranslateConditionOperation(DataConditionOperation operation, Expression operand1,
			Expression operand2, DataType operand1Type)
		{
			switch (operation)
			{
				case DataConditionOperation.Equals:
					// Иначе будет использоваться преобразование типа datetime к float
					// чтобы привести ко времени суток
					if (operand1Type == DataType.DateTime)
						return ExpressionBuilder.Equal(new DateDiffExpression(DatePart.Day, operand1, operand2), 0);
					return ExpressionBuilder.Equal(operand1, operand2);
				case DataConditionOperation.StrEquals:
					return ExpressionBuilder.Equal(ExpressionBuilder.Upper(operand1), ExpressionBuilder.Upper(operand2));
				case DataConditionOperation.NotEquals:
					// Иначе будет использоваться преобразование типа datetime к float
					// чтобы привести ко времени суток
					if (operand1Type == DataType.DateTime)
						return ExpressionBuilder.NotEqual(new DateDiffExpression(DatePart.Day, operand1, operand2), 0);
					return ExpressionBuilder.NotEqual(operand1, operand2);
				case DataConditionOperation.StrNotEquals:
					return ExpressionBuilder.NotEqual(ExpressionBuilder.Upper(operand1), ExpressionBuilder.Upper(operand2));
				case DataConditionOperation.GreaterEqual:
					return ExpressionBuilder.GreaterThanOrEqual(operand1, operand2);
				case DataConditionOperation.GreaterThan:
					return ExpressionBuilder.GreaterThan(operand1, operand2);
				case DataConditionOperation.LessEqual:
					return ExpressionBuilder.LessThanOrEqual(operand1, operand2);
				case DataConditionOperation.LessThan:
					return ExpressionBuilder.LessThan(operand1, operand2);
				case DataConditionOperation.OneOf:
					return ExpressionBuilder.In(operand1, operand2);
				case DataConditionOperation.NotOneOf:
					return ExpressionBuilder.NotIn(operand1, operand2);
				case DataConditionOperation.IsNull:
					return ExpressionBuilder.IsNull(operand1);
				case DataConditionOperation.IsNotNull:
					return ExpressionBuilder.IsNotNull(operand1);
				default:
					throw Error.ArgumentOutOfRange("operation", operation);
			}
		}

		/// <summary>
		/// В сравнении даты прибавляем 86399 c в правую кнопку для округления до суток
		/// </summary>
		private Expression GetTransformation(DataConditionItem item, DataConditionOperation operation, int pos, Expression expr)
		{
			Expression resultExpr = expr;
			// Only date parameters are shifted, and only on the side that compares against an
			// upper bound. For that side, 24*60*60-1 = 86399 seconds are added, so a day-only date
			// covers the whole day up to 23:59:59.
			if (item.Type == DataType.DateTime && item.IsParam)
			{
				// Операция больше или равно для верхней даты
				// Операция меньше для нижней даты
				if (
						(pos == 0 && (operation == DataConditionOperation.GreaterEqual || operation == DataConditionOperation.LessThan)) ||
						(pos > 0 && (operation == DataConditionOperation.LessEqual || operation == DataConditionOperation.GreaterThan))
					)
				{
					bool found = false;
					var itemParam = viewParameters.GetParamByName(item.Value);
					// The shift applies to the compared parameter only, when its context word
					// contains Today. A parameter that is not found is rejected with an error.
					foreach (ViewParameterBase param in viewParameters.Parameters)
					{
						if (param == itemParam)
						{
							if (param.HasContextWord() && param.ContextWord.Contains(TodayWord))
								resultExpr = new DateAddExpression(DatePart.Second, new LiteralExpression(24 * 60 * 60 - 1), expr);
							found = true;
							break;
						}
					}
					if (!found)
						throw ScriptingError.InvalidParameter(item.Value);
				}
			}
			return resultExpr;
		}

		/// <summary>
		/// Обрабатывает рекурсивную структуру групп условий, выбирая из них объекты DataCondition.
		/// Для объекта DataCondition она выбирает из неё объекты DataConditionItem и формирует множество пар вида
		/// <псевдоним_соединения, значение>.
		/// </summary>
		/// <param name="conditionGroup">группа условий, рекурсивно обрабатывается</param>
		/// <param name="usedSections">Набор пар <псевдоним_соединения, значение></param>
		private static void PopulateUsedSections(DataConditionGroup conditionGroup, List<KeyValuePair<string, string>> usedSections)
		{
			if (conditionGroup != null)
			{
				foreach (DataCondition condition in conditionGroup.Conditions)
				{
					foreach (DataConditionItem item in condition.ConditionItems)
						if (!String.IsNullOrEmpty(item.SectionName) && item.SectionName != MainTableAlias && item.SectionName != TreeAlias)
							usedSections.Add(new KeyValuePair<string, string>(item.SectionName, item.Value));
				}
				foreach (DataConditionGroup subGroup in conditionGroup.ConditionGroups)
				{
					PopulateUsedSections(subGroup, usedSections);
				}
			}
		}

		/// <summary>
		/// Конвертирует содержимое элемента DataConditionItem в Expression.
		/// </summary>
		/// <param name="item">Эелемент трансляции </param>
		/// <param name="operation">Операция из элемента DataCondition</param>
		/// <param name="pos">Позиция операнда в условии в элементе DataCondition</param>
		/// <returns>Возвращает объект транслции SQL</returns>
		private Expression TranslateItem(DataConditionItem item, DataConditionOperation operation, int pos)
		{
			Expression operand = null;
			bool skipCast = false;

			if (item.IsParam)
			{
				var param = viewParameters.GetParamByName(item.Value);
				// A parameter's value can vary between runs, so any field that uses one has to be
				// stored in the keyset.
				saveFieldInKeySet = true;
				operand = param.GetUseExpr();
				// Collection parameters are used as they are, because a cast would not fit a list
				// value.
				skipCast = param.IsCollection();
			}
			else if (String.IsNullOrEmpty(item.SectionName))
			{
				operand = GetTypedSqlConstantExpression(item.Value, item.Type);
			}
			else
			{
				string sectionAlias = AppendJoinSafe(item.SectionName, item.Value);
				operand = new VariableExpression(sectionAlias).Property(item.Value);
			}

			if (!skipCast)
				operand = ExpressionBuilder.Cast(operand, GetTargetSqlTypeName(item.Type));

			operand = GetTransformation(item, operation, pos, operand);

			return operand;
		}

		/// <summary>
		/// Обрабатывает элемент SectionField из select-части: добавляет при необходимости соединение
		/// на секцию, указанную в SectionAlias, и добавляет поле в список выбираемых полей.
		/// </summary>
		/// <param name="sectionField">Элемент SectionField из дерева Element</param>
		/// <param name="sqlType">Тип поля в T-SQL</param>
		private void ProcessField(SectionFieldRef sectionField, TypeName sqlType)
		{
			viewValidator.Check(sectionField);
			string sectionAlias = AppendJoinSafe(sectionField.SectionAlias, sectionField.Name);
			Expression fieldExpr = ExpressionBuilder.Cast(new VariableExpression(sectionAlias).Property(sectionField.Name), sqlType);
			if (sortColumnAliases.Contains(sectionField.Alias))
				this.saveFieldInKeySet = true;
			AddSelectField(fieldExpr, sectionField.Alias, sqlType, this.saveFieldInKeySet, false);
		}

		private void AddSelectField(Expression fieldExpr, string alias, TypeName sqlType, bool saveFieldInKeySet, bool system)
		{
			AddSelectField(fieldExpr, alias, alias, sqlType, saveFieldInKeySet, system);
		}

		private void AddSelectField(Expression fieldExpr, string alias, string keysetColumnName, TypeName sqlType, bool saveFieldInKeySet, bool system)
		{
			scriptGenerationInfo.KeySetDataColumnInfos.Add(new KeySetDataColumnInfo
			{
				FieldExpression = fieldExpr,
				Alias = alias,
				ViewElementIndex = viewElementIndex,
				KeySetColumnName = keysetColumnName,
				SqlType = sqlType,
				SaveInKeySet = saveFieldInKeySet,
				System = system
			});
			exprBuilder.AddSelectField(fieldExpr, alias);
		}

		/// <summary>
		/// Обработка объекта ComputedField из списка выбираемых столбцов
		/// </summary>
		/// <param name="computedField">Вычисляемое поле из объекта Element</param>
		/// <param name="sqlType">Тип столбца</param>
		private void ProcessField(ComputedField computedField, TypeName sqlType)
		{
			Expression fieldValue = null;

			Expression expr = ProcessComputationGroup(computedField.ComputationGroup);

			if (computedField.ResultSwitch.Count > 0)
			{
				CaseExpression caseExpression = new CaseExpression();
				caseExpression.InputExpression = expr;

				CaseItem elseItem = null;
				foreach (CaseItem item in computedField.ResultSwitch)
				{
					if (item.Else)
					{
						elseItem = item;
					}
					else
					{
						LiteralExpression checkValue = GetTypedSqlConstantExpression(item.CheckValue, computedField.ComputationGroup.Type);
						Expression value = ProcessDataItem(item.DataItem);
						caseExpression.Items.Add(new CaseExpressionItem(checkValue, value));
					}
				}

				if (elseItem != null)
					caseExpression.DefaultResult = ProcessDataItem(elseItem.DataItem);
				fieldValue = caseExpression;
			}
			else
			{
				fieldValue = expr;
			}

			if (this.sortColumnAliases.Contains(computedField.Name))
				this.saveFieldInKeySet = true;
			AddSelectField(ExpressionBuilder.Cast(fieldValue, sqlType), computedField.Name, sqlType, this.saveFieldInKeySet, false);
		}

		/// <summary>
		/// Метод, чтанслирует DataItem из объекта Element в объект трансляции Expression.
		/// </summary>
		/// <param name="item">Элемент трансляции</param>
		/// <returns>Возвращает объект трансляции T-SQL</returns>
		private Expression ProcessDataItem(DataItem item)
		{
			viewValidator.Check(item);
			Expression itemExpression = null;
			bool skipCast = false;
			bool isSectionItem = !string.IsNullOrEmpty(item.SectionName);
			if (isSectionItem || item.Function != DataItemFunction.None || item.IsParam)
			{
				if (isSectionItem)
				{
					string sectionAlias = this.AppendJoinSafe(item.SectionName, item.Value);
					string fetchNameTable = item.FetchName ? this.JoinNameTable(sectionAlias, item.Value) : null;
					// Enum fields show their localized name, or the English name if no localized
					// one exists.
					itemExpression = fetchNameTable != null ?
					   ExpressionBuilder.IsNull(new VariableExpression(fetchNameTable).Property("String"), new VariableExpression(fetchNameTable + InvariantLangSuffix).Property("String")) :
					   new VariableExpression(sectionAlias).Property(item.Value);
				}
				else if (item.IsParam)
				{
					var param = viewParameters.GetParamByName(item.Value);
					itemExpression = param.GetUseExpr();
					saveFieldInKeySet = true;
					skipCast = param.IsCollection();
				}

				if (item.Function != DataItemFunction.None)
				{
					itemExpression = TranslateFunction(item, itemExpression);
				}

				if (!skipCast)
					itemExpression = ExpressionBuilder.Cast(itemExpression, GetTargetSqlTypeName(item.Type));

				// With ProtectNull, NULL is replaced by the item's Default value, or by the type
				// default when no Default is given.
				if (item.ProtectNull)
				{
					itemExpression = ExpressionBuilder.IsNull(itemExpression,
						string.IsNullOrEmpty(item.Default) ? GetDefaultSqlValue(item.Type) : GetTypedSqlConstantExpression(item.Default, item.Type));
				}
			}
			else
			{
				itemExpression = GetTypedSqlConstantExpression(item.Value, item.Type);
			}
			return itemExpression;
		}

		/// <summary>
		/// Транслирует объект ComputationGroup в выражение Expression
		/// </summary>
		/// <param name="computationGroup">Элемент трансляции</param>
		/// <returns>Возвращает объект трансляции для компоненты computationGroup</returns>
		private Expression ProcessComputationGroup(ComputationGroup computationGroup)
		{
			Expression expr = null;
			// first becomes true after the first operand has been set. Later parts and subgroups
			// are combined with the group's operation.
			bool first = false;
			if (computationGroup.ComputationParts.Count > 0)
			{
				if (computationGroup.ComputationPartsAggregation != null && computationGroup.ComputationPartsAggregation.Function != AggregateFunction.None)
				{
					if (computationGroup.ComputationPartsAggregation.Function == AggregateFunction.Concatenate)
					{
						expr = BuildConcatenation(computationGroup);
					}
					else
					{
						expr = GetAggregateScript(computationGroup, computationGroup.Operation);
					}
					first = true;
				}
				else
				{
					foreach (ComputationPart computationPart in computationGroup.ComputationParts)
					{
						Expression ce = ProcessComputationPart(computationPart);
						// Parts are folded left: A, B and C become ((A op B) op C). The operator
						// is checked against the type of each new part.
						if (first)
							expr = new BinaryExpression(GetComputeOperation(computationGroup.Operation, GetTargetType(computationPart)), expr, ce);
						else
						{
							expr = ce;
							first = true;
						}
					}
				}
			}
			foreach (ComputationGroup subComputationGroup in computationGroup.ComputationGroups)
			{
				Expression ce = ProcessComputationGroup(subComputationGroup);
				if (first)
					expr = new BinaryExpression(GetComputeOperation(computationGroup.Operation, subComputationGroup.Type), expr, ce);
				else
				{
					expr = ce;
					first = true;
				}
			}
			expr = ExpressionBuilder.Cast(expr, GetTargetSqlTypeName(computationGroup.Type));

			return expr;
		}

		/// <summary>
		/// Транслирует ComputationPart в Expression
		/// </summary>
		/// <param name="part">Элемент трансляции</param>
		/// <returns>Возвращает объект трансляции для компоненты part</returns>
		private Expression ProcessComputationPart(ComputationPart part)
		{
			if (part.Type == ComputationPartType.Simple)
				return ProcessDataItem(part.DataItem);
			if (part.CaseItems.Count > 0)
			{
				CaseExpression expr = new CaseExpression();
				if (part.Type == ComputationPartType.Switch)
					expr.InputExpression = ProcessDataItem(part.DataItem);

				CaseItem elseItem = null;
				// Items in the resulting array may be null.
				foreach (CaseItem caseItem in NormalizeCaseItems(part.CaseItems))
				{
					if (caseItem == null)
						continue;
					if (caseItem.Else)
					{
						elseItem = caseItem;
					}
					else if (part.Type == ComputationPartType.Switch)
					{
						CaseExpressionItem item = new CaseExpressionItem();
						item.Condition = GetTypedSqlConstantExpression(caseItem.CheckValue, part.DataItem.Type);
						item.Result = ProcessDataItem(caseItem.DataItem);
						expr.Items.Add(item);
					}
					else
					{
						if (part.Type == ComputationPartType.Conditions
							&& caseItem.ConditionGroup != null)
						{
							AppendJoin(caseItem.ConditionGroup);
							CaseExpressionItem item = new CaseExpressionItem();
							item.Condition = TranslateConditionGroup(caseItem.ConditionGroup);
							item.Result = ProcessDataItem(caseItem.DataItem);
							expr.Items.Add(item);
						}
					}
				}
				if (elseItem != null)
					expr.DefaultResult = ProcessDataItem(elseItem.DataItem);
				else
					expr.DefaultResult = GetDefaultSqlValue(GetTargetType(part));
				return expr;
			}
			// A non-default part with no case items yields null. The caller then combines it as
			// is.
			return null;
		}

		private CaseItem[] NormalizeCaseItems(ViewObjectCollection<CaseItem> items)
		{
			// Items with Order values 0..n-1 are placed at those positions. If every Order is 0 or
			// out of range, the original order is kept. If the orders have gaps or repeats, some
			// slots stay null, and those items are then skipped.
			bool needsSorting = false;
			CaseItem[] normalizedItems = new CaseItem[items.Count];
			foreach (var item in items)
			{
				if (item.Order >= 0 && item.Order < normalizedItems.Length)
				{
					normalizedItems[item.Order] = item;
					if (item.Order > 0)
						needsSorting = true;
				}
			}
			if (!needsSorting)
				return items.ToArray();
			return normalizedItems;
		}

		private static DataType GetTargetType(ComputationPart part)
		{
			DataItem di = null;
			if (part.Type == ComputationPartType.Simple)
				di = part.DataItem;
			else if (part.CaseItems.Count > 0 && part.CaseItems[0] != null)
				di = part.CaseItems[0].DataItem;

			// Parts with no data item are treated as Unistring. This decides which operators
			// GetComputeOperation allows.
			if (di == null)
				return DataType.Unistring;
			return di.Type;
		}

		private LiteralExpression GetTypedSqlConstantExpression(string value, DataType type)
		{
			object parsedValue = ConvertHelper.ParseValue(value, ConvertHelper.GetDataType(type));
			return new LiteralExpression(parsedValue)
			{
				IsUnicode = type == DataType.Unistring
			};
		}

		private Expression GetDefaultSqlValue(DataType type)
		{
			switch (type)
			{
				case DataType.Int:
				case DataType.Bool:
				case DataType.Float:
				case DataType.Decimal:
					return new LiteralExpression(0);
				case DataType.DateTime:
					// The default for a DateTime is the current server time, not a fixed value.
					return ExpressionBuilder.GetDate();
				case DataType.UniqueId:
					return new LiteralExpression(Guid.Empty);
				case DataType.String:
				case DataType.Binary:
					return new LiteralExpression(string.Empty);
				case DataType.Unistring:
					return new LiteralExpression(string.Empty)
					{
						IsUnicode = true
					};
				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}
		/// <summary>
		/// Метод транслирует функции бработки столбцов, созданных по объекту ViewElement
		/// </summary>
		/// <param name="item">Объект ввида столбца</param>
		/// <param name="field">Объект трансляции T-SQL столбца</param>
		/// <returns>Возвращает тип, полученный в результате трансляции</returns>
		private Expression TranslateFunction(DataItem item, Expression field)
		{
			switch (item.Function)
			{
				case DataItemFunction.Left:
					if (!HasParameters(item.Parameters, 1))
						throw ScriptingError.InvalidFunctionParameters("LEFT");
					return ExpressionBuilder.Left(field, Int32.Parse(item.Parameters[0].Value));

				case DataItemFunction.Right:
					if (!HasParameters(item.Parameters, 1))
						throw ScriptingError.InvalidFunctionParameters("RIGHT");
					return ExpressionBuilder.Right(field, Int32.Parse(item.Parameters[0].Value));

				case DataItemFunction.Substring:
					if (!HasParameters(item.Parameters, 2))
						throw ScriptingError.InvalidFunctionParameters("SUBSTRING");
					return ExpressionBuilder.Substring(field, Int32.Parse(item.Parameters[0].Value), Int32.Parse(item.Parameters[1].Value));

				case DataItemFunction.Replace:
					if (!HasParameters(item.Parameters, 2))
						throw ScriptingError.InvalidFunctionParameters("REPLACE");
					return ExpressionBuilder.Replace(field, new LiteralExpression(item.Parameters[0].Value), new LiteralExpression(item.Parameters[1].Value));

				case DataItemFunction.DateAdd:
					if (!HasParameters(item.Parameters, 2))
						throw ScriptingError.InvalidFunctionParameters("DATEADD");
					return new DateAddExpression(GetDatepart(item.Parameters[0].Value),
						new LiteralExpression(Int32.Parse(item.Parameters[1].Value)),
						ExpressionBuilder.Cast(field, new TypeName(DbDataType.DateTime)));

				case DataItemFunction.DatePart:
					if (!HasParameters(item.Parameters, 1))
						throw ScriptingError.InvalidFunctionParameters("DATEPART");
					return new DatePartExpression(GetDatepart(item.Parameters[0].Value), ExpressionBuilder.Cast(field, new TypeName(DbDataType.DateTime)));

				case DataItemFunction.GetDate:
					return ExpressionBuilder.GetDate();

				case DataItemFunction.ToString:
					if (!HasParameters(item.Parameters, 1))
						throw ScriptingError.InvalidFunctionParameters("CONVERT");
					// The style number is taken from the first parameter. The result is
					// nvarchar(32).
					return ExpressionBuilder.Convert(field, new TypeName(DbDataType.String) { Size = 32 }, Int32.Parse(item.Parameters[0].Value));

				case DataItemFunction.Negate:
					// Negating a Bool uses a bitwise NOT. Negating a number flips its sign.
					if (item.Type == DataType.Bool)
						return ExpressionBuilder.BitwiseNot(field);
					else if (item.Type == DataType.Int || item.Type == DataType.Float || item.Type == DataType.Decimal)
						return ExpressionBuilder.Negate(field);
					else
						throw ScriptingError.InvalidFunction(item.Function, item.Type);

				default:
					throw Error.ArgumentOutOfRange("item.Function", item.Function);
			}
		}

		/// <summary>
		/// Преобразует строковое значение параметра datepart от объекта ViewElement в объект DatePart трансляции T-SQL
		/// </summary>
		/// <param name="datepart">Значение частички даты</param>
		/// <returns>Возвращает объект DatePart</returns>
		private static DatePart GetDatepart(string datepart)
		{
			switch (datepart.ToLower())
			{
				case "year":
				case "yy":
				case "yyyy":
					return DatePart.Year;
				case "quarter":
				case "qq":
				case "q":
					return DatePart.Quarter;
				case "month":
				case "mm":
				case "m":
					return DatePart.Month;
				case "dy":
				case "y":
					return DatePart.DayOfYear;
				case "day":
				case "dd":
				case "d":
					return DatePart.Day;
				case "week":
				case "wk":
				case "ww":
					return DatePart.Week;
				case "weekday":
				case "dw":
				case "w":
					return DatePart.WeekDay;
				case "hour":
				case "hh":
					return DatePart.Hour;
				case "minute":
				case "mi":
				case "n":
					return DatePart.Minute;
				case "second":
				case "ss":
				case "s":
					return DatePart.Second;
				case "ms":
					return DatePart.Millisecond;
				default:
					throw Error.ArgumentOutOfRange("datepart", datepart);
			}
		}

		/// <summary>
		/// Проверяет корректность параметров функции Item, соблюдение требования: их количестов
		/// </summary>
		/// <param name="parameters">Параметры объекта Item</param>
		/// <param name="number">Ожидаемое количество</param>
		/// <returns>Возвращает true, если количество ожидаемых параметров не меньше количества ожидаемых,
		///  false - в противном случае</returns>
		private static bool HasParameters(ViewObjectCollection<DataItemParameter> parameters, int number)
		{
			// The parameter count and the presence of non-empty values are checked for the first
			// number entries only.
			if ((parameters == null) || (parameters.Count < number))
				return false;
			for (int i = 0; i < number; i++)
				if ((parameters[i] == null) || (String.IsNullOrEmpty(parameters[i].Value)))
					return false;
			return true;
		}

		/// <summary>
		/// Выполняет трансляцию типа вычисления агрегатного вычисления, подходящих по типу
		/// </summary>
		/// <param name="operation">ComputationOperation из элемента трансляции</param>
		/// <param name="type">Тип данных из атрибута Type элемента трансляции</param>
		/// <returns>Возвращает объект трансляции SQL</returns>
		private static ExpressionOperator GetComputeOperation(ComputationOperation operation, DataType type)
		{
			switch (operation)
			{
				case ComputationOperation.Add:
					if ((type == DataType.Decimal) || (type == DataType.Float) ||
							(type == DataType.Int) || (type == DataType.String) ||
							(type == DataType.Unistring))
						return ExpressionOperator.Add;
					break;
				case ComputationOperation.Subtract:
					if ((type == DataType.Decimal) || (type == DataType.Float) ||
							(type == DataType.Int))
						return ExpressionOperator.Subtract;
					break;
				case ComputationOperation.Multiply:
					if ((type == DataType.Decimal) || (type == DataType.Float) ||
							(type == DataType.Int))
						return ExpressionOperator.Multiply;
					break;
				case ComputationOperation.Divide:
					if ((type == DataType.Decimal) || (type == DataType.Float) ||
							(type == DataType.Int))
						return ExpressionOperator.Divide;
					break;
				case ComputationOperation.And:
					if (type == DataType.Bool)
						return ExpressionOperator.BitwiseAnd;
					break;
				case ComputationOperation.Or:
					if (type == DataType.Bool)
						return ExpressionOperator.BitwiseOr;
					break;
				default:
					throw Error.ArgumentOutOfRange("operation", operation);
			}
			throw ScriptingError.InvalidTypeComputeOperation(operation, type);
		}

		/// <summary>
		/// Метод транслирует тип данных для инициализации выходного параметра
		/// </summary>
		/// <param name="type">Тип данных из атрибута Type элемента трансляции</param>
		/// <returns>Возвращает объект трансляции типа SQL</returns>
		private TypeName GetTargetSqlTypeName(DataType type)
		{
			switch (type)
			{
				case DataType.Int:
					return new TypeName(DbDataType.Int);
				case DataType.Bool:
					return new TypeName(DbDataType.Bit);
				case DataType.DateTime:
					return new TypeName(DbDataType.DateTime);
				case DataType.UniqueId:
					return new TypeName(DbDataType.Guid);
				case DataType.String:
					// Before SQL Server 2005, string and binary casts use size 2000. From 2005 on,
					// size 0 is left to the SQL builder.
					return new TypeName(DbDataType.AnsiString) { Size = sqlOptions.Version < MsSqlVersions.SQL2005 ? 2000 : 0 };
				case DataType.Unistring:
					return new TypeName(DbDataType.String) { Size = sqlOptions.Version < MsSqlVersions.SQL2005 ? 2000 : 0 };
				case DataType.Float:
					return new TypeName(DbDataType.Double);
				case DataType.Decimal:
					return new TypeName(DbDataType.Decimal);
				case DataType.Binary:
					return new TypeName(DbDataType.Binary) { Size = sqlOptions.Version < MsSqlVersions.SQL2005 ? 2000 : 0 };
				default:
					throw Error.ArgumentOutOfRange("type", type);
			}
		}

		/// <summary>
		/// Вызывает отдельную трансляцию ConditionGroup-элемента, используется для обработки ConditionGroup-элементов вложенных в другие объекты 
		/// </summary>
		/// <param name="conditionGroup">ConditionGroup-элемент верхнего уровня</param>
		/// <returns>Возвращает объект трансляции SQL, соответствующий ConditionGroup-элемента</returns>
		private Expression TranslateConditionGroup(DataConditionGroup conditionGroup)
		{
			// Runs a nested condition group through this visitor on its own stack frame. The
			// Visit(DataConditionGroup) handler only adds to exprBuilder when the stack is empty,
			// so the pushed list keeps the result here and it is returned instead of being added
			// as a WHERE condition. An empty group leaves the list empty, and it then yields an
			// always true condition.
			conditions.Push(new List<Expression>());
			conditionGroup.Accept(this);
			List<Expression> result = conditions.Pop();
			return result.Count > 0 ? result[0] : ExpressionBuilder.Equal(new LiteralExpression(1), 1);
		}

		/// <summary>
		/// Метод обработки объекта Aggregation, создание агрегатной таблицы
		/// </summary>
		/// <param name="computationParts">Элемент трансляции</param>
		/// <param name="operation">Операция агрегатного вычисления</param>
		/// <returns>Возвращает объект трансляции SQL</returns>
		private Expression GetAggregateScript(ComputationGroup computationParts, ComputationOperation operation)
		{
			viewValidator.Check(computationParts.ComputationPartsAggregation);
			AggregateTable aggTable = new AggregateTable(TranslateAggregation(computationParts.ComputationPartsAggregation), namingRules);
			// Every aggregate table needs a key to group by and to join on. Without one, both the
			// UPDATE and the limit join would be meaningless.
			if (String.IsNullOrEmpty(aggTable.Info.PrimaryKey))
				throw new InvalidOperationException();
			aggTable.ComputeExpression = BuildAggregate(computationParts, aggTable.Info, operation);
			scriptGenerationInfo.AggregateTables.Add(aggTable);
			// Убедиться в том, что секция есть в соединениях кэшей фикс секций
			this.AppendJoinSafe(computationParts.ComputationPartsAggregation.SectionName, String.Empty);

			return new VariableExpression(aggTable.Info.TableAlias).Property("Data");
		}

		/// <summary>
		/// Выполняет создание агрегатного обединения
		/// </summary>
		/// <param name="computationParts">объект DataObject, выражающий элемент ComputationGroup</param>
		/// <param name="aggInfo">информация об уже ранее трансилированной таблице агрегатного кэша, 
		/// заполняется в методе TranslateAggregation</param>
		/// <param name="operation">ComputationOperation (And, Or, etc.) from iterated subitem</param>
		private Expression BuildAggregate(ComputationGroup computationParts, AggregateInfo aggInfo, ComputationOperation operation)
		{
			processAggregate = true;
			exprBuilder.BeginSelectExpression();

			// The aggregate subquery starts its own FROM from the element's main table. When the
			// instance limit applies, it is restricted through an inner join to the rows already
			// listed in the aggregate table variable.
			exprBuilder.AddTable(this.GetSectionViewOrTableName(viewElement.SectionTypeId), MainTableAlias);
			if (!viewElement.SkipInstanceLimit)
			{
				exprBuilder.AddTableJoin(JoinType.Inner, new VariableExpression(aggInfo.TableName), LimitAlias,
					 ExpressionBuilder.Equal(new VariableExpression(MainTableAlias).Property(aggInfo.PrimaryKey), new VariableExpression(LimitAlias).Property(aggInfo.PrimaryKey))
				);
			}
			string joinName = this.AppendJoinSafe(computationParts.ComputationPartsAggregation.SectionName, String.Empty);
			exprBuilder.AddSelectField(new VariableExpression(joinName).Property(aggInfo.PrimaryKey), aggInfo.PrimaryKey);
			// One result row per key of the aggregated section: the grouping key is selected under
			// the same name so that the UPDATE can match it against the table variable.
			exprBuilder.AddGroupByField(new VariableExpression(joinName).Property(aggInfo.PrimaryKey), "");

			// prepare the aggregate function expression
			AggregateExpression aggregate = new AggregateExpression();
			aggregate.Kind = GetAggregateFunctionName(computationParts.ComputationPartsAggregation.Function);
			aggregate.Distinct = computationParts.ComputationPartsAggregation.Distinct;

			bool first = false;
			foreach (ComputationPart computationPart in computationParts.ComputationParts)
			{
				Expression ce = ProcessComputationPart(computationPart);
				if (first)
					aggregate.Expression = new BinaryExpression(GetComputeOperation(operation, GetTargetType(computationPart)), aggregate.Expression, ce);
				else
				{
					aggregate.Expression = ce;
					first = true;
				}
			}

			// select the aggregate
			exprBuilder.AddSelectField(aggregate, "Data");

			SelectExpression aggSelect = exprBuilder.EndSelectExpression();

			// The result is an UPDATE that writes the Data column of the aggregate table variable
			// from the grouped subquery, matched by primary key. The main select reads that Data
			// column back through GetAggregateScript.
			UpdateExpression updateExpr = new UpdateExpression();
			updateExpr.UpdateClause = new UpdateClause();
			updateExpr.UpdateClause.Target = new VariableExpression(aggInfo.TableName);
			updateExpr.UpdateClause.Items.Add(new UpdateClauseItem("Data", new VariableExpression(ComputeAlias).Property("Data")));
			updateExpr.FromClause = new FromClause();
			FromExpressionClause fromSource = new FromExpressionClause(ExpressionBuilder.Alias(new VariableExpression(aggInfo.TableName), SourceAlias));
			FromExpressionClause fromSubquery = new FromExpressionClause(new AliasedExpression(aggSelect, ComputeAlias));
			BinaryExpression join = ExpressionBuilder.Equal(new VariableExpression(fromSource.Source.Alias).Property(aggInfo.PrimaryKey),
				new VariableExpression(fromSubquery.Source.Alias).Property(aggInfo.PrimaryKey));
			updateExpr.FromClause.Items.Add(new FromJoinClause(JoinType.Inner, fromSource, fromSubquery, join));
			// The flag has to be reset before returning. Otherwise later joins of the main select
			// would be left out of the keyset.
			processAggregate = false;
			return updateExpr;
		}

		/// <summary>
		/// Обработка объекта агрегатного объединения.
		/// Раскрывает объект по свойствам в объект AggregateInfo
		/// </summary>
		/// <param name="aggregation">oбъект агрегатного вычисления из элемента трансляции</param>
		/// <returns>Возвращает объект Aggregation с дополнительной информацией по частным агрегатным вычислениям</returns>
		private AggregateInfo TranslateAggregation(Aggregation aggregation)
		{
			AggregateInfo aggInfo = new AggregateInfo();
			// Each aggregate or concatenation in this element gets its own index. Element 2 with
			// index 0 gives the alias tAgg0 and the variable table name Elem2Agg0Table, as formed
			// by the naming rules.
			int curAggIndex = aggIndex++;
			aggInfo.ViewElementIndex = viewElementIndex;
			aggInfo.TableAlias = String.Format("tAgg{0}", curAggIndex);
			aggInfo.TableName = namingRules.GetVarTableName(String.Format("Elem{0}Agg{1}Table", viewElementIndex, curAggIndex));
			aggInfo.TargetColumn = this.currentColumn;

			aggInfo.SourceTableAlias = aggregation.SectionName;
			// Для JoinDef определяем имена таблиц, для основной используем имена из объекта ViewElement
			if (aggregation.SectionName == MainTableAlias)
			{
				aggInfo.SourceTableName = GetSectionViewOrTableName(viewElement.SectionTypeId);
			}
			else
			{
				JoinDef join = GetJoinDef(aggregation.SectionName);
				aggInfo.SourceTableName = join.SectionId == Guid.Empty ?
					join.TableName : GetSectionViewOrTableName(join.SectionId);
			}
			aggInfo.PrimaryKey = "RowID";
			aggInfo.KeyType = DataType.UniqueId;
			// Для основной таблицы и для join-ов с целевой таблицей на секцию используем RowID
			if (aggregation.SectionName != MainTableAlias && GetJoinDef(aggregation.SectionName).SectionId == Guid.Empty)
			{
				aggInfo.PrimaryKey = aggregation.PrimaryKey;
				aggInfo.KeyType = aggregation.KeyType;
			}
			aggInfo.DataColumnType = aggregation.Type;
			// String results are marked for collation handling when the table variable is created.
			aggInfo.Collate = aggregation.Type == DataType.String || aggregation.Type == DataType.Unistring;
			return aggInfo;
		}

		/// <summary>
		/// Возвращает соответствующее выражение для агрегатной функции
		/// </summary>
		/// <param name="function">Таблифункция, атрибут Function элемента Aggregation</param>
		/// <returns>Возвращает объект выражения</returns>
		private AggregateExpressionKind GetAggregateFunctionName(AggregateFunction function)
		{
			switch (function)
			{
				case AggregateFunction.Average: return AggregateExpressionKind.Average;
				case AggregateFunction.Count: return AggregateExpressionKind.Count;
				case AggregateFunction.Maximum: return AggregateExpressionKind.Max;
				case AggregateFunction.Minimum: return AggregateExpressionKind.Min;
				case AggregateFunction.Sum: return AggregateExpressionKind.Sum;
				default:
					throw Error.ArgumentOutOfRange("function", function);
			}
		}

		/// <summary>
		/// Выполнить анализ того, является ли объект данных конкатенацией, соответствующей выбранному SQL
		/// </summary>
		/// <param name="computationParts">объект DataObject, выражающий элемент ComputationGroup</param>
		/// <returns>Возвращает Expression для функции конкатенации</returns>

		private Expression BuildConcatenation(ComputationGroup computationParts)
		{
			viewValidator.Check(computationParts.ComputationPartsAggregation);
			// Only String and Unistring aggregations can be concatenated. The result is always
			// converted to a Unicode string.
			if (computationParts.ComputationPartsAggregation.Type != DataType.String &&
				computationParts.ComputationPartsAggregation.Type != DataType.Unistring)
				throw ScriptingError.InvalidAggregationType(AggregateFunction.Concatenate, computationParts.ComputationPartsAggregation.Type);

			return BuildConcatenation2000(computationParts);
		}

		/// <summary>
		/// Выполняет трансляцию конкатенации через функцию базы данных
		/// </summary>
		/// <param name="computationParts">объект DataObject, выражающий элемент ComputationGroup</param>
		/// <returns>Возвращает Expression для функции конкатенации</returns>
		private Expression BuildConcatenation2000(ComputationGroup computationParts)
		{
			// формируем блок с итерациями по секции (например cssStoreState)
			processConcatenation = true;
			AggregateInfo aggInfo = TranslateAggregation(computationParts.ComputationPartsAggregation);

			exprBuilder.BeginSelectExpression();
			string tableAlias = computationParts.ComputationPartsAggregation.SectionName;
			// получение objectID таблицы
			Guid sectionID = tableAlias == MainTableAlias ? viewElement.SectionTypeId : GetJoinDef(tableAlias).SectionId;
			exprBuilder.AddTable(this.GetSectionViewOrTableName(sectionID), tableAlias);

			string orderJoinName = String.Empty;
			// добавление join для сортировки
			if (!String.IsNullOrEmpty(computationParts.ComputationPartsAggregation.OrderSection)
				&& !String.IsNullOrEmpty(computationParts.ComputationPartsAggregation.OrderField))
			{
				orderJoinName = AppendJoinSafe(computationParts.ComputationPartsAggregation.OrderSection,
					computationParts.ComputationPartsAggregation.OrderField);
			}

			ParameterExpression sumParam = new ParameterExpression("Sum");
			// добавление аггрегата		
			Expression sumExpr = sumParam;
			string delimiter = computationParts.ComputationPartsAggregation.Delimiter ?? String.Empty;
			// Only trailing spaces are trimmed, so a delimiter of ", " becomes ",". This must
			// happen before the length check, because a delimiter made only of spaces ends up
			// empty and adds no separator.
			delimiter = delimiter.TrimEnd(' ');
			if (delimiter.Length > 0)
			{
				LiteralExpression delimiterValue = new LiteralExpression(delimiter);
				delimiterValue.IsUnicode = true;
				CaseExpression cleanSumExpr = new CaseExpression();
				CaseExpressionItem caseItem = new CaseExpressionItem();
				// Adds the delimiter only when the running @Sum does not already end with it.
				// Example: with "," and @Sum "a," nothing is added, while with @Sum "a" the result
				// becomes "a,".
				caseItem.Condition = ExpressionBuilder.NotEqual(ExpressionBuilder.Right(sumParam, delimiter.Length), delimiterValue);
				caseItem.Result = delimiterValue;
				cleanSumExpr.Items.Add(caseItem);
				cleanSumExpr.DefaultResult = new LiteralExpression("");
				sumExpr = ExpressionBuilder.Add(sumExpr, cleanSumExpr);
			}
			foreach (ComputationPart computationPart in computationParts.ComputationParts)
			{
				Expression expr = ProcessComputationPart(computationPart);
				sumExpr = ExpressionBuilder.Add(sumExpr, expr);
			}
			sumExpr = ExpressionBuilder.Convert(sumExpr, GetTargetSqlTypeName(DataType.Unistring), null);

			exprBuilder.AddSelectField(sumExpr, String.Empty);

			// The inner select is filtered by the function's @RowID argument against the key of
			// the aggregated table. The function is then called once per row with that table's key
			// and @LocaleID.
			exprBuilder.AddCondition(ExpressionBuilder.Equal(
				new VariableExpression(exprBuilder.FromAlias).Property(aggInfo.PrimaryKey), new ParameterExpression("RowID")));

			if (orderJoinName.Length > 0)
			{
				exprBuilder.AddOrderByField(
					new VariableExpression(orderJoinName).Property(computationParts.ComputationPartsAggregation.OrderField),
					computationParts.ComputationPartsAggregation.OrderDescending ? OrderType.Descending : OrderType.Ascending);
			}

			SelectExpression innerSelect = exprBuilder.EndSelectExpression();

			//  добавление вызова функции конкатенации
			ConcatenationInfo concatenationInfo = new ConcatenationInfo
			{
				SelectExpresssion = innerSelect,
				Delimiter = delimiter,
				FunctionName = FullName("System", namingRules.GetFuncName("System",
				   "view_" + viewId.ToString("B") + "_" + viewElementIndex + "_" + concatFunctionIndex, includeArchived))
			};

			concatFunctionIndex++;
			scriptGenerationInfo.ConcatenationFunctionInfo.Add(concatenationInfo);
			processConcatenation = false;

			// This join is requested after processConcatenation is cleared, because it belongs to
			// the main select and is recorded as a keyset table there.
			string fieldTable = this.AppendJoinSafe(computationParts.ComputationPartsAggregation.SectionName, String.Empty);
			return new InvocationExpression(concatenationInfo.FunctionName, new Expression[]{ 
				new VariableExpression(fieldTable).Property(aggInfo.PrimaryKey),new ParameterExpression("LocaleID")});
		}

		/// <summary>
		/// Возвращает полное имя объекта базы данных
		/// </summary>
		/// <param name="schemaName">Имя схемы view</param>
		/// <param name="name">Имя элемента схемы view</param>
		/// <returns>Возвращает полное имя</returns>
		private string FullName(string schemaName, string name)
		{
			return namingRules.GetDatabaseObjectFullName(schemaName, name);
		}

		/// <summary>
		/// Преобразует joinDef от элемента Element к объекту DataJoin транслятора
		/// </summary>
		/// <param name="alias">алиас joinDef</param>
		/// <returns>Возвращает объект DataJoin трансилятора</returns>
		public JoinDef GetJoinDef(string alias)
		{
			JoinDef result;
			if (!joinDefs.TryGetValue(alias, out result))
				throw ScriptingError.UnknownJoinAlias(alias);
			return result;
		}

		private void AppendJoin(DataConditionGroup conditionGroup)
		{
			List<KeyValuePair<string, string>> aliases = new List<KeyValuePair<string, string>>();
			PopulateUsedSections(conditionGroup, aliases);
			foreach (KeyValuePair<string, string> item in aliases)
				AppendJoinSafe(item.Key, item.Value);
		}

		/// <summary>
		/// Instance creation and change dates are read from the dates table, and Shortcuts is an
		/// alias of the cards table. Presence is checked against these real aliases, so a second
		/// reference does not add a duplicate join.
		/// </summary>
		private string GetRealSectionAlias(string sectionAlias, string field)
		{
			if (sectionAlias == InstAlias && (String.Compare(field, "CreationDateTime", true) == 0 ||
				String.Compare(field, "ChangeDateTime", true) == 0))
				sectionAlias = InstDateAlias;
			if (sectionAlias == ShortcutAlias)
				sectionAlias = CardsAlias;
			return sectionAlias;
		}

		private string AppendJoinSafe(string sectionAlias, string field)
		{
			string realSectionAlias = GetRealSectionAlias(sectionAlias, field);
			// A join is added only if its real alias is not the FROM alias and has not been joined
			// yet. If it already exists, the keyset flag still has to be set for tree and shortcut
			// joins. Shortcut fields still have to be recorded, because later columns can refer to
			// an alias that is already joined.
			if (realSectionAlias != exprBuilder.FromAlias && !exprBuilder.JoinAliases.Contains(realSectionAlias))
			{
				AppendJoin(sectionAlias, field);
			}
			else
			{
				JoinDef join = null;
				if (joinDefs.TryGetValue(sectionAlias, out join) && join.Type == JoinDefType.Tree || ShortcutAlias == sectionAlias)
					this.saveFieldInKeySet = true;
				if (sectionAlias == ShortcutAlias && processField)
					scriptGenerationInfo.ShortcutFields.Add(field);
			}
			return realSectionAlias;
		}

		private string AppendJoin(string sectionAlias, string field)
		{
			// This mapping is repeated from GetRealSectionAlias so that the join is added under
			// the same alias that AppendJoinSafe checked.
			if (sectionAlias == InstAlias && (String.Compare(field, "CreationDateTime", true) == 0 ||
				String.Compare(field, "ChangeDateTime", true) == 0))
				sectionAlias = InstDateAlias;
			if (sectionAlias == InstAlias)
				JoinInstTable();
			else if (sectionAlias == InstDateAlias)
				JoinInstDateTable();
			else if (sectionAlias == ShortcutAlias)
			{
				JoinCardsTable();
				if (processField)
					scriptGenerationInfo.ShortcutFields.Add(field);
				sectionAlias = CardsAlias;
			}
			else if (sectionAlias != TreeAlias && sectionAlias != MainTableAlias)
				AddJoin(sectionAlias);
			return sectionAlias;
		}

		/// <summary>
		/// Выполняет создание к объекту DataObject соответствующего соединения на секцию в exprBuilder. 
		/// Если соединений несколько, то сначала проиходит добавление в exprBuilder промежуточных соединений,
		/// иначе связи на промежуточные соединения не будут переведены в нужный порядок.
		/// </summary>
		/// <param name="alias">алиас секции соединения</param>
		public void AddJoin(string alias)
		{
			if (alias != exprBuilder.FromAlias)
			{
				GenerateJoin(alias);
			}
		}

		private void GenerateJoin(string alias)
		{
			List<JoinDef> joinChain = new List<JoinDef>();
			do
			{
				JoinDef joinDef = GetJoinDef(alias);
				joinChain.Add(joinDef);
				this.ProcessConditionGroup(joinDef.ConditionGroup, joinChain);
				alias = joinDef.SourceName;
			}
			while (alias != exprBuilder.FromAlias && !exprBuilder.JoinAliases.Contains(alias));

			// The chain is collected from the target alias back toward a table that is already
			// present. It is built in reverse so that each join's source alias exists before the
			// join that refers to it. Joins that the conditions refer to are added at the end of
			// the list, so they are built first.
			for (int i = joinChain.Count - 1; i >= 0; i--)
			{
				viewValidator.Check(joinChain[i]);
				if (joinChain[i].Type == JoinDefType.Tree)
					BuildTreeJoin(joinChain[i]);
				else
					BuildRegularJoin(joinChain[i]);
			}
		}

		private void ProcessConditionGroup(DataConditionGroup conditionGroup, List<JoinDef> joinChain)
		{
			if (conditionGroup != null)
			{
				List<KeyValuePair<string, string>> conditionJoinRefs = new List<KeyValuePair<string, string>>();
				PopulateUsedSections(conditionGroup, conditionJoinRefs);
				foreach (KeyValuePair<string, string> item in conditionJoinRefs)
				{
					JoinDef cyclicDef = GetJoinDef(item.Key);
					// Joins that a join's own condition group refers to must exist before that
					// join's ON clause is built. They are appended once each, so that a join named
					// twice is not built twice.
					if (!joinChain.Contains(cyclicDef))
						joinChain.Add(cyclicDef);
				}
			}
		}

		private void BuildTreeJoin(JoinDef joinDef)
		{
			string tableName = namingRules.GetVarTableName(String.Format("Elem{0}{1}Tree", viewElementIndex, joinDef.Name));
			ExpanderInfo info = new ExpanderInfo();
			info.JoinDef = joinDef;
			info.TableName = tableName;
			info.LevelVariable = String.Format("Elem{0}{1}Level", viewElementIndex, joinDef.Name);
			// When the outer query already joins the cards table, the tree source query joins it
			// too. This keeps the set of rows fed to the expander consistent with the limit
			// applied to the main query.
			bool joinCards = exprBuilder.JoinAliases.Contains(CardsAlias);
			{
				// The tree source is built as a separate nested select. processTreeJoin stops the
				// joins added while building it from being recorded as keyset tables of the main
				// query.
				exprBuilder.BeginSelectExpression();
				processTreeJoin = true;
				// соединяем тип карточки элемента view
				exprBuilder.AddTable(this.GetSectionViewOrTableName(viewElement.SectionTypeId), MainTableAlias);
				if (joinCards)
					JoinCardsTable();
				// join от from-таблицы
				this.AppendJoinSafe(joinDef.SourceName, String.Empty);
				// Соединение на таблицу-источник объекта JoinDef
				string from = joinDef.SectionId == Guid.Empty ? joinDef.TableName : GetSectionTableName(joinDef.SectionId);	// Секции уже имеют схему собранную
				exprBuilder.AddTableJoin(from, joinDef.Name, ExpressionBuilder.Equal(new VariableExpression(joinDef.SourceName).Property(joinDef.SourceField),
					new VariableExpression(joinDef.Name).Property(joinDef.DestField)));
				processTreeJoin = false;
				var selectClause = exprBuilder.EndSelectExpression();
				info.FromClause = selectClause.FromClause;
			}
			// Соединение на таблицу с табличной функцией обработки дерева объекта JoinDef
			exprBuilder.AddTableJoin(JoinType.LeftOuter, new VariableExpression(tableName),
				joinDef.Name + TreeAlias, ExpressionBuilder.Equal(new VariableExpression(joinDef.Name + TreeAlias).Property("_GroupID"), new VariableExpression(joinDef.SourceName).Property(joinDef.SourceField)));
			// left join на табличный источник объекта JoinDef
			string tableSource = joinDef.SectionId == Guid.Empty ? joinDef.TableName : GetSectionViewOrTableName(joinDef.SectionId);
			exprBuilder.AddTableJoin(JoinType.LeftOuter, new VariableExpression(tableSource), joinDef.Name,
				ExpressionBuilder.Equal(new VariableExpression(joinDef.Name).Property(joinDef.PrimaryKeyField), new VariableExpression(joinDef.Name + TreeAlias).Property("_ID")));
			if (joinDef.ConditionGroup != null)
				info.ConditionGroupExpression = TranslateConditionGroup(joinDef.ConditionGroup);
			scriptGenerationInfo.ExpanderInfos.Add(info);

			// Tree joins can multiply rows, so every field translated after this point is stored
			// in the keyset.
			this.saveFieldInKeySet = true;
		}

		private void BuildRegularJoin(JoinDef joinDef)
		{
			string from = joinDef.SectionId == Guid.Empty ? joinDef.TableName : GetSectionViewOrTableName(joinDef.SectionId);
			BinaryExpression joinOperand = ExpressionBuilder.Equal(new VariableExpression(joinDef.SourceName).Property(joinDef.SourceField),
				new VariableExpression(joinDef.Name).Property(joinDef.DestField));
			bool isProcessed = exprBuilder.JoinAliases.Contains(joinDef.Name);
			if (!isProcessed)
			{
				if (joinDef.ConditionGroup != null)
				{
					// The join's ON expression is built here and registered before its second
					// operand is set, because translating the condition group may itself add
					// joins. The same object is then completed in place once the condition group
					// has been translated.
					BinaryExpression joinExpression = new BinaryExpression
					{
						FirstOperand = joinOperand,
						Operator = ExpressionOperator.And
					};
					exprBuilder.AddTableJoin(JoinType.LeftOuter, new VariableExpression(from), joinDef.Name, joinExpression);
					// TranslateConditionGroup can call AppendJoinSafe for sections named in the
					// condition. This is why it runs after the outer join has been added, so that
					// the join aliases are already known.
					joinExpression.SecondOperand = TranslateConditionGroup(joinDef.ConditionGroup);
				}
				else
				{
					exprBuilder.AddTableJoin(JoinType.LeftOuter, new VariableExpression(from), joinDef.Name, joinOperand);
				}
				// Keyset tables are recorded only for joins of the main select. Joins built inside
				// aggregate, tree or concatenation subqueries belong to those subqueries.
				if (!processAggregate && !processTreeJoin && !processConcatenation)
				{
					KeySetTableInfo keySetTableInfo = new KeySetTableInfo(joinDef.Name, from, viewElementIndex);
					if (joinDef.SectionId != Guid.Empty)
					{
						keySetTableInfo.Add("RowID", DataType.UniqueId);
					}
					else if (String.Compare(from, "dvsys_strings") == 0)
					{
						keySetTableInfo.Add("ResourceID", DataType.UniqueId);
						keySetTableInfo.Add("LocaleID", DataType.Int);
						keySetTableInfo.Add("ResourceNumber", DataType.Int);
					}
					else
					{
						keySetTableInfo.Add(joinDef.DestField, joinDef.DestFieldType);
					}
					scriptGenerationInfo.KeySetTableInfos.Add(keySetTableInfo);
				}
			}
		}

		/// <summary>
		/// Создания соединения в условии from Select Expression с секциями для системных таблиц,
		/// Есть таблицы, для которых нужно соединение - те, в столбце таблицы которых поле, указанное
		/// в объекте View является перечислением.
		/// </summary>
		/// <param name="sectionAlias">Псевдоним, как называется объект JoinDef</param>
		/// <param name="field">имя колонки секции</param>
		/// <returns>Возвращает псевдоним соединения с секцией</returns>
		private string JoinNameTable(string sectionAlias, string field)
		{
			string tableJoin = null;
			CardSection section = metadataProvider.GetSection(GetSectionID(sectionAlias));
			if (section != null)
			{
				SectionField sectionField = section.FindField(field);
				if (sectionField != null && sectionField.FieldType == FieldType.Enum)
				{
					// Example: section alias Doc and field State give the join aliases DocStateStr
					// and DocStateStrEng.
					tableJoin = String.Format("{0}{1}{2}", sectionAlias, field, StringsSuffix);
					VariableExpression tableAlias = new VariableExpression(tableJoin);
					VariableExpression fromExpr = new VariableExpression(this.GetTableName("strings"));
					// The keyset entry is added only the first time. The join itself, however, is
					// added on every call.
					if (!processAggregate && !processTreeJoin && !processConcatenation && !exprBuilder.JoinAliases.Contains(tableJoin))
					{
						KeySetTableInfo keySetTableInfo = new KeySetTableInfo(tableJoin, this.GetTableName("strings"), viewElementIndex);
						keySetTableInfo.Add("ResourceID", DataType.UniqueId);
						keySetTableInfo.Add("LocaleID", DataType.Int);
						keySetTableInfo.Add("ResourceNumber", DataType.Int);
						scriptGenerationInfo.KeySetTableInfos.Add(keySetTableInfo);
					}
					// The field's enum number is resolved to a localized string in the current
					// LocaleID. A second join on locale 1033 (en-US) provides the fallback that
					// ProcessDataItem applies with ISNULL.
					exprBuilder.AddTableJoin(JoinType.LeftOuter, fromExpr, tableJoin, ExpressionBuilder.And(
						ExpressionBuilder.And(ExpressionBuilder.Equal(tableAlias.Property("ResourceID"), sectionField.Id.ToString("D").ToUpper()),
						ExpressionBuilder.Equal(tableAlias.Property("LocaleID"), new ParameterExpression("LocaleID"))),
						ExpressionBuilder.Equal(tableAlias.Property("ResourceNumber"), new VariableExpression(sectionAlias).Property(field))));
					// Подключение вспомогательной таблицы ресурсов для английского языка
					string tableJoinInvariant = String.Format("{0}{1}", tableJoin, InvariantLangSuffix);
					VariableExpression tableAliasInvariant = new VariableExpression(tableJoinInvariant);
					if (!processAggregate && !processTreeJoin && !processConcatenation && !exprBuilder.JoinAliases.Contains(tableJoinInvariant))
					{
						KeySetTableInfo keySetTableInfoInvariant = new KeySetTableInfo(tableJoinInvariant, this.GetTableName("strings"), viewElementIndex);
						keySetTableInfoInvariant.Add("ResourceID", DataType.UniqueId);
						keySetTableInfoInvariant.Add("LocaleID", DataType.Int);
						keySetTableInfoInvariant.Add("ResourceNumber", DataType.Int);
						scriptGenerationInfo.KeySetTableInfos.Add(keySetTableInfoInvariant);
					}
					exprBuilder.AddTableJoin(JoinType.LeftOuter, fromExpr, tableJoinInvariant, ExpressionBuilder.And(
						ExpressionBuilder.And(ExpressionBuilder.Equal(tableAliasInvariant.Property("ResourceID"), sectionField.Id.ToString("D").ToUpper()),
						ExpressionBuilder.Equal(tableAliasInvariant.Property("LocaleID"), new LiteralExpression(1033))),
						ExpressionBuilder.Equal(tableAliasInvariant.Property("ResourceNumber"), new VariableExpression(sectionAlias).Property(field))));
				}
			}

			return tableJoin;
		}

		private Guid GetSectionID(string sectionAlias)
		{
			Guid sectionID = Guid.Empty;
			if (sectionAlias == MainTableAlias)
				sectionID = viewElement.SectionTypeId;
			else
			{
				JoinDef join = GetJoinDef(sectionAlias);
				sectionID = join.SectionId;
			}
			return sectionID;
		}

		private void JoinInstDateTable()
		{
			VariableExpression alias = new VariableExpression(InstDateAlias);
			if (!processAggregate && !processTreeJoin && !processConcatenation && !exprBuilder.JoinAliases.Contains(InstDateAlias))
			{
				KeySetTableInfo keySetInfo = new KeySetTableInfo(InstDateAlias, this.GetTableName("instances_date"), viewElementIndex);
				keySetInfo.Add("InstanceID", DataType.UniqueId);
				scriptGenerationInfo.KeySetTableInfos.Add(keySetInfo);
			}
			exprBuilder.AddTableJoin(
				this.GetTableName("instances_date"),
				InstDateAlias,
				ExpressionBuilder.Equal(alias.Property("InstanceID"), new VariableExpression(MainTableAlias).Property("InstanceID"))
			);
		}

		private void JoinInstReadTable()
		{
			VariableExpression alias = new VariableExpression(InstReadAlias);
			if (!processAggregate && !processTreeJoin && !processConcatenation && !exprBuilder.JoinAliases.Contains(InstReadAlias))
			{
				KeySetTableInfo keySetInfo = new KeySetTableInfo(InstReadAlias, this.GetTableName("instances_read"), viewElementIndex);
				keySetInfo.Add("InstanceID", DataType.UniqueId);
				keySetInfo.Add("UserID", DataType.UniqueId);
				scriptGenerationInfo.KeySetTableInfos.Add(keySetInfo);
			}
			// Read status is for the current user: both InstanceID and @UserID must match.
			exprBuilder.AddTableJoin(JoinType.LeftOuter, new VariableExpression(this.GetTableName("instances_read")), InstReadAlias,
				ExpressionBuilder.And(
					ExpressionBuilder.Equal(alias.Property("InstanceID"), new VariableExpression(InstAlias).Property("InstanceID")),
					ExpressionBuilder.Equal(alias.Property("UserID"), new ParameterExpression("UserID")))
			);
		}

		private void JoinInstTable()
		{
			String table = includeArchived ? this.GetViewName("instances") : this.GetTableName("instances");
			VariableExpression alias = new VariableExpression(InstAlias);
			if (!processAggregate && !processTreeJoin && !processConcatenation && !exprBuilder.JoinAliases.Contains(InstAlias))
			{
				KeySetTableInfo keySetInfo = new KeySetTableInfo(InstAlias, table, viewElementIndex);
				keySetInfo.Add("InstanceID", DataType.UniqueId);
				scriptGenerationInfo.KeySetTableInfos.Add(keySetInfo);
			}
			exprBuilder.AddTableJoin(table, InstAlias,
				ExpressionBuilder.Equal(alias.Property("InstanceID"), new VariableExpression(MainTableAlias).Property("InstanceID"))
			);
		}

		private void JoinCardsTable()
		{
			VariableExpression alias = new VariableExpression(CardsAlias);
			exprBuilder.AddTableJoin(this.GetVarTableName("Cards"), CardsAlias,
				ExpressionBuilder.Equal(alias.Property("CardID"), new VariableExpression(MainTableAlias).Property("InstanceID"))
			);
			// The cards table can give several rows per instance, so the current field is stored
			// in the keyset.
			this.saveFieldInKeySet = true;
		}
	}
}
