using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.StorageServer;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.Platform.SystemCards.ObjectModel.Services
{
	/// <summary>
	/// Предоставляет методы для работы с представлениями.
	/// </summary>
	public interface IViewService
	{
		/// <summary>
		/// Возвращает текст предиката (WHERE) для заданной коллекции условий фильтрации
		/// </summary>
		/// <param name="filterConditions">Коллекция условий фильтра</param>
		/// <param name="rootOperation">Тип соединения условий верхнего уровня (реализованы И, ИЛИ)</param>
		/// <returns>Часть запроса SQL с условиями фильтрации для использования в составе предиката оператора WHERE</returns>
		/// <remarks>
		/// Возвращаемый предикат может содержать обращения к процедурам БД, которые возвращают ID карточек и папок в виде табличного значения. 
		/// Таким образом использование подобного предиката в команде OM может вызывать дополнительные обращения к серверу БД.
		/// </remarks>
		string GetFilterQuery(FilterConditionCollection filterConditions, ConditionJoinOperation rootOperation);

		/// <summary>
		/// Возвращает текст предиката (WHERE) для заданной коллекции условий фильтрации
		/// </summary>
		/// <param name="filterConditions">Коллекция условий фильтра</param>
		/// <returns>Часть запроса SQL с условиями фильтрации для использования в составе предиката оператора WHERE</returns>
		/// <remarks>
		/// Возвращаемый предикат может содержать обращения к процедурам БД, которые возвращают ID карточек и папок в виде табличного значения. 
		/// Таким образом использование подобного предиката в команде OM может вызывать дополнительные обращения к серверу БД.
		/// </remarks>
		string GetFilterQuery(FilterConditionCollection filterConditions);

		/// <summary>
		/// Возвращает информацию о столбцах представления, по которым поддерживается фильтрация.
		/// </summary>
		/// <param name="viewId">Идентификатор представления.</param>
		/// <returns>Информация о колонках.</returns>
		IEnumerable<FilterColumn> GetViewColumnsForFiltering(Guid viewId);
	}
}
