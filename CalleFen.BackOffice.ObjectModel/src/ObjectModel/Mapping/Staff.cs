/*
 * Builds one static column map per staff-directory object type, so the platform's dictionary
 * mappers can turn stored rows into typed objects. Each mapper's static constructor runs
 * InitializeObjectMap once. That call sets section IDs from RefStaff and ties each property
 * descriptor to storage through Field, Reference, Collection or Security, and the result sits in a
 * private static field shared by every instance. A mapper instance only passes its ObjectContext
 * to the base class and answers two overrides: GetObjectMap hands back the shared map and
 * CreateObject wraps initialization data in the object type. Every row mapper uses RefStaff.ID as
 * its ParentObjectId, and StaffMapper, the only DictionaryMapper, uses that same ID as its own
 * ObjectTypeId. Several Collection entries name section IDs that other mappers here use as
 * ObjectTypeId, so related maps must change together.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using System;
	using System.ComponentModel;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.BackOffice.CardLib.CardDefs;

	/// <summary>
	/// Maps employee rows with the largest map here: plain columns, references that also name
	/// columns of the referenced row, four child collections and an object-level security entry.
	/// </summary>
	public class StaffEmployeeMapper : DictionaryRowMapper<StaffEmployee>
	{
		/// <summary>
		/// C# runs a static constructor once, before the first instance is created or any static
		/// member is used, so map is set before GetObjectMap can run. If InitializeObjectMap
		/// throws, every later use of the type fails with TypeInitializationException. The same
		/// holds for each mapper below.
		/// </summary>
		static StaffEmployeeMapper()
		{
			InitializeObjectMap();
		}
	
		/// <summary>
		/// The context goes only to the base mapper; the map is not built per instance, so creating
		/// mappers for many contexts never rebuilds it.
		/// </summary>
		public StaffEmployeeMapper(ObjectContext context)
			: base(context)
		{
		}
	
		/// <summary>
		/// Returns the one static ObjectMap to every instance, so any change made to the returned
		/// map would be seen by all instances of this mapper.
		/// </summary>
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffEmployee CreateObject(ObjectInitializationData data)
		{
			return new StaffEmployee(data);
		}

		/// <summary>
		/// Assigned only in InitializeObjectMap; it has no initializer, so it stays null until the
		/// static constructor has run.
		/// </summary>
		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// ParentObjectId names the whole staff directory card, while ObjectTypeId names the
			// Employees section inside it; every row mapper in this file pairs the same parent
			// with its own section.
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Employees.ID;
			
		
			// Each Field call pairs a property descriptor with a column name. Here the column is
			// the property name without its Property suffix, e.g. FirstNameProperty is read from
			// FirstName.
			map.Field(StaffEmployee.FirstNameProperty, "FirstName");
			map.Field(StaffEmployee.MiddleNameProperty, "MiddleName");
			map.Field(StaffEmployee.LastNameProperty, "LastName");
			map.Field(StaffEmployee.AccountNameProperty, "AccountName");
			map.Field(StaffEmployee.RoomNumberProperty, "RoomNumber");
			map.Field(StaffEmployee.PhoneProperty, "Phone");
			map.Field(StaffEmployee.MobilePhoneProperty, "MobilePhone");
			map.Field(StaffEmployee.CalendarIDProperty, "CalendarID");
			map.Field(StaffEmployee.HomePhoneProperty, "HomePhone");
			map.Field(StaffEmployee.IPPhoneProperty, "IPPhone");
			map.Field(StaffEmployee.FaxProperty, "Fax");
			map.Field(StaffEmployee.EmailProperty, "Email");
			map.Field(StaffEmployee.RoutingTypeProperty, "RoutingType");
			map.Field(StaffEmployee.IDNumberProperty, "IDNumber");
			map.Field(StaffEmployee.IDIssuedByProperty, "IDIssuedBy");
			map.Field(StaffEmployee.BirthDateProperty, "BirthDate");
			map.Field(StaffEmployee.CommentsProperty, "Comments");
			map.Field(StaffEmployee.StatusProperty, "Status");
			map.Field(StaffEmployee.InactiveStatusProperty, "InactiveStatus");
			map.Field(StaffEmployee.NotAvailableProperty, "NotAvailable");
			map.Field(StaffEmployee.NotSearchableProperty, "NotSearchable");
			map.Field(StaffEmployee.GenderProperty, "Gender");
			map.Field(StaffEmployee.SyncTagProperty, "SyncTag");
			map.Field(StaffEmployee.ADsNotSynchronizeProperty, "ADsNotSynchronize");
			map.Field(StaffEmployee.ImportanceProperty, "Importance");
			map.Field(StaffEmployee.AccountSIDProperty, "AccountSID");
			map.Field(StaffEmployee.DisplayStringProperty, "DisplayString");
			map.Field(StaffEmployee.ClockNumberProperty, "ClockNumber");
			map.Field(StaffEmployee.IDCodeProperty, "IDCode");
			map.Field(StaffEmployee.IsDefaultProperty, "IsDefault");
			map.Field(StaffEmployee.ShowAccountDialogProperty, "ShowAccountDialog");
			map.Field(StaffEmployee.ShowCertificateWindowProperty, "ShowCertificateWindow");
			map.Field(StaffEmployee.LockedFromProperty, "LockedFrom");
			map.Field(StaffEmployee.LockedToProperty, "LockedTo");
			map.Field(StaffEmployee.StartDateProperty, "StartDate");
			map.Field(StaffEmployee.EndDateProperty, "EndDate");
			map.Field(StaffEmployee.CardEmployeeKindSpecifiedProperty, "CardEmployeeKindSpecified");
			map.Field(StaffEmployee.UseThinClientProperty, "UseThinClient");
			map.Field(StaffEmployee.AskForKeyContainerPasswordProperty, "AskForKeyContainerPassword");
			// Position is stored as a reference in the Position column. Each WithLinkedField pair
			// gives a name and a column of the referenced row, e.g. PositionName with Name; Name
			// and ShortName are columns that StaffPositionMapper maps.
			map.Reference(StaffEmployee.PositionProperty, "Position")
				.WithLinkedField("PositionName", "Name")
				.WithLinkedField("ShortPositionName", "ShortName")
			;
			// Manager_FName, Manager_MName and Manager_LName pair with FirstName, MiddleName and
			// LastName, the same columns this employee map declares above.
			map.Reference(StaffEmployee.ManagerProperty, "Manager")
				.WithLinkedField("Manager_FName", "FirstName")
				.WithLinkedField("Manager_MName", "MiddleName")
				.WithLinkedField("Manager_LName", "LastName")
			;
			// These references name only their stored column and add no linked fields, so no
			// columns of the referenced row are declared for them.
			map.Reference(StaffEmployee.ActiveEmployeeProperty, "ActiveEmployee");
			map.Reference(StaffEmployee.PersonalFolderProperty, "PersonalFolder");
			// The column name differs from the property here: CardEmployeeProperty is read from
			// CardEmployeeID, so renaming either side must keep this string in step.
			map.Reference(StaffEmployee.CardEmployeeProperty, "CardEmployeeID");
			map.Reference(StaffEmployee.CardEmployeeKindProperty, "CardEmployeeKind");
			map.Reference(StaffEmployee.DelegateFolderProperty, "DelegateFolder");
			// Collections are tied by section ID, not by column name; NameCases and Pictures below
			// use the IDs that StaffNameCaseMapper and StaffPictureMapper set as their
			// ObjectTypeId.
			map.Collection(StaffEmployee.DeputiesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Deputies.ID);
			map.Collection(StaffEmployee.NameCasesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.NameCases.ID);
			map.Collection(StaffEmployee.PicturesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Pictures.ID);
			// ChProperties is a different section ID from RefStaff.Properties, which is the
			// section StaffPropertyMapper's map is built on.
			map.Collection(StaffEmployee.ChPropertiesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ChProperties.ID);
			// In this file, only the employee map and the role map register Security, both with
			// ObjectAccessControlType.Object.
			map.Security(StaffEmployee.SecurityProperty, ObjectAccessControlType.Object);
				
		}
	}
	
	/// <summary>
	/// Maps EmployeesFormat rows into StaffEmployeesFormat: five plain columns, no references and
	/// no collections.
	/// </summary>
	public class StaffEmployeesFormatMapper : DictionaryRowMapper<StaffEmployeesFormat>
	{
		static StaffEmployeesFormatMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffEmployeesFormatMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffEmployeesFormat CreateObject(ObjectInitializationData data)
		{
			return new StaffEmployeesFormat(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.EmployeesFormat.ID;
			
		
			// Order, FieldName and FirstLetterOnly are mapped the same way in
			// StaffEmplViewFieldMapper; this map adds Prefix and Suffix, and that one adds
			// SectionId.
			map.Field(StaffEmployeesFormat.OrderProperty, "Order");
			map.Field(StaffEmployeesFormat.FieldNameProperty, "FieldName");
			map.Field(StaffEmployeesFormat.FirstLetterOnlyProperty, "FirstLetterOnly");
			map.Field(StaffEmployeesFormat.PrefixProperty, "Prefix");
			map.Field(StaffEmployeesFormat.SuffixProperty, "Suffix");
				
		}
	}
	
	/// <summary>
	/// Maps EmplViewFields rows into StaffEmplViewField; the Staff map's collection uses the
	/// separate AllEmplViewFields section ID, not this one.
	/// </summary>
	public class StaffEmplViewFieldMapper : DictionaryRowMapper<StaffEmplViewField>
	{
		static StaffEmplViewFieldMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffEmplViewFieldMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffEmplViewField CreateObject(ObjectInitializationData data)
		{
			return new StaffEmplViewField(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.EmplViewFields.ID;
			
		
			map.Field(StaffEmplViewField.OrderProperty, "Order");
			map.Field(StaffEmplViewField.FieldNameProperty, "FieldName");
			map.Field(StaffEmplViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
			// SectionId is mapped as a plain field, not a reference, so no columns of a linked row
			// are declared with it.
			map.Field(StaffEmplViewField.SectionIdProperty, "SectionId");
				
		}
	}
	
	/// <summary>
	/// Maps EnumValues rows; StaffPropertyMapper's EnumValuesProperty collection names this same
	/// section ID, so a change to either must keep them equal.
	/// </summary>
	public class StaffEnumValueMapper : DictionaryRowMapper<StaffEnumValue>
	{
		static StaffEnumValueMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffEnumValueMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffEnumValue CreateObject(ObjectInitializationData data)
		{
			return new StaffEnumValue(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.EnumValues.ID;
			
		
			map.Field(StaffEnumValue.ValueIDProperty, "ValueID");
			map.Field(StaffEnumValue.ValueNameProperty, "ValueName");
				
		}
	}
	
	/// <summary>
	/// The mapped type is StaffGroupItem, and the map is built on the Group section, while the
	/// Staff map's Groups collection points to AlternateHierarchy instead.
	/// </summary>
	public class StaffGroupMapper : DictionaryRowMapper<StaffGroupItem>
	{
		static StaffGroupMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffGroupMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffGroupItem CreateObject(ObjectInitializationData data)
		{
			return new StaffGroupItem(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Group.ID;
			
		
			// EmployeeID is mapped twice: as a plain field into EmployeeIdProperty here and as a
			// reference into EmployeeProperty below. Renaming the column means changing both
			// calls.
			map.Field(StaffGroupItem.EmployeeIdProperty, "EmployeeID");
			map.Field(StaffGroupItem.SyncTagProperty, "SyncTag");
			map.Field(StaffGroupItem.RoleProperty, "Role");
			// Group is read from ParentRowID rather than from a named data column, so each item is
			// linked to its group through its parent row ID.
			map.Reference(StaffGroupItem.GroupProperty, "ParentRowID");
			// Each linked field keeps the same name on both sides, e.g. LastName with LastName,
			// and all six are columns that the employee map also declares.
			map.Reference(StaffGroupItem.EmployeeProperty, "EmployeeID")
				.WithLinkedField("LastName", "LastName")
				.WithLinkedField("FirstName", "FirstName")
				.WithLinkedField("MiddleName", "MiddleName")
				.WithLinkedField("Phone", "Phone")
				.WithLinkedField("Email", "Email")
				.WithLinkedField("AccountName", "AccountName")
			;
		}
	}
	
	/// <summary>
	/// Maps the staff directory as a whole. It derives from DictionaryMapper rather than
	/// DictionaryRowMapper and declares only nine collections, one per section, with no fields or
	/// references.
	/// </summary>
	public class StaffMapper : DictionaryMapper<Staff>
	{
		static StaffMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override Staff CreateObject(ObjectInitializationData data)
		{
			return new Staff(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// No ParentObjectId is set, because this object type is RefStaff.ID itself, the ID
			// every row mapper in the file uses as its parent.
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.Collection(Staff.UnitsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Units.ID);
			// Roles and Positions use the same section IDs that StaffRoleMapper and
			// StaffPositionMapper set as their ObjectTypeId.
			map.Collection(Staff.RolesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Roles.ID);
			// Groups maps to the AlternateHierarchy section, not to RefStaff.Group, which is the
			// section StaffGroupMapper uses.
			map.Collection(Staff.GroupsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.AlternateHierarchy.ID);
			map.Collection(Staff.PositionsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Positions.ID);
			map.Collection(Staff.UserSettingsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.UserSettings.ID);
			map.Collection(Staff.AllDepViewFieldsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.AllDepViewFields.ID);
			map.Collection(Staff.AllEmplViewFieldsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.AllEmplViewFields.ID);
			map.Collection(Staff.AllGrpViewFieldsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.AllGrpViewFields.ID);
			map.Collection(Staff.ADsMappingProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ADsMapping.ID);
		}
	}
	
	/// <summary>
	/// Maps NameCases rows, the section named by the employee map's NameCases collection. Each row
	/// carries a NameCase column beside first, middle and last name columns.
	/// </summary>
	public class StaffNameCaseMapper : DictionaryRowMapper<StaffNameCase>
	{
		static StaffNameCaseMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffNameCaseMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffNameCase CreateObject(ObjectInitializationData data)
		{
			return new StaffNameCase(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.NameCases.ID;
			
		
			map.Field(StaffNameCase.NameCaseProperty, "NameCase");
			map.Field(StaffNameCase.FirstNameProperty, "FirstName");
			map.Field(StaffNameCase.MiddleNameProperty, "MiddleName");
			map.Field(StaffNameCase.LastNameProperty, "LastName");
				
		}
	}
	
	/// <summary>
	/// Maps Pictures rows, the section named by the employee map's Pictures collection, into a
	/// Picture column and an ImageFormat column.
	/// </summary>
	public class StaffPictureMapper : DictionaryRowMapper<StaffPicture>
	{
		static StaffPictureMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffPictureMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffPicture CreateObject(ObjectInitializationData data)
		{
			return new StaffPicture(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Pictures.ID;
			
		
			map.Field(StaffPicture.PictureProperty, "Picture");
			map.Field(StaffPicture.ImageFormatProperty, "ImageFormat");
				
		}
	}
	
	/// <summary>
	/// Maps Positions rows; Name and ShortName here are the columns that the employee map's
	/// Position reference declares as PositionName and ShortPositionName.
	/// </summary>
	public class StaffPositionMapper : DictionaryRowMapper<StaffPosition>
	{
		static StaffPositionMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffPositionMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffPosition CreateObject(ObjectInitializationData data)
		{
			return new StaffPosition(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Positions.ID;
			
		
			map.Field(StaffPosition.NameProperty, "Name");
			map.Field(StaffPosition.ImportanceProperty, "Importance");
			map.Field(StaffPosition.SyncTagProperty, "SyncTag");
			map.Field(StaffPosition.CommentsProperty, "Comments");
			// Genitive through Prepositional are five separate plain columns, one per case form,
			// each stored apart from Name.
			map.Field(StaffPosition.GenitiveProperty, "Genitive");
			map.Field(StaffPosition.DativeProperty, "Dative");
			map.Field(StaffPosition.AccusativeProperty, "Accusative");
			map.Field(StaffPosition.InstrumentalProperty, "Instrumental");
			map.Field(StaffPosition.PrepositionalProperty, "Prepositional");
			map.Field(StaffPosition.ShortNameProperty, "ShortName");
			map.Field(StaffPosition.PersonalFolderTypeProperty, "PersonalFolderType");
				
		}
	}
	
	/// <summary>
	/// Maps Properties rows into StaffProperty: many plain columns, four references that name only
	/// their stored column, and two child collections.
	/// </summary>
	public class StaffPropertyMapper : DictionaryRowMapper<StaffProperty>
	{
		static StaffPropertyMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffPropertyMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffProperty CreateObject(ObjectInitializationData data)
		{
			return new StaffProperty(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Properties.ID;
			
		
			map.Field(StaffProperty.NameProperty, "Name");
			map.Field(StaffProperty.ValueProperty, "Value");
			map.Field(StaffProperty.OrderProperty, "Order");
			map.Field(StaffProperty.ParamTypeProperty, "ParamType");
			map.Field(StaffProperty.ParentFieldNameProperty, "ParentFieldName");
			map.Field(StaffProperty.DisplayValueProperty, "DisplayValue");
			map.Field(StaffProperty.ReadOnlyProperty, "ReadOnly");
			map.Field(StaffProperty.CreationReadOnlyProperty, "CreationReadOnly");
			map.Field(StaffProperty.RequiredProperty, "Required");
			map.Field(StaffProperty.GateIDProperty, "GateID");
			map.Field(StaffProperty.VarTypeIDProperty, "VarTypeID");
			// Layout comes in two parallel sets, Left, Top, Width, Height and Page plus the same
			// names prefixed Ch, and TableWidth likewise has ChTableWidth; each is its own column.
			map.Field(StaffProperty.LeftProperty, "Left");
			map.Field(StaffProperty.TopProperty, "Top");
			map.Field(StaffProperty.WidthProperty, "Width");
			map.Field(StaffProperty.HeightProperty, "Height");
			map.Field(StaffProperty.PageProperty, "Page");
			map.Field(StaffProperty.ChLeftProperty, "ChLeft");
			map.Field(StaffProperty.ChTopProperty, "ChTop");
			map.Field(StaffProperty.ChWidthProperty, "ChWidth");
			map.Field(StaffProperty.ChHeightProperty, "ChHeight");
			map.Field(StaffProperty.ChPageProperty, "ChPage");
			map.Field(StaffProperty.HiddenProperty, "Hidden");
			map.Field(StaffProperty.IsCollectionProperty, "IsCollection");
			map.Field(StaffProperty.CaptionProperty, "Caption");
			map.Field(StaffProperty.ValueChangeScriptProperty, "ValueChangeScript");
			map.Field(StaffProperty.TableWidthProperty, "TableWidth");
			map.Field(StaffProperty.ChTableWidthProperty, "ChTableWidth");
			map.Field(StaffProperty.FontNameProperty, "FontName");
			map.Field(StaffProperty.FontSizeProperty, "FontSize");
			map.Field(StaffProperty.FontBoldProperty, "FontBold");
			map.Field(StaffProperty.FontItalicProperty, "FontItalic");
			map.Field(StaffProperty.FontColorProperty, "FontColor");
			map.Field(StaffProperty.FontCharsetProperty, "FontCharset");
			map.Field(StaffProperty.CollectionControlProperty, "CollectionControl");
			map.Field(StaffProperty.UseResponsibleProperty, "UseResponsible");
			map.Field(StaffProperty.ForDepartmentsProperty, "ForDepartments");
			map.Field(StaffProperty.ForEmployeesProperty, "ForEmployees");
			map.Field(StaffProperty.ImageProperty, "Image");
			map.Field(StaffProperty.TextValueProperty, "TextValue");
			map.Field(StaffProperty.ShowTypeProperty, "ShowType");
			map.Field(StaffProperty.FlagsProperty, "Flags");
			map.Field(StaffProperty.ChooseFormCaptionProperty, "ChooseFormCaption");
			map.Field(StaffProperty.SearchFilterProperty, "SearchFilter");
			map.Field(StaffProperty.RightsProperty, "Rights");
			map.Reference(StaffProperty.ItemTypeProperty, "ItemType");
			map.Reference(StaffProperty.ParentPropProperty, "ParentProp");
			// TabSectionID is mapped as a reference, whereas StaffEmplViewField's SectionId is a
			// plain field; StaffTabSectionMapper maps the TabSections section.
			map.Reference(StaffProperty.TabSectionIDProperty, "TabSectionID");
			map.Reference(StaffProperty.FolderTypeIDProperty, "FolderTypeID");
			// EnumValues and SelectedValues are the section IDs that StaffEnumValueMapper and
			// StaffSelectedValueMapper set as their ObjectTypeId.
			map.Collection(StaffProperty.EnumValuesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.EnumValues.ID);
			map.Collection(StaffProperty.SelectedValuesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.SelectedValues.ID);
				
		}
	}
	
	/// <summary>
	/// Maps Roles rows. Like the employee map, it has AccountName, AccountSID, ADsNotSynchronize
	/// and NotAvailable columns and an object-level security entry.
	/// </summary>
	public class StaffRoleMapper : DictionaryRowMapper<StaffRole>
	{
		static StaffRoleMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffRoleMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffRole CreateObject(ObjectInitializationData data)
		{
			return new StaffRole(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Roles.ID;
			
		
			map.Field(StaffRole.NameProperty, "Name");
			map.Field(StaffRole.CommentsProperty, "Comments");
			map.Field(StaffRole.IsPersonalProperty, "IsPersonal");
			map.Field(StaffRole.AccountNameProperty, "AccountName");
			map.Field(StaffRole.RefreshADsGroupProperty, "RefreshADsGroup");
			map.Field(StaffRole.ADsNotSynchronizeProperty, "ADsNotSynchronize");
			map.Field(StaffRole.AccountSIDProperty, "AccountSID");
			map.Field(StaffRole.NotAvailableProperty, "NotAvailable");
			// Contains and RoleFolders are child collections keyed by section ID, and no mapper in
			// this file uses either ID as its ObjectTypeId.
			map.Collection(StaffRole.ContainsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.Contains.ID);
			map.Collection(StaffRole.RoleFoldersProperty, CalleFen.BackOffice.CardLib.CardDefs.RefStaff.RoleFolders.ID);
			map.Security(StaffRole.SecurityProperty, ObjectAccessControlType.Object);
				
		}
	}
	
	/// <summary>
	/// Maps SelectedValues rows into a SelectedValue column and an Order column, with no references
	/// or collections.
	/// </summary>
	public class StaffSelectedValueMapper : DictionaryRowMapper<StaffSelectedValue>
	{
		static StaffSelectedValueMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffSelectedValueMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffSelectedValue CreateObject(ObjectInitializationData data)
		{
			return new StaffSelectedValue(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.SelectedValues.ID;
			
		
			map.Field(StaffSelectedValue.SelectedValueProperty, "SelectedValue");
			map.Field(StaffSelectedValue.OrderProperty, "Order");
				
		}
	}
	
	/// <summary>
	/// Maps TabSections rows: SectionName, IsTable and the same two parallel layout sets as the
	/// property map, without the table-width pair.
	/// </summary>
	public class StaffTabSectionMapper : DictionaryRowMapper<StaffTabSection>
	{
		static StaffTabSectionMapper()
		{
			InitializeObjectMap();
		}
	
		public StaffTabSectionMapper(ObjectContext context)
			: base(context)
		{
		}
	
		protected override ObjectMap GetObjectMap()
		{
			return map;
		}
	
		protected override StaffTabSection CreateObject(ObjectInitializationData data)
		{
			return new StaffTabSection(data);
		}

		private static ObjectMap map;
		
		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefStaff.TabSections.ID;
			
		
			map.Field(StaffTabSection.SectionNameProperty, "SectionName");
			map.Field(StaffTabSection.IsTableProperty, "IsTable");
			map.Field(StaffTabSection.LeftProperty, "Left");
			map.Field(StaffTabSection.TopProperty, "Top");
			map.Field(StaffTabSection.WidthProperty, "Width");
			map.Field(StaffTabSection.HeightProperty, "Height");
			map.Field(StaffTabSection.PageProperty, "Page");
			map.Field(StaffTabSection.ChLeftProperty, "ChLeft");
			map.Field(StaffTabSection.ChTopProperty, "ChTop");
			map.Field(StaffTabSection.ChWidthProperty, "ChWidth");
			map.Field(StaffTabSection.ChHeightProperty, "ChHeight");
			map.Field(StaffTabSection.ChPageProperty, "ChPage");
				
		}
	}
}
