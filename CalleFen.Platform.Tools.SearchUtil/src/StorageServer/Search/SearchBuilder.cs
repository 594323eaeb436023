using System;
using System.Collections.Generic;
using System.Text;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.Data;
using CalleFen.Platform.Tools;
using System.Data.SqlClient;
using CalleFen.Platform.Data.Metadata.SearchModel;
using System.Xml;
using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.StorageServer.Constants;


namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Построитель запроса на поиск
	/// </summary>
	internal sealed class SearchBuilder
	{
		#region MEMBERS

		/// <summary>
		/// Shared script buffer; every GetSqlScript overload clears it first, so one instance must
		/// not build two scripts at once.
		/// </summary>
		private StringBuilder m_builder;

		private InstanceSearchBuilder m_instanceBuilder;
		private CardFtSearchBuilder m_cardFtBuilder;
		private FileSearchBuilder m_fileSearchBuilder;
		private AttrSearchBuilder m_attrSearchBuilder;

		private ResultsValidator m_resultsValidator;
		private ResultsExpander m_resultsExpander;

		public bool ForPreview;

		private bool m_fulltextEnabled;
		private bool m_useInflection;

		private int m_topNumber = 0;

		DatabaseParameters m_base;

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Создает построитель запроса на поиск
		/// </summary>
		/// <param name="baseParams">Параметры подключения</param>
		public SearchBuilder(DatabaseParameters baseParams)
		{
			ForPreview = false;
			m_topNumber = 0;
			m_fulltextEnabled = true;
			m_useInflection = true;

			m_base = baseParams;

			m_builder = new StringBuilder();

			m_instanceBuilder = new InstanceSearchBuilder();
			m_cardFtBuilder = new CardFtSearchBuilder();
			m_fileSearchBuilder = new FileSearchBuilder(baseParams);
			m_attrSearchBuilder = new AttrSearchBuilder(baseParams);
			m_resultsValidator = new ResultsValidator();
			m_resultsExpander = new ResultsExpander();
		}
		#endregion

		public int TopNumber
		{
			get { return m_topNumber; }
			set
			{
				// Zero or a negative value means no limit and is stored as 0 in this builder and
				// in every sub-builder, so they always agree.
				if (value > 0)
				{
					m_topNumber = value;

					m_instanceBuilder.TopNumber = value;
					m_cardFtBuilder.TopNumber = value;
					m_fileSearchBuilder.TopNumber = value;
					m_attrSearchBuilder.TopNumber = value;
					m_resultsExpander.TopNumber = value;
				}
				else
				{
					m_topNumber = 0;

					m_instanceBuilder.TopNumber = 0;
					m_cardFtBuilder.TopNumber = 0;
					m_fileSearchBuilder.TopNumber = 0;
					m_attrSearchBuilder.TopNumber = 0;
					m_resultsExpander.TopNumber = 0;
				}
			}
		}

		public bool FulltextEnabled
		{
			get { return m_fulltextEnabled; }
			set
			{
				m_fulltextEnabled = value;
				m_instanceBuilder.FulltextEnabled = value;
				m_fileSearchBuilder.FulltextEnabled = value;
			}
		}

		public bool UseInflection
		{
			get { return m_useInflection; }
			set
			{
				m_useInflection = value;
				m_cardFtBuilder.UseInflection = value;
				m_fileSearchBuilder.UseInflection = value;
			}
		}

		/// <summary>
		/// Возвращает скрипт создания временной таблицы
		/// </summary>
		public string GetInitScript()
		{
			return SqlResources.GetStatements("CREATE_SEARCH_TABLE");
		}

		/// <summary>
		/// Генерирует и возвращает скрипт запроса из переданной строки 
		/// </summary>
		/// <param name="query">Строка запроса</param>
		public SearchImpl GetSqlScript(string query)
		{
			CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery l_Search = new CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery();
			// MaxLimit is set before Load, so a limit in the XML can replace the builder's own
			// limit.
			if (m_topNumber > 0)
				l_Search.MaxLimit = m_topNumber;
			using (System.IO.StringReader reader = new System.IO.StringReader(query))
			{
				using (XmlReader xmlReader = XmlReader.Create(reader))
				{
					l_Search.Load(xmlReader);
				}
			}
			return GetSqlScript(l_Search);
		}

		/// <summary>
		/// Генерирует скрипт запроса из переданного объекта запроса
		/// </summary>
		/// <param name="query">Объект запроса</param>
		/// <returns>Скрипт запроса</returns>
		public SearchImpl GetSqlScript(CalleFen.Platform.Data.Metadata.SearchModel.SearchQuery query)
		{
			// Очищаем строкой - постройтель скриптов общего назначения
			m_builder.Length = 0;

			List<SearchCommand> cmds = new List<SearchCommand>();

			// Создаем объет запроса
			SearchQuery search = new SearchQuery(query, ForPreview, m_base);
			// Построитель скриптов
			string subScript = m_instanceBuilder.GetSqlScript(search);

			// Если есть скоуп - необходимо выполнить этот скрипт сразу
			if (subScript.Length > 0)
			{
				// HasLimit marks that the temp table already holds a restricted set (folder or
				// card scope), so later steps must narrow it rather than add to it.
				search.HasLimit = true;
				m_builder.Append(subScript);
			}

			subScript = m_fileSearchBuilder.GetSqlScript(search);
			if (m_fulltextEnabled)
				subScript += m_cardFtBuilder.GetSqlScript(search);

			// Если есть скрипт, и после выполнения - нужно ограничить результаты
			if (subScript.Length > 0)
			{
				m_builder.Append(subScript);
				// Each later step marks its matches with Enabled; ProcessLimit then keeps only the
				// marked rows, which intersects the results with the scope.
				if (search.HasLimit)
					ProcessLimit();
				// With And the attribute step narrows the rows of the file and full-text steps,
				// as it narrows a scope.
				else if (search.Definition.CombineResults == SearchCombineResults.And)
					search.HasLimit = true;
			}

			bool needsLimit2 = search.HasLimit;

			subScript = m_attrSearchBuilder.GetSqlScript(search);
			if (subScript.Length > 0)
			{
				m_builder.Append(subScript);
				if (needsLimit2)
					ProcessLimit();
			}


			// Проверяем результаты по наличию - типам и множественным свойствам
			m_builder.Append(m_resultsValidator.GetSqlScript(search));

			// Заполняем другие свойства
			subScript = m_resultsExpander.GetSqlScript(search);
			m_builder.Append(subScript);


			// SDID is filled only when it is needed: for the deleted-card check, or when deleted
			// cards are kept in the results.
			if (search.HasLimit || search.IncludeDeleted)
				FetchSdids(search);
		

			// Если нужен limit, но карточки удаленны - 
			// строим sdid, и удаляем лишние карточки
			if (search.HasLimit && !search.IncludeDeleted)
				DropDeleted(search);

			// Проверяем на дубликаты
			DropDuplicates();

			// Генерируем команды с параметрами
			if (m_builder.Length > 0)
				AppendScript(cmds, search.ParamBuilder, true);

			// Генерируем скрипт для превью
			if (this.ForPreview)
			{
				GeneratePreviewScript(search);
				// The preview SELECT runs as a separate command after the search script, reading
				// the temp table that script filled.
				AppendScript(cmds, null);
			}
			return new SearchImpl(cmds);
		}

		public SearchImpl GetSqlScript(SectionQuery query, Guid sectionTypeID, Guid instanceID)
		{
			m_builder.Length = 0;
			List<SearchCommand> cmds = new List<SearchCommand>();

			// Создаем билдера параметров
			SearchParamBuilder paramBuilder = new SearchParamBuilder(m_base, ForPreview);

			m_builder.Append(m_attrSearchBuilder.GetSqlScript(paramBuilder, query, sectionTypeID, instanceID));

			AppendScript(cmds, paramBuilder, true);

			return new SearchImpl(cmds);
		}

		public SearchCommand GetSqlScript(SectionQuery query, string tableName, string sortColumn)
		{
			m_builder.Length = 0;
			SearchParamBuilder paramBuilder = new SearchParamBuilder(m_base, ForPreview);
			string cmdText = m_attrSearchBuilder.GetSqlScript(paramBuilder, query, tableName, sortColumn);
			return new SearchCommand(cmdText, paramBuilder.Parameters.Values);
		}

		/// <summary>
		/// Создает команду выполнения поиска
		/// </summary>
		/// <param name="paramBuilder">Построитель параметров</param>
		/// <param name="checkCount">Значение, определяющее, нужно ли проверять наличие результатов</param>
		private SearchCommand CreateSearchCommand(SearchParamBuilder paramBuilder, bool checkCount)
		{
			// Проверяем, что нет превью
			if (!ForPreview)
			{
				// Если нужно - выводим информацию о наличии карточек по условию
				if (checkCount)
				{
					// The last result set of the command is 1 if any row was found and 0
					// otherwise, so the caller can stop before running the next command.
					m_builder.AppendLine("SELECT CASE WHEN EXISTS" +
						"(SELECT [InstanceID] FROM [dbo].[#dvsys_search]) THEN 1 ELSE 0 END");
					m_builder.AppendLine();
				}
			}
				
			return new SearchCommand(m_builder.ToString(), paramBuilder == null ? null : paramBuilder.Parameters.Values);
		}

		/// <summary>
		/// Сбрасывает текущие строки в команду запроса и очищает построитель строк
		/// </summary>
		/// <param name="cmds">Список текущих команд запроса</param>
		/// <param name="paramBuilder">Построитель параметров</param>
		private void AppendScript(List<SearchCommand> cmds, SearchParamBuilder paramBuilder)
		{
			AppendScript(cmds, paramBuilder, false);
		}

		/// <summary>
		/// Сбрасывает текущие строки в команду запроса и очищает построитель строк
		/// </summary>
		/// <param name="cmds">Список текущих команд запроса</param>
		/// <param name="paramBuilder">Построитель параметров</param>
		/// <param name="checkCount">Значение, определяющее,
		/// нужно ли проверять кол-во результатов перед запуском команды</param>
		private void AppendScript(List<SearchCommand> cmds, SearchParamBuilder paramBuilder, bool checkCount)
		{
			// The parameter builder is reset after each command, so the next command starts with
			// an empty parameter set.
			cmds.Add(CreateSearchCommand(paramBuilder, checkCount));

			if (paramBuilder != null)
				paramBuilder.Reset();
			m_builder.Length = 0;
		}

		/// <summary>
		/// Оставляет в результатах только отмеченные записи и сбрасывает отметки
		/// </summary>
		private void ProcessLimit()
        {
			// NULL Enabled counts as unmarked, so rows that no step marked are deleted as well.
			m_builder.AppendLine("DELETE [dbo].[#dvsys_search] " +
				"WHERE ISNULL([Enabled], 0) = 0");
			m_builder.AppendLine();

			// The marks are cleared so the next step starts marking from zero.
			m_builder.AppendLine("UPDATE [dbo].[#dvsys_search] SET [Enabled] = 0");
			m_builder.AppendLine();
		}

		/// <summary>
		/// Выбирает SDID для найденных записей
		/// </summary>
		private void FetchSdids(SearchQuery search)
		{
			m_builder.AppendLine();
			m_builder.AppendLine("UPDATE [dbo].[#dvsys_search]");
			// The join uses the archive view when IncludeArchived is set, so archived cards also
			// get an SDID.
			m_builder.AppendFormat("SET [SDID] = {0}.[SDID]", "tInst");
			m_builder.AppendLine();
			m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0}",
				"tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} " +
				"ON {2}.[InstanceID] = {1}.[InstanceID]",
				search.IncludeArchived ? "view" : "sys",
				"tInst",
				"tSearch");
			m_builder.AppendLine();
			// Only rows with no SDID are updated, so an SDID that is already set stays as it is.
			m_builder.AppendFormat("WHERE {0}.[SDID] IS NULL",
				"tSearch");
			m_builder.AppendLine();
		}

		/// <summary>
		/// Удаляет из результатов удаленные карточки
		/// </summary>
		private void DropDeleted(SearchQuery search)
		{
			m_builder.AppendLine();
			m_builder.AppendFormat("DELETE {0}", "tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0}", "tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} " +
				"ON {2}.[InstanceID] = {1}.[InstanceID]",
				search.IncludeArchived ? "view" : "sys",
				"tInst",
				"tSearch");
			m_builder.AppendLine();
			m_builder.AppendFormat("WHERE ISNULL({0}.[Deleted], 0) = 1", "tInst");
			m_builder.AppendLine();
		}

		/// <summary>
		/// Удаляет дубликаты из результатов
		/// </summary>
		private void DropDuplicates()
		{
			m_builder.AppendLine();
			// The distinct copies are added with Enabled = 1; the old rows (Enabled 0 or NULL) are
			// then deleted, so one row per InstanceID/SDID pair is left. This relies on every
			// earlier step having reset Enabled to 0.
			m_builder.AppendLine("INSERT [dbo].[#dvsys_search] ([InstanceID], [SDID], [Enabled])");
			m_builder.Append("SELECT DISTINCT ");
			m_builder.AppendLine("[InstanceID], [SDID], 1");
			m_builder.AppendLine("FROM [dbo].[#dvsys_search]");
			m_builder.AppendLine();

			m_builder.AppendLine("DELETE [dbo].[#dvsys_search] " +
				"WHERE ISNULL([Enabled], 0) = 0");
			m_builder.AppendLine();

			m_builder.AppendLine("UPDATE [dbo].[#dvsys_search] SET [Enabled] = 0");
		}
		/// <summary>
		/// Генерирует скрипт для превью
		/// </summary>
		/// <param name="search">Объект запроса</param>
		private void GeneratePreviewScript(SearchQuery search)
		{
			m_builder.AppendFormat("SELECT ");

			// A Limit of 0 or less puts no TOP clause in the preview.
			if (search.Definition.Limit > 0)
			{
				m_builder.AppendFormat("TOP {0} ", search.Definition.Limit);
			}
			// Выбираем InstanceID для работы на клиенте

			m_builder.AppendFormat("{0}.[InstanceID], {0}.[Description], {1}.[Alias]",
				"tInst", "tCardDefs");

			m_builder.AppendLine();

			// NOLOCK on the reads lets the preview run without waiting on locks, but it may see
			// uncommitted rows.
			m_builder.AppendFormat("FROM [dbo].[#dvsys_search] {0} WITH(NOLOCK)",
				"tSearch");
			m_builder.AppendLine();

			m_builder.AppendFormat("JOIN [dbo].[dv{0}_instances] {1} " +
				"WITH(NOLOCK) ON {2}.[InstanceID] = {1}.[InstanceID]",
				search.IncludeArchived ? "view" : "sys",
				"tInst",
				"tSearch");
			m_builder.AppendLine();

			m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} WITH(NOLOCK) " +
				"ON {1}.[CardTypeID] = {0}.[CardTypeID]",
				"tCardDefs", "tInst");
			m_builder.AppendLine();
		}
	}
}
