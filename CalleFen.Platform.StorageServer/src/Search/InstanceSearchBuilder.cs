using System;
using System.Text;
using System.Collections.Generic;

using CalleFen.Platform.StorageServer.Database;
using CalleFen.Platform.Data.Metadata.SearchModel;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Генератор скрипта для поиска.
	/// </summary>
	internal sealed class InstanceSearchBuilder
	{
		/// <summary>
		/// Reused across calls; Init empties it so one builder can produce several scripts.
		/// </summary>
		private StringBuilder m_scriptBuilder;
		private bool m_checkDuplicates;
		private Guid m_sessionId;

		/// <summary>
		/// Использовать ли полнотекстовый поиск.
		/// </summary>
		public bool FulltextEnabled;

		/// <summary>
		/// Использовать ли оконную функцию TOP.
		/// </summary>
		public int TopNumber;

		/// <summary>
		/// Строит новый InstanceSearchBuilder.
		/// </summary>
		public InstanceSearchBuilder()
		{
			m_scriptBuilder = new StringBuilder();
			m_checkDuplicates = false;
			m_sessionId = Guid.Empty;
			FulltextEnabled = true;
			TopNumber = 0;
		}

		/// <summary>
		/// Использовать ли группировку.
		/// </summary>
		public bool CheckDuplicates
		{
			get { return m_checkDuplicates; }
		}

		/// <summary>
		/// Создать текст запроса.
		/// </summary>
		/// <param name="search">Поисковый запрос со всеми настройками и условиями поиска.</param>
		/// <param name="sessionId">Идентификатор сессии.</param>
		/// <returns>SQL-скрипт.</returns>
		public string GetSqlScript(SearchQuery search, Guid sessionId)
		{
			Init(search, sessionId);

			if (search.Definition.Scope != null)
			{
				TranslateFolderScope(search.Definition.Scope);
				TranslateCardScope(search.Definition.Scope);
			}

			return m_scriptBuilder.ToString();
		}

		/// <summary>
		/// Инициализация.
		/// </summary>
		/// <param name="search">Поисковый запрос со всеми настройками и условиями поиска.</param>
		/// <param name="sessionId">Идентификатор сессии.</param>
		private void Init(SearchQuery search, Guid sessionId)
		{
			m_scriptBuilder.Length = 0;
			m_checkDuplicates = false;
			m_sessionId = sessionId;			
		}

		/// <summary>
		/// Транслирует секцию поиска карточек.
		/// </summary>
		/// <param name="cardScope">Параметры поиска по карточкам.</param>
		private void TranslateCardScope(Scope cardScope)
		{
			// Scope is applied after folders: if folder results already wrote script text, the
			// card list narrows those rows, otherwise it seeds the table.
			if (cardScope != null && cardScope.ScopeCard.Count > 0 && cardScope.CardEnabled)
			{
				// Decided by whether any script text exists, not by whether rows were actually
				// inserted.
				bool exclude = m_scriptBuilder.Length > 0;

				List<Guid> ids = new List<Guid>();
				foreach (ScopeCard card in cardScope.ScopeCard)
				{
					// Cards with an empty id are skipped, so a scope made only of empty ids
					// produces an empty NOT IN list in the exclude branch.
					if (card.CardId != Guid.Empty)
						ids.Add(card.CardId);
				}

				if (exclude)
				{
					m_scriptBuilder.AppendLine(@"DELETE FROM [dbo].[#dvsys_search]");
					m_scriptBuilder.AppendLine(@"WHERE [InstanceID] NOT IN (");
				}

				// Despite its name, this flag is true once at least one id has been written and a
				// separator is needed.
				bool first = false;
				foreach (Guid id in ids)
				{
					if (exclude)
					{
						if (first)
							m_scriptBuilder.Append(", ");

						// Ids are embedded as quoted literals in "D" form, for example
						// '0f8fad5b-d9cb-469f-a165-70867728950e'.
						m_scriptBuilder.AppendFormat("'{0:D}'", id);
						first = true;
					}
					else
					{
						// One INSERT per card, each followed by a blank line.
						m_scriptBuilder.AppendLine(@"INSERT [dbo].[#dvsys_search] ([InstanceID])");
						m_scriptBuilder.AppendFormat(@"VALUES('{0:D}')", id);
						m_scriptBuilder.AppendLine();
						m_scriptBuilder.AppendLine();
					}
				}

				if (exclude)
				{
					m_scriptBuilder.AppendLine(@")");
					m_scriptBuilder.AppendLine();
				}
			}
		}

		/// <summary>
		/// Транслирует секцию поиска по папкам.
		/// </summary>
		/// <param name="folderScope">Параметры поиска по папкам.</param>
		private void TranslateFolderScope(Scope folderScope)
		{
			// Folders with an empty id or without saved search results add nothing to the script.
			if (folderScope != null && folderScope.ScopeFolder.Count > 0 && folderScope.FolderEnabled)
			{
				foreach (ScopeFolder folder in folderScope.ScopeFolder)
				{
					if (folder.FolderId != Guid.Empty)
					{
						if (folder.HasSearchResults)
							GenerateSearchResultsScript(folder.FolderId);
					}
				}
			}
		}

		/// <summary>
		/// Генерирует скрипт для поиска на основе параметров, сохраненных в папках с результатами поиска.
		/// </summary>
		/// <param name="folderID">Идентификатор папки.</param>
		private void GenerateSearchResultsScript(Guid folderID)
		{
			m_scriptBuilder.AppendLine(@"INSERT [dbo].[#dvsys_search] WITH(TABLOCK) ([InstanceID])");
			// The alias is passed as a format argument so every clause uses the same table alias.
			m_scriptBuilder.AppendFormat(@"SELECT {0}.[CardID]", "tRes");
			m_scriptBuilder.AppendLine();
			m_scriptBuilder.AppendFormat(@"FROM [dbo].[dvsys_search_results] {0} WITH(NOLOCK)", "tRes");
			m_scriptBuilder.AppendLine();
			m_scriptBuilder.AppendFormat(@"WHERE {0}.[ParentID] = '{1:D}'", "tRes", folderID);

			// With an empty session id, results saved by every session under the folder are
			// collected.
			if (m_sessionId != Guid.Empty)
				m_scriptBuilder.AppendFormat(@" AND {0}.[SessionID] = '{1:D}'", "tRes", m_sessionId);

			m_scriptBuilder.AppendLine();
			m_scriptBuilder.AppendLine();
		}
	}
}
