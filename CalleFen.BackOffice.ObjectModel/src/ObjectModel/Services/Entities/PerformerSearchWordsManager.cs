using System;
using System.Collections.Generic;
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	/// <summary>
	/// Представляет поисковое выражение исполнителя.
	/// </summary>
	public sealed class PerformerSearchWord
	{
		private Guid id;
		private string description;

		/// <summary>
		/// Инициализирует новый экземпляр класса PerformerSearchWord.
		/// </summary>
		/// <param name="id">Значение поискового выражения исполнителя.</param>
		/// <param name="description">Текстовое описание поискового выражения исполнителя.</param>
		public PerformerSearchWord(Guid id, string description)
		{
			// An empty id is refused, so every search word has a real identifier.
			if (id == Guid.Empty)
				throw ServiceError.ArgumentNull("id");

			if (string.IsNullOrEmpty(description))
				throw ServiceError.ArgumentNull("description");

			this.id = id;
			this.description = description;
		}

		/// <summary>
		/// Получает значение поискового выражения исполнителя.
		/// </summary>
		public Guid Id { get { return id; } }

		/// <summary>
		/// Получает текстовое описание поискового выражения исполнителя.
		/// </summary>
		public string Description { get { return description; } }
	}

	/// <summary>
	/// Представляет суррогатные методы со списком исполнителей по поисковым условиям.
	/// </summary>
	public static class PerformerSearchWordsManager
	{
		/// <summary>
		/// Идентификатор поискового выражения "Исполнители, назначенные на должности текущего сотрудника".
		/// </summary>
		public static readonly Guid SearchWordManager = new Guid("F0340A86-22E6-491F-BA92-15A9510D27BB");

		/// <summary>
		/// Идентификатор поискового выражения "Подчиненные текущего сотрудника".
		/// </summary>
		public static readonly Guid SearchWordSubordinates = new Guid("94B6978C-AFB2-4862-892F-6E374FC4E10A");

		/// <summary>
		/// Идентификатор поискового выражения "Подчиненные текущего сотрудника (рекурсивно)".
		/// </summary>
		public static readonly Guid SearchWordSubordinatesAll = new Guid("08E802EA-C060-455B-981E-14A1CFD29E7B");

		/// <summary>
		/// Идентификатор поискового выражения "Заместители, кроме текущего сотрудника".
		/// </summary>
		public static readonly Guid SearchWordDeputyFor = new Guid("D8E8EE19-3041-471D-AE57-DC85F941AA60");

		/// <summary>
		/// Идентификатор поискового выражения "Сотрудники подразделений, в которых текущий сотрудник числится менеджером".
		/// </summary>
		public static readonly Guid SearchWordManagedUnits = new Guid("0BC4BFB0-30C8-4839-9F4B-4065D48DC546");

		/// <summary>
		/// Идентификатор поискового выражения "Коллеги по подразделению".
		/// </summary>
		public static readonly Guid SearchWordDepartmentEmployees = new Guid("20E2348C-81AD-41E0-AE50-BD2924046B42");

		/// <summary>
		/// Идентификатор поискового выражения "Пользователи, для которых текущий сотрудник числится заместителем".
		/// </summary>
		public static readonly Guid SearchWordMyDeputies = new Guid("30D6AA29-D642-49F1-9ABF-D713F995E49B");

		/// <summary>
		/// Возвращает список результатов обработки выражений.
		/// </summary>
		/// <returns>Список результатов обработки выражений.</returns>
		public static IEnumerable<PerformerSearchWord> GetPerformerSearchWords()
		{
			// A new list is built on each call. The order here is the order in which callers
			// receive the search words.
			return new List<PerformerSearchWord>()
			{
				new PerformerSearchWord(SearchWordManager, GetPerformerSearchWordDescription(SearchWordManager)),
				new PerformerSearchWord(SearchWordSubordinates, GetPerformerSearchWordDescription(SearchWordSubordinates)),
				new PerformerSearchWord(SearchWordSubordinatesAll, GetPerformerSearchWordDescription(SearchWordSubordinatesAll)),
				new PerformerSearchWord(SearchWordDeputyFor, GetPerformerSearchWordDescription(SearchWordDeputyFor)),
				new PerformerSearchWord(SearchWordManagedUnits, GetPerformerSearchWordDescription(SearchWordManagedUnits)),
				new PerformerSearchWord(SearchWordDepartmentEmployees, GetPerformerSearchWordDescription(SearchWordDepartmentEmployees)),
				new PerformerSearchWord(SearchWordMyDeputies, GetPerformerSearchWordDescription(SearchWordMyDeputies))
			};
		}

		/// <summary>
		/// Получает текстовое описание поискового выражения исполнителя.
		/// </summary>
		/// <param name="searchWordId">Значение поискового выражения исполнителя.</param>
		/// <returns>Текстовое описание поискового выражения исполнителя.</returns>
		public static string GetPerformerSearchWordDescription(Guid searchWordId)
		{
			// An unknown id yields an empty string rather than an error.
			string descr = string.Empty;
			if (searchWordId == SearchWordManager)
			{
				descr = Resources.PerformerSearchWordsManager_Manager;
			}
			else if (searchWordId == SearchWordSubordinates)
			{
				descr = Resources.PerformerSearchWordsManager_Subordinates;
			}
			else if (searchWordId == SearchWordSubordinatesAll)
			{
				descr = Resources.PerformerSearchWordsManager_SubordinatesAll;
			}
			else if (searchWordId == SearchWordDeputyFor)
			{
				descr = Resources.PerformerSearchWordsManager_DeputyFor;
			}
			else if (searchWordId == SearchWordManagedUnits)
			{
				descr = Resources.PerformerSearchWordsManager_ManagedUnits;
			}
			else if (searchWordId == SearchWordDepartmentEmployees)
			{
				descr = Resources.PerformerSearchWordsManager_DepartmentEmployees;
			}
			else if (searchWordId == SearchWordMyDeputies)
			{
				descr = Resources.PerformerSearchWordsManager_MyDeputies;
			}
			return descr;
		}

		/// <summary>
		/// Возвращает список сотрудников по поисковому выражению.
		/// </summary>
		/// <param name="objectContext">Контекст ObjectContext.</param>
		/// <param name="staffEmployee">Список сотрудников, для которых необходимо выполнить поиск.</param>
		/// <param name="searchWordId">Значение поискового выражения исполнителя.</param>
		public static IEnumerable<StaffEmployee> GetEmployeesSearchWord(ObjectContext objectContext, StaffEmployee staffEmployee, Guid searchWordId)
		{
			if (objectContext == null)
				throw new ArgumentNullException("objectContext");

			if (staffEmployee == null)
				throw new ArgumentNullException("staffEmployee");

			List<StaffEmployee> result = new List<StaffEmployee>();

			// The given id is matched against the fixed list of known search words.
			PerformerSearchWord searchWord = GetPerformerSearchWords().FirstOrDefault(item => item.Id == searchWordId);

			Guid id = Guid.Empty;
			// Department colleagues are resolved from the employee's unit. Every other search word
			// is resolved from the employee itself.
			if (searchWord.Id == SearchWordDepartmentEmployees)
			{
				id = objectContext.GetObjectRef(staffEmployee.Unit).Id;
			}
			else
			{
				id = objectContext.GetObjectRef(staffEmployee).Id;
			}

			// The server returns unit ids for managed units and employee ids for every other
			// search word.
			var searchWordsResult = objectContext.GetService<IServerExtensionProxyService>().ResolveSearchWord(searchWord.Id, id);

			// For managed units, each returned unit is expanded into its own employees.
			if (searchWord.Id == SearchWordManagedUnits)
			{
				foreach (Guid unitId in searchWordsResult)
				{
					StaffUnit unit = objectContext.GetObject<StaffUnit>(unitId);
					if (unit != null)
					{
						foreach (var subordinateEmployee in unit.Employees)
						{
							// Missing and unavailable employees are skipped, as is the employee
							// the search was run for. An employee who sits in several returned
							// units is added once per unit.
							if ((subordinateEmployee != null) && (!subordinateEmployee.NotAvailable) && (staffEmployee != subordinateEmployee))
								result.Add(subordinateEmployee);
						}
					}
				}
			}
			else
			{
				foreach (Guid employeeId in searchWordsResult)
				{
					StaffEmployee employee = objectContext.GetObject<StaffEmployee>(employeeId);
					// The same filter applies here: missing and unavailable employees and the
					// searching employee are left out.
					if ((employee != null) && (!employee.NotAvailable) && (staffEmployee != employee))
						result.Add(employee);
				}
			}

			return result;
		}
	}
}
