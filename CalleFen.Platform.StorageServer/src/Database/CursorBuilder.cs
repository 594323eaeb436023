/*
 * Builds a paged XML result. The Start/End/Append methods send every fragment through
 * AppendString, which closes the current page once the next fragment would push it past PageSize
 * kilobytes of characters. The first page is compressed into the CursorInfo itself. Later pages go
 * to m_pages and, when pages are not stored in the database, to files as well. CreateCursorObject
 * must be called last, because it flushes the unfinished page and writes out every page beyond the
 * first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using CalleFen.Platform.StorageServer.Helpers;
using CalleFen.Platform.StorageServer.Methods;

namespace CalleFen.Platform.StorageServer.Database
{
	public sealed class CursorBuilder
	{
		private StringBuilder m_builder;
		private CursorInfo m_cursor;
		/// <summary>
		/// Holds the pages after the first, in order; entry i is written as page i + 1.
		/// </summary>
		private List<CursorPage> m_pages;

		internal CursorBuilder()
		{
			m_builder = new StringBuilder();
			m_cursor = new CursorInfo();
			m_cursor.FirstPage = String.Empty;

			m_pages = new List<CursorPage>();
		}

		public int RowCount
		{
			get { return (int)m_cursor.RowCount; }
		}

		public int PageCount
		{
			get { return (int)m_cursor.PageCount; }
		}

		public void StartData()
		{
			AppendString("<Data>");
		}

		public void EndData()
		{
			AppendString("</Data>");
		}

		public void StartCardData()
		{
			AppendString("<CardData>");
		}

		public void EndCardData()
		{
			AppendString("</CardData>");
		}

		public void StartSectionData(Guid sectionTypeID, long timeStamp)
		{
			AppendString(String.Format("<SectionData ID=\"{0}\" timestamp=\"{1}\">", sectionTypeID, timeStamp));
		}

		public void EndSectionData()
		{
			AppendString("</SectionData>");
		}

		public void AppendSchema(string xmlSchema)
		{
			AppendString(xmlSchema);
		}

		public void AppendRow(string xmlRow)
		{
			AppendString(xmlRow);
			// Only AppendRow counts rows; tags and schema text leave RowCount unchanged.
			m_cursor.RowCount++;
		}

		private void FlushPage()
		{
			if (m_cursor.PageCount == 0)
			{
				// Первую страницу курсора храним в объекте курсора в памяти серверного процесса
				m_cursor.FirstPage = CompressHelper.Compress(m_builder.ToString(),
					SessionRequest.Current.Session.MinCompressSize, 
					SessionRequest.Current.Session.UseCompression, 
					out m_cursor.UsingCompression);
			}
			else
			{
				// The ID is created only with the second page, so a one-page result keeps
				// Guid.Empty and CreateCursorObject registers nothing.
				if (m_cursor.ID == Guid.Empty)
					m_cursor.ID = Guid.NewGuid();

				CursorPage page = new CursorPage();
				page.Data = CompressHelper.Compress(m_builder.ToString(), 
					SessionRequest.Current.Session.MinCompressSize, 
					SessionRequest.Current.Session.UseCompression, 
					out page.Compressed);

				// Остальные страницы кэшируем в памяти для хранимой процедуры
				m_pages.Add(page);

				// Если страницы хранятся на диске, записываем их в файлы
				if (!SessionRequest.Current.Session.StorePageInDb)
				{
					// PageCount is not yet incremented here, so the first page written to disk is
					// numbered 1. Data is then cleared, so the page text is kept only in the file.
					using (StreamWriter writer = File.CreateText(CursorMethods.GetCursorFilePath(m_cursor.ID, m_cursor.PageCount)))
					{
						writer.Write(page.Data);
						page.Data = null;
					}
				}
			}

			m_cursor.PageCount++;

			m_builder.Length = 0;
		}

		public CursorInfo CreateCursorObject()
		{
			if (m_builder.Length > 0)
				FlushPage();

			// Page 0 lives in FirstPage, so the stored pages are numbered from 1, following their
			// order in m_pages.
			if (m_cursor.ID != Guid.Empty)
			{
				// Формируем курсор
                CursorMethods.CreateStaticCursor(m_cursor.ID,
					SessionRequest.Current.Session.StorePageInDb ? CursorFlagEnum.ByPass : CursorFlagEnum.None,
					(int)m_cursor.PageCount);

				// Страницы курсора
				for (int i = 0; i < m_pages.Count; i++)
				{
					CursorMethods.WritePage(m_cursor.ID, i + 1, m_pages[i]);
				}
			}

			return m_cursor;
		}

		private void AppendString(string data)
		{
			// Example: with PageSize 64 the limit is 65536 characters. 65000 buffered characters
			// plus a 600-character row gives 65600, so the buffer is flushed first and the row
			// opens the next page. A fragment longer than the limit still goes whole into one
			// page.
			if (m_builder.Length + data.Length > SessionRequest.Current.Session.PageSize * 1024)
				FlushPage();

			m_builder.Append(data);
		}
	}
}
