using System;
using System.Collections.Generic;
using System.Linq;

using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel;
using StaffCard = CalleFen.BackOffice.ObjectModel.DepartmentCard;


namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Операционное подразделение.
	/// </summary>
	public class StaffUnit : ObjectBase
	{
		#region Dependency properties

		/// <summary>
		/// Свойство. Наименование.
		/// </summary>
		public static ObjectProperty NameProperty;

		/// <summary>
		/// Свойство. Тип.
		/// </summary>
		public static ObjectProperty TypeProperty;

		/// <summary>
		/// Свойство. Руководитель.
		/// </summary>
		public static ObjectProperty ManagerProperty;

		/// <summary>
		/// Свойство. Контактное лицо.
		/// </summary>
		public static ObjectProperty ContactPersonProperty;

		/// <summary>
		/// Свойство. Телефон.
		/// </summary>
		public static ObjectProperty PhoneProperty;

		/// <summary>
		/// Свойство. Факс.
		/// </summary>
		public static ObjectProperty FaxProperty;

		/// <summary>
		/// Свойство. Email.
		/// </summary>
		public static ObjectProperty EmailProperty;

		/// <summary>
		/// Свойство. Телекс.
		/// </summary>
		public static ObjectProperty TelexProperty;

		/// <summary>
		/// Свойство. Расчетный счет.
		/// </summary>
		public static ObjectProperty AccountProperty;

		/// <summary>
		/// Свойство. Корреспондентский счёт.
		/// </summary>
		public static ObjectProperty CorrespondentAccountProperty;

		/// <summary>
		/// Свойство. Наименование банка.
		/// </summary>
		public static ObjectProperty BankNameProperty;

		/// <summary>
		/// Свойство. БИК.
		/// </summary>
		public static ObjectProperty BIKProperty;

		/// <summary>
		/// Свойство. ИНН.
		/// </summary>
		public static ObjectProperty INNProperty;

		/// <summary>
		/// Свойство. КПП.
		/// </summary>
		public static ObjectProperty KPPProperty;

		/// <summary>
		/// Свойство. ОКПО.
		/// </summary>
		public static ObjectProperty OKPOProperty;

		/// <summary>
		/// Свойство. ОКОНХ.
		/// </summary>
		public static ObjectProperty OKONHProperty;

		/// <summary>
		/// Свойство. Корневая папка.
		/// </summary>
		public static ObjectProperty RootFolderProperty;

		/// <summary>
		/// Свойство. Папка с задачами сотрудника.
		/// </summary>
		public static ObjectProperty TaskFolderProperty;

		/// <summary>
		/// Свойство. Папка для входящих документов.
		/// </summary>
		public static ObjectProperty IncomingFolderProperty;

		/// <summary>
		/// Свойство. Папка для исходящих документов.
		/// </summary>
		public static ObjectProperty OutgoingFolderProperty;

		/// <summary>
		/// Свойство. Папка для резолюций.
		/// </summary>
		public static ObjectProperty ResolutionFolderProperty;

		/// <summary>
		/// Свойство. Папка для шаблонов.
		/// </summary>
		public static ObjectProperty TemplateFolderProperty;

		/// <summary>
		/// Свойство. Примечание.
		/// </summary>
		public static ObjectProperty CommentsProperty;

		/// <summary>
		/// Свойство. Календарь.
		/// </summary>
		public static ObjectProperty CalendarIDProperty;

		/// <summary>
		/// Свойство. Полное наименование.
		/// </summary>
		public static ObjectProperty FullNameProperty;

		/// <summary>
		/// Свойство. Признак для синхронизации.
		/// </summary>
		public static ObjectProperty SyncTagProperty;

		/// <summary>
		/// Свойство. Недоступно на текущий момент.
		/// </summary>
		public static ObjectProperty NotAvailableProperty;

		/// <summary>
		/// Свойство. Путь в Active Directory.
		/// </summary>
		public static ObjectProperty ADsPathProperty;

		/// <summary>
		/// Свойство. Класс и метка объекта Active Directory.
		/// </summary>
		public static ObjectProperty ADsIDProperty;

		/// <summary>
		/// Свойство. Признак "Не синхронизировать с Active Directory".
		/// </summary>
		public static ObjectProperty ADsNotSynchronizeProperty;

		/// <summary>
		/// Свойство. Код.
		/// </summary>
		public static ObjectProperty CodeProperty;

		/// <summary>
		/// Свойство. Сотрудники.
		/// </summary>
		public static ObjectProperty EmployeesProperty;

		/// <summary>
		/// Свойство. Адреса.
		/// </summary>
		public static ObjectProperty AddressesProperty;

		/// <summary>
		/// Свойство. Форматы для списка сотрудников.
		/// </summary>
		public static ObjectProperty EmployeesFormatProperty;

		/// <summary>
		/// Свойство. Соответствия полей карточки подразделения и полей представления подразделения.
		/// </summary>
		public static ObjectProperty EmplViewFieldsProperty;

		/// <summary>
		/// Свойство. Соответствия полей карточки подразделения и полей представления подразделений.
		/// </summary>
		public static ObjectProperty DepViewFieldsProperty;

		/// <summary>
		/// Свойство. Дополнительные поля.
		/// </summary>
		public static ObjectProperty PropertiesProperty;

		/// <summary>
		/// Свойство. Вкладки.
		/// </summary>
		public static ObjectProperty TabSectionsProperty;

		/// <summary>
		/// Свойство. Подчиненные подразделения.
		/// </summary>
		public static ObjectProperty UnitsProperty;

		/// <summary>
		/// Свойство. Тип папки для личных карточек.
		/// </summary>
		public static ObjectProperty PersonalFolderTypeProperty;

		/// <summary>
		/// Layout for the unit card used as the default.
		/// </summary>
		public static ObjectProperty DefaultUnitLayoutProperty;

		/// <summary>
		/// Time stamp for DefaultUnitLayout; null when none is stored.
		/// </summary>
		public static ObjectProperty DefaultUnitLayoutTimestampProperty;

		/// <summary>
		/// Layout for the unit card set on this unit.
		/// </summary>
		public static ObjectProperty UnitLayoutProperty;

		/// <summary>
		/// Time stamp for UnitLayout; null when none is stored.
		/// </summary>
		public static ObjectProperty UnitLayoutTimestampProperty;

		/// <summary>
		/// Layout for the employee card used as the default.
		/// </summary>
		public static ObjectProperty DefaultEmployeeLayoutProperty;

		/// <summary>
		/// Time stamp for DefaultEmployeeLayout; null when none is stored.
		/// </summary>
		public static ObjectProperty DefaultEmployeeLayoutTimestampProperty;

		/// <summary>
		/// Layout for the employee card set on this unit.
		/// </summary>
		public static ObjectProperty EmployeeLayoutProperty;

		/// <summary>
		/// Time stamp for EmployeeLayout; null when none is stored.
		/// </summary>
		public static ObjectProperty EmployeeLayoutTimestampProperty;

		/// <summary>
		/// Свойство. Ссылка на карточку соответствующего подразделения.
		/// </summary>
		public static ObjectProperty DepartmentProperty;

		/// <summary>
		/// Свойство. Вид - подразделение.
		/// </summary>
		public static ObjectProperty KindProperty;

		/// <summary>
		/// Свойство. Вид - флаг: подразделение указано?.
		/// </summary>
		public static ObjectProperty KindSpecifiedProperty;

		/// <summary>
		/// Свойство. Вид - сотрудник.
		/// </summary>
		public static ObjectProperty EmployeeKindProperty;

		/// <summary>
		/// Свойство. Вид - флаг: сотрудник указан?.
		/// </summary>
		public static ObjectProperty EmployeeKindSpecifiedProperty;

		/// <summary>
		/// Свойство. Разрешения на объект.
		/// </summary>
		public static ObjectProperty SecurityProperty;

		/// <summary>
		/// Registers every property of the unit once per type, before any instance can read or
		/// write a value; each public field must be assigned here or GetValue and SetValue would
		/// receive a null key.
		/// </summary>
		static StaffUnit()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StaffUnit));
			TypeProperty = ObjectProperty.Register("Type", typeof(StaffUnitType), typeof(StaffUnit));
			ManagerProperty = ObjectProperty.Register("Manager", typeof(StaffEmployee), typeof(StaffUnit));
			ContactPersonProperty = ObjectProperty.Register("ContactPerson", typeof(StaffEmployee), typeof(StaffUnit));
			PhoneProperty = ObjectProperty.Register("Phone", typeof(string), typeof(StaffUnit));
			FaxProperty = ObjectProperty.Register("Fax", typeof(string), typeof(StaffUnit));
			EmailProperty = ObjectProperty.Register("Email", typeof(string), typeof(StaffUnit));
			TelexProperty = ObjectProperty.Register("Telex", typeof(string), typeof(StaffUnit));
			AccountProperty = ObjectProperty.Register("Account", typeof(string), typeof(StaffUnit));
			CorrespondentAccountProperty = ObjectProperty.Register("CorrespondentAccount", typeof(string), typeof(StaffUnit));
			BankNameProperty = ObjectProperty.Register("BankName", typeof(string), typeof(StaffUnit));
			BIKProperty = ObjectProperty.Register("BIK", typeof(string), typeof(StaffUnit));
			INNProperty = ObjectProperty.Register("INN", typeof(string), typeof(StaffUnit));
			KPPProperty = ObjectProperty.Register("KPP", typeof(string), typeof(StaffUnit));
			OKPOProperty = ObjectProperty.Register("OKPO", typeof(string), typeof(StaffUnit));
			OKONHProperty = ObjectProperty.Register("OKONH", typeof(string), typeof(StaffUnit));
			RootFolderProperty = ObjectProperty.Register("RootFolder", typeof(FoldersFolder), typeof(StaffUnit));
			TaskFolderProperty = ObjectProperty.Register("TaskFolder", typeof(FoldersFolder), typeof(StaffUnit));
			IncomingFolderProperty = ObjectProperty.Register("IncomingFolder", typeof(FoldersFolder), typeof(StaffUnit));
			OutgoingFolderProperty = ObjectProperty.Register("OutgoingFolder", typeof(FoldersFolder), typeof(StaffUnit));
			ResolutionFolderProperty = ObjectProperty.Register("ResolutionFolder", typeof(FoldersFolder), typeof(StaffUnit));
			TemplateFolderProperty = ObjectProperty.Register("TemplateFolder", typeof(FoldersFolder), typeof(StaffUnit));
			CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(StaffUnit));
			// CalendarID is a plain Guid, so an unset calendar cannot be told apart from a stored
			// Guid value by null.
			CalendarIDProperty = ObjectProperty.Register("CalendarID", typeof(Guid), typeof(StaffUnit));
			FullNameProperty = ObjectProperty.Register("FullName", typeof(string), typeof(StaffUnit));
			SyncTagProperty = ObjectProperty.Register("SyncTag", typeof(string), typeof(StaffUnit));
			NotAvailableProperty = ObjectProperty.Register("NotAvailable", typeof(bool), typeof(StaffUnit));
			ADsPathProperty = ObjectProperty.Register("ADsPath", typeof(string), typeof(StaffUnit));
			ADsIDProperty = ObjectProperty.Register("ADsID", typeof(string), typeof(StaffUnit));
			ADsNotSynchronizeProperty = ObjectProperty.Register("ADsNotSynchronize", typeof(bool), typeof(StaffUnit));
			CodeProperty = ObjectProperty.Register("Code", typeof(string), typeof(StaffUnit));
			EmployeesProperty = ObjectProperty.Register("Employees", typeof(ObjectCollection<StaffEmployee>), typeof(StaffUnit));
			AddressesProperty = ObjectProperty.Register("Addresses", typeof(ObjectCollection<StaffAddresse>), typeof(StaffUnit));
			EmployeesFormatProperty = ObjectProperty.Register("EmployeesFormat", typeof(ObjectCollection<StaffEmployeesFormat>), typeof(StaffUnit));
			EmplViewFieldsProperty = ObjectProperty.Register("EmplViewFields", typeof(ObjectCollection<StaffEmplViewField>), typeof(StaffUnit));
			DepViewFieldsProperty = ObjectProperty.Register("DepViewFields", typeof(ObjectCollection<StaffDepViewField>), typeof(StaffUnit));
			PropertiesProperty = ObjectProperty.Register("Properties", typeof(ObjectCollection<StaffProperty>), typeof(StaffUnit));
			TabSectionsProperty = ObjectProperty.Register("TabSections", typeof(ObjectCollection<StaffTabSection>), typeof(StaffUnit));
			UnitsProperty = ObjectProperty.Register("Units", typeof(ObjectCollection<StaffUnit>), typeof(StaffUnit));
			// Nullable Guid, so "no folder type chosen" is kept apart from a Guid value.
			PersonalFolderTypeProperty = ObjectProperty.Register("PersonalFolderType", typeof(Guid?), typeof(StaffUnit));
			DefaultUnitLayoutProperty = ObjectProperty.Register("DefaultUnitLayout", typeof(string), typeof(StaffUnit));
			// Each layout timestamp is nullable and is registered next to its layout string; the
			// four pairs are default and own layouts for units and for employees.
			DefaultUnitLayoutTimestampProperty = ObjectProperty.Register("DefaultUnitLayoutTimestamp", typeof(DateTime?), typeof(StaffUnit));
			UnitLayoutProperty = ObjectProperty.Register("UnitLayout", typeof(string), typeof(StaffUnit));
			UnitLayoutTimestampProperty = ObjectProperty.Register("UnitLayoutTimestamp", typeof(DateTime?), typeof(StaffUnit));
			DefaultEmployeeLayoutProperty = ObjectProperty.Register("DefaultEmployeeLayout", typeof(string), typeof(StaffUnit));
			DefaultEmployeeLayoutTimestampProperty = ObjectProperty.Register("DefaultEmployeeLayoutTimestamp", typeof(DateTime?), typeof(StaffUnit));
			EmployeeLayoutProperty = ObjectProperty.Register("EmployeeLayout", typeof(string), typeof(StaffUnit));
			EmployeeLayoutTimestampProperty = ObjectProperty.Register("EmployeeLayoutTimestamp", typeof(DateTime?), typeof(StaffUnit));
			// The property is registered under the name "CardDepartment", not "Department", so
			// anything that looks it up by name must use "CardDepartment" even though the field is
			// DepartmentProperty.
			DepartmentProperty = ObjectProperty.Register("CardDepartment", typeof(StaffCard), typeof(StaffUnit));
			KindProperty = ObjectProperty.Register("Kind", typeof(KindsCardKind), typeof(StaffUnit));
			// KindSpecified and EmployeeKindSpecified are stored as separate flags next to Kind
			// and EmployeeKind, so whether a kind is set is read from the flag rather than from
			// the kind value itself.
			KindSpecifiedProperty = ObjectProperty.Register("KindSpecified", typeof(bool), typeof(StaffUnit));
			EmployeeKindProperty = ObjectProperty.Register("EmployeeKind", typeof(KindsCardKind), typeof(StaffUnit));
			EmployeeKindSpecifiedProperty = ObjectProperty.Register("EmployeeKindSpecified", typeof(bool), typeof(StaffUnit));
			// Security is the only property registered with an explicit default, built from the
			// StaffUnitRights access type, so a unit starts with those default rights rather than
			// with an empty value.
			SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(StaffUnit), ObjectPropertyOptions.None, ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.StaffUnitRights));
		}

		#endregion


		/// <summary>
		/// Parameterless constructor passes null initialization data to the base object.
		/// </summary>
		internal StaffUnit() : this(null)
		{
		}

		/// <summary>
		/// Both constructors are internal, so units are created only from within this assembly.
		/// </summary>
		internal StaffUnit(ObjectInitializationData data) : base(data)
		{
		}


		#region Properties

		public string DefaultUnitLayout
		{
			get
			{
				return (string) GetValue(DefaultUnitLayoutProperty);
			}

			set
			{
				SetValue(DefaultUnitLayoutProperty, value);
			}
		}

		public DateTime? DefaultUnitLayoutTimestamp
		{
			get
			{
				return (DateTime?) GetValue(DefaultUnitLayoutTimestampProperty);
			}

			set
			{
				SetValue(DefaultUnitLayoutTimestampProperty, value);
			}
		}

		public string UnitLayout
		{
			get
			{
				return (string) GetValue(UnitLayoutProperty);
			}

			set
			{
				SetValue(UnitLayoutProperty, value);
			}
		}

		public DateTime? UnitLayoutTimestamp
		{
			get
			{
				return (DateTime?) GetValue(UnitLayoutTimestampProperty);
			}

			set
			{
				SetValue(UnitLayoutTimestampProperty, value);
			}
		}

		public string DefaultEmployeeLayout
		{
			get
			{
				return (string) GetValue(DefaultEmployeeLayoutProperty);
			}

			set
			{
				SetValue(DefaultEmployeeLayoutProperty, value);
			}
		}

		public DateTime? DefaultEmployeeLayoutTimestamp
		{
			get
			{
				return (DateTime?) GetValue(DefaultEmployeeLayoutTimestampProperty);
			}

			set
			{
				SetValue(DefaultEmployeeLayoutTimestampProperty, value);
			}
		}

		public string EmployeeLayout
		{
			get
			{
				return (string) GetValue(EmployeeLayoutProperty);
			}

			set
			{
				SetValue(EmployeeLayoutProperty, value);
			}
		}

		public DateTime? EmployeeLayoutTimestamp
		{
			get
			{
				return (DateTime?) GetValue(EmployeeLayoutTimestampProperty);
			}

			set
			{
				SetValue(EmployeeLayoutTimestampProperty, value);
			}
		}

		/// <summary>
		/// Корневая штатная структура.
		/// </summary>
		public Staff Staff
		{
			get
			{
				// Returns the owning staff structure as found by walking the object's parents; a
				// unit not yet attached to a structure has nothing to find.
				return ObjectHelper.GetParent<Staff>(this);
			}
		}

		/// <summary>
		/// Родительское подразделение.
		/// </summary>
		public StaffUnit ParentUnit
		{
			get
			{
				// For a top-level unit the direct parent is the staff structure rather than
				// another unit, so this lookup is not guaranteed to yield a unit.
				return ObjectHelper.GetParent<StaffUnit>(this);
			}
		}

		/// <summary>
		/// Подчиненные подразделения.
		/// </summary>
		public ObjectCollection<StaffUnit> Units
		{
			// Units has no setter; child units are changed only through AddUnit, RemoveUnit or the
			// returned collection.
			get
			{
				return (ObjectCollection<StaffUnit>) GetValue(UnitsProperty);
			}
		}

		/// <summary>
		/// Тип папки для личных карточек.
		/// </summary>
		public Guid? PersonalFolderType
		{
			get
			{
				return (Guid?) GetValue(PersonalFolderTypeProperty);
			}

			set
			{
				SetValue(PersonalFolderTypeProperty, value);
			}
		}

		/// <summary>
		/// Наименование.
		/// </summary>
		public string Name
		{
			get
			{
				return (string) GetValue(NameProperty);
			}

			set
			{
				SetValue(NameProperty, value);
			}
		}

		/// <summary>
		/// Тип.
		/// </summary>
		public StaffUnitType Type
		{
			get
			{
				return (StaffUnitType) GetValue(TypeProperty);
			}

			set
			{
				SetValue(TypeProperty, value);
			}
		}

		/// <summary>
		/// Руководитель.
		/// </summary>
		public StaffEmployee Manager
		{
			get
			{
				return (StaffEmployee) GetValue(ManagerProperty);
			}

			set
			{
				SetValue(ManagerProperty, value);
			}
		}

		/// <summary>
		/// Контактное лицо.
		/// </summary>
		public StaffEmployee ContactPerson
		{
			get
			{
				return (StaffEmployee) GetValue(ContactPersonProperty);
			}

			set
			{
				SetValue(ContactPersonProperty, value);
			}
		}

		/// <summary>
		/// Телефон.
		/// </summary>
		public string Phone
		{
			get
			{
				return (string) GetValue(PhoneProperty);
			}

			set
			{
				SetValue(PhoneProperty, value);
			}
		}

		/// <summary>
		/// Факс.
		/// </summary>
		public string Fax
		{
			get
			{
				return (string) GetValue(FaxProperty);
			}

			set
			{
				SetValue(FaxProperty, value);
			}
		}

		/// <summary>
		/// Email.
		/// </summary>
		public string Email
		{
			get
			{
				return (string) GetValue(EmailProperty);
			}

			set
			{
				SetValue(EmailProperty, value);
			}
		}

		/// <summary>
		/// Телекс.
		/// </summary>
		public string Telex
		{
			get
			{
				return (string) GetValue(TelexProperty);
			}

			set
			{
				SetValue(TelexProperty, value);
			}
		}

		/// <summary>
		/// Расчетный счет.
		/// </summary>
		public string Account
		{
			get
			{
				return (string) GetValue(AccountProperty);
			}

			set
			{
				SetValue(AccountProperty, value);
			}
		}

		/// <summary>
		/// Корреспондентский счёт.
		/// </summary>
		public string CorrespondentAccount
		{
			get
			{
				return (string) GetValue(CorrespondentAccountProperty);
			}

			set
			{
				SetValue(CorrespondentAccountProperty, value);
			}
		}

		/// <summary>
		/// Наименование банка.
		/// </summary>
		public string BankName
		{
			get
			{
				return (string) GetValue(BankNameProperty);
			}

			set
			{
				SetValue(BankNameProperty, value);
			}
		}

		/// <summary>
		/// БИК.
		/// </summary>
		public string BIK
		{
			get
			{
				return (string) GetValue(BIKProperty);
			}

			set
			{
				SetValue(BIKProperty, value);
			}
		}

		/// <summary>
		/// ИНН.
		/// </summary>
		public string INN
		{
			get
			{
				return (string) GetValue(INNProperty);
			}

			set
			{
				SetValue(INNProperty, value);
			}
		}

		/// <summary>
		/// КПП.
		/// </summary>
		public string KPP
		{
			get
			{
				return (string) GetValue(KPPProperty);
			}

			set
			{
				SetValue(KPPProperty, value);
			}
		}

		/// <summary>
		/// ОКПО.
		/// </summary>
		public string OKPO
		{
			get
			{
				return (string) GetValue(OKPOProperty);
			}

			set
			{
				SetValue(OKPOProperty, value);
			}
		}

		/// <summary>
		/// ОКОНХ.
		/// </summary>
		public string OKONH
		{
			get
			{
				return (string) GetValue(OKONHProperty);
			}

			set
			{
				SetValue(OKONHProperty, value);
			}
		}

		/// <summary>
		/// Корневая папка.
		/// </summary>
		public FoldersFolder RootFolder
		{
			get
			{
				return (FoldersFolder) GetValue(RootFolderProperty);
			}

			set
			{
				SetValue(RootFolderProperty, value);
			}
		}

		/// <summary>
		/// Папка с задачами сотрудника.
		/// </summary>
		public FoldersFolder TaskFolder
		{
			get
			{
				return (FoldersFolder) GetValue(TaskFolderProperty);
			}

			set
			{
				SetValue(TaskFolderProperty, value);
			}
		}

		/// <summary>
		/// Папка для входящих документов.
		/// </summary>
		public FoldersFolder IncomingFolder
		{
			get
			{
				return (FoldersFolder) GetValue(IncomingFolderProperty);
			}

			set
			{
				SetValue(IncomingFolderProperty, value);
			}
		}

		/// <summary>
		/// Папка для исходящих документов.
		/// </summary>
		public FoldersFolder OutgoingFolder
		{
			get
			{
				return (FoldersFolder) GetValue(OutgoingFolderProperty);
			}

			set
			{
				SetValue(OutgoingFolderProperty, value);
			}
		}

		/// <summary>
		/// Папка для резолюций.
		/// </summary>
		public FoldersFolder ResolutionFolder
		{
			get
			{
				return (FoldersFolder) GetValue(ResolutionFolderProperty);
			}

			set
			{
				SetValue(ResolutionFolderProperty, value);
			}
		}

		/// <summary>
		/// Папка для шаблонов.
		/// </summary>
		public FoldersFolder TemplateFolder
		{
			get
			{
				return (FoldersFolder) GetValue(TemplateFolderProperty);
			}

			set
			{
				SetValue(TemplateFolderProperty, value);
			}
		}

		/// <summary>
		/// Примечание.
		/// </summary>
		public string Comments
		{
			get
			{
				return (string) GetValue(CommentsProperty);
			}

			set
			{
				SetValue(CommentsProperty, value);
			}
		}

		/// <summary>
		/// Календарь.
		/// </summary>
		public Guid CalendarID
		{
			get
			{
				return (Guid) GetValue(CalendarIDProperty);
			}

			set
			{
				SetValue(CalendarIDProperty, value);
			}
		}

		/// <summary>
		/// Полное наименование.
		/// </summary>
		public string FullName
		{
			get
			{
				return (string) GetValue(FullNameProperty);
			}

			set
			{
				SetValue(FullNameProperty, value);
			}
		}

		/// <summary>
		/// Признак для синхронизации.
		/// </summary>
		public string SyncTag
		{
			get
			{
				return (string) GetValue(SyncTagProperty);
			}

			set
			{
				SetValue(SyncTagProperty, value);
			}
		}

		/// <summary>
		/// Недоступно на текущий момент.
		/// </summary>
		public bool NotAvailable
		{
			get
			{
				return (bool) GetValue(NotAvailableProperty);
			}

			set
			{
				SetValue(NotAvailableProperty, value);
			}
		}

		/// <summary>
		/// Путь в Active Directory.
		/// </summary>
		public string ADsPath
		{
			get
			{
				return (string) GetValue(ADsPathProperty);
			}

			set
			{
				SetValue(ADsPathProperty, value);
			}
		}

		/// <summary>
		/// Класс и метка объекта Active Directory.
		/// </summary>
		public string ADsID
		{
			get
			{
				return (string) GetValue(ADsIDProperty);
			}

			set
			{
				SetValue(ADsIDProperty, value);
			}
		}

		/// <summary>
		/// Признак "Не синхронизировать с Active Directory".
		/// </summary>
		public bool ADsNotSynchronize
		{
			get
			{
				return (bool) GetValue(ADsNotSynchronizeProperty);
			}

			set
			{
				SetValue(ADsNotSynchronizeProperty, value);
			}
		}

		/// <summary>
		/// Код.
		/// </summary>
		public string Code
		{
			get
			{
				return (string) GetValue(CodeProperty);
			}

			set
			{
				SetValue(CodeProperty, value);
			}
		}

		/// <summary>
		/// Сотрудники.
		/// </summary>
		public ObjectCollection<StaffEmployee> Employees
		{
			get
			{
				return (ObjectCollection<StaffEmployee>) GetValue(EmployeesProperty);
			}

			// Replacing the whole collection swaps the stored value; references to the previous
			// collection held elsewhere keep pointing at the old one.
			set
			{
				SetValue(EmployeesProperty, value);
			}
		}

		/// <summary>
		/// Адреса.
		/// </summary>
		public ObjectCollection<StaffAddresse> Addresses
		{
			get
			{
				return (ObjectCollection<StaffAddresse>) GetValue(AddressesProperty);
			}

			set
			{
				SetValue(AddressesProperty, value);
			}
		}

		/// <summary>
		/// Форматы для списка сотрудников.
		/// </summary>
		public ObjectCollection<StaffEmployeesFormat> EmployeesFormat
		{
			get
			{
				return (ObjectCollection<StaffEmployeesFormat>) GetValue(EmployeesFormatProperty);
			}

			set
			{
				SetValue(EmployeesFormatProperty, value);
			}
		}

		/// <summary>
		/// Соответствия полей карточки подразделения и полей представления подразделения.
		/// </summary>
		public ObjectCollection<StaffEmplViewField> EmplViewFields
		{
			get
			{
				return (ObjectCollection<StaffEmplViewField>) GetValue(EmplViewFieldsProperty);
			}

			set
			{
				SetValue(EmplViewFieldsProperty, value);
			}
		}

		/// <summary>
		/// Соответствия полей карточки подразделения и полей представления подразделений.
		/// </summary>
		public ObjectCollection<StaffDepViewField> DepViewFields
		{
			get
			{
				return (ObjectCollection<StaffDepViewField>) GetValue(DepViewFieldsProperty);
			}

			set
			{
				SetValue(DepViewFieldsProperty, value);
			}
		}

		/// <summary>
		/// Дополнительные поля.
		/// </summary>
		public ObjectCollection<StaffProperty> Properties
		{
			get
			{
				return (ObjectCollection<StaffProperty>) GetValue(PropertiesProperty);
			}

			set
			{
				SetValue(PropertiesProperty, value);
			}
		}

		/// <summary>
		/// Вкладки.
		/// </summary>
		public ObjectCollection<StaffTabSection> TabSections
		{
			get
			{
				return (ObjectCollection<StaffTabSection>) GetValue(TabSectionsProperty);
			}

			set
			{
				SetValue(TabSectionsProperty, value);
			}
		}

		/// <summary>
		/// Ссылка на карточку соответствующего подразделения.
		/// </summary>
		public StaffCard CardDepartment
		{
			get
			{
				return (StaffCard) GetValue(DepartmentProperty);
			}

			set
			{
				SetValue(DepartmentProperty, value);
			}
		}

		/// <summary>
		/// Вид - подразделение.
		/// </summary>
		public KindsCardKind Kind
		{
			get
			{
				return (KindsCardKind) GetValue(KindProperty);
			}

			set
			{
				SetValue(KindProperty, value);
			}
		}

		/// <summary>
		/// Вид - флаг: подразделение указано?.
		/// </summary>
		public bool KindSpecified
		{
			get
			{
				return (bool) GetValue(KindSpecifiedProperty);
			}

			set
			{
				SetValue(KindSpecifiedProperty, value);
			}
		}

		/// <summary>
		/// Вид - сотрудник.
		/// </summary>
		public KindsCardKind EmployeeKind
		{
			get
			{
				return (KindsCardKind) GetValue(EmployeeKindProperty);
			}

			set
			{
				SetValue(EmployeeKindProperty, value);
			}
		}

		/// <summary>
		/// Вид - флаг: сотрудник указан?.
		/// </summary>
		public bool EmployeeKindSpecified
		{
			get
			{
				return (bool) GetValue(EmployeeKindSpecifiedProperty);
			}

			set
			{
				SetValue(EmployeeKindSpecifiedProperty, value);
			}
		}

		/// <summary>
		/// Разрешения на объект.
		/// </summary>
		public ObjectBaseSecurity Security
		{
			// Security has no setter; rights are changed through the returned object rather than
			// by replacing it.
			get
			{
				return (ObjectBaseSecurity) GetValue(SecurityProperty);
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Добавляет указанное подразделение в коллекцию дочерних подразделений.
		/// </summary>
		/// <param name="unit">Подразделение, которое надо добавить в коллекцию дочерних подразделений.</param>
		public void AddUnit(StaffUnit unit)
		{
			// Reads the collection through the registered property instead of the Units getter;
			// both return the same value.
			ObjectCollection<StaffUnit> units = (ObjectCollection<StaffUnit>) GetValue(UnitsProperty);
			// A unit already in the collection is not added a second time, so calling AddUnit
			// repeatedly with the same unit leaves a single entry.
			if (units.Contains(unit)) return;

			units.Add(unit);
		}

		/// <summary>
		/// Удаляет указанное подразделение из коллекции дочерних подразделений.
		/// </summary>
		/// <param name="unit">Подразделение, которое надо удалить из коллекции дочерних подразделений.</param>
		public void RemoveUnit(StaffUnit unit)
		{
			ObjectCollection<StaffUnit> units = (ObjectCollection<StaffUnit>) GetValue(UnitsProperty);
			// Removing a unit that is not a child is a no-op, so callers need not check membership
			// first.
			if (!units.Contains(unit)) return;

			units.Remove(unit);
		}

		public void AddEmployee(StaffEmployee employee)
		{
			// A null employee is rejected up front, unlike AddUnit, which passes null on to the
			// collection.
			if (employee == null)
				throw new ArgumentNullException("employee");

			// Unlike AddUnit, no duplicate check is made, so adding the same employee twice goes
			// straight to the collection.
			Employees.Add(employee);
		}

		#endregion

		/// <summary>
		/// The contact address of the unit, formatted by the address's own ToString; it is derived
		/// on each read and has no setter or registered property behind it.
		/// </summary>
		public string Address
		{
			get
			{
				// Only the first address whose type is ContactAddress is used; any others of that
				// type are ignored, and the order of Addresses decides which one wins.
				var addr = Addresses.FirstOrDefault(address => address.AddressType == StaffAddresseAddressType.ContactAddress);
				// With no contact address, or with an empty Addresses collection, the result is an
				// empty string rather than null, so callers can concatenate or display it without
				// a null check.
				if (addr != null)
					return addr.ToString();
				else
					return string.Empty;
			}
		}
	}
}
