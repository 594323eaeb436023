/*
 * Two mappers tie object-model types to rows of the RefStaff card. Each class builds one static
 * ObjectMap in its static constructor and hands it back from GetObjectMap. CreateObject wraps the
 * initialization data in a new StaffUnit or StaffUserSetting. Each map records the card and
 * section ids, then pairs every property with a row field (Field), a reference field (Reference),
 * a child section (Collection) or a security entry. The map is static, so every mapper instance of
 * a type shares one map, built once before the type is first used.
 */
using System;

using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Тип объекта "StaffUnit".
	/// </summary>
	public class StaffUnitMapper : DictionaryRowMapper<StaffUnit>
	{
		/// <summary>
		/// Assigned only in InitializeObjectMap and shared by all instances, so changing it changes
		/// what every StaffUnitMapper reports.
		/// </summary>
		private static ObjectMap map;

		/// <summary>
		/// The runtime runs this once, before any constructor or static member of the type is used,
		/// so map is already set when the base class first calls GetObjectMap.
		/// </summary>
		static StaffUnitMapper()
		{
			InitializeObjectMap();
		}

		public StaffUnitMapper(ObjectContext context) : base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override StaffUnit CreateObject(ObjectInitializationData data)
		{
			return new StaffUnit(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// ParentObjectId names the card and ObjectTypeId names the section whose rows become
			// StaffUnit objects.
			map.ParentObjectId = RefStaff.ID;
			map.ObjectTypeId = RefStaff.Units.ID;
			
			// The string is the row field that backs the property; here most field names match the
			// property names, but that is not required.
			map.Field(StaffUnit.NameProperty, "Name");
			map.Field(StaffUnit.TypeProperty, "Type");
			map.Field(StaffUnit.PhoneProperty, "Phone");
			map.Field(StaffUnit.FaxProperty, "Fax");
			map.Field(StaffUnit.EmailProperty, "Email");
			map.Field(StaffUnit.TelexProperty, "Telex");
			map.Field(StaffUnit.AccountProperty, "Account");
			map.Field(StaffUnit.CalendarIDProperty, "CalendarID");
			map.Field(StaffUnit.CorrespondentAccountProperty, "CorrespondentAccount");
			map.Field(StaffUnit.BankNameProperty, "BankName");
			map.Field(StaffUnit.BIKProperty, "BIK");
			map.Field(StaffUnit.INNProperty, "INN");
			map.Field(StaffUnit.KPPProperty, "KPP");
			map.Field(StaffUnit.OKPOProperty, "OKPO");
			map.Field(StaffUnit.OKONHProperty, "OKONH");
			map.Field(StaffUnit.CommentsProperty, "Comments");
			map.Field(StaffUnit.FullNameProperty, "FullName");
			map.Field(StaffUnit.SyncTagProperty, "SyncTag");
			map.Field(StaffUnit.NotAvailableProperty, "NotAvailable");
			map.Field(StaffUnit.ADsPathProperty, "ADsPath");
			map.Field(StaffUnit.ADsIDProperty, "ADsID");
			map.Field(StaffUnit.ADsNotSynchronizeProperty, "ADsNotSynchronize");
			map.Field(StaffUnit.CodeProperty, "Code");
			map.Field(StaffUnit.DefaultUnitLayoutProperty, "DefaultUnitLayout");
			map.Field(StaffUnit.DefaultUnitLayoutTimestampProperty, "DefaultUnitLayoutTimestamp");
			map.Field(StaffUnit.UnitLayoutProperty, "UnitLayout");
			map.Field(StaffUnit.UnitLayoutTimestampProperty, "UnitLayoutTimestamp");
			map.Field(StaffUnit.DefaultEmployeeLayoutProperty, "DefaultEmployeeLayout");
			map.Field(StaffUnit.DefaultEmployeeLayoutTimestampProperty, "DefaultEmployeeLayoutTimestamp");
			map.Field(StaffUnit.EmployeeLayoutProperty, "EmployeeLayout");
			map.Field(StaffUnit.EmployeeLayoutTimestampProperty, "EmployeeLayoutTimestamp");
			map.Field(StaffUnit.PersonalFolderTypeProperty, "PersonalFolderType");

			map.Reference(StaffUnit.RootFolderProperty, "RootFolder");
			map.Reference(StaffUnit.TaskFolderProperty, "TaskFolder");
			map.Reference(StaffUnit.IncomingFolderProperty, "IncomingFolder");
			map.Reference(StaffUnit.OutgoingFolderProperty, "OutgoingFolder");
			map.Reference(StaffUnit.ResolutionFolderProperty, "ResolutionFolder");
			map.Reference(StaffUnit.TemplateFolderProperty, "TemplateFolder");
			// Besides the reference stored in the Manager field, each WithLinkedField pairs a
			// field of this row, such as Manager_FName, with a field of the referenced object,
			// such as FirstName.
			map.Reference(StaffUnit.ManagerProperty, "Manager").
				WithLinkedField("Manager_FName", "FirstName").
				WithLinkedField("Manager_MName", "MiddleName").
				WithLinkedField("Manager_LName", "LastName");
			map.Reference(StaffUnit.ContactPersonProperty, "ContactPerson").
				WithLinkedField("Contact_FName", "FirstName").
				WithLinkedField("Contact_MName", "MiddleName").
				WithLinkedField("Contact_LName", "LastName");

			// Collections are bound by section id rather than by field name. UnitsProperty uses
			// RefStaff.Units.ID, the same id as this map's ObjectTypeId.
			map.Collection(StaffUnit.EmployeesProperty, RefStaff.Employees.ID);
			map.Collection(StaffUnit.AddressesProperty, RefStaff.Addresses.ID);
			map.Collection(StaffUnit.EmployeesFormatProperty, RefStaff.EmployeesFormat.ID);
			map.Collection(StaffUnit.EmplViewFieldsProperty, RefStaff.EmplViewFields.ID);
			map.Collection(StaffUnit.DepViewFieldsProperty, RefStaff.DepViewFields.ID);
			map.Collection(StaffUnit.PropertiesProperty, RefStaff.Properties.ID);
			map.Collection(StaffUnit.TabSectionsProperty, RefStaff.TabSections.ID);
			map.Collection(StaffUnit.UnitsProperty, RefStaff.Units.ID);

			// Here the field name, CardDepartmentID, differs from the property name, so the string
			// cannot be derived from the property.
			map.Reference(StaffUnit.DepartmentProperty, "CardDepartmentID");
			map.Reference(StaffUnit.KindProperty, "Kind");
			// Kind is mapped as a reference, while its companion KindSpecified is a plain field;
			// EmployeeKind follows the same pattern.
			map.Field(StaffUnit.KindSpecifiedProperty, "KindSpecified");
			map.Reference(StaffUnit.EmployeeKindProperty, "EmployeeKind");
			map.Field(StaffUnit.EmployeeKindSpecifiedProperty, "EmployeeKindSpecified");

			// The security property is bound with Read access; StaffUserSettingMapper declares no
			// security entry.
			map.Security(StaffUnit.SecurityProperty, ObjectAccessControlType.Read);
		}
	}

	/// <summary>
	/// Тип объекта "StaffUserSetting".
	/// </summary>
	public class StaffUserSettingMapper : DictionaryRowMapper<StaffUserSetting>
	{
		private static ObjectMap map;

		static StaffUserSettingMapper()
		{
			InitializeObjectMap();
		}

		public StaffUserSettingMapper(ObjectContext context) : base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override StaffUserSetting CreateObject(ObjectInitializationData data)
		{
			return new StaffUserSetting(data);
		}

		/// <summary>
		/// Follows the same pattern for the UserSettings section of RefStaff: plain fields and two
		/// references, with no collections and no security entry.
		/// </summary>
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = RefStaff.ID;
			map.ObjectTypeId = RefStaff.UserSettings.ID;
			
			map.Field(StaffUserSetting.ReservedProperty, "Reserved");
			map.Field(StaffUserSetting.IsSearchModeProperty, "IsSearchMode");
			map.Field(StaffUserSetting.SearchForProperty, "SearchFor");
			map.Field(StaffUserSetting.OpenModeProperty, "OpenMode");
			map.Field(StaffUserSetting.SyncFlagsProperty, "SyncFlags");
			map.Field(StaffUserSetting.AllUnitLayoutProperty, "AllUnitLayout");
			map.Field(StaffUserSetting.AllGroupLayoutProperty, "AllGroupLayout");
			map.Field(StaffUserSetting.AllEmployeeLayoutProperty, "AllEmployeeLayout");
			map.Field(StaffUserSetting.UnitKindSpecifiedProperty, "UnitKindSpecified");
			map.Field(StaffUserSetting.EmployeeKindSpecifiedProperty, "EmployeeKindSpecified");
			map.Field(StaffUserSetting.AllowEditInSelectionModeProperty, "AllowEditInSelectionMode");
			
			map.Reference(StaffUserSetting.UnitKindProperty, "UnitKind");
			map.Reference(StaffUserSetting.EmployeeKindProperty, "EmployeeKind");
		}
	}
}
