using System.Linq;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Базовый построитель поисковых запросов.
	/// </summary>
	internal class FtSearchBuilder
	{
		#region Защищенные свойства

		/// <summary>
		/// Результаты поиска ограничиваются предыдущими поисками.
		/// </summary>
		protected bool m_hasLimit;

		/// <summary>
		/// Выполняется поиск в удаленных объектах.
		/// </summary>
		protected bool m_searchDeleted;

		/// <summary>
		/// Выполняется поиск в архивных объектах.
		/// </summary>
		protected bool m_searchArchived;

		/// <summary>
		/// Полнотекстовый поисковый запрос.
		/// </summary>
		protected string m_ftQuery;

		/// <summary>
		/// Учитывать словоформы. Используется, если результаты поиска ограничиваются предыдущими поисками.
		/// </summary>
		public bool UseInflection;

		/// <summary>
		/// Ограничить результаты поиска Top`N и отсев дублирующих строк. Используется, если результаты поиска ограничиваются предыдущими поисками.
		/// </summary>
		public int TopNumber;

		/// <summary>
		/// Построитель SQL-скриптов.
		/// </summary>
		protected global::System.Text.StringBuilder m_builder;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Инициализирует экземпляр построителя поисковых запросов.
		/// </summary>
		protected FtSearchBuilder()
		{
			// One builder collects the whole script; each derived Init clears it before a new
			// script is built.
			m_builder = new global::System.Text.StringBuilder();

			m_hasLimit = false;
			m_searchDeleted = false;
			m_searchArchived = false;
			m_ftQuery = string.Empty;
			// Inflection is on by default and no Top N is set, so a fresh builder matches word
			// forms and adds no row limit.
			UseInflection = true;
			TopNumber = 0;
		}

		#endregion

		#region Защищенные методы

		/// <summary>
		/// Преобразует поисковый запрос в строку SQL-поиска.
		/// </summary>
		protected string TranslateFulltextQuery(string query)
		{
			string result = string.Empty;

			if (!string.IsNullOrEmpty(query))
			{
				var ftQuery = new global::System.Text.StringBuilder();

				// Split with no arguments splits on any whitespace. Runs of spaces give empty
				// entries, which the length check below drops.
				string[] words = query.Split();
				foreach (string rawWord in words)
				{
					// Leading and trailing asterisks and double quotes are stripped so that a
					// user's own wildcard or quoting does not clash with the "*" and quotes added
					// below.
					string word = rawWord.Trim("*\"".ToCharArray());

					// Single characters and words with no letter or digit are skipped. If no word
					// survives, the result is empty and callers add no full-text condition.
					if ((word.Length > 1) && word.ToCharArray().Any(char.IsLetterOrDigit))
					{
						if (ftQuery.Length > 0)
							ftQuery.Append(" AND ");

						// Words are joined with AND. With inflection, the word don't becomes
						// ("don''t*" OR formsof (inflectional, "don''t")). Single quotes are
						// doubled because the text goes inside a '...' literal in CONTAINS, and
						// double quotes are doubled because each term is quoted.
						ftQuery.AppendFormat(UseInflection ? "(\"{0}*\" OR formsof (inflectional, \"{0}\"))" : "\"{0}*\"", word.Replace("'", "''").Replace("\"", "\"\""));
					}
				}

				result = ftQuery.ToString();
			}

			return result;
		}

		/// <summary>
		/// Генерирует заголовок результирующей таблицы.
		/// </summary>
		protected void GenerateHeader(string tableAlias, bool instancesJoined, bool useDistinct)
		{
			// With a limit, rows already in #dvsys_search are flagged by UPDATE instead of
			// inserted, and the caller must add a FROM and JOIN that narrow the update.
			if (m_hasLimit)
			{
				// Генерируем UPDATE-запрос
				m_builder.AppendLine("UPDATE [dbo].[#dvsys_search] WITH(TABLOCK)");
				m_builder.AppendLine("SET [Enabled] = 1");
			}
			else
			{
				// Генерируем INSERT-запрос
				m_builder.Append("INSERT [dbo].[#dvsys_search] WITH(TABLOCK) ([InstanceID]");
				// The SDID column is written only when the caller joins instances under the alias
				// tInst.
				if (instancesJoined)
					m_builder.Append(", [SDID]");
				m_builder.AppendLine(")");

				m_builder.Append("SELECT ");
				if (useDistinct)
					m_builder.Append("DISTINCT ");
				// No FROM is written here; the caller appends it right after the header.
				m_builder.AppendFormat("{0}.[InstanceID]", tableAlias);
				if (instancesJoined)
					m_builder.AppendFormat(", {0}.[SDID]", "tInst");
				m_builder.AppendLine();
			}
		}

		#endregion
	}
}
