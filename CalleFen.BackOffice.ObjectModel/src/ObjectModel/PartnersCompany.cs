/*
 * Describes a counterparty organisation as a platform-managed object whose values live in the
 * ObjectBase property store, not in C# fields. Each value is reached through an ObjectProperty key
 * that the static constructor registers once per type, with a storage name, a value type and the
 * owning type. Each public property is a thin typed wrapper: its getter casts the result of
 * GetValue and its setter calls SetValue with the matching key, so the key, the registered type
 * and the cast must agree. Child lists such as employees, addresses, contacts and bank accounts
 * are ObjectCollection values under their own keys. ParentCompany and Address are computed on each
 * read and store nothing.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using System;
    using System.Linq;

	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	/// <summary>
	/// Организация-контрагент
	/// </summary>
	public class PartnersCompany : ObjectBase
	{
		/// <summary>
		/// Keys into the property store, one per stored value. The static constructor assigns each
		/// of them, so all are set before any code can use them through this class.
		/// </summary>
		public static ObjectProperty NameProperty;
		public static ObjectProperty TypeProperty;
		public static ObjectProperty ManagerProperty;
		public static ObjectProperty ContactPersonProperty;
		public static ObjectProperty PhoneProperty;
		public static ObjectProperty FaxProperty;
		public static ObjectProperty EmailProperty;
		public static ObjectProperty TelexProperty;
		public static ObjectProperty AccountProperty;
		public static ObjectProperty CorrespondentAccountProperty;
		public static ObjectProperty BankNameProperty;
		public static ObjectProperty BIKProperty;
		public static ObjectProperty INNProperty;
		public static ObjectProperty KPPProperty;
		public static ObjectProperty OKPOProperty;
		public static ObjectProperty OKONHProperty;
		public static ObjectProperty CommentsProperty;
		public static ObjectProperty IsVendorProperty;
		public static ObjectProperty IsClientProperty;
		public static ObjectProperty FullNameProperty;
		public static ObjectProperty SyncTagProperty;
		public static ObjectProperty NotAvailableProperty;
		public static ObjectProperty ChiefAccountantProperty;
		public static ObjectProperty OrgTypeProperty;
		public static ObjectProperty URLProperty;
		public static ObjectProperty EmployeesProperty;
		public static ObjectProperty EmployeesFormatProperty;
		public static ObjectProperty CompaniesProperty;
		public static ObjectProperty AddressesProperty;
		public static ObjectProperty ContactsProperty;
		public static ObjectProperty CodesProperty;
		public static ObjectProperty BankAccountsProperty;
		public static ObjectProperty EmplViewFieldsProperty;
		public static ObjectProperty DepViewFieldsProperty;
		public static ObjectProperty PropertiesProperty;
		public static ObjectProperty TabSectionsProperty;
		public static ObjectProperty DepartmentProperty;
		public static ObjectProperty KindProperty;
		public static ObjectProperty KindSpecifiedProperty;
		public static ObjectProperty EmployeeKindProperty;
		public static ObjectProperty EmployeeKindSpecifiedProperty;
        public static ObjectProperty SecurityProperty;

		/// <summary>
		/// Runs once per type, before the first instance is created or any static member is used.
		/// Each Register call pairs a storage name with the value type that the matching getter
		/// casts to. If the type registered here and the cast in the wrapper differ, the mismatch
		/// shows up only on read, as an InvalidCastException. The string passed in, not the C#
		/// field name, is the name that gets registered.
		/// </summary>
		static PartnersCompany()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(PartnersCompany));
			TypeProperty = ObjectProperty.Register("Type", typeof(PartnersCompanyType), typeof(PartnersCompany));
			ManagerProperty = ObjectProperty.Register("Manager", typeof(PartnersEmployee), typeof(PartnersCompany));
			ContactPersonProperty = ObjectProperty.Register("ContactPerson", typeof(PartnersEmployee), typeof(PartnersCompany));
			PhoneProperty = ObjectProperty.Register("Phone", typeof(string), typeof(PartnersCompany));
			FaxProperty = ObjectProperty.Register("Fax", typeof(string), typeof(PartnersCompany));
			EmailProperty = ObjectProperty.Register("Email", typeof(string), typeof(PartnersCompany));
			TelexProperty = ObjectProperty.Register("Telex", typeof(string), typeof(PartnersCompany));
			AccountProperty = ObjectProperty.Register("Account", typeof(string), typeof(PartnersCompany));
			CorrespondentAccountProperty = ObjectProperty.Register("CorrespondentAccount", typeof(string), typeof(PartnersCompany));
			BankNameProperty = ObjectProperty.Register("BankName", typeof(string), typeof(PartnersCompany));
			BIKProperty = ObjectProperty.Register("BIK", typeof(string), typeof(PartnersCompany));
			INNProperty = ObjectProperty.Register("INN", typeof(string), typeof(PartnersCompany));
			KPPProperty = ObjectProperty.Register("KPP", typeof(string), typeof(PartnersCompany));
			OKPOProperty = ObjectProperty.Register("OKPO", typeof(string), typeof(PartnersCompany));
			OKONHProperty = ObjectProperty.Register("OKONH", typeof(string), typeof(PartnersCompany));
			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(PartnersCompany));
			IsVendorProperty = ObjectProperty.Register("IsVendor", typeof(bool), typeof(PartnersCompany));
			IsClientProperty = ObjectProperty.Register("IsClient", typeof(bool), typeof(PartnersCompany));
			FullNameProperty = ObjectProperty.Register("FullName", typeof(string), typeof(PartnersCompany));
			SyncTagProperty = ObjectProperty.Register("SyncTag", typeof(string), typeof(PartnersCompany));
			NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(bool), typeof(PartnersCompany));
			ChiefAccountantProperty = ObjectProperty.Register("ChiefAccountant", typeof(PartnersEmployee), typeof(PartnersCompany));
			OrgTypeProperty = ObjectProperty.Register("OrgType", typeof(PartnersOrgType), typeof(PartnersCompany));
			URLProperty = ObjectProperty.Register("URL", typeof(string), typeof(PartnersCompany));
			// Collection-valued properties are registered with their ObjectCollection<T> type, so
			// the element type is fixed here, per key.
			EmployeesProperty = ObjectProperty.Register("Employees", typeof(ObjectCollection<PartnersEmployee>), typeof(PartnersCompany));
			EmployeesFormatProperty = ObjectProperty.Register("EmployeesFormat", typeof(ObjectCollection<PartnersEmployeesFormat>), typeof(PartnersCompany));
			CompaniesProperty = ObjectProperty.Register("Companies", typeof(ObjectCollection<PartnersCompany>), typeof(PartnersCompany));
			AddressesProperty = ObjectProperty.Register("Addresses", typeof(ObjectCollection<PartnersAddresse>), typeof(PartnersCompany));
			ContactsProperty = ObjectProperty.Register("Contacts", typeof(ObjectCollection<PartnersContact>), typeof(PartnersCompany));
			CodesProperty = ObjectProperty.Register("Codes", typeof(ObjectCollection<PartnersCode>), typeof(PartnersCompany));
			BankAccountsProperty = ObjectProperty.Register("BankAccounts", typeof(ObjectCollection<PartnersBankAccount>), typeof(PartnersCompany));
			EmplViewFieldsProperty = ObjectProperty.Register("EmplViewFields", typeof(ObjectCollection<PartnersEmplViewField>), typeof(PartnersCompany));
			DepViewFieldsProperty = ObjectProperty.Register("DepViewFields", typeof(ObjectCollection<PartnersDepViewField>), typeof(PartnersCompany));
			PropertiesProperty = ObjectProperty.Register("Properties", typeof(ObjectCollection<PartnersProperty>), typeof(PartnersCompany));
			TabSectionsProperty = ObjectProperty.Register("TabSections", typeof(ObjectCollection<PartnersTabSection>), typeof(PartnersCompany));
			// Registered under the name CardDepartment rather than Department, which matches the
			// CardDepartment wrapper below and not this field's own name.
			DepartmentProperty = ObjectProperty.Register("CardDepartment", typeof(PartnersDepartmentCard), typeof(PartnersCompany));
			KindProperty = ObjectProperty.Register("Kind", typeof(KindsCardKind), typeof(PartnersCompany));
			KindSpecifiedProperty = ObjectProperty.Register("KindSpecified", typeof(bool), typeof(PartnersCompany));
			EmployeeKindProperty = ObjectProperty.Register("EmployeeKind", typeof(KindsCardKind), typeof(PartnersCompany));
			EmployeeKindSpecifiedProperty = ObjectProperty.Register("EmployeeKindSpecified", typeof(bool), typeof(PartnersCompany));
			// This is the only registration that passes options and a default value. The default
			// comes from ObjectBaseSecurity.GetDefaultValue for department-level access control;
			// the other registrations give no default.
			SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(PartnersCompany), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.Department));
		}

		/// <summary>
		/// Both constructors are internal, so instances can only be created from within this
		/// assembly.
		/// </summary>
		internal PartnersCompany() {}
		
		/// <summary>
		/// Hands the initialisation data straight to ObjectBase; nothing specific to this type is
		/// set here.
		/// </summary>
		internal PartnersCompany( ObjectInitializationData data ) : base( data ) 
		{
		}

		/// <summary>
		/// Наименование организации (краткое)
		/// </summary>
		public string Name
		{
			// The string cast passes a null value through unchanged, so callers should expect null
			// as well as text.
			get { return ( string )GetValue( NameProperty ); }
			set { SetValue( NameProperty, value ); }
		}

		/// <summary>
		/// Тип организации
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersCompanyType Type
		{
			// Type and OrgType are separate stored values of different types, PartnersCompanyType
			// and PartnersOrgType, even though both carry the same description; setting one does
			// not touch the other.
			get { return ( CalleFen.BackOffice.ObjectModel.PartnersCompanyType )GetValue( TypeProperty ); }
			set { SetValue( TypeProperty, value ); }
		}

		/// <summary>
		/// Руководитель
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersEmployee Manager
		{
			// Manager holds a PartnersEmployee reference. Nothing in this class checks that the
			// employee is also in Employees; the same holds for ContactPerson and ChiefAccountant.
			get { return ( CalleFen.BackOffice.ObjectModel.PartnersEmployee )GetValue( ManagerProperty ); }
			set { SetValue( ManagerProperty, value ); }
		}

		/// <summary>
		/// Основное контактное лицо
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersEmployee ContactPerson
		{
			get { return ( CalleFen.BackOffice.ObjectModel.PartnersEmployee )GetValue( ContactPersonProperty ); }
			set { SetValue( ContactPersonProperty, value ); }
		}

		/// <summary>
		/// Телефон основного контакта
		/// </summary>
		public string Phone
		{
			get { return ( string )GetValue( PhoneProperty ); }
			set { SetValue( PhoneProperty, value ); }
		}

		/// <summary>
		/// Факс
		/// </summary>
		public string Fax
		{
			get { return ( string )GetValue( FaxProperty ); }
			set { SetValue( FaxProperty, value ); }
		}

		/// <summary>
		/// E-mail
		/// </summary>
		public string Email
		{
			get { return ( string )GetValue( EmailProperty ); }
			set { SetValue( EmailProperty, value ); }
		}

		/// <summary>
		/// Телекс
		/// </summary>
		public string Telex
		{
			get { return ( string )GetValue( TelexProperty ); }
			set { SetValue( TelexProperty, value ); }
		}

		/// <summary>
		/// Расчетный счет
		/// </summary>
		public string Account
		{
			// Account, CorrespondentAccount, BankName and BIK store one bank's details as plain
			// strings. They are separate from the BankAccounts collection and are not kept in step
			// with it here.
			get { return ( string )GetValue( AccountProperty ); }
			set { SetValue( AccountProperty, value ); }
		}

		/// <summary>
		/// Корреспондентский счет
		/// </summary>
		public string CorrespondentAccount
		{
			get { return ( string )GetValue( CorrespondentAccountProperty ); }
			set { SetValue( CorrespondentAccountProperty, value ); }
		}

		/// <summary>
		/// Наименование банка
		/// </summary>
		public string BankName
		{
			get { return ( string )GetValue( BankNameProperty ); }
			set { SetValue( BankNameProperty, value ); }
		}

		/// <summary>
		/// БИК
		/// </summary>
		public string BIK
		{
			get { return ( string )GetValue( BIKProperty ); }
			set { SetValue( BIKProperty, value ); }
		}

		/// <summary>
		/// ИНН организации
		/// </summary>
		public string INN
		{
			// INN, KPP, OKPO and OKONH are stored as unvalidated strings; nothing here checks
			// their length or format.
			get { return ( string )GetValue( INNProperty ); }
			set { SetValue( INNProperty, value ); }
		}

		/// <summary>
		/// КПП организации
		/// </summary>
		public string KPP
		{
			get { return ( string )GetValue( KPPProperty ); }
			set { SetValue( KPPProperty, value ); }
		}

		/// <summary>
		/// ОКПО
		/// </summary>
		public string OKPO
		{
			get { return ( string )GetValue( OKPOProperty ); }
			set { SetValue( OKPOProperty, value ); }
		}

		/// <summary>
		/// ОКОНХ
		/// </summary>
		public string OKONH
		{
			get { return ( string )GetValue( OKONHProperty ); }
			set { SetValue( OKONHProperty, value ); }
		}

		/// <summary>
		/// Комментарии
		/// </summary>
		public string Comments
		{
			get { return ( string )GetValue( CommentsProperty ); }
			set { SetValue( CommentsProperty, value ); }
		}

		/// <summary>
		/// Счет Поставщика
		/// </summary>
		public bool IsVendor
		{
			// The bool cast unboxes, so GetValue must return a boxed bool for this key. A null
			// result would throw a NullReferenceException; the same rule applies to every bool
			// wrapper in this class.
			get { return ( bool )GetValue( IsVendorProperty ); }
			set { SetValue( IsVendorProperty, value ); }
		}

		/// <summary>
		/// Счет заказчика
		/// </summary>
		public bool IsClient
		{
			// IsVendor and IsClient are independent flags, so an organisation can be marked as
			// both, or as neither.
			get { return ( bool )GetValue( IsClientProperty ); }
			set { SetValue( IsClientProperty, value ); }
		}

		/// <summary>
		/// Полное юридическое наименование
		/// </summary>
		public string FullName
		{
			get { return ( string )GetValue( FullNameProperty ); }
			set { SetValue( FullNameProperty, value ); }
		}

		/// <summary>
		/// Код организации из внешней системы. Используется для заполнения из внешних систем
		/// </summary>
		public string SyncTag
		{
			// SyncTag is held as a plain string, with no uniqueness check in this class.
			get { return ( string )GetValue( SyncTagProperty ); }
			set { SetValue( SyncTagProperty, value ); }
		}

		/// <summary>
		/// Выбытие
		/// </summary>
		public bool NotAvailable
		{
			// NotAvailable is only a stored flag. Nothing in this class filters unavailable
			// organisations out of Companies or any other list.
			get { return ( bool )GetValue( NotAvailableProperty ); }
			set { SetValue( NotAvailableProperty, value ); }
		}

		/// <summary>
		/// Главный бухгалтер
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersEmployee ChiefAccountant
		{
			get { return ( CalleFen.BackOffice.ObjectModel.PartnersEmployee )GetValue( ChiefAccountantProperty ); }
			set { SetValue( ChiefAccountantProperty, value ); }
		}

		/// <summary>
		/// Тип организации
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersOrgType OrgType
		{
			get { return ( CalleFen.BackOffice.ObjectModel.PartnersOrgType )GetValue( OrgTypeProperty ); }
			set { SetValue( OrgTypeProperty, value ); }
		}

		/// <summary>
		/// URL
		/// </summary>
		public string URL
		{
			get { return ( string )GetValue( URLProperty ); }
			set { SetValue( URLProperty, value ); }
		}

		/// <summary>
		/// Формат номера абонента
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersEmployeesFormat> EmployeesFormat
		{
			// Collection setters replace the whole collection stored under the key. Changing items
			// instead goes through the instance the getter returns.
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersEmployeesFormat> )GetValue( EmployeesFormatProperty ); }
			set { SetValue( EmployeesFormatProperty, value ); }
		}

		/// <summary>
		/// Сотрудники
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersEmployee> Employees
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersEmployee> )GetValue( EmployeesProperty ); }
			set { SetValue( EmployeesProperty, value ); }
		}

		/// <summary>
		/// Связанные организации
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersCompany> Companies
		{
			// Companies has only a getter, so the list of related organisations can be changed
			// through the returned collection but never reassigned.
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersCompany> )GetValue( CompaniesProperty ); }
		}

		/// <summary>
		/// Адреса
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersAddresse> Addresses
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersAddresse> )GetValue( AddressesProperty ); }
			set { SetValue( AddressesProperty, value ); }
		}

		/// <summary>
		/// Контакты
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersContact> Contacts
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersContact> )GetValue( ContactsProperty ); }
			set { SetValue( ContactsProperty, value ); }
		}

		/// <summary>
		/// Коды организации
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersCode> Codes
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersCode> )GetValue( CodesProperty ); }
			set { SetValue( CodesProperty, value ); }
		}

		/// <summary>
		/// Банковские счета
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersBankAccount> BankAccounts
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersBankAccount> )GetValue( BankAccountsProperty ); }
			set { SetValue( BankAccountsProperty, value ); }
		}

		/// <summary>
		/// Поля для отображения в Профиле сотрудника
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersEmplViewField> EmplViewFields
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersEmplViewField> )GetValue( EmplViewFieldsProperty ); }
			set { SetValue( EmplViewFieldsProperty, value ); }
		}

		/// <summary>
		/// Поля для отображения в Профиле организации
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersDepViewField> DepViewFields
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersDepViewField> )GetValue( DepViewFieldsProperty ); }
			set { SetValue( DepViewFieldsProperty, value ); }
		}

		/// <summary>
		/// Свойства
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersProperty> Properties
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersProperty> )GetValue( PropertiesProperty ); }
			set { SetValue( PropertiesProperty, value ); }
		}

		/// <summary>
		/// Секции карточки
		/// </summary>
		public ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersTabSection> TabSections
		{
			get { return ( ObjectCollection<CalleFen.BackOffice.ObjectModel.PartnersTabSection> )GetValue( TabSectionsProperty ); }
			set { SetValue( TabSectionsProperty, value ); }
		}


		/// <summary>
		/// The parent of current object in object hierarchy. Null if parent is not defined.
		/// </summary>
		public CalleFen.BackOffice.ObjectModel.PartnersCompany ParentCompany
		{
			// Looked up through ObjectHelper.GetParent on each read and stored under no key. This
			// is the hierarchy parent, which is separate from the Companies list.
			get { return ObjectHelper.GetParent<CalleFen.BackOffice.ObjectModel.PartnersCompany>( this ); }
		}

		/// <summary>
		/// Cardlib parent Department object
		/// </summary>
		public PartnersDepartmentCard CardDepartment
		{
			// Reads and writes the key registered as CardDepartment.
			get { return (PartnersDepartmentCard)GetValue( DepartmentProperty ); }
			set { SetValue( DepartmentProperty, value ); }
		}
		
		/// <summary>
		/// Вид карточки
		/// </summary>
		public KindsCardKind Kind
		{
			get { return (KindsCardKind)GetValue( KindProperty ); }
			set { SetValue( KindProperty, value ); }
		}

		/// <summary>
		/// KindSpecified is stored independently of Kind. Setting Kind here does not change it, so
		/// callers that rely on it must set it themselves.
		/// </summary>
		public bool KindSpecified
		{
			get { return (bool)GetValue( KindSpecifiedProperty ); }
			set { SetValue( KindSpecifiedProperty, value ); }
		}

		/// <summary>
		/// Вид карточки сотрудника
		/// </summary>
		public KindsCardKind EmployeeKind
		{
			get { return (KindsCardKind)GetValue( EmployeeKindProperty ); }
			set { SetValue( EmployeeKindProperty, value ); }
		}

		/// <summary>
		/// Same pairing as KindSpecified: this flag is stored apart from EmployeeKind and is not
		/// updated when EmployeeKind is set.
		/// </summary>
		public bool EmployeeKindSpecified
		{
			get { return (bool)GetValue( EmployeeKindSpecifiedProperty ); }
			set { SetValue( EmployeeKindSpecifiedProperty, value ); }
		}

        /// <summary>
        /// Read-only wrapper. Unless a value has been stored, what it returns rests on the
        /// department-level default given at registration.
        /// </summary>
        public ObjectBaseSecurity Security
        {
            get
            {
                return (ObjectBaseSecurity) GetValue( SecurityProperty );
            }
        }

        /// <summary>
        /// A derived value, recomputed on each read from Addresses; it is not stored under any key.
        /// </summary>
        public string Address
        {
            get
            {
                // FirstOrDefault takes the first match in collection order. For example, with
                // addresses of types X, ContactAddress and ContactAddress, the second address is
                // used and the third is ignored. Addresses must not be null, because LINQ throws
                // on a null source.
                var primary = Addresses.FirstOrDefault(address => address.AddressType == PartnersAddresseAddressType.ContactAddress);
                // With no ContactAddress entry the result is an empty string, never null.
                // Otherwise the text is whatever PartnersAddresse.ToString produces.
                return primary != null ? primary.ToString() : string.Empty;
            }
        }
    }
}
