using System;
using CalleFen.Platform.StorageServer.Methods;

namespace CalleFen.Platform.StorageServer.Database
{
	/// <summary>
	/// Класс для получения данных от курсора с использованием только ключей.
	/// </summary>
	internal static class KeySetCursor
	{
		/// <summary>
		/// Прочитать строку в указанном порядке.
		/// </summary>
		/// <param name="pageSize">Количество строк на странице.</param>
		/// <param name="cursorId">Идентификатор курсора.</param>
		/// <param name="procName">Имя хранимой процедуры, используемой для получения данных (у каждого курсора своя процедура).</param>
		/// <param name="pageNum">Номер страницы результата (данные извлекаются порциями по <paramref name="pageSize"/> строк).</param>
		/// <returns>Текст запроса на получение данных от курсора с использованием только ключей.</returns>
		public static string Read(int pageSize, Guid cursorId, string procName, uint pageNum)
		{
			// pageNum is zero-based and the row indexes are one-based: pageSize 50, pageNum 2
			// gives rows 101..150. The product is not checked for overflow.
			int firstRowIndex = (int)pageNum * pageSize + 1;
			// With a pageSize of zero or less, the range shrinks to the single row at
			// firstRowIndex.
			int lastRowIndex = pageSize > 0 ? firstRowIndex + pageSize - 1 : firstRowIndex;
			return ViewMethods.ExecuteUseKeysetProc(pageSize, cursorId, procName, firstRowIndex, lastRowIndex);
		}
	}
}
