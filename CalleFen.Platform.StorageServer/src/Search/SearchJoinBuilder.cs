using System;
using System.Collections.Generic;
using System.Text;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using DscIM = CalleFen.Platform.StorageServer.Helpers.ExceptionHelper;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Классы, реализующие построение секций JOIN в списке инструкций по запросу. 
	/// </summary>
	internal sealed class SearchJoinBuilder
	{
		/// <summary>
		/// Скрытый конструктор.
		/// </summary>
		private SearchJoinBuilder()
		{
		}

		/// <summary>
		/// Класс для построения условия JOIN.
		/// </summary>
		/// <param name="cardDefs">Описатель карточки.</param>
		/// <param name="sectionQuery">Запрос с подсекциями.</param>
		/// <param name="sectionTypeID">ID секции.</param>
		/// <param name="mainAlias">Псевдоним главной секции.</param>
		public SearchJoinBuilder(IMetadataProvider cardDefs, SectionQuery sectionQuery, Guid sectionTypeID, string mainAlias)
		{
			m_cardDefs = cardDefs;

			m_mainSectionID = sectionTypeID;
			m_mainAlias = mainAlias;

			m_fromSectionID = m_mainSectionID;
			m_fromAlias = string.Empty;
			m_fromTable = string.Empty;

			Init(sectionQuery);
		}


		public SearchJoinBuilder(IMetadataProvider cardDefs, SectionQuery sectionQuery, string tableName, string mainAlias)
		{
			m_cardDefs = cardDefs;

			m_mainSectionID = Guid.Empty;
			m_mainAlias = mainAlias;

			m_fromSectionID = Guid.Empty;
			m_fromAlias = string.Empty;
			m_fromTable = tableName;

			Init(sectionQuery);
		}


		private void Init(SectionQuery sectionQuery)
		{
			m_scriptBuilder = new StringBuilder();

			m_sections = new Dictionary<string, JoinSection>();
			m_joins = new Dictionary<string, string>();
			m_checkInstDeleted = new Dictionary<Guid, string>();

			if (sectionQuery != null)
			{
				foreach (JoinSection section in sectionQuery.JoinSections)
				{
					m_sections.Add(section.Name, section);
				}
			}

			// Only multi-row sections of the FROM source set this here; AppendJoin can later turn
			// it on when it joins such a section, but nothing turns it off.
			m_hasDuplicates = HasMultipleRowsPerInstance(m_fromSectionID);
			// Aggregates count only when a condition with a non-empty function sits on the main
			// alias; a group with conditions of its own is not searched for nested groups.
			m_hasAggregate = sectionQuery != null && HasAggregate(sectionQuery.ConditionGroup);
			m_aggregateCount = 0;
			m_fromClauseInited = false;

			SearchArchived = false;
			SearchDeleted = false;
		}


		#region Методы / Public

		/// <summary>
		/// Возвращает, была ли добавлена секция,
		/// при подключении которой может быть несколько строк для одной инструкции.
		/// </summary>
		public bool HasDuplicates
		{
			get { return m_hasDuplicates; }
		}


		/// <summary>
		/// Возвращает, нужно ли добавлять условие на тип карточки, т.к. он идёт из дочерней карточки.
		/// </summary>
		public bool CheckCardType
		{
			// A type check is needed only when rows come from a child section's table; it is
			// always false for the main-section and table-name constructors, which leave the
			// from-section empty.
			get { return m_hasAggregate && m_fromSectionID != Guid.Empty; }
		}


		/// <summary>
		/// Секции, требующие проверки не удалены ли они относительно главной.
		/// </summary>
		public IEnumerable<string> CheckInstDeletedList
		{
			get { return m_checkInstDeleted.Values; }
		}


		/// <summary>
		/// Джойнящиеся секциии.
		/// </summary>
		public Dictionary<string, JoinSection> Sections
		{
			get { return m_sections; }
		}


		/// <summary>
		/// ИД главной секции по условиям поиска.
		/// </summary>
		public Guid MainSectionID
		{
			get { return m_mainSectionID; }
		}

		/// <summary>
		/// ИД секции, из которой делается выборка.
		/// </summary>
		public Guid FromSectionID
		{
			get { return m_fromSectionID; }
		}

		/// <summary>
		/// Псевдоним секции, из которой делается выборка.
		/// </summary>
		public string FromTableAlias
		{
			get
			{
				if (m_fromAlias.Length > 0)
					return m_fromAlias;
				else
					return m_mainAlias;
			}
		}

		/// <summary>
		/// Псевдоним секции, из которой делается выборка.
		/// </summary>
		public string RawFromTableAlias
		{
			get { return m_fromAlias; }
		}

		/// <summary>
		/// Имя таблицы, из которой вытаскиваются данные.
		/// </summary>
		public string FromTable
		{
			get
			{
				if 		(m_fromTable.Length > 0) 		return m_fromTable;
				else if (m_mainSectionID == Guid.Empty)	return string.Format("dv{0}_instances", SearchArchived ? "view" : "sys");
				else 									return string.Format("dv{0}_{1}", SearchArchived ? "view" : "table", m_mainSectionID.ToString("B").ToUpper());
			}
		}

		public SearchJoinBuilder CreateAggregateJoinBuilder(Condition condition)
		{
			SearchJoinBuilder aggregate = new SearchJoinBuilder();
			
			aggregate.m_scriptBuilder = new StringBuilder();
			aggregate.m_joins = new Dictionary<string, string>();
			aggregate.m_checkInstDeleted = new Dictionary<Guid, string>();

			aggregate.m_cardDefs = m_cardDefs;
			// The section map is shared with the parent builder, not copied, so both builders
			// resolve the same aliases.
			aggregate.m_sections = m_sections;
			aggregate.m_mainSectionID = m_mainSectionID;
			
			aggregate.m_mainAlias = "tMain";
			aggregate.m_fromSectionID = GetSectionID(condition.SectionName);
			// When aggregating over the main section itself, the raw from alias stays empty, so
			// FromTableAlias falls back to "tMain".
			aggregate.m_fromAlias = (aggregate.m_mainSectionID == aggregate.m_fromSectionID) ? string.Empty : GetSectionAlias(aggregate.m_fromSectionID, m_sections);
			aggregate.m_fromTable = string.Format("dv{0}_{1}", SearchArchived ? "view" : "table", aggregate.m_fromSectionID.ToString("B").ToUpper());
			aggregate.SearchArchived = SearchArchived;
			aggregate.SearchDeleted = SearchDeleted;

			aggregate.m_hasDuplicates = HasMultipleRowsPerInstance(aggregate.m_fromSectionID);
			aggregate.m_hasAggregate = HasAggregate(condition.ConditionAggregate.ConditionGroup);
			aggregate.m_aggregateCount = 0;
			aggregate.m_fromClauseInited = false;

			return aggregate;
		}

		/// <summary>
		/// Добавление колонки/секции во вью на основании условия/секции в запросе.
		/// </summary>
		/// <param name="condition">Условие.</param>
		public void AddJoin(Condition condition)
		{
			if (condition == null)
				throw new ArgumentNullException("condition");

			AddJoin(condition.SectionName, GetSectionType(condition));
		}

		/// <summary>
		/// Добавление колонки/секции во вью. 
		/// </summary>
		/// <param name="alias">Псевдоним секции.</param>
		/// <param name="sectionType">Тип секции.</param>
		public void AddJoin(string alias, SectionTypeEnum sectionType)
		{
			alias = alias == null ? string.Empty : alias;

			// Если секция новая, то инициализируем новый JOIN для неё.
			// Изначально, секция должна быть джойнена к основной.
			if (alias != m_fromAlias && !m_joins.ContainsKey(alias))
			{
				GenerateJoin(alias);
			}

			// Если мы джойним системные колонки, то нужно сначала джойнить таблицу инструкций.
			if (sectionType == SectionTypeEnum.System)
			{
				JoinInstTable(alias);
			}

			// Если мы джойним колонки системного типа, и они ещё не заджойнены, то джойним.
			if (sectionType == SectionTypeEnum.SystemDate && !m_joins.ContainsKey(GetSectionAlias(alias, SectionTypeEnum.SystemDate)))
			{
				AppendJoin(alias, SectionTypeEnum.SystemDate);
			}

			// Если мы джойним колонки пользователя, то и они ещё не заджойнены, то джойним.
			if (sectionType == SectionTypeEnum.UserRead && !m_joins.ContainsKey(GetSectionAlias(alias, SectionTypeEnum.UserRead)))
			{
				AppendJoin(alias, SectionTypeEnum.UserRead);
			}

			// Джойним таблицу тем, если они еще не джойнены и если мы ищем по идентификатору темы.
			if (sectionType == SectionTypeEnum.Topics && !m_joins.ContainsKey(GetSectionAlias(alias, SectionTypeEnum.Topics)))
			{
				// The topics join reads TopicID through the instances alias, so that table has to
				// be joined first.
				JoinInstTable(alias);
				AppendJoin(alias, SectionTypeEnum.Topics);
			}

			// Проверяем нужно ли выбирать удалённые строки из секции.
			if (!SearchDeleted)
			{
				AppendCheckDeleted(alias);
			}
		}

		public string AddAggregateJoin(Condition condition, string aggRowset)
		{
			string sourceAlias;
			string sourceField;

			if (condition.SectionName != null && condition.SectionName.Length > 0)
			{
				JoinSection section = m_sections[condition.SectionName];
				AddJoin(section.JoinWith, SectionTypeEnum.Regular);
				sourceAlias = GetSectionAlias(section.JoinWith, SectionTypeEnum.Regular);
				sourceField = section.WithField;
			}
			else
			{
				AddJoin(string.Empty, SectionTypeEnum.System);
				sourceAlias = GetSectionAlias(string.Empty, SectionTypeEnum.System);
				sourceField = "InstanceID";
			}

			// The counter keeps aggregate subquery aliases unique, e.g. section "Tasks" gives
			// "TasksAgg0" and then "TasksAgg1".
			string aggAlias = string.Format("{0}Agg{1}", GetSectionAlias(condition), m_aggregateCount++);
			
			m_scriptBuilder.AppendLine("LEFT JOIN (");
			m_scriptBuilder.Append(aggRowset);
			m_scriptBuilder.AppendFormat(") {0} ON {1}.[{2}] = {0}.[InstanceID]", aggAlias, sourceAlias, sourceField);
			m_scriptBuilder.AppendLine();

			// The alias is registered so AddCustomJoin rejects a later duplicate; the null value
			// is never read.
			m_joins.Add(aggAlias, null);

			return aggAlias;
		}


		public void AddCustomJoin(string alias, string definition)
		{
			if (alias == null)
				throw new ArgumentNullException("alias");

			if (definition == null)
				throw new ArgumentNullException("definition");

			// A duplicate alias would yield invalid SQL, so it is rejected before anything is
			// written.
			if (m_joins.ContainsKey(alias))
				throw DscIM.CreateException(ErrorCodeEnum.InternalFailure, Resources.Error_JoinAlreadyExists);

			m_scriptBuilder.AppendLine(definition);

			m_joins.Add(alias, null);
		}


		/// <summary>
		/// Получить псевдоним секции для условия.
		/// </summary>
		/// <param name="condition">Условие.</param>
		/// <returns>Псевдоним секции.</returns>
		public string GetSectionAlias(Condition condition)
		{
			return GetSectionAlias(condition.SectionName, GetSectionType(condition));
		}

		/// <summary>
		/// Получить псевдоним секции по ее имени.
		/// </summary>
		/// <param name="alias">Псевдоним секции.</param>
		/// <returns>Имя секции по умолчанию.</returns>
		public string GetSectionAlias(string @alias, SectionTypeEnum sectionType)
		{
			@alias = @alias == null || @alias.Length == 0 ? m_mainAlias : @alias;

			// With no main section the main table already is the instances table, so the System
			// type keeps the plain alias.
			if (sectionType == SectionTypeEnum.System && m_mainSectionID != Guid.Empty) @alias = string.Format("{0}Inst", @alias); else
			if (sectionType == SectionTypeEnum.SystemDate)	@alias = string.Format("{0}InstDate", @alias);	else
			if (sectionType == SectionTypeEnum.Topics)		@alias = string.Format("{0}Topic", @alias);		else
			if (sectionType == SectionTypeEnum.UserRead)	@alias = string.Format("{0}UserRead", @alias);
			
			return @alias;
		}

		/// <summary>
		/// Получить ID секции по ее псевдониму. 
		/// </summary>
		/// <param name="alias">Псевдоним секции или пустая строка, если это главная секция.</param>
		/// <returns>ID секции.</returns>
		public Guid GetSectionID(string alias)
		{
			Guid sectionID = Guid.Empty;

			alias = alias == null ? string.Empty : alias;

			// A non-empty alias that is not in the section map throws KeyNotFoundException.
			if (alias.Length > 0)
				sectionID = m_sections[alias].ID;
			else
				sectionID = m_mainSectionID;

			return sectionID;
		}

		/// <summary>
		/// Получает скрипт для определения типа карточки при выборке по агрегатам из дочерней карточки.
		/// </summary>
		/// <param name="appendOperator">Предварять скрипт логическим И.</param>
		/// <returns>Часть скрипта.</returns>
		public string GetCheckCardTypeScript(bool appendOperator)
		{
			AddJoin(m_fromAlias, SectionTypeEnum.System);

			Card fromCard = ((CardSection)m_cardDefs.GetSection(m_fromSectionID)).GetParent<Card>();

			// The card type is written as a literal GUID in D format, e.g.
			// 'xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx'.
			return string.Format("{0}{1}.[CardTypeID] = '{2:D}'", appendOperator ? "AND " : string.Empty, GetSectionAlias(m_fromAlias, SectionTypeEnum.System), fromCard.Id);
		}

		/// <summary>
		/// Получить имя поля для условия.
		/// Для секции "тема" будет искаться по текстовой интерпретации.
		/// </summary>
		/// <param name="condition">Условие.</param>
		/// <returns>Имя поля.</returns>
		public string GetTargetField(Condition condition)
		{
			string targetField = condition.ConditionField.Name;

			SectionTypeEnum sectionType = GetSectionType(condition);
			if (sectionType == SectionTypeEnum.Topics)
				targetField = "Description";

			return targetField;
		}

		/// <summary>
		/// Получить тип секции по краткому описанию условия.
		/// </summary>
		/// <param name="condition">Условие.</param>
		/// <returns>Тип секции.</returns>
		public SectionTypeEnum GetSectionType(Condition condition)
		{
			SectionTypeEnum sectionType = SectionTypeEnum.Regular;

			if (condition.IsSystemField)
			{
				if (string.Compare(condition.ConditionField.Name, "CreationDateTime", true) == 0 || string.Compare(condition.ConditionField.Name, "ChangeDateTime", true) == 0)
					sectionType = SectionTypeEnum.SystemDate;
				else
				if (string.Compare(condition.ConditionField.Name, "Topic", true) == 0)
					sectionType = SectionTypeEnum.Topics;
				else
				if (string.Compare(condition.ConditionField.Name, "WasReadByUser") == 0)
					sectionType = SectionTypeEnum.UserRead;
				else
					sectionType = SectionTypeEnum.System;
			}

			return sectionType;
		}

		/// <summary>
		/// Получить строку c FROM условиями для JOIN.
		/// </summary>
		/// <returns>Строка с условием JOIN.</returns>
		public override string ToString()
		{
			// The FROM clause is prepended only on the first call, so later calls return the same
			// text and joins added since appear after it.
			if (m_fromClauseInited == false)
			{
				m_scriptBuilder.Insert(0, string.Format("FROM [dbo].[{0}] {1} WITH(NOLOCK){2}", FromTable, FromTableAlias, Environment.NewLine));
				m_fromClauseInited = true;
			}

			return m_scriptBuilder.ToString();
		}
		#endregion


		#region Методы / Private

		private bool IsMainSystemTable(string alias)
		{
			// True only for the main alias when FROM is the instances table, which then needs no
			// joined instances table.
			return alias.Length == 0 && m_mainSectionID == Guid.Empty;
		}

		/// <summary>
		/// Джойн нужной таблицу, если она не присутствует в наборе данных.
		/// </summary>
		private void JoinInstTable(string alias)
		{
			if ((!m_joins.ContainsKey(GetSectionAlias(alias, SectionTypeEnum.System))) && (!IsMainSystemTable(alias)))
			{
				AppendJoin(alias, SectionTypeEnum.System);
			}
		}

		private void AppendCheckDeleted(string alias)
		{
			Card mainCard = null;
			Card sectCard = null;

			CardSection mainSect = m_cardDefs.GetSection(m_mainSectionID);
			if (mainSect != null)
				mainCard = ((CardSection)mainSect).GetParent<Card>();

			CardSection sect = m_cardDefs.GetSection(GetSectionID(alias));
			if (sect != null)
				sectCard = ((CardSection)sect).GetParent<Card>();

			// The main card's own sections need no check. CardFlags holds no flag for cards that support
			// deleted rows themselves (None here), so every other card is checked.
			if (sectCard != null && sectCard != mainCard && (sectCard.CardFlags & CardFlags.None) == 0)
				if (!m_checkInstDeleted.ContainsKey(sectCard.Id))
					m_checkInstDeleted.Add(sectCard.Id, alias);
		}

		/// <summary>
		/// Получить псевдоним секции по ее ID.
		/// </summary>
		/// <param name="sectionID">ID секции учета поиска.</param>
		/// <param name="sections">Список учитываемых секций.</param>
		/// <returns>Псевдоним для выборки.</returns>
		private string GetSectionAlias(Guid sectionID, Dictionary<string, JoinSection> sections)
		{
			if (sections != null)
			{
				foreach (JoinSection section in sections.Values)
					if (section.ID == sectionID)
						return section.Name;
			}

			throw DscIM.CreateException(ErrorCodeEnum.InvalidSection);
		}

		/// <summary>
		/// Генерируем JOIN ветки выбора по условию.
		/// </summary>
		/// <param name="alias">Псевдоним выбираемой секции.</param>
		private void GenerateJoin(string alias)
		{
			// With a non-main FROM section, the path runs from the FROM section to the target
			// section through their first shared ancestor in the JoinWith chains.
			List<string> branch = new List<string>();
			if (m_fromAlias.Length > 0)
			{
				List<string> aliasBranch = GetJoinBranch(alias);
				List<string> fromAliasBranch = GetJoinBranch(m_fromAlias);

				List<string> topBranch;
				List<string> bottomBranch;

				// The longer chain is scanned for each entry of the shorter one; because the empty
				// root ends every chain, a common point is always found.
				if (aliasBranch.Count > fromAliasBranch.Count)
				{
					topBranch = aliasBranch;
					bottomBranch = fromAliasBranch;
				}
				else
				{
					topBranch = fromAliasBranch;
					bottomBranch = aliasBranch;
				}

				for (int i = 0; i < bottomBranch.Count; ++i)
				{
					for (int j = 0; j < topBranch.Count; ++j)
					{
						if (bottomBranch[i] == topBranch[j])
						{
							// Take the shorter chain up to and including the common node, then the
							// longer chain below it reversed, so each section follows the one it
							// joins to.
							branch.AddRange(bottomBranch.GetRange(0, i + 1));
							List<string> temp = topBranch.GetRange(0, j);
							temp.Reverse();
							branch.AddRange(temp);
							break;
						}
					}

					if (branch.Count > 0)
					{
						break;
					}
				}
			}
			else
			{
				branch = GetJoinBranch(alias);
			}

			// если первая таблица из которой тянем поля уже входит в другое соединение
			if (branch.Count > 0 && m_fromAlias == branch[branch.Count - 1])
				branch.Reverse();

			for (int i = 0; i < branch.Count; ++i)
			{
				if (m_fromAlias != branch[i] && !m_joins.ContainsKey(branch[i]))
				{
					AppendJoin(branch[i], SectionTypeEnum.Regular);
				}
			}
		}

		/// <summary>
		/// Получить цепочку JOIN для подсекции.
		/// </summary>
		private List<string> GetJoinBranch(string alias)
		{
			List<string> branch = new List<string>();

			// Walks JoinWith links up to the main section; a cycle in JoinWith would loop forever,
			// and an unknown name throws KeyNotFoundException.
			while (alias != null && alias.Length > 0)
			{
				branch.Add(alias);
				alias = m_sections[alias].JoinWith;
			}

			// The empty string marks the main section as the root of every chain.
			branch.Add(string.Empty);

			return branch;
		}

		/// <summary>
		/// Добавляем соединение.
		/// </summary>
		/// <param name="alias">Псевдоним секции.</param>
		/// <param name="sectionType">Тип секции.</param>
		private void AppendJoin(string alias, SectionTypeEnum sectionType)
		{
			alias = alias.Length > 0 ? alias : m_mainAlias;

			string join;
			string sectionAlias = GetSectionAlias(alias, sectionType);

			if (sectionType == SectionTypeEnum.System)
			{
				// Joined to the FROM table, an inner join is used, or a RIGHT join when aggregates
				// are present, so no instance row is dropped; other sections use LEFT joins.
				join = string.Format(
					"{0}JOIN [dbo].[dv{1}_instances] {2} WITH(NOLOCK) ON {3}.[InstanceID] = {2}.[InstanceID]",
					alias == FromTableAlias ? m_hasAggregate ? "RIGHT " : string.Empty : "LEFT ",
					SearchArchived ? "view" : "sys",
					sectionAlias,
					alias);
			}
			else if (sectionType == SectionTypeEnum.SystemDate)
			{
				join = string.Format(
					"{0}JOIN [dbo].[dvsys_instances_date] {1} WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]",
					alias == FromTableAlias ? string.Empty : "LEFT ",
					sectionAlias,
					alias);
			}
			else if (sectionType == SectionTypeEnum.UserRead)
			{
				// The read-marks table always gets the fixed alias "tInstRead", so a second
				// UserRead join in one builder would repeat that alias.
				join = string.Format(
						"LEFT JOIN [dbo].[dvsys_instances_read] {0} WITH(NOLOCK) ON {0}.[InstanceID] = {1}.[InstanceID]",
						"tInstRead",
						IsMainSystemTable(alias) ? FromTableAlias : GetSectionAlias(alias, SectionTypeEnum.System));

				join += string.Format("{0}LEFT JOIN [dbo].[dvsys_users] {1} WITH(NOLOCK) ON {1}.[UserID] = {2}.[UserID]",
					 Environment.NewLine,
					sectionAlias,
					"tInstRead");
			}
			else if(sectionType == SectionTypeEnum.Topics)
			{
				join = string.Format(
								"LEFT JOIN [dbo].[dvsys_topics] {0} WITH(NOLOCK) ON {0}.[ID] = {1}.[TopicID]",
								sectionAlias,
								IsMainSystemTable(alias) ? FromTableAlias : GetSectionAlias(alias, SectionTypeEnum.System));
			}
			else
			{
				JoinSection section = m_sections[alias];
				string tableName = string.Empty;

				if (!string.IsNullOrEmpty(section.TableName))
				{
					tableName = section.TableName;
				}
				else
				{
					Guid sectionID = section.ID;

					// A multi-row section multiplies result rows per instance, so the caller is
					// told duplicates can occur.
					if (HasMultipleRowsPerInstance(sectionID))
					{
						m_hasDuplicates = true;
					}

					tableName = string.Format("dv{0}_{1}", SearchArchived ? "view" : "table", sectionID.ToString("B").ToUpper());
				}

				join = string.Format(
					"LEFT JOIN [dbo].[{0}] {1} WITH(NOLOCK) ON {2}.[{3}] = {1}.[{4}]",
					tableName,
					sectionAlias,
					(section.JoinWith == null || section.JoinWith.Length == 0) ? m_mainAlias : section.JoinWith,
					section.WithField,
					section.SectionField);
			}

			m_scriptBuilder.AppendLine(join);
			// Adding an alias already in the map throws, so callers check ContainsKey before
			// calling.
			m_joins.Add(sectionAlias, null);
		}

		/// <summary>
		/// Проверяет, использует ли условие поиска агрегированные критерии.
		/// Например, для запросов Responsible.Dept.Name = 'offShoreDev', то условие err_task._COLUMNMAP.ResponsibleID
		/// является агрегируемым и для получения корректных результатов поиска данные записи должны быть сгруппированы
		/// по ID строки err_task.
		/// </summary>
		/// <param name="conditionGroup">Условие поиска.</param>
		/// <returns>Есть ли в иерархии условий аггрегируемые критерии.</returns>
		private bool HasAggregate(ConditionGroup conditionGroup)
		{
			bool hasAggregate = false;

			if (conditionGroup != null)
			{
				if (conditionGroup.Conditions.Count > 0)
				{
					foreach (Condition cond in conditionGroup.Conditions)
					{
						if (cond != null && cond.ConditionAggregate != null && cond.ConditionAggregate.Function != null && cond.ConditionAggregate.Function.Length > 0 && GetSectionAlias(cond.SectionName, SectionTypeEnum.Regular) == m_mainAlias)
						{
							hasAggregate = true;
							break;
						}
					}
				}
				else
				{
					if (conditionGroup.ConditionGroups.Count > 0)
					{
						foreach (ConditionGroup condGroup in conditionGroup.ConditionGroups)
						{
							// Nested groups are checked only when a group holds no direct
							// conditions.
							hasAggregate = HasAggregate(condGroup);
							if (hasAggregate)
							{
								break;
							}
						}
					}
				}
			}

			return hasAggregate;
		}

		private bool HasMultipleRowsPerInstance(Guid sectionID)
		{
			CardSection section = m_cardDefs.GetSection(sectionID);

			if (section == null)
				return false;

			return (section.SectionType != SectionType.Struct);
		}
		#endregion
		#region Свойства / Private

		/// <summary>
		/// Идентификатор главной секции.
		/// </summary>
		private Guid m_mainSectionID;

		/// <summary>
		/// Идентификатор секции, из которой делается выборка.
		/// </summary>
		private Guid m_fromSectionID;

		/// <summary>
		/// Имя таблицы, из которой делается выборка.
		/// </summary>
		private string m_fromTable;

		/// <summary>
		/// Псевдоним основной секции.
		/// </summary>
		private string m_mainAlias;

		/// <summary>
		/// Псевдоним секции, из которой делается выборка.
		/// </summary>
		private string m_fromAlias;

		/// <summary>
		/// Указывает, присутствуют ли в данных  агрегированные поля.
		/// </summary>
		private bool m_hasAggregate;

		/// <summary>
		/// Количество агрегатов в запросе.
		/// </summary>
		private int m_aggregateCount;

		/// <summary>
		/// Секции, которые необходимо подключить в верхнее представление.
		/// </summary>
		private Dictionary<string, JoinSection> m_sections;

		/// <summary>
		/// Присоединенные секции.
		/// </summary>
		private Dictionary<string, string> m_joins;

		/// <summary>
		/// Секции, требующие проверки не удалены ли они относительно главной.
		/// </summary>
		private Dictionary<Guid, string> m_checkInstDeleted;

		/// <summary>
		/// Описатель JOIN'а.
		/// </summary>
		private StringBuilder m_scriptBuilder;

		/// <summary>
		/// Описатель карточки.
		/// </summary>
		private IMetadataProvider m_cardDefs;

		/// <summary>
		/// Показывает, нужно ли инициализировать оператор FROM. 
		/// </summary>
		/// <remarks>Инициализация необходима для подзапросов.</remarks>
		private bool m_fromClauseInited;
		
		/// <summary>
		/// Показывает, что данные из секции, которая подключается через JOIN, могут дублироваться.
		/// </summary>
		private bool m_hasDuplicates;
		
		/// <summary>
		/// Включён ли поиск в архивном хранилище.
		/// </summary>
		public bool SearchArchived;

		/// <summary>
		/// Включён ли поиск по удалённым записям.
		/// </summary>
		public bool SearchDeleted;
		#endregion
	}
}
