/*
 * Models an employee record whose attributes all live in the ObjectBase value store, reached
 * through ObjectProperty descriptors that the static constructor registers once with a name, a
 * value type and this class as owner. Each public property is a thin typed view: the getter casts
 * what GetValue returns, and the setter hands the value to SetValue, so the registered type and
 * the cast must agree. Read-only helpers build on the stored values: they compose names (FullName,
 * ShortName, DisplayName), read the parent unit and the position, and decide availability from two
 * flags. The private AddNameFirstChar helper supplies the initials for the name builders.
 */
using System;
using System.Text;
using System.Linq;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.BackOffice.Xml.Schemas;
using System.DirectoryServices;

namespace CalleFen.BackOffice.ObjectModel  {
    /// <summary>
    /// Функциональный класс, соответствующий объекту OwaStaffEmployee.
    /// Представляет сотрудника
    /// </summary>
    public class StaffEmployee : ObjectBase {

        /// <summary>
        /// Имя сотрудника
        /// </summary>
        public static ObjectProperty FirstNameProperty;
        /// <summary>
        /// Отчество сотрудника
        /// </summary>
        public static ObjectProperty MiddleNameProperty;
        /// <summary>
        /// Фамилия сотрудника
        /// </summary>
        public static ObjectProperty LastNameProperty;
        /// <summary>
        /// Должность сотрудника
        /// </summary>
        public static ObjectProperty PositionProperty;
        /// <summary>
        /// Имя учетной записи сотрудника в Windows
        /// </summary>
        public static ObjectProperty AccountNameProperty;
        /// <summary>
        /// Руководитель отдела
        /// </summary>
        public static ObjectProperty ManagerProperty;
        /// <summary>
        /// Номер кабинета сотрудника
        /// </summary>
        public static ObjectProperty RoomNumberProperty;
        /// <summary>
        /// Телефон сотрудника
        /// </summary>
        public static ObjectProperty PhoneProperty;
        /// <summary>
        /// Мобильный телефон сотрудника
        /// </summary>
        public static ObjectProperty MobilePhoneProperty;
        /// <summary>
        /// Домашний телефон сотрудника
        /// </summary>
        public static ObjectProperty HomePhoneProperty;
        /// <summary>
        /// Внутренний телефон сотрудника
        /// </summary>
        public static ObjectProperty IPPhoneProperty;
        /// <summary>
        /// Номер факса сотрудника
        /// </summary>
        public static ObjectProperty FaxProperty;
        /// <summary>
        /// Адрес email-почты сотрудника
        /// </summary>
        public static ObjectProperty EmailProperty;
        /// <summary>
        /// Папка "Мои документы"
        /// </summary>
        public static ObjectProperty PersonalFolderProperty;
        /// <summary>
        /// Тип маршрутизации
        /// </summary>
        public static ObjectProperty RoutingTypeProperty;
        /// <summary>
        /// Страховой номер госслужащего
        /// </summary>
        public static ObjectProperty IDNumberProperty;
        /// <summary>
        /// Орган выдачи страхового номера госслужащего
        /// </summary>
        public static ObjectProperty IDIssuedByProperty;
        /// <summary>
        /// Дата рождения
        /// </summary>
        public static ObjectProperty BirthDateProperty;
        /// <summary>
        /// Примечания
        /// </summary>
        public static ObjectProperty CommentsProperty;
        /// <summary>
        /// Идентификатор календаря
        /// </summary>
        public static ObjectProperty CalendarIDProperty;
        /// <summary>
        /// Состояние сотрудника
        /// </summary>
        public static ObjectProperty StatusProperty;
        /// <summary>
        /// Код неактивного состояния сотрудника
        /// </summary>
        public static ObjectProperty InactiveStatusProperty;
        /// <summary>
        /// Сотрудник временно недоступен
        /// </summary>
        public static ObjectProperty NotAvailableProperty;
        /// <summary>
        /// Информация о сотруднике не доступна из глобального каталога
        /// </summary>
        public static ObjectProperty NotSearchableProperty;
        /// <summary>
        /// Пол
        /// </summary>
        public static ObjectProperty GenderProperty;
        /// <summary>
        /// Поле используется для хранения состояния синхронизации
        /// </summary>
        public static ObjectProperty SyncTagProperty;
        /// <summary>
        /// Активный сотрудник
        /// </summary>
        public static ObjectProperty ActiveEmployeeProperty;
        /// <summary>
        /// Не синхронизировать с AD
        /// </summary>
        public static ObjectProperty ADsNotSynchronizeProperty;
        /// <summary>
        /// Важность
        /// </summary>
        public static ObjectProperty ImportanceProperty;
        /// <summary>
        /// Не используется
        /// </summary>
        public static ObjectProperty AccountSIDProperty;
        /// <summary>
        /// Отображаемая строка
        /// </summary>
        public static ObjectProperty DisplayStringProperty;
        /// <summary>
        /// Табельный номер
        /// </summary>
        public static ObjectProperty ClockNumberProperty;
        /// <summary>
        /// Код подразделения
        /// </summary>
        public static ObjectProperty IDCodeProperty;
        /// <summary>
        /// Отдел по умолчанию
        /// </summary>
        public static ObjectProperty IsDefaultProperty;
        /// <summary>
        /// Показывать диалог предоставления прав
        /// </summary>
        public static ObjectProperty ShowAccountDialogProperty;
        /// <summary>
        /// Показывать окно выбора сертификата
        /// </summary>
        public static ObjectProperty ShowCertificateWindowProperty;
        /// <summary>
        /// Начало периода блокировки
        /// </summary>
        public static ObjectProperty LockedFromProperty;
        /// <summary>
        /// Конец периода блокировки
        /// </summary>
        public static ObjectProperty LockedToProperty;
        /// <summary>
        /// Заместители
        /// </summary>
        public static ObjectProperty DeputiesProperty;
        /// <summary>
        /// Падежные представления
        /// </summary>
        public static ObjectProperty NameCasesProperty;
        /// <summary>
        /// Фотографии
        /// </summary>
        public static ObjectProperty PicturesProperty;
        /// <summary>
        /// Дополнительные атрибуты сотрудника
        /// </summary>
        public static ObjectProperty ChPropertiesProperty;
        /// <summary>
        /// Карточка сотрудника
        /// </summary>
        public static ObjectProperty CardEmployeeProperty;
        /// <summary>
        /// CardEmployeeKind
        /// </summary>
        public static ObjectProperty CardEmployeeKindProperty;
        /// <summary>
        /// CardEmployeeKindSpecified
        /// </summary>
        public static ObjectProperty CardEmployeeKindSpecifiedProperty;
        /// <summary>
        /// Папка делегирования
        /// </summary>
        public static ObjectProperty DelegateFolderProperty;
        /// <summary>
        /// Ссылка на список прав доступа
        /// </summary>
        public static ObjectProperty SecurityProperty;
        /// <summary>
        /// Период рассылки значимых событий с
        /// </summary>
        public static ObjectProperty StartDateProperty;
        /// <summary>
        /// Период рассылки значимых событий по
        /// </summary>
        public static ObjectProperty EndDateProperty;
        /// <summary>
        /// Обрабатывать через тонкий клиент
        /// </summary>
        public static ObjectProperty UseThinClientProperty;
        /// <summary>
        /// Запрашивать пароль для закрытого ключа
        /// </summary>
        public static ObjectProperty AskForKeyContainerPasswordProperty;
        /// <summary>
        /// Separator that AddNameFirstChar writes before each initial, so the initials follow the
        /// surname as "Abc D." and not "AbcD.".
        /// </summary>
        private const string SYMBOL_SPACE = " ";
        /// <summary>
        /// Suffix that AddNameFirstChar writes after each single-letter initial.
        /// </summary>
        private const string SYMBOL_DOT = ".";

        /// <summary>
        /// Статический конструктор
        /// </summary>
        static StaffEmployee() {
            // Every registration runs once in the static constructor, before any instance exists
            // or any static member is read, so the descriptor fields the accessors use are set by
            // the time a getter or setter runs. The second argument declares the value type, and
            // the matching getter casts to that same type, so the two must be changed together.
            FirstNameProperty = ObjectProperty.Register("FirstName", typeof(System.String), typeof(StaffEmployee));
            MiddleNameProperty = ObjectProperty.Register("MiddleName", typeof(System.String), typeof(StaffEmployee));
            LastNameProperty = ObjectProperty.Register("LastName", typeof(System.String), typeof(StaffEmployee));
            // Position holds a StaffPosition object rather than a plain value; PositionName and
            // ShortPositionName read its names.
            PositionProperty = ObjectProperty.Register("Position", typeof(StaffPosition), typeof(StaffEmployee));
            AccountNameProperty = ObjectProperty.Register("AccountName", typeof(System.String), typeof(StaffEmployee));
            // Manager is typed as StaffEmployee itself, so one employee record can point to
            // another; ActiveEmployee below is registered the same way.
            ManagerProperty = ObjectProperty.Register("Manager", typeof(StaffEmployee), typeof(StaffEmployee));
            RoomNumberProperty = ObjectProperty.Register("RoomNumber", typeof(System.String), typeof(StaffEmployee));
            PhoneProperty = ObjectProperty.Register("Phone", typeof(System.String), typeof(StaffEmployee));
            MobilePhoneProperty = ObjectProperty.Register("MobilePhone", typeof(System.String), typeof(StaffEmployee));
            HomePhoneProperty = ObjectProperty.Register("HomePhone", typeof(System.String), typeof(StaffEmployee));
            IPPhoneProperty = ObjectProperty.Register("IPPhone", typeof(System.String), typeof(StaffEmployee));
            FaxProperty = ObjectProperty.Register("Fax", typeof(System.String), typeof(StaffEmployee));
            EmailProperty = ObjectProperty.Register("Email", typeof(System.String), typeof(StaffEmployee));
            PersonalFolderProperty = ObjectProperty.Register("PersonalFolder", typeof(FoldersFolder), typeof(StaffEmployee));
            RoutingTypeProperty = ObjectProperty.Register("RoutingType", typeof(StaffEmployeeRoutingType), typeof(StaffEmployee));
            IDNumberProperty = ObjectProperty.Register("IDNumber", typeof(System.String), typeof(StaffEmployee));
            IDIssuedByProperty = ObjectProperty.Register("IDIssuedBy", typeof(System.String), typeof(StaffEmployee));
            // BirthDate is a non-nullable DateTime; whether it was filled in is judged separately
            // by BirthDateSpecified, which compares it with the OLE Automation zero date.
            BirthDateProperty = ObjectProperty.Register("BirthDate", typeof(System.DateTime), typeof(StaffEmployee));
            CommentsProperty = ObjectProperty.Register("Comments", typeof(System.String), typeof(StaffEmployee));
            CalendarIDProperty = ObjectProperty.Register("CalendarID", typeof(System.Guid), typeof(StaffEmployee));
            StatusProperty = ObjectProperty.Register("Status", typeof(StaffEmployeeStatus), typeof(StaffEmployee));
            InactiveStatusProperty = ObjectProperty.Register("InactiveStatus", typeof(StaffEmployeeInactiveStatus), typeof(StaffEmployee));
            NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(System.Boolean), typeof(StaffEmployee));
            NotSearchableProperty = ObjectProperty.Register("NotSearchable", typeof(System.Boolean), typeof(StaffEmployee));
            GenderProperty = ObjectProperty.Register("Gender", typeof(StaffEmployeeGender), typeof(StaffEmployee));
            SyncTagProperty = ObjectProperty.Register("SyncTag", typeof(System.String), typeof(StaffEmployee));
            ActiveEmployeeProperty = ObjectProperty.Register("ActiveEmployee", typeof(StaffEmployee), typeof(StaffEmployee));
            ADsNotSynchronizeProperty = ObjectProperty.Register("ADsNotSynchronize", typeof(System.Boolean), typeof(StaffEmployee));
            ImportanceProperty = ObjectProperty.Register("Importance", typeof(System.Int32), typeof(StaffEmployee));
            AccountSIDProperty = ObjectProperty.Register("AccountSID", typeof(System.String), typeof(StaffEmployee));
            DisplayStringProperty = ObjectProperty.Register("DisplayString", typeof(System.String), typeof(StaffEmployee));
            ClockNumberProperty = ObjectProperty.Register("ClockNumber", typeof(System.String), typeof(StaffEmployee));
            IDCodeProperty = ObjectProperty.Register("IDCode", typeof(System.String), typeof(StaffEmployee));
            IsDefaultProperty = ObjectProperty.Register("IsDefault", typeof(System.Boolean), typeof(StaffEmployee));
            ShowAccountDialogProperty = ObjectProperty.Register("ShowAccountDialog", typeof(System.Boolean), typeof(StaffEmployee));
            // Unlike the other Boolean registrations, this one passes ObjectPropertyOptions.None
            // and the value true as extra arguments. These are the same argument slots that
            // SecurityProperty below fills with a value from ObjectBaseSecurity.GetDefaultValue.
            ShowCertificateWindowProperty = ObjectProperty.Register("ShowCertificateWindow", typeof(System.Boolean), typeof(StaffEmployee), ObjectPropertyOptions.None, true);
            // The lock period bounds are registered as nullable DateTime, so a missing bound can
            // be stored as null instead of the sentinel date that BirthDate relies on.
            LockedFromProperty = ObjectProperty.Register("LockedFrom", typeof(System.Nullable<System.DateTime>), typeof(StaffEmployee));
            LockedToProperty = ObjectProperty.Register("LockedTo", typeof(System.Nullable<System.DateTime>), typeof(StaffEmployee));
            // The four collection properties are registered with the ObjectCollection<T> type of
            // their child items; their getters cast to that same closed generic type.
            DeputiesProperty = ObjectProperty.Register("Deputies", typeof(ObjectCollection<StaffDeputy>), typeof(StaffEmployee));
            NameCasesProperty = ObjectProperty.Register("NameCases", typeof(ObjectCollection<StaffNameCase>), typeof(StaffEmployee));
            PicturesProperty = ObjectProperty.Register("Pictures", typeof(ObjectCollection<StaffPicture>), typeof(StaffEmployee));
            ChPropertiesProperty = ObjectProperty.Register("ChProperties", typeof(ObjectCollection<StaffChProperty>), typeof(StaffEmployee));
            CardEmployeeProperty = ObjectProperty.Register("CardEmployee", typeof(EmployeeCard), typeof(StaffEmployee));
            // CardEmployeeKind is paired with the Boolean CardEmployeeKindSpecified registered
            // next. The class stores the two independently and never sets one from the other.
            CardEmployeeKindProperty = ObjectProperty.Register("CardEmployeeKind", typeof(KindsCardKind), typeof(StaffEmployee));
            CardEmployeeKindSpecifiedProperty = ObjectProperty.Register("CardEmployeeKindSpecified", typeof(System.Boolean), typeof(StaffEmployee));
            DelegateFolderProperty = ObjectProperty.Register("DelegateFolder", typeof(FoldersFolder), typeof(StaffEmployee));
            // Security takes its starting value from ObjectBaseSecurity.GetDefaultValue with
            // AllowByDefault access control; this class exposes it only through a getter.
            SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(StaffEmployee), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.AllowByDefault));
            StartDateProperty = ObjectProperty.Register("StartDate", typeof(System.Nullable<System.DateTime>), typeof(StaffEmployee));
            EndDateProperty = ObjectProperty.Register("EndDate", typeof(System.Nullable<System.DateTime>), typeof(StaffEmployee));
            UseThinClientProperty = ObjectProperty.Register("UseThinClient", typeof(System.Boolean), typeof(StaffEmployee));
            // AskForKeyContainerPassword is registered with the
            // StaffEmployeeKeyContainerPasswordOptions type rather than Boolean, so it holds one
            // of that type's values.
            AskForKeyContainerPasswordProperty = ObjectProperty.Register("AskForKeyContainerPassword", typeof(StaffEmployeeKeyContainerPasswordOptions), typeof(StaffEmployee));
        }

        /// <summary>
        /// The parameterless constructor passes null initialization data to the data-taking
        /// constructor, which forwards it to ObjectBase.
        /// </summary>
        internal StaffEmployee() : this(null) {
        }

        /// <summary>
        /// Hands the initialization data to ObjectBase. The class declares no instance fields of
        /// its own, so all per-object state is what ObjectBase stores under the registered
        /// descriptors.
        /// </summary>
        internal StaffEmployee(ObjectInitializationData data)
            : base(data) {
        }
        
        /// <summary>
        /// Имя сотрудника
        /// </summary>
        public System.String FirstName {
            // Reads the stored value through the registered descriptor. FullName, ShortName and
            // AddNameFirstChar treat null and empty names the same way.
            get {
                return (System.String)GetValue(FirstNameProperty);
            }
            set {
                // Stores the value as given, with no trimming or validation. The name helpers skip
                // only null or empty strings, so a value made of spaces still counts as present
                // and yields a blank initial.
                SetValue(FirstNameProperty, value);
            }
        }
        
        /// <summary>
        /// Отчество сотрудника
        /// </summary>
        public System.String MiddleName {
            get {
                // Only FullName uses the middle name, as its second initial; ShortName ignores it.
                return (System.String)GetValue(MiddleNameProperty);
            }
            set {
                SetValue(MiddleNameProperty, value);
            }
        }
        
        /// <summary>
        /// Фамилия сотрудника
        /// </summary>
        public System.String LastName {
            get {
                // The surname decides whether initials appear at all. Both FullName and ShortName
                // start their builder with it, and AddNameFirstChar adds nothing to an empty
                // builder.
                return (System.String)GetValue(LastNameProperty);
            }
            set {
                // Changing the surname changes FullName, ShortName and, when DisplayString is
                // empty, DisplayName and ToString, because all of them are computed on each read.
                SetValue(LastNameProperty, value);
            }
        }
        
        /// <summary>
        /// Должность сотрудника
        /// </summary>
        public StaffPosition Position {
            get {
                // PositionName and ShortPositionName check this value for null and return an empty
                // string in that case.
                return (StaffPosition)GetValue(PositionProperty);
            }
            set {
                SetValue(PositionProperty, value);
            }
        }
        
        /// <summary>
        /// Имя учетной записи сотрудника в Windows
        /// </summary>
        public System.String AccountName {
            get {
                return (System.String)GetValue(AccountNameProperty);
            }
            set {
                SetValue(AccountNameProperty, value);
            }
        }
        
        /// <summary>
        /// Руководитель отдела
        /// </summary>
        public StaffEmployee Manager {
            get {
                // The cast is to StaffEmployee, matching the self-typed registration in the static
                // constructor.
                return (StaffEmployee)GetValue(ManagerProperty);
            }
            set {
                SetValue(ManagerProperty, value);
            }
        }
        
        /// <summary>
        /// Номер кабинета сотрудника
        /// </summary>
        public System.String RoomNumber {
            get {
                return (System.String)GetValue(RoomNumberProperty);
            }
            set {
                SetValue(RoomNumberProperty, value);
            }
        }
        
        /// <summary>
        /// Телефон сотрудника
        /// </summary>
        public System.String Phone {
            get {
                return (System.String)GetValue(PhoneProperty);
            }
            set {
                SetValue(PhoneProperty, value);
            }
        }
        
        /// <summary>
        /// Мобильный телефон сотрудника
        /// </summary>
        public System.String MobilePhone {
            get {
                return (System.String)GetValue(MobilePhoneProperty);
            }
            set {
                SetValue(MobilePhoneProperty, value);
            }
        }
        
        /// <summary>
        /// Домашний телефон сотрудника
        /// </summary>
        public System.String HomePhone {
            get {
                return (System.String)GetValue(HomePhoneProperty);
            }
            set {
                SetValue(HomePhoneProperty, value);
            }
        }
        
        /// <summary>
        /// Внутренний телефон сотрудника
        /// </summary>
        public System.String IPPhone {
            get {
                return (System.String)GetValue(IPPhoneProperty);
            }
            set {
                SetValue(IPPhoneProperty, value);
            }
        }
        
        /// <summary>
        /// Номер факса сотрудника
        /// </summary>
        public System.String Fax {
            get {
                return (System.String)GetValue(FaxProperty);
            }
            set {
                SetValue(FaxProperty, value);
            }
        }
        
        /// <summary>
        /// Адрес email-почты сотрудника
        /// </summary>
        public System.String Email {
            get {
                return (System.String)GetValue(EmailProperty);
            }
            set {
                SetValue(EmailProperty, value);
            }
        }
        
        /// <summary>
        /// Папка "Мои документы"
        /// </summary>
        public FoldersFolder PersonalFolder {
            get {
                return (FoldersFolder)GetValue(PersonalFolderProperty);
            }
            set {
                SetValue(PersonalFolderProperty, value);
            }
        }
        
        /// <summary>
        /// Тип маршрутизации
        /// </summary>
        public StaffEmployeeRoutingType RoutingType {
            get {
                // The stored value is unboxed to StaffEmployeeRoutingType, the type given at
                // registration.
                return (StaffEmployeeRoutingType)GetValue(RoutingTypeProperty);
            }
            set {
                SetValue(RoutingTypeProperty, value);
            }
        }
        
        /// <summary>
        /// Страховой номер госслужащего
        /// </summary>
        public System.String IDNumber {
            get {
                return (System.String)GetValue(IDNumberProperty);
            }
            set {
                SetValue(IDNumberProperty, value);
            }
        }
        
        /// <summary>
        /// Орган выдачи страхового номера госслужащего
        /// </summary>
        public System.String IDIssuedBy {
            get {
                return (System.String)GetValue(IDIssuedByProperty);
            }
            set {
                SetValue(IDIssuedByProperty, value);
            }
        }

        /// <summary>
        /// Флаг задания даты рождения
        /// </summary>
        public Boolean BirthDateSpecified => BirthDate != DateTime.FromOADate(0);

        /// <summary>
        /// Дата рождения
        /// </summary>
        public System.DateTime BirthDate {
            // BirthDateSpecified is true for any value other than DateTime.FromOADate(0).
            // DateTime.MinValue is a different value, so it also counts as specified.
            get {
                return (System.DateTime)GetValue(BirthDateProperty);
            }
            set {
                SetValue(BirthDateProperty, value);
            }
        }
        
        /// <summary>
        /// Примечания
        /// </summary>
        public System.String Comments {
            get {
                return (System.String)GetValue(CommentsProperty);
            }
            set {
                SetValue(CommentsProperty, value);
            }
        }
        
        /// <summary>
        /// Идентификатор календаря
        /// </summary>
        public System.Guid CalendarID {
            get {
                return (System.Guid)GetValue(CalendarIDProperty);
            }
            set {
                SetValue(CalendarIDProperty, value);
            }
        }
        
        /// <summary>
        /// Код неактивного состояния сотрудника
        /// </summary>
        public StaffEmployeeInactiveStatus InactiveStatus {
            get {
                return (StaffEmployeeInactiveStatus)GetValue(InactiveStatusProperty);
            }
            set {
                SetValue(InactiveStatusProperty, value);
            }
        }

        /// <summary>
        /// Состояние сотрудника
        /// </summary>
        public StaffEmployeeStatus Status {
            get {
                // Status and InactiveStatus are separate stored values; nothing in this class
                // derives one from the other.
                return (StaffEmployeeStatus)GetValue(StatusProperty);
            }
            set {
                SetValue(StatusProperty, value);
            }
        }

        /// <summary>
        /// Сотрудник временно недоступен
        /// </summary>
        public System.Boolean NotAvailable {
            get {
                // IsAvailable reads this flag when its first argument is true; a true value here
                // makes the employee unavailable.
                return (System.Boolean)GetValue(NotAvailableProperty);
            }
            set {
                SetValue(NotAvailableProperty, value);
            }
        }
        
        /// <summary>
        /// Информация о сотруднике не доступна из глобального каталога
        /// </summary>
        public System.Boolean NotSearchable {
            get {
                // IsAvailable reads this flag only when useNotAvailable is false and
                // useNotSearchable is true.
                return (System.Boolean)GetValue(NotSearchableProperty);
            }
            set {
                SetValue(NotSearchableProperty, value);
            }
        }
        
        /// <summary>
        /// Пол
        /// </summary>
        public StaffEmployeeGender Gender {
            get {
                return (StaffEmployeeGender)GetValue(GenderProperty);
            }
            set {
                SetValue(GenderProperty, value);
            }
        }
        
        /// <summary>
        /// Поле используется для хранения состояния синхронизации
        /// </summary>
        public System.String SyncTag {
            get {
                return (System.String)GetValue(SyncTagProperty);
            }
            set {
                SetValue(SyncTagProperty, value);
            }
        }
        
        /// <summary>
        /// Активный сотрудник
        /// </summary>
        public StaffEmployee ActiveEmployee {
            get {
                // ActiveEmployee is another StaffEmployee reference, cast the same way as Manager.
                return (StaffEmployee)GetValue(ActiveEmployeeProperty);
            }
            set {
                SetValue(ActiveEmployeeProperty, value);
            }
        }
        
        /// <summary>
        /// Не синхронизировать с AD
        /// </summary>
        public System.Boolean ADsNotSynchronize {
            get {
                return (System.Boolean)GetValue(ADsNotSynchronizeProperty);
            }
            set {
                SetValue(ADsNotSynchronizeProperty, value);
            }
        }
        
        /// <summary>
        /// Важность
        /// </summary>
        public System.Int32 Importance {
            get {
                return (System.Int32)GetValue(ImportanceProperty);
            }
            set {
                SetValue(ImportanceProperty, value);
            }
        }
        
        /// <summary>
        /// Не используется
        /// </summary>
        public System.String AccountSID {
            get {
                return (System.String)GetValue(AccountSIDProperty);
            }
            set {
                SetValue(AccountSIDProperty, value);
            }
        }
        
        /// <summary>
        /// Отображаемая строка
        /// </summary>
        public System.String DisplayString {
            get {
                // When this text is non-empty, DisplayName returns it verbatim instead of
                // composing a name from the surname and initials.
                return (System.String)GetValue(DisplayStringProperty);
            }
            set {
                SetValue(DisplayStringProperty, value);
            }
        }
        
        /// <summary>
        /// Табельный номер
        /// </summary>
        public System.String ClockNumber {
            get {
                return (System.String)GetValue(ClockNumberProperty);
            }
            set {
                SetValue(ClockNumberProperty, value);
            }
        }
        
        /// <summary>
        /// Код подразделения
        /// </summary>
        public System.String IDCode {
            get {
                return (System.String)GetValue(IDCodeProperty);
            }
            set {
                SetValue(IDCodeProperty, value);
            }
        }
        
        /// <summary>
        /// Отдел по умолчанию
        /// </summary>
        public System.Boolean IsDefault {
            get {
                return (System.Boolean)GetValue(IsDefaultProperty);
            }
            set {
                SetValue(IsDefaultProperty, value);
            }
        }
        
        /// <summary>
        /// Показывать диалог предоставления прав
        /// </summary>
        public System.Boolean ShowAccountDialog {
            get {
                return (System.Boolean)GetValue(ShowAccountDialogProperty);
            }
            set {
                SetValue(ShowAccountDialogProperty, value);
            }
        }
        
        /// <summary>
        /// Показывать окно выбора сертификата
        /// </summary>
        public System.Boolean ShowCertificateWindow {
            get {
                // ShowCertificateWindow is the Boolean registered with the extra options and the
                // value true in the static constructor.
                return (System.Boolean)GetValue(ShowCertificateWindowProperty);
            }
            set {
                SetValue(ShowCertificateWindowProperty, value);
            }
        }
        
        /// <summary>
        /// Начало периода блокировки
        /// </summary>
        public System.Nullable<System.DateTime> LockedFrom {
            get {
                // Nullable, so a missing bound comes back as null; this class does not compare
                // LockedFrom with LockedTo.
                return (System.Nullable<System.DateTime>)GetValue(LockedFromProperty);
            }
            set {
                SetValue(LockedFromProperty, value);
            }
        }
        
        /// <summary>
        /// Конец периода блокировки
        /// </summary>
        public System.Nullable<System.DateTime> LockedTo {
            get {
                return (System.Nullable<System.DateTime>)GetValue(LockedToProperty);
            }
            set {
                SetValue(LockedToProperty, value);
            }
        }

        /// <summary>
        /// Период рассылки значимых событий с
        /// </summary>
        public DateTime? StartDate {
            get {
                // DateTime? is shorthand for the Nullable<DateTime> type this property is
                // registered with, so the cast matches.
                return (DateTime?)GetValue(StartDateProperty);
            }
            set {
                SetValue(StartDateProperty, value);
            }
        }
        /// <summary>
        /// Период рассылки значимых событий по
        /// </summary>
        public DateTime? EndDate {
            get {
                return (DateTime?)GetValue(EndDateProperty);
            }
            set {
                SetValue(EndDateProperty, value);
            }
        }
        /// <summary>
        /// Папка делегирования
        /// </summary>
        public FoldersFolder DelegateFolder {
            get {
                return (FoldersFolder)GetValue(DelegateFolderProperty);
            }
            set {
                SetValue(DelegateFolderProperty, value);
            }
        }
        
        /// <summary>
        /// Заместители
        /// </summary>
        public ObjectCollection<StaffDeputy> Deputies {
            get {
                // Returns the collection object held in the store; the setter replaces the whole
                // stored collection rather than its items.
                return (ObjectCollection<StaffDeputy>)GetValue(DeputiesProperty);
            }
            set {
                SetValue(DeputiesProperty, value);
            }
        }
        
        /// <summary>
        /// Падежные представления
        /// </summary>
        public ObjectCollection<StaffNameCase> NameCases {
            get {
                return (ObjectCollection<StaffNameCase>)GetValue(NameCasesProperty);
            }
            set {
                SetValue(NameCasesProperty, value);
            }
        }
        
        /// <summary>
        /// Фотографии
        /// </summary>
        public ObjectCollection<StaffPicture> Pictures {
            get {
                return (ObjectCollection<StaffPicture>)GetValue(PicturesProperty);
            }
            set {
                SetValue(PicturesProperty, value);
            }
        }
        
        /// <summary>
        /// Дополнительные атрибуты сотрудника
        /// </summary>
        public ObjectCollection<StaffChProperty> ChProperties {
            get {
                return (ObjectCollection<StaffChProperty>)GetValue(ChPropertiesProperty);
            }
            set {
                SetValue(ChPropertiesProperty, value);
            }
        }
        
        /// <summary>
        /// Карточка сотрудника
        /// </summary>
        public EmployeeCard CardEmployee {
            get {
                return (EmployeeCard)GetValue(CardEmployeeProperty);
            }
            set {
                SetValue(CardEmployeeProperty, value);
            }
        }
        
        /// <summary>
        /// CardEmployeeKind
        /// </summary>
        public KindsCardKind CardEmployeeKind {
            get {
                return (KindsCardKind)GetValue(CardEmployeeKindProperty);
            }
            set {
                SetValue(CardEmployeeKindProperty, value);
            }
        }
        
        /// <summary>
        /// CardEmployeeKindSpecified
        /// </summary>
        public System.Boolean CardEmployeeKindSpecified {
            get {
                // This flag is stored on its own and is not updated when CardEmployeeKind is
                // assigned.
                return (System.Boolean)GetValue(CardEmployeeKindSpecifiedProperty);
            }
            set {
                SetValue(CardEmployeeKindSpecifiedProperty, value);
            }
        }

        /// <summary>
        /// Обрабатывать через тонкий клиент
        /// </summary>
        public Boolean UseThinClient {
            get {
                return (Boolean)GetValue(UseThinClientProperty);
            }
            set {
                SetValue(UseThinClientProperty, value);
            }
        }

        /// <summary>
        /// Запрашивать пароль для закрытого ключа
        /// </summary>
        public StaffEmployeeKeyContainerPasswordOptions AskForKeyContainerPassword {
            get {
                // The cast unboxes to the options type registered for this property.
                return (StaffEmployeeKeyContainerPasswordOptions)GetValue(AskForKeyContainerPasswordProperty);
            }
            set {
                SetValue(AskForKeyContainerPasswordProperty, value);
            }
        }
        
        /// <summary>
        /// Returns the parent unit of the current employee.
        /// </summary>
        /// <returns>The current object's parent unit.</returns>
        public StaffUnit Unit {
            get {
                // The unit is not a stored property. It is looked up from the object's parent on
                // every read through ObjectHelper.GetParent<StaffUnit>, so it follows where the
                // employee sits in the object hierarchy.
                return ObjectHelper.GetParent<StaffUnit>(this);
            }
        }
        public ObjectBaseSecurity Security {
            get {
                // Read-only wrapper over SecurityProperty; its initial value comes from the
                // registration in the static constructor.
                return (ObjectBaseSecurity)GetValue(SecurityProperty);
            }
        }
        /// <summary>
        /// Фамилия и инициалы: Фамилия И. О.
        /// </summary>
        public string FullName {
            get {
                // Builds "Surname F. M.". For example, LastName "Abc", FirstName "Def" and
                // MiddleName "Ghi" append "Abc", then " D.", then " G.", giving "Abc D. G.".
                StringBuilder sb = new StringBuilder();

                String last = LastName;
                // A null or empty surname leaves the builder empty, and AddNameFirstChar then
                // appends nothing. In that case the result is an empty string even when the first
                // and middle names are set.
                if (!String.IsNullOrEmpty (last)) {
                    sb.Append(last);
                }
                // The first-name initial must come before the middle-name initial. A missing first
                // name is just skipped, so "Abc" with only middle name "Ghi" gives "Abc G.".
                AddNameFirstChar(sb, FirstName);
                AddNameFirstChar(sb, MiddleName);

                // The result is rebuilt on every read and never stored, so it always reflects the
                // current name values.
                return sb.ToString();
            }
        }
        /// <summary>
        /// Фамилия и инициал имени: Фамилия И.
        /// </summary>
        public string ShortName {
            get {
                // Builds "Surname F." and leaves out the middle name entirely.
                StringBuilder sb = new StringBuilder();

                String last = LastName;
                if (!String.IsNullOrEmpty(last)) {
                    sb.Append(last);
                }
                // Unlike FullName, a first name without a surname is not lost. When the builder is
                // empty, the whole first name is appended, so an empty LastName with FirstName
                // "Def" gives "Def".
                if (!String.IsNullOrEmpty(FirstName)) {
                    if (sb.Length > 0) {
                        // The builder is already non-empty here, so AddNameFirstChar always writes
                        // the initial: "Abc" with FirstName "Def" becomes "Abc D.".
                        AddNameFirstChar(sb, FirstName);
                    } else {
                        sb.Append(FirstName);
                    }
                }
                // Returns an empty string only when both the surname and the first name are null
                // or empty.
                return sb.ToString();
            }
        }
        /// <summary>
        /// ОтображаемоеИмя
        /// </summary>
        public string DisplayName {
            get {
                // Prefers the stored display text and falls back to the composed FullName, which
                // can itself be empty when there is no surname.
                string display = DisplayString;
                if (!String.IsNullOrEmpty(display)) return display;

                return FullName;
            }
        }

        /// <summary>
        /// ИмяСотрудника
        /// </summary>
        public string EmplName {
            get {
                // Alias for FullName. Unlike DisplayName, it does not consult DisplayString.
                return FullName;
            }
        }
        /// <summary>
        /// ИмяОтдела
        /// </summary>
        public string DepartmentName {
            get {
                // Resolves the parent unit on every call and reads its Name. Unlike PositionName
                // there is no null check, so it needs the employee to have a StaffUnit parent.
                return Unit.Name;
            }
        }

        /// <summary>
        /// ИмяДолжности
        /// </summary>
        public string PositionName {
            get {
                // Position is read through GetValue twice, once for the test and once for the
                // name; an unset position gives an empty string rather than null.
                if (Position != null) return Position.Name;
                return string.Empty;
            }
        }

        /// <summary>
        /// КраткоеИмяДолжности
        /// </summary>
        public string ShortPositionName {
            get {
                // Same pattern as PositionName, but it returns the position's short name.
                if (Position != null) return Position.ShortName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Возвращает отображаемое имя сотрудника
        /// </summary>
        public override string ToString() {
            // Returns the same text as DisplayName, so it falls back to FullName when
            // DisplayString is empty and can return an empty string.
            return DisplayName;
        }
        /// <summary>
        /// Проверяет, доступна ли информация о сотруднике
        /// </summary>
        /// <param name="useNotAvailable">Учитывать временную недоступность</param>
        /// <param name="useNotSearchable">Учитывать недоступность</param>
        /// <returns>true - доступна, false - недоступна</returns>
        public bool IsAvailable (bool useNotAvailable, bool useNotSearchable) {
            // Starts as true and is returned unchanged when neither check is requested, so
            // IsAvailable(false, false) is always true.
            bool result = true;
            // The checks are exclusive. When useNotAvailable is true, only NotAvailable decides
            // and NotSearchable is ignored, so IsAvailable(true, true) with NotAvailable false and
            // NotSearchable true returns true.
            if (useNotAvailable) {
                //Если считать что временная недоступность актуальна, смотрим ее,
                return (!NotAvailable);
            } else if (useNotSearchable) {
                //недоступность для показа в ГАЛ
                return (!NotSearchable);
            }
            // Reached only when both arguments are false.
            return result;
        }

        /// <summary>
        /// Appends " X.", where X is the first character of the name, so "Def" adds " D.". It
        /// writes only when the builder already holds text, so a result never begins with an
        /// initial.
        /// </summary>
        private static void AddNameFirstChar(System.Text.StringBuilder stringBuilder, string name) {
            // пустое не добавляем
            if (String.IsNullOrEmpty(name)) {
                // Null or empty names are skipped, which also keeps Substring(0, 1) from running
                // on an empty string.
                return;
            }
            // An empty builder gets nothing. Callers that want a name without a surname must
            // append it themselves, as ShortName does with the first name.
            if (stringBuilder.Length > 0) {
                stringBuilder.Append(SYMBOL_SPACE);
                // Only one character is taken whatever the name's length, and a one-character name
                // is used whole.
                stringBuilder.Append(name.Substring(0, 1)).Append(SYMBOL_DOT);
            } 
        }
    }
}
