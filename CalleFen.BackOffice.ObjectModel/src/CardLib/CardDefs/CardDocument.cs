namespace CalleFen.BackOffice.CardLib.CardDefs
{
	
public static class CardDocument
{
	/// <summary>
	/// Псевдоним карточки документа
	/// </summary>
	public const string Alias = "CardDocument";

	/// <summary>
	/// Уникальный идентификатор описания карточки документа
	/// </summary>
	public static readonly global::System.Guid ID = new global::System.Guid("B9F7BFD7-7429-455E-A3F1-94FFB569C794");



	/// <summary>
	/// Основные реквизиты
	/// </summary>
	public static class MainInfo
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "MainInfo";

		/// <summary>
		/// Наименование
		/// </summary>
		public const string Name = "Name";

		/// <summary>
		/// Автор
		/// </summary>
		public const string Author = "Author";

		/// <summary>
		/// Фамилия
		/// </summary>
		public const string LastName = "LastName";

		/// <summary>
		/// Имя
		/// </summary>
		public const string FirstName = "FirstName";

		/// <summary>
		/// Отчество
		/// </summary>
		public const string MiddleName = "MiddleName";

		/// <summary>
		/// Версионирование документа
		/// </summary>
		public const string VersioningType = "VersioningType";

		/// <summary>
		/// Категории
		/// </summary>
		public const string CategoryList = "CategoryList";

		/// <summary>
		/// Дата регистрационная
		/// </summary>
		public const string RegDate = "RegDate";

		/// <summary>
		/// Внешний номер
		/// </summary>
		public const string ExternalNumber = "ExternalNumber";

		/// <summary>
		/// Файлы карточки
		/// </summary>
		public const string Content = "Content";

		/// <summary>
		/// Список ссылок
		/// </summary>
		public const string ReferenceList = "ReferenceList";

		/// <summary>
		/// Задания
		/// </summary>
		public const string Tasks = "Tasks";

		/// <summary>
		/// Подписи
		/// </summary>
		public const string SignatureList = "SignatureList";

		/// <summary>
		/// Ответственный отдел
		/// </summary>
		public const string ResponsDepartment = "ResponsDepartment";

		/// <summary>
		/// Номер документа
		/// </summary>
		public const string RegNumber = "RegNumber";

		/// <summary>
		/// Опросы
		/// </summary>
		public const string Surveys = "Surveys";

		/// <summary>
		/// Регистратор
		/// </summary>
		public const string Registrar = "Registrar";

		/// <summary>
		/// Сотрудник отдавший документ
		/// </summary>
		public const string SenderStaffEmployee = "SenderStaffEmployee";

		/// <summary>
		/// Дата доставки
		/// </summary>
		public const string DeliveryDate = "DeliveryDate";

		/// <summary>
		/// Группа ознакомления
		/// </summary>
		public const string AcquaintanceGroup = "AcquaintanceGroup";

		/// <summary>
		/// Гриф секретности
		/// </summary>
		public const string SecurityId = "SecurityId";

		/// <summary>
		/// Место регистрации
		/// </summary>
		public const string RegistrationPlaceId = "RegistrationPlaceId";

		/// <summary>
		/// Дело
		/// </summary>
		public const string CaseId = "CaseId";

		/// <summary>
		/// Способ доставки
		/// </summary>
		public const string DeliveryTypeId = "DeliveryTypeId";

		/// <summary>
		/// Количество листов приложения
		/// </summary>
		public const string NumberOfSheetsAppendix = "NumberOfSheetsAppendix";

		/// <summary>
		/// Число листов
		/// </summary>
		public const string NumberOfSheets = "NumberOfSheets";

		/// <summary>
		/// Предварительный номер
		/// </summary>
		public const string RegNumberProvisional = "RegNumberProvisional";

		/// <summary>
		/// Состояние
		/// </summary>
		public const string StatusId = "StatusId";

		/// <summary>
		/// Журнал передач
		/// </summary>
		public const string TransferLog = "TransferLog";

		/// <summary>
		/// Secretar
		/// </summary>
		public const string ClerkId = "ClerkId";

		/// <summary>
		/// Рабочая группа
		/// </summary>
		public const string WorkGroup = "WorkGroup";

		/// <summary>
		/// Транспортировка успешна
		/// </summary>
		public const string WasSent = "WasSent";

		/// <summary>
		/// This field constant has no summary of its own, unlike its neighbours. Its value is used
		/// exactly as written, and no documented meaning is attached to it here. Callers should
		/// treat it as just another field name within the MainInfo section, selected together with
		/// MainInfo.Alias.
		/// </summary>
		public const string ItemID = "ItemID";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("30EB9B87-822B-4753-9A50-A1825DCA1B74");
	}
	/// <summary>
	/// Системная секция
	/// </summary>
	public static class System
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "System";

		/// <summary>
		/// Состояние
		/// </summary>
		public const string State = "State";

		/// <summary>
		/// Вид
		/// </summary>
		public const string Kind = "Kind";

		/// <summary>
		/// Имя
		/// </summary>
		public const string Kind_Name = "Kind_Name";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("91B2C5F7-9324-4CEF-9AFE-A457C8310F06");
	}
	/// <summary>
	/// Нумерация документа
	/// </summary>
	public static class Numbers
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Numbers";

		/// <summary>
		/// Номерная часть, который рассматривается при поиске
		/// </summary>
		public const string NumericPart = "NumericPart";

		/// <summary>
		/// Номер
		/// </summary>
		public const string Number = "Number";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("61C8CC7C-35CE-49E5-9CCD-E9F3C1129445");
	}
	/// <summary>
	/// История документа
	/// </summary>
	public static class Processes
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Processes";

		/// <summary>
		/// Идентификатор процесса
		/// </summary>
		public const string ProcessId = "ProcessId";

		/// <summary>
		/// Вид
		/// </summary>
		public const string ProcessKind = "ProcessKind";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("62094E68-24D2-4378-845D-284F76F0B679");
	}
	/// <summary>
	/// Файлы документа
	/// </summary>
	public static class Files
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Files";

		/// <summary>
		/// Ид файла
		/// </summary>
		public const string FileId = "FileId";

		/// <summary>
		/// Имя файла
		/// </summary>
		public const string FileName = "FileName";

		/// <summary>
		/// Последняя версия файла
		/// </summary>
		public const string FileCurrentVersion = "FileCurrentVersion";

		/// <summary>
		/// Тип файла
		/// </summary>
		public const string FileType = "FileType";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("A6FA8BAF-2EA4-4071-AA3E-5C4E71646A90");
	}
	/// <summary>
	/// Получатели
	/// </summary>
	public static class ReceiversStaff
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "ReceiversStaff";

		/// <summary>
		/// Сотрудник-получатель
		/// </summary>
		public const string ReceiverStaff = "ReceiverStaff";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("B6DFAEAD-BAAA-4024-908C-5DBD693D0FD3");
	}
	/// <summary>
	/// Утвердители
	/// </summary>
	public static class Approvers
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Approvers";

		/// <summary>
		/// Утверждающий
		/// </summary>
		public const string Approver = "Approver";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("281A97FF-667F-46C8-8FBE-7CFC02EDFEDB");
	}
	/// <summary>
	/// Подписанты
	/// </summary>
	public static class Signers
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Signers";

		/// <summary>
		/// Подписант
		/// </summary>
		public const string Signer = "Signer";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("D9F3BB4C-9C1A-464C-90F3-3D9657864709");
	}
	/// <summary>
	/// Отправитель
	/// </summary>
	public static class SenderPartner
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "SenderPartner";

		/// <summary>
		/// Сотрудник
		/// </summary>
		public const string SenderPerson = "SenderPerson";

		/// <summary>
		/// Контрагент
		/// </summary>
		public const string SenderOrg = "SenderOrg";

		/// <summary>
		/// Подразделение контрагента
		/// </summary>
		public const string SenderDep = "SenderDep";

		/// <summary>
		/// Сотрудник контрагента
		/// </summary>
		public const string SignerPartnerId = "SignerPartnerId";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("6E976D72-3EA7-4708-A2C2-2A1499141301");
	}
	/// <summary>
	/// Получатели из контрагентов
	/// </summary>
	public static class ReceiversPartners
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "ReceiversPartners";

		/// <summary>
		/// Контрагент
		/// </summary>
		public const string ReceiverPartnerCo = "ReceiverPartnerCo";

		/// <summary>
		/// Сотрудник контрагента
		/// </summary>
		public const string ReceiverPartnersEmployee = "ReceiverPartnersEmployee";

		/// <summary>
		/// Способ доставки
		/// </summary>
		public const string PartnerDeliveryTypeId = "PartnerDeliveryTypeId";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("9E5F7CED-2D4A-44C0-8A23-14652E7B373F");
	}
	/// <summary>
	/// Ознакомлены
	/// </summary>
	public static class AcquaintanceStaff
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "AcquaintanceStaff";

		/// <summary>
		/// Сотрудник
		/// </summary>
		public const string AcquaintancePersons = "AcquaintancePersons";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("AF798AE7-BAAC-486E-84EF-82C59DC00A7E");
	}
	/// <summary>
	/// Исправление подтвердили
	/// </summary>
	public static class ConfirmPersons
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "ConfirmPersons";

		/// <summary>
		/// Подтверждает
		/// </summary>
		public const string Confirm = "Confirm";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("F47D0D6B-07FE-4198-8F79-348AC55086E5");
	}
	/// <summary>
	/// Дополнительные реквизиты
	/// </summary>
	public static class Contract
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Contract";

		/// <summary>
		/// Дата договора
		/// </summary>
		public const string ContractDate = "ContractDate";

		/// <summary>
		/// Сумма договора
		/// </summary>
		public const string ContractSum = "ContractSum";

		/// <summary>
		/// Валюта договора
		/// </summary>
		public const string ContractCurrency = "ContractCurrency";

		/// <summary>
		/// Вид
		/// </summary>
		public const string ContractKind = "ContractKind";

		/// <summary>
		/// Предмет
		/// </summary>
		public const string ContractSubject = "ContractSubject";

		/// <summary>
		/// Начало действия
		/// </summary>
		public const string ContractBegin = "ContractBegin";

		/// <summary>
		/// Окончание действия
		/// </summary>
		public const string ContractEnd = "ContractEnd";

		/// <summary>
		/// Ответственный
		/// </summary>
		public const string ContractResponsible = "ContractResponsible";

		/// <summary>
		/// Примечание
		/// </summary>
		public const string ContractNotes = "ContractNotes";

		/// <summary>
		/// Номер акта
		/// </summary>
		public const string ActNumber = "ActNumber";

		/// <summary>
		/// Дата подписания акта
		/// </summary>
		public const string ActSigningDate = "ActSigningDate";

		/// <summary>
		/// Дата дополнительного соглашения
		/// </summary>
		public const string AddAgreementDate = "AddAgreementDate";

		/// <summary>
		/// Номер дополнительного соглашения
		/// </summary>
		public const string AddAgreementNumber = "AddAgreementNumber";

		/// <summary>
		/// Номер приложения
		/// </summary>
		public const string AttachmentNumber = "AttachmentNumber";

		/// <summary>
		/// Дата приложения
		/// </summary>
		public const string AttachmentDate = "AttachmentDate";

		/// <summary>
		/// Организация-контрагент
		/// </summary>
		public const string PartnerCompany = "PartnerCompany";

		/// <summary>
		/// Представитель контрагента
		/// </summary>
		public const string PartnerPerson = "PartnerPerson";

		/// <summary>
		/// Исходный договор
		/// </summary>
		public const string ContractRef = "ContractRef";

		/// <summary>
		/// Дата согласования договора 
		/// </summary>
		public const string ContractReconciliationDate = "ContractReconciliationDate";

		/// <summary>
		/// Договор к подписанию
		/// </summary>
		public const string ContractSigningDate = "ContractSigningDate";

		/// <summary>
		/// Партнер работал с проектом договора
		/// </summary>
		public const string PartnerReconciliationDate = "PartnerReconciliationDate";

		/// <summary>
		/// Дата подписания договора
		/// </summary>
		public const string PartnerSigningDate = "PartnerSigningDate";

		/// <summary>
		/// Договор подписан оригиналами
		/// </summary>
		public const string ContractOriginalSigningDate = "ContractOriginalSigningDate";

		/// <summary>
		/// Группа договоров
		/// </summary>
		public const string ContractGroup = "ContractGroup";

		/// <summary>
		/// Сумма в рублях
		/// </summary>
		public const string SumInRub = "SumInRub";

		/// <summary>
		/// Дата реализации
		/// </summary>
		public const string FinishDate = "FinishDate";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("3997861D-4FF5-496A-B8A2-D16617DE91D7");
	}
	/// <summary>
	/// Ход согласования
	/// </summary>
	public static class ReconciliationList
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "ReconciliationList";

		/// <summary>
		/// Должность
		/// </summary>
		public const string Position = "Position";

		/// <summary>
		/// Дата
		/// </summary>
		public const string Date = "Date";

		/// <summary>
		/// Решение
		/// </summary>
		public const string Result = "Result";

		/// <summary>
		/// Подпись
		/// </summary>
		public const string Sign = "Sign";

		/// <summary>
		/// Действие
		/// </summary>
		public const string Action = "Action";

		/// <summary>
		/// Сотрудник
		/// </summary>
		public const string Employee = "Employee";

		/// <summary>
		/// Уникальный идентификатор строки согласования
		/// </summary>
		public const string ReconciliationId = "ReconciliationId";

		/// <summary>
		/// Фактический исполнитель
		/// </summary>
		public const string ActualEmployee = "ActualEmployee";

		/// <summary>
		/// Сотрудник текст
		/// </summary>
		public const string EmployeeText = "EmployeeText";

		/// <summary>
		/// Этап
		/// </summary>
		public const string StageName = "StageName";

		/// <summary>
		/// Решение
		/// </summary>
		public const string DecisionText = "DecisionText";

		/// <summary>
		/// Комментарий
		/// </summary>
		public const string Comment = "Comment";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("2B1C18FF-FF96-40B5-B6EF-3A62D33BE4F1");
	}
	/// <summary>
	/// Согласование
	/// </summary>
	public static class Reconciliation
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Reconciliation";

		/// <summary>
		/// Состояние
		/// </summary>
		public const string ReconciliationState = "ReconciliationState";

		/// <summary>
		/// Маршрут согласования
		/// </summary>
		public const string ReconciliationRoute = "ReconciliationRoute";

		/// <summary>
		/// Журнал согласования
		/// </summary>
		public const string ReconciliationLog = "ReconciliationLog";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("E3E14386-27A4-4D24-96CE-9907CDCC438B");
	}
	/// <summary>
	/// Комментарии
	/// </summary>
	public static class Comments
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Comments";

		/// <summary>
		/// Комментарий от
		/// </summary>
		public const string CommentAuthor = "CommentAuthor";

		/// <summary>
		/// Дата
		/// </summary>
		public const string CommentDate = "CommentDate";

		/// <summary>
		/// Комментарий
		/// </summary>
		public const string CommentText = "CommentText";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("712EFABE-F62E-4304-9472-F1940F66CCEE");
	}
	/// <summary>
	/// Контроль исполнения
	/// </summary>
	public static class Control
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Control";

		/// <summary>
		/// Вид контроля
		/// </summary>
		public const string ControlTypeId = "ControlTypeId";

		/// <summary>
		/// Контролировать до
		/// </summary>
		public const string ControlDate = "ControlDate";

		/// <summary>
		/// Дата снятия с контроля
		/// </summary>
		public const string StopControlDate = "StopControlDate";

		/// <summary>
		/// Сотрудник или подразделение, ставящее(ее) документ на контроль
		/// </summary>
		public const string DocumentInspectorId = "DocumentInspectorId";

		/// <summary>
		/// Сотрудник, снявший документ с контроля
		/// </summary>
		public const string StopControlPersonId = "StopControlPersonId";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("D5C373AD-8008-446E-B2D6-DB96ACE455C4");
	}
	/// <summary>
	/// Адресаты
	/// </summary>
	public static class Addressees
	{
		/// <summary>
		/// Псевдоним секции карточки
		/// </summary>
		public const string Alias = "Addressees";

		/// <summary>
		/// Сотрудник-адресат
		/// </summary>
		public const string EmployeeId = "EmployeeId";

		/// <summary>
		/// Подразделение-адресат
		/// </summary>
		public const string DepartmentId = "DepartmentId";

		/// <summary>
		/// Уникальный идентификатор описания секции карточки
		/// </summary>
		public static readonly global::System.Guid ID = new global::System.Guid("3D2CC27A-DAF4-4C83-AA3D-2FFB4C007984");
	}
}
} // namespace CalleFen.BackOffice.CardLib.CardDefs
