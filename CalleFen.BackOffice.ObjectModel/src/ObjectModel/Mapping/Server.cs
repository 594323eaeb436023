/*
 * Builds the field maps that bind object types to rows of sections in two card definitions: five
 * types belong to RefPartners and one to RefRoleModel. Each mapper subclasses
 * DictionaryRowMapper<T> and builds one static ObjectMap in its static constructor. All instances
 * of that mapper share this map. The map names the parent card, the section that holds the rows,
 * and how each property binds: as a plain field, a reference or a child collection. The two
 * overrides in each class return that shared map and wrap ObjectInitializationData in a new object
 * of the mapped type.
 */
namespace CalleFen.BackOffice.ObjectModel.Mapping
{

	/// <summary>
	/// Maps PartnersProperty to rows of the RefPartners.Properties section. It has the largest map
	/// in this namespace: plain fields, four references and two child collections.
	/// </summary>
	public class PartnersPropertyMapper: CalleFen.Platform.ObjectModel.Mapping.DictionaryRowMapper<PartnersProperty>
	{
	
		/// <summary>
		/// Only InitializeObjectMap assigns this field, so after the type is first used every call
		/// to GetObjectMap on any instance returns this same ObjectMap.
		/// </summary>
		private static CalleFen.Platform.ObjectModel.Mapping.ObjectMap map;
		
		/// <summary>
		/// The runtime runs a static constructor once per type, before the first instance is
		/// created or a static member is used. So the map is fully built before any instance can
		/// override-return it.
		/// </summary>
		static PartnersPropertyMapper()
		{
			InitializeObjectMap();
		}

		/// <summary>
		/// Only passes the context to the base class. Map state is static, so it does not depend on
		/// which context an instance gets.
		/// </summary>
		public PartnersPropertyMapper(CalleFen.Platform.ObjectModel.ObjectContext context) : base(context)
		{
		}

		/// <summary>
		/// Overrides the base member with the shared static map instead of building a new one per
		/// call or per instance.
		/// </summary>
		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			return map;
		}
		
		/// <summary>
		/// Overrides the base factory: the initialization data passes straight to the
		/// PartnersProperty constructor, with no checks here.
		/// </summary>
		protected override PartnersProperty CreateObject(CalleFen.Platform.ObjectModel.ObjectInitializationData data)
		{
			return new PartnersProperty(data);
		}

		/// <summary>
		/// The map is created first, because every Field, Reference and Collection call below
		/// registers on that instance.
		/// </summary>
		private static void InitializeObjectMap()
		{
			map = new CalleFen.Platform.ObjectModel.Mapping.ObjectMap();
			// The parent is the RefPartners card and the object type is its Properties section.
			// The other RefPartners mappers below differ only in the section ID and their
			// bindings.
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.Properties.ID;
			// Each string literal is the field key that its property binds to. Renaming a C#
			// property leaves the key unchanged, but editing the string changes which field is
			// read.
			map.Field(PartnersProperty.NameProperty, "Name");
			map.Field(PartnersProperty.ValueProperty, "Value");
			map.Field(PartnersProperty.OrderProperty, "Order");
			map.Field(PartnersProperty.ParamTypeProperty, "ParamType");
			map.Field(PartnersProperty.ParentFieldNameProperty, "ParentFieldName");
			map.Field(PartnersProperty.DisplayValueProperty, "DisplayValue");
			map.Field(PartnersProperty.ReadOnlyProperty, "ReadOnly");
			map.Field(PartnersProperty.CreationReadOnlyProperty, "CreationReadOnly");
			map.Field(PartnersProperty.RequiredProperty, "Required");
			map.Field(PartnersProperty.GateIDProperty, "GateID");
			map.Field(PartnersProperty.VarTypeIDProperty, "VarTypeID");
			map.Field(PartnersProperty.LeftProperty, "Left");
			map.Field(PartnersProperty.TopProperty, "Top");
			map.Field(PartnersProperty.WidthProperty, "Width");
			map.Field(PartnersProperty.HeightProperty, "Height");
			map.Field(PartnersProperty.PageProperty, "Page");
			map.Field(PartnersProperty.ChLeftProperty, "ChLeft");
			map.Field(PartnersProperty.ChTopProperty, "ChTop");
			map.Field(PartnersProperty.ChWidthProperty, "ChWidth");
			map.Field(PartnersProperty.ChHeightProperty, "ChHeight");
			map.Field(PartnersProperty.ChPageProperty, "ChPage");
			map.Field(PartnersProperty.HiddenProperty, "Hidden");
			map.Field(PartnersProperty.IsCollectionProperty, "IsCollection");
			map.Field(PartnersProperty.CaptionProperty, "Caption");
			map.Field(PartnersProperty.ValueChangeScriptProperty, "ValueChangeScript");
			map.Field(PartnersProperty.TableWidthProperty, "TableWidth");
			map.Field(PartnersProperty.ChTableWidthProperty, "ChTableWidth");
			map.Field(PartnersProperty.FontNameProperty, "FontName");
			map.Field(PartnersProperty.FontSizeProperty, "FontSize");
			map.Field(PartnersProperty.FontBoldProperty, "FontBold");
			map.Field(PartnersProperty.FontItalicProperty, "FontItalic");
			map.Field(PartnersProperty.FontColorProperty, "FontColor");
			map.Field(PartnersProperty.FontCharsetProperty, "FontCharset");
			map.Field(PartnersProperty.CollectionControlProperty, "CollectionControl");
			map.Field(PartnersProperty.UseResponsibleProperty, "UseResponsible");
			map.Field(PartnersProperty.ForDepartmentsProperty, "ForDepartments");
			map.Field(PartnersProperty.ForEmployeesProperty, "ForEmployees");
			map.Field(PartnersProperty.ImageProperty, "Image");
			map.Field(PartnersProperty.TextValueProperty, "TextValue");
			map.Field(PartnersProperty.ShowTypeProperty, "ShowType");
			map.Field(PartnersProperty.FlagsProperty, "Flags");
			map.Field(PartnersProperty.ChooseFormCaptionProperty, "ChooseFormCaption");
			map.Field(PartnersProperty.SearchFilterProperty, "SearchFilter");
			map.Field(PartnersProperty.RightsProperty, "Rights");
			// These four properties use Reference rather than Field, so the map records them as
			// references, apart from the plain values above.
			map.Reference(PartnersProperty.ItemTypeProperty, "ItemType");
			map.Reference(PartnersProperty.ParentPropProperty, "ParentProp");
			map.Reference(PartnersProperty.TabSectionIDProperty, "TabSectionID");
			map.Reference(PartnersProperty.FolderTypeIDProperty, "FolderTypeID");
			// Collections take a section ID rather than a field name. SelectedValues uses the same
			// ID that PartnersSelectedValueMapper sets as its ObjectTypeId.
			map.Collection(PartnersProperty.EnumValuesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefPartners.EnumValues.ID);
			map.Collection(PartnersProperty.SelectedValuesProperty, CalleFen.BackOffice.CardLib.CardDefs.RefPartners.SelectedValues.ID);
		}
	}

	/// <summary>
	/// Maps PartnersSelectedValue to rows of RefPartners.SelectedValues. Its map has two plain
	/// fields and no references or collections.
	/// </summary>
	public class PartnersSelectedValueMapper: CalleFen.Platform.ObjectModel.Mapping.DictionaryRowMapper<PartnersSelectedValue>
	{
	
		private static CalleFen.Platform.ObjectModel.Mapping.ObjectMap map;
		
		static PartnersSelectedValueMapper()
		{
			InitializeObjectMap();
		}

		public PartnersSelectedValueMapper(CalleFen.Platform.ObjectModel.ObjectContext context) : base(context)
		{
		}

		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			return map;
		}
		
		protected override PartnersSelectedValue CreateObject(CalleFen.Platform.ObjectModel.ObjectInitializationData data)
		{
			return new PartnersSelectedValue(data);
		}

		private static void InitializeObjectMap()
		{
			map = new CalleFen.Platform.ObjectModel.Mapping.ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.ID;
			// This ID matches the one PartnersPropertyMapper passes for its SelectedValuesProperty
			// collection.
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.SelectedValues.ID;
			map.Field(PartnersSelectedValue.SelectedValueProperty, "SelectedValue");
			map.Field(PartnersSelectedValue.OrderProperty, "Order");
		}
	}

	/// <summary>
	/// Maps PartnersTabSection to rows of RefPartners.TabSections. It uses plain fields only: a
	/// name, a table flag and two sets of position and size values, plain and Ch-prefixed.
	/// </summary>
	public class PartnersTabSectionMapper: CalleFen.Platform.ObjectModel.Mapping.DictionaryRowMapper<PartnersTabSection>
	{
	
		private static CalleFen.Platform.ObjectModel.Mapping.ObjectMap map;
		
		static PartnersTabSectionMapper()
		{
			InitializeObjectMap();
		}

		public PartnersTabSectionMapper(CalleFen.Platform.ObjectModel.ObjectContext context) : base(context)
		{
		}

		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			return map;
		}
		
		protected override PartnersTabSection CreateObject(CalleFen.Platform.ObjectModel.ObjectInitializationData data)
		{
			return new PartnersTabSection(data);
		}

		private static void InitializeObjectMap()
		{
			map = new CalleFen.Platform.ObjectModel.Mapping.ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.ID;
			// The Ch-prefixed keys are separate fields from Left, Top, Width, Height and Page.
			// Each key binds only to the property passed beside it.
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.TabSections.ID;
			map.Field(PartnersTabSection.SectionNameProperty, "SectionName");
			map.Field(PartnersTabSection.IsTableProperty, "IsTable");
			map.Field(PartnersTabSection.LeftProperty, "Left");
			map.Field(PartnersTabSection.TopProperty, "Top");
			map.Field(PartnersTabSection.WidthProperty, "Width");
			map.Field(PartnersTabSection.HeightProperty, "Height");
			map.Field(PartnersTabSection.PageProperty, "Page");
			map.Field(PartnersTabSection.ChLeftProperty, "ChLeft");
			map.Field(PartnersTabSection.ChTopProperty, "ChTop");
			map.Field(PartnersTabSection.ChWidthProperty, "ChWidth");
			map.Field(PartnersTabSection.ChHeightProperty, "ChHeight");
			map.Field(PartnersTabSection.ChPageProperty, "ChPage");
		}
	}

	/// <summary>
	/// Maps PartnersTitle to rows of RefPartners.Titles, with two plain string-keyed fields.
	/// </summary>
	public class PartnersTitleMapper: CalleFen.Platform.ObjectModel.Mapping.DictionaryRowMapper<PartnersTitle>
	{
	
		private static CalleFen.Platform.ObjectModel.Mapping.ObjectMap map;
		
		static PartnersTitleMapper()
		{
			InitializeObjectMap();
		}

		public PartnersTitleMapper(CalleFen.Platform.ObjectModel.ObjectContext context) : base(context)
		{
		}

		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			return map;
		}
		
		protected override PartnersTitle CreateObject(CalleFen.Platform.ObjectModel.ObjectInitializationData data)
		{
			return new PartnersTitle(data);
		}

		private static void InitializeObjectMap()
		{
			map = new CalleFen.Platform.ObjectModel.Mapping.ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.Titles.ID;
			map.Field(PartnersTitle.NameProperty, "Name");
			map.Field(PartnersTitle.AlternativeNameProperty, "AlternativeName");
		}
	}

	/// <summary>
	/// Maps PartnersUserSetting to rows of RefPartners.UserSettings, with seven plain fields and
	/// two references.
	/// </summary>
	public class PartnersUserSettingMapper: CalleFen.Platform.ObjectModel.Mapping.DictionaryRowMapper<PartnersUserSetting>
	{
	
		private static CalleFen.Platform.ObjectModel.Mapping.ObjectMap map;
		
		static PartnersUserSettingMapper()
		{
			InitializeObjectMap();
		}

		public PartnersUserSettingMapper(CalleFen.Platform.ObjectModel.ObjectContext context) : base(context)
		{
		}

		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			return map;
		}
		
		protected override PartnersUserSetting CreateObject(CalleFen.Platform.ObjectModel.ObjectInitializationData data)
		{
			return new PartnersUserSetting(data);
		}

		private static void InitializeObjectMap()
		{
			map = new CalleFen.Platform.ObjectModel.Mapping.ObjectMap();
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefPartners.UserSettings.ID;
			map.Field(PartnersUserSetting.ReservedProperty, "Reserved");
			map.Field(PartnersUserSetting.IsSearchModeProperty, "IsSearchMode");
			map.Field(PartnersUserSetting.SearchForProperty, "SearchFor");
			map.Field(PartnersUserSetting.OpenModeProperty, "OpenMode");
			map.Field(PartnersUserSetting.UnitKindSpecifiedProperty, "UnitKindSpecified");
			map.Field(PartnersUserSetting.EmployeeKindSpecifiedProperty, "EmployeeKindSpecified");
			map.Field(PartnersUserSetting.AllowEditInSelectionModeProperty, "AllowEditInSelectionMode");
			// UnitKind and EmployeeKind are mapped as references, while their Specified
			// counterparts above are plain fields bound separately.
			map.Reference(PartnersUserSetting.UnitKindProperty, "UnitKind");
			map.Reference(PartnersUserSetting.EmployeeKindProperty, "EmployeeKind");
		}
	}

	/// <summary>
	/// Maps RoleModelRoleConditionGroup even though the mapper's name lacks the inner "Role". The
	/// generic argument, CreateObject and the property owners all use RoleModelRoleConditionGroup.
	/// </summary>
	public class RoleModelConditionGroupMapper: CalleFen.Platform.ObjectModel.Mapping.DictionaryRowMapper<RoleModelRoleConditionGroup>
	{
	
		private static CalleFen.Platform.ObjectModel.Mapping.ObjectMap map;
		
		static RoleModelConditionGroupMapper()
		{
			InitializeObjectMap();
		}

		public RoleModelConditionGroupMapper(CalleFen.Platform.ObjectModel.ObjectContext context) : base(context)
		{
		}

		protected override CalleFen.Platform.ObjectModel.Mapping.ObjectMap GetObjectMap()
		{
			return map;
		}
		
		protected override RoleModelRoleConditionGroup CreateObject(CalleFen.Platform.ObjectModel.ObjectInitializationData data)
		{
			return new RoleModelRoleConditionGroup(data);
		}

		private static void InitializeObjectMap()
		{
			map = new CalleFen.Platform.ObjectModel.Mapping.ObjectMap();
			// This is the only mapper here whose parent is the RefRoleModel card instead of
			// RefPartners.
			map.ParentObjectId = CalleFen.BackOffice.CardLib.CardDefs.RefRoleModel.ID;
			map.ObjectTypeId = CalleFen.BackOffice.CardLib.CardDefs.RefRoleModel.ConditionGroups.ID;
			map.Field(RoleModelRoleConditionGroup.OperationProperty, "Operation");
			// The ConditionGroups collection uses the same section ID that is set as ObjectTypeId
			// above. So a row of this type holds a child collection drawn from its own section,
			// next to a separate Conditions collection.
			map.Collection(RoleModelRoleConditionGroup.ConditionGroupsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefRoleModel.ConditionGroups.ID);
			map.Collection(RoleModelRoleConditionGroup.ConditionsProperty, CalleFen.BackOffice.CardLib.CardDefs.RefRoleModel.Conditions.ID);
		}
	}
}
