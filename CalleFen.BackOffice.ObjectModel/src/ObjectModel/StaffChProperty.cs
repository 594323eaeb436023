/*
 * Describes one configurable staff property: its name, a loosely typed value, an order, display
 * and editing flags, and Guid links to an item type, a parent property, a gate and a tab section.
 * Each accessor reads or writes the inherited ObjectBase value store through the key registered
 * for it. Keys and accessors must stay paired, and each key's registered type must match its
 * getter's cast. Two child collections hang off the property: StaffChEnumValue entries with ID and
 * name pairs, and StaffChSelectedValue entries with a value and an order.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	public class StaffChProperty : ObjectBase
	{
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StaffChProperty));
		/// <summary>
		/// Registered as typeof(object), so the Value accessor applies no cast and any value type
		/// can be stored; readers cast it themselves.
		/// </summary>
		public static readonly ObjectProperty ValueProperty = ObjectProperty.Register("Value", typeof(object), typeof(StaffChProperty));
		public static readonly ObjectProperty OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffChProperty));
		/// <summary>
		/// The registered type is the StaffChPropertyParamType enum, which the ParamType getter
		/// unboxes to.
		/// </summary>
		public static readonly ObjectProperty ParamTypeProperty = ObjectProperty.Register("ParamType", typeof(StaffChPropertyParamType), typeof(StaffChProperty));
		/// <summary>
		/// These links are held as Guid values rather than loaded objects, and their getters unbox
		/// to Guid, so a boxed Guid must be stored under each key.
		/// </summary>
		public static readonly ObjectProperty ItemTypeProperty = ObjectProperty.Register("ItemType", typeof(Guid), typeof(StaffChProperty));
		public static readonly ObjectProperty ParentPropProperty = ObjectProperty.Register("ParentProp", typeof(Guid), typeof(StaffChProperty));
		public static readonly ObjectProperty ParentFieldNameProperty = ObjectProperty.Register("ParentFieldName", typeof(string), typeof(StaffChProperty));
		public static readonly ObjectProperty DisplayValueProperty = ObjectProperty.Register("DisplayValue", typeof(string), typeof(StaffChProperty));
		public static readonly ObjectProperty ReadOnlyProperty = ObjectProperty.Register("ReadOnly", typeof(bool), typeof(StaffChProperty));
		public static readonly ObjectProperty CreationReadOnlyProperty = ObjectProperty.Register("CreationReadOnly", typeof(bool), typeof(StaffChProperty));
		public static readonly ObjectProperty RequiredProperty = ObjectProperty.Register("Required", typeof(bool), typeof(StaffChProperty));
		public static readonly ObjectProperty GateIDProperty = ObjectProperty.Register("GateID", typeof(Guid), typeof(StaffChProperty));
		public static readonly ObjectProperty VarTypeIDProperty = ObjectProperty.Register("VarTypeID", typeof(int), typeof(StaffChProperty));
		public static readonly ObjectProperty HiddenProperty = ObjectProperty.Register("Hidden", typeof(bool), typeof(StaffChProperty));
		public static readonly ObjectProperty IsCollectionProperty = ObjectProperty.Register("IsCollection", typeof(bool), typeof(StaffChProperty));
		public static readonly ObjectProperty TabSectionIDProperty = ObjectProperty.Register("TabSectionID", typeof(Guid), typeof(StaffChProperty));
		/// <summary>
		/// Held as a System.Drawing.Image object, so the getter's cast is a reference conversion
		/// and not an unboxing.
		/// </summary>
		public static readonly ObjectProperty ImageProperty = ObjectProperty.Register("Image", typeof(Image), typeof(StaffChProperty));
		public static readonly ObjectProperty TextValueProperty = ObjectProperty.Register("TextValue", typeof(string), typeof(StaffChProperty));

		/// <summary>
		/// Collection-typed keys; unlike GroupItems in StaffGroup, both accessors below have
		/// setters, so a caller can swap the whole collection as well as edit its items.
		/// </summary>
		public static readonly ObjectProperty ChEnumValuesProperty = ObjectProperty.Register("ChEnumValues", typeof(ObjectCollection<StaffChEnumValue>), typeof(StaffChProperty));
		public static readonly ObjectProperty ChSelectedValuesProperty = ObjectProperty.Register("ChSelectedValues", typeof(ObjectCollection<StaffChSelectedValue>), typeof(StaffChProperty));


		/// <summary>
		/// Both constructors are internal; the second hands its initialization data to the
		/// ObjectBase constructor.
		/// </summary>
		internal StaffChProperty() {}
		internal StaffChProperty(ObjectInitializationData data) : base(data) {}

		public string Name { get { return (string) GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
		/// <summary>
		/// No cast is applied here, so whatever GetValue returns for the key reaches the caller
		/// unchanged.
		/// </summary>
		public object Value { get { return GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
		/// <summary>
		/// The int, bool and Guid getters in this class unbox, so each key must hold a boxed value
		/// of exactly the registered type.
		/// </summary>
		public int Order { get { return (int) GetValue(OrderProperty); } set { SetValue(OrderProperty, value); } }
		public StaffChPropertyParamType ParamType { get { return (StaffChPropertyParamType) GetValue(ParamTypeProperty); } set { SetValue(ParamTypeProperty, value); } }
		public Guid ItemType { get { return (Guid) GetValue(ItemTypeProperty); } set { SetValue(ItemTypeProperty, value); } }
		public Guid ParentProp { get { return (Guid) GetValue(ParentPropProperty); } set { SetValue(ParentPropProperty, value); } }
		public string ParentFieldName { get { return (string) GetValue(ParentFieldNameProperty); } set { SetValue(ParentFieldNameProperty, value); } }
		public string DisplayValue { get { return (string) GetValue(DisplayValueProperty); } set { SetValue(DisplayValueProperty, value); } }
		public bool ReadOnly { get { return (bool) GetValue(ReadOnlyProperty); } set { SetValue(ReadOnlyProperty, value); } }
		public bool CreationReadOnly { get { return (bool) GetValue(CreationReadOnlyProperty); } set { SetValue(CreationReadOnlyProperty, value); } }
		public bool Required { get { return (bool) GetValue(RequiredProperty); } set { SetValue(RequiredProperty, value); } }
		public Guid GateID { get { return (Guid) GetValue(GateIDProperty); } set { SetValue(GateIDProperty, value); } }
		public int VarTypeID { get { return (int) GetValue(VarTypeIDProperty); } set { SetValue(VarTypeIDProperty, value); } }
		public bool Hidden { get { return (bool) GetValue(HiddenProperty); } set { SetValue(HiddenProperty, value); } }
		public bool IsCollection { get { return (bool) GetValue(IsCollectionProperty); } set { SetValue(IsCollectionProperty, value); } }
		public Guid TabSectionID { get { return (Guid) GetValue(TabSectionIDProperty); } set { SetValue(TabSectionIDProperty, value); } }
		public Image Image { get { return (Image) GetValue(ImageProperty); } set { SetValue(ImageProperty, value); } }
		public string TextValue { get { return (string) GetValue(TextValueProperty); } set { SetValue(TextValueProperty, value); } }
		/// <summary>
		/// Setting stores a new collection under the key; getting returns the stored collection,
		/// which callers can then edit in place.
		/// </summary>
		public ObjectCollection<StaffChEnumValue> ChEnumValues { get { return (ObjectCollection<StaffChEnumValue>) GetValue(ChEnumValuesProperty); } set { SetValue(ChEnumValuesProperty, value); } }
		public ObjectCollection<StaffChSelectedValue> ChSelectedValues { get { return (ObjectCollection<StaffChSelectedValue>) GetValue(ChSelectedValuesProperty); } set { SetValue(ChSelectedValuesProperty, value); } }
	}
}
