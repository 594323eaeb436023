using System;
using System.Collections.Generic;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.SystemCards.ObjectModel;

using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;

namespace CalleFen.BackOffice.ObjectModel.Services
{
    public interface IStaffService
    {
        /// <summary>
        /// Возвращает сотрудника с указанным системным идентификатором.
        /// </summary>
        StaffEmployee Get(Guid employeeId);

        /// <summary>
        /// Получает текущего сотрудника.
        /// </summary>
        StaffEmployee GetCurrentEmployee();

        /// <summary>
        /// Устанавливает текущего сотрудника.
        /// </summary>
        void SetCurrentEmployee(StaffEmployee employee);

        /// <summary>
        /// Получает замещаемого сотрудника.
        /// </summary>
        StaffEmployee GetImpersonatedEmployee();

        /// <summary>
        /// Возвращает True, если текущий пользователь является заместителем другого пользователя.
        /// </summary>
        bool Impersonated { get; }

        /// <summary>
        /// Возвращает True, если сотрудник из локальной базы.
        /// </summary>
        bool IsEmployeeFromCurrentServer(StaffEmployee employee);

        /// <summary>
        /// Возвращает подразделение с указанным системным идентификатором.
        /// </summary>
        StaffUnit GetDepartment(Guid unitId);

        /// <summary>
        /// Возвращает группу с указанным системным идентификатором.
        /// </summary>
        StaffGroup GetGroup(Guid groupId);

        /// <summary>
        /// Возвращает непосредственного руководителя указанного сотрудника.
        /// </summary>
        StaffEmployee GetEmployeeManager(StaffEmployee employee);

        /// <summary>
        /// Актуализирует все полные ФИО и инициалы для всех сотрудников.
        /// </summary>
        void ActualizeEmployeesState();

        /// <summary>
        /// Создает новое подразделение в карточке указанного предка,
        /// если указанный предок - раздел подразделений, то создает подразделение-компанию верхнего уровня.
        /// </summary>
        StaffUnit AddNewUnit(StaffUnit parentUnit);

        /// <summary>
        /// Создает новую карточку сотрудника в указанном подразделении.
        /// </summary>
        StaffEmployee AddNewEmployee(StaffUnit unit);

        /// <summary>
        /// Удаляет карточку подразделения из базы данных.
        /// </summary>
        void DeleteUnit(StaffUnit unit);

        /// <summary>
        /// Проверяет, можно ли переместить указанную карточку подразделения в указанное подразделения-предка.
        /// </summary>
        bool CanMoveUnit(StaffUnit unit, StaffUnit parentUnit);

        /// <summary>
        /// Перемещает указанное подразделение к указанному подразделению-предку.
        /// </summary>
        bool MoveUnit(StaffUnit unit, StaffUnit parentUnit);

        /// <summary>
        /// Перемещает указанных сотрудников в указанное подразделение.
        /// </summary>
        void MoveEmployees(IEnumerable<StaffEmployee> employees, StaffUnit unit, bool moveFolders);

        /// <summary>
        /// Перемещает указанного сотрудника в указанное подразделение.
        /// </summary>
        /// <param name="moveFolders">При перемещении свои папки перемещаются в папку с таким же именем в новом подразделении.</param>
        void MoveEmployee(StaffEmployee employee, StaffUnit unit, bool moveFolders);

        /// <summary>
        /// Перемещает указанного сотрудника в указанное подразделение.
        /// </summary>
        /// <param name="employee">Перемещаемый сотрудник копируется в указанное подразделение.</param>
        /// <param name="unit">Новое подразделение сотрудника.</param>
        /// <param name="moveFolders">При перемещении свои папки перемещаются в папку с таким же именем в новом подразделении.</param>
        /// <returns>Новая копия указанного сотрудника.</returns>
        StaffEmployee TransferEmployee(StaffEmployee employee, StaffUnit unit, bool moveFolders);

        /// <summary>
        /// Удаляет карточку сотрудника из базы данных.
        /// </summary>
        void DeleteEmployee(StaffEmployee employee);

        /// <summary>
        /// Возвращает системный идентификатор календаря для указанного сотрудника.
        /// Если сотрудник на включил учет своего календаря, то
        /// рекурсивно возвращает системный идентификатор календаря из ближайшего предка принимающего участие в расчетах.
        /// </summary>
        Guid? GetInheritedCalendarId(StaffEmployee employee);

        /// <summary>
        /// Возвращает системный идентификатор календаря для указанного подразделения.
        /// Если это подразделение принимает участие в расчетах, то возвращает системный
        /// идентификатор календаря, иначе рекурсивно возвращает системный идентификатор календаря из ближайшего предка.
        /// </summary>
        Guid? GetInheritedCalendarId(StaffUnit childUnit);

        /// <summary>
        /// Проверяет, существует ли в локальной базе сотрудник с указанным именем учетной записи,
        /// кроме указанного сотрудника.
        /// </summary>
        bool OtherEmployeeWithSameAccountExists(StaffEmployee employee, string name);

        /// <summary>
        /// Устанавливает указанной папке права для сотрудника с указанным именем пользователя.
        /// </summary>
        void SetFoldersRights(FoldersFolder folder, string accountName);

        /// <summary>
        /// Создает на сервере папку для указанного сотрудника.
        /// </summary>
        void CreateEmployeeFolder(StaffEmployee employee);

        /// <summary>
        /// Создает на сервере папку для указанного сотрудника с указанным именем.
        /// </summary>
        void CreateEmployeeFolder(StaffEmployee employee, string folderName);

        /// <summary>
        /// Изменяет папку указанного сотрудника на указанную.
        /// </summary>
        void ChangeEmployeeFolder(StaffEmployee employee, FoldersFolder folder);

        /// <summary>
        /// Создает папку на сервере для указанного подразделения с именем указанного подразделения.
        /// </summary>
        FoldersFolder CreateUnitFolder(StaffUnit unit);

        /// <summary>
        /// Создает папку в указанной папке на сервере с указанным именем.
        /// </summary>
        FoldersFolder CreateFolder(StaffUnit parentUnit, string folderName);

        /// <summary>
        /// Возвращает True, если в настройках сервера включены подпись и/или шифрование документов.
        /// </summary>
        bool CheckSignatureAndEncryptionSetting();

        /// <summary>
        /// Возвращает параметры настройки доступа заместителей для локального сервера.
        /// </summary>
        DeputyAccessSettings GetDeputyAccessRightsSetting();

        /// <summary>
        /// Распространяет "не используется" от указанного подразделения на всех его сотрудников.
        /// </summary>
        void PropagateNotAvailable(StaffUnit staffUnit);

        /// <summary>
        /// Возвращает идентификатор вида "Тип папки" для сотрудников указанного подразделения.
        /// </summary>
        Guid? GetPersonalFolderTypeExtForUnitEmployees(StaffUnit staffUnit);

        /// <summary>
        /// Возвращает все поля карточки сотрудника из активных секций, которые поддерживают формат отображения.
        /// </summary>
        List<ViewCardField> GetEmployeeAllFormatFields();

        /// <summary>
        /// Заполняет ФИО сотрудников в соответствии с заданным форматом отображения для указанного подразделения.
        /// Если <see cref="applyToChildUnits"/> равно True, то рекурсивно применяет и для всех его дочерних подразделений.
        /// </summary>
        void ApplyDisplayFormatToEmployees(StaffUnit unit, bool applyToChildUnits);

        /// <summary>
        /// Создает новый формат ФИО для указанного подразделения.
        /// </summary>
        StaffEmployeesFormat AddNewEmployeeFormatItem(StaffUnit unit);

        /// <summary>
        /// Удаляет указанный формат ФИО из указанного подразделения.
        /// </summary>
        void DeleteEmployeeFormatItem(StaffUnit unit, StaffEmployeesFormat item);

        /// <summary>
        /// Возвращает ФИО указанного сотрудника в указанном подразделении исходя из настроек формата для указанного подразделения.
        /// </summary>
        string GetEmployeeDisplayString(StaffUnit unit, StaffEmployee employee);

        /// <summary>
        /// Возвращает формат ФИО указанного подразделения.
        /// </summary>
        string GetEmployeesDisplayFormat(StaffUnit unit);

        /// <summary>
        /// Открывает или создает карточку указанного подразделения.
        /// </summary>
        /// <param name="unit">Карточка подразделения, которую требуется отредактировать.</param>
        /// <param name="createNew">Возвращает признак создания новой карточки.</param>
        DepartmentCard OpenOrCreateDepartmentCard(StaffUnit unit, out bool createNew);

        /// <summary>
        /// Открывает или создает карточку указанного сотрудника.
        /// </summary>
        /// <param name="employee">Карточка сотрудника, которую требуется отредактировать.</param>
        /// <param name="createNew">Возвращает признак создания новой карточки.</param>
        EmployeeCard OpenOrCreateEmployeeCard(StaffEmployee employee, out bool createNew);

        /// <summary>
        /// Открывает или создает карточку указанного сотрудника.
        /// Устанавливает свойство Карточка сотрудника для указанного сотрудника на созданную карточку
        /// в зависимости от параметра <see cref="attachNewCardToEmployee"/>.
        /// </summary>
        /// <param name="employee">Карточка сотрудника, которую требуется отредактировать.</param>
        /// <param name="createNew">Возвращает признак создания новой карточки.</param>
        /// <param name="attachNewCardToEmployee">Если True, то устанавливает для сотрудника созданную карточку.</param>
        EmployeeCard OpenOrCreateEmployeeCard(StaffEmployee employee, out bool createNew, bool attachNewCardToEmployee);

        /// <summary>
        /// Возвращает вид карточек подразделений из базы данных.
        /// </summary>
        KindsCardKind GetUnitCardKind(StaffUnit unit);

        /// <summary>
        /// Возвращает вид карточек сотрудников устанорвленный для сотрудника или по-умолчанию.
        /// </summary>
        KindsCardKind GetEmployeeCardKind(StaffEmployee employee);

        /// <summary>
        /// Возвращает вид карточек сотрудников устанорвленный для подразделения или по-умолчанию.
        /// </summary>
        KindsCardKind GetUnitEmployeeCardKind(StaffUnit unit);

        /// <summary>
        /// Удаляет карточку должности из базы данных.
        /// </summary>
        void DeletePosition(StaffPosition position);

        /// <summary>
        /// Создает новую карточку должности.
        /// </summary>
        StaffPosition AddNewPosition();

        /// <summary>
        /// Проверяет, существует ли карточка должности с указанным именем,
        /// кроме указанной карточки должности.
        /// </summary>
        bool OtherPositionWithSameNameExists(StaffPosition position, string name);

        /// <summary>
        /// Добавляет нового заместителя для указанного сотрудника.
        /// </summary>
        StaffDeputy AddDeputy(StaffEmployee employee);

        /// <summary>
        /// Удаляет заместителя с сотрудника.
        /// </summary>
        void DeleteDeputy(StaffEmployee employee, StaffDeputy deputy);

        /// <summary>
        /// Возвращает коллекцию заместителей, для которых указанный сотрудник замещает кого либо.
        /// </summary>
        List<StaffDeputy> FindDeputiesWhereEmployeeIsDeputy(StaffEmployee employee);

        /// <summary>
        /// Возвращает True, если среди указанных сотрудников есть сотрудник, который замещается кем-либо.
        /// </summary>
        bool HasActiveDeputy(IEnumerable<StaffEmployee> employees);

        /// <summary>
        /// Возвращает состав указанной группы.
        /// </summary>
        IEnumerable<StaffGroupItem> GetGroupItems(StaffGroup group, bool selection);

        /// <summary>
        /// Создает новую рабочую группу в указанной рабочей группе.
        /// </summary>
        StaffGroup AddNewGroup(StaffGroup parentGroup);

        /// <summary>
        /// Создает копию указанной рабочей группы в указанной рабочей группе.
        /// </summary>
        StaffGroup CopyGroup(StaffGroup group, StaffGroup parentGroup);

        /// <summary>
        /// Проверяет, можно ли указанную рабочую группу переместить в указанную рабочую группу.
        /// </summary>
        bool CanMoveGroup(StaffGroup group, StaffGroup parentGroup);

        /// <summary>
        /// Перемещает указанную рабочую группу в указанную рабочую группу.
        /// </summary>
        bool MoveGroup(StaffGroup group, StaffGroup parentGroup);

        /// <summary>
        /// Удаляет карточку рабочей группы из базы данных.
        /// </summary>
        void DeleteGroup(StaffGroup group);

        /// <summary>
        /// Добавляет в указанную рабочую группу указанного сотрудника.
        /// </summary>
        StaffGroupItem AddEmployeeToGroup(StaffGroup group, StaffEmployee employee);

        /// <summary>
        /// Добавляет в указанную рабочую группу указанных сотрудников.
        /// </summary>
        List<StaffGroupItem> AddEmployeesToGroup(StaffGroup group, IEnumerable<StaffEmployee> employees);

        /// <summary>
        /// Рекурсивно добавляет в указанную рабочую группу состав указанного подразделения.
        /// </summary>
        List<StaffGroupItem> AddUnitTreeEmployeesToGroup(StaffGroup group, StaffUnit unit);

        /// <summary>
        /// Удаляет указанного сотрудника из указанной группы.
        /// </summary>
        bool RemoveGroupEmployee(StaffGroup group, StaffEmployee employee);

        /// <summary>
        /// Удаляет указанных сотрудников из указанной группы.
        /// </summary>
        void RemoveGroupItems(StaffGroup group, IEnumerable<StaffGroupItem> items);

        /// <summary>
        /// Перемещает указанных сотрудников из указанной рабочей группы в указанную рабочую группу.
        /// </summary>
        void MoveEmployees(IEnumerable<StaffEmployee> employees, StaffGroup oldGroup, StaffGroup newGroup);

        /// <summary>
        /// Возвращает коллекцию рабочих групп, в которых состоит сотрудник.
        /// </summary>
        List<StaffGroup> FindEmployeeGroups(StaffEmployee employee);

        /// <summary>
        /// Возвращает коллекцию рабочих групп, в которых указанный сотрудник состоит с указанной ролью.
        /// </summary>
        List<StaffGroup> FindEmployeeGroupsByRole(StaffEmployee employee, StaffGroupRole role);

        /// <summary>
        /// Проверяет, состоит ли сотрудник в рабочей группе.
        /// </summary>
        /// <param name="employee">Проверяемый сотрудник.</param>
        /// <param name="group">Рабочая группа в которой производится поиск.</param>
        /// <param name="searchInChildGroups">Позволяет регулировать глубину поиска. Признак поиска сотрудника в рабочих группах, включенных в состав проверяемой рабочей группы.</param>
        bool IsEmployeeInGroup(StaffEmployee employee, StaffGroup group, bool searchInChildGroups);

        /// <summary>
        /// Возвращает рабочую группу с указанным именем учетной записи или null.
        /// </summary>
        StaffGroup FindGroupByAccountName(string accountName);

        /// <summary>
        /// Добавляет в карточку указанной рабочей группы новую ссылку на указанную папку на сервере.
        /// </summary>
        /// <param name="showInTab">Определяет отображается ли папка на вкладке "Общие папки и группы" карточки сотрудника.</param>
        StaffGroupFolder AddGroupFolder(StaffGroup staffGroup, Guid folderId, bool showInTab);

        /// <summary>
        /// Добавляет в карточку указанной роли новую ссылку на указанную папку на сервере.
        /// </summary>
        /// <param name="showInTab">Определяет отображается ли папка на вкладке "Общие папки и группы" карточки сотрудника.</param>
        StaffRoleFolder AddRoleFolder(StaffRole staffRole, Guid folderId, bool showInTab);

        /// <summary>
        /// Создает новую роль с состав.
        /// </summary>
        StaffRole AddNewRole();

        /// <summary>
        /// Удаляет карточку роли из базы данных.
        /// </summary>
        void DeleteRole(StaffRole role);

        /// <summary>
        /// Добавляет в указанную роль указанного сотрудника.
        /// </summary>
        StaffContain AddRoleEmployee(StaffRole role, StaffEmployee employee);

        /// <summary>
        /// Добавляет в указанную роль указанное подразделение.
        /// </summary>
        StaffContain AddRoleUnit(StaffRole role, StaffUnit unit);

        /// <summary>
        /// Добавляет в указанную роль указанную группу.
        /// </summary>
        StaffContain AddRoleGroup(StaffRole role, StaffGroup group);

        /// <summary>
        /// Добавляет в указанную роль указанную роль.
        /// </summary>
        StaffContain AddRoleRole(StaffRole role, StaffRole childRole);

        /// <summary>
        /// Возвращает роль с указанным именем учетной записи или null.
        /// </summary>
        StaffRole FindRoleByAccountName(string accountName);

        /// <summary>
        /// Удаляет указанное вхождение из указанной роли.
        /// </summary>
        void DeleteRoleElement(StaffRole role, StaffContain staffContain);

        /// <summary>
        /// Возвращает коллекцию ролей, в которых указанный сотрудник состоит.
        /// </summary>
        List<StaffRole> FindEmployeeRoles(StaffEmployee employee);

        /// <summary>
        /// Возвращает путь подразделения для MS Active Directory.
        /// </summary>
        string GetUnitADpath(StaffUnit unit);

        /// <summary>
        /// Проверяет, существует ли указанный путь подразделения в MS Active Directory.
        /// </summary>
        bool CheckUnitADPath(string path);

        /// <summary>
        /// Проверяет, подтвержден ли вход в MS Active Directory для текущего пользователя.
        /// </summary>
        bool ValidateUser();

        /// <summary>
        /// Загружает из MS Active Directory в карточку указанного сотрудника его телефоны, email, аватар, подразделения, напрямую подчиненных сотрудников.
        /// </summary>
        /// <returns>Коллекция мессаджей протокола загрузки данных.</returns>
        List<string> LoadEmployeeFromAD(StaffEmployee employee);

        /// <summary>
        /// Загружает из MS Active Directory в карточку указанного сотрудника его телефоны, email, аватар, подразделения, напрямую подчиненных сотрудников по учетной записи сотрудника.
        /// </summary>
        /// <returns>Коллекция мессаджей протокола загрузки данных.</returns>
        List<string> LoadEmployeeFromAD(StaffEmployee employee, string accountName);

        /// <summary>
        /// Синхронизирует справочник сотрудников с MS Active Directory согласно указанным настройкам.
        /// </summary>
        void SynchronizeWithActiveDirectory(IADSynchronizationSettings settings, ILongProcessManager syncManager);

        /// <summary>
        /// Синхронизирует указанное подразделение с MS Active Directory согласно указанным настройкам.
        /// </summary>
        void SynchronizeUnitWithActiveDirectory(StaffUnit unit, IADSynchronizationSettings settings, ILongProcessManager syncManager);

        /// <summary>
        /// Синхронизирует указанную рабочую группу с MS Active Directory согласно указанным настройкам.
        /// </summary>
        void SynchronizeGroupWithActiveDirectory(StaffGroup group, IADSynchronizationSettings settings, ILongProcessManager syncManager);

        /// <summary>
        /// Синхронизирует указанную роль с MS Active Directory согласно указанным настройкам.
        /// </summary>
        void SynchronizeRoleWithActiveDirectory(StaffRole role, IADSynchronizationSettings settings, ILongProcessManager syncManager);

        /// <summary>
        /// Создает новое сопоставление полей с MS Active Directory.
        /// </summary>
        StaffADsMapping AddNewADMapping();

        /// <summary>
        /// Удаляет указанное сопоставление полей с MS Active Directory.
        /// </summary>
        void DeleteADMapping(StaffADsMapping mapping);

        /// <summary>
        /// Проверяет, существует ли сопоставление с указанным именем поля,
        /// кроме указанного сопоставления.
        /// </summary>
        bool OtherADMappingWithSameFieldNameExists(StaffADsMapping mapping, string name);

        /// <summary>
        /// Возвращает подразделение с совпадающим идентификатором из MS Active Directory.
        /// </summary>
        StaffUnit FindUnitByActiveDirectoryId(string adId);

        /// <summary>
        /// Возвращает сотрудника с указанным именем учетной записи.
        /// </summary>
        StaffEmployee FindEmpoyeeByAccountName(string accountName);

        /// <summary>
        /// Возвращает порядок колонок в представлении списка сотрудников по умолчанию
        /// согласно настройке администратора.
        /// </summary>
        System.Collections.Generic.IList<IGridViewField> GetEmployeeDefaultViewFields();

        /// <summary>
        /// Возвращает порядок колонок в представлении списка подразделений по умолчанию
        /// согласно настройке администратора.
        /// </summary>
        System.Collections.Generic.IList<IGridViewField> GetUnitDefaultViewFields();

        /// <summary>
        /// Возвращает порядок колонок для представления списка вложенных подразделений
        /// указанного подразделения на основе настроек вышестоящих.
        /// </summary>
        System.Collections.Generic.IList<IGridViewField> GetUnitInheritedViewFields(StaffUnit unit, bool department);

        /// <summary>
        /// Возвращает порядок колонок для представления вложенных рабочих групп
        /// указанной рабочей группы на основе настроек вышестоящих.
        /// </summary>
        System.Collections.Generic.IList<IGridViewField> GetGroupInheritedViewFields(StaffGroup group);

        /// <summary>
        /// Создать поле в списке представлений.
        /// </summary>
        /// <param name="owner">Владеющий объект.</param>
        /// <param name="type">Тип коллекции.</param>
        /// <returns>Созданное поле.</returns>
        IGridViewField AddNewViewField(ObjectBase owner, GridViewFieldCollectionType type);

        /// <summary>
        /// Переместить поле в списке.
        /// </summary>
        /// <param name="viewField">Карточка объект реализующий IGridViewField.</param>
        /// <param name="type">Тип коллекции, в которой находится поле.</param>
        /// <param name="up">Сдвигать ли поле вверх.</param>
        bool MoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up);

        /// <summary>
        /// Проверить возможность сдвинуть поле в списке.
        /// </summary>
        bool CanMoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up);

        /// <summary>
        /// Returns the view fields of the given owner for the given collection type.
        /// GetViewFieldsAsObject takes the same arguments, but returns the result typed as object
        /// instead of as a list of IGridViewField.
        /// </summary>
        System.Collections.Generic.IList<IGridViewField> GetViewFields(ObjectBase owner, GridViewFieldCollectionType type);

        /// <summary>
        ///  Получить список объектов представляющих поля списка представлений.
        /// </summary>
        /// <param name="owner">Владеющий объект.</param>
        /// <param name="type">Тип коллекции.</param>
        object GetViewFieldsAsObject(ObjectBase owner, GridViewFieldCollectionType type);

        /// <summary>
        /// Удалить поле в списке представлений.
        /// </summary>
        /// <param name="viewField">Удаляемый объект.</param>
        /// <param name="type">Тип коллекции.</param>
        void DeleteViewField(IGridViewField viewField, GridViewFieldCollectionType type);

        /// <summary>
        /// Получить объект описывающий поле.
        /// </summary>
        /// <param name="group">Корневая группа полей данного типа объекта.</param>
        /// <param name="field">Поле <see cref="IGridViewField"/>.</param>
        ViewCardField FindViewField(ViewCardFieldsGroup group, IGridViewField field);

        /// <summary>
        /// Получить полный путь к полю, состоящего из списка промежуточных групп полей.
        /// </summary>
        /// <param name="group">Корневая группа полей данного типа объекта.</param>
        /// <param name="field">Поле <see cref="ViewCardField"/>.</param>
        /// <param name="path">Список групп полей, составляющий путь.</param>
        bool GetViewFieldPath(ViewCardFieldsGroup group, ViewCardField field, ref Stack<ViewCardFieldsGroup> path);

        /// <summary>
        /// Получить дерево полей, которые относятся к объекту типа "Подразделение".
        /// </summary>
        ViewCardFieldsGroup GetAllUnitViewFields();

        /// <summary>
        /// Получить дерево полей, которые относятся к объекту типа "Сотрудник".
        /// </summary>
        ViewCardFieldsGroup GetAllEmployeeViewFields();

        /// <summary>
        /// Получить локализовонное имя поля, исходя из идентификатора секции и имени поля.
        /// </summary>
        /// <param name="sectionId">Идентификатор секции.</param>
        /// <param name="fieldName">Имя поля.</param>
        string GetEmployeeFieldDisplayName(System.Guid sectionId, string fieldName);

        /// <summary>
        /// Проверить, привязано ли поле к UI-объекту.
        /// </summary>
        /// <param name="sectionId">Идентификатор секции.</param>
        /// <param name="fieldName">Имя поля.</param>
        bool IsBoundField(System.Guid sectionId, string fieldName);

        /// <summary>
        /// Получить локализовонное имя поля, исходя из идентификатора секции и имени поля.
        /// </summary>
        /// <param name="sectionId">Идентификатор секции.</param>
        /// <param name="fieldName">Имя поля.</param>
        string GetUnitFieldDisplayName(System.Guid sectionId, string fieldName);

        /// <summary>
        /// Получить значение поля в виде строки из карточки сотрудника.
        /// </summary>
        /// <param name="employee">Сотрудник.</param>
        /// <param name="sectionId">Идентификатор секции.</param>
        /// <param name="fieldName">Имя поля.</param>
        string GetEmployeeCardFieldValue(StaffEmployee employee, System.Guid sectionId, string fieldName);

        /// <summary>
        /// Получить значение поля в виде строки из карточки подразделеняи.
        /// </summary>
        /// <param name="unit">Подразделения.</param>
        /// <param name="sectionId">Идентификатор секции.</param>
        /// <param name="fieldName">Имя поля.</param>
        string GetUnitCardFieldValue(StaffUnit unit, System.Guid sectionId, string fieldName);

        /// <summary>
        /// Возвращает состав указанного подразделения.
        /// </summary>
        System.Collections.Generic.IList<StaffEmployee> GetUnitEmployees(StaffUnit unit, bool hierarchy, bool selection);

        /// <summary>
        /// Возвращает состав указанного подразделения.
        /// </summary>
        System.Collections.Generic.IList<StaffEmployee> GetUnitEmployees(StaffUnit parentUnit, bool selection);

        /// <summary>
        /// Возвращает состав указанного подразделения.
        /// </summary>
        System.Collections.Generic.IList<StaffEmployee> GetUnitEmployees(StaffUnit unit, bool hierarchy, bool selection, bool useNotAvailable, bool useNotSearchable);

        /// <summary>
        /// Возвращает состав указанного подразделения.
        /// </summary>
        System.Collections.Generic.IList<StaffEmployee> GetUnitEmployees(StaffUnit parentUnit, bool selection, bool useNotAvailable, bool useNotSearchable);

        /// <summary>
        /// Возвращает состав указанной рабочей группы.
        /// </summary>
        System.Collections.Generic.IEnumerable<StaffEmployee> GetGroupEmployees(StaffGroup group);

        /// <summary>
        /// Возвращает состав указанной рабочей группы.
        /// </summary>
        System.Collections.Generic.IEnumerable<StaffEmployee> GetGroupEmployees(StaffGroup group, bool selection, bool useNotAvailable, bool useNotSearchable);

        /// <summary>
        /// Возвращает описание роли сотрудника в рабочей группе согласно настройкам представления.
        /// </summary>
        string GetGroupEmployeeRoleDescription(StaffGroupRole role);

        /// <summary>
        /// Возвращает состав указанной роли.
        /// </summary>
        System.Collections.Generic.IEnumerable<StaffEmployee> GetRoleEmployees(StaffRole role);

        /// <summary>
        /// Возвращает состав указанной роли.
        /// </summary>
        System.Collections.Generic.IEnumerable<StaffEmployee> GetRoleEmployees(StaffRole role, bool useNotAvailable, bool useNotSearchable);

        /// <summary>
        /// Возвращает состав указанного подразделения.
        /// </summary>
        System.Collections.Generic.IList<StaffUnit> GetUnits(StaffUnit unit, bool selection, bool hierarchy);

        /// <summary>
        /// Возвращает состав указанного подразделения.
        /// </summary>
        System.Collections.Generic.IList<StaffUnit> GetUnits(StaffUnit parentUnit, bool selection);

        /// <summary>
        /// Подсчитывает количество сотрудников в подчисленном подразделении в зависимости от флагов hierarchy и selection.
        /// </summary>
        /// <param name="unit">Подразделение.</param>
        /// <param name="hierarchy">Включать ли в подсчет вложенные подразделения.</param>
        /// <param name="selection">Сотрудники, которые отмечены соответствующим флагом.</param>
        /// <returns>Количество сотрудников.</returns>
        int GetEmployeesCount(StaffUnit unit, bool hierarchy, bool selection);

        /// <summary>
        /// Возвращает наследованную папку-шаблон для указанного подразделения.
        /// Если указанное подразделение не наследует папку, то возвращает
        /// папку-шаблон указанного подразделения, иначе рекурсивно ищет
        /// папку-шаблон для указанного подразделения начиная с родителей.
        /// </summary>
        FoldersFolder GetInheritedTemplateFolder(StaffUnit unit);

        /// <summary>
        /// Создает папку на сервере для заместителей для указанного сотрудника.
        /// </summary>
        FoldersFolder CreateDelegateFolder(FoldersFolder personalFolder, FoldersFolder templateFolder);

        /// <summary>
        /// Возвращает папку на сервере для заместителей для указанного сотрудника.
        /// </summary>
        FoldersFolder GetDelegateFolder(StaffEmployee employee, FoldersFolder personalFolder);

        /// <summary>
        /// Устанавливает права на папку на сервере для указанного сотрудника.
        /// Устанавливает права на доступ для сотрудника и для его заместителей.
        /// </summary>
        void ApplyEmployeePersonalFolderTypeExt(StaffEmployee employee, FoldersFolder employeeFolder);

        /// <summary>
        /// Добавляет новый аватар для указанного сотрудника.
        /// </summary>
        StaffPicture AddNewEmployeePicture(StaffEmployee employee);

        /// <summary>
        /// Удаляет указанный аватар из указанного сотрудника.
        /// </summary>
        void DeleteEmployeePicture(StaffEmployee employee, StaffPicture picture);

        /// <summary>
        /// Добавляет новый адрес для указанного подразделения.
        /// </summary>
        StaffAddresse AddNewAddress(StaffUnit unit, StaffAddresseAddressType type);

        /// <summary>
        /// Добавляет новое ФИО для указанного сотрудника.
        /// </summary>
        StaffNameCase AddNewNameCase(StaffEmployee employee, StaffNameCaseNameCase nameCaseType);

        /// <summary>
        /// Формирует список объектов, содержащих информацию для отправки уведомлений по электронной почте о добавлении сотрудников в рабочую группу.
        /// </summary>
        /// <param name="workGroup">Рабочая группа.</param>
        /// <param name="prepareForItems">Сотрудники, добавленные в рабочую группу.</param>
        /// <param name="workGroupFoldersUrls">Словарь, который используется для хранения информации по уже сформированным плановым действиям (для каждой папки формируется только одно уведомление).</param>
        IEnumerable<MailNotificationInfo> PrepareAddToWorkGroupMailNotifications(StaffGroup workGroup, IEnumerable<StaffGroupItem> prepareForItems, Dictionary<StaffGroupFolder, string> workGroupFoldersUrls);

        /// <summary>
        /// Формирует список объектов, содержащих информацию для отправки уведомлений по электронной почте об удалении сотрудников из рабочей группы.
        /// </summary>
        /// <param name="workGroup">Рабочая группа.</param>
        /// <param name="prepareForItems">Соотрудники, удаленные из рабочей группы.</param>
        IEnumerable<MailNotificationInfo> PrepareRemoveFromWorkGroupMailNotifications(StaffGroup workGroup, IEnumerable<StaffGroupItem> prepareForItems);

        /// <summary>
        /// Формирует список объектов, содержащих информацию для отправки уведомлений по электронной почте о включении папок, доступных через рабочую группу, в категорию "Выведенные из использования"").
        /// </summary>
        /// <param name="workGroup">Рабочая группа.</param>
        IEnumerable<MailNotificationInfo> PrepareRemoveWorkGroupMailNotifications(StaffGroup workGroup);
        
		/// <summary>
        /// Возвращает подразделение компанию с совпадающим именем среди подразделений другнего сервера.
        /// </summary>
        /// <param name="unit">Подразделение для схожести на foreign сервере.</param>
        /// <param name="unitName">Имя подразделения для схожести на foreign сервере.</param>
        StaffUnit FindCompanyWithSameNameOnServer(StaffUnit unit, string unitName);

        /// <summary>
        /// Возвращает подгруппу у группы с совпадающим именем.
        /// </summary>
        /// <param name="group">Группа поиска</param>
        /// <param name="groupName">Имя подгруппы</param>
        StaffGroup FindGroupWithSameName(StaffGroup group, string groupName);

        /// <summary>
        /// Возвращает подгруппу у роли с совпадающим именем.
        /// </summary>
        /// <param name="role">Роль поиска</param>
        /// <param name="roleName">Имя подгруппы</param>
        StaffRole FindRoleWithSameName(StaffRole role, string roleName);

        /// <summary>
        /// Возвращает подразделение компанию с именем на другом сервере
        /// </summary>
        /// <param name="parentUnit">Родительское подразделение</param>
        /// <param name="unitName">Имя подразделения</param>
        StaffUnit FindCompanyByNameOnServer(StaffUnit parentUnit, string unitName);

        /// <summary>
        /// Возвращает подгруппу по её имени
        /// </summary>
        StaffGroup FindGroupByName(StaffGroup parentGroup, string groupName);
    }
}
