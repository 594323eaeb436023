using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.IO;
using System.Linq;
using System.Threading;
using System.DirectoryServices;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SearchModel;
using Report = CalleFen.Platform.ObjectManager.Report;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.SystemCards.ObjectModel.Services;
using CalleFen.BackOffice.CardLib;
using CalleFen.BackOffice.Helpers;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	using StaffDictionaryCard=CalleFen.BackOffice.CardLib.CardDefs.RefStaff;
	using DepartmentCardType=CalleFen.BackOffice.CardLib.CardDefs.CardDepartment;
	using EmployeeCardType=CalleFen.BackOffice.CardLib.CardDefs.CardEmployee;

	#region Service: StaffService

	/// <summary>
	/// Сервис работы со справочником сотрудников.
	/// </summary>
	internal sealed class StaffService : ContextService, IStaffService
	{
		#region Fields

		private const string unitAddressSpecialField = "Address";
		private const string employeeShortNameSpecialField = "EmplName";
		private const string employeeUnitNameSpecialField = "DepartmentName";
		private const string employeePositionNameSpecialField = "PositionName";
		private const string employeePositionShortNameSpecialField = "ShortPositionName";
		private const string EmployeeIdProperty = "EmployeeID";
		private const string UnitIdParameterName = "UnitID";
		private const string FolderTypeExtColumnName = "FolderTypeExt";
		
		/// <summary>
		/// Report id used to find the unit's personal folder type; if the report is missing, the
		/// unit tree is used instead.
		/// </summary>
		private static readonly Guid GetUnitPersonalFolderTypeExtId = new Guid("182DE907-4491-4904-8000-885FCE200183");

		private StaffEmployee currentEmployee;
		private StaffEmployee impersonatedEmployee;

		/// <summary>
		/// Group size above which the whole staff dictionary is loaded at once.
		/// </summary>
		private const int employeeLoadThreshold = 500;

		private bool unitsLoaded;
		private bool groupsLoaded;

		#endregion

		#region Properties

		/// <summary>
		/// Определяет, действует ли сервис от имени другого сотрудника.
		/// </summary>
		public Boolean Impersonated
		{
			get { return this.impersonatedEmployee != null; }
		}

		/// <summary>
		/// Корневой объект справочника сотрудников.
		/// </summary>
		private Staff Staff
		{
			get { return base.Context.GetObject<Staff>(StaffDictionaryCard.ID); }
		}

		/// <summary>
		/// Получает сервис профилей пользователей.
		/// </summary>
		private IUserProfileCardService UserProfileCardService
		{
			get { return base.Context.GetService<IUserProfileCardService>(); }
		}

		/// <summary>
		/// Получает сервис метаданных.
		/// </summary>
		private IMetadataProvider MetadataProvider
		{
			get { return base.Context.GetService<IMetadataProvider>(); }
		}

		/// <summary>
		/// Получает сервис состояний объектной модели.
		/// </summary>
		private IObjectStateService ObjectStateService
		{
			get { return base.Context.GetService<IObjectStateService>(); }
		}

		/// <summary>
		/// Получает сервис базовых карточек.
		/// </summary>
		private IBaseCardService BaseCardService
		{
			get { return base.Context.GetService<IBaseCardService>(); }
		}

		/// <summary>
		/// Получает сессию пользователя.
		/// </summary>
		private UserSession Session
		{
			get { return base.Context.GetService<UserSession>(); }
		}

		/// <summary>
		/// Возвращает сервис блокировки
		/// </summary>
		private ILockService LockService
		{
			get { return base.Context.GetService<ILockService>(); }
		}

		/// <summary>
		/// Возвращает сервис работы со свойствами папки
		/// </summary>
		private IFolderPropertiesService FolderPropertiesService
		{
			get { return base.Context.GetService<IFolderPropertiesService>(); }
		}

		#endregion

		#region Public methods

		#region Employees

		/// <summary>
		/// Возвращает сотрудника.
		/// </summary>
		/// <param name="employeeId">Идентификатор сотрудника.</param>
		/// <returns>Сотрудник.</returns>
		public StaffEmployee Get(Guid employeeId)
		{
			StaffEmployee employee = Context.GetObject<StaffEmployee>(employeeId);
            return employee;
		}

		/// <summary>
		/// Возвращает текущего сотрудника. Если менеджер действует от лица другого пользователя, вернет подставного сотрудника.
		/// </summary>
		/// <returns>Текущий сотрудник.</returns>
		public StaffEmployee GetCurrentEmployee()
		{
			// подмена сотрудника
			if (impersonatedEmployee != null)
				return impersonatedEmployee;

			return GetSessionEmployee();
		}

		/// <summary>
		/// Устанавливает текущего сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		public void SetCurrentEmployee(StaffEmployee employee)
		{
			// Only administrators and power users may impersonate. Both session properties are
			// cast to bool, so a missing or non-boolean value throws an exception instead of
			// denying access.
			if (!((bool)Session.Properties["IsAdmin"].Value)
				&& !((bool)Session.Properties["IsPowerUser"].Value))
				throw Error.InvalidOperation(Resources.StaffService_Error_UnableToImpersonate);

			// A null employee turns impersonation off, so GetCurrentEmployee returns the session
			// employee again.
			impersonatedEmployee = employee;
		}

		/// <summary>
		/// Возвращает сотрудника, вошедшего в систему.
		/// </summary>
		/// <returns>Сотрудник вошедший в систему.</returns>
		public StaffEmployee GetImpersonatedEmployee()
		{
			// Returns the logged-in employee even while impersonation is active, unlike
			// GetCurrentEmployee.
			return GetSessionEmployee();
		}

		/// <summary>
		/// Возвращает подразделение.
		/// </summary>
		/// <param name="unitId">Идентификатор подразделения.</param>
		/// <returns>Подразделение.</returns>
		public StaffUnit GetDepartment(Guid unitId)
		{
			return base.Context.GetObject<StaffUnit>(unitId);
		}

		/// <summary>
		/// Возвращает группу.
		/// </summary>
		/// <param name="groupId">Идентификатор группы.</param>
		/// <returns>Группа.</returns>
		public StaffGroup GetGroup(Guid groupId)
		{
			return base.Context.GetObject<StaffGroup>(groupId);
		}

		/// <summary>
		/// Возвращает руководителя для указанного сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <returns>Руководитель или null, если для сотрудника нет руководителя.</returns>
		public StaffEmployee GetEmployeeManager(StaffEmployee employee)
		{
			if (employee == null)
				throw new ArgumentNullException("employee");

			if (employee.Manager != null)
				return employee.Manager;

			// The employee's own manager wins. Otherwise the nearest unit up the tree that has a
			// manager is used, even if the employee is that unit's manager.
			for (StaffUnit unit = employee.Unit; unit != null; unit = unit.ParentUnit)
				if (unit.Manager != null)
					return unit.Manager;

			return null;
		}

		/// <summary>
		/// Возвращает признак, что сотрудник существует на этом сервере
		/// </summary>
		/// <param name="employee"></param>
		public bool IsEmployeeFromCurrentServer(StaffEmployee employee)
		{
			// Null is treated as "not from this server" instead of throwing.
			return employee != null
				? ReplicationHelper.GetOwnServerID(Context, employee) == ReplicationHelper.GetCurrentServerID(Session)
				: false;
		}

		/// <summary>
		/// Переводит сотрудников в неактивное состояние, если текущая дата попадает в период между <see cref="StaffEmployee.StartDate"/>
		/// и <see cref="StaffEmployee.EndDate"/>, и возвращает в активное состояние по окончании этого периода
		/// </summary>
		public void ActualizeEmployeesState()
		{
			// Candidates come from a dictionary query built for the current time. The date checks
			// below are repeated on each object, because the query only narrows the set.
			foreach (var employee in GetCandidatesEmployeesForStatusChange(DateTime.Now))
			{
				// Employees without any inactivity period are never changed, even if their status
				// is not Active.
				if (employee.StartDate == null && employee.EndDate == null)
					continue;
				//Переводим в неактивное состояние, если текущая дата попадает в период неактивности
				if (IsDateBetweenTwoDates(DateTime.Now, employee.StartDate, employee.EndDate))
				{
					// Only Active employees are switched. Employees already Sick, on Vacation and
					// so on keep their current status even if InactiveStatus says something else.
					if (employee.Status == StaffEmployeeStatus.Active)
					{
						// Throws NotImplementedException if InactiveStatus has a value outside the
						// four mapped ones, and that stops the whole loop for the remaining
						// employees.
						var inactiveStatus = GetStaffEmployeeStatusBy(employee.InactiveStatus);
						if (employee.Status != inactiveStatus)
							employee.Status = inactiveStatus;

						// Each employee is saved on its own, so a failure partway leaves the
						// earlier employees already saved.
						Context.SaveObject(employee);
					}
				}
				else if (employee.Status == StaffEmployeeStatus.Sick ||
					employee.Status == StaffEmployeeStatus.Vacation ||
					employee.Status == StaffEmployeeStatus.BusinessTrip ||
					employee.Status == StaffEmployeeStatus.Absent)
				{
					employee.Status = StaffEmployeeStatus.Active;
                    // Deputies are marked as not notified, so the next absence of this employee
                    // can notify them again.
                    foreach (var deputy in employee.Deputies)
                    {
                        deputy.IsNotified = false;
                    }
					Context.SaveObject(employee);
				}
			}
		}

		/// <summary>
		/// Возвращает <see cref="StaffEmployeeStatus"/> 
		/// под которой сотрудник стал неактивен <see cref="StaffEmployeeInactiveStatus"/>
		/// </summary>
		/// <param name="inactiveStatus"></param>
		/// <returns></returns>
		private static StaffEmployeeStatus GetStaffEmployeeStatusBy(StaffEmployeeInactiveStatus inactiveStatus)
		{
			switch (inactiveStatus)
			{
				case StaffEmployeeInactiveStatus.Absent:
					return StaffEmployeeStatus.Absent;
				case StaffEmployeeInactiveStatus.Sick:
					return StaffEmployeeStatus.Sick;
				case StaffEmployeeInactiveStatus.BusinessTrip:
					return StaffEmployeeStatus.BusinessTrip;
				case StaffEmployeeInactiveStatus.Vacation:
					return StaffEmployeeStatus.Vacation;
				default:
					throw new NotImplementedException("Can get StaffEmployeeStatus for inactiveStatus = " + inactiveStatus);
			}
		}
		/// <summary>
		/// Returns flag whether current date between two dates
		/// </summary>
		/// <param name="current"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		private bool IsDateBetweenTwoDates(DateTime current, DateTime? start, DateTime? end)
		{
			// Both bounds are inclusive. With start 10:00 and end 18:00, both 10:00 and 18:00
			// count as inside the period.
			if (start != null && end != null)
				return start.Value <= current && current <= end.Value;
			if (start != null)
				return start.Value <= current;
			if (end != null)
				return current <= end.Value;
			// With no bounds at all the date is never treated as inside, so an employee without
			// dates is never made inactive.
			return false;
		}

		/// <summary>
		/// Возвращает сотрудников чьи состояния необходимо перевести с активного на неактивное 
		/// и наоборот с неактивного на активное в соответствии с датами относительно <paramref name="current"/>
		/// </summary>
		/// <param name="current"></param>
		/// <returns></returns>
		private IEnumerable<StaffEmployee> GetCandidatesEmployeesForStatusChange(DateTime current)
		{
			//Create query for a range of employees
			var query = Session.CreateSectionQuery();
			//Query condition for employees search
			//Status = 0 
			//AND 
			//(StartDate <= current OR EndDate >= current) 
			//OR 
			//Status not equal to 0 and (StartDate > current OR EndDate < current)
			query.ConditionGroup.Operation = ConditionGroupOperation.Or;
			var cgActiveEmployees = query.ConditionGroup.ConditionGroups.AddNew();
			cgActiveEmployees.Operation = ConditionGroupOperation.And;
			// Status 0 is compared as the raw enum value and stands for the Active state that the
			// caller checks.
			cgActiveEmployees.ConditionGroups.AddNew().Conditions.AddNew("Status", CalleFen.Platform.ObjectManager.Metadata.FieldType.Enum, ConditionOperation.Equal).Value = 0;
			var cgStatusChange = cgActiveEmployees.ConditionGroups.AddNew();
			cgStatusChange.Operation = ConditionGroupOperation.Or;
			cgStatusChange.Conditions.AddNew("StartDate", CalleFen.Platform.ObjectManager.Metadata.FieldType.DateTime, ConditionOperation.NotGreater).Value = current;
			cgStatusChange.Conditions.AddNew("EndDate", CalleFen.Platform.ObjectManager.Metadata.FieldType.DateTime, ConditionOperation.NotLess).Value = current;
			var cgInactiveEmployees = query.ConditionGroup.ConditionGroups.AddNew();
			cgInactiveEmployees.Operation = ConditionGroupOperation.And;
			var cgDates = cgInactiveEmployees.ConditionGroups.AddNew();
			cgDates.Operation = ConditionGroupOperation.Or;
			// Rows with only one date filled in can match here too, which is why the caller checks
			// the dates again.
			cgDates.Conditions.AddNew("StartDate", CalleFen.Platform.ObjectManager.Metadata.FieldType.DateTime, ConditionOperation.Greater).Value = current;
			cgDates.Conditions.AddNew("EndDate", CalleFen.Platform.ObjectManager.Metadata.FieldType.DateTime, ConditionOperation.Less).Value = current;
			var cgType = cgInactiveEmployees.ConditionGroups.AddNew();
			cgType.Operation = ConditionGroupOperation.Or;
			var conditions = cgType.Conditions;
			// The raw values 1 to 4 match the four statuses that the caller switches back to
			// Active; keep them in step with that check.
			conditions.AddNew("Status", CalleFen.Platform.ObjectManager.Metadata.FieldType.Enum, ConditionOperation.Equal).Value = 1;
			conditions.AddNew("Status", CalleFen.Platform.ObjectManager.Metadata.FieldType.Enum, ConditionOperation.Equal).Value = 2;
			conditions.AddNew("Status", CalleFen.Platform.ObjectManager.Metadata.FieldType.Enum, ConditionOperation.Equal).Value = 3;
			conditions.AddNew("Status", CalleFen.Platform.ObjectManager.Metadata.FieldType.Enum, ConditionOperation.Equal).Value = 4;
			var xmlQuery = query.GetXml();
			var dict = Session.CardManager.GetDictionaryData(StaffDictionaryCard.ID, false);
			var section = dict.Sections[StaffDictionaryCard.Employees.ID];
			var employeesCardData = section.FindRows(xmlQuery);
			// The result is lazy: each StaffEmployee is loaded only while the caller iterates,
			// after the rows have been found.
			return employeesCardData.Select(x => Context.GetObject<StaffEmployee>(x.Id));
		}

		/// <inheritdoc cref="IStaffService.AddNewUnit" />
		public StaffUnit AddNewUnit(StaffUnit parentUnit)
		{
			StaffUnit unit = new StaffUnit();
			if (parentUnit == null)
				this.Staff.Units.Add(unit);
			else
				parentUnit.Units.Add(unit);

			return unit;
		}

		/// <summary>
		/// Добавляет нового сотрудника.
		/// </summary>
		/// <param name="unit">Подразделение-владелец.</param>
		/// <returns>Новый сотрудник. Его необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public StaffEmployee AddNewEmployee(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			StaffEmployee employee = new StaffEmployee();
			employee.RoutingType = StaffEmployeeRoutingType.OnlineTask;
			unit.Employees.Add(employee);

			return employee;
		}

		/// <summary>
		/// Удаляет подразделение.
		/// </summary>
		/// <param name="unit">Подразделение.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public void DeleteUnit(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			// The collections are copied first because DeleteEmployee and the recursive DeleteUnit
			// remove items from the collections being enumerated.
			foreach (StaffEmployee employee in new List<StaffEmployee>(unit.Employees))
				DeleteEmployee(employee);

			foreach (StaffUnit childUnit in new List<StaffUnit>(unit.Units))
				DeleteUnit(childUnit);

			// Role references are removed before the unit itself, because they point to the unit
			// by id and would otherwise be left dangling.
			DeleteRolesElement(unit);

			// Root units live in Staff.Units and nested units in their parent's collection, so
			// removal must go to the right owner.
			if (unit.ParentUnit == null)
				Staff.Units.Remove(unit);
			else
				unit.ParentUnit.RemoveUnit(unit);
		}

		/// <summary>
		/// Возвращает признак, можно ли переместить подразделение так,
		/// чтобы оно принадлежало заданному родительскому подразделению.
		/// </summary>
		/// <param name="unit">Перемещаемое подразделение.</param>
		/// <param name="parentUnit">Родительское подразделение.
		/// Если не указано, подразделение будет перемещено в корневое подразделение.</param>
		/// <returns><strong>true</strong>, если перемещение возможно, иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public Boolean CanMoveUnit(StaffUnit unit, StaffUnit parentUnit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			// дополнительное условие для предотвращения лишних операций
			if (parentUnit == null && unit.ParentUnit == null)
				return false;

			// перемещение компании внутрь подразделения запрещено
			if (unit.Type == StaffUnitType.Organization
				&& parentUnit != null
				&& parentUnit.Type == StaffUnitType.Department)
				return false;

			// перемещение подразделения в корень запрещено
			if (unit.Type == StaffUnitType.Department && parentUnit == null)
				return false;

			// подразделение нельзя переместить внутрь самого себя или своего дочернего подразделения
			for (StaffUnit parent = parentUnit; parent != null; parent = parent.ParentUnit)
			{
				if (this.ObjectsEquals(unit, parent))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Перемещает подразделение так, чтобы оно принадлежало заданному родительскому подразделению.
		/// </summary>
		/// <param name="unit">Перемещаемое подразделение.</param>
		/// <param name="parentUnit">Родительское подразделение.
		/// Если не указано, подразделение будет перемещено в корневое подразделение.</param>
		/// <returns><strong>true</strong>, если подразделение было перемещено, иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public Boolean MoveUnit(StaffUnit unit, StaffUnit parentUnit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (this.CanMoveUnit(unit, parentUnit))
			{
				// A null parent means the root collection of the directory.
				ObjectCollection<StaffUnit> units = (parentUnit == null ? this.Staff.Units : parentUnit.Units);
				base.Context.MoveObject<StaffUnit>(unit, units);
				return true;				
			}

			return false;
		}
		
		/// <summary>
		/// Перемещает указанных сотрудников в заданное подразделение.
		/// </summary>
		/// <param name="employees">Перемещаемый сотрудник.</param>
		/// <param name="unit">Подразделение, в которое перемещается сотрудник.</param>
		/// <param name="moveFolders">Признак, нужно ли перемещать персональную папку сотрудника.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void MoveEmployees(IEnumerable<StaffEmployee> employees, StaffUnit unit, Boolean moveFolders)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (employees == null)
				throw Error.ArgumentNull("employees");

			foreach (StaffEmployee employee in employees)
				MoveEmployee(employee, unit, moveFolders);
		}

		/// <summary>
		/// Перемещает сотрудника в заданное подразделение.
		/// </summary>
		/// <param name="employee">Перемещаемый сотрудник.</param>
		/// <param name="unit">Подразделение, в которое перемещается сотрудник.</param>
		/// <param name="moveFolders">Признак, нужно ли перемещать персональную папку сотрудника.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void MoveEmployee(StaffEmployee employee, StaffUnit unit, Boolean moveFolders)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (employee == null)
				throw Error.ArgumentNull("employee");

			// The employee is moved first, so employee.Unit below already refers to the new unit
			// when the card kind is looked up.
			Context.MoveObject<StaffEmployee> (employee, unit.Employees);

			// The folder is moved only when the target unit has a root folder and the personal
			// folder is not already there.
			if (moveFolders && employee.PersonalFolder != null && unit.RootFolder != null && !ObjectsEquals (employee.PersonalFolder.Parent, unit.RootFolder))
				Context.MoveObject<FoldersFolder>(employee.PersonalFolder, unit.RootFolder.Folders);

			// Руководителем сотрудника становится руководитель подразделения
			employee.Manager = unit.Manager;

			// An employee without its own card kind inherits the kind from the new unit's chain,
			// so the existing card is retyped to match.
			if(!employee.CardEmployeeKindSpecified)
			{
				KindsCardKind cardKind = GetUnitEmployeeCardKind (employee.Unit);
				if(null != employee.CardEmployee)
					employee.CardEmployee.SystemInfo.CardKind = cardKind;
			}
		}

		/// <summary>
		/// Переносит сотрудника в заданное подразделение.
		/// Копирует сотрудника в новое подразделение.
		/// </summary>
		/// <param name="employee">Переносимый сотрудник.</param>
		/// <param name="unit">Подразделение, в которое перенсится сотрудник.</param>
		/// <param name="moveFolders">Признак, нужно ли перемещать персональную папку сотрудника.</param>
		/// <returns></returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public StaffEmployee TransferEmployee(StaffEmployee employee, StaffUnit unit, Boolean moveFolders)
		{
			// Returns null in two cases: the employee is already in the target unit, or it was
			// transferred before. Callers must treat null as "nothing changed", not as a failure.
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (unit == null)
				throw Error.ArgumentNull("unit");

			// Сотрудник уже находится в этом подразделении
			if (ObjectsEquals(employee.Unit, unit))
				return null;

			// Если сотрудник уже перенесен, то выходим, чтобы ничего не изменилось в данных
			if (employee.Status == StaffEmployeeStatus.Transfered)
				return null;

			// The folder is moved before any other change. It is skipped when the folder already
			// sits under the unit's root folder, so repeated calls do not move it again.
			if (moveFolders && employee.PersonalFolder != null && unit.RootFolder != null && !ObjectsEquals (employee.PersonalFolder.Parent, unit.RootFolder))
				Context.MoveObject<FoldersFolder>(employee.PersonalFolder, unit.RootFolder.Folders);

			// The status is captured before it is overwritten with Transfered, because the new
			// record must carry the status the employee had before the transfer, not the transfer
			// marker.
			StaffEmployeeStatus oldStatus = employee.Status;
			// Marking the old record as Transfered makes a second call for the same employee
			// return null early, so a repeated transfer cannot create a second copy.
			employee.Status = StaffEmployeeStatus.Transfered;

			// The new employee is created in the target unit before any data is copied;
			// AddNewEmployee sets OnlineTask routing, which is overwritten further down with the
			// old employee's routing type.
			StaffEmployee newEmployee = AddNewEmployee(unit);

			// The account name is handed over to the new record so that logins resolve to the
			// active copy. The old record keeps a renamed value so that two employees never share
			// one account name.
			String oldUserName = employee.AccountName;

			// переносим учетную запись
			if (!String.IsNullOrEmpty(oldUserName))
			{
				// The suffix comes from the current local time in the current culture's default
				// format, with spaces turned into underscores. For example, "jdoe" becomes
				// something like "jdoe_05.03.2021_14:22:10", depending on culture. Two transfers
				// of the same account within one second would produce the same suffix.
				employee.AccountName = oldUserName + "_" + DateTime.Now.ToString().Replace(' ', '_');
				newEmployee.AccountName = oldUserName;
			}

            // Деактивировать старого сотрудника и исключить из поиска
            Boolean oldNotAvailable = employee.NotAvailable;
            employee.NotAvailable = true;
            Boolean oldNotSearchable = employee.NotSearchable;
            employee.NotSearchable = true;

			// The old record points to its replacement so that lookups starting from the
			// transferred record can reach the active employee.
			StaffEmployee oldActiveEmployee = employee.ActiveEmployee;
			employee.ActiveEmployee = newEmployee;

			// переносим SID учетной записи
            string oldAccountSID = employee.AccountSID;
            // The SID is moved rather than copied, so at any time only one record carries it and
            // SID based matching resolves to the new employee.
            employee.AccountSID = null;

			// Перенос фотографий из старого сотрудника в новый
			foreach (StaffPicture pricture in employee.Pictures)
			{
				StaffPicture newPicture = new StaffPicture();
				newPicture.Picture = pricture.Picture;
				newPicture.ImageFormat = pricture.ImageFormat;
				newEmployee.Pictures.Add(newPicture);
			}

			// перенос сотрудника в группу(ы)
			foreach(StaffGroup group in this.FindEmployeeGroups(employee))
			{
				this.RemoveGroupEmployee(group, employee);
				this.AddEmployeeToGroup(group, newEmployee);
			}

			// перенос в роли
			foreach(StaffRole role in this.FindElementRoles(employee))
			{
				this.DeleteRoleElement(role, employee);
				this.AddRoleEmployee(role, newEmployee);
			}

			newEmployee.FirstName = employee.FirstName;
			newEmployee.MiddleName = employee.MiddleName;
			newEmployee.LastName = employee.LastName;
			newEmployee.Position = employee.Position;
			newEmployee.RoomNumber = employee.RoomNumber;
			newEmployee.Phone = employee.Phone;
			newEmployee.MobilePhone = employee.MobilePhone;
			newEmployee.HomePhone = employee.HomePhone;
			newEmployee.IPPhone = employee.IPPhone;
			newEmployee.Fax = employee.Fax;
			newEmployee.Email = employee.Email;
			// Both records reference the same personal folder. The folder itself was already moved
			// above when moveFolders was set.
			newEmployee.PersonalFolder = employee.PersonalFolder;
			newEmployee.RoutingType = employee.RoutingType;
			newEmployee.IDNumber = employee.IDNumber;
			newEmployee.IDIssuedBy = employee.IDIssuedBy;
			newEmployee.BirthDate = employee.BirthDate;
			newEmployee.Comments = employee.Comments;
			newEmployee.CalendarID = employee.CalendarID;
			// Restores the pre-transfer status captured above, so an employee who was on vacation
			// stays on vacation after the transfer.
			newEmployee.Status = oldStatus;
            newEmployee.NotAvailable = oldNotAvailable;
            newEmployee.NotSearchable = oldNotSearchable;
			newEmployee.Gender = employee.Gender;
			// The new record inherits whatever the old one pointed to before this method changed
			// it. The old record's ActiveEmployee was captured before it was set to newEmployee.
			newEmployee.ActiveEmployee = oldActiveEmployee;
			newEmployee.ADsNotSynchronize = employee.ADsNotSynchronize;
			newEmployee.Importance = employee.Importance;
			// The SID captured before it was cleared on the old record, so the SID now lives only
			// on the new record.
			newEmployee.AccountSID = oldAccountSID;
			newEmployee.DisplayString = employee.DisplayString;
			newEmployee.ClockNumber = employee.ClockNumber;
			newEmployee.IDCode = employee.IDCode;
			newEmployee.LockedFrom = employee.LockedFrom;
			newEmployee.LockedTo = employee.LockedTo;
			newEmployee.CardEmployeeKind = employee.CardEmployeeKind;
			newEmployee.CardEmployeeKindSpecified = employee.CardEmployeeKindSpecified;
			newEmployee.StartDate = employee.StartDate;
			newEmployee.EndDate = employee.EndDate;
			// The manager is taken from the target unit, not copied, in the same way as in
			// MoveEmployee.
			newEmployee.Manager = unit.Manager;

			// The caller must save both records; the changes are only made in the object context
			// here.
			return newEmployee;
		}

		/// <summary>
		/// Удаляет сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public void DeleteEmployee(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			// Group, role and deputy links are removed first, while the employee can still be
			// resolved, and before it is removed from its unit.
			foreach (StaffGroup group in this.FindEmployeeGroups(employee))
				this.RemoveGroupEmployee(group, employee);

			this.DeleteRolesElement(employee);

			// Removes this employee from every other employee's deputy list, not the employee's
			// own deputies.
			foreach (StaffDeputy deputy in FindDeputiesWhereEmployeeIsDeputy(employee))
				this.DeleteDeputy(deputy.ParentEmployee, deputy);

			employee.Unit.Employees.Remove(employee);

			// Изменения должны полностью сохраниться на сервере
			Context.AcceptChanges();

			// Сбрасываем персональную папку в профиле пользователя
			if (!String.IsNullOrEmpty(employee.AccountName))
				this.UserProfileCardService.SetPersonalFolder(employee.AccountName, null);
		}

		/// <summary>
		/// Получает идентификатор календаря, наследуемый сотрудником.
		/// </summary>
		/// <param name="employee">Сотрудник для которого необходимо получить наследуемый календарь.</param>
		/// <returns>Идентификатор календаря. Если календарь не наследуется, возвращает null.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Guid? GetInheritedCalendarId(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			StaffUnit unit = employee.Unit;

			// The first unit up the tree with a non-empty calendar wins. A calendar card that is
			// deleted or in an abnormal state gives null; the search does not go on to higher
			// units.
			while (unit != null && unit.CalendarID == Guid.Empty)
				unit = unit.ParentUnit;

			if (unit != null && Session.CardManager.GetCardState(unit.CalendarID) == CalleFen.Platform.ObjectManager.ObjectState.Normal)
				return unit.CalendarID;

			return null;
		}

		/// <summary>
		/// Получает идентификатор календаря, наследуемый подразделением.
		/// </summary>
		/// <param name="childUnit">подразделение для которого необходимо получить наследуемый календарь.</param>
		/// <returns>Идентификатор календаря. Если календарь не наследуется, возвращает null.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Guid? GetInheritedCalendarId(StaffUnit childUnit)
		{
			if (childUnit == null)
				throw Error.ArgumentNull("childUnit");

			// Starts at the parent, so the unit's own calendar is ignored and only inherited
			// values count.
			StaffUnit unit = childUnit.ParentUnit;

			while (unit != null && unit.CalendarID == Guid.Empty)
				unit = unit.ParentUnit;

			if (unit != null && Session.CardManager.GetCardState(unit.CalendarID) == CalleFen.Platform.ObjectManager.ObjectState.Normal)
				return unit.CalendarID;

			return null;
		}

		/// <summary>
		/// Проверяет существование другого сотрудника с указанной учетной записью.
		/// </summary>
		/// <param name="employee">Проверяемый сотрудник.</param>
		/// <param name="accountName">Учетная запись, которую нужно проверить.</param>
		/// <returns><strong>true</strong>, если другой сотрудник имеет учетную запись <paramref name="accountName"/>
		/// , иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Boolean OtherEmployeeWithSameAccountExists(StaffEmployee employee, String accountName)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			// An empty account name never counts as a duplicate, so many employees may have no
			// account.
			if (String.IsNullOrEmpty(accountName))
				return false;

			QueryObject criteria = new QueryObject(StaffEmployee.AccountNameProperty.Name, accountName);
			criteria.Operation = QueryOperation.And;
			// The employee itself is excluded by its row id, so checking an unchanged account name
			// on an existing employee gives false.
			criteria.AddCriterion("RowID", Context.GetObjectRef(employee).Id, CompareOperation.NotEqual);

			return (base.Context.FindObject<StaffEmployee>(criteria) != null);
		}

		/// <summary>
		/// Настраивает доступ к папке для указанного пользователя.
		/// </summary>
		/// <param name="folder">Папка, доступ к которой нужно получить.</param>
		/// <param name="accountName">Учетная запись, для которой нужно получить доступ к папке.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void SetFoldersRights(FoldersFolder folder, String accountName)
		{
			if (folder == null)
				throw Error.ArgumentNull("folder");

			// Without an account there is nothing to grant, so the folder's access rules are left
			// unchanged.
			if (String.IsNullOrEmpty(accountName))
				return;

			// Получаем текущие права доступа к папке
			CardDataSecurity descriptor = Session.AccessManager.GetAccessControl(SecureObjectType.Card, Context.GetObjectRef(folder).Id, FoldersCard.Folders.ID) as CardDataSecurity;
			// If the descriptor is not CardDataSecurity, no rights are changed and no error is
			// raised.
			if (descriptor != null)
			{
				// Создаем правило с полными правами
				CardDataAccessRule accessRule = new CardDataAccessRule(accountName, CardDataRights.FullControl, 
					System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
					System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow);

				descriptor.AddAccessRule(accessRule);

				// Устанавливаем настройки для папки
				Session.AccessManager.SetAccessControl(SecureObjectType.Card, Context.GetObjectRef(folder).Id, FoldersCard.Folders.ID, descriptor);
			}
		}

		/// <summary>
		/// Создает персональную папку для указанного сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник, для которого нужно создать папку.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		/// <remarks>Имя папки формируется по формату отображения сотрудника в его подразделении
		/// и папка сама задается в карточке сотрудника.</remarks>
		public void CreateEmployeeFolder(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			// The folder name follows the unit's display format for employees, so it changes with
			// that format.
			string folderName = this.GetEmployeeDisplayString(employee.Unit, employee);

			this.CreateEmployeeFolder(employee, folderName);
		}

		/// <summary>
		/// Создает персональную папку для указанного сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник, для которого нужно создать папку.</param>
		/// <param name="folderName">Имя папки, которую нужно создать.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		/// <remarks>Сама задает путь к папке в карточке сотрудника.</remarks>
		public void CreateEmployeeFolder(StaffEmployee employee, String folderName)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			// An empty name skips creation silently, and the employee keeps its current personal
			// folder.
			if (!String.IsNullOrEmpty(folderName))
			{
				FoldersFolder employeeFolder = this.CreateFolder(employee.Unit, folderName);
				employee.PersonalFolder = employeeFolder;

				// The user profile is kept in step with the employee card only for employees that
				// have an account.
				if (!string.IsNullOrEmpty(employee.AccountName))
					this.UserProfileCardService.SetPersonalFolder(employee.AccountName, employee.PersonalFolder);
			}
		}


		/// <summary>
		/// Устанавливает папку, как персональная папка пользователя
		/// </summary>
		/// <param name="employee">Сотрудник, у которого необходимо сменить персональную папку</param>
		/// <param name="folder">Папка, для которой нужно установить персональный тип. Может быть null в случае если папка удаляется</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void ChangeEmployeeFolder(StaffEmployee employee, FoldersFolder folder)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			employee.PersonalFolder = folder;

			if (!string.IsNullOrEmpty(employee.AccountName))
				this.UserProfileCardService.SetPersonalFolder(employee.AccountName, employee.PersonalFolder);
		}

		/// <summary>
		/// Создает персональную папку для указанного подразделения.
		/// </summary>
		/// <param name="unit">Подразделение, для которого необходимо создать папку.</param>
		/// <returns>Созданная папка.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		/// <remarks>Сама задает путь к папке в карточке подразделения.</remarks>
		public FoldersFolder CreateUnitFolder(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			// The folder is created in the parent unit's root folder, so a root unit with no
			// parent makes CreateFolder throw.
			FoldersFolder folder = this.CreateFolder(unit.ParentUnit, unit.Name);
			unit.RootFolder = folder;

			return folder;
		}

		/// <summary>
		/// Создает папку внутри указанного подразделения.
		/// </summary>
		/// <param name="parentUnit">Подразделение-владелец папки.</param>
		/// <param name="folderName">Имя создаваемой папки.</param>
		/// <returns>Созданная папка.</returns>
		public FoldersFolder CreateFolder(StaffUnit parentUnit, string folderName)
		{
			if (parentUnit == null)
				throw Error.ArgumentNull("parentUnit");

			if (parentUnit.RootFolder == null)
				throw Error.ArgumentNull("parentUnit.RootFolder");

			if (string.IsNullOrEmpty(folderName))
				throw Error.ArgumentNull("folderName");

			FoldersFolder parentFolder = parentUnit.RootFolder;
			// A reference folder is resolved to its target, so the new folder is added to the real
			// folder. A reference without a target leaves parentFolder null and the method returns
			// null.
			if (parentFolder.FolderType == FolderType.Delegate)
			{
				if (parentFolder.Reference != null)
					parentFolder = Context.GetObject<FoldersFolder>(parentFolder.Reference.Value);
				else
					parentFolder = null;
			}

			if (parentFolder != null)
			{
				FoldersFolder folder = new FoldersFolder();
				// Sibling names are compared case-insensitively. For a name "Sales" where "sales"
				// and "Sales_2" already exist, the result is "Sales_3".
				string uniqueName = GetUniqueName(new HashSet<string>(parentFolder.Folders.Select(childFolder => childFolder.Name), StringComparer.OrdinalIgnoreCase), folderName);
				folder.Name = uniqueName;
				folder.CreateDate = DateTime.Now;
				// CreatedBy is the session account name. Without a session the unit name is stored
				// instead.
				if (Session != null)
					folder.CreatedBy = Session.Properties["AccountName"].Value.ToString();
				else
					folder.CreatedBy = parentUnit.Name;
				parentFolder.Folders.Add(folder);

				return folder;
			}

			return null;
		}

		/// <summary>
		/// Проверяет, как настроен провайдер электронной подписи
		/// </summary>
		public bool CheckSignatureAndEncryptionSetting()
		{
			string extensionName = "CalleFen.TakeOffice.Settings.AddIn.TakeOfficeExtension";
			string settingGroupName = "CryptographicSettings";
			string settingName = "CryptProviderType";

			// Ищем расширение
			var extensionRowData = Session.CardManager.GetDictionaryData(
				SettingsCard.ID).Sections[SettingsCard.Extensions.ID].Rows.Filter("@Name='" + extensionName + "'").FirstOrDefault();

			if (extensionRowData != null)
			{
				// Ищем группу настроек
				var settingGroupRowData = extensionRowData.ChildSections[SettingsCard.SettingGroups.ID].Rows.Filter("@Name='" + settingGroupName + "'").FirstOrDefault();

				if (settingGroupRowData != null)
				{
					// Ищем настройку
					var cryptProviderTypeRowData = settingGroupRowData.ChildSections[SettingsCard.Settings.ID].Rows.Filter("@Name='" + settingName + "'")
						 .FirstOrDefault();

					// A missing row or a missing value counts as 0, which means no crypto provider
					// is configured.
					return (cryptProviderTypeRowData?.GetInt32("Value") ?? 0) != 0;
				}
			}

			return false;
		}

		/// <summary>
		/// Ищет настройки доступа заместителей к карточкам в карточке настроек
		/// </summary>
		public DeputyAccessSettings GetDeputyAccessRightsSetting()
		{
			DeputyAccessSettings settings = new DeputyAccessSettings();
			// The default is Custom, and it is kept when the setting is missing or has an unknown
			// value. In that case CustomDefaultAccessRights keeps the default of
			// DeputyAccessSettings.
			settings.AccessRightsMode = DeputyAccessRights.Custom;

			string extensionName = "CalleFen.TakeOffice.Settings.AddIn.TakeOfficeExtension";
			string settingName = "CardsDeputyAccessRights";
			string customSettingName = "CardsDeputyAccessCustomDefault";
			string settingGroupName = "CardsSettings";

			// Ищем расширение
			var extensionRowData = Session.CardManager.GetDictionaryData(
				SettingsCard.ID).Sections[SettingsCard.Extensions.ID].Rows.Filter("@Name='" + extensionName + "'").FirstOrDefault();

			if (extensionRowData != null)
			{
				// Ищем группу настроек
				var settingGroupRowData = extensionRowData.ChildSections[SettingsCard.SettingGroups.ID].Rows.Filter("@Name='" + settingGroupName + "'").FirstOrDefault();

				if (settingGroupRowData != null)
				{
					// Ищем настройку
					var generalSettingRowData = settingGroupRowData.ChildSections[SettingsCard.Settings.ID].Rows.Filter("@Name='" + settingName + "'")
						 .FirstOrDefault();

					if (generalSettingRowData != null)
						switch (generalSettingRowData.GetInt32("Value"))
						{
							// The stored values 0, 1 and 2 are mapped to All, None and Custom;
							// other values leave the default Custom.
							case 0:
								settings.AccessRightsMode = DeputyAccessRights.All;
								break;
							case 1:
								settings.AccessRightsMode = DeputyAccessRights.None;
								break;
							case 2:
								settings.AccessRightsMode = DeputyAccessRights.Custom;
								break;
							default:
								break;
						}

					if (settings.AccessRightsMode == DeputyAccessRights.Custom)
					{
						var customSettingRowData = settingGroupRowData.ChildSections[SettingsCard.Settings.ID].Rows.Filter("@Name='" + customSettingName + "'")
							.FirstOrDefault();

						if (customSettingRowData != null)
						{
							int? customValue = customSettingRowData.GetInt32("Value");
							if (customValue.HasValue)
								settings.CustomDefaultAccessRights = customValue.Value == 1;
						}
					}
				}
			}

			return settings;
		}
		#endregion

		#region Units

		/// <summary>
		/// Распространяет режим недоступности на сотрудников и дочерние подразделения.
		/// </summary>
		/// <param name="unit">Подразделение.</param>
		/// <exception cref="System.ArgumentNullException"/>
		public void PropagateNotAvailable(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			foreach (StaffEmployee employee in unit.Employees)
			{
				// Employees get both flags from the unit, so an unavailable unit also hides its
				// employees from search. Employees whose NotAvailable already matches keep their
				// own NotSearchable value.
				if (employee.NotAvailable != unit.NotAvailable)
				{
					employee.NotAvailable = unit.NotAvailable;
					employee.NotSearchable = unit.NotAvailable;
				}
			}

			foreach (StaffUnit childUnit in unit.Units)
			{
				if (childUnit.NotAvailable != unit.NotAvailable)
					childUnit.NotAvailable = unit.NotAvailable;

				// The recursion goes into every child, including those whose flag already matched,
				// so deeper levels are aligned as well.
				PropagateNotAvailable(childUnit);
			}
		}

		/// <summary>
		/// Определяет тип персональной папки для сотрудников подразделения. Если доступен отчет, значение берется из него,
		/// иначе значение поля PersonalFolderType ищется в подразделении и его родительских подразделениях
		/// </summary>
		/// <param name="staffUnit">Подразделение, в котором нужно проверить наличие персональной папки по умолчанию</param>
		/// <returns>Ссылка на карточку типа папки, если такая карточка есть в подразделении или одном из его родительских подразделений, либо null,
		/// если значение поля PersonalFolderType ни в одном из подразделений не заполнено</returns>
		public Guid? GetPersonalFolderTypeExtForUnitEmployees(StaffUnit staffUnit)
		{
			if (staffUnit == null)
				throw Error.ArgumentNull("staffUnit");

			Guid? folderTypeExt = null;
            // A configured report takes priority over the unit tree. If the report returns no row,
            // the result is null and the unit tree is not consulted.
            if(Session.ReportManager.Reports.Contains(GetUnitPersonalFolderTypeExtId))
            {
                Report report = Session.ReportManager.Reports[GetUnitPersonalFolderTypeExtId];
                // The unit id is passed only if the report declares that parameter; otherwise the
                // report runs without it.
                if (report.Parameters.Contains(UnitIdParameterName))
                {
                    report.Parameters[UnitIdParameterName].Value = Context.GetObjectRef<StaffUnit>(staffUnit).Id;
                }
                InfoRow reportRow = report.GetData().FirstOrDefault();
                if(null != reportRow)
                {
                    folderTypeExt = reportRow.GetGuid("ReturnValue");
                }
            }
            else
            {
                StaffUnit unit = staffUnit;
                // Walks up to the first unit with a folder type. If none has one, the root unit's
                // empty value is returned.
                while (unit.ParentUnit != null && !unit.PersonalFolderType.HasValue)
                {
                    unit = unit.ParentUnit;
                }

                folderTypeExt = unit.PersonalFolderType;
            }
			return folderTypeExt;
		}
		#endregion

		#region Employees display format

		/// <summary>
		/// Получает все форматируемые поля карт в формате <see cref="ViewCardField"/>
		/// </summary>
		/// <returns>Список всех полей карт <see cref="ViewCardField"/></returns>
		public List<ViewCardField> GetEmployeeAllFormatFields()
		{
			var fields = new List<ViewCardField>();

			var cardModel = MetadataProvider.GetSection(StaffDictionaryCard.Employees.ID);

			// These fields are not offered for the display format; they are excluded by
			// case-insensitive name.
			var notUsedFields = new HashSet<string>(new[]
			{
				"RoutingType",
				"Status",
				"Gender",
				"ADsNotSynchronize",
				"AccountSID",
				"DisplayString",
				"CardEmployeeKindSpecified"
			}, StringComparer.OrdinalIgnoreCase);

			foreach (var modelField in cardModel.Fields)
			{
				if (IsViewField(modelField) && !notUsedFields.Contains(modelField.Name))
					fields.Add(new ViewCardField(cardModel.Id, modelField.Name, modelField.DisplayName.GetLocalization(CultureInfo.CurrentUICulture)));
			}

			// These four names are not card fields. GetEmployeeDisplayString resolves them
			// specially, so the names must stay in step with the constants.
			fields.Add(new ViewCardField(cardModel.Id, employeeShortNameSpecialField, Resources.StaffDictionary_EmployeeShortNameFieldCaption));
			fields.Add(new ViewCardField(cardModel.Id, employeeUnitNameSpecialField, Resources.StaffDictionary_EmployeeUnitNameFieldCaption));
			fields.Add(new ViewCardField(cardModel.Id, employeePositionNameSpecialField, Resources.StaffDictionary_EmployeePositionNameFieldCaption));
			fields.Add(new ViewCardField(cardModel.Id, employeePositionShortNameSpecialField, Resources.StaffDictionary_EmployeePositionShortNameFieldCaption));

			// The list is sorted by localized caption, so the order depends on the UI culture.
			return fields.OrderBy(field => field.DisplayName).ToList();
		}

		/// <summary>
		/// Применяет указанный формат отображения для сотрудников в подразделении
		/// </summary>
		/// <param name="unit">Подразделение</param>
		/// <param name="applyToChildUnits">Необходимо ли применить формат отображения сотрудников для дочерних подразделений</param>
		public void ApplyDisplayFormatToEmployees(StaffUnit unit, bool applyToChildUnits)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			// The unit's current format is passed on as the template that is copied to every child
			// unit.
			ApplyDisplayFormatToEmployees(unit, unit.EmployeesFormat, applyToChildUnits);
		}

		/// <summary>
		/// Применяет указанный формат отображения для сотрудников в подразделении
		/// </summary>
		/// <param name="unit">Подразделение</param>
		/// <param name="formatFields">Формат отображения</param>
		/// <param name="applyToChildUnits">Необходимо ли применить формат отображения сотрудников для дочерних подразделений</param>
		private void ApplyDisplayFormatToEmployees(StaffUnit unit, IEnumerable<StaffEmployeesFormat> formatFields, bool applyToChildUnits)
		{
			foreach (var employee in unit.Employees)
			{
				//Если сотрудника редактирует другой пользователь, то не трогаем его
				if (LockService.IsObjectLockedByAnotherUser(employee))
					continue;

				employee.DisplayString = GetEmployeeDisplayString(unit, employee);
			}

			if (applyToChildUnits)
				foreach (var childUnit in unit.Units)
				{
					//Если подразделение редактирует другой пользователь, то не трогаем его формат
					if (!LockService.IsObjectLockedByAnotherUser(childUnit))
					{
						// The child's format is replaced entirely, not merged, before the parent's
						// items are copied in.
						childUnit.EmployeesFormat.Clear();
						foreach (var format in formatFields)
						{
							var newFormat = AddNewEmployeeFormatItem(childUnit);
							newFormat.FieldName = format.FieldName;
							newFormat.FirstLetterOnly = format.FirstLetterOnly;
							newFormat.Order = format.Order;
							newFormat.Prefix = format.Prefix;
							newFormat.Suffix = format.Suffix;
						}
					}
					// The original format list is passed down, not the child's copy, so every
					// level gets the same template.
					ApplyDisplayFormatToEmployees(childUnit, formatFields, true);
				}
		}

		/// <summary>
		/// Добавляет новый формат отображения для подразделения
		/// </summary>
		/// <param name="unit">Подразделение</param>
		public StaffEmployeesFormat AddNewEmployeeFormatItem(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			StaffEmployeesFormat item = new StaffEmployeesFormat();

			unit.EmployeesFormat.Add(item);

			return item;
		}

		/// <summary>
		/// Удаляет формат отображения для подразделения
		/// </summary>
		/// <param name="unit">Подразделение</param>
		/// <param name="item">Формат отображения</param>
		public void DeleteEmployeeFormatItem(StaffUnit unit, StaffEmployeesFormat item)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (item == null)
				throw Error.ArgumentNull("item");

			unit.EmployeesFormat.Remove(item);
		}

		/// <summary>
		/// Получает отображаемое представление сотрудника в подразделении в формате указанном в подразделении
		/// </summary>
		/// <param name="unit">Подразделение</param>
		/// <param name="employee">Сотрудник</param>
		public string GetEmployeeDisplayString(StaffUnit unit, StaffEmployee employee)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (employee == null)
				throw Error.ArgumentNull("employee");

			var result = string.Empty;

			// Without any format items the full name is used.
			if (unit.EmployeesFormat.Count == 0)
				result = employee.FullName;
			else
				foreach (var format in unit.EmployeesFormat)
				{
					string fieldValue;

					switch (format.FieldName)
					{
						case employeeShortNameSpecialField:
							fieldValue = employee.EmplName;
							break;
						case employeeUnitNameSpecialField:
							fieldValue = unit.Name;
							break;
						case employeePositionNameSpecialField:
							fieldValue = employee.Position != null ? employee.Position.Name : string.Empty;
							break;
						case employeePositionShortNameSpecialField:
							fieldValue = employee.Position != null ? employee.Position.ShortName : string.Empty;
							break;
						default:
							// Unknown field names give an empty value, so only the prefix and
							// suffix of such an item show up.
							fieldValue = GetFieldValue(employee, format.FieldName) ?? string.Empty;
							break;
					}

					// FirstLetterOnly keeps only the first character. For example, "Ivan" with the
					// suffix "." gives "I.".
					if (format.FirstLetterOnly && !string.IsNullOrEmpty(fieldValue))
						fieldValue = fieldValue.Substring(0, 1);

					result += format.Prefix + fieldValue + format.Suffix;
				}

			// Surrounding spaces left by prefixes or suffixes of empty fields are trimmed, but
			// spaces inside the string are kept.
			return result.Trim();
		}

		/// <summary>
		/// Возвращает значение поля карточки сотрудника <see cref="StaffEmployee"/>
		/// </summary>
		/// <param name="employee">Сотрудник</param>
		/// <param name="fieldName">Имя поля</param>
		private static string GetFieldValue(StaffEmployee employee, string fieldName)
		{
			switch (fieldName)
			{
				case "DisplayString":
					return employee.DisplayString;
				case "Phone":
					return employee.Phone;
				case "Email":
					return employee.Email;
				case "AccountName":
					return employee.AccountName;
				case "AccountSID":
					return employee.AccountSID;
				case "ADsNotSynchronize":
					return employee.ADsNotSynchronize ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
				case "BirthDate":
					// Dates use the short date pattern of the current culture, so the display
					// string depends on the culture of whoever applies the format.
					return employee.BirthDateSpecified ? employee.BirthDate.ToString("d") : string.Empty;
				case "Comments":
					return employee.Comments;
				case "Fax":
					return employee.Fax;
				case "FirstName":
					return employee.FirstName;
				case "Gender":
					return Enum.GetName(typeof(StaffEmployeeGender), employee.Gender);
				case "HomePhone":
					return employee.HomePhone;
				case "IDCode":
					return employee.IDCode;
				case "IDIssuedBy":
					return employee.IDIssuedBy;
				case "IDNumber":
					return employee.IDNumber;
				case "IPPhone":
					return employee.IPPhone;
				case "LastName":
					return employee.LastName;
				case "LockedFrom":
					return employee.LockedFrom != null ? employee.LockedFrom.Value.ToString("d") : string.Empty;
				case "LockedTo":
					return employee.LockedTo != null ? employee.LockedTo.Value.ToString("d") : string.Empty;
				case "StartDate":
					return employee.StartDate != null ? employee.StartDate.Value.ToString("d") : string.Empty;
				case "EndDate":
					return employee.EndDate != null ? employee.EndDate.Value.ToString("d") : string.Empty;
				case "MiddleName":
					return employee.MiddleName;
				case "MobilePhone":
					return employee.MobilePhone;
				case "RoomNumber":
					return employee.RoomNumber;
				case "Importance":
					return employee.Importance.ToString();
				case "ClockNumber":
					return employee.ClockNumber;
				case "SyncTag":
					return employee.SyncTag;
				case "IsDefault":
					return employee.IsDefault ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
				case "NotAvailable":
					return employee.NotAvailable ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
				case "NotSearchable":
					return employee.NotSearchable ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
				case "ShowAccountDialog":
					return employee.ShowAccountDialog ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Получает представление сотрудника для подразделения в виде строки форматирования
		/// </summary>
		/// <param name="unit">Подразделение</param>
		public string GetEmployeesDisplayFormat(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			var formatBuilder = new StringBuilder();
			foreach (var item in unit.EmployeesFormat.OrderBy(format => format.Order).ToList())
			{
				// Guid.Empty selects the employee section, so the special fields get their
				// resource captions.
				var fieldDisplayName = GetEmployeeFieldDisplayName(Guid.Empty, item.FieldName) ?? string.Empty;

				// The format shows the captured part in brackets. For example, "Name" with
				// FirstLetterOnly becomes "N(ame)".
				if (item.FirstLetterOnly && fieldDisplayName.Length > 1)
					fieldDisplayName = fieldDisplayName.Substring(0, 1) + "(" + fieldDisplayName.Substring(1) + ")";

				formatBuilder.Append(item.Prefix);
				formatBuilder.Append(fieldDisplayName);
				formatBuilder.Append(item.Suffix);
			}
			return formatBuilder.ToString();
		}
		#endregion

		#region Cards

		/// <summary>
		/// Выполняет поиск карточки подразделения. При необходимости создает новую.
		/// </summary>
		/// <param name="unit">Подразделение, чья карточка должна быть возвращена.</param>
		/// <param name="createNew"><strong>true</strong>, если была создана новая карточка,
		/// иначе <strong>false</strong>.</param>
		/// <returns>Карточка подразделения.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public DepartmentCard OpenOrCreateDepartmentCard(StaffUnit unit, out Boolean createNew)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			createNew = false;
			KindsCardKind cardKind = this.GetUnitCardKind(unit);

			if (cardKind != null)
			{
				StatesCardKindStateSetting cardKindStateSetting = Context.GetService<IStateService>().GetPreferredCardKindSetting(cardKind);

				if (unit.CardDepartment != null)
				{
					// An existing card is retyped and its state is reset to the first state of the
					// preferred setting every time it is opened.
					unit.CardDepartment.SystemInfo.CardKind = cardKind;

					if (cardKindStateSetting != null)
						unit.CardDepartment.SystemInfo.State = cardKindStateSetting.FirstState;
				}
				else
				{
					CalleFen.Platform.ObjectModel.ObjectState unitState = ServiceUtil.GetService<IObjectStateService>(Context).GetObjectState(unit);
					Guid unitId = Context.GetObjectRef<StaffUnit>(unit).Id;
					UserSession session = ServiceUtil.GetService<UserSession>(Context);
					// A card is created only if the unit can be written, either by its object
					// state or by an explicit access check with right value 2. Otherwise null may
					// be returned while createNew stays false.
					if (((unitState.Flags & ObjectStateFlags.CanWrite) == ObjectStateFlags.CanWrite)
						|| (session.AccessManager.AccessCheck(SecureObjectType.Card, unitId, StaffDictionaryCard.Units.ID, 2))
						)
					{
						DepartmentCard departmentCard = new DepartmentCard();
						departmentCard.SystemInfo.CardKind = cardKind;

						if (cardKindStateSetting != null)
							departmentCard.SystemInfo.State = cardKindStateSetting.FirstState;

						// The card is saved and refreshed before it is linked, so the unit stores
						// a reference to a persisted card. AcceptChanges then commits that link.
						Context.AddObject(departmentCard);
						Context.SaveObject(departmentCard);
						Context.RefreshObject(ref departmentCard);
						unit.CardDepartment = departmentCard;
						Context.AcceptChanges();

						createNew = true;
					}
				}

				return unit.CardDepartment;
			}
			else
			{
				// Сохранение перед вызовом представления не происходит в случае, если не установлен вид карточки.
				// Значит нужно сохранить вручную, чтобы все связанные карточки тоже были созданы заранее.
				Context.AcceptChanges();
				return null;
			}
		}

		/// <summary>
		/// Выполняет поиск карточки сотрудника. При необходимости создает новую.
		/// </summary>
		/// <param name="employee">Сотрудник, чья карточка должна быть возвращена.</param>
		/// <param name="createNew"><strong>true</strong>, если была создана новая карточка,
		/// иначе <strong>false</strong>.</param>
		/// <returns>Карточка сотрудника.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public EmployeeCard OpenOrCreateEmployeeCard(StaffEmployee employee, out Boolean createNew)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			createNew = false;
			KindsCardKind cardKind = this.GetEmployeeCardKind(employee);

			if (cardKind != null)
			{
				StatesCardKindStateSetting cardKindStateSetting = Context.GetService<IStateService>().GetPreferredCardKindSetting(cardKind);

				if (employee.CardEmployee != null)
				{
					employee.CardEmployee.SystemInfo.CardKind = cardKind;

					if (cardKindStateSetting != null)
						employee.CardEmployee.SystemInfo.State = cardKindStateSetting.FirstState;
				}
				else
				{
					CalleFen.Platform.ObjectModel.ObjectState employeeState = ServiceUtil.GetService<IObjectStateService>(Context).GetObjectState(employee);
					Guid employeeId = Context.GetObjectRef<StaffEmployee> (employee).Id;
					UserSession session = ServiceUtil.GetService<UserSession>(Context); 
					if (((employeeState.Flags & ObjectStateFlags.CanWrite) == ObjectStateFlags.CanWrite)
						|| (session.AccessManager.AccessCheck(SecureObjectType.Card, employeeId, StaffDictionaryCard.Employees.ID, 2))
						)
					{
						EmployeeCard employeeCard = new EmployeeCard();
						employeeCard.SystemInfo.CardKind = cardKind;

						if (cardKindStateSetting != null)
							employeeCard.SystemInfo.State = cardKindStateSetting.FirstState;

						Context.AddObject(employeeCard);
						Context.SaveObject(employeeCard);
						Context.RefreshObject(ref employeeCard);
						employee.CardEmployee = employeeCard;
						Context.AcceptChanges();

						createNew = true;
					}
				}

				return employee.CardEmployee;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Выполняет поиск карточки сотрудника. При необходимости создает новую.
		/// </summary>
		/// <param name="employee">Сотрудник, чья карточка должна быть возвращена.</param>
		/// <param name="createNew"><strong>true</strong>, если была создана новая карточка,
		/// иначе <strong>false</strong>.</param>
		/// <param name="attachNewCardToEmployee">Признак, нужно ли привязать созданную карточку к сотруднику.</param>
		/// <returns>Карточка сотрудника.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public EmployeeCard OpenOrCreateEmployeeCard(StaffEmployee employee, out Boolean createNew, bool attachNewCardToEmployee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			createNew = false;
			KindsCardKind cardKind = this.GetEmployeeCardKind(employee);

			if (cardKind != null)
			{
				StatesCardKindStateSetting cardKindStateSetting = Context.GetService<IStateService>().GetPreferredCardKindSetting(cardKind);

				if (employee.CardEmployee != null)
				{
					employee.CardEmployee.SystemInfo.CardKind = cardKind;

					if (cardKindStateSetting != null)
						employee.CardEmployee.SystemInfo.State = cardKindStateSetting.FirstState;
					// Unlike the other overload, this one returns immediately and does not commit
					// any changes for an existing card.
					return employee.CardEmployee;
				}
				else
				{
					CalleFen.Platform.ObjectModel.ObjectState employeeState = ServiceUtil.GetService<IObjectStateService>(Context).GetObjectState(employee);
					Guid employeeId = Context.GetObjectRef<StaffEmployee> (employee).Id;
					UserSession session = ServiceUtil.GetService<UserSession>(Context); 
					if (((employeeState.Flags & ObjectStateFlags.CanWrite) == ObjectStateFlags.CanWrite)
						|| (session.AccessManager.AccessCheck(SecureObjectType.Card, employeeId, StaffDictionaryCard.Employees.ID, 2))
						)
					{
						EmployeeCard employeeCard = new EmployeeCard();
						employeeCard.SystemInfo.CardKind = cardKind;

						if (cardKindStateSetting != null)
							employeeCard.SystemInfo.State = cardKindStateSetting.FirstState;

						Context.AddObject(employeeCard);
						Context.SaveObject(employeeCard);
						Context.RefreshObject(ref employeeCard);
						// When attachNewCardToEmployee is false, the card is saved but stays
						// unlinked. The caller gets the only reference to it.
						if(attachNewCardToEmployee)
						{
							employee.CardEmployee = employeeCard;
						}
						Context.AcceptChanges();

						createNew = true;
						return employeeCard;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Возвращает вид карточки для подразделения.
		/// </summary>
		/// <param name="unit">Подразделение для которого необходимо определить вид карточки.</param>
		/// <returns>Вид карточки или null, если подходящий вид не был найден.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public KindsCardKind GetUnitCardKind(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			// The kind is inherited upward. The directory-wide user setting applies only when no
			// unit in the chain sets one.
			if (unit.KindSpecified)
				return unit.Kind;

			if (unit.ParentUnit == null)
				return (this.Staff.UserSettings.UnitKindSpecified ? this.Staff.UserSettings.UnitKind : null);
			else
				return this.GetUnitCardKind(unit.ParentUnit);
		}

		/// <summary>
		/// Возвращает вид карточки для сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник для которого необходимо определить вид карточки.</param>
		/// <returns>Вид карточки или null, если подходящий вид не был найден.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public KindsCardKind GetEmployeeCardKind(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			// The employee's own kind takes priority over the unit chain.
			if (employee.CardEmployeeKindSpecified)
				return employee.CardEmployeeKind;

			return this.GetUnitEmployeeCardKind(employee.Unit);
		}

		/// <summary>
		/// Возвращает вид карточки для сотрудника в подразделении.
		/// </summary>
		/// <param name="unit">Подразделение для которого необходимо определить вид карточки сотрудника.</param>
		/// <returns>Вид карточки или null, если подходящий вид не был найден.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public KindsCardKind GetUnitEmployeeCardKind(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (unit.EmployeeKindSpecified)
				return unit.EmployeeKind;

			if (unit.ParentUnit == null)
				return (this.Staff.UserSettings.EmployeeKindSpecified ? this.Staff.UserSettings.EmployeeKind : null);
			else
				return this.GetUnitEmployeeCardKind(unit.ParentUnit);
		}
		#endregion

		#region Positions

		/// <summary>
		/// Удаляет должность.
		/// </summary>
		/// <param name="position">Должность.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeletePosition(StaffPosition position)
		{
			if (position == null)
				throw Error.ArgumentNull("position");

			this.Staff.Positions.Remove(position);
		}

		/// <summary>
		/// Добавляет новую должность.
		/// </summary>
		/// <returns>Новая должность.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public StaffPosition AddNewPosition()
		{
			StaffPosition position = new StaffPosition();
			this.Staff.AddPosition(position);

			return position;
		}

		/// <summary>
		/// Проверяет существование другой должности с заданным именем.
		/// </summary>
		/// <param name="position">Проверяемая должность.</param>
		/// <param name="name">Имя, которое нужно проверить.</param>
		/// <returns><strong>true</strong>, если другая должность имеет имя <paramref name="name"/>
		/// , иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Boolean OtherPositionWithSameNameExists(StaffPosition position, String name)
		{
			if (position == null)
				throw Error.ArgumentNull("position");

			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			// The in-memory list is checked first so that unsaved positions count. The server
			// query then finds saved positions that are not loaded. The names are compared
			// case-insensitively.
			Boolean exists = this.Staff.Positions.Any(oldPosition => (oldPosition != null) &&
				(!this.ObjectsEquals(oldPosition, position)) &&
				(String.Equals(oldPosition.Name, name, StringComparison.OrdinalIgnoreCase)));

			if (!exists)
			{
				QueryObject criteria = new QueryObject(StaffPosition.NameProperty.Name, name);
				criteria.Operation = QueryOperation.And;
				criteria.AddCriterion("RowID", Context.GetObjectRef(position).Id, CompareOperation.NotEqual);

				exists = (base.Context.FindObject<StaffPosition>(criteria) != null);
			}

			return exists;
		}
		#endregion

		#region Deputies

		/// <summary>
		/// Добавляет заместителей сотрудника - всех членов указанной группы,
		/// которые еще не являются его заместителями.
		/// </summary>
		/// <param name="employee">Сотрудник, которому добавляются заместители.</param>
		/// <param name="group">Группа.</param>
		private void AddDeputyGroup(StaffEmployee employee, StaffGroup group)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (group == null)
				throw Error.ArgumentNull("group");

			// список сотрудников, которые уже заместители указанного
			IEnumerable<StaffEmployee> employeesDeputies = employee.Deputies.Select(x => x.Employee);

			// добавление заместителей
			foreach (StaffEmployee groupEmployee in group.Employees.Except(employeesDeputies))
			{
				StaffDeputy deputy = new StaffDeputy();
				deputy.Employee = groupEmployee;

				employee.Deputies.Add(deputy);
			}
		}

		/// <summary>
		/// Добавляет заместителя сотруднику.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <returns>Новый заместитель. Его необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffDeputy AddDeputy(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			StaffDeputy deputy = new StaffDeputy();
			// New deputies are created in the performing state.
			deputy.Performing = true;

			employee.Deputies.Add(deputy);

			return deputy;
		}

		/// <summary>
		/// Удаляет заместителя.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <param name="deputy">Заместитель.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeleteDeputy(StaffEmployee employee, StaffDeputy deputy)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (deputy == null)
				throw Error.ArgumentNull("deputy");

			employee.Deputies.Remove(deputy);
		}
		
		/// <summary>
		/// Ищет в организационной структуре все записи, в которых сотрудник является заместителем.
		/// </summary>
		/// <param name="employee">Сотрудник.</param>
		/// <returns>Список записей о заместителях, указывающих на сотрудника.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<StaffDeputy> FindDeputiesWhereEmployeeIsDeputy(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			Guid employeeId = Context.GetObjectRef(employee).Id;
			QueryObject criteria = new QueryObject();
			criteria.AddCriterion(StaffDeputy.EmployeeProperty.Name, employeeId);

			// The search runs on the server across all employees' deputy lists, so unloaded
			// entries are found too.
			return Context.FindObjects<StaffDeputy>(criteria).ToList();
		}

		/// <summary>
		/// Проверяет наличие активного заместителя у указанных сотрудников.
		/// </summary>
		/// <param name="employees">Сотрудники.</param>
		/// <returns><strong>true</strong>, если у сотрудников есть активные заместители, иначе <strong>false</strong>.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public Boolean HasActiveDeputy(IEnumerable<StaffEmployee> employees)
		{
			foreach (StaffEmployee employee in employees)
			{
				// Stops at the first employee that has an active deputy. A null collection throws.
				if (this.FindActiveDeputy(employee) != null)
					return true;
			}

			return false;
		}
        #endregion

		#region Groups

		/// <summary>
		/// Возвращает элементы группы.
		/// </summary>
		/// <param name="group">Группа, элементы которой нужно получить.</param>
		/// <param name="selection">Признак, нужно ли выбирать только доступные элементы группы.</param>
		/// <returns>Список элементов группы.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IEnumerable<StaffGroupItem> GetGroupItems(StaffGroup group, Boolean selection)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			// Если необходимо выбрать только доступные элементы, исключаем элементы,
			// ссылающиеся на недоступных сотрудников.
			return selection
				? group.GroupItems.Where(item => item.Employee == null || !item.Employee.NotAvailable)
				: group.GroupItems;
		}

		/// <summary>
		/// Добавляет новую группу.
		/// </summary>
		/// <param name="parentGroup">Родительская группа, к которой добавляется группа.
		/// Если не указано, добавляет к корням групп.</param>
		/// <returns>Новая группа. Её необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffGroup AddNewGroup(StaffGroup parentGroup)
		{
			StaffGroup group = new StaffGroup();

			if (parentGroup == null)
				this.Staff.Groups.Add(group);
			else
				parentGroup.Groups.Add(group);

			return group;
		}

		/// <summary>
		/// Копирует группу в указанную родительскую группу или рабочую структуру.
		/// </summary>
		///<param name="group">Группа для копирования.</param>
		/// <param name="parentGroup">Родительская группа, куда следует включить копию группы. Если <strong>null</strong>,
		/// копия будет добавлена в структуру верхнего уровня.</param>
		/// <returns>Копия группы.</returns>
		public StaffGroup CopyGroup(StaffGroup group, StaffGroup parentGroup)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			// The copy action is empty, so the copy keeps every field of the source group,
			// including its name.
			return Context.CopyObject(group, parentGroup == null ? Staff.Groups : parentGroup.Groups, copy => { });
		}

		/// <summary>
		/// Возвращает признак, что группу можно переместить в указанную родительскую группу.
		/// </summary>
		/// <param name="group">Группа, которую можно переместить.</param>
		/// <param name="parentGroup">Родительская группа, для которой проверяется возможность перемещения.</param>
		/// <returns><strong>true</strong>, если перемещение возможно, иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Boolean CanMoveGroup(StaffGroup group, StaffGroup parentGroup)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			// дополнительное условие для предотвращения лишних операций
			if (parentGroup == null && group.ParentGroup == null)
				return false;

			// обеспечивается проверка на перемещение группы в дочернюю группу
			for (StaffGroup parent = parentGroup; parent != null; parent = parent.ParentGroup)
			{
				if (this.ObjectsEquals(group, parent))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Перемещает группу в указанную родительскую группу.
		/// </summary>
		/// <param name="group">Группа, которую нужно переместить.</param>
		/// <param name="parentGroup">Родительская группа, в которую перемещается группа.</param>
		/// <returns><strong>true</strong>, если группа перемещена, иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Boolean MoveGroup(StaffGroup group, StaffGroup parentGroup)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (this.CanMoveGroup(group, parentGroup))
			{
				ObjectCollection<StaffGroup> groups = (parentGroup == null ? this.Staff.Groups : parentGroup.Groups);
				base.Context.MoveObject<StaffGroup>(group, groups);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Удаляет группу.
		/// </summary>
		/// <param name="group">Группа.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeleteGroup(StaffGroup group)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			// Role references are removed first because roles refer to the group by id.
			this.DeleteRolesElement(group);

			if (group.ParentGroup == null)
				this.Staff.Groups.Remove(group);
			else
				group.ParentGroup.Groups.Remove(group);
		}

		/// <summary>
		/// Добавляет нового сотрудника в группу.
		/// </summary>
		/// <param name="group">Группа.</param>
		/// <param name="employee">Добавляемый сотрудник.</param>
		/// <returns>Новый элемент группы или <strong>null</strong>, если сотрудник уже присутствует в группе.
		/// В любом случае группу необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffGroupItem AddEmployeeToGroup(StaffGroup group, StaffEmployee employee)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (employee == null)
				throw Error.ArgumentNull("employee");

			// сотрудник не должен присутствовать в группе более одного раза
			if (!group.Employees.Any(groupEmployee => this.ObjectsEquals(groupEmployee, employee)))
			{
				StaffGroupItem item = new StaffGroupItem() { Employee = employee };
				group.GroupItems.Add(item);

				return item;
			}

			return null;
		}

		/// <summary>
		/// Добавляет указанных сотрудников в группу.
		/// </summary>
		/// <param name="group">Группа.</param>
		/// <param name="employees">Добавляемые сотрудники.</param>
		/// <returns>Новые элементы группы.</returns>
		/// <remarks>
		/// Группу необходимо сохранить самостоятельно.
		/// Добавление уже имеющегося в группе сотрудника не выполняется.
		/// </remarks>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<StaffGroupItem> AddEmployeesToGroup(StaffGroup group, IEnumerable<StaffEmployee> employees)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (employees == null)
				throw Error.ArgumentNull("employees");

			List<StaffGroupItem> newItems = new List<StaffGroupItem>();

			foreach (StaffEmployee employee in employees)
			{
				StaffGroupItem newItem = this.AddEmployeeToGroup(group, employee);

				if (newItem != null)
					newItems.Add(newItem);
			}

			return newItems;
		}

		/// <summary>
		/// Добавляет всех сотрудников из дерева указанного подразделения в группу. 
		/// </summary>
		/// <param name="group">Группа.</param>
		/// <param name="unit">Подразделение, сотрудники которого добавляются в группу.</param>
		/// <returns>Новые элементы группы.</returns>
		/// <remarks>
		/// Группу необходимо сохранить самостоятельно.
		/// Добавление уже имеющегося в группе сотрудника не выполняется.
		/// </remarks>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<StaffGroupItem> AddUnitTreeEmployeesToGroup(StaffGroup group, StaffUnit unit)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (unit == null)
				throw Error.ArgumentNull("unit");

			List<StaffGroupItem> newItems = new List<StaffGroupItem>();

			newItems.AddRange(this.AddEmployeesToGroup(group, unit.Employees));

			// Child units are collected including unavailable ones, so every employee of the
			// subtree is added.
			foreach (StaffUnit childUnit in this.CollectChildUnits(unit, false))
				newItems.AddRange(this.AddEmployeesToGroup(group, childUnit.Employees));

			return newItems;
		}

		/// <summary>
		/// Удаляет сотрудника из группы.
		/// </summary>
		/// <param name="group">Группа.</param>
		/// <param name="employee">Сотрудник, которого нужно удалить из группы.</param>
		/// <returns><strong>true</strong>, если сотрудник найден и удален, иначе <strong>false</strong>.</returns>
		/// <remarks>Группу необходимо сохранить самостоятельно.</remarks>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Boolean RemoveGroupEmployee(StaffGroup group, StaffEmployee employee)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (employee == null)
				throw Error.ArgumentNull("employee");

			// Only the first matching item is removed; an employee listed twice keeps the other
			// entry.
			StaffGroupItem item = group.GroupItems.FirstOrDefault(groupItem => this.ObjectsEquals(groupItem.Employee, employee));

			if (item != null)
			{
				group.GroupItems.Remove(item);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Удаляет указанные элементы группы.
		/// </summary>
		/// <param name="group">Группа.</param>
		/// <param name="items">Удаляемые элементы.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void RemoveGroupItems(StaffGroup group, IEnumerable<StaffGroupItem> items)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (items == null)
				throw Error.ArgumentNull("items");

			foreach (StaffGroupItem item in items)
				group.GroupItems.Remove(item);
		}

		/// <summary>
		/// Перемещает указанных сотрудников из одной группы в другую.
		/// </summary>
		/// <param name="employees">Перемещаемый сотрудник.</param>
		/// <param name="oldGroup">Исходная группа, из которой перемещают сотрудника.</param>
		/// <param name="newGroup">Новая группа, куда перемещают сотрудника.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void MoveEmployees(IEnumerable<StaffEmployee> employees, StaffGroup oldGroup, StaffGroup newGroup)
		{
			if (oldGroup == null)
				throw Error.ArgumentNull("oldGroup");

			if (newGroup == null)
				throw Error.ArgumentNull("newGroup");

			if (employees == null)
				throw Error.ArgumentNull("employees");

			foreach (StaffEmployee employee in employees)
			{
				this.RemoveGroupEmployee(oldGroup, employee);
				this.AddEmployeeToGroup(newGroup, employee);
			}
		}

		/// <summary>
		/// Возвращает значение, показывающее, является ли сотрудник участником группы
		/// </summary>
		/// <param name="employee">Сотрудник</param>
		/// <param name="group">Группа</param>
		/// <param name="searchInChildGroups">признак проверки вложенных групп</param>
		bool IStaffService.IsEmployeeInGroup(StaffEmployee employee, StaffGroup group, bool searchInChildGroups)
		{
			return IsEmployeeInGroup(employee, group, searchInChildGroups);
		}

		private bool IsEmployeeInGroup(StaffEmployee employee, StaffGroup group, bool searchInChildGroups)
		{
			// Membership is checked by id against EmployeesIds, so unloaded employee objects are
			// not needed.
			var employeeId = this.Context.GetObjectRef(employee).Id;

			if (group.EmployeesIds.Contains(employeeId))
			{
				return true;
			}

			// Nested groups are searched depth-first and stop at the first hit.
			if (searchInChildGroups)
			{
				foreach (var childGroup in group.Groups)
				{
					if (IsEmployeeInGroup(employee, childGroup, searchInChildGroups))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Выполняет поиск всех групп, в которые входит указанный сотрудник.
		/// </summary>
		/// <param name="employee">Сотрудник, группы которого нужно найти.</param>
		/// <returns>Список групп, в которые входит сотрудник.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<StaffGroup> FindEmployeeGroups(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			QueryObject criteria = new QueryObject();
			criteria.AddCriterion(StaffGroupItem.EmployeeIdProperty.Name, Context.GetObjectRef(employee).Id);

			// Found items are turned into their parent groups. Several items in one group give the
			// group only once.
			IEnumerable<StaffGroupItem> items = Context.FindObjects<StaffGroupItem>(criteria);
			List<StaffGroup> groups = new List<StaffGroup>();

			HashSet<Guid> groupIds = new HashSet<Guid>();

			foreach (StaffGroupItem item in items)
			{
				// Items whose parent group cannot be resolved are skipped, so one broken item does
				// not stop the search.
				try
				{
					StaffGroup group = item.GetParent<StaffGroup>();
					Guid groupId = Context.GetObjectRef(group).Id;

					if (!groupIds.Contains(groupId))
					{
						groupIds.Add(groupId);
						groups.Add(group);
					}
				}
				catch
				{
				}
			}

			return groups;
		}

		/// <summary>
		/// Выполняет поиск групп, в которые входит указанный сотрудник с заданной ролью.
		/// </summary>
		/// <param name="employee">Сотрудник, группы которого нужно найти.</param>
		/// <param name="role">Роль, которую нужно найти.</param>
		/// <returns>Список групп, в которые входит сотрудник.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<StaffGroup> FindEmployeeGroupsByRole(StaffEmployee employee, StaffGroupRole role)
		{
			if(null == employee)
				throw Error.ArgumentNull("employee");
			return FindEmployeeGroups(employee).Where(
				item => item.GroupItems.Any(
					groupItem => (null != groupItem.Role) && ((StaffGroupRole)groupItem.Role == role) 
						&& groupItem.Employee.GetObjectId() == employee.GetObjectId())).ToList();
		}

		/// <summary>
		/// Выполняет поиск группы по учетной записи.
		/// </summary>
		/// <param name="accountName">Учетная запись группы.</param>
		/// <returns>Найденая группа или <strong>null</strong>, если группа не была найдена.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffGroup FindGroupByAccountName(String accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.ArgumentNull("accountName");

			QueryObject criteria = new QueryObject();
			criteria.AddCriterion(StaffGroup.AccountNameProperty.Name, accountName);

			return Context.FindObject<StaffGroup>(criteria);
		}

		/// <summary>
		/// Добавляет папку в рабочую группу.
		/// </summary>
		/// <param name="staffGroup">Рабочая группа.</param>
		/// <param name="folderId">Идентификатор папки.</param>
		/// <param name="showInTab">Показывать папку в закладке.</param>
		/// <returns>Локальный объект рабочей папки. Если папка не была добавлена в рабочую группу, то возвращается <strong>null</strong>.</returns>
		public StaffGroupFolder AddGroupFolder(StaffGroup staffGroup, Guid folderId, bool showInTab)
		{
			StaffGroupFolder staffGroupFolder = null;
			// An empty folder id or a null group returns null and adds nothing.
			if (staffGroup != null && folderId != Guid.Empty)
			{
				// An existing entry for the folder is reused, and only its ShowInTab flag is
				// updated, so a folder is never listed twice.
				staffGroupFolder = staffGroup.GroupFolders.FirstOrDefault(x => x.FolderId == folderId);
				if (staffGroupFolder == null)
				{
					staffGroupFolder = new StaffGroupFolder {FolderId = folderId};
					staffGroup.GroupFolders.Add(staffGroupFolder);
				}
				staffGroupFolder.ShowInTab = showInTab;
			}
			return staffGroupFolder;
		}

		/// <summary>
		/// Добавляет папку в роль.
		/// </summary>
		/// <param name="staffRole">Роль.</param>
		/// <param name="folderId">Идентификатор папки.</param>
		/// <param name="showInTab">Показывать папку в закладке.</param>
		/// <returns>Локальный объект папки роли. Если папка не была добавлена в роль, то возвращается <strong>null</strong>.</returns>
		public StaffRoleFolder AddRoleFolder(StaffRole staffRole, Guid folderId, bool showInTab)
		{
			StaffRoleFolder staffRoleFolder = null;
			if (staffRole != null && folderId != Guid.Empty)
			{
				staffRoleFolder = staffRole.RoleFolders.FirstOrDefault(x => x.FolderId == folderId);
				if (staffRoleFolder == null)
				{
					staffRoleFolder = new StaffRoleFolder { FolderId = folderId };
					staffRole.RoleFolders.Add(staffRoleFolder);
				}

				staffRoleFolder.ShowInTab = showInTab;
			}
			return staffRoleFolder;
		}
		#endregion

		#region Roles

		/// <summary>
		/// Добавляет новую роль.
		/// </summary>
		/// <returns>Новая роль. Её необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public StaffRole AddNewRole()
		{
			StaffRole role = new StaffRole();
			this.Staff.Roles.Add(role);

			return role;
		}

		/// <summary>
		/// Удаляет роль.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeleteRole(StaffRole role)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			this.DeleteRolesElement(role);
			this.Staff.Roles.Remove(role);
		}

		/// <summary>
		/// Добавляет нового сотрудника в роль.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <param name="employee">Добавляемый сотрудник.</param>
		/// <returns>Новый член роли или <strong>null</strong>, если сотрудник уже присутствует в роли.
		/// В любом случае роль необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffContain AddRoleEmployee(StaffRole role, StaffEmployee employee)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			if (employee == null)
				throw Error.ArgumentNull("employee");

			Guid id = Context.GetObjectRef(employee).Id;
            // Membership is checked by id alone, whatever the RefType, so ids must be unique
            // across employees, units, groups and roles.
            if (role.Contains.Any(contain => contain.RefID == id))
                return null;

			StaffContain contain = new StaffContain();
			contain.RefID = id;
			contain.RefType = StaffContainRefType.Employee;
			role.Contains.Add(contain);

			return contain;
		}

		/// <summary>
		/// Добавляет новое подразделение в роль.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <param name="unit">Добавляемое подразделение.</param>
		/// <returns>Новый член роли или <strong>null</strong>, если подразделение уже присутствует в роли.
		/// В любом случае роль необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffContain AddRoleUnit(StaffRole role, StaffUnit unit)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			if (unit == null)
				throw Error.ArgumentNull("unit");

			Guid id = Context.GetObjectRef(unit).Id;
            if (role.Contains.Any(contain => contain.RefID == id))
                return null;

			StaffContain contain = new StaffContain();
			contain.RefID = id;
			contain.RefType = StaffContainRefType.Department;
			role.Contains.Add(contain);

			return contain;
		}

		/// <summary>
		/// Добавляет новую группу в роль.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <param name="group">Добавляемая группа.</param>
		/// <returns>Новый член роли или <strong>null</strong>, если группа уже присутствует в роли.
		/// В любом случае роль необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffContain AddRoleGroup(StaffRole role, StaffGroup group)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			if (group == null)
				throw Error.ArgumentNull("group");

			Guid id = Context.GetObjectRef(group).Id;
            if (role.Contains.Any(contain => contain.RefID == id))
                return null;

			StaffContain contain = new StaffContain();
			contain.RefID = id;
			contain.RefType = StaffContainRefType.Group;
			role.Contains.Add(contain);

			return contain;
		}

		/// <summary>
		/// Добавляет новую роль в роль.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <param name="childRole">Добавляемая роль.</param>
		/// <returns>Новый член роли или <strong>null</strong>, если роль уже присутствует в роли.
		/// В любом случае роль необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffContain AddRoleRole(StaffRole role, StaffRole childRole)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			if (childRole == null)
				throw Error.ArgumentNull("childRole");

			Guid id = Context.GetObjectRef(childRole).Id;
            if (role.Contains.Any(contain => contain.RefID == id))
                return null;

			StaffContain contain = new StaffContain();
			contain.RefID = id;
			contain.RefType = StaffContainRefType.Role;
			role.Contains.Add(contain);

			return contain;
		}

		/// <summary>
		/// Выполняет поиск роли по учетной записи.
		/// </summary>
		/// <param name="accountName">Учетная запись роли.</param>
		/// <returns>Найденная роль или <strong>null</strong>, если роль не была найдена.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffRole FindRoleByAccountName(String accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.ArgumentNull("accountName");

			QueryObject criteria = new QueryObject();
			criteria.AddCriterion(StaffRole.AccountNameProperty.Name, accountName);

			return Context.FindObject<StaffRole>(criteria);
		}

		/// <summary>
		/// Удаляет члена роли.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <param name="staffContain">Член роли, которого нужно удалить.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeleteRoleElement(StaffRole role, StaffContain staffContain)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			if (staffContain == null)
				throw Error.ArgumentNull("staffContain");

			role.Contains.Remove(staffContain);
		}

		/// <summary>
		/// Выполняет поиск всех ролей, в которые входит указанный сотрудник.
		/// </summary>
		/// <param name="employee">Сотрудник, роли которого нужно найти.</param>
		/// <returns>Список ролей, в которые входит сотрудник.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<StaffRole> FindEmployeeRoles(StaffEmployee employee)
		{
			return this.FindElementRoles(employee);
		}

		/// <summary>
		/// Удаляет указанный элемент организационной структуры из всех ролей, в которые он входит.
		/// </summary>
		/// <param name="element">Элемент, который нужно удалить из всех ролей.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		private void DeleteRolesElement<T>(T element) where T : ObjectBase
		{
			foreach (StaffRole role in this.FindElementRoles(element))
				this.DeleteRoleElement(role, element);
		}

		/// <summary>
		/// Удаляет указанный элемент организационной структуры из заданной роли.
		/// </summary>
		/// <param name="role">Роль, в которой нужно удалить элемент.</param>
		/// <param name="element">Элемент, который нужно удалить из роли.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		private void DeleteRoleElement<T> (StaffRole role, T element) where T : ObjectBase
		{
			Guid elementId = Context.GetObjectRef(element).Id;
			// Every entry with this id is removed, including duplicates. The ids are collected
			// first because the collection is changed in the loop.
			List<Guid> elementsIds = role.Contains.Where(contain => contain.RefID == elementId).Select(contain => contain.RefID).ToList();

			foreach (Guid id in elementsIds)
			{
				StaffContain contain = role.Contains.First(elementContain => elementContain.RefID == id);
				role.Contains.Remove(contain);
			}
		}

		/// <summary>
		/// Выполняет поиск всех ролей, в которые входит указанный элемент организационной структуры.
		/// </summary>
		/// <param name="element">Элемент, роли которого следует найти.</param>
		/// <returns>Список найденных ролей.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		private List<StaffRole> FindElementRoles<T> (T element) where T : ObjectBase
		{
			List<StaffRole> roles = new List<StaffRole>();
			Guid id = Context.GetObjectRef(element).Id;

			// Only roles of the loaded directory are scanned.
			foreach (StaffRole role in this.Staff.Roles)
			{
                if (role.Contains.Any(contain => contain.RefID == id))
				{
					roles.Add(role);
				}
			}

			return roles;
		}
		#endregion

		#region Active Directory

		/// <summary>
		/// Возвращает путь в AD для указанного подразделения.
		/// </summary>
		/// <param name="unit">Подразделение, чей путь в AD нужно получить.</param>
		/// <returns>Путь в AD для указанного подразделения.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public String GetUnitADpath(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			return StaffADSynchronizator.GetUnitADPath(unit);
		}

		/// <summary>
		/// Проверяет существование и тип подразделения AD по его пути.
		/// </summary>
		/// <param name="path">Путь до подразделения в AD.</param>
		/// <returns><strong>true</strong>, если указанный путь соответствует подразделению AD, иначе <strong>false</strong>.</returns>
		public Boolean CheckUnitADPath(String path)
		{
			// A whitespace-only path is rejected before any directory access.
			if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(path.Trim()))
				return false;

			try
			{
				DirectoryEntry entry = StaffADSearcher.GetUnitDirectoryEntryFromPath(path);
				if (entry == null)
					return false;

				// путь должен указывать на подразделение или домен
				return (StaffADSearcher.IsOrganizationalUnit(entry) || StaffADSearcher.IsDomain(entry));
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Проверяет текущего пользователя в Active Directory.
		/// </summary>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public Boolean ValidateUser()
		{
			return StaffADSynchronizator.ValidateUser();
		}

		/// <summary>
		/// Загружает данные выбранного сотрудника из Active Directory по значению из карточки сотрудника
		/// </summary>
		/// <param name="employee">Сотрудник, чьи данные нужно загрузить из Active Directory.</param>
		/// <returns>Список подробных описаний действий с сотрудником во время синхронизации с Active Directory.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<String> LoadEmployeeFromAD (StaffEmployee employee)
		{
			return LoadEmployeeFromAD (employee, employee.AccountName);
		}

		/// <summary>
		/// Загружает данные выбранного сотрудника из Active Directory по заданному значению учетной записи
		/// </summary>
		/// <param name="employee">Сотрудник, чьи данные нужно загрузить из Active Directory.</param>
		/// <param name="accountName">Учетная запись сотрудника в Active Directory, на основании которой будет найден сотрудник.</param>
		/// <returns>Список подробных описаний действий с сотрудником во время синхронизации с Active Directory.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public List<String> LoadEmployeeFromAD(StaffEmployee employee, String accountName)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (String.IsNullOrWhiteSpace(accountName))
				throw Error.ArgumentNull("accountName");

			// No settings are passed here, because loading a single employee does not use the sync
			// settings.
			StaffADSynchronizator synchronizator = new StaffADSynchronizator(base.Context, null);
			return synchronizator.LoadEmployee(employee, accountName);
		}

		/// <summary>
		/// Синхронизирует справочник сотрудников с данными из Active Directory.
		/// </summary>
		/// <param name="settings">Параметры синхронизации со службой Active Directory.</param>
		/// <param name="syncManager">Сервис для работы с длительными процессами</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void SynchronizeWithActiveDirectory(IADSynchronizationSettings settings, ILongProcessManager syncManager)
		{
			if (settings == null)
				throw Error.ArgumentNull("settings");
			if (null == syncManager)
				throw Error.ArgumentNull("syncManager");

			StaffADSynchronizator synchronizator = new StaffADSynchronizator(base.Context, settings);
			synchronizator.Synchronize(syncManager);
		}

		/// <summary>
		/// Синхронизирует заданное подразделение с Active Directory.
		/// </summary>
		/// <param name="unit">Подразделение, которое нужно синхронизировать.</param>
		/// <param name="settings">Параметры синхронизации со службой Active Directory.</param>
		/// <param name="syncManager">Сервис для работы с длительными процессами</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void SynchronizeUnitWithActiveDirectory(StaffUnit unit, IADSynchronizationSettings settings, ILongProcessManager syncManager)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (settings == null)
				throw Error.ArgumentNull("settings");
			if (null == syncManager)
				throw Error.ArgumentNull("syncManager");

			StaffADSynchronizator synchronizator = new StaffADSynchronizator(base.Context, settings);
			synchronizator.SynchronizeUnit(unit, syncManager);
		}

		/// <summary>
		/// Синхронизирует указанную группу с Active Directory.
		/// </summary>
		/// <param name="group">Группа, которую нужно синхронизировать.</param>
		/// <param name="settings">Параметры синхронизации со службой Active Directory.</param>
		/// <param name="syncManager">Сервис для работы с длительными процессами</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void SynchronizeGroupWithActiveDirectory(StaffGroup group, IADSynchronizationSettings settings, ILongProcessManager syncManager)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (settings == null)
				throw Error.ArgumentNull("settings");
			if (null == syncManager)
				throw Error.ArgumentNull("syncManager");

			StaffADSynchronizator synchronizator = new StaffADSynchronizator(base.Context, settings);
			synchronizator.SynchronizeGroup(group, syncManager);
		}

		/// <summary>
		/// Синхронизирует заданную роль с Active Directory.
		/// </summary>
		/// <param name="role">Роль, которую нужно синхронизировать.</param>
		/// <param name="settings">Параметры синхронизации со службой Active Directory.</param>
		/// <param name="syncManager">Сервис для работы с длительными процессами</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="ArgumentNullException" />
		public void SynchronizeRoleWithActiveDirectory(StaffRole role, IADSynchronizationSettings settings, ILongProcessManager syncManager)
		{
			if (role == null)
				throw Error.ArgumentNull("role");
			if (settings == null)
				throw Error.ArgumentNull("settings");
			if (null == syncManager)
				throw Error.ArgumentNull("syncManager");

			StaffADSynchronizator synchronizator = new StaffADSynchronizator(base.Context, settings);
			synchronizator.SynchronizeRole(role, syncManager);
		}

		/// <summary>
		/// Добавляет новую запись в таблицу соответствия полей Active Directory и карточки сотрудника.
		/// </summary>
		/// <returns>Новое поле. Его необходимо сохранить самостоятельно.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		public StaffADsMapping AddNewADMapping()
		{
			StaffADsMapping mapping = new StaffADsMapping();
			this.Staff.ADsMapping.Add(mapping);

			return mapping;
		}

		/// <summary>
		/// Удаляет поле.
		/// </summary>
		/// <param name="mapping">Поле.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeleteADMapping(StaffADsMapping mapping)
		{
			if (mapping == null)
				throw Error.ArgumentNull("mapping");

			this.Staff.ADsMapping.Remove(mapping);
		}

		/// <summary>
		/// Проверяет существование другого поля с указанным именем поля карточки.
		/// </summary>
		/// <param name="mapping">Проверяемое поля.</param>
		/// <param name="name">Имя поля карточки, которое нужно проверить.</param>
		/// <returns><strong>true</strong>, если другое поле имеет имя поля карточки <paramref name="name"/>,
		/// иначе <strong>false</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public Boolean OtherADMappingWithSameFieldNameExists(StaffADsMapping mapping, String name)
		{
			if (mapping == null)
				throw Error.ArgumentNull("mapping");

			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			// Unsaved mappings in memory are checked first, then saved ones on the server. Field
			// names are compared case-insensitively.
			Boolean exists = this.Staff.ADsMapping.Any(oldMapping => (oldMapping != null) &&
				(!this.ObjectsEquals(oldMapping, mapping)) &&
				(String.Equals(oldMapping.FieldName, name, StringComparison.OrdinalIgnoreCase)));

			if (!exists)
			{
				QueryObject criteria = new QueryObject(StaffADsMapping.FieldNameProperty.Name, name);
				criteria.Operation = QueryOperation.And;
				criteria.AddCriterion("RowID", Context.GetObjectRef(mapping).Id, CompareOperation.NotEqual);

				exists = (base.Context.FindObject<StaffADsMapping>(criteria) != null);
			}

			return exists;
		}

		/// <summary>
		/// Выполняет поиск подразделения по Active Directory идентификатору.
		/// </summary>
		/// <param name="adId">Идентификатор в Active Directory.</param>
		/// <returns>Найденное подразделение или <strong>null</strong>, если подразделение не было найдено.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffUnit FindUnitByActiveDirectoryId(String adId)
		{
			if (String.IsNullOrEmpty(adId))
				throw Error.ArgumentNull("adId");

			QueryObject criteria = new QueryObject(StaffUnit.ADsIDProperty.Name, adId);
			return Context.FindObjects<StaffUnit>(criteria)
				.FirstOrDefault(unit => (!unit.ADsNotSynchronize) && (String.IsNullOrEmpty(unit.ADsPath)));
		}

		/// <summary>
		/// Выполняет поиск сотрудника по учетной записи.
		/// </summary>
		/// <param name="accountName">Учетная запись сотрудника.</param>
		/// <returns>Найденный сотрудник или <strong>null</strong>, если сотрудник не был найден.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffEmployee FindEmpoyeeByAccountName(String accountName)
		{
			if (String.IsNullOrEmpty(accountName))
				throw Error.ArgumentNull("accountName");

			QueryObject criteria = new QueryObject();
			criteria.AddCriterion(StaffEmployee.AccountNameProperty.Name, accountName);
			return Context.FindObject<StaffEmployee>(criteria);
		}

		#endregion

		#region Grid view

		/// <summary>
		/// Возвращает поля сотрудника, отображаемые по умолчанию в представлении
		/// </summary>
		public IList<IGridViewField> GetEmployeeDefaultViewFields()
		{
			return new List<IGridViewField>
				{
					new GridViewField { FieldName = employeeShortNameSpecialField },
					new GridViewField { FieldName = employeePositionNameSpecialField },
					new GridViewField { FieldName = "Phone" },
					new GridViewField { FieldName = "Email" }
				};
		}

		/// <summary>
		/// Возвращает поля подразделения, отображаемые по умолчанию в представлении
		/// </summary>
		public IList<IGridViewField> GetUnitDefaultViewFields()
		{
			return new List<IGridViewField>
				{
					new GridViewField { FieldName = "Name" },
					new GridViewField { FieldName = "Phone" },
					new GridViewField { FieldName = "Email" }
				};
		}

		/// <summary>
		/// Возвращает унаследованные поля, отображаемые в представлении для подразделения или сотрудника
		/// </summary>
		public IList<IGridViewField> GetUnitInheritedViewFields(StaffUnit unit, bool department)
		{
			// The nearest unit with its own fields wins completely; fields are not merged across
			// levels.
			for (var currentUnit = unit; currentUnit != null; currentUnit = currentUnit.ParentUnit)
				if (department)
				{
					if (currentUnit.DepViewFields.Count > 0)
						return currentUnit.DepViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
				}
				else
				{
					if (currentUnit.EmplViewFields.Count > 0)
						return currentUnit.EmplViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
				}

			// Falls back to the directory-wide fields when no unit up the chain defines its own.
			return department ? this.Staff.AllDepViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList() : this.Staff.AllEmplViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
		}

		/// <summary>
		/// Возвращает унаследованные поля, отображаемые в представлении для группы
		/// </summary>
		public IList<IGridViewField> GetGroupInheritedViewFields(StaffGroup group)
		{
			for (var currentGroup = group; currentGroup != null; currentGroup = currentGroup.ParentGroup)
				if (currentGroup.GrpViewFields.Count > 0)
					return currentGroup.GrpViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();

			return this.Staff.AllGrpViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
		}

		/// <summary>
		/// Создает новое отображаемое в представлении поле
		/// </summary>
		/// <param name="owner">Владелец поля</param>
		/// <param name="type">Тип коллекции поля</param>
		/// <returns>Отображаемое поле</returns>
		public IGridViewField AddNewViewField(ObjectBase owner, GridViewFieldCollectionType type)
		{
			IGridViewField viewField = null;

			if (type == GridViewFieldCollectionType.UnitDepartment)
			{
				if (owner == null)
				{
					viewField = new StaffAllDepViewField();
					this.Staff.AllDepViewFields.Add((StaffAllDepViewField)viewField);
				}
				else
				{
					viewField = new StaffDepViewField();
					((StaffUnit)owner).DepViewFields.Add((StaffDepViewField)viewField);
				}
			}
			else if (type == GridViewFieldCollectionType.UnitEmployee)
			{
				if (owner == null)
				{
					viewField = new StaffAllEmplViewField();
					this.Staff.AllEmplViewFields.Add((StaffAllEmplViewField)viewField);
				}
				else
				{
					viewField = new StaffEmplViewField();
					((StaffUnit)owner).EmplViewFields.Add((StaffEmplViewField)viewField);
				}
			}
			else if (type == GridViewFieldCollectionType.GroupElement)
			{
				if (owner == null)
				{
					viewField = new StaffAllGrpViewField();
					this.Staff.AllGrpViewFields.Add((StaffAllGrpViewField)viewField);
				}
				else
				{
					viewField = new StaffGrpViewField();
					((StaffGroup)owner).GrpViewFields.Add((StaffGrpViewField)viewField);
				}
			}

			// Orders are renumbered from 1 after every addition, so Order always equals the
			// 1-based position in the collection.
			SetOrdersForViewFields(viewField, type);

			return viewField;
		}

		/// <summary>
		/// Перемещает выбранное поле выше или ниже в коллекции
		/// </summary>
		/// <param name="viewField">Отображаемое поле</param>
		/// <param name="type">Тип коллекции поля</param>
		/// <param name="up">Признак перемещения</param>
		public bool MoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up)
		{
			if (viewField == null)
				throw Error.ArgumentNull("viewField");

			// Moving up swaps with the previous item and moving down with the next one.
			var order = up ? -1 : 1;

			if (CanMoveViewField(viewField, type, up))
			{
				var viewFields = GetViewFields(viewField.Owner, type);
				// The index comes from a read-only copy in the same order as the real collection,
				// so it can be used for the swap on the real list.
				var index = viewFields.IndexOf(viewField);

				if (type == GridViewFieldCollectionType.UnitDepartment)
				{
					if (viewField.Owner == null)
						Swap(this.Staff.AllDepViewFields, index, index + order);
					else
						Swap(((StaffUnit)(viewField.Owner)).DepViewFields, index, index + order);
				}
				else if (type == GridViewFieldCollectionType.UnitEmployee)
				{
					if (viewField.Owner == null)
						Swap(this.Staff.AllEmplViewFields, index, index + order);
					else
						Swap(((StaffUnit)(viewField.Owner)).EmplViewFields, index, index + order);
				}
				else if (type == GridViewFieldCollectionType.GroupElement)
				{
					if (viewField.Owner == null)
						Swap(this.Staff.AllGrpViewFields, index, index + order);
					else
						Swap(((StaffGroup)(viewField.Owner)).GrpViewFields, index, index + order);
				}

				// Orders are renumbered after the swap, so each Order value follows the new
				// position.
				SetOrdersForViewFields(viewField, type);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Проверяет возможность перемещения отображаемого поля выше или ниже в коллекции
		/// </summary>
		/// <param name="viewField">Отображаемое поле</param>
		/// <param name="type">Тип коллекции поля</param>
		/// <param name="up">Признак перемещения</param>
		public bool CanMoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up)
		{
			if (viewField == null)
				throw Error.ArgumentNull("viewField");

			var viewFields = GetViewFields(viewField.Owner, type);
			var count = viewFields.Count;
			var index = viewFields.IndexOf(viewField);
			// Moving down needs a following item. Moving up needs an item before it. An item not
			// in the list gives -1 and can never move.
			if (!up)
				return index >= 0 && index < count - 1;
			else
				return index > 0;
		}

		/// <summary>
		/// Устанавливает порядок для отображаемых полей коллекции, в которую входит поле
		/// </summary>
		/// <param name="viewField">Отображаемое поле</param>
		/// <param name="type">Тип коллекции поля</param>
		private void SetOrdersForViewFields(IGridViewField viewField, GridViewFieldCollectionType type)
		{
			SetOrdersForViewFields(GetViewFields(viewField.Owner, type));
		}

		/// <summary>
		/// Устанавливает порядок для отображаемых полей
		/// </summary>
		/// <param name="viewFieldsCollection">Отображаемые поля</param>
		private void SetOrdersForViewFields<T>(IEnumerable<T> viewFieldsCollection) where T : IGridViewField
		{
			int order = 1;
			foreach (var item in viewFieldsCollection)
			{
				item.Order = order;
				order++;
			}
		}

		/// <summary>
		/// Получает отображаемые поля сотрудника, подразделения или группы
		/// </summary>
		/// <param name="owner">Владелец поля</param>
		/// <param name="type">Тип коллекции поля</param>
		public IList<IGridViewField> GetViewFields(ObjectBase owner, GridViewFieldCollectionType type)
		{
			if (type == GridViewFieldCollectionType.UnitDepartment)
				return owner == null ? this.Staff.AllDepViewFields.Cast<IGridViewField>().ToList().AsReadOnly() : ((StaffUnit)owner).DepViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
			else if (type == GridViewFieldCollectionType.UnitEmployee)
				return owner == null ? this.Staff.AllEmplViewFields.Cast<IGridViewField>().ToList().AsReadOnly() : ((StaffUnit)owner).EmplViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
			else if (type == GridViewFieldCollectionType.GroupElement)
				return owner == null ? this.Staff.AllGrpViewFields.Cast<IGridViewField>().ToList().AsReadOnly() : ((StaffGroup)owner).GrpViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
			else
				throw Error.ArgumentOutOfRange("type", type);
		}

		/// <summary>
		/// Получает отображаемые поля как объект
		/// </summary>
		/// <param name="owner">Владелец поля</param>
		/// <param name="type">Тип коллекции поля</param>
		public object GetViewFieldsAsObject(ObjectBase owner, GridViewFieldCollectionType type)
		{
			if (type == GridViewFieldCollectionType.UnitDepartment)
				return owner == null ? this.Staff.AllDepViewFields : (object)((StaffUnit)owner).DepViewFields;
			else if (type == GridViewFieldCollectionType.UnitEmployee)
				return owner == null ? this.Staff.AllEmplViewFields : (object)((StaffUnit)owner).EmplViewFields;
			else if (type == GridViewFieldCollectionType.GroupElement)
				return owner == null ? this.Staff.AllGrpViewFields : (object)((StaffGroup)owner).GrpViewFields;
			else
				throw Error.ArgumentOutOfRange("type", type);
		}

		/// <summary>
		/// Удаляет отображаемое поле
		/// </summary>
		/// <param name="viewField">Отображаемое поле</param>
		/// <param name="type">Тип коллекции поля</param>
		public void DeleteViewField(IGridViewField viewField, GridViewFieldCollectionType type)
		{
			if (viewField == null)
				throw Error.ArgumentNull("viewField");

			if (type == GridViewFieldCollectionType.UnitDepartment)
			{
				if (viewField.Owner == null)
				{
					this.Staff.AllDepViewFields.Remove((StaffAllDepViewField)viewField);
					// Remaining fields are renumbered so that no gap is left in the order.
					this.SetOrdersForViewFields(this.Staff.AllDepViewFields);
				}
				else
				{
					StaffUnit unit = (StaffUnit)viewField.Owner;

					unit.DepViewFields.Remove((StaffDepViewField)viewField);
					this.SetOrdersForViewFields(unit.DepViewFields);
				}
			}
			else if (type == GridViewFieldCollectionType.UnitEmployee)
			{
				if (viewField.Owner == null)
				{
					this.Staff.AllEmplViewFields.Remove((StaffAllEmplViewField)viewField);
					this.SetOrdersForViewFields(this.Staff.AllEmplViewFields);
				}
				else
				{
					StaffUnit unit = (StaffUnit)viewField.Owner;

					unit.EmplViewFields.Remove((StaffEmplViewField)viewField);
					this.SetOrdersForViewFields(unit.EmplViewFields);
				}
			}
			else if (type == GridViewFieldCollectionType.GroupElement)
			{
				if (viewField.Owner == null)
				{
					this.Staff.AllGrpViewFields.Remove((StaffAllGrpViewField)viewField);
					this.SetOrdersForViewFields(this.Staff.AllGrpViewFields);
				}
				else
				{
					StaffGroup group = (StaffGroup)viewField.Owner;

					group.GrpViewFields.Remove((StaffGrpViewField)viewField);
					this.SetOrdersForViewFields(group.GrpViewFields);
				}
			}
		}

		/// <summary>
		/// Ищет отображаемое поле в заданной группе и ее подгруппах
		/// </summary>
		/// <param name="group">Группа, в которой выполняется поиск поля</param>
		/// <param name="field">Отображаемое поле</param>
		/// <returns>Найденное поле или <strong>null</strong></returns>
		public ViewCardField FindViewField(ViewCardFieldsGroup group, IGridViewField field)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (field == null)
				throw Error.ArgumentNull("field");

			foreach (ViewCardField childField in group.Fields)
				if (childField.SectionId == field.SectionId || IsBoundField(childField.SectionId, childField.Name) && IsBoundField(field.SectionId, field.FieldName))
					if (String.Equals(childField.Name, field.FieldName, StringComparison.OrdinalIgnoreCase))
						return childField;

			foreach (ViewCardFieldsGroup childGroup in group.Groups)
			{
				ViewCardField result = FindViewField(childGroup, field);
				if (result != null)
					return result;
			}

			return null;
		}

		/// <summary>
		/// Ищет путь до отображаемого поля в заданной группе и ее подгруппах
		/// </summary>
		/// <param name="group">Группа, в которой выполняется поиск поля</param>
		/// <param name="field">Отображаемое поле</param>
		/// <param name="path">Путь до найденного поля в этой группе</param>
		public bool GetViewFieldPath(ViewCardFieldsGroup group, ViewCardField field, ref Stack<ViewCardFieldsGroup> path)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (field == null)
				throw Error.ArgumentNull("field");

			if (path == null)
				throw Error.ArgumentNull("path");

			// The group is pushed before searching and popped on a miss, so on success the stack
			// holds the path from the root group to the group that contains the field.
			path.Push(group);

			foreach (ViewCardField childField in group.Fields)
				if (childField.SectionId == field.SectionId || IsBoundField(childField.SectionId, childField.Name) && IsBoundField(field.SectionId, field.Name))
					if (String.Equals(childField.Name, field.Name, StringComparison.OrdinalIgnoreCase))
						return true;

			foreach (ViewCardFieldsGroup childGroup in group.Groups)
				if (GetViewFieldPath(childGroup, field, ref path))
					return true;

			path.Pop();
			return false;
		}

		/// <summary>
		/// Получает все отображаемые поля подразделения
		/// </summary>
		public ViewCardFieldsGroup GetAllUnitViewFields()
		{
			var rootGroup = new ViewCardFieldsGroup(string.Empty, null);

			var baseFields = new List<ViewCardField>();

			var unitCard = MetadataProvider.GetSection(StaffDictionaryCard.Units.ID);
			baseFields.AddRange(unitCard.Fields.Where(IsViewField)
				.Select(field => new ViewCardField(unitCard.Id, field.Name, GetFieldDisplayName(field))));
			baseFields.Add(new ViewCardField(unitCard.Id, unitAddressSpecialField, Resources.StaffDictionary_UnitAddressFieldCaption));

			foreach (var field in baseFields.OrderBy(field => field.DisplayName, StringComparer.CurrentCulture))
			{
				// Layout fields of the unit are never offered as view fields.
				if (!field.Name.Contains("Layout"))
					rootGroup.AddField(field);
			}

			// Добавляем группу полей на основе карточки подразделения
			var fieldsGroup = CollectCardFields(MetadataProvider.GetCard(DepartmentCardType.ID), rootGroup);
			if (fieldsGroup != null)
				rootGroup.Groups.Add(fieldsGroup);

			return rootGroup;
		}

		/// <summary>
		/// Получает все отображаемые поля сотрудника
		/// </summary>
		public ViewCardFieldsGroup GetAllEmployeeViewFields()
		{
			// These employee fields are kept in the data but not offered in the view.
			HashSet<string> obsoleteFields = new HashSet<string>
			{
				"ShowAccountDialog",
				"IsDefault"
			};

			var rootGroup = new ViewCardFieldsGroup(string.Empty, null);

			var baseFields = new List<ViewCardField>();

			var employeeCard = MetadataProvider.GetSection(StaffDictionaryCard.Employees.ID);
			baseFields.AddRange(employeeCard.Fields
					.Where(field => IsViewField(field) && !obsoleteFields.Contains(field.Name))
					.Select(field => new ViewCardField(employeeCard.Id, field.Name, GetFieldDisplayName(field))));
			baseFields.Add(new ViewCardField(employeeCard.Id, employeeShortNameSpecialField, Resources.StaffDictionary_EmployeeShortNameFieldCaption));
			baseFields.Add(new ViewCardField(employeeCard.Id, employeeUnitNameSpecialField, Resources.StaffDictionary_EmployeeUnitNameFieldCaption));
			baseFields.Add(new ViewCardField(employeeCard.Id, employeePositionNameSpecialField, Resources.StaffDictionary_EmployeePositionNameFieldCaption));
			baseFields.Add(new ViewCardField(employeeCard.Id, employeePositionShortNameSpecialField, Resources.StaffDictionary_EmployeePositionShortNameFieldCaption));

			foreach (var field in baseFields.OrderBy(field => field.DisplayName, StringComparer.CurrentCulture))
				rootGroup.AddField(field);

			// Добавляем группу полей на основе карточки сотрудника
			var fieldsGroup = CollectCardFields(MetadataProvider.GetCard(EmployeeCardType.ID), rootGroup);
			if (fieldsGroup != null)
				rootGroup.Groups.Add(fieldsGroup);

			return rootGroup;
		}

		/// <summary>
		/// Получает поля карточки, которые показываются как "Доп. поля" в полях отображения в представлении
		/// </summary>
		/// <param name="card">Карточка подразделения или сотрудника, из которой получается список доп. полей</param>
		/// <param name="parentGroup">Группа, в которую добавляется группа доп. полей</param>
		private static ViewCardFieldsGroup CollectCardFields(Card card, ViewCardFieldsGroup parentGroup)
		{
			var fieldsGroup = new ViewCardFieldsGroup(Resources.StaffDictionary_ViewFieldsDynamicFieldsGroupCaption, parentGroup);

			foreach (var section in card.Sections)
			{
				var group = CollectSectionFields(section, fieldsGroup);
				if (group != null)
					fieldsGroup.Groups.Add(group);
			}
			// An empty card gives null, so no empty "Additional fields" node appears.
			if (fieldsGroup.Groups.Count > 0)
				return fieldsGroup;

			return null;
		}

		/// <summary>
		/// Получает простые поля секции карточки
		/// </summary>
		/// <param name="section">Секция карточки подразделения или сотрудника, из которой получается список полей секции</param>
		/// <param name="parentGroup">Группа, в которую добавляется группа полей секции</param>
		private static ViewCardFieldsGroup CollectSectionFields(CardSection section, ViewCardFieldsGroup parentGroup)
		{
			// Only primary sections are walked; fields of other sections and their children are
			// never offered.
			if (section.SectionType == SectionType.Struct)
			{
				var group = new ViewCardFieldsGroup(section.DisplayName.GetLocalization(Thread.CurrentThread.CurrentUICulture), parentGroup);

				foreach (var field in section.Fields
					.Where(IsViewField)
					.Select(field => new ViewCardField(section.Id, field.Name, GetFieldDisplayName(field)))
					.OrderBy(field => field.DisplayName, StringComparer.CurrentCulture))
				{
					group.AddField(field);
				}

				foreach (var childSection in section.Sections)
				{
					var childGroup = CollectSectionFields(childSection, group);
					if (childGroup != null)
						group.Groups.Add(childGroup);
				}

				// Sections without usable fields at any depth are left out.
				if (group.Fields.Count > 0 || group.Groups.Count > 0)
					return group;
			}

			return null;
		}

		/// <summary>
		/// Возвращает отображаемое имя указанного поля сотрудника
		/// </summary>
		/// <param name="sectionId">Идентификатор секции</param>
		/// <param name="fieldName">Имя поля</param>
		public string GetEmployeeFieldDisplayName(Guid sectionId, string fieldName)
		{
			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			var upFieldName = fieldName.ToUpperInvariant();
			// An empty section id means the employee dictionary section.
			if (sectionId == Guid.Empty)
				sectionId = StaffDictionaryCard.Employees.ID;

			if (sectionId == StaffDictionaryCard.Employees.ID)
			{
				if (employeeShortNameSpecialField.ToUpperInvariant() == upFieldName)
					return Resources.StaffDictionary_EmployeeShortNameFieldCaption;
				if (employeeUnitNameSpecialField.ToUpperInvariant() == upFieldName)
					return Resources.StaffDictionary_EmployeeUnitNameFieldCaption;
				if (employeePositionNameSpecialField.ToUpperInvariant() == upFieldName)
					return Resources.StaffDictionary_EmployeePositionNameFieldCaption;
				if (employeePositionShortNameSpecialField.ToUpperInvariant() == upFieldName)
					return Resources.StaffDictionary_EmployeePositionShortNameFieldCaption;
			}

			return GetFieldDisplayName(sectionId, fieldName);
		}

		/// <summary>
		/// Определяет, является ли поле полем справочника сотрудников
		/// </summary>
		/// <param name="sectionId">Идентификатор секции, из которой берется поле</param>
		/// <param name="fieldName">Имя поля</param>
		public bool IsBoundField(Guid sectionId, string fieldName)
		{
			// An empty id counts as bound, matching the defaults used by the display-name methods.
			return sectionId == Guid.Empty
				|| sectionId == StaffDictionaryCard.Employees.ID
				|| sectionId == StaffDictionaryCard.Units.ID;
		}

		/// <summary>
		/// Возвращает отображаемое имя указанного поля подразделения
		/// </summary>
		/// <param name="sectionId">Идентификатор секции</param>
		/// <param name="fieldName">Имя поля</param>
		public string GetUnitFieldDisplayName(Guid sectionId, string fieldName)
		{
			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			if (sectionId == Guid.Empty)
				sectionId = StaffDictionaryCard.Units.ID;

			// "Address" is a special field of the unit section. It has no metadata and gets its
			// caption from resources.
			if (sectionId == StaffDictionaryCard.Units.ID && unitAddressSpecialField.ToUpperInvariant() == fieldName.ToUpperInvariant())
				return Resources.StaffDictionary_UnitAddressFieldCaption;

			return GetFieldDisplayName(sectionId, fieldName);
		}

		/// <summary>
		/// Получает значение поля из карточки сотрудника
		/// </summary>
		/// <param name="employee">Сотрудник, содержащий карточку сотрудника, из которой берется значение</param>
		/// <param name="sectionId">Идентификатор секции, из которой берется поле</param>
		/// <param name="fieldName">Имя поля</param>
		public string GetEmployeeCardFieldValue(StaffEmployee employee, Guid sectionId, string fieldName)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			var section = MetadataProvider.GetSection(StaffDictionaryCard.Employees.ID);
			var staffId = this.Context.GetObjectRef(Staff).Id;

			// Если метод вызван для поля из справочника, то не пытаемся прочитать это поле из карточки сотрудника
			if (section.FindField(fieldName) != null || employee.CardEmployee == null)
				return String.Empty;
			
			section = MetadataProvider.GetSection(sectionId);
			var employeeFieldId = this.Context.GetObjectRef(employee.CardEmployee).Id;
			return GetFieldValue(employee.CardEmployee, section, fieldName);
		}

		/// <summary>
		/// Получает значение поля из карточки подразделения
		/// </summary>
		/// <param name="unit">Подразделение, содержащее карточку подразделения, из которой берется значение</param>
		/// <param name="sectionId">Идентификатор секции, из которой берется поле</param>
		/// <param name="fieldName">Имя поля</param>
		public string GetUnitCardFieldValue(StaffUnit unit, Guid sectionId, string fieldName)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			var section = MetadataProvider.GetSection(StaffDictionaryCard.Units.ID);
			var staffId = this.Context.GetObjectRef(Staff).Id;

			// Если метод вызван для поля из справочника, то не пытаемся прочитать это поле из карточки подразделения
			if (section.FindField(fieldName) != null || unit.CardDepartment == null)
				return String.Empty;

			section = MetadataProvider.GetSection(sectionId);
			var unitFieldId = this.Context.GetObjectRef(unit.CardDepartment).Id;
			return GetFieldValue(unit.CardDepartment, section, fieldName);
		}

		/// <summary>
		/// Получает отображаемое имя поля секции
		/// </summary>
		/// <param name="sectionTypeId">Идентификатор секции, в которой находится поле</param>
		/// <param name="fieldName">Имя поля</param>
		private string GetFieldDisplayName(Guid sectionTypeId, string fieldName)
		{
			var section = MetadataProvider.GetSection(sectionTypeId);
			if (section == null)
				return String.Empty;
			var field = section.FindField(fieldName);
			if (field == null)
				return String.Empty;

			return GetFieldDisplayName(field);
		}

		/// <summary>
		/// Получает отображаемое имя поля; если оно не задано, возвращает имя поля
		/// </summary>
		/// <param name="field">Поле, чье отображаемое имя возвращается</param>
		private static string GetFieldDisplayName(SectionField field)
		{
			var displayName = field.DisplayName.GetLocalization(CultureInfo.CurrentUICulture);

			return !String.IsNullOrEmpty(displayName) ? displayName : field.Name;
		}

		/// <summary>
		/// Получает строковое представление значения поля базовой карточки
		/// </summary>
		/// <param name="baseCard">Базовая карточка, из которой необходимо взять поле</param>
		/// <param name="section">Секция, где должно оказаться искомое поле</param>
		/// <param name="fieldName">Имя поля</param>
		private string GetFieldValue(BaseCard baseCard, CardSection section, string fieldName)
		{
			var sourceRow = this.BaseCardService.GetBaseCardSectionRow(baseCard, section);
			if (sourceRow != null)
			{
				// A null value gives an empty string. Field types not listed below also give an
				// empty string.
				var fieldValue = sourceRow[fieldName];

				if (fieldValue == null)
					return string.Empty;

				var field = section.FindField(fieldName);
				if (field != null)
				{
					switch (field.FieldType)
					{
						case FieldType.Bool:
							return ((bool)fieldValue) ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
						case FieldType.Date:
						case FieldType.DateTime:
						case FieldType.Time:
							return ((DateTime)fieldValue).ToString();
						case FieldType.Enum:
							// Enum values are used as an index into EnumValues, so they must be
							// zero-based and dense.
							return field.EnumValues[(int)fieldValue].DisplayName.GetLocalization(CultureInfo.CurrentUICulture);

						case FieldType.Float:
							return ((double)fieldValue).ToString(CultureInfo.CurrentUICulture);

						case FieldType.Int:
							return ((int)fieldValue).ToString(CultureInfo.CurrentUICulture);

						case FieldType.Text:
						case FieldType.String:
						case FieldType.Unitext:
						case FieldType.Unistring:
							return fieldValue.ToString();
					}
				}
			}

			return String.Empty;
		}

		/// <summary>
		/// Собирает поля для заданной секции
		/// </summary>
		/// <param name="section">Секция карточки</param>
		/// <param name="fields">Собранные поля</param>
		private void CollectFields(CardSection section, List<ViewCardField> fields)
		{
			if (section.SectionType == SectionType.Struct)
			{
				fields.AddRange(section.Fields
					.Where(IsViewField)
					.Select(field => new ViewCardField(section.Id, field.Name, GetFieldDisplayName(field))));

				foreach (var childSection in section.Sections)
					CollectFields(childSection, fields);
			}
		}

		/// <summary>
		/// Определяет, можно ли использовать поле в полях отображения
		/// </summary>
		/// <param name="field">Проверяемое поле</param>
		private static bool IsViewField(SectionField field)
		{
			var parentSection = field.GetParent<CardSection>();
			// The main fields of both cards are left out as view fields.
			if (parentSection.Id == EmployeeCardType.MainSestion.ID && string.Equals(field.Name, "MainField", StringComparison.OrdinalIgnoreCase))
				return false;
			if (parentSection.Id == DepartmentCardType.Main.ID && string.Equals(field.Name, "Main", StringComparison.OrdinalIgnoreCase))
				return false;

			// Aliased fields are excluded, and so are types not listed here, such as references.
			return (field.FieldFlags & FieldFlags.System) == 0 && (field.FieldType == FieldType.DateTime
				|| field.FieldType == FieldType.Int || field.FieldType == FieldType.Float || field.FieldType == FieldType.Date
				|| field.FieldType == FieldType.Time || field.FieldType == FieldType.String
				|| field.FieldType == FieldType.Unistring || field.FieldType == FieldType.Text || field.FieldType == FieldType.Unitext
				|| field.FieldType == FieldType.Bool || field.FieldType == FieldType.Enum);
		}
		#endregion

		#region Cached content

		/// <summary>
		/// Возвращает сотрудников подразделения.
		/// </summary>
		/// <param name="unit">Подразделение, сотрудников которого требуется получить.</param>
		/// <param name="hierarchy">Признак, следует ли возвращать сотрудников из дочерних подразделений.</param>
		/// <param name="selection">Признак, следует ли выбирать только доступных сотрудников.</param>
		/// <returns>Список сотрудников подразделения.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IList<StaffEmployee> GetUnitEmployees(StaffUnit unit, bool hierarchy, bool selection)
		{
			return this.GetUnitEmployees(unit, hierarchy, selection, true, false);
		}

		/// <summary>
		/// Возвращает список сотрудников родительского подразделения.
		/// </summary>
		/// <param name="parentUnit">Родительское подразделение, сотрудников которых требуется получить.
		/// Если не указано, возвращает пустой список.</param>
		/// <param name="selection">Признак, следует ли выбирать только доступных сотрудников.</param>
		/// <returns>Список сотрудников родительского подразделения.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IList<StaffEmployee> GetUnitEmployees(StaffUnit parentUnit, Boolean selection)
		{
			return this.GetUnitEmployees(parentUnit, selection, true, false);
		}

		/// <summary>
		/// Возвращает сотрудников подразделения.
		/// </summary>
		/// <param name="unit">Подразделение, сотрудников которого требуется получить.</param>
		/// <param name="hierarchy">Признак, следует ли возвращать сотрудников из дочерних подразделений.</param>
		/// <param name="selection">Признак, следует ли выбирать только доступных сотрудников.</param>
		/// <param name="useNotAvailable">Признак, что при выборке сотрудников следует учитывать сотрудников без доступа.</param>
		/// <param name="useNotSearchable">Признак, что при выборке сотрудников следует учитывать недоступных для выбора сотрудников.</param>
		/// <returns>Список сотрудников подразделения.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IList<StaffEmployee> GetUnitEmployees(StaffUnit unit, Boolean hierarchy, Boolean selection, Boolean useNotAvailable, Boolean useNotSearchable)
		{
			// Loading the whole dictionary first avoids one query per unit when walking a deep
			// tree.
			if (hierarchy)
				this.EnsureAllEmployeesAndUnitsLoaded();

			List<StaffEmployee> resultEmployees = new List<StaffEmployee>();
			resultEmployees.AddRange(this.GetUnitEmployees(unit, selection, useNotAvailable, useNotSearchable));

			if (hierarchy)
			{
				// A selection also skips unavailable child units together with all of their
				// subtrees.
				var childEmployees = this.CollectChildUnits(unit, selection).SelectMany(childUnit => childUnit.Employees.Where(employee => employee != null));

				if (selection)
					resultEmployees.AddRange(childEmployees.Where(employee => employee != null && employee.IsAvailable(useNotAvailable, useNotSearchable)));
				else
					resultEmployees.AddRange(childEmployees);
			}

			return resultEmployees;
		}

		/// <summary>
		/// Возвращает список сотрудников родительского подразделения.
		/// </summary>
		/// <param name="parentUnit">Родительское подразделение, сотрудников которых требуется получить.
		/// Если не указано, возвращает пустой список.</param>
		/// <param name="selection">Признак, следует ли выбирать только доступных сотрудников.</param>
		/// <param name="useNotAvailable">Признак, что при выборке сотрудников следует учитывать сотрудников без доступа.</param>
		/// <param name="useNotSearchable">Признак, что при выборке сотрудников следует учитывать недоступных для выбора сотрудников.</param>
		/// <returns>Список сотрудников родительского подразделения.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IList<StaffEmployee> GetUnitEmployees(StaffUnit parentUnit, Boolean selection, Boolean useNotAvailable, Boolean useNotSearchable)
		{
			// A null unit gives an empty list instead of throwing.
			if (parentUnit == null)
				return new List<StaffEmployee>();

			if (selection)
				return parentUnit.Employees.Where(employee => employee != null && employee.IsAvailable(useNotAvailable, useNotSearchable)).ToList();

			return parentUnit.Employees.Where(employee => employee != null).ToList();
		}

		/// <summary>
		/// Возвращает сотрудников группы.
		/// </summary>
		/// <param name="group">Группа, сотрудников которой требуется получить.</param>
		/// <returns>Список сотрудников группы.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IEnumerable<StaffEmployee> GetGroupEmployees(StaffGroup group)
		{
			return this.GetGroupEmployees(group, false, true, false);
		}

		/// <summary>
		/// Возвращает сотрудников группы.
		/// </summary>
		/// <param name="group">Группа, сотрудников которой требуется получить.</param>
		/// <param name="selection">Признак, нужно ли учитывать только доступных сотрудников.</param>
		/// <param name="useNotAvailable">Признак, что при выборке сотрудников следует учитывать сотрудников без доступа.</param>
		/// <param name="useNotSearchable">Признак, что при выборке сотрудников следует учитывать недоступных для выбора сотрудников.</param>
		/// <returns>Список сотрудников группы.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IEnumerable<StaffEmployee> GetGroupEmployees(StaffGroup group, Boolean selection, Boolean useNotAvailable, Boolean useNotSearchable)
		{
			this.EnsureAllGroupsLoaded();

			// Groups with more than 500 employees make all units and employees load in one pass
			// instead of one by one.
			if (group.GetGroupEmployeeCount() > employeeLoadThreshold)
				this.EnsureAllEmployeesAndUnitsLoaded();

			List<StaffEmployee> employees = new List<StaffEmployee>(selection 
				? group.Employees.Where(item => item != null && item.IsAvailable(useNotAvailable, useNotSearchable)) 
				: group.Employees.Where(item => item != null));

			// Employees of nested groups are merged without duplicates, but a list with repeats in
			// the direct members keeps them.
			foreach (StaffGroup innerGroup in group.Groups)
				foreach (StaffEmployee employee in this.GetGroupEmployees(innerGroup, selection, useNotAvailable, useNotSearchable))
					if (!employees.Contains(employee))
						employees.Add(employee);

			return employees;
		}

		/// <summary>
        /// Получает строковое представление роли сотрудника в группе
		/// </summary>
		public string GetGroupEmployeeRoleDescription(StaffGroupRole role)
		{
			switch (role)
			{
				case StaffGroupRole.Administrator:
					return Resources.StaffService_GroupRoleAdministrator;
				case StaffGroupRole.Participant:
					return Resources.StaffService_GroupRoleParticipant;
				case StaffGroupRole.Reader:
					return Resources.StaffService_GroupRoleReader;
				default:
					return role.ToString();
			}
		}

		/// <summary>
		/// Получает список сотрудников роли.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <returns>Список сотрудников роли.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IEnumerable<StaffEmployee> GetRoleEmployees (StaffRole role)
		{
			List<StaffEmployee> employees = new List<StaffEmployee>();

			foreach (StaffContain contain in role.Contains)
			{
				switch (contain.RefType)
				{
					case StaffContainRefType.Employee:
						StaffEmployee employee = Context.GetObject<StaffEmployee>(contain.RefID);
						if (employee != null)
							employees.Add(employee);

						break;

					case StaffContainRefType.Department:
						// Department members include the whole subtree and are not filtered for
						// availability. The same employee may be added more than once across
						// entries.
						employees.AddRange(this.GetUnitEmployees(Context.GetObject<StaffUnit>(contain.RefID), true, false));
						break;

					case StaffContainRefType.Group:
						employees.AddRange(this.GetGroupEmployees(Context.GetObject<StaffGroup>(contain.RefID)));
						break;

					case StaffContainRefType.Role:
						// Nested roles are expanded recursively, so a role that contains itself,
						// directly or indirectly, never finishes.
						employees.AddRange(this.GetRoleEmployees(Context.GetObject<StaffRole>(contain.RefID)));
						break;
				}
			}

			return employees;
		}

		/// <summary>
		/// Получает список сотрудников роли.
		/// </summary>
		/// <param name="role">Роль.</param>
		/// <param name="useNotAvailable">Признак, что при выборке сотрудников следует учитывать сотрудников без доступа.</param>
		/// <param name="useNotSearchable">Признак, что при выборке сотрудников следует учитывать недоступных для выбора сотрудников.</param>
		/// <returns>Список сотрудников роли.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IEnumerable<StaffEmployee> GetRoleEmployees(StaffRole role, Boolean useNotAvailable, Boolean useNotSearchable)
		{
			List<StaffEmployee> employees = new List<StaffEmployee>();

			foreach (StaffContain contain in role.Contains)
			{
				switch (contain.RefType)
				{
					case StaffContainRefType.Employee:
						StaffEmployee employee = Context.GetObject<StaffEmployee>(contain.RefID);
						if (employee != null)
							employees.Add (employee);
						break;

					case StaffContainRefType.Department:
						employees.AddRange(this.GetUnitEmployees(Context.GetObject<StaffUnit>(contain.RefID), true, false, useNotAvailable, useNotSearchable));
						break;

					case StaffContainRefType.Group:
						// Group members are taken without availability filtering, even though the
						// flags are passed for the other entry types.
						employees.AddRange(this.GetGroupEmployees(Context.GetObject<StaffGroup>(contain.RefID)));
						break;

					case StaffContainRefType.Role:
						employees.AddRange(this.GetRoleEmployees(Context.GetObject<StaffRole>(contain.RefID), useNotAvailable, useNotSearchable));
						break;
				}
			}

			return employees;
		}

		/// <summary>
		/// Возвращает список дочерних подразделений заданного подразделения.
		/// </summary>
		/// <param name="unit">Подразделение, список дочерних подразделений которого получают.
		/// Если не указано, возвращает список подразделений, расположенных в корне.</param>
		/// <param name="hierarchy">Признак, следует ли включать в результат подразделения всех уровней вложенности.</param>
		/// <param name="selection">Признак, следует ли выбирать только доступные подразделения.</param>
		/// <returns>Список дочерних подразделений.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IList<StaffUnit> GetUnits(StaffUnit unit, Boolean selection, Boolean hierarchy)
		{
			if (!hierarchy)
				return this.GetUnits(unit, selection);

			return this.CollectChildUnits(unit, selection);
		}

		/// <summary>
		/// Возвращает список дочерних подразделений указанного родительского подразделения.
		/// </summary>
		/// <param name="parentUnit">Родительское подразделение, список дочерних подразделений которого нужно получить.
		/// Если не указано, возвращает список подразделений, расположенных в корне.</param>
		/// <param name="selection">Признак, следует ли выбирать только доступные подразделения.
		/// В противном случае выбираются все.</param>
		/// <returns>Список дочерних подразделений.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public IList<StaffUnit> GetUnits(StaffUnit parentUnit, Boolean selection)
		{
			if (parentUnit == null)
			{
				if (selection)
					return this.Staff.Units.Where(unit => !unit.NotAvailable).ToList();
				else
					return this.Staff.Units;
			}
			else
			{
				if (selection)
					return parentUnit.Units.Where(unit => !unit.NotAvailable).ToList();
				else
					return parentUnit.Units;
			}
		}
		
		/// <summary>
		/// Возвращает количество сотрудников подразделения.
		/// </summary>
		/// <param name="unit">Подразделение.</param>
		/// <param name="hierarchy">Признак, следует ли включать в результирующее количество
		/// сотрудников из дочерних подразделений.</param>
		/// <param name="selection">Признак, следует ли учитывать только доступные дочерние подразделения.</param>
		/// <returns>Количество сотрудников.</returns>
		/// <exception cref="System.ArgumentNullException" />
		public Int32 GetEmployeesCount(StaffUnit unit, Boolean hierarchy, Boolean selection)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			int count = unit.Employees.Count;

			if (hierarchy)
			{
				// получаем дочерние подразделения
				IList<StaffUnit> childUnits = this.GetUnits(unit, selection, hierarchy);

				// вычисляем общее количество сотрудников
				count += childUnits.Sum(childUnit => childUnit.Employees.Count);
			}

			return count;
		}
		#endregion

		#region Delegates

		/// <summary>
		/// Собирает все дочерние подразделения для указанного подразделения.
		/// </summary>
		/// <param name="unit">Подразделение.</param>
		/// <param name="excludeNotAvailable">Признак, нужно ли исключить недоступные подразделения.</param>
		/// <returns>Список дочерних подразделений.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		private List<StaffUnit> CollectChildUnits(StaffUnit unit, Boolean excludeNotAvailable)
		{
			List<StaffUnit> units = new List<StaffUnit>();
			Stack<StaffUnit> stack = new Stack<StaffUnit>();

			// A null unit starts from the root units.
			ObjectCollection<StaffUnit> parentUnits = (unit == null ? this.Staff.Units : unit.Units);

			// Children are pushed in reverse order, so they are popped in their original order and
			// the result is a depth-first pre-order.
			for (int i = parentUnits.Count - 1; i >= 0; i--)
				stack.Push(parentUnits[i]);

			while (stack.Count > 0)
			{
				StaffUnit childUnit = stack.Pop();

				// An excluded unit also cuts off its whole subtree.
				if (!excludeNotAvailable || !childUnit.NotAvailable)
				{
					units.Add(childUnit);

					for (int i = childUnit.Units.Count - 1; i >= 0; i--)
						stack.Push(childUnit.Units[i]);
				}
			}

			return units;
		}

		/// <summary>
		/// Возвращает шаблон папки применимый к сотруднику указанного подразделения.
		/// </summary>
		/// <param name="unit">Подразделение, для сотрудников которого ищется шаблон.</param>
		/// <returns>Папка-шаблон подразделения или ближайшего вышестоящего подразделения.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public FoldersFolder GetInheritedTemplateFolder(StaffUnit unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			StaffUnit currentUnit = unit;
			// The unit itself is checked first, then each ancestor; the nearest template wins.
			do
			{
				if (currentUnit.TemplateFolder != null)
					return currentUnit.TemplateFolder;
				currentUnit = currentUnit.ParentUnit;

			} while (currentUnit != null);

			return null;
		}

		/// <summary>
		/// Создает папку-делегат.
		/// </summary>
		/// <param name="personalFolder">Папка, в которую добавляется папка-делегат.</param>
		/// <param name="templateFolder">Папка-шаблон.</param>
		/// <returns>Созданная папка-делегат для папки-шаблона.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public FoldersFolder CreateDelegateFolder(FoldersFolder personalFolder, FoldersFolder templateFolder)
		{
			if (personalFolder == null)
				throw Error.ArgumentNull("personalFolder");
			if (templateFolder == null)
				throw Error.ArgumentNull("templateFolder");

			HashSet<string> existingFolderNames = new HashSet<string> (personalFolder.Folders.Select(childFolder => childFolder.Name), StringComparer.OrdinalIgnoreCase);
			return CreateDelegateFolder(personalFolder, templateFolder, existingFolderNames);
		}

		/// <summary>
		/// Создает папку-делегат.
		/// </summary>
		/// <param name="parentFolder">Папка, в которую нужно добавить папку.</param>
		/// <param name="folder">Папка-шаблон с параметрами.</param>
		/// <param name="existingFoldersNames">Список имен уже созданных папок.</param>
		/// <returns>Созданная папка-делегат для папки-шаблона.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		private FoldersFolder CreateDelegateFolder(FoldersFolder parentFolder, FoldersFolder folder, HashSet<string> existingFoldersNames)
		{
			// The delegate gets a unique name among its siblings, compared case-insensitively. The
			// caller's name set is not updated with the new name.
			string folderName = GetUniqueName(existingFoldersNames, folder.Name);
			FoldersFolder foldersFolder = new FoldersFolder();
			foldersFolder.Name = folderName;
			// A delegate is a reference folder pointing to the template by id, and it takes the
			// template's default view.
			foldersFolder.Reference = Context.GetObjectRef(folder).Id;
			foldersFolder.FolderType = FolderType.Delegate;
			foldersFolder.FolderFlags = FoldersFolderFlags.None;
			foldersFolder.DefaultView = folder.DefaultView;

			parentFolder.Folders.Add(foldersFolder);

			return foldersFolder;
		}

		/// <summary>
		/// Получает папку-делегат для сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник, для которого нужно получить папку-делегат.</param>
		/// <param name="personalFolder">Личная папка сотрудника.</param>
		/// <returns>Папка-делегат сотрудника. Если у сотрудника нет папки-делегата, возвращает <strong>null</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public FoldersFolder GetDelegateFolder(StaffEmployee employee, FoldersFolder personalFolder)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (personalFolder == null)
				return null;

			FoldersFolder templateFolder = GetInheritedTemplateFolder(employee.Unit);

			if (templateFolder == null)
				return null;

			QueryObject criteria = new QueryObject(FoldersFolder.ReferenceProperty.Name, Context.GetObjectRef(templateFolder).Id);
			criteria.Operation = QueryOperation.And;
			// Only delegates directly under the personal folder are found, not deeper ones.
			criteria.AddCriterion("ParentTreeRowID", Context.GetObjectRef(personalFolder).Id, CompareOperation.Equal);

			return Context.FindObject<FoldersFolder>(criteria);
		}

		/// <summary>
		/// Применяет к папке сотрудника тип папки, указанный в должности сотрудника или в его подразделении
		/// </summary>
		/// <param name="employee">Сотрудник, папке которого нужно назначить тип</param>
		/// <param name="employeeFolder">Папка сотрудника, которой нужно назначить тип</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void ApplyEmployeePersonalFolderTypeExt(StaffEmployee employee, FoldersFolder employeeFolder)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (employeeFolder == null)
				throw Error.ArgumentNull("employeeFolder");

			Guid? folderTypeExt = null;
			// The position's folder type wins over the unit's. The position is loaded again by id
			// to get its current state.
			if (employee.Position != null)
			{
				var positionId = Context.GetObjectRef(employee.Position).Id;
				var position = Context.GetObject<StaffPosition>(positionId);
				folderTypeExt = position.PersonalFolderType;
			}
			if(!folderTypeExt.HasValue && employee.Unit != null)
			{
				folderTypeExt = GetPersonalFolderTypeExtForUnitEmployees(employee.Unit);
			}

			// An empty Guid counts as "no type", the same as null.
			if (folderTypeExt.HasValue && folderTypeExt != Guid.Empty)
			{
				var employeeFolderId = Context.GetObjectRef(employeeFolder).Id;
				FolderPropertiesService.ApplyExtTypeToRegularFolder(folderTypeExt.Value, employeeFolderId);
			}
		}
		#endregion

		#region Employee pictures

		/// <summary>
		/// Добавляет новую картинку сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник</param>
		/// <returns>Новый элемент таблицы с картинкой сотрудника.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffPicture AddNewEmployeePicture(StaffEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			StaffPicture staffPicture = new StaffPicture();
			employee.Pictures.Add(staffPicture);

			return staffPicture;
		}

		/// <summary>
		/// Удаляет картинку сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник</param>
		/// <param name="picture">Элемент таблицы с данными о картинке.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public void DeleteEmployeePicture(StaffEmployee employee, StaffPicture picture)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (picture == null)
				throw Error.ArgumentNull("picture");

			employee.Pictures.Remove(picture);
		}

		#endregion

		#region Local search
		/// <summary>
		/// Находит локальный объект компании с таким же наименованием на данном сервере.
		/// Метод предназначен для использования в процессе копирования подразделения.
		/// </summary>
		/// <param name="unit">Подразделение-копия компании, для которой требуется найти компанию на сервере.</param>
		/// <param name="unitName">Наименование копируемой компании.</param>
		/// <returns>Локальный объект компании с указанным наименованием.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffUnit FindCompanyWithSameNameOnServer(StaffUnit unit, String unitName)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (String.IsNullOrEmpty(unitName))
				throw Error.ArgumentNull("unitName");

			StaffUnit parent = unit.ParentUnit;

			QueryObject criteria = new QueryObject(StaffUnit.NameProperty.Name, unitName);
			criteria.Operation = QueryOperation.And;

			// Guid.Empty as the parent id means the root level.
			criteria.AddCriterion("ParentTreeRowID", (parent == null ? Guid.Empty : Context.GetObjectRef(parent).Id), CompareOperation.Equal);
			criteria.AddCriterion("RowID", Context.GetObjectRef(unit).Id, CompareOperation.NotEqual);
			return Context.FindObject<StaffUnit>(criteria);
		}

		/// <summary>
		/// Находит локальный объект группы с таким же наименованием на данном сервере.
		/// Метод предназначен для использования в процессе копирования подразделения.
		/// </summary>
		/// <param name="group">Группа-копия, для которой требуется найти группу на сервере.</param>
		/// <param name="groupName">Наименование копируемой группы.</param>
		/// <returns>Локальный объект группы с указанным наименованием.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffGroup FindGroupWithSameName(StaffGroup group, String groupName)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (String.IsNullOrEmpty(groupName))
				throw Error.ArgumentNull("groupName");

			StaffGroup parentGroup = group.ParentGroup;

			// The in-memory siblings are checked first so that unsaved groups count. Only then is
			// the server asked.
			StaffGroup result = (parentGroup == null ? this.Staff.Groups : parentGroup.Groups).FirstOrDefault(gr
				=> (gr != null) && String.Equals(gr.Name, groupName, StringComparison.OrdinalIgnoreCase) && (!this.ObjectsEquals(gr, group)));

			if (result == null)
			{
				QueryObject criteria = new QueryObject(StaffGroup.NameProperty.Name, groupName);
				criteria.Operation = QueryOperation.And;

				criteria.AddCriterion("ParentTreeRowID", (parentGroup == null ? Guid.Empty : Context.GetObjectRef(parentGroup).Id), CompareOperation.Equal);
				criteria.AddCriterion("RowID", Context.GetObjectRef(group).Id, CompareOperation.NotEqual);
				result = Context.FindObject<StaffGroup>(criteria);
			}

			return result;
		}

		/// <summary>
		/// Находит локальный объект роли с таким же именем на данном сервере.
		/// Метод предназначен для использования в процессе копирования подразделения.
		/// </summary>
		/// <param name="role">Роль-копия, для которой требуется найти роль на сервере.</param>
		/// <param name="roleName">Наименование копируемой роли.</param>
		/// <returns>Локальный объект роли с указанным наименованием.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffRole FindRoleWithSameName(StaffRole role, String roleName)
		{
			if (role == null)
				throw Error.ArgumentNull("role");

			if (String.IsNullOrEmpty(roleName))
				throw Error.ArgumentNull("roleName");

			StaffRole result = this.Staff.Roles.FirstOrDefault(r => (r != null) && String.Equals(r.Name, roleName, StringComparison.OrdinalIgnoreCase) && (!this.ObjectsEquals(r, role)));

			if (result == null)
			{
				QueryObject criteria = new QueryObject(StaffRole.NameProperty.Name, roleName);
				criteria.Operation = QueryOperation.And;
				criteria.AddCriterion("RowID", Context.GetObjectRef(role).Id, CompareOperation.NotEqual);
				result = Context.FindObject<StaffRole>(criteria);
			}

			return result;
		}
    #region Find by name
        /// <summary>
		/// Выполняет поиск компании по заданному имени.
		/// </summary>
		/// <param name="parentUnit">Родительское подразделение для компании, чье имя указано.
		/// Если не указано, поиск производится среди компаний, расположенных в корне.</param>
		/// <param name="unitName">Имя компании.</param>
		/// <returns>Компания с заданным именем; если компания не была найдена, возвращает <strong>null</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffUnit FindCompanyByNameOnServer(StaffUnit parentUnit, String unitName)
		{
			if (String.IsNullOrEmpty(unitName))
				return null;

			QueryObject criteria = new QueryObject(StaffUnit.NameProperty.Name, unitName);
			criteria.Operation = QueryOperation.And;
			criteria.AddCriterion("ParentTreeRowID", (parentUnit == null ? Guid.Empty : Context.GetObjectRef(parentUnit).Id), CompareOperation.Equal);

			return Context.FindObject<StaffUnit>(criteria);
		}
		
		/// <summary>
		/// Выполняет поиск группы по заданному имени.
		/// </summary>
		/// <param name="parentGroup">Родительская группа для группы, чье имя указано.
		/// Если не указано, поиск производится среди групп, расположенных в корне.</param>
		/// <param name="groupName">Имя группы.</param>
		/// <returns>Группа с заданным именем; если группа не была найдена, возвращает <strong>null</strong>.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffGroup FindGroupByName(StaffGroup parentGroup, String groupName)
		{
			if (String.IsNullOrEmpty(groupName))
				return null;

			StaffGroup result = (parentGroup == null ? this.Staff.Groups : parentGroup.Groups).FirstOrDefault(gr
				=> (gr != null) && String.Equals(gr.Name, groupName, StringComparison.OrdinalIgnoreCase) && this.HasOneOfStates(gr, ObjectStateFlags.Added, ObjectStateFlags.Normal));

			if (result != null)
				return result;

			QueryObject criteria = new QueryObject(StaffGroup.NameProperty.Name, groupName);
			criteria.Operation = QueryOperation.And;
			criteria.AddCriterion("ParentTreeRowID", (parentGroup == null ? Guid.Empty : Context.GetObjectRef(parentGroup).Id), CompareOperation.Equal);

			return Context.FindObject<StaffGroup>(criteria);
		}
		#endregion
		#endregion

		#region Addresses

		/// <summary>
		/// Добавляет новый адрес подразделения.
		/// </summary>
		/// <param name="unit">Подразделение</param>
		/// <param name="type">Тип адреса</param>
		/// <returns>Новый адрес.</returns>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffAddresse AddNewAddress(StaffUnit unit, StaffAddresseAddressType type)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			StaffAddresse staffAddresse = new StaffAddresse();
			staffAddresse.AddressType = type;
			unit.Addresses.Add(staffAddresse);

			return staffAddresse;
		}
		#endregion

		#region Employee NameCases

		/// <summary>
		/// Добавляет новый падеж для ФИО сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник</param>
		/// <param name="nameCaseType">Тип падежа ФИО.</param>
		/// <exception cref="CalleFen.Platform.ObjectModel.CalleFenException" />
		/// <exception cref="System.ArgumentNullException" />
		public StaffNameCase AddNewNameCase(StaffEmployee employee, StaffNameCaseNameCase nameCaseType)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			StaffNameCase staffNameCase = new StaffNameCase();
			staffNameCase.NameCase = nameCaseType;

			employee.NameCases.Add(staffNameCase);

			return staffNameCase;
		}
		#endregion

		#region Mail notifications

		public IEnumerable<MailNotificationInfo> PrepareAddToWorkGroupMailNotifications(StaffGroup workGroup, IEnumerable<StaffGroupItem> prepareForItems, Dictionary<StaffGroupFolder, string> workGroupFoldersUrls)
		{
			if (null == workGroup)
				throw Error.ArgumentNull("workGroup");
			if (null == prepareForItems)
				throw Error.ArgumentNull("prepareForItems");
			if(null == workGroupFoldersUrls)
				throw Error.ArgumentNull("workGroupFoldersUrls");

			List<MailNotificationInfo> notifications = new List<MailNotificationInfo>();
			StaffEmployee currentEmployee = GetCurrentEmployee();
			foreach (var gi in prepareForItems)
			{
				// Items are compared by reference with the current employee, so the acting user
				// gets no mail about their own change. Employees without an email are skipped.
				if (gi.Employee!=currentEmployee && !string.IsNullOrWhiteSpace(gi.Employee.Email))
				{
					MailNotificationInfo mail = new MailNotificationInfo(
						FormatEmailAddressForBusinessProcess(gi.Employee.Email), 
						Resources.StaffService_MailNotificationAddUserToWorkGroupTheme, 
						string.Format(Resources.StaffService_MailNotificationAddUserToWorkGroupBody,
							workGroup.Name,
							GetGroupRoleInGenetiveCase(gi.Role.Value),
							workGroup.Comments,
							GetGroupEmployeesAsString(workGroup, null),
							GetGroupEmployeesAsString(workGroup, StaffGroupRole.Administrator),
							GetGroupFoldersAsHtmlLinks(workGroup, workGroupFoldersUrls)));
					notifications.Add(mail);
				}
			}
			return notifications;
		}

		public IEnumerable<MailNotificationInfo> PrepareRemoveFromWorkGroupMailNotifications(StaffGroup workGroup, IEnumerable<StaffGroupItem> prepareForItems)
		{
			if (null == workGroup)
				throw Error.ArgumentNull("workGroup");
			if (null == prepareForItems)
				throw Error.ArgumentNull("prepareForItems");

			List<MailNotificationInfo> notifications = new List<MailNotificationInfo>();
			StaffEmployee currentEmployee = this.GetCurrentEmployee();
			foreach (var gi in prepareForItems)
			{
				if (gi.Employee != currentEmployee && !string.IsNullOrWhiteSpace(gi.Employee.Email))
				{
					MailNotificationInfo mail = new MailNotificationInfo(
						FormatEmailAddressForBusinessProcess(gi.Employee.Email),
						Resources.StaffService_MailNotificationRemoveUserFromWorkGroupTheme,
						string.Format(Resources.StaffService_MailNotificationRemoveUserFromWorkGroupBody,
							workGroup.Name, 
							workGroup.Comments));
					notifications.Add(mail);
				}
			}
			return notifications;
		}

		public IEnumerable<MailNotificationInfo> PrepareRemoveWorkGroupMailNotifications(StaffGroup workGroup)
		{
			if (null == workGroup)
				throw Error.ArgumentNull("workGroup");

			List<MailNotificationInfo> notifications = new List<MailNotificationInfo>();
			StaffEmployee currentEmployee = GetCurrentEmployee();
			foreach (var gi in workGroup.GroupItems)
			{
				// Every member except the acting user gets a notice that the group was removed.
				if (gi.Employee != currentEmployee && !string.IsNullOrWhiteSpace(gi.Employee.Email))
				{
					MailNotificationInfo mail = new MailNotificationInfo(
						FormatEmailAddressForBusinessProcess(gi.Employee.Email),
						Resources.StaffService_MailNotificationRemoveWorkGroupTheme,
						string.Format(Resources.StaffService_MailNotificationRemoveWorkGroupBody,
							workGroup.Name,
							GetGroupRoleInInstrumentalCase(gi.Role.Value),
							workGroup.Comments));
					notifications.Add(mail);
				}
			}
			return notifications;
		}
		#endregion

		#endregion

		#region Private methods

		/// <summary>
		/// Проверяет состояние объекта на наличие хотя бы одного из переданных флагов состояния
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Объект, состояние которого требуется проверить.</param>
		/// <param name="flags">Флаги, используемые при проверке.</param>
		/// <returns><strong>true</strong>, если у объекта обнаружен хотя бы один из заданных флагов состояния.</returns>
		private bool HasOneOfStates<T>(T obj, params ObjectStateFlags[] flags) where T : ObjectBase
		{
			var objState = ObjectStateService.GetObjectState(obj);

			foreach (var flag in flags)
				if ((objState.Flags & flag) == flag)
					return true;

			return false;
		}

		/// <summary>
		/// Возвращает уникальное имя для названия папки
		/// </summary>
		/// <param name="existingFoldersNames">Список уже существующих папок</param>
		private static string GetUniqueName(HashSet<string> existingFoldersNames, string name)
		{
			// The counter starts at 2, so the first duplicate gets "_2" and the original name
			// stays without a suffix.
			var uniqueName = name;
			int i = 2;
			while (existingFoldersNames.Contains(uniqueName))
			{
				uniqueName = name + "_" + i;
				i++;
			}

			return uniqueName;
		}

		/// <summary>
		/// Метод устанавливает, равны ли ссылки на объекты.
		/// </summary>
		/// <typeparam name="T">Тип объектов, которые нужно проверить.</typeparam>
		/// <param name="obj1">Первый объект, ссылку на который требуется сравнить.</param>
		/// <param name="obj2">Второй объект, ссылку на который требуется сравнить.</param>
		/// <returns><strong>true</strong>, если ссылки равны, иначе <strong>false</strong>.</returns>
		private Boolean ObjectsEquals<T> (T obj1, T obj2) where T : ObjectBase
		{
			// Two nulls count as equal; otherwise objects match by their context id, not by
			// reference.
			if (obj1 == null && obj2 == null)
				return true;

			if (obj1 == null || obj2 == null)
				return false;

			return (Context.GetObjectRef(obj1).Id == Context.GetObjectRef(obj2).Id);
		}

		/// <summary>
		/// Меняет два значения в коллекции местами.
		/// </summary>
		/// <typeparam name="T">Тип значений, которые нужно менять местами.</typeparam>
		/// <param name="indexA">Номер первого значения.</param>
		/// <param name="indexB">Номер второго значения.</param>
		private static void Swap<T>(IList<T> list, Int32 indexA, Int32 indexB)
		{
			T obj = list[indexA];
			list[indexA] = list[indexB];
			list[indexB] = obj;
		}

		/// <summary>
		/// Возвращает идентификатор из объекта.
		/// </summary>
		/// <param name="value">Объект, содержащий идентификатор.</param>
		/// <returns>Идентификатор.</returns>
		private static Guid GetGuid(Object value)
		{
			if (value is Guid)
				return (Guid)value;

			if (value is String && !String.IsNullOrEmpty((String)value))
			{
				try
				{
					return new Guid((String)value);
				}
				catch
				{
				}
			}

			return Guid.Empty;
		}
 
		/// <summary>
		/// Получает сотрудника текущей сессии.
		/// </summary>
		/// <returns>Текущий сотрудник.</returns>
		private StaffEmployee GetSessionEmployee()
		{
			// The cached employee is reloaded when it is missing or when its object state has no
			// flags, which means the cached object is no longer usable in this context.
			if ((currentEmployee == null) || (ObjectStateService.GetObjectState(currentEmployee) == null) || (ObjectStateService.GetObjectState(currentEmployee).Flags == 0))
			{
				try
				{
					var property = Context.GetService<UserSession>().Properties[EmployeeIdProperty];
					if (property != null)
					{
						// The session property may hold a Guid or a string. Any other value, or an
						// unparsable string, gives Guid.Empty, and the lookup is skipped.
						Guid id = GetGuid(property.Value);
						if (id != Guid.Empty)
							currentEmployee = base.Context.GetObject<StaffEmployee>(id);
					}
				}
				catch (Exception e)
				{
					// Errors are only traced. The method then returns the previous cached value,
					// which may be null.
					System.Diagnostics.Trace.WriteLine(String.Format(Resources.StaffService_Error_UnableToGetSessionEmployee, e.ToString()));
				}
			}

			return currentEmployee;
		}

		/// <summary>
		/// Возвращает список отображаемых имен сотрудников, которые входят в рабочую группу.
		/// </summary>
		/// <param name="group">Рабочая группа, содержащая элементы, список имен которых требуется вернуть.</param>
		/// <param name="role">Фильтр по типу роли в группе.</param>
		/// <returns>Список имен сотрудников.</returns>
		private string GetGroupEmployeesAsString(StaffGroup group, StaffGroupRole? role)
		{
			StringBuilder recipients = new StringBuilder();
			string delimiter = ", ";
			foreach (var gr in group.GroupItems)
			{
				if (role != null)
				{
					// gr.Role.Value throws for items without a role when a role filter is given.
					if (gr.Role.Value != role.Value)
						continue;
				}

				recipients.Append(gr.Employee.DisplayString).Append(delimiter);
			}

			// The trailing delimiter is cut off. For two names this gives "A, B".
			if (recipients.Length > 0)
				recipients.Remove(recipients.Length - delimiter.Length, delimiter.Length);

			return recipients.ToString();
		}

		private string GetGroupFoldersAsHtmlLinks(StaffGroup group, Dictionary<StaffGroupFolder,string> groupFoldersUrls)
		{
			StringBuilder folders = new StringBuilder();
			string anchor = "<a href=\"{0}\">{1}</a>";
			string delimiter = ", ";
			foreach (var gf in group.GroupFolders)
			{
				string url = string.Empty;
				// Folders without a URL in the dictionary, or that cannot be loaded, are left out
				// of the links.
				if (groupFoldersUrls.TryGetValue(gf, out url))
				{
					var folder = Context.GetObject<FoldersFolder>(gf.FolderId);
					if (null != folder)
					{
						// Folder names and URLs are inserted into the anchor markup as they are,
						// without HTML encoding.
						folders.Append(string.Format(anchor,url, folder.Name)).Append(delimiter);
					}
				}
			}
			if (folders.Length > 0)
				folders.Remove(folders.Length - delimiter.Length, delimiter.Length);
			return folders.ToString();
		}

		private string GetGroupRoleInGenetiveCase(StaffGroupRole role)
		{
			switch(role)
			{
				case StaffGroupRole.Administrator:
					return Resources.ServersService_AdministratorRoleGenetiveCase;
				case StaffGroupRole.Participant:
					return Resources.ServersService_ParticipantRoleGenetiveCase;
				case StaffGroupRole.Reader:
					return Resources.ServersService_ReaderRoleGenetiveCase;
				default:
					return role.ToString();
			}
		}

		private string GetGroupRoleInInstrumentalCase(StaffGroupRole role)
		{
			switch (role)
			{
				case StaffGroupRole.Administrator:
					return Resources.ServersService_AdministratorRoleInstrumentalCase;
				case StaffGroupRole.Participant:
					return Resources.ServersService_ParticipantRoleInstrumentalCase;
				case StaffGroupRole.Reader:
					return Resources.ServersService_ReaderRoleInstrumentalCase;
				default:
					return role.ToString();
			}
		}

		private string FormatEmailAddressForBusinessProcess(string email)
		{
			// A new Guid goes into the address format on every call, so each notice gets its own
			// value.
			return string.Format(Resources.EmailFormat, Guid.NewGuid(), email, email);
		}

		/// <summary>
		/// Ищет активного заместителя у указанного сотрудника.
		/// </summary>
		/// <param name="employee">Сотрудник, у которого нужно получить активного заместителя.</param>
		/// <returns>Активный заместитель или <strong>null</strong>, если активного заместителя у сотрудника нет.</returns>
		private StaffEmployee FindActiveDeputy(StaffEmployee employee)
		{
			// The first deputy found who is Active is taken; the Performing flag is not checked
			// here.
			StaffDeputy deputy = employee.Deputies.FirstOrDefault(item => item.Employee != null && item.Employee.Status == StaffEmployeeStatus.Active);

			if (deputy != null)
				return deputy.Employee;

			return null;
		}

		/// <summary>
		/// Подгружает все записи подразделений и сотрудников.
		/// Используется в целях уменьшения времени работы при обходе иерархии подразделений.
		/// </summary>
		private void EnsureAllEmployeesAndUnitsLoaded()
		{
			if (!this.unitsLoaded)
			{
				// Loading all rows once fills the dictionary data, so later walks of the hierarchy
				// read from memory. The flag makes this happen only once per service instance.
				CardData data = Session.CardManager.GetDictionaryData(StaffDictionaryCard.ID, false);

				data.Sections[StaffDictionaryCard.Units.ID].GetAllRows();
				data.Sections[StaffDictionaryCard.Employees.ID].GetAllRows();

				this.unitsLoaded = true;
			}
		}

		/// <summary>
		/// Подгружает все записи групп.
		/// Используется в целях уменьшения времени работы при обходе иерархии групп.
		/// </summary>
		private void EnsureAllGroupsLoaded()
		{
			if (!this.groupsLoaded)
			{
				// Group hierarchy rows and group rows are loaded together, once per service
				// instance.
				CardData data = Session.CardManager.GetDictionaryData(StaffDictionaryCard.ID, false);

				data.Sections[StaffDictionaryCard.AlternateHierarchy.ID].GetAllRows();
				data.Sections[StaffDictionaryCard.Group.ID].GetAllRows();

				this.groupsLoaded = true;
			}
		}
		#endregion

		#region Nested classes

		private class GridViewField : IGridViewField
		{
			public string FieldName { get; set; }
			public bool FirstLetterOnly { get; set; }
			public int Order { get; set; }
			public Guid SectionId { get; set; }
			/// <summary>
			/// Default view fields have no owner, so code that looks up the owner's collection sees
			/// them as directory-wide.
			/// </summary>
			public ObjectBase Owner { get { return null; } }
		}
		#endregion
	}

	#endregion
}
