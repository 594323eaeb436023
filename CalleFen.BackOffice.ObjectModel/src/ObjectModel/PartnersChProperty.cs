/*
 * Describes one property shown on a card: its name, its current value and the flags that control
 * how it can be edited and displayed. Twenty registered properties keep all of its state in the
 * ObjectBase store. The class adds no logic beyond typed access, so each getter just casts back to
 * the type given at registration. The value itself is an untyped object, with DisplayValue and
 * TextValue kept as separate strings, and the nested lists hold PartnersChEnumValue and
 * PartnersChSelectedValue objects.
 */
using CalleFen.Platform.ObjectModel;
using System;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>Свойства карточки</summary>
	public class PartnersChProperty : ObjectBase
	{
		public static ObjectProperty NameProperty = ObjectProperty.Register("Name",                   typeof(string),  typeof(PartnersChProperty));
		/// <summary>
		/// Registered as object, so SetValue takes any type for this key, and the Value getter
		/// returns the result without a cast; callers must cast it themselves.
		/// </summary>
		public static ObjectProperty ValueProperty = ObjectProperty.Register("Value",                  typeof(object),  typeof(PartnersChProperty));
		public static ObjectProperty OrderProperty = ObjectProperty.Register("Order",                  typeof(int),     typeof(PartnersChProperty));
		/// <summary>
		/// Typed as the PartnersChPropertyParamType enum; the ParamType getter casts straight to
		/// that enum.
		/// </summary>
		public static ObjectProperty ParamTypeProperty = ObjectProperty.Register("ParamType",             typeof(PartnersChPropertyParamType), typeof(PartnersChProperty));
		/// <summary>
		/// ItemType, ParentProp, GateID and TabSectionID are all Guid references to other items,
		/// and their getters unbox, so a stored value that is not a Guid throws.
		/// </summary>
		public static ObjectProperty ItemTypeProperty = ObjectProperty.Register("ItemType",             typeof(System.Guid), typeof(PartnersChProperty));
		public static ObjectProperty ParentPropProperty = ObjectProperty.Register("ParentProp",            typeof(System.Guid), typeof(PartnersChProperty));
		/// <summary>
		/// This is a string name, kept apart from the Guid in ParentProp; the class does not check
		/// that the two agree.
		/// </summary>
		public static ObjectProperty ParentFieldNameProperty = ObjectProperty.Register("ParentFieldName",       typeof(string),  typeof(PartnersChProperty));
		public static ObjectProperty DisplayValueProperty = ObjectProperty.Register("DisplayValue",          typeof(string),  typeof(PartnersChProperty));
		/// <summary>
		/// ReadOnly, CreationReadOnly, Required and Hidden are independent flags; nothing here
		/// stops them from being combined, for example Required together with Hidden.
		/// </summary>
		public static ObjectProperty ReadOnlyProperty = ObjectProperty.Register("ReadOnly",               typeof(bool),    typeof(PartnersChProperty));
		public static ObjectProperty CreationReadOnlyProperty = ObjectProperty.Register("CreationReadOnly",       typeof(bool),    typeof(PartnersChProperty));
		public static ObjectProperty RequiredProperty = ObjectProperty.Register("Required",               typeof(bool),    typeof(PartnersChProperty));
		public static ObjectProperty GateIDProperty = ObjectProperty.Register("GateID",                 typeof(System.Guid), typeof(PartnersChProperty));
		public static ObjectProperty VarTypeIDProperty = ObjectProperty.Register("VarTypeID",              typeof(int),     typeof(PartnersChProperty));
		public static ObjectProperty HiddenProperty = ObjectProperty.Register("Hidden",                 typeof(bool),    typeof(PartnersChProperty));
		public static ObjectProperty IsCollectionProperty = ObjectProperty.Register("IsCollection",           typeof(bool),    typeof(PartnersChProperty));
		public static ObjectProperty TabSectionIDProperty = ObjectProperty.Register("TabSectionID",           typeof(System.Guid), typeof(PartnersChProperty));
		/// <summary>
		/// Image is a reference type, so the getter's cast lets null through unchanged.
		/// </summary>
		public static ObjectProperty ImageProperty = ObjectProperty.Register("Image",                  typeof(System.Drawing.Image), typeof(PartnersChProperty));
		public static ObjectProperty TextValueProperty = ObjectProperty.Register("TextValue",             typeof(string),  typeof(PartnersChProperty));
		/// <summary>
		/// Both collections are stored as whole objects under a single key, so their setters
		/// replace the entire collection rather than adding items to it.
		/// </summary>
		public static ObjectProperty ChEnumValuesProperty = ObjectProperty.Register("ChEnumValues",          typeof(ObjectCollection<PartnersChEnumValue>), typeof(PartnersChProperty));
		public static ObjectProperty ChSelectedValuesProperty = ObjectProperty.Register("ChSelectedValues",      typeof(ObjectCollection<PartnersChSelectedValue>), typeof(PartnersChProperty));

		/// <summary>
		/// The constructors are internal, so only this assembly creates instances; the second one
		/// hands initialization data to ObjectBase.
		/// </summary>
		internal PartnersChProperty() { }

		internal PartnersChProperty(ObjectInitializationData data) : base(data) { }
		
		public string Name
		{
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}
		
		public object Value
		{
			// The getter applies no cast, so any type, null included, passes through this getter
			// unchanged.
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
		
		public int Order
		{
			get { return (int)GetValue(OrderProperty); }
			set { SetValue(OrderProperty, value); }
		}
		
		public PartnersChPropertyParamType ParamType
		{
			// This cast depends on the value having been stored as this enum type, as registered.
			get { return (PartnersChPropertyParamType)GetValue(ParamTypeProperty); }
			set { SetValue(ParamTypeProperty, value); }
		}
		
		public System.Guid ItemType
		{
			get { return (System.Guid)GetValue(ItemTypeProperty); }
			set { SetValue(ItemTypeProperty, value); }
		}
		
		public System.Guid ParentProp
		{
			get { return (System.Guid)GetValue(ParentPropProperty); }
			set { SetValue(ParentPropProperty, value); }
		}
		
		public string ParentFieldName
		{
			get { return (string)GetValue(ParentFieldNameProperty); }
			set { SetValue(ParentFieldNameProperty, value); }
		}
		
		public string DisplayValue
		{
			get { return (string)GetValue(DisplayValueProperty); }
			set { SetValue(DisplayValueProperty, value); }
		}
		
		public bool ReadOnly
		{
			get { return (bool)GetValue(ReadOnlyProperty); }
			set { SetValue(ReadOnlyProperty, value); }
		}
		
		public bool CreationReadOnly
		{
			get { return (bool)GetValue(CreationReadOnlyProperty); }
			set { SetValue(CreationReadOnlyProperty, value); }
		}
		
		public bool Required
		{
			get { return (bool)GetValue(RequiredProperty); }
			set { SetValue(RequiredProperty, value); }
		}
		
		public System.Guid GateID
		{
			get { return (System.Guid)GetValue(GateIDProperty); }
			set { SetValue(GateIDProperty, value); }
		}
		
		public int VarTypeID
		{
			get { return (int)GetValue(VarTypeIDProperty); }
			set { SetValue(VarTypeIDProperty, value); }
		}
		
		public bool Hidden
		{
			get { return (bool)GetValue(HiddenProperty); }
			set { SetValue(HiddenProperty, value); }
		}
		
		public bool IsCollection
		{
			get { return (bool)GetValue(IsCollectionProperty); }
			set { SetValue(IsCollectionProperty, value); }
		}
		
		public System.Guid TabSectionID
		{
			get { return (System.Guid)GetValue(TabSectionIDProperty); }
			set { SetValue(TabSectionIDProperty, value); }
		}
		
		public System.Drawing.Image Image
		{
			// A null image passes through this cast, and a value of any other type throws
			// InvalidCastException.
			get { return (System.Drawing.Image)GetValue(ImageProperty); }
			set { SetValue(ImageProperty, value); }
		}
		
		public string TextValue
		{
			get { return (string)GetValue(TextValueProperty); }
			set { SetValue(TextValueProperty, value); }
		}
		
		public ObjectCollection<PartnersChEnumValue> ChEnumValues
		{
			// The cast requires the stored object to be exactly this generic collection type.
			get { return (ObjectCollection<PartnersChEnumValue>)GetValue(ChEnumValuesProperty); }
			set { SetValue(ChEnumValuesProperty, value); }
		}
		
		public ObjectCollection<PartnersChSelectedValue> ChSelectedValues
		{
			// Like ChEnumValues, this setter swaps in a whole new collection instead of changing
			// the current one.
			get { return (ObjectCollection<PartnersChSelectedValue>)GetValue(ChSelectedValuesProperty); }
			set { SetValue(ChSelectedValuesProperty, value); }
		}
	}
}
