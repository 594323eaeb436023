using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CalleFen.BackOffice.ObjectModel.Services.Entities;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Common
		PartnersEmployee Get(Guid employeeId);

		/// <summary>
		/// Units and companies share the PartnersCompany type throughout this interface.
		/// </summary>
		PartnersCompany GetCompany(Guid companyId);

		PartnersCompany AddNewUnit(PartnersCompany parentUnit);

		void DeleteUnit(PartnersCompany unit);

		PartnersEmployee AddNewEmployee(PartnersCompany unit);

		void DeleteEmployee(PartnersEmployee employee);

		// Перенос подразделений
		bool CanMoveUnit(PartnersCompany unit, PartnersCompany parentUnit);

		/// <summary>
		/// Takes the same arguments as CanMoveUnit, and also returns a bool the caller can check.
		/// </summary>
		bool MoveUnit(PartnersCompany unit, PartnersCompany parentUnit);

		/// <summary>
		/// Unlike MoveUnit, this returns nothing, so the caller gets no result to check.
		/// </summary>
		void MoveEmployees(IEnumerable<PartnersEmployee> employees, PartnersCompany unit);

		void PropagateNotAvailable(PartnersCompany unit);

		// Группы
		PartnersGroup AddNewGroup(PartnersGroup parentGroup);

		PartnersGroup CopyGroup(PartnersGroup group, PartnersGroup parentGroup);

		/// <summary>
		/// The group checks mirror the unit ones: CanMoveGroup and MoveGroup take the same pair of
		/// arguments.
		/// </summary>
		bool CanMoveGroup(PartnersGroup group, PartnersGroup parentGroup);

		bool MoveGroup(PartnersGroup group, PartnersGroup parentGroup);

		void DeleteGroup(PartnersGroup group);

		PartnersGroupGroup AddUnitToGroup(PartnersGroup group, PartnersCompany company);

		/// <summary>
		/// Plural and single forms. The plural accepts any IEnumerable of units.
		/// </summary>
		void RemoveGroupUnits(PartnersGroup group, IEnumerable<PartnersCompany> units);

		void RemoveGroupUnit(PartnersGroup group, PartnersCompany unit);

		/// <summary>
		/// Returns a List, so the caller can modify the returned collection.
		/// </summary>
		List<PartnersGroup> FindUnitGroups(PartnersCompany company);

		IEnumerable<PartnersGroupGroup> GetGroupItems(PartnersGroup group, bool selection);

		void RemoveGroupItems(PartnersGroup group, IEnumerable<PartnersGroupGroup> items);

		// Должности
		void DeletePosition(PartnersPosition position);

		PartnersPosition AddNewPosition();

		/// <summary>
		/// Takes both the position and the name to test, so the check can run before the name is
		/// assigned.
		/// </summary>
		bool OtherPositionWithSameNameExists(PartnersPosition position, string name);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Карточки
		PartnersDepartmentCard OpenOrCreateDepartmentCard(PartnersCompany unit, out bool createNew);

		/// <summary>
		/// This overload adds attachToUnit. createNew is an out flag assigned on every return.
		/// </summary>
		PartnersDepartmentCard OpenOrCreateDepartmentCard(PartnersCompany unit, bool attachToUnit, out bool createNew);

		/// <summary>
		/// createNew is an out parameter, so it is always assigned.
		/// </summary>
		PartnersEmployeeCard OpenOrCreateEmployeeCard(PartnersEmployee employee, out bool createNew);

		KindsCardKind GetUnitCardKind(PartnersCompany unit);

		KindsCardKind GetEmployeeCardKind(PartnersEmployee employee);

		KindsCardKind GetUnitEmployeeCardKind(PartnersCompany unit);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Контакты
		void DeleteContact(PartnersContact contact);

		/// <summary>
		/// Contacts, codes and bank accounts are always created against a given unit.
		/// </summary>
		PartnersContact AddNewContact(PartnersCompany unit);

		// Коды
		void DeleteCode(PartnersCode code);

		PartnersCode AddNewCode(PartnersCompany unit);

		// Расч./корр. счета
		void DeleteBankAccount(PartnersBankAccount bankAccount);

		PartnersBankAccount AddNewBankAccount(PartnersCompany unit);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Тип организации
		PartnersOrgType AddNewOrgType();

		void DeleteOrgType(PartnersOrgType orgType);

		/// <summary>
		/// Takes the org type together with the candidate name, like the title and position checks.
		/// </summary>
		bool OrgTypeWithSameNameExists(PartnersOrgType orgType, string name);

		// Титулы
		PartnersTitle AddNewTitle();

		void DeleteTitle(PartnersTitle title);

		bool OtherTitleWithSameNameExists(PartnersTitle title, string name);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Методы работы с полями, отображаемыми в гридах
		// Получить список полей карточки - сотрудника
		IList<IGridViewField> GetEmployeeDefaultViewFields();

		// Получить список полей карточки - подразделения
		IList<IGridViewField> GetUnitDefaultViewFields();

		// Получить список унаследованных полей карточки - подразделения
		IList<IGridViewField> GetUnitInheritedViewFields(PartnersCompany unit, bool department);

		// Получить список унаследованных полей карточки - группы
		IList<IGridViewField> GetGroupInheritedViewFields(PartnersGroup group);

		// Добавить поле
		IGridViewField AddNewViewField(Platform.ObjectModel.ObjectBase owner, GridViewFieldCollectionType type);

		// Изменить очередность
		bool MoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up);

		// Проверить возможность изменения очередности
		bool CanMoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up);

		// Получить список связанных полей
		IList<IGridViewField> GetViewFields(Platform.ObjectModel.ObjectBase owner, GridViewFieldCollectionType type);

		// Получить список связанных полей как объект
		object GetViewFieldsAsObject(Platform.ObjectModel.ObjectBase owner, GridViewFieldCollectionType type);

		// Удалить поле
		void DeleteViewField(IGridViewField viewField, GridViewFieldCollectionType type);

		// Получить список всех доступных полей карточки - подразделения
		ViewCardFieldsGroup GetAllUnitViewFields();

		// Получить список всех доступных полей карточки - сотрудника
		ViewCardFieldsGroup GetAllEmployeeViewFields();

		// Найти информацию о выбранном поле 
		ViewCardField FindViewField(ViewCardFieldsGroup group, IGridViewField field);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Методы для получения информации о карточках сотрудника и подразделения
		string GetEmployeeFieldDisplayName(Guid sectionId, string fieldName);

		/// <summary>
		/// Uses the same section id and field name pair as the display-name lookups.
		/// </summary>
		bool IsBoundField(Guid sectionId, string fieldName);

		string GetUnitFieldDisplayName(Guid sectionId, string fieldName);

		/// <summary>
		/// The value comes back as a string whatever the field's stored type.
		/// </summary>
		string GetEmployeeCardFieldValue(PartnersEmployee employee, Guid sectionId, string fieldName);

		string GetUnitCardFieldValue(PartnersCompany unit, Guid sectionId, string fieldName);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Общие методы получения

		// Получить список сорудников организации
		IList<PartnersEmployee> GetUnitEmployees(PartnersCompany unit, bool hierarchy, bool selection);

		IList<PartnersEmployee> GetUnitEmployees(PartnersCompany parentUnit, bool selection);

		/// <summary>
		/// The bool order differs from GetUnitEmployees, which takes hierarchy then selection.
		/// Positional bool arguments are easy to swap here.
		/// </summary>
		IList<PartnersCompany> GetUnits(PartnersCompany unit, bool selection, bool hierarchy);

		/// <summary>
		/// Overload without the hierarchy flag, matching the two-argument GetUnitEmployees.
		/// </summary>
		IList<PartnersCompany> GetUnits(PartnersCompany parentUnit, bool selection);

		// Получить количество сотрудников организации
		int GetEmployeesCount(PartnersCompany unit, bool hierarchy, bool selection);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Склонения ФИО.
		PartnersNameCase AddNewNameCase(PartnersEmployee employee, PartnersNameCaseNameCase nameCaseType);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Поиск подразделения по имени на сервере в том же родителе.
		PartnersCompany FindDepartmentWithSameNameOnServer(PartnersCompany unit, string unitName);

		// Поиск организации по имени на сервере в указанном родительском подразделении.
		PartnersCompany FindCompanyByNameOnServer(PartnersCompany parentUnit, string unitName);

		// Задаёт уникальные атрибуты организации, объединяя их с существующими
		void SetCompanyUniqueAttributesUnion(PartnersCompanyUniqueAttributesOperation operation);

		// Задаём уникальные атрибуты организации
		void SetCompanyUniqueAttributes(IEnumerable<CardFieldInfo> cardFieldInfos);

		// Поиск дублей компаний по инн на сервере.
		IDictionary<PartnersCompany, IEnumerable<string>> FindDublicateCompaniesOnServer(PartnersCompany unit);
	}

	/// <summary>Provides methods for managing virtual partners.</summary>
	public partial interface IPartnersService
	{
		// Методы работы с форматом наименования сотрудников в организации
		
		// Получить формат для организации.
		string GetEmployeesDisplayFormat(PartnersCompany unit);

		// Применить формат ко всем сотрудникам организации.
		void ApplyDisplayFormatToEmployees(PartnersCompany unit, bool applyToChildUnits);

		// Получить отображаемое имя сотрудника по формату.
		string GetEmployeeDisplayString(PartnersCompany unit, PartnersEmployee employee);

		// Добавить элемент форматирования.
		PartnersEmployeesFormat AddNewEmployeeFormatItem(PartnersCompany unit);

		// Удалить элемент форматирования.
		void DeleteEmployeeFormatItem(PartnersCompany unit, PartnersEmployeesFormat item);

		//Получить список полей карточки - сотрудника для редактора формата.
		List<ViewCardField> GetEmployeeAllFormatFields();
		
		// ПОиск организации с тем же именем
		PartnersCompany FindCompanyWithSameNameOnServer(PartnersCompany unit, string unitName);
		
		// ПОиск организации одинаковых по ИНН совпадают хотя бы одно КПП
		PartnersCompany FindSameCompanyOnServer(PartnersCompany parentUnit, string unitName, string inn);
	}
}
