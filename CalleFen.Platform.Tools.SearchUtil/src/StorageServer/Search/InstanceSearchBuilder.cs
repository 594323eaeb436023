using System;
using System.Text;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Построитель запроса на поиск по экземплярам
	/// </summary>
	internal sealed class InstanceSearchBuilder
	{
		#region MEMBERS

		private StringBuilder m_scriptBuilder;

		private bool m_checkDuplicates;

		#endregion

		#region PROPERTIES

		public bool FulltextEnabled;
		public int TopNumber;
		public bool CheckDuplicates
		{
			get { return m_checkDuplicates; }
		}
		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Создает построитель запроса
		/// </summary>
		public InstanceSearchBuilder()
		{
			m_scriptBuilder = new StringBuilder();
			m_checkDuplicates = false;

			FulltextEnabled = true;
			TopNumber = 0;
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Синхронно генерирует скрипт ограничения запроса
		/// </summary>
		/// <param name="search">Объект запроса</param>
		public string GetSqlScript(SearchQuery search)
		{
			// Инициализируем параметры генерации
			Init(search);

            // Скоуп по папкам и карточкам
			if (search.Definition.Scope != null)
			{
				TranslateFolderScope(search.Definition.Scope);
				TranslateCardScope(search.Definition.Scope);
			}

			// Возвращаем сгенерированный скрипт
			return m_scriptBuilder.ToString();
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// Инициализирует переменные, необходимые для генерации скриптов
		/// </summary>
		/// <param name="search">Объект запроса</param>
		private void Init(SearchQuery search)
		{
			m_scriptBuilder.Length = 0;
			m_checkDuplicates = false;
		}


		/// <summary>
		/// Генерирует скрипт по позиции запроса - карточке
		/// </summary>
		/// <remarks>Скрипт вставляет результаты поиска во временную таблицу</remarks>
		/// <param name="cardScope">Позиция на странице - карточка</param>
		private void TranslateCardScope(CalleFen.Platform.Data.Metadata.SearchModel.Scope cardScope)
		{
			// Card IDs that are an empty Guid are skipped. If all of them are skipped after folder
			// script was written, the result is "NOT IN ()", which is not valid SQL.
			if (cardScope == null || cardScope.ScopeCard.Count == 0 || !cardScope.CardEnabled) return;

			// If folder results were inserted, the card list works as a filter; if not, the cards
			// themselves are inserted as the results.
			bool deleteNeeded = m_scriptBuilder.Length > 0;

			System.Collections.Generic.List<Guid> complieId = new System.Collections.Generic.List<Guid>();

			foreach (CalleFen.Platform.Data.Metadata.SearchModel.ScopeCard card in cardScope.ScopeCard)
				if (card.CardId != new Guid())
					complieId.Add(card.CardId);

			if (deleteNeeded)
			{
				m_scriptBuilder.AppendLine("DELETE FROM [dbo].[#dvsys_search]");
				m_scriptBuilder.AppendLine("WHERE [InstanceID] NOT IN (");
			}

			// The name is misleading: this is true once an item has been written, and it is used
			// to put commas between IDs.
			bool first = false;

			foreach (Guid cardId in complieId)
			{
				if (deleteNeeded)
				{
					if (first)
						m_scriptBuilder.Append(", ");

					m_scriptBuilder.AppendFormat("'{0:D}'", cardId);
					first = true;
				}
				else
				{
					// Вставляем InstanceID документа
					m_scriptBuilder.AppendLine("INSERT [dbo].[#dvsys_search] ([InstanceID])");
					m_scriptBuilder.AppendFormat("VALUES('{0:D}')", cardId);
					m_scriptBuilder.AppendLine();
					m_scriptBuilder.AppendLine();
				}
			}

			if (deleteNeeded)
			{
				m_scriptBuilder.AppendLine(")");
				m_scriptBuilder.AppendLine();
			}
		}

		/// <summary>
		/// Генерирует скрипт по позиции запроса на странице - папке
		/// </summary>
		/// <remarks>
		/// Скрипт добавляет записи из результатов поиска, сохраненного в папке
		/// </remarks>
		/// <param name="folderScope">Позиция на странице - папка</param>
		private void TranslateFolderScope(CalleFen.Platform.Data.Metadata.SearchModel.Scope folderScope)
		{
			if (folderScope == null || folderScope.ScopeFolder.Count == 0 || !folderScope.FolderEnabled) return;

			foreach (CalleFen.Platform.Data.Metadata.SearchModel.ScopeFolder fld in folderScope.ScopeFolder)
				if (fld.FolderId != new Guid() && fld.HasSearchResults)
				{
					GenerateSearchResultsScript(fld.FolderId);
				}
		}

		/// <summary>
		/// Генерирует скрипт получения результатов сохраненных поисковых запросов и добавления результатов во временную таблицу
		/// </summary>
		/// <param name="folderID">ID папки, из которой берутся данные</param>
		private void GenerateSearchResultsScript(Guid folderID)
		{
			m_scriptBuilder.AppendLine("INSERT [dbo].[#dvsys_search] WITH(TABLOCK) ([InstanceID])");
			m_scriptBuilder.AppendFormat("SELECT {0}.[CardID]", "tRes");
			m_scriptBuilder.AppendLine();

			m_scriptBuilder.AppendFormat("FROM [dbo].[dvsys_search_results] {0} WITH(NOLOCK)",
				"tRes");
			m_scriptBuilder.AppendLine();

			m_scriptBuilder.AppendFormat("WHERE {0}.[ParentID] = '{1:D}'", "tRes", folderID);
			m_scriptBuilder.AppendLine();

			m_scriptBuilder.AppendLine();
		}

		#endregion
	}
}
