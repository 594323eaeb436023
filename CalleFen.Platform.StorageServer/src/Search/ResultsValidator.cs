/*
 * Builds a SQL script that limits search results to the folders in a query's scope. GetSqlScript
 * first calls Init, which clears the shared builder and reads IncludeDeleted. TranslateFolderScope
 * then appends one insert statement for each qualifying folder. Any appended statements are
 * wrapped with a table declaration before them and a limiting statement after them.
 */
using System;
using System.Text;

using CalleFen.Platform.Data.Metadata.SearchModel;
using CalleFen.Platform.Tools;

namespace CalleFen.Platform.StorageServer.Search
{
	#region Validator impl

	internal sealed class ResultsValidator
	{
		#region Fields

		private StringBuilder m_builder;

		#region Options

		bool m_searchDeleted;

		#endregion

		#endregion

		#region Constructors

		public ResultsValidator()
		{
			m_builder = new StringBuilder();
		}

		#endregion

		#region Finalization

		#endregion

		#region Methods

		/// <summary>
		/// Получение скрипта валидации
		/// </summary>
		/// <returns>Если выборка будет пустой - вернет пустую строку</returns>
		public string GetSqlScript(SearchQuery search)
		{
			Init(search);

			if (search.Definition.Scope != null)
				TranslateFolderScope(search.Definition.Scope);

			// If no folder qualifies, the builder stays empty, so the result is an empty string
			// with no declaration.
			if (m_builder.Length > 0)
			{
				m_builder.Insert(0, SqlResources.GetStatements("FOLDER_DECLARE_TABLE"));
				// The {0} slot gets the exclude-deleted statement, or an empty string when
				// IncludeDeleted is set.
				m_builder.AppendFormat(SqlResources.GetStatements("FOLDER_LIMIT_BY_SCOPE"), 
					(m_searchDeleted) ? string.Empty : SqlResources.GetStatements("FOLDER_EXCLUDE_DELETED"));
			}

			return m_builder.ToString();
		}

		#region GetSqlScript Impl

		private void Init(SearchQuery search)
		{
			m_builder.Length = 0;

			m_searchDeleted = search.IncludeDeleted;
		}

		private void TranslateFolderScope(Scope folderScope)
		{
			if((folderScope != null) && (folderScope.ScopeFolder.Count > 0) && (folderScope.FolderEnabled))
			{
				foreach (ScopeFolder folder in folderScope.ScopeFolder)
				{
					if (folder.FolderId != Guid.Empty)
					{
						// IncludeSubFolders takes priority over HasSearchResults. A folder that
						// has search results and does not include subfolders adds nothing.
						if (folder.IncludeSubFolders)
						{
							m_builder.AppendFormat(SqlResources.GetStatements("FOLDER_INSERT_WITH_CHILDREN"), folder.FolderId);
						}
						else if (!folder.HasSearchResults)
						{
							m_builder.AppendFormat(SqlResources.GetStatements("FOLDER_INSERT"), folder.FolderId);
						}
					}
				}
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
