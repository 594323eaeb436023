using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using CalleFen.Platform.StorageServer.Database;

namespace CalleFen.Platform.StorageServer.Search
{
	/// <summary>
	/// Поиск строк раздела или таблицы по условию (SectionQuery в XML): rows of a card section, whose
	/// IDs the search collects in #dvsys_search, or rows of a table such as the log, read straight into a
	/// cursor.
	/// </summary>
	internal sealed class SearchRowsRequest : SearchRequest
	{
		private readonly CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery m_query;

		public SearchRowsRequest(string filter)
		{
			m_query = new CalleFen.Platform.Data.Metadata.SearchModel.SectionQuery();
			using (StringReader stringReader = new StringReader(filter))
			using (XmlReader reader = XmlReader.Create(stringReader))
			{
				m_query.Load(reader);
			}
		}

		/// <summary>
		/// Строки раздела экземпляра карточки, удовлетворяющие условию: Root с элементом на каждую строку и
		/// её идентификатором в атрибуте RowID.
		/// </summary>
		public string ExecuteRows(Guid sectionTypeID, Guid instanceID)
		{
			CreateSearchTable();

			SearchImpl search;
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchTranslation))
			{
				search = m_searchBuilder.GetSqlScript(m_query, sectionTypeID, instanceID);
			}
			Run(search.Commands);

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			using (DatabaseCommand cmd = SessionRequest.Current.Connection.PrepareStatement(
				"SELECT DISTINCT [InstanceID] AS [RowID] FROM [dbo].[#dvsys_search]"))
			{
				return cmd.ExecuteXml(false);
			}
		}

		/// <summary>
		/// Строки таблицы, удовлетворяющие условию, по убыванию столбца сортировки, курсором.
		/// </summary>
		public CursorInfo ExecuteRows(string tableName, string sortColumn)
		{
			SearchCommand search;
			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchTranslation))
			{
				search = m_searchBuilder.GetSqlScript(m_query, tableName, sortColumn);
			}

			using (SessionRequest.Current.StartCounter(SessionRequest.Counters.SearchProcessResults))
			using (DatabaseCommand cmd = InitDbCommand(search))
			{
				CursorBuilder builder = new CursorBuilder();
				DataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
				builder.AppendSchema(reader.GetXmlSchema());
				while (reader.Read())
				{
					builder.AppendRow(reader.GetXmlData(true));
				}
				return builder.CreateCursorObject();
			}
		}
	}
}
