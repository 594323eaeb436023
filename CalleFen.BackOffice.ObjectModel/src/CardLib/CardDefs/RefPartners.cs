using System;
using CalleFen.Platform;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib;
namespace CalleFen.BackOffice.CardLib.CardDefs
{
    /// <summary>
    /// Holds the section and field aliases of the partners directory card as compile-time strings,
    /// plus the identifier of each section. Const strings are copied into every calling assembly at
    /// build time, so renaming a value here only reaches callers after they are rebuilt. Field
    /// aliases are unique only within their own nested class; "Name", "Order" and "Comments" appear
    /// in several sections and must be read through the right section.
    /// </summary>
    public static class RefPartners
    {
        /// <summary>
        /// Alias для группы карточек "RefPartners"
        /// </summary>
        public const string Alias = "RefPartners";
        /// <summary>
        /// The card type identifier is static readonly rather than const, so callers read it at run
        /// time and see a changed value without being rebuilt. It must match the identifier of the
        /// stored card type. A malformed string would make the Guid constructor throw while the
        /// type initializes, and every later access to this class would then fail with a
        /// TypeInitializationException.
        /// </summary>
        public static readonly Guid ID = new Guid("65ff9382-17dc-4e9f-8e93-84d6d3d8fe8c");

        /// <summary>
        /// Группа карточек "Companies"
        /// Организации
        /// </summary>
        public static class Companies
        {
            /// <summary>
            /// Alias группы карточек "Companies"
            /// </summary>
            public const string Alias = "Companies";
            /// <summary>
            /// Section identifier for the companies table. Each nested class initializes its own
            /// statics, so a bad value here breaks only access to Companies. Name is marked in its
            /// doc comment as the key field of this section.
            /// </summary>
            public static readonly Guid ID = new Guid("c78abded-db1c-4217-ae0d-51a400546923");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            /// Ключевое поле
            ///
            /// Наименование
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Type"
            /// Тип FastCode5
            ///
            ///
            /// </summary>
            public const string Type = "Type";
            /// <summary>
            /// 
            /// Алиас поля "Manager"
            /// Тип строка
            ///
            /// ФИО руководителя
            /// </summary>
            public const string Manager = "Manager";
            /// <summary>
            /// 
            /// Алиас поля "Pres_FName"
            /// Тип строка
            ///
            /// Руководитель. Имя
            /// </summary>
            public const string Pres_FName = "Pres_FName";
            /// <summary>
            /// 
            /// Алиас поля "Pres_MName"
            /// Тип строка
            ///
            /// Руководитель. Отчество
            /// </summary>
            public const string Pres_MName = "Pres_MName";
            /// <summary>
            /// 
            /// Алиас поля "Pres_LName"
            /// Тип строка
            ///
            /// Руководитель. Фамилия
            /// </summary>
            public const string Pres_LName = "Pres_LName";
            /// <summary>
            /// 
            /// Алиас поля "ContactPerson"
            /// Тип строка
            ///
            /// Контактное лицо
            /// </summary>
            public const string ContactPerson = "ContactPerson";
            /// <summary>
            /// 
            /// Алиас поля "Contact_FName"
            /// Тип строка
            ///
            /// Контактное лицо. Имя
            /// </summary>
            public const string Contact_FName = "Contact_FName";
            /// <summary>
            /// 
            /// Алиас поля "Contact_MName"
            /// Тип строка
            ///
            /// Контактное лицо. Отчество
            /// </summary>
            public const string Contact_MName = "Contact_MName";
            /// <summary>
            /// 
            /// Алиас поля "Contact_LName"
            /// Тип строка
            ///
            /// Контактное лицо. Фамилия
            /// </summary>
            public const string Contact_LName = "Contact_LName";
            /// <summary>
            /// 
            /// Алиас поля "Phone"
            /// Тип строка
            ///
            ///
            /// </summary>
            public const string Phone = "Phone";
            /// <summary>
            /// 
            /// Алиас поля "Fax"
            /// Тип строка
            ///
            ///
            /// </summary>
            public const string Fax = "Fax";
            /// <summary>
            /// 
            /// Алиас поля "Email"
            /// Тип строка
            ///
            ///
            /// </summary>
            public const string Email = "Email";
            /// <summary>
            /// 
            /// Алиас поля "Telex"
            /// Тип строка
            ///
            /// Телекс
            /// </summary>
            public const string Telex = "Telex";
            /// <summary>
            /// 
            /// Алиас поля "Account"
            /// Тип строка
            ///
            /// Расчетный cчет
            /// </summary>
            public const string Account = "Account";
            /// <summary>
            /// 
            /// Алиас поля "CorrespondentAccount"
            /// Тип строка
            ///
            /// Корреспондентский счет
            /// </summary>
            public const string CorrespondentAccount = "CorrespondentAccount";
            /// <summary>
            /// 
            /// Алиас поля "BankName"
            /// Тип строка
            ///
            /// Наименование банка
            /// </summary>
            public const string BankName = "BankName";
            /// <summary>
            /// 
            /// Алиас поля "BIK"
            /// Тип строка
            ///
            /// Банковский идентификационный код
            /// </summary>
            public const string BIK = "BIK";
            /// <summary>
            /// 
            /// Алиас поля "INN"
            /// Тип строка
            ///
            /// Идентификационный номер налогоплательщика
            /// </summary>
            public const string INN = "INN";
            /// <summary>
            /// 
            /// Алиас поля "KPP"
            /// Тип строка
            ///
            /// Код причины постановки на учет в налоговом органе
            /// </summary>
            public const string KPP = "KPP";
            /// <summary>
            /// 
            /// Алиас поля "OKPO"
            /// Тип строка
            ///
            /// Общероссиский классификатор предприятий и организаций
            /// </summary>
            public const string OKPO = "OKPO";
            /// <summary>
            /// 
            /// Алиас поля "OKONH"
            /// Тип строка
            ///
            /// Общероссийский классификатор организационно-правовых форм
            /// </summary>
            public const string OKONH = "OKONH";
            /// <summary>
            /// 
            /// Алиас поля "Comments"
            /// Тип Текст
            ///
            /// Примечание
            /// </summary>
            public const string Comments = "Comments";
            /// <summary>
            /// 
            /// Алиас поля "IsVendor"
            /// Тип bool
            ///
            /// Является поставщиком
            /// </summary>
            public const string IsVendor = "IsVendor";
            /// <summary>
            /// 
            /// Алиас поля "IsClient"
            /// Тип bool
            ///
            /// Является клиентом
            /// </summary>
            public const string IsClient = "IsClient";
            /// <summary>
            /// 
            /// Алиас поля "FullName"
            /// Тип строка
            ///
            /// Полное название
            /// </summary>
            public const string FullName = "FullName";
            /// <summary>
            /// 
            /// Алиас поля "SyncTag"
            /// Тип строка
            ///
            /// Метка синхронизации
            /// </summary>
            public const string SyncTag = "SyncTag";
            /// <summary>
            /// 
            /// Алиас поля "NotAvailable"
            /// Тип bool
            ///
            /// Не актуально
            /// </summary>
            public const string NotAvailable = "NotAvailable";
            /// <summary>
            /// 
            /// Алиас поля "ChiefAccountant"
            /// Тип строка
            ///
            /// Главный бухгатер
            /// </summary>
            public const string ChiefAccountant = "ChiefAccountant";
            /// <summary>
            /// 
            /// Алиас поля "OrgType"
            /// Тип FastGuid
            ///
            /// Тип организации
            /// </summary>
            public const string OrgType = "OrgType";
            /// <summary>
            /// 
            /// Алиас поля "OrgTypeName"
            /// Тип строка
            ///
            ///
            /// </summary>
            public const string OrgTypeName = "OrgTypeName";
            /// <summary>
            /// 
            /// Алиас поля "URL"
            /// Тип строка
            ///
            /// Web адрес
            /// </summary>
            public const string URL = "URL";
            /// <summary>
            /// 
            /// Алиас поля "CardDepartmentID"
            /// Тип FastGuid
            ///
            /// Карточка подразделения
            /// </summary>
            public const string CardDepartmentID = "CardDepartmentID";
            /// <summary>
            /// 
            /// Алиас поля "Kind"
            /// Тип Int32
            ///
            /// Вид элемента
            /// </summary>
            public const string Kind = "Kind";
            /// <summary>
            /// 
            /// Алиас поля "EmployeeKind"
            /// Тип Int32
            ///
            /// Вид элемента
            /// </summary>
            public const string EmployeeKind = "EmployeeKind";
            /// <summary>
            /// 
            /// Алиас поля "KindSpecified"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string KindSpecified = "KindSpecified";
            /// <summary>
            /// 
            /// Алиас поля "EmployeeKindSpecified"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string EmployeeKindSpecified = "EmployeeKindSpecified";
        }
        /// <summary>
        /// Группа карточек "Employees"
        /// Сотрудники
        /// </summary>
        public static class Employees
        {
            /// <summary>
            /// Alias группы карточек "Employees"
            /// </summary>
            public const string Alias = "Employees";
            /// <summary>
            /// Section identifier for staff records. Position and Title hold references, while
            /// PositionName and TitleName hold display strings next to them, so the two sides of
            /// each pair have to be written together.
            /// </summary>
            public static readonly Guid ID = new Guid("1a46bf0f-2d02-4ac9-8866-5adf245921e8");
            /// <summary>
            /// 
            /// Алиас поля "FirstName"
            /// Тип строка
            ///
            /// Имя
            /// </summary>
            public const string FirstName = "FirstName";
            /// <summary>
            /// 
            /// Алиас поля "MiddleName"
            /// Тип строка
            ///
            /// Отчество
            /// </summary>
            public const string MiddleName = "MiddleName";
            /// <summary>
            /// 
            /// Алиас поля "LastName"
            /// Тип строка
            ///
            /// Фамилия
            /// </summary>
            public const string LastName = "LastName";
            /// <summary>
            /// 
            /// Алиас поля "Position"
            /// Тип FastGuid
            ///
            /// Должность
            /// </summary>
            public const string Position = "Position";
            /// <summary>
            /// 
            /// Алиас поля "PositionName"
            /// Тип строка
            ///
            /// Должность
            /// </summary>
            public const string PositionName = "PositionName";
            /// <summary>
            /// 
            /// Алиас поля "Phone"
            /// Тип строка
            ///
            /// Телефон
            /// </summary>
            public const string Phone = "Phone";
            /// <summary>
            /// 
            /// Алиас поля "Fax"
            /// Тип строка
            ///
            /// Факс
            /// </summary>
            public const string Fax = "Fax";
            /// <summary>
            /// 
            /// Алиас поля "Email"
            /// Тип строка
            ///
            /// Эл.почта
            /// </summary>
            public const string Email = "Email";
            /// <summary>
            /// 
            /// Алиас поля "Comments"
            /// Тип Текст
            ///
            /// Примечание
            /// </summary>
            public const string Comments = "Comments";
            /// <summary>
            /// 
            /// Алиас поля "SyncTag"
            /// Тип строка
            ///
            /// Метка синхронизации
            /// </summary>
            public const string SyncTag = "SyncTag";
            /// <summary>
            /// 
            /// Алиас поля "ZipCode"
            /// Тип строка
            ///
            /// Почтовый индекс
            /// </summary>
            public const string ZipCode = "ZipCode";
            /// <summary>
            /// 
            /// Алиас поля "City"
            /// Тип строка
            ///
            /// Город
            /// </summary>
            public const string City = "City";
            /// <summary>
            /// 
            /// Алиас поля "Address"
            /// Тип строка
            ///
            /// Адрес
            /// </summary>
            public const string Address = "Address";
            /// <summary>
            /// 
            /// Алиас поля "NotAvailable"
            /// Тип bool
            ///
            /// Не актуально
            /// </summary>
            public const string NotAvailable = "NotAvailable";
            /// <summary>
            /// 
            /// Алиас поля "Title"
            /// Тип FastGuid
            ///
            /// Титул
            /// </summary>
            public const string Title = "Title";
            /// <summary>
            /// 
            /// Алиас поля "TitleName"
            /// Тип строка
            ///
            /// Титул
            /// </summary>
            public const string TitleName = "TitleName";
            /// <summary>
            /// 
            /// Алиас поля "Gender"
            /// Тип FastCode5
            ///
            /// Пол
            /// </summary>
            public const string Gender = "Gender";
            /// <summary>
            /// 
            /// Алиас поля "MobilePhone"
            /// Тип строка
            ///
            /// Личный телефон
            /// </summary>
            public const string MobilePhone = "MobilePhone";
            /// <summary>
            /// 
            /// Алиас поля "AdditionalPhone"
            /// Тип строка
            ///
            /// Доп. телефон
            /// </summary>
            public const string AdditionalPhone = "AdditionalPhone";
            /// <summary>
            /// 
            /// Алиас поля "Country"
            /// Тип строка
            ///
            /// Страна
            /// </summary>
            public const string Country = "Country";
            /// <summary>
            /// 
            /// Алиас поля "BirthDate"
            /// Тип DateTime
            ///
            /// Дата рождения
            /// </summary>
            public const string BirthDate = "BirthDate";
            /// <summary>
            /// 
            /// Алиас поля "CardEmployeeID"
            /// Тип FastGuid
            ///
            /// Карточка пользователь
            /// </summary>
            public const string CardEmployeeID = "CardEmployeeID";
            /// <summary>
            /// 
            /// Алиас поля "CardEmployeeKind"
            /// Тип Int32
            ///
            /// Вид сотрудника
            /// </summary>
            public const string CardEmployeeKind = "CardEmployeeKind";
            /// <summary>
            /// 
            /// Алиас поля "CardEmployeeKindSpecified"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string CardEmployeeKindSpecified = "CardEmployeeKindSpecified";
            /// <summary>
            /// 
            /// Алиас поля "DisplayString"
            /// Тип строка
            ///
            /// Строка в выпадающем списке
            /// </summary>
            public const string DisplayString = "DisplayString";
        }
        /// <summary>
        /// Группа карточек "NameCases"
        /// Падежи
        /// </summary>
        public static class NameCases
        {
            /// <summary>
            /// Alias группы карточек "NameCases"
            /// </summary>
            public const string Alias = "NameCases";
            /// <summary>
            /// Section identifier for the name-case rows. The NameCase field is an Int32 code that
            /// tells one declined form of a name from another.
            /// </summary>
            public static readonly Guid ID = new Guid("e7192f4f-d9c6-46d9-b133-5f02b825caba");
            /// <summary>
            /// 
            /// Алиас поля "NameCase"
            /// Тип Int32
            ///
            /// Падеж
            /// </summary>
            public const string NameCase = "NameCase";
            /// <summary>
            /// 
            /// Алиас поля "FirstName"
            /// Тип строка
            ///
            /// Имя
            /// </summary>
            public const string FirstName = "FirstName";
            /// <summary>
            /// 
            /// Алиас поля "MiddleName"
            /// Тип строка
            ///
            /// Отчество
            /// </summary>
            public const string MiddleName = "MiddleName";
            /// <summary>
            /// 
            /// Алиас поля "LastName"
            /// Тип строка
            ///
            /// Фамилия
            /// </summary>
            public const string LastName = "LastName";
        }
        /// <summary>
        /// Группа карточек "ChProperties"
        /// Свойства встроенного типа
        /// </summary>
        public static class ChProperties
        {
            /// <summary>
            /// Alias группы карточек "ChProperties"
            /// </summary>
            public const string Alias = "ChProperties";
            /// <summary>
            /// Section identifier for the properties of the built-in type. Most of its field
            /// aliases match those of Properties, but the section identifier is different, so a row
            /// must be written under the section it belongs to.
            /// </summary>
            public static readonly Guid ID = new Guid("e2f812cf-fe7b-4ae7-acf0-fc8f2989cdba");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Имя поля
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Value"
            /// Тип строка
            ///
            /// Значение поля
            /// </summary>
            public const string Value = "Value";
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// Порядок
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "ParamType"
            /// Тип Int32
            ///
            /// Тип поля
            /// </summary>
            public const string ParamType = "ParamType";
            /// <summary>
            /// 
            /// Алиас поля "ItemType"
            /// Тип Int32
            ///
            /// Тип суб поля
            /// </summary>
            public const string ItemType = "ItemType";
            /// <summary>
            /// 
            /// Алиас поля "ParentProp"
            /// Тип FastGuid
            ///
            /// Родительское поле
            /// </summary>
            public const string ParentProp = "ParentProp";
            /// <summary>
            /// 
            /// Алиас поля "ParentFieldName"
            /// Тип строка
            ///
            /// Имя родительского поля
            /// </summary>
            public const string ParentFieldName = "ParentFieldName";
            /// <summary>
            /// 
            /// Алиас поля "DisplayValue"
            /// Тип строка
            ///
            /// Отображаемое значение
            /// </summary>
            public const string DisplayValue = "DisplayValue";
            /// <summary>
            /// 
            /// Алиас поля "ReadOnly"
            /// Тип bool
            ///
            /// Только для просмотр
            /// </summary>
            public const string ReadOnly = "ReadOnly";
            /// <summary>
            /// 
            /// Алиас поля "CreationReadOnly"
            /// Тип bool
            ///
            /// Только при создании
            /// </summary>
            public const string CreationReadOnly = "CreationReadOnly";
            /// <summary>
            /// 
            /// Алиас поля "Required"
            /// Тип bool
            ///
            /// Обязательное
            /// </summary>
            public const string Required = "Required";
            /// <summary>
            /// 
            /// Алиас поля "GateID"
            /// Тип FastGuid
            ///
            /// Ссылка на атрибут
            /// </summary>
            public const string GateID = "GateID";
            /// <summary>
            /// 
            /// Алиас поля "VarTypeID"
            /// Тип FastGuid
            ///
            /// Тип состовного св-ва
            /// </summary>
            public const string VarTypeID = "VarTypeID";
            /// <summary>
            /// 
            /// Алиас поля "Hidden"
            /// Тип bool
            ///
            /// Скрыто
            /// </summary>
            public const string Hidden = "Hidden";
            /// <summary>
            /// 
            /// Алиас поля "IsCollection"
            /// Тип bool
            ///
            /// Табличное
            /// </summary>
            public const string IsCollection = "IsCollection";
            /// <summary>
            /// 
            /// Алиас поля "TabSectionID"
            /// Тип Int32
            ///
            /// Ссылка на вкладку интерфейса для встроенного поля
            /// </summary>
            public const string TabSectionID = "TabSectionID";
            /// <summary>
            /// 
            /// Алиас поля "Image"
            /// Тип строка
            ///
            /// Значок
            /// </summary>
            public const string Image = "Image";
            /// <summary>
            /// 
            /// Алиас поля "TextValue"
            /// Тип строка
            ///
            /// Текстовое представление значения
            /// </summary>
            public const string TextValue = "TextValue";
        }
        /// <summary>
        /// Группа карточек "ChEnumValues"
        /// Допустимые значения встроенного типа
        /// </summary>
        public static class ChEnumValues
        {
            /// <summary>
            /// Alias группы карточек "ChEnumValues"
            /// </summary>
            public const string Alias = "ChEnumValues";
            /// <summary>
            /// Section identifier for the allowed values of the built-in type. ValueID is stored as
            /// FastDecimal, not as a Guid.
            /// </summary>
            public static readonly Guid ID = new Guid("011d2e18-e8b6-495e-904f-e7dd545f3e91");
            /// <summary>
            /// 
            /// Алиас поля "ValueID"
            /// Тип FastDecimal
            ///
            /// ID значения
            /// </summary>
            public const string ValueID = "ValueID";
            /// <summary>
            /// 
            /// Алиас поля "ValueName"
            /// Тип строка
            ///
            /// Отображаемое название
            /// </summary>
            public const string ValueName = "ValueName";
        }
        /// <summary>
        /// Группа карточек "ChSelectedValues"
        /// Выбранное значение встроенного типа
        /// </summary>
        public static class ChSelectedValues
        {
            /// <summary>
            /// Alias группы карточек "ChSelectedValues"
            /// </summary>
            public const string Alias = "ChSelectedValues";
            /// <summary>
            /// Section identifier for the selected values of the built-in type, ordered by the
            /// Order field.
            /// </summary>
            public static readonly Guid ID = new Guid("5f7740b7-0d4d-4b10-b28c-08dbdb40f528");
            /// <summary>
            /// 
            /// Алиас поля "SelectedValue"
            /// Тип FastGuid
            ///
            /// Выбранное значение
            /// </summary>
            public const string SelectedValue = "SelectedValue";
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// Порядок
            /// </summary>
            public const string Order = "Order";
        }
        /// <summary>
        /// Группа карточек "Addresses"
        /// Ссылка на карт. проэктирования для отображения адреса в ReferenceControl
        /// </summary>
        public static class Addresses
        {
            /// <summary>
            /// Alias группы карточек "Addresses"
            /// </summary>
            public const string Alias = "Addresses";
            /// <summary>
            /// Section identifier for address rows. AddressType is an Int32 code that separates the
            /// kinds of address a record can hold.
            /// </summary>
            public static readonly Guid ID = new Guid("1de3032f-1956-4c37-ae14-a29f8b47e0ac");
            /// <summary>
            /// 
            /// Алиас поля "AddressType"
            /// Тип Int32
            ///
            /// Тип адреса
            /// </summary>
            public const string AddressType = "AddressType";
            /// <summary>
            /// 
            /// Алиас поля "ZipCode"
            /// Тип строка
            ///
            /// Почтовый индекс
            /// </summary>
            public const string ZipCode = "ZipCode";
            /// <summary>
            /// 
            /// Алиас поля "City"
            /// Тип строка
            ///
            /// Город
            /// </summary>
            public const string City = "City";
            /// <summary>
            /// 
            /// Алиас поля "Address"
            /// Тип строка
            ///
            /// Адрес
            /// </summary>
            public const string Address = "Address";
            /// <summary>
            /// 
            /// Алиас поля "Country"
            /// Тип строка
            ///
            /// Страна
            /// </summary>
            public const string Country = "Country";
        }
        /// <summary>
        /// Группа карточек "Contacts"
        /// Ссылка на карт. проэктирования для отображения адреса в ReferenceControl
        /// </summary>
        public static class Contacts
        {
            /// <summary>
            /// Alias группы карточек "Contacts"
            /// </summary>
            public const string Alias = "Contacts";
            /// <summary>
            /// Section identifier for contact rows, where Type is an Int32 code. In Companies, the
            /// "Type" alias of the same name is stored as FastCode5.
            /// </summary>
            public static readonly Guid ID = new Guid("9fd4934c-2353-4518-8513-a6f8b501973e");
            /// <summary>
            /// 
            /// Алиас поля "Type"
            /// Тип Int32
            ///
            /// Тип контакта
            /// </summary>
            public const string Type = "Type";
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Название контакта
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Comments"
            /// Тип строка
            ///
            /// Коментарии к контакту
            /// </summary>
            public const string Comments = "Comments";
        }
        /// <summary>
        /// Группа карточек "Codes"
        /// Коды организации
        /// </summary>
        public static class Codes
        {
            /// <summary>
            /// Alias группы карточек "Codes"
            /// </summary>
            public const string Alias = "Codes";
            /// <summary>
            /// Section identifier for the organization's name and value code pairs.
            /// </summary>
            public static readonly Guid ID = new Guid("156ce04e-a0a0-4003-b068-709992035fa7");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Название
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Value"
            /// Тип строка
            ///
            /// Значение
            /// </summary>
            public const string Value = "Value";
        }
        /// <summary>
        /// Группа карточек "BankAccounts"
        /// Банковские счета
        /// </summary>
        public static class BankAccounts
        {
            /// <summary>
            /// Alias группы карточек "BankAccounts"
            /// </summary>
            public const string Alias = "BankAccounts";
            /// <summary>
            /// Section identifier for bank account rows. Its field aliases repeat those of the bank
            /// fields in Companies, but they are stored in a separate section.
            /// </summary>
            public static readonly Guid ID = new Guid("2df0d5d5-9c4a-4c34-aab9-b3826d4d95df");
            /// <summary>
            /// 
            /// Алиас поля "BankName"
            /// Тип строка
            ///
            /// Наименование банка
            /// </summary>
            public const string BankName = "BankName";
            /// <summary>
            /// 
            /// Алиас поля "Account"
            /// Тип строка
            ///
            /// Расчетный cчет
            /// </summary>
            public const string Account = "Account";
            /// <summary>
            /// 
            /// Алиас поля "CorrespondentAccount"
            /// Тип строка
            ///
            /// Корреспондентский счет
            /// </summary>
            public const string CorrespondentAccount = "CorrespondentAccount";
            /// <summary>
            /// 
            /// Алиас поля "BIK"
            /// Тип строка
            ///
            /// БИК
            /// </summary>
            public const string BIK = "BIK";
            /// <summary>
            /// 
            /// Алиас поля "Comments"
            /// Тип строка
            ///
            /// Примечание
            /// </summary>
            public const string Comments = "Comments";
        }
        /// <summary>
        /// Группа карточек "EmplViewFields"
        /// Сведения запроса
        /// </summary>
        public static class EmplViewFields
        {
            /// <summary>
            /// Alias группы карточек "EmplViewFields"
            /// </summary>
            public const string Alias = "EmplViewFields";
            /// <summary>
            /// Section identifier for the staff view field list. It has the same four aliases as
            /// DepViewFields, GrpViewFields and their "All" variants, and only the section
            /// identifier tells them apart.
            /// </summary>
            public static readonly Guid ID = new Guid("0c420de1-36b3-445c-b4f7-9a2a361c5254");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// 
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
            /// <summary>
            /// 
            /// Алиас поля "SectionId"
            /// Тип Int32
            ///
            /// Id вкладки
            /// </summary>
            public const string SectionId = "SectionId";
        }
        /// <summary>
        /// Группа карточек "DepViewFields"
        /// Сведения запроса
        /// </summary>
        public static class DepViewFields
        {
            /// <summary>
            /// Alias группы карточек "DepViewFields"
            /// </summary>
            public const string Alias = "DepViewFields";
            /// <summary>
            /// Section identifier for the department view field list. Its aliases are identical to
            /// EmplViewFields, so the section identifier alone selects the table.
            /// </summary>
            public static readonly Guid ID = new Guid("51a72e72-7a3d-4ee9-8955-76a1574f7153");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// 
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
            /// <summary>
            /// 
            /// Алиас поля "SectionId"
            /// Тип Int32
            ///
            /// Id вкладки
            /// </summary>
            public const string SectionId = "SectionId";
        }
        /// <summary>
        /// Группа карточек "Properties"
        /// Свойства
        /// </summary>
        public static class Properties
        {
            /// <summary>
            /// Alias группы карточек "Properties"
            /// </summary>
            public const string Alias = "Properties";
            /// <summary>
            /// Section identifier for properties. Left, Top, Width, Height and TableWidth are Int32
            /// values in millimetres. The Ch-prefixed fields keep a second set of position and size
            /// values alongside the defaults.
            /// </summary>
            public static readonly Guid ID = new Guid("031d280e-054c-4347-b5bc-3fe6cae3d162");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Имя поля
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Value"
            /// Тип строка
            ///
            /// Значение поля
            /// </summary>
            public const string Value = "Value";
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// Порядок
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "ParamType"
            /// Тип Int32
            ///
            /// Тип поля
            /// </summary>
            public const string ParamType = "ParamType";
            /// <summary>
            /// 
            /// Алиас поля "ItemType"
            /// Тип Int32
            ///
            /// Тип суб поля
            /// </summary>
            public const string ItemType = "ItemType";
            /// <summary>
            /// 
            /// Алиас поля "ParentProp"
            /// Тип FastGuid
            ///
            /// Родительское свойство
            /// </summary>
            public const string ParentProp = "ParentProp";
            /// <summary>
            /// 
            /// Алиас поля "ParentFieldName"
            /// Тип строка
            ///
            /// Имя родительского поля
            /// </summary>
            public const string ParentFieldName = "ParentFieldName";
            /// <summary>
            /// 
            /// Алиас поля "DisplayValue"
            /// Тип строка
            ///
            /// Отображаемое значение
            /// </summary>
            public const string DisplayValue = "DisplayValue";
            /// <summary>
            /// 
            /// Алиас поля "ReadOnly"
            /// Тип bool
            ///
            /// Только для чтения
            /// </summary>
            public const string ReadOnly = "ReadOnly";
            /// <summary>
            /// 
            /// Алиас поля "CreationReadOnly"
            /// Тип bool
            ///
            /// Только при создании задачи
            /// </summary>
            public const string CreationReadOnly = "CreationReadOnly";
            /// <summary>
            /// 
            /// Алиас поля "Required"
            /// Тип bool
            ///
            /// Обязательное заполнение
            /// </summary>
            public const string Required = "Required";
            /// <summary>
            /// 
            /// Алиас поля "GateID"
            /// Тип FastGuid
            ///
            /// Ссылка на определение поля
            /// </summary>
            public const string GateID = "GateID";
            /// <summary>
            /// 
            /// Алиас поля "VarTypeID"
            /// Тип FastGuid
            ///
            /// Id типа составного свойства
            /// </summary>
            public const string VarTypeID = "VarTypeID";
            /// <summary>
            /// 
            /// Алиас поля "Left"
            /// Тип Int32
            ///
            /// Отступ от левого края по умолчанию, мм
            /// </summary>
            public const string Left = "Left";
            /// <summary>
            /// 
            /// Алиас поля "Top"
            /// Тип Int32
            ///
            /// Отступ от верхнего края по умолчанию, мм
            /// </summary>
            public const string Top = "Top";
            /// <summary>
            /// 
            /// Алиас поля "Width"
            /// Тип Int32
            ///
            /// Ширина по умолчанию, мм
            /// </summary>
            public const string Width = "Width";
            /// <summary>
            /// 
            /// Алиас поля "Height"
            /// Тип Int32
            ///
            /// Высота по умолчанию, мм
            /// </summary>
            public const string Height = "Height";
            /// <summary>
            /// 
            /// Алиас поля "Page"
            /// Тип Int32
            ///
            /// Индекс страницы по умолчанию
            /// </summary>
            public const string Page = "Page";
            /// <summary>
            /// 
            /// Алиас поля "ChLeft"
            /// Тип Int32
            ///
            /// Отступ от левого края в результатах раф проектирования
            /// </summary>
            public const string ChLeft = "ChLeft";
            /// <summary>
            /// 
            /// Алиас поля "ChTop"
            /// Тип Int32
            ///
            /// Отступ от верхнего края в результатах раф проектирования
            /// </summary>
            public const string ChTop = "ChTop";
            /// <summary>
            /// 
            /// Алиас поля "ChWidth"
            /// Тип Int32
            ///
            /// Ширина в результатах раф проектирования
            /// </summary>
            public const string ChWidth = "ChWidth";
            /// <summary>
            /// 
            /// Алиас поля "ChHeight"
            /// Тип Int32
            ///
            /// Высота в результатах раф проектирования
            /// </summary>
            public const string ChHeight = "ChHeight";
            /// <summary>
            /// 
            /// Алиас поля "ChPage"
            /// Тип Int32
            ///
            /// Индекс страницы в результатах раф проектирования
            /// </summary>
            public const string ChPage = "ChPage";
            /// <summary>
            /// 
            /// Алиас поля "Hidden"
            /// Тип bool
            ///
            /// Скрывать по умолчанию
            /// </summary>
            public const string Hidden = "Hidden";
            /// <summary>
            /// 
            /// Алиас поля "IsCollection"
            /// Тип bool
            ///
            /// Табличное свойство
            /// </summary>
            public const string IsCollection = "IsCollection";
            /// <summary>
            /// 
            /// Алиас поля "Caption"
            /// Тип строка
            ///
            /// Метка св-ва
            /// </summary>
            public const string Caption = "Caption";
            /// <summary>
            /// 
            /// Алиас поля "ValueChangeScript"
            /// Тип FastGuid
            ///
            /// Скрипт изменения значения
            /// </summary>
            public const string ValueChangeScript = "ValueChangeScript";
            /// <summary>
            /// 
            /// Алиас поля "TabSectionID"
            /// Тип Int32
            ///
            /// Id вкладки
            /// </summary>
            public const string TabSectionID = "TabSectionID";
            /// <summary>
            /// 
            /// Алиас поля "TableWidth"
            /// Тип Int32
            ///
            /// Ширина таблицы, мм
            /// </summary>
            public const string TableWidth = "TableWidth";
            /// <summary>
            /// 
            /// Алиас поля "ChTableWidth"
            /// Тип Int32
            ///
            /// Ширина таблицы как в результатах, мм
            /// </summary>
            public const string ChTableWidth = "ChTableWidth";
            /// <summary>
            /// 
            /// Алиас поля "FontName"
            /// Тип строка
            ///
            /// Название шрифта
            /// </summary>
            public const string FontName = "FontName";
            /// <summary>
            /// 
            /// Алиас поля "FontSize"
            /// Тип Int32
            ///
            /// Размер шрифта
            /// </summary>
            public const string FontSize = "FontSize";
            /// <summary>
            /// 
            /// Алиас поля "FontBold"
            /// Тип bool
            ///
            /// Шрифт полужирный
            /// </summary>
            public const string FontBold = "FontBold";
            /// <summary>
            /// 
            /// Алиас поля "FontItalic"
            /// Тип bool
            ///
            /// Шрифт курсив
            /// </summary>
            public const string FontItalic = "FontItalic";
            /// <summary>
            /// 
            /// Алиас поля "FontColor"
            /// Тип Int32
            ///
            /// Цвет шрифта
            /// </summary>
            public const string FontColor = "FontColor";
            /// <summary>
            /// 
            /// Алиас поля "FontCharset"
            /// Тип Int32
            ///
            /// Кодировка шрифта
            /// </summary>
            public const string FontCharset = "FontCharset";
            /// <summary>
            /// 
            /// Алиас поля "CollectionControl"
            /// Тип Int32
            ///
            /// Контрол табличного свойства
            /// </summary>
            public const string CollectionControl = "CollectionControl";
            /// <summary>
            /// 
            /// Алиас поля "UseResponsible"
            /// Тип bool
            ///
            /// Разрешить выбирать ответственного
            /// </summary>
            public const string UseResponsible = "UseResponsible";
            /// <summary>
            /// 
            /// Алиас поля "ForDepartments"
            /// Тип bool
            ///
            /// Разрешить выбирать подразделения
            /// </summary>
            public const string ForDepartments = "ForDepartments";
            /// <summary>
            /// 
            /// Алиас поля "ForEmployees"
            /// Тип bool
            ///
            /// Разрешить выбирать сотрудников
            /// </summary>
            public const string ForEmployees = "ForEmployees";
            /// <summary>
            /// 
            /// Алиас поля "Image"
            /// Тип байты
            ///
            /// Image
            /// </summary>
            public const string Image = "Image";
            /// <summary>
            /// 
            /// Алиас поля "TextValue"
            /// Тип строка
            ///
            /// Текстовое представление значения
            /// </summary>
            public const string TextValue = "TextValue";
            /// <summary>
            /// 
            /// Алиас поля "FolderTypeID"
            /// Тип FastGuid
            ///
            /// Id типа папки
            /// </summary>
            public const string FolderTypeID = "FolderTypeID";
            /// <summary>
            /// 
            /// Алиас поля "ShowType"
            /// Тип Int32
            ///
            /// Отображать подразделения или сотрудников
            /// </summary>
            public const string ShowType = "ShowType";
            /// <summary>
            /// 
            /// Алиас поля "Flags"
            /// Тип FastCode9
            ///
            /// Флаги ссылки на сотрудника
            /// </summary>
            public const string Flags = "Flags";
            /// <summary>
            /// 
            /// Алиас поля "ChooseFormCaption"
            /// Тип строка
            ///
            /// Заголовок формы выбора
            /// </summary>
            public const string ChooseFormCaption = "ChooseFormCaption";
            /// <summary>
            /// 
            /// Алиас поля "SearchFilter"
            /// Тип FastGuid
            ///
            /// Фильтр
            /// </summary>
            public const string SearchFilter = "SearchFilter";
            /// <summary>
            /// 
            /// Алиас поля "Rights"
            /// Тип FastGuid
            ///
            /// Правила безопасности
            /// </summary>
            public const string Rights = "Rights";
        }
        /// <summary>
        /// Группа карточек "EnumValues"
        /// Допустимые значения
        /// </summary>
        public static class EnumValues
        {
            /// <summary>
            /// Alias группы карточек "EnumValues"
            /// </summary>
            public const string Alias = "EnumValues";
            /// <summary>
            /// Section identifier for allowed values. Its alias set is the same as in ChEnumValues,
            /// and only the section identifier differs.
            /// </summary>
            public static readonly Guid ID = new Guid("573c39b5-6e7d-4c74-b292-50c29326a8cb");
            /// <summary>
            /// 
            /// Алиас поля "ValueID"
            /// Тип FastDecimal
            ///
            /// ID значения
            /// </summary>
            public const string ValueID = "ValueID";
            /// <summary>
            /// 
            /// Алиас поля "ValueName"
            /// Тип строка
            ///
            /// Отображаемое название
            /// </summary>
            public const string ValueName = "ValueName";
        }
        /// <summary>
        /// Группа карточек "SelectedValues"
        /// Выбранные значения
        /// </summary>
        public static class SelectedValues
        {
            /// <summary>
            /// Alias группы карточек "SelectedValues"
            /// </summary>
            public const string Alias = "SelectedValues";
            /// <summary>
            /// Section identifier for selected values. Its aliases match ChSelectedValues.
            /// </summary>
            public static readonly Guid ID = new Guid("e0f66c3d-36e1-4247-bbe0-22f91ac679f4");
            /// <summary>
            /// 
            /// Алиас поля "SelectedValue"
            /// Тип FastGuid
            ///
            /// Выбранное значение
            /// </summary>
            public const string SelectedValue = "SelectedValue";
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// Порядок
            /// </summary>
            public const string Order = "Order";
        }
        /// <summary>
        /// Группа карточек "TabSections"
        /// Вкладки
        /// </summary>
        public static class TabSections
        {
            /// <summary>
            /// Alias группы карточек "TabSections"
            /// </summary>
            public const string Alias = "TabSections";
            /// <summary>
            /// Section identifier for tabs. Like Properties, it stores default geometry in
            /// millimetres and a separate Ch-prefixed set.
            /// </summary>
            public static readonly Guid ID = new Guid("835dd2fa-57f1-4c3f-a37f-d59571a8eb0e");
            /// <summary>
            /// 
            /// Алиас поля "SectionName"
            /// Тип строка
            ///
            /// Название вкладки
            /// </summary>
            public const string SectionName = "SectionName";
            /// <summary>
            /// 
            /// Алиас поля "IsTable"
            /// Тип bool
            ///
            /// Табличная вкладка
            /// </summary>
            public const string IsTable = "IsTable";
            /// <summary>
            /// 
            /// Алиас поля "Left"
            /// Тип Int32
            ///
            /// Отступ от левого края по умолчанию, мм
            /// </summary>
            public const string Left = "Left";
            /// <summary>
            /// 
            /// Алиас поля "Top"
            /// Тип Int32
            ///
            /// Отступ от верхнего края по умолчанию, мм
            /// </summary>
            public const string Top = "Top";
            /// <summary>
            /// 
            /// Алиас поля "Width"
            /// Тип Int32
            ///
            /// Ширина по умолчанию, мм
            /// </summary>
            public const string Width = "Width";
            /// <summary>
            /// 
            /// Алиас поля "Height"
            /// Тип Int32
            ///
            /// Высота по умолчанию, мм
            /// </summary>
            public const string Height = "Height";
            /// <summary>
            /// 
            /// Алиас поля "Page"
            /// Тип Int32
            ///
            /// Индекс страницы по умолчанию
            /// </summary>
            public const string Page = "Page";
            /// <summary>
            /// 
            /// Алиас поля "ChLeft"
            /// Тип Int32
            ///
            /// Отступ от левого края в результатах раф проектирования
            /// </summary>
            public const string ChLeft = "ChLeft";
            /// <summary>
            /// 
            /// Алиас поля "ChTop"
            /// Тип Int32
            ///
            /// Отступ от верхнего края в результатах раф проектирования
            /// </summary>
            public const string ChTop = "ChTop";
            /// <summary>
            /// 
            /// Алиас поля "ChWidth"
            /// Тип Int32
            ///
            /// Ширина в результатах раф проектирования
            /// </summary>
            public const string ChWidth = "ChWidth";
            /// <summary>
            /// 
            /// Алиас поля "ChHeight"
            /// Тип Int32
            ///
            /// Высота в результатах раф проектирования
            /// </summary>
            public const string ChHeight = "ChHeight";
            /// <summary>
            /// 
            /// Алиас поля "ChPage"
            /// Тип Int32
            ///
            /// Индекс страницы в результатах раф проектирования
            /// </summary>
            public const string ChPage = "ChPage";
        }
        /// <summary>
        /// Группа карточек "EmployeesFormat"
        /// Личные данные сотрудника
        /// </summary>
        public static class EmployeesFormat
        {
            /// <summary>
            /// Alias группы карточек "EmployeesFormat"
            /// </summary>
            public const string Alias = "EmployeesFormat";
            /// <summary>
            /// Section identifier for the staff name format rows. Order sets the sequence, and
            /// Prefix and Suffix surround each field.
            /// </summary>
            public static readonly Guid ID = new Guid("512a63a3-4149-42a1-b537-0233717cb0db");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// Порядок сортировки
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// Имя поля
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// Первая буква
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
            /// <summary>
            /// 
            /// Алиас поля "Prefix"
            /// Тип строка
            ///
            /// Префикс
            /// </summary>
            public const string Prefix = "Prefix";
            /// <summary>
            /// 
            /// Алиас поля "Suffix"
            /// Тип строка
            ///
            /// Суффикс
            /// </summary>
            public const string Suffix = "Suffix";
        }
        /// <summary>
        /// Группа карточек "Positions"
        /// Должности
        /// </summary>
        public static class Positions
        {
            /// <summary>
            /// Alias группы карточек "Positions"
            /// </summary>
            public const string Alias = "Positions";
            /// <summary>
            /// Section identifier for positions. Genitive, Dative, Accusative, Instrumental and
            /// Prepositional store the declined forms as separate strings.
            /// </summary>
            public static readonly Guid ID = new Guid("bdafe82a-04fa-4391-98b7-5df6502e03dd");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Должность
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Comments"
            /// Тип строка
            ///
            /// Коментарии
            /// </summary>
            public const string Comments = "Comments";
            /// <summary>
            /// 
            /// Алиас поля "Genitive"
            /// Тип строка
            ///
            /// Должность в родительном падеже
            /// </summary>
            public const string Genitive = "Genitive";
            /// <summary>
            /// 
            /// Алиас поля "Dative"
            /// Тип строка
            ///
            /// Должность в дательном падеже
            /// </summary>
            public const string Dative = "Dative";
            /// <summary>
            /// 
            /// Алиас поля "Accusative"
            /// Тип строка
            ///
            /// Должность в винительном падеже
            /// </summary>
            public const string Accusative = "Accusative";
            /// <summary>
            /// 
            /// Алиас поля "Instrumental"
            /// Тип строка
            ///
            /// Должность в творительном падеже
            /// </summary>
            public const string Instrumental = "Instrumental";
            /// <summary>
            /// 
            /// Алиас поля "Prepositional"
            /// Тип строка
            ///
            /// Должность в предложном падеже
            /// </summary>
            public const string Prepositional = "Prepositional";
            /// <summary>
            /// 
            /// Алиас поля "AlternativeName"
            /// Тип строка
            ///
            /// Альтернативное название
            /// </summary>
            public const string AlternativeName = "AlternativeName";
        }
        /// <summary>
        /// Группа карточек "Titles"
        /// Титулы
        /// </summary>
        public static class Titles
        {
            /// <summary>
            /// Alias группы карточек "Titles"
            /// </summary>
            public const string Alias = "Titles";
            /// <summary>
            /// Section identifier for titles.
            /// </summary>
            public static readonly Guid ID = new Guid("2f443cef-bc72-4853-89e6-34d59a63e49f");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Титул
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "AlternativeName"
            /// Тип строка
            ///
            /// Альтернативное название для отображения в документах
            /// </summary>
            public const string AlternativeName = "AlternativeName";
        }
        /// <summary>
        /// Группа карточек "OrgTypes"
        /// Типы организаций
        /// </summary>
        public static class OrgTypes
        {
            /// <summary>
            /// Alias группы карточек "OrgTypes"
            /// </summary>
            public const string Alias = "OrgTypes";
            /// <summary>
            /// Section identifier for organization types. The Companies fields OrgType and
            /// OrgTypeName hold a reference to such a row and its name.
            /// </summary>
            public static readonly Guid ID = new Guid("4b25da25-ace2-4205-bd28-69f80d1cf57f");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// тип
            /// </summary>
            public const string Name = "Name";
        }
        /// <summary>
        /// Группа карточек "Groups"
        /// Группы сотрудников
        /// </summary>
        public static class Groups
        {
            /// <summary>
            /// Alias группы карточек "Groups"
            /// </summary>
            public const string Alias = "Groups";
            /// <summary>
            /// Section identifier for staff groups. It is a different section from Group below,
            /// even though both carry the same description.
            /// </summary>
            public static readonly Guid ID = new Guid("78875629-78d3-4ccc-90d9-127b438c5522");
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Наименование
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Comments"
            /// Тип строка
            ///
            /// Описание
            /// </summary>
            public const string Comments = "Comments";
        }
        /// <summary>
        /// Группа карточек "Group"
        /// Группы сотрудников
        /// </summary>
        public static class Group
        {
            /// <summary>
            /// Alias группы карточек "Group"
            /// </summary>
            public const string Alias = "Group";
            /// <summary>
            /// Section identifier for a single group. Here Type is a FastGuid reference, unlike the
            /// "Type" alias in other sections.
            /// </summary>
            public static readonly Guid ID = new Guid("33b49d2a-5a74-4ac6-b001-b463839b7d5c");
            /// <summary>
            /// 
            /// Алиас поля "DepartmentID"
            /// Тип FastGuid
            ///
            /// ID подразделения
            /// </summary>
            public const string DepartmentID = "DepartmentID";
            /// <summary>
            /// 
            /// Алиас поля "Name"
            /// Тип строка
            ///
            /// Наименование группы
            /// </summary>
            public const string Name = "Name";
            /// <summary>
            /// 
            /// Алиас поля "Phone"
            /// Тип строка
            ///
            /// Телефон
            /// </summary>
            public const string Phone = "Phone";
            /// <summary>
            /// 
            /// Алиас поля "Email"
            /// Тип строка
            ///
            /// Эл.почта
            /// </summary>
            public const string Email = "Email";
            /// <summary>
            /// 
            /// Алиас поля "Type"
            /// Тип FastGuid
            ///
            /// Тип группы
            /// </summary>
            public const string Type = "Type";
        }
        /// <summary>
        /// Группа карточек "GrpViewFields"
        /// Сведения запроса
        /// </summary>
        public static class GrpViewFields
        {
            /// <summary>
            /// Alias группы карточек "GrpViewFields"
            /// </summary>
            public const string Alias = "GrpViewFields";
            /// <summary>
            /// Section identifier for the group view field list. It declares SectionId before
            /// FirstLetterOnly, but the order of declaration has no effect on the aliases.
            /// </summary>
            public static readonly Guid ID = new Guid("2b672d40-977e-4051-8a4b-dc191a0b0bf9");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// 
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "SectionId"
            /// Тип Int32
            ///
            /// Id закладки
            /// </summary>
            public const string SectionId = "SectionId";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
        }
        /// <summary>
        /// Группа карточек "UserSettings"
        /// Пользовательские настройки
        /// </summary>
        public static class UserSettings
        {
            /// <summary>
            /// Alias группы карточек "UserSettings"
            /// </summary>
            public const string Alias = "UserSettings";
            /// <summary>
            /// Section identifier for user settings. UnitKindSpecified and EmployeeKindSpecified
            /// are bool flags stored next to the Int32 fields of the same names.
            /// </summary>
            public static readonly Guid ID = new Guid("0f6d2670-fec0-4385-bd7b-5fccb4a1ebe6");
            /// <summary>
            /// 
            /// Алиас поля "Reserved"
            /// Тип Int32
            ///
            /// резерв
            /// </summary>
            public const string Reserved = "Reserved";
            /// <summary>
            /// 
            /// Алиас поля "IsSearchMode"
            /// Тип bool
            ///
            /// Режим выбора
            /// </summary>
            public const string IsSearchMode = "IsSearchMode";
            /// <summary>
            /// 
            /// Алиас поля "SearchFor"
            /// Тип Int32
            ///
            /// Что выбирают
            /// </summary>
            public const string SearchFor = "SearchFor";
            /// <summary>
            /// 
            /// Алиас поля "OpenMode"
            /// Тип Int32
            ///
            /// Форма для выбора
            /// </summary>
            public const string OpenMode = "OpenMode";
            /// <summary>
            /// 
            /// Алиас поля "UnitKind"
            /// Тип Int32
            ///
            /// UnitKind
            /// </summary>
            public const string UnitKind = "UnitKind";
            /// <summary>
            /// 
            /// Алиас поля "EmployeeKind"
            /// Тип Int32
            ///
            /// EmployeeKind
            /// </summary>
            public const string EmployeeKind = "EmployeeKind";
            /// <summary>
            /// 
            /// Алиас поля "UnitKindSpecified"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string UnitKindSpecified = "UnitKindSpecified";
            /// <summary>
            /// 
            /// Алиас поля "EmployeeKindSpecified"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string EmployeeKindSpecified = "EmployeeKindSpecified";
            /// <summary>
            /// 
            /// Алиас поля "AllowEditInSelectionMode"
            /// Тип bool
            ///
            /// Разрешать редактировать
            /// </summary>
            public const string AllowEditInSelectionMode = "AllowEditInSelectionMode";
        }
        /// <summary>
        /// Группа карточек "AllEmplViewFields"
        /// Сведения запроса по всей организации
        /// </summary>
        public static class AllEmplViewFields
        {
            /// <summary>
            /// Alias группы карточек "AllEmplViewFields"
            /// </summary>
            public const string Alias = "AllEmplViewFields";
            /// <summary>
            /// Section identifier for the staff view field list across the whole organization.
            /// </summary>
            public static readonly Guid ID = new Guid("3228aa12-a828-473a-a093-265711bb1d3f");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// 
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
            /// <summary>
            /// 
            /// Алиас поля "SectionId"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string SectionId = "SectionId";
        }
        /// <summary>
        /// Группа карточек "AllDepViewFields"
        /// Сведения запроса в по всей организации
        /// </summary>
        public static class AllDepViewFields
        {
            /// <summary>
            /// Alias группы карточек "AllDepViewFields"
            /// </summary>
            public const string Alias = "AllDepViewFields";
            /// <summary>
            /// Section identifier for the department view field list across the whole organization.
            /// </summary>
            public static readonly Guid ID = new Guid("a2e59113-83bd-49c8-b495-05a3d2df9e42");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// 
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
            /// <summary>
            /// 
            /// Алиас поля "SectionId"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string SectionId = "SectionId";
        }
        /// <summary>
        /// Группа карточек "AllGrpViewFields"
        /// Сведения запроса по всей организации
        /// </summary>
        public static class AllGrpViewFields
        {
            /// <summary>
            /// Alias группы карточек "AllGrpViewFields"
            /// </summary>
            public const string Alias = "AllGrpViewFields";
            /// <summary>
            /// Section identifier for the group view field list across the whole organization.
            /// </summary>
            public static readonly Guid ID = new Guid("7e0d28c3-dbc4-495e-ba33-09a8a93be591");
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string Order = "Order";
            /// <summary>
            /// 
            /// Алиас поля "FieldName"
            /// Тип строка
            ///
            /// 
            /// </summary>
            public const string FieldName = "FieldName";
            /// <summary>
            /// 
            /// Алиас поля "SectionId"
            /// Тип Int32
            ///
            /// 
            /// </summary>
            public const string SectionId = "SectionId";
            /// <summary>
            /// 
            /// Алиас поля "FirstLetterOnly"
            /// Тип bool
            ///
            /// 
            /// </summary>
            public const string FirstLetterOnly = "FirstLetterOnly";
        }
        /// <summary>
        /// Группа карточек "CompanyUniqueAttributes"
        /// Уникальные аттрибуты
        /// </summary>
        public static class CompanyUniqueAttributes
        {
            /// <summary>
            /// Alias группы карточек "CompanyUniqueAttributes"
            /// </summary>
            public const string Alias = "CompanyUniqueAttributes";
            /// <summary>
            /// Section identifier for unique company attributes. Operation is an Int32 code for the
            /// check to apply.
            /// </summary>
            public static readonly Guid ID = new Guid("f392f7a6-ab13-46c3-8aaf-467c3b234493");
            /// <summary>
            /// 
            /// Алиас поля "Operation"
            /// Тип Int32
            ///
            /// операция проверки
            /// </summary>
            public const string Operation = "Operation";
        }
        /// <summary>
        /// Группа карточек "Fields"
        /// Сведения запроса
        /// </summary>
        public static class Fields
        {
            /// <summary>
            /// Alias группы карточек "Fields"
            /// </summary>
            public const string Alias = "Fields";
            /// <summary>
            /// Section identifier for query fields, each identified by an Int32 FieldId and ordered
            /// by Order.
            /// </summary>
            public static readonly Guid ID = new Guid("e4770a3d-be5c-4ab4-9533-14a47101e5fa");
            /// <summary>
            /// 
            /// Алиас поля "FieldId"
            /// Тип Int32
            ///
            /// Id поля
            /// </summary>
            public const string FieldId = "FieldId";
            /// <summary>
            /// 
            /// Алиас поля "Order"
            /// Тип Int32
            ///
            /// Порядок
            /// </summary>
            public const string Order = "Order";
        }
    }
}
