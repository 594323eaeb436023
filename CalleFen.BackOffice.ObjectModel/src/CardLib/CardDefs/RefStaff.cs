/*
 * Defines aliases and Guid identifiers for RefStaff and its many sections: units, employees,
 * deputies, name cases, pictures, plain and Ch-prefixed property and value tables, addresses,
 * view-field lists for employees, departments and groups, alternate hierarchy, groups, roles,
 * positions, user settings and ADs mapping. Every nested class holds an Alias equal to its class
 * name, field-name constants whose values equal their identifiers, and a Guid ID parsed when that
 * class is first initialized. Many sections reuse the same field strings, so a name such as Order
 * or FieldName alone does not identify its section.
 */
using System;

namespace CalleFen.BackOffice.CardLib.CardDefs
{
	public static class RefStaff
	{
		public const string Alias = "RefStaff";
		/// <summary>
		/// No nested class in RefStaff is named System, and that is what lets System.Guid here and
		/// below reach the framework type; CardBaseUniversalItem and CardDepartment, which nest a
		/// System class, write plain Guid instead.
		/// </summary>
		public static readonly System.Guid ID = new System.Guid("6710B92A-E148-4363-8A6F-1AA0EB18936C");

		#region Units sub-class
		/// <summary>
		/// Units puts its layout names in pairs with a matching Timestamp name (DefaultUnitLayout,
		/// UnitLayout, DefaultEmployeeLayout, EmployeeLayout), and Kind and EmployeeKind each have
		/// a Specified companion further down.
		/// </summary>
		public static class Units
		{
			public const string Alias = "Units";
			public const string Name = "Name";
			public const string DefaultUnitLayout = "DefaultUnitLayout";
			public const string DefaultUnitLayoutTimestamp = "DefaultUnitLayoutTimestamp";
			public const string UnitLayout = "UnitLayout";
			public const string UnitLayoutTimestamp = "UnitLayoutTimestamp";
			public const string Type = "Type";
			public const string Manager = "Manager";
			/// <summary>
			/// Manager_FName, Manager_MName and Manager_LName share the Manager prefix, but the
			/// ContactPerson trio below uses Contact_ instead, so building these names as base plus
			/// suffix works for Manager only.
			/// </summary>
			public const string Manager_FName = "Manager_FName";
			public const string Manager_MName = "Manager_MName";
			public const string Manager_LName = "Manager_LName";
			public const string ContactPerson = "ContactPerson";
			public const string Contact_FName = "Contact_FName";
			public const string Contact_MName = "Contact_MName";
			public const string Contact_LName = "Contact_LName";
			public const string Phone = "Phone";
			/// <summary>
			/// Phone, Fax and Email recur with equal values in Employees, and Phone and Email again
			/// in Group.
			/// </summary>
			public const string Fax = "Fax";
			public const string Email = "Email";
			public const string Telex = "Telex";
			public const string Account = "Account";
			public const string CorrespondentAccount = "CorrespondentAccount";
			public const string BankName = "BankName";
			/// <summary>
			/// BIK, INN, KPP, OKPO and OKONH keep their all-capital spelling in the values too, so
			/// case-sensitive lookups must match that case exactly.
			/// </summary>
			public const string BIK = "BIK";
			public const string INN = "INN";
			public const string KPP = "KPP";
			public const string OKPO = "OKPO";
			public const string OKONH = "OKONH";
			public const string RootFolder = "RootFolder";
			public const string TaskFolder = "TaskFolder";
			public const string IncomingFolder = "IncomingFolder";
			public const string OutgoingFolder = "OutgoingFolder";
			public const string ResolutionFolder = "ResolutionFolder";
			public const string Comments = "Comments";
			/// <summary>
			/// CalendarID is a plain field-name string shared with Employees; it is a separate
			/// constant from the Guid CardCalendar.ID.
			/// </summary>
			public const string CalendarID = "CalendarID";
			public const string FullName = "FullName";
			public const string SyncTag = "SyncTag";
			public const string NotAvailable = "NotAvailable";
			/// <summary>
			/// ADsNotSynchronize, declared just below, appears with the same value in Employees,
			/// AlternateHierarchy and Roles.
			/// </summary>
			public const string ADsPath = "ADsPath";
			public const string ADsID = "ADsID";
			public const string ADsNotSynchronize = "ADsNotSynchronize";
			public const string Code = "Code";
			public const string DefaultEmployeeLayout = "DefaultEmployeeLayout";
			public const string DefaultEmployeeLayoutTimestamp = "DefaultEmployeeLayoutTimestamp";
			public const string EmployeeLayout = "EmployeeLayout";
			public const string EmployeeLayoutTimestamp = "EmployeeLayoutTimestamp";
			public const string CardDepartmentID = "CardDepartmentID";
			public const string Kind = "Kind";
			public const string EmployeeKind = "EmployeeKind";
			public const string KindSpecified = "KindSpecified";
			/// <summary>
			/// EmployeeKind and EmployeeKindSpecified appear again in UserSettings with the same
			/// values.
			/// </summary>
			public const string EmployeeKindSpecified = "EmployeeKindSpecified";
			public const string TemplateFolder = "TemplateFolder";
			public const string PersonalFolderType = "PersonalFolderType";
			public static readonly System.Guid ID = new System.Guid("7473F07F-11ED-4762-9F1E-7FF10808DDD1");
		}
		#endregion
		#region Employees sub-class
		/// <summary>
		/// Employees repeats several Units names (the Manager trio, Phone, Fax, Email, Comments,
		/// CalendarID, SyncTag, NotAvailable, ADsNotSynchronize) with identical values, so the
		/// section Alias or ID is what separates them.
		/// </summary>
		public static class Employees
		{
			public const string Alias = "Employees";
			public const string FirstName = "FirstName";
			public const string MiddleName = "MiddleName";
			public const string LastName = "LastName";
			public const string Position = "Position";
			public const string PositionName = "PositionName";
			public const string ShortPositionName = "ShortPositionName";
			public const string AccountName = "AccountName";
			public const string Manager = "Manager";
			public const string Manager_FName = "Manager_FName";
			public const string Manager_MName = "Manager_MName";
			public const string Manager_LName = "Manager_LName";
			public const string RoomNumber = "RoomNumber";
			public const string Phone = "Phone";
			public const string MobilePhone = "MobilePhone";
			public const string HomePhone = "HomePhone";
			public const string IPPhone = "IPPhone";
			public const string Fax = "Fax";
			public const string Email = "Email";
			public const string PersonalFolder = "PersonalFolder";
			public const string RoutingType = "RoutingType";
			public const string IDNumber = "IDNumber";
			public const string IDIssuedBy = "IDIssuedBy";
			public const string BirthDate = "BirthDate";
			public const string Comments = "Comments";
			public const string CalendarID = "CalendarID";
			public const string Status = "Status";
			public const string NotAvailable = "NotAvailable";
			public const string NotSearchable = "NotSearchable";
			public const string Gender = "Gender";
			public const string SyncTag = "SyncTag";
			public const string ActiveEmployee = "ActiveEmployee";
			public const string ADsNotSynchronize = "ADsNotSynchronize";
			public const string Importance = "Importance";
			public const string AccountSID = "AccountSID";
			public const string DisplayString = "DisplayString";
			public const string ClockNumber = "ClockNumber";
			public const string IDCode = "IDCode";
			public const string IsDefault = "IsDefault";
			public const string ShowAccountDialog = "ShowAccountDialog";
			/// <summary>
			/// LockedFrom and LockedTo, like StartDate and EndDate further down, are names only;
			/// these constants neither relate the pair nor impose an order on their values.
			/// </summary>
			public const string LockedFrom = "LockedFrom";
			public const string LockedTo = "LockedTo";
			public const string CardEmployeeID = "CardEmployeeID";
			/// <summary>
			/// CardEmployeeKind has a Specified companion, following the Kind and EmployeeKind
			/// pairs in Units.
			/// </summary>
			public const string CardEmployeeKind = "CardEmployeeKind";
			public const string CardEmployeeKindSpecified = "CardEmployeeKindSpecified";
			public const string DelegateFolder = "DelegateFolder";
			public const string SysAccountName = "SysAccountName";
			public const string StartDate = "StartDate";
			public const string EndDate = "EndDate";
			public const string InactiveStatus = "InactiveStatus";
			public const string ShowCertificateWindow = "ShowCertificateWindow";
			public const string UseThinClient = "UseThinClient";
			public const string AskForKeyContainerPassword = "AskForKeyContainerPassword";
			public static readonly System.Guid ID = new System.Guid("DBC8AE9D-C1D2-4D5E-978B-339D22B32482");
		}
		#endregion
		#region Deputies sub-class
		/// <summary>
		/// Deputies repeats Employees strings (LastName, FirstName, MiddleName, Position, Status,
		/// SyncTag) and adds DeputyID and Order; these are equal strings, not references to the
		/// Employees constants, so renaming one does not rename the other.
		/// </summary>
		public static class Deputies
		{
			public const string Alias = "Deputies";
			public const string Order = "Order";
			public const string DeputyID = "DeputyID";
			public const string LastName = "LastName";
			public const string FirstName = "FirstName";
			public const string MiddleName = "MiddleName";
			public const string Position = "Position";
			public const string Status = "Status";
			public const string SyncTag = "SyncTag";
			public const string Performing = "Performing";
			public const string Control = "Control";
			public const string Signature = "Signature";
			public const string SignatureComment = "SignatureComment";
			public const string PermanentDeputy = "PermanentDeputy";
			public const string DeputyAccess = "DeputyAccess";
			public const string IsNotified = "IsNotified";
			public static readonly System.Guid ID = new System.Guid("ED414CB4-B205-4BE4-A2FA-5C0D3347CEB3");
		}
		#endregion
		#region NameCases sub-class
		/// <summary>
		/// NameCases pairs a NameCase name with FirstName, MiddleName and LastName, the same three
		/// strings that Employees, Deputies and Group use.
		/// </summary>
		public static class NameCases
		{
			public const string Alias = "NameCases";
			public const string NameCase = "NameCase";
			public const string FirstName = "FirstName";
			public const string MiddleName = "MiddleName";
			public const string LastName = "LastName";
			public static readonly System.Guid ID = new System.Guid("4A40AE5B-E445-4D3F-AF34-04A0BE696200");
		}
		#endregion
		#region Pictures sub-class
		/// <summary>
		/// Pictures has Picture and ImageFormat, and neither string appears in another RefStaff
		/// section.
		/// </summary>
		public static class Pictures
		{
			public const string Alias = "Pictures";
			public const string Picture = "Picture";
			public const string ImageFormat = "ImageFormat";
			public static readonly System.Guid ID = new System.Guid("E722EEE5-64C3-4832-8C32-60BBE53E0A64");
		}
		#endregion
		#region ChProperties sub-class
		/// <summary>
		/// Every name in ChProperties also appears in Properties below with the same value;
		/// Properties adds the position, caption, font, script and filter names, so code shared
		/// between the two sets can rely only on the ChProperties subset.
		/// </summary>
		public static class ChProperties
		{
			public const string Alias = "ChProperties";
			public const string Name = "Name";
			public const string Value = "Value";
			public const string Order = "Order";
			public const string ParamType = "ParamType";
			public const string ItemType = "ItemType";
			public const string ParentProp = "ParentProp";
			public const string ParentFieldName = "ParentFieldName";
			public const string DisplayValue = "DisplayValue";
			public const string ReadOnly = "ReadOnly";
			public const string CreationReadOnly = "CreationReadOnly";
			public const string Required = "Required";
			public const string GateID = "GateID";
			public const string VarTypeID = "VarTypeID";
			public const string Hidden = "Hidden";
			public const string IsCollection = "IsCollection";
			public const string TabSectionID = "TabSectionID";
			public const string Image = "Image";
			public const string TextValue = "TextValue";
			public static readonly System.Guid ID = new System.Guid("B46F6BA8-4098-4BF2-9881-FB98415720CF");
		}
		#endregion
		#region ChEnumValues sub-class
		/// <summary>
		/// ChEnumValues and ChSelectedValues match EnumValues and SelectedValues name for name;
		/// only their Alias and ID differ.
		/// </summary>
		public static class ChEnumValues
		{
			public const string Alias = "ChEnumValues";
			public const string ValueID = "ValueID";
			public const string ValueName = "ValueName";
			public static readonly System.Guid ID = new System.Guid("882C1DF5-127D-4F61-85DC-F44532C4FA8E");
		}
		#endregion
		#region ChSelectedValues sub-class
		public static class ChSelectedValues
		{
			public const string Alias = "ChSelectedValues";
			public const string SelectedValue = "SelectedValue";
			public const string Order = "Order";
			public static readonly System.Guid ID = new System.Guid("1A223688-6C39-433F-BF75-8E200A48D919");
		}
		#endregion
		#region Addresses sub-class
		/// <summary>
		/// Addresses declares an Address constant, which compiles because it differs from the class
		/// name; a member named Addresses here would be rejected, as the Main1 case in
		/// CardDepartment shows.
		/// </summary>
		public static class Addresses
		{
			public const string Alias = "Addresses";
			public const string AddressType = "AddressType";
			public const string ZipCode = "ZipCode";
			public const string City = "City";
			public const string Address = "Address";
			public const string Country = "Country";
			public static readonly System.Guid ID = new System.Guid("DC55DCA5-5D69-4FC4-90B1-C62E93A91B73");
		}
		#endregion
		#region EmployeesFormat sub-class
		/// <summary>
		/// EmployeesFormat shares Order, FieldName and FirstLetterOnly with the view-field sections
		/// but has Prefix and Suffix instead of SectionId.
		/// </summary>
		public static class EmployeesFormat
		{
			public const string Alias = "EmployeesFormat";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string FirstLetterOnly = "FirstLetterOnly";
			public const string Prefix = "Prefix";
			public const string Suffix = "Suffix";
			public static readonly System.Guid ID = new System.Guid("BD286CA5-2F4B-48AB-8C6A-51B77779ACBC");
		}
		#endregion
		#region EmplViewFields sub-class
		/// <summary>
		/// EmplViewFields, DepViewFields, AllEmplViewFields and AllDepViewFields declare the same
		/// four names with the same values; GrpViewFields and AllGrpViewFields declare them too in
		/// a different order, which has no effect on the values.
		/// </summary>
		public static class EmplViewFields
		{
			public const string Alias = "EmplViewFields";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string FirstLetterOnly = "FirstLetterOnly";
			/// <summary>
			/// The lower-case d spelling of SectionId is shared by all six view-field sections in
			/// RefStaff.
			/// </summary>
			public const string SectionId = "SectionId";
			public static readonly System.Guid ID = new System.Guid("C2EFA36A-5D64-4694-BB39-579CF53465AD");
		}
		#endregion
		#region DepViewFields sub-class
		public static class DepViewFields
		{
			public const string Alias = "DepViewFields";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string FirstLetterOnly = "FirstLetterOnly";
			public const string SectionId = "SectionId";
			public static readonly System.Guid ID = new System.Guid("DC47D0D9-D83E-4AB5-A6AF-CA197FE1444C");
		}
		#endregion
		#region Properties sub-class
		/// <summary>
		/// Properties holds a set of position names, Left, Top, Width, Height and Page, plus a
		/// Ch-prefixed copy of each; TabSections below repeats the same ten names with the same
		/// strings.
		/// </summary>
		public static class Properties
		{
			public const string Alias = "Properties";
			public const string Name = "Name";
			public const string Value = "Value";
			public const string Order = "Order";
			public const string ParamType = "ParamType";
			public const string ItemType = "ItemType";
			public const string ParentProp = "ParentProp";
			public const string ParentFieldName = "ParentFieldName";
			public const string DisplayValue = "DisplayValue";
			public const string ReadOnly = "ReadOnly";
			public const string CreationReadOnly = "CreationReadOnly";
			public const string Required = "Required";
			public const string GateID = "GateID";
			public const string VarTypeID = "VarTypeID";
			public const string Left = "Left";
			public const string Top = "Top";
			public const string Width = "Width";
			public const string Height = "Height";
			public const string Page = "Page";
			public const string ChLeft = "ChLeft";
			public const string ChTop = "ChTop";
			public const string ChWidth = "ChWidth";
			public const string ChHeight = "ChHeight";
			public const string ChPage = "ChPage";
			public const string Hidden = "Hidden";
			public const string IsCollection = "IsCollection";
			public const string Caption = "Caption";
			public const string ValueChangeScript = "ValueChangeScript";
			public const string TabSectionID = "TabSectionID";
			/// <summary>
			/// TableWidth and ChTableWidth follow the same plain and Ch pairing as the position
			/// names.
			/// </summary>
			public const string TableWidth = "TableWidth";
			public const string ChTableWidth = "ChTableWidth";
			/// <summary>
			/// FontName, FontSize, FontBold, FontItalic, FontColor and FontCharset are six separate
			/// field names; FontColor here and FontColor in RefLayouts.LayoutAttributes have equal
			/// values.
			/// </summary>
			public const string FontName = "FontName";
			public const string FontSize = "FontSize";
			public const string FontBold = "FontBold";
			public const string FontItalic = "FontItalic";
			public const string FontColor = "FontColor";
			public const string FontCharset = "FontCharset";
			public const string CollectionControl = "CollectionControl";
			public const string UseResponsible = "UseResponsible";
			public const string ForDepartments = "ForDepartments";
			public const string ForEmployees = "ForEmployees";
			public const string Image = "Image";
			public const string TextValue = "TextValue";
			public const string FolderTypeID = "FolderTypeID";
			public const string ShowType = "ShowType";
			public const string Flags = "Flags";
			public const string ChooseFormCaption = "ChooseFormCaption";
			public const string SearchFilter = "SearchFilter";
			/// <summary>
			/// Rights, SearchFilter and ChooseFormCaption exist only in Properties, not in
			/// ChProperties.
			/// </summary>
			public const string Rights = "Rights";
			public static readonly System.Guid ID = new System.Guid("703D75BF-1332-4567-8DE9-9DA0A0D515D0");
		}
		#endregion
		#region EnumValues sub-class
		public static class EnumValues
		{
			public const string Alias = "EnumValues";
			public const string ValueID = "ValueID";
			public const string ValueName = "ValueName";
			public static readonly System.Guid ID = new System.Guid("67046D6D-A2F3-4483-99A9-06741D0F200F");
		}
		#endregion
		#region SelectedValues sub-class
		public static class SelectedValues
		{
			public const string Alias = "SelectedValues";
			public const string SelectedValue = "SelectedValue";
			public const string Order = "Order";
			public static readonly System.Guid ID = new System.Guid("71EFD2DD-F6C3-44B8-B3B0-5344E794C9DF");
		}
		#endregion
		#region TabSections sub-class
		/// <summary>
		/// TabSections adds SectionName and IsTable to the ten position names it shares with
		/// Properties; TabSectionID in Properties and ChProperties is a separate name with its own
		/// value.
		/// </summary>
		public static class TabSections
		{
			public const string Alias = "TabSections";
			public const string SectionName = "SectionName";
			public const string IsTable = "IsTable";
			public const string Left = "Left";
			public const string Top = "Top";
			public const string Width = "Width";
			public const string Height = "Height";
			public const string Page = "Page";
			public const string ChLeft = "ChLeft";
			public const string ChTop = "ChTop";
			public const string ChWidth = "ChWidth";
			public const string ChHeight = "ChHeight";
			public const string ChPage = "ChPage";
			public static readonly System.Guid ID = new System.Guid("39177BDC-8180-4440-B2FC-EE8612169ADB");
		}
		#endregion
		#region AlternateHierarchy sub-class
		/// <summary>
		/// AlternateHierarchy and Roles share Name, Comments, AccountName, RefreshADsGroup,
		/// ADsNotSynchronize and AccountSID; AlternateHierarchy adds layout and Timestamp pairs
		/// like those in Units, while Roles adds IsPersonal and NotAvailable.
		/// </summary>
		public static class AlternateHierarchy
		{
			public const string Alias = "AlternateHierarchy";
			public const string Name = "Name";
			public const string Comments = "Comments";
			public const string AccountName = "AccountName";
			public const string RefreshADsGroup = "RefreshADsGroup";
			public const string ADsNotSynchronize = "ADsNotSynchronize";
			public const string AccountSID = "AccountSID";
			public const string DefaultGroupLayout = "DefaultGroupLayout";
			public const string DefaultGroupLayoutTimestamp = "DefaultGroupLayoutTimestamp";
			public const string GroupLayout = "GroupLayout";
			public const string GroupLayoutTimestamp = "GroupLayoutTimestamp";
			public static readonly System.Guid ID = new System.Guid("5B607FFC-7EA2-47B1-90D4-BB72A0FE7280");
		}
		#endregion
		#region Group sub-class
		/// <summary>
		/// Group lists EmployeeID with name, contact and account strings that repeat those in
		/// Employees, plus Role; these are separate constants with equal values, not links to
		/// Employees.
		/// </summary>
		public static class Group
		{
			public const string Alias = "Group";
			public const string EmployeeID = "EmployeeID";
			public const string LastName = "LastName";
			public const string FirstName = "FirstName";
			public const string MiddleName = "MiddleName";
			public const string Phone = "Phone";
			public const string Email = "Email";
			public const string AccountName = "AccountName";
			public const string SyncTag = "SyncTag";
			public const string Role = "Role";
			public static readonly System.Guid ID = new System.Guid("A960E37B-F1BD-4981-858D-AE9706E0571E");
		}
		#endregion
		#region GrpViewFields sub-class
		public static class GrpViewFields
		{
			public const string Alias = "GrpViewFields";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string SectionId = "SectionId";
			public const string FirstLetterOnly = "FirstLetterOnly";
			public static readonly System.Guid ID = new System.Guid("92A9D525-C757-48D8-A57D-11A423FF4E1B");
		}
		#endregion
		#region GroupFolders sub-class
		/// <summary>
		/// GroupFolders and RoleFolders declare identical FolderId and ShowInTab names; FolderId
		/// ends in a lower-case d, unlike the ID-suffixed names elsewhere in RefStaff.
		/// </summary>
		public static class GroupFolders
		{
			public const string Alias = "GroupFolders";
			public const string FolderId = "FolderId";
			public const string ShowInTab = "ShowInTab";
			public static readonly System.Guid ID = new System.Guid("AB96FFFA-004C-4A42-999E-E8C8632619E3");
		}
		#endregion
		#region Roles sub-class
		public static class Roles
		{
			public const string Alias = "Roles";
			public const string Name = "Name";
			public const string Comments = "Comments";
			public const string IsPersonal = "IsPersonal";
			public const string AccountName = "AccountName";
			public const string RefreshADsGroup = "RefreshADsGroup";
			public const string ADsNotSynchronize = "ADsNotSynchronize";
			public const string AccountSID = "AccountSID";
			public const string NotAvailable = "NotAvailable";
			public static readonly System.Guid ID = new System.Guid("F6927A03-5BCE-4C7E-9C8F-E61C6D9F256E");
		}
		#endregion
		#region Contains sub-class
		public static class Contains
		{
			public const string Alias = "Contains";
			public const string RefID = "RefID";
			public const string RefType = "RefType";
			public static readonly System.Guid ID = new System.Guid("C5F5B33A-5201-414C-87F4-7E0C5E641ADD");
		}
		#endregion
		#region RoleFolders sub-class
		public static class RoleFolders
		{
			public const string Alias = "RoleFolders";
			public const string FolderId = "FolderId";
			public const string ShowInTab = "ShowInTab";
			public static readonly System.Guid ID = new System.Guid("9B66475B-F804-4183-B1CE-F169D5910C9B");
		}
		#endregion
		#region Positions sub-class
		/// <summary>
		/// Positions holds Name and ShortName, Genitive, Dative, Accusative, Instrumental and
		/// Prepositional, and Importance, SyncTag and Comments, which also appear in Employees;
		/// PersonalFolderType repeats the string declared in Units.
		/// </summary>
		public static class Positions
		{
			public const string Alias = "Positions";
			public const string Name = "Name";
			public const string Importance = "Importance";
			public const string SyncTag = "SyncTag";
			public const string Comments = "Comments";
			public const string Genitive = "Genitive";
			public const string Dative = "Dative";
			public const string Accusative = "Accusative";
			public const string Instrumental = "Instrumental";
			public const string Prepositional = "Prepositional";
			public const string ShortName = "ShortName";
			public const string PersonalFolderType = "PersonalFolderType";
			public static readonly System.Guid ID = new System.Guid("CFDFE60A-21A8-4010-84E9-9D2DF348508C");
		}
		#endregion
		#region UserSettings sub-class
		/// <summary>
		/// UserSettings keeps UnitKind with UnitKindSpecified and EmployeeKind with
		/// EmployeeKindSpecified, matching the Specified pairs in Units; AllUnitLayout,
		/// AllGroupLayout and AllEmployeeLayout line up with UnitLayout, GroupLayout and
		/// EmployeeLayout declared in Units and AlternateHierarchy.
		/// </summary>
		public static class UserSettings
		{
			public const string Alias = "UserSettings";
			public const string Reserved = "Reserved";
			public const string IsSearchMode = "IsSearchMode";
			public const string SearchFor = "SearchFor";
			public const string OpenMode = "OpenMode";
			public const string SyncFlags = "SyncFlags";
			public const string AllUnitLayout = "AllUnitLayout";
			public const string AllGroupLayout = "AllGroupLayout";
			public const string AllEmployeeLayout = "AllEmployeeLayout";
			public const string UnitKind = "UnitKind";
			public const string EmployeeKind = "EmployeeKind";
			public const string UnitKindSpecified = "UnitKindSpecified";
			public const string EmployeeKindSpecified = "EmployeeKindSpecified";
			public const string AllowEditInSelectionMode = "AllowEditInSelectionMode";
			public static readonly System.Guid ID = new System.Guid("7DF4140A-4664-406F-B704-982D06A3F521");
		}
		#endregion
		#region ADsMapping sub-class
		/// <summary>
		/// ADsMapping pairs a FieldName string with an ADsName string, and FieldName has the same
		/// value as in the view-field and format sections.
		/// </summary>
		public static class ADsMapping
		{
			public const string Alias = "ADsMapping";
			public const string FieldName = "FieldName";
			public const string ADsName = "ADsName";
			public static readonly System.Guid ID = new System.Guid("7FCC6C72-52A1-4CC7-BB2B-942E5FBFA38D");
		}
		#endregion
		#region AllEmplViewFields sub-class
		/// <summary>
		/// The All-prefixed view-field sections reuse the four names of EmplViewFields,
		/// DepViewFields and GrpViewFields, so only their Alias and Guid ID make each one distinct.
		/// </summary>
		public static class AllEmplViewFields
		{
			public const string Alias = "AllEmplViewFields";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string FirstLetterOnly = "FirstLetterOnly";
			public const string SectionId = "SectionId";
			public static readonly System.Guid ID = new System.Guid("964087E9-3F72-449D-853D-FDB9BBF43E4C");
		}
		#endregion
		#region AllDepViewFields sub-class
		public static class AllDepViewFields
		{
			public const string Alias = "AllDepViewFields";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string FirstLetterOnly = "FirstLetterOnly";
			public const string SectionId = "SectionId";
			public static readonly System.Guid ID = new System.Guid("E46DB878-6F27-474B-A611-86EDB45A23FB");
		}
		#endregion
		#region AllGrpViewFields sub-class
		public static class AllGrpViewFields
		{
			public const string Alias = "AllGrpViewFields";
			public const string Order = "Order";
			public const string FieldName = "FieldName";
			public const string SectionId = "SectionId";
			public const string FirstLetterOnly = "FirstLetterOnly";
			/// <summary>
			/// Like every ID in RefStaff, this Guid is parsed from its hyphenated string when
			/// AllGrpViewFields is first initialized, not when RefStaff is, and reading only the
			/// const Alias does not trigger it.
			/// </summary>
			public static readonly System.Guid ID = new System.Guid("63E87DF0-FF57-48D1-B912-EA75320A9BE1");
		}
		#endregion
	}
}
