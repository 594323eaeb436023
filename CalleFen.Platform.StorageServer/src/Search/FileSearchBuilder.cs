using System;

using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.StorageServer.Helpers;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Построитель поисковых запросов для поиска файлов.
	/// </summary>
	internal sealed class FileSearchBuilder : FtSearchBuilder
	{
		#region Постоянные

		/// <summary>
		/// Максимальная глубина ограничений на связанные карточки при поиске файлов.
		/// </summary>
		private const int FileLinkDepth = 4;

		/// <summary>
		/// Таблица, в которую файлы "складываются" для просмотра по связанным карточкам.
		/// </summary>
		private const string tableCards = "@Cards";

		/// <summary>
		/// Таблица связанных карточек.
		/// </summary>
		private const string tableLinkedCards = "@LinkedCards";

		#endregion

		#region Переменные

		/// <summary>
		/// Версия SQL-сервера, управляющего хранилищем.
		/// <para>RADA-197899</para>
		/// </summary>
		private int sqlVersion;

		/// <summary>
		/// Маска имени файла.
		/// </summary>
		private string fileMask;

		/// <summary>
		/// Дата создания после.
		/// </summary>
		private DateTime dateAfter;

		/// <summary>
		/// Дата создания до.
		/// </summary>
		private DateTime dateBefore;

		/// <summary>
		/// Минимальный размер.
		/// </summary>
		private int sizeMin;

		/// <summary>
		/// Максимальный размер.
		/// </summary>
		private int sizeMax;

		/// <summary>
		/// Флаг, указывающий, следует ли выполнять поиск в полнотекстовом индексе.
		/// </summary>
		public bool FulltextEnabled { get; set; }

		#endregion

		#region Конструкторы

		/// <summary>
		/// Инициализирует новый экземпляр построителя.
		/// </summary>
		/// <param name="baseParameters">Параметры базового объекта.</param>
		public FileSearchBuilder(DatabaseParameters baseParameters)
		{
			if (baseParameters == null)
				throw new ArgumentNullException("baseParameters");

			// The server version is read once, here, and later chooses how UpdateSearchResults
			// removes duplicates.
			sqlVersion = baseParameters.SqlVersion;
			FulltextEnabled = true;
		}

		#endregion

		#region Методы

		/// <summary>
		/// Формирует SQL-скрипт для поиска файлов по критериям.
		/// </summary>
		/// <param name="search">Условия поиска.</param>
		/// <returns>SQL-скрипт для поиска файлов.</returns>
		public string GetSqlScript(SearchQuery search)
		{
			string result = string.Empty;

			Init(search);

			// A script is built only when the query has file criteria; otherwise the empty string
			// is returned.
			if (search.HasFilesQuery(m_ftQuery, FulltextEnabled))
			{
				// Order matters. Direct owners are stored at Distance 0 before the link walk,
				// which reads Distance = @Step - 1, and the results step reads the filled
				// @LinkedCards.
				PopulateFileOwners();
				ResolveLinkedCards();
				UpdateSearchResults(search);

				result = m_builder.ToString();
			}

			return result;
		}

		/// <summary>
		/// Формирует SQL-скрипт для поиска файлов по критериям.
		/// </summary>
		/// <param name="fileSearch">Условия поиска.</param>
		/// <returns>SQL-скрипт для поиска файлов.</returns>
		public string GetSqlScript(FileSearchQuery fileSearch)
		{
			string result = string.Empty;

			if (fileSearch != null)
			{
				Init(fileSearch);

				if (m_searchArchived)
				{
					// В архиве могут быть записи, идентификаторы которых дублируются
					// с записями в основном хранилище - это не двойные файлы, см. RADA-181237 и RADA-181240.
					m_builder.Append("SELECT ");
					m_builder.AppendLine("[FileID], [SDID]");
					m_builder.AppendLine("FROM (");

					GenerateSearchStatement(false);
					m_builder.AppendLine();
					m_builder.AppendLine();
					m_builder.AppendLine("UNION ALL");
					m_builder.AppendLine();
					GenerateSearchStatement(true);

					m_builder.AppendLine();
					m_builder.AppendLine(") Files");
				}
				else
				{
					GenerateSearchStatement(false);
				}

				result = m_builder.ToString();
			}

			return result;
		}

		/// <summary>
		/// Имеются условия поиска по файлам.
		/// </summary>
		private bool HasFileConditions
		{
			get
			{
				// Excluding deleted files counts as a condition because it adds a Deleted filter.
				// So this is false only when deleted files are included and no other limit is set.
				return HasDataConditions ||
					   (fileMask.Length > 0) ||
					   (!m_searchDeleted) ||
					   (dateAfter != DateTime.MinValue) ||
					   (dateBefore != DateTime.MaxValue);
			}
		}

		/// <summary>
		/// Имеются условия поиска по данным.
		/// </summary>
		private bool HasDataConditions
		{
			get
			{
				// DefaultIntValue marks a size bound as unset, so it must not be used as a real
				// size.
				return (m_ftQuery.Length > 0) ||
					   (sizeMin != (int)UninitializedValues.DefaultIntValue) ||
					   (sizeMax != (int)UninitializedValues.DefaultIntValue);
			}
		}

		/// <summary>
		/// Устанавливает значения свойств таким образом, 
		/// чтобы они соответствовали условиям поиска.
		/// </summary>
		private void Init(FileSearchQuery fileSearch)
		{
			// All state is reset so one instance can build several scripts in turn.
			m_builder.Length = 0;
			m_hasLimit = false;
			// A plain file search always covers the archive tables as well.
			m_searchArchived = true;
			m_searchDeleted = false;
			m_ftQuery = TranslateFulltextQuery(fileSearch.FullTextFilter);
			fileMask = fileSearch.FileMask ?? string.Empty;
			dateAfter = fileSearch.CreatedAfter ?? DateTime.MinValue;
			dateBefore = fileSearch.CreatedBefore ?? DateTime.MaxValue;
			sizeMin = fileSearch.MinimumSize ?? (int)UninitializedValues.DefaultIntValue;
			sizeMax = fileSearch.MaximumSize ?? (int)UninitializedValues.DefaultIntValue;
		}

		/// <summary>
		/// Устанавливает значения свойств таким образом, 
		/// чтобы они соответствовали условиям поиска.
		/// </summary>
		private void Init(SearchQuery search)
		{
			m_builder.Length = 0;
			m_hasLimit = search.HasLimit;

			var definition = search.Definition;
			m_searchArchived = definition.IncludeArchived;

			m_searchDeleted = definition.IncludeDeleted;

			// A missing full-text definition is treated as CardsAndFiles for the scope check
			// below. m_ftQuery still stays empty, because it requires a non-null definition.
			FullTextSearchMode searchType = (definition.FullTextSearch != null) ? definition.FullTextSearch.Mode : FullTextSearchMode.CardsAndFiles;

			m_ftQuery =
				((FulltextEnabled) &&
				 (definition.FullTextSearch != null) &&
				 ((searchType == FullTextSearchMode.CardsAndFiles) ||
				  (searchType == FullTextSearchMode.Files)))
					? TranslateFulltextQuery(definition.FullTextSearch.QueryString)
					: string.Empty;

			// In Cards mode, and when the file scope is absent or disabled, all
			// file limits fall back to their "unset" values.
			if ((searchType != FullTextSearchMode.Cards) &&
				(definition.Scope != null) &&
				(definition.Scope.ScopeFiles != null) &&
				definition.Scope.FileEnabled)
			{
				ScopeFile scopeFiles = definition.Scope.ScopeFiles;

				fileMask = scopeFiles.Mask;

				// Start and end dates are used only when a date limit kind is chosen; otherwise
				// the bounds stay at MinValue and MaxValue, meaning no limit.
				bool processDate = (scopeFiles.DateLimit != FileDateLimit.None);
				dateAfter = (processDate && scopeFiles.StartDate.HasValue)
								? scopeFiles.StartDate.Value
								: DateTime.MinValue;

				dateBefore = (processDate && scopeFiles.EndDate.HasValue)
								 ? scopeFiles.EndDate.Value
								 : DateTime.MaxValue;

				sizeMin = scopeFiles.Min ?? (int)UninitializedValues.DefaultIntValue;
				sizeMax = scopeFiles.Max ?? (int)UninitializedValues.DefaultIntValue;
			}
			else
			{
				fileMask = string.Empty;
				dateAfter = DateTime.MinValue;
				dateBefore = DateTime.MaxValue;
				sizeMin = (int)UninitializedValues.DefaultIntValue;
				sizeMax = (int)UninitializedValues.DefaultIntValue;
			}
		}

		/// <summary>
		/// Заполняет таблицы инстанций владельцев файлов.
		/// </summary>
		private void PopulateFileOwners()
		{
			// @LinkedCards holds card IDs with their link distance from the file, 0 being the
			// direct owner. The same card may appear more than once.
			m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier, Distance int)", tableLinkedCards);
			m_builder.AppendLine();
			m_builder.AppendLine();

			FetchFileOwners(false);

			if (m_searchArchived)
				FetchFileOwners(true);
		}

		/// <summary>
		/// Добавляет владельцев указанных файлов в таблицу.
		/// </summary>
		private void FetchFileOwners(bool archive)
		{
			m_builder.AppendFormat("INSERT {0} (InstanceID, Distance)", tableLinkedCards);
			m_builder.AppendLine();

			m_builder.AppendFormat("SELECT {0}.[OwnerCardID], 0", "tFiles");
			m_builder.AppendLine();

			m_builder.AppendFormat("FROM [dbo].[dvsys_files{0}] {1} WITH(NOLOCK)", archive ? "_archive" : string.Empty, "tFiles");
			m_builder.AppendLine();

			// Binaries are joined only for content or size filters. It is a LEFT JOIN, so files
			// without a binary row are still read.
			if (HasDataConditions)
			{
				m_builder.AppendFormat("LEFT JOIN [dbo].[dvsys_binaries{0}] {1} WITH(NOLOCK) ON {1}.[ID] = {2}.[BinaryID]",
									   archive ? "_archive" : string.Empty, "tBin", "tFiles");
				m_builder.AppendLine();
			}

			bool appendAnd = false;
			// WHERE is always written because the owner check below is always added.
			m_builder.Append("WHERE ");

			if (HasFileConditions)
			{
				GenerateWhereClause();
				appendAnd = true;
			}

			if (appendAnd)
				m_builder.Append(" AND ");

			// Files with no owner are excluded: a NULL owner is mapped to the empty GUID and then
			// fails the <> test.
			m_builder.AppendFormat("ISNULL({0}.[OwnerCardID], '{1}') <> '{1}'", "tFiles", Guid.Empty.ToString("D").ToUpper());
			m_builder.AppendLine();
			m_builder.AppendLine();
		}

		/// <summary>
		/// Разрешает цепочки зависимыми карточек.
		/// </summary>
		private void ResolveLinkedCards()
		{
			m_builder.AppendLine("DECLARE @Step int");
			m_builder.AppendLine("SET @Step = 0");
			m_builder.AppendLine();

			// The loop runs while the previous INSERT added rows, and for at most FileLinkDepth
			// (4) steps, so cards up to distance 4 are reached.
			m_builder.AppendFormat("WHILE (@@ROWCOUNT > 0) AND (@Step + 1 <= {0}) BEGIN", FileLinkDepth);
			m_builder.AppendLine();

			m_builder.AppendLine("SELECT @Step = @Step + 1");
			m_builder.AppendLine();

			m_builder.AppendFormat("INSERT {0} (InstanceID, Distance)", tableLinkedCards);
			m_builder.AppendLine();

			// Each step goes from the destination card to the source card over Hard links,
			// expanding only the cards added in the previous step.
			m_builder.AppendLine("SELECT tLinks.[SourceCardID], @Step");
			m_builder.AppendLine("FROM [dbo].[dvsys_links] tLinks WITH(ROWLOCK)");
			m_builder.AppendFormat("JOIN {0} tCards ON tCards.[InstanceID] = tLinks.[DestinationCardID]", tableLinkedCards);
			m_builder.AppendLine();
			m_builder.AppendLine("WHERE (tCards.[Distance] = @Step - 1)");
			m_builder.AppendFormat("AND tLinks.[Type] = {0}", (int)LinkType.Hard);
			m_builder.AppendLine();

			m_builder.AppendLine("END");
			m_builder.AppendLine();
		}

		/// <summary>
		/// Обновляет результаты FT-поиска.
		/// </summary>
		private void UpdateSearchResults(SearchQuery search)
		{
			m_builder.AppendFormat("DECLARE {0} TABLE(InstanceID uniqueidentifier);", tableCards);
			m_builder.AppendLine();
			m_builder.AppendLine();

			// ROW_NUMBER minus RANK is zero only for the first row of each InstanceID. For IDs A,
			// A, B the row numbers are 1, 2, 3 and the ranks 1, 1, 3, so rows 1 and 3 are kept.
			// Below version 9, DISTINCT is used instead.
			if (sqlVersion >= 9)
			{
				// Дедуплицируем результаты - записи могут дублироваться
				m_builder.AppendLine("WITH DataRank AS (");
				m_builder.AppendLine("SELECT InstanceID");
				m_builder.AppendLine(",ROW_NUMBER() OVER (ORDER BY InstanceID) [RowNumber]");
				m_builder.AppendLine(",RANK() OVER (ORDER BY InstanceID) [Rank]");
				m_builder.AppendFormat("FROM {0}", tableLinkedCards);
				m_builder.AppendLine();
				m_builder.AppendLine(")");

				m_builder.AppendFormat("INSERT {0} (InstanceID)", tableCards);
				m_builder.AppendLine();
				m_builder.AppendLine("SELECT InstanceID");
				m_builder.AppendLine("FROM DataRank tRank");
				m_builder.AppendLine("WHERE (tRank.[RowNumber] - tRank.[Rank]) = 0");
				m_builder.AppendLine();
			}
			else
			{
				m_builder.AppendFormat("INSERT {0} (InstanceID)", tableCards);
				m_builder.AppendLine();
				m_builder.AppendLine("SELECT DISTINCT InstanceID");
				m_builder.AppendFormat("FROM {0}", tableLinkedCards);
				m_builder.AppendLine();
				m_builder.AppendLine();
			}

			// DISTINCT is not needed because @Cards is already free of duplicates. In insert mode
			// the instances join supplies SDID.
			GenerateHeader("tCards", !m_hasLimit, false);

			m_builder.AppendFormat("FROM {0} tCards", tableCards);
			m_builder.AppendLine();

			if (m_hasLimit)
			{
				m_builder.AppendFormat("JOIN [dbo].[#dvsys_search] {0} ON {1}.[InstanceID] = {0}.[InstanceID]",
									   "tSearch", "tCards");
				m_builder.AppendLine();
			}
			else
			{
				m_builder.AppendFormat("JOIN [dbo].[dvsys_instances] {0} WITH(NOLOCK) ON {1}.[InstanceID] = {0}.[InstanceID]",
					"tInst", "tCards");
				m_builder.AppendLine();

				// An explicit card type list replaces the rule that excludes non-searchable card types.
				if (search.CardTypeScope.Count > 0)
				{
					// найдем карточки с нужными нам типами карточек:
					m_builder.AppendFormat("WHERE {0}.[CardTypeID] IN (", "tInst");
					SearchQuery.SerializeGuids(m_builder, search.CardTypeScope);
					m_builder.AppendLine(")");
				}
				else
				{
					m_builder.AppendFormat("JOIN [dbo].[dvsys_carddefs] {0} ON {1}.[CardTypeID] = {0}.[CardTypeID]", "tCardDefs", "tInst");
					m_builder.AppendLine();
					m_builder.AppendFormat("WHERE ISNULL({0}.[Options], 0) & {1} = 0", "tCardDefs", (int)CardFlags.NonSearchable);
					m_builder.AppendLine();
				}

				// AND is valid here because both branches above have already written a WHERE.
				if (!m_searchDeleted)
				{
					m_builder.AppendFormat("AND ISNULL({0}.[Deleted], 0) = 0", "tInst");
					m_builder.AppendLine();
				}
			}

			m_builder.AppendLine();
		}

		/// <summary>
		/// Формирует базовую часть SQL-запроса для поиска файлов.
		/// </summary>
		private void GenerateSearchStatement(bool archive)
		{
			m_builder.Append("SELECT ");
			m_builder.AppendFormat("{0}.[FileID], {0}.[SDID]", "tFiles");
			m_builder.AppendLine();
			m_builder.AppendFormat("FROM [dbo].[dvsys_files{0}] {1} WITH(NOLOCK)",
								   archive ? "_archive" : string.Empty, "tFiles");
			m_builder.AppendLine();

			if (HasDataConditions)
			{
				m_builder.AppendFormat("LEFT JOIN [dbo].[dvsys_binaries{0}] {1} WITH(NOLOCK) ON {1}.[ID] = {2}.[BinaryID]",
									   archive ? "_archive" : string.Empty, "tBin", "tFiles");
				m_builder.AppendLine();
			}

			if (HasFileConditions)
			{
				m_builder.Append("WHERE ");
				GenerateWhereClause();
			}
		}

		/// <summary>
		/// Генерирует условия на файлы.
		/// </summary>
		private void GenerateWhereClause()
		{
			bool appendAnd = false;

			if (fileMask.Length > 0)
			{
				// The mask's single quotes are doubled for the SQL literal. The pattern is built
				// by the database function, with # as the escape character.
				m_builder.AppendFormat("{0}.[Name] LIKE [dbo].[dvfn_search_get_pattern]('{1}', 0, '#') ESCAPE '#'",
									   "tFiles", fileMask.Replace("'", "''"));
				appendAnd = true;
			}

			if (m_ftQuery.Length > 0)
			{
				if (appendAnd)
					m_builder.AppendLine(" AND");

				// A match in either Data or StreamData is enough.
				m_builder.AppendFormat("(CONTAINS({0}.[Data], '{1}')", "tBin", m_ftQuery);
				m_builder.AppendLine();
				m_builder.AppendLine("OR");

				m_builder.AppendFormat("CONTAINS({0}.[StreamData], '{1}')", "tBin", m_ftQuery);

				m_builder.Append(")");
				appendAnd = true;
			}

			if (!m_searchDeleted)
			{
				if (appendAnd)
					m_builder.AppendLine(" AND");

				m_builder.AppendFormat("ISNULL({0}.[Deleted], 0) = 0", "tFiles");

				appendAnd = true;
			}

			if (dateAfter != DateTime.MinValue || dateBefore != DateTime.MaxValue)
			{
				if (appendAnd)
					m_builder.AppendLine(" AND");

				ProcessDateLimit();

				appendAnd = true;
			}

			if (sizeMin != (int)UninitializedValues.DefaultIntValue ||
				sizeMax != (int)UninitializedValues.DefaultIntValue)
			{
				if (appendAnd)
					m_builder.AppendLine(" AND");

				ProcessSizeLimit();

				appendAnd = true;
			}

			m_builder.AppendLine();
		}

		/// <summary>
		/// Обрабатывает условия на ограничения по дате создания файла.
		/// </summary>
		private void ProcessDateLimit()
		{
			// When both bounds are set, BETWEEN includes both ends. A single bound is strict: > or
			// <.
			if (dateAfter != DateTime.MinValue && dateBefore != DateTime.MaxValue)
				m_builder.AppendFormat("{0}.[LastChanged] BETWEEN {1} AND {2}", "tFiles",
									   dateAfter.ToSqlDateTime(),
									   dateBefore.ToSqlDateTime());
			else if (dateAfter != DateTime.MinValue)
				m_builder.AppendFormat("{0}.[LastChanged] > {1}", "tFiles", dateAfter.ToSqlDateTime());
			else
				m_builder.AppendFormat("{0}.[LastChanged] < {1}", "tFiles", dateBefore.ToSqlDateTime());
		}


		/// <summary>
		/// Обрабатывает условия на ограничения по объему файла.
		/// </summary>
		private void ProcessSizeLimit()
		{
			// Same rule as dates: with both bounds the range is inclusive, with one bound it is
			// strict. Only DATALENGTH of Data is measured.
			if (sizeMin != (int)UninitializedValues.DefaultIntValue &&
				sizeMax != (int)UninitializedValues.DefaultIntValue)
				m_builder.AppendFormat("DATALENGTH({0}.[Data]) BETWEEN {1} AND {2}", "tBin", sizeMin, sizeMax);
			else if (sizeMin != (int)UninitializedValues.DefaultIntValue)
				m_builder.AppendFormat("DATALENGTH({0}.[Data]) > {1}", "tBin", sizeMin);
			else
				m_builder.AppendFormat("DATALENGTH({0}.[Data]) < {1}", "tBin", sizeMax);
		}

		#endregion
	}
}
