/*
 * Defines an object on the platform object model whose fifty values are held by the ObjectBase
 * base class, not by ordinary fields. The static constructor registers one ObjectProperty
 * descriptor per value and keeps it in a public static field. Each registration gives the value's
 * name, its CLR type and this class as owner. Each public property then reads through GetValue and
 * writes through SetValue, using its descriptor as the key. The descriptors must exist before any
 * accessor runs, and the static constructor guarantees that. Two of the values are collections:
 * one holds PartnersEnumValue items and the other holds PartnersSelectedValue items.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Instances keep no state of their own. Adding a value therefore means adding three things
    /// that must agree on name and type: a static field, a Register call and an accessor pair.
    /// </summary>
    public class PartnersProperty : ObjectBase
    {
        /// <summary>
        /// These fields are public and not readonly, so outside code can pass them to GetValue or
        /// SetValue directly. Each field is null until the static constructor below has run.
        /// </summary>
        public static ObjectProperty NameProperty;
        public static ObjectProperty ValueProperty;
        public static ObjectProperty OrderProperty;
        public static ObjectProperty ParamTypeProperty;
        public static ObjectProperty ItemTypeProperty;
        public static ObjectProperty ParentPropProperty;
        public static ObjectProperty ParentFieldNameProperty;
        public static ObjectProperty DisplayValueProperty;
        public static ObjectProperty ReadOnlyProperty;
        public static ObjectProperty CreationReadOnlyProperty;
        public static ObjectProperty RequiredProperty;
        public static ObjectProperty GateIDProperty;
        public static ObjectProperty VarTypeIDProperty;
        /// <summary>
        /// Left, Top, Width, Height and Page are all registered as int. The five Ch-prefixed fields
        /// that follow are also int. The two sets use separate descriptors, and nothing in this
        /// class keeps them in step.
        /// </summary>
        public static ObjectProperty LeftProperty;
        public static ObjectProperty TopProperty;
        public static ObjectProperty WidthProperty;
        public static ObjectProperty HeightProperty;
        public static ObjectProperty PageProperty;
        public static ObjectProperty ChLeftProperty;
        public static ObjectProperty ChTopProperty;
        public static ObjectProperty ChWidthProperty;
        public static ObjectProperty ChHeightProperty;
        public static ObjectProperty ChPageProperty;
        public static ObjectProperty HiddenProperty;
        public static ObjectProperty IsCollectionProperty;
        public static ObjectProperty CaptionProperty;
        public static ObjectProperty ValueChangeScriptProperty;
        public static ObjectProperty TabSectionIDProperty;
        public static ObjectProperty TableWidthProperty;
        public static ObjectProperty ChTableWidthProperty;
        /// <summary>
        /// The font group mixes types. FontName is a string, FontBold and FontItalic are bool, and
        /// FontSize, FontColor and FontCharset are plain int. This class applies no range check to
        /// any of them.
        /// </summary>
        public static ObjectProperty FontNameProperty;
        public static ObjectProperty FontSizeProperty;
        public static ObjectProperty FontBoldProperty;
        public static ObjectProperty FontItalicProperty;
        public static ObjectProperty FontColorProperty;
        public static ObjectProperty FontCharsetProperty;
        public static ObjectProperty CollectionControlProperty;
        public static ObjectProperty UseResponsibleProperty;
        public static ObjectProperty ForDepartmentsProperty;
        public static ObjectProperty ForEmployeesProperty;
        public static ObjectProperty ImageProperty;
        public static ObjectProperty TextValueProperty;
        public static ObjectProperty FolderTypeIDProperty;
        public static ObjectProperty ShowTypeProperty;
        /// <summary>
        /// Flags is a single int registered like any other value; this class defines no named bits
        /// for it.
        /// </summary>
        public static ObjectProperty FlagsProperty;
        public static ObjectProperty ChooseFormCaptionProperty;
        public static ObjectProperty SearchFilterProperty;
        public static ObjectProperty RightsProperty;
        public static ObjectProperty EnumValuesProperty;
        public static ObjectProperty SelectedValuesProperty;
        
		/// <summary>
		/// The class declares an explicit static constructor, so the runtime runs it exactly once,
		/// before the first instance is created or any static member is read. Reading NameProperty
		/// from outside the class therefore already returns a registered descriptor.
		/// </summary>
		static PartnersProperty()
		{
		 	// nameof ties each registered name to the accessor's identifier, so renaming a
		 	// property also changes the name passed to Register. The first typeof gives the type
		 	// of the stored value and the second gives this class as owner.
		 	NameProperty = ObjectProperty.Register(nameof(Name), typeof(string), typeof(PartnersProperty));
		 	// Value is registered as object, so any runtime type can be stored and the getter's
		 	// cast to object never fails. Callers must check the actual type themselves.
		 	ValueProperty = ObjectProperty.Register(nameof(Value), typeof(object), typeof(PartnersProperty));
		 	OrderProperty = ObjectProperty.Register(nameof(Order), typeof(int), typeof(PartnersProperty));
		 	// Enum values are registered with their own enum type, not with int. That is
		 	// PartnersPropertyParamType here and PartnersPropertyShowType further down.
		 	ParamTypeProperty = ObjectProperty.Register(nameof(ParamType), typeof(PartnersPropertyParamType), typeof(PartnersProperty));
		 	ItemTypeProperty = ObjectProperty.Register(nameof(ItemType), typeof(Guid), typeof(PartnersProperty));
		 	ParentPropProperty = ObjectProperty.Register(nameof(ParentProp), typeof(Guid), typeof(PartnersProperty));
		 	ParentFieldNameProperty = ObjectProperty.Register(nameof(ParentFieldName), typeof(string), typeof(PartnersProperty));
		 	DisplayValueProperty = ObjectProperty.Register(nameof(DisplayValue), typeof(string), typeof(PartnersProperty));
		 	ReadOnlyProperty = ObjectProperty.Register(nameof(ReadOnly), typeof(bool), typeof(PartnersProperty));
		 	CreationReadOnlyProperty = ObjectProperty.Register(nameof(CreationReadOnly), typeof(bool), typeof(PartnersProperty));
		 	RequiredProperty = ObjectProperty.Register(nameof(Required), typeof(bool), typeof(PartnersProperty));
		 	GateIDProperty = ObjectProperty.Register(nameof(GateID), typeof(Guid), typeof(PartnersProperty));
		 	VarTypeIDProperty = ObjectProperty.Register(nameof(VarTypeID), typeof(int), typeof(PartnersProperty));
		 	LeftProperty = ObjectProperty.Register(nameof(Left), typeof(int), typeof(PartnersProperty));
		 	TopProperty = ObjectProperty.Register(nameof(Top), typeof(int), typeof(PartnersProperty));
		 	WidthProperty = ObjectProperty.Register(nameof(Width), typeof(int), typeof(PartnersProperty));
		 	HeightProperty = ObjectProperty.Register(nameof(Height), typeof(int), typeof(PartnersProperty));
		 	PageProperty = ObjectProperty.Register(nameof(Page), typeof(int), typeof(PartnersProperty));
		 	ChLeftProperty = ObjectProperty.Register(nameof(ChLeft), typeof(int), typeof(PartnersProperty));
		 	ChTopProperty = ObjectProperty.Register(nameof(ChTop), typeof(int), typeof(PartnersProperty));
		 	ChWidthProperty = ObjectProperty.Register(nameof(ChWidth), typeof(int), typeof(PartnersProperty));
		 	ChHeightProperty = ObjectProperty.Register(nameof(ChHeight), typeof(int), typeof(PartnersProperty));
		 	ChPageProperty = ObjectProperty.Register(nameof(ChPage), typeof(int), typeof(PartnersProperty));
		 	HiddenProperty = ObjectProperty.Register(nameof(Hidden), typeof(bool), typeof(PartnersProperty));
		 	IsCollectionProperty = ObjectProperty.Register(nameof(IsCollection), typeof(bool), typeof(PartnersProperty));
		 	CaptionProperty = ObjectProperty.Register(nameof(Caption), typeof(string), typeof(PartnersProperty));
		 	ValueChangeScriptProperty = ObjectProperty.Register(nameof(ValueChangeScript), typeof(string), typeof(PartnersProperty));
		 	TabSectionIDProperty = ObjectProperty.Register(nameof(TabSectionID), typeof(Guid), typeof(PartnersProperty));
		 	TableWidthProperty = ObjectProperty.Register(nameof(TableWidth), typeof(int), typeof(PartnersProperty));
		 	ChTableWidthProperty = ObjectProperty.Register(nameof(ChTableWidth), typeof(int), typeof(PartnersProperty));
		 	FontNameProperty = ObjectProperty.Register(nameof(FontName), typeof(string), typeof(PartnersProperty));
		 	FontSizeProperty = ObjectProperty.Register(nameof(FontSize), typeof(int), typeof(PartnersProperty));
		 	FontBoldProperty = ObjectProperty.Register(nameof(FontBold), typeof(bool), typeof(PartnersProperty));
		 	FontItalicProperty = ObjectProperty.Register(nameof(FontItalic), typeof(bool), typeof(PartnersProperty));
		 	FontColorProperty = ObjectProperty.Register(nameof(FontColor), typeof(int), typeof(PartnersProperty));
		 	FontCharsetProperty = ObjectProperty.Register(nameof(FontCharset), typeof(int), typeof(PartnersProperty));
		 	CollectionControlProperty = ObjectProperty.Register(nameof(CollectionControl), typeof(bool), typeof(PartnersProperty));
		 	UseResponsibleProperty = ObjectProperty.Register(nameof(UseResponsible), typeof(bool), typeof(PartnersProperty));
		 	ForDepartmentsProperty = ObjectProperty.Register(nameof(ForDepartments), typeof(bool), typeof(PartnersProperty));
		 	ForEmployeesProperty = ObjectProperty.Register(nameof(ForEmployees), typeof(bool), typeof(PartnersProperty));
		 	// Image is the only value typed from System.Drawing. This typeof runs inside the
		 	// static constructor, so that type must resolve before any descriptor of this class
		 	// can be used.
		 	ImageProperty = ObjectProperty.Register(nameof(Image), typeof(System.Drawing.Image), typeof(PartnersProperty));
		 	TextValueProperty = ObjectProperty.Register(nameof(TextValue), typeof(string), typeof(PartnersProperty));
		 	FolderTypeIDProperty = ObjectProperty.Register(nameof(FolderTypeID), typeof(Guid), typeof(PartnersProperty));
		 	ShowTypeProperty = ObjectProperty.Register(nameof(ShowType), typeof(PartnersPropertyShowType), typeof(PartnersProperty));
		 	FlagsProperty = ObjectProperty.Register(nameof(Flags), typeof(int), typeof(PartnersProperty));
		 	ChooseFormCaptionProperty = ObjectProperty.Register(nameof(ChooseFormCaption), typeof(string), typeof(PartnersProperty));
		 	SearchFilterProperty = ObjectProperty.Register(nameof(SearchFilter), typeof(string), typeof(PartnersProperty));
		 	RightsProperty = ObjectProperty.Register(nameof(Rights), typeof(Guid), typeof(PartnersProperty));
		 	// EnumValues and SelectedValues are registered with the closed generic collection
		 	// types themselves. The matching getters below cast to exactly those types.
		 	EnumValuesProperty = ObjectProperty.Register(nameof(EnumValues), typeof(ObjectCollection<PartnersEnumValue>), typeof(PartnersProperty));
		 	SelectedValuesProperty = ObjectProperty.Register(nameof(SelectedValues), typeof(ObjectCollection<PartnersSelectedValue>), typeof(PartnersProperty));
		}

        /// <summary>
        /// Internal, so only code in this assembly, or in one granted internal access, can create
        /// an instance.
        /// </summary>
        internal PartnersProperty()
        {
        }

        /// <summary>
        /// Hands the ObjectInitializationData straight to ObjectBase and adds no setup of its own.
        /// Whatever the base does with that data decides the starting values behind every
        /// descriptor.
        /// </summary>
        internal PartnersProperty(ObjectInitializationData data) : base(data)
        {
        }
        /// <summary>
        /// Every accessor pair follows one pattern. The getter calls GetValue with the matching
        /// static descriptor and casts the object it gets back. The setter calls SetValue with the
        /// same descriptor. For strings and other reference types, a null stored value reads back
        /// as null.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        public object Value
        {
            get { return (object)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// For value types the getter unboxes, so it relies on the stored object being exactly that
        /// type. A boxed 3 reads back as 3. A boxed long throws InvalidCastException, and a null
        /// throws NullReferenceException.
        /// </summary>
        public int Order
        {
            get { return (int)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }
        public PartnersPropertyParamType ParamType
        {
            get { return (PartnersPropertyParamType)GetValue(ParamTypeProperty); }
            set { SetValue(ParamTypeProperty, value); }
        }
        /// <summary>
        /// ItemType, ParentProp, GateID, TabSectionID, FolderTypeID and Rights are all typed Guid.
        /// They unbox in the same way as the int values, with the same exceptions on null or a
        /// mismatched type.
        /// </summary>
        public Guid ItemType
        {
            get { return (Guid)GetValue(ItemTypeProperty); }
            set { SetValue(ItemTypeProperty, value); }
        }
        public Guid ParentProp
        {
            get { return (Guid)GetValue(ParentPropProperty); }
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
        /// <summary>
        /// ReadOnly, CreationReadOnly and Required are stored as bool values like any other. No
        /// accessor in this class reads them before writing.
        /// </summary>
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
        public Guid GateID
        {
            get { return (Guid)GetValue(GateIDProperty); }
            set { SetValue(GateIDProperty, value); }
        }
        public int VarTypeID
        {
            get { return (int)GetValue(VarTypeIDProperty); }
            set { SetValue(VarTypeIDProperty, value); }
        }
        /// <summary>
        /// Setting Left to 120 stores a boxed 120 under LeftProperty, and the getter unboxes it
        /// back to 120. Width, Height and the rest behave the same way.
        /// </summary>
        public int Left
        {
            get { return (int)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }
        public int Top
        {
            get { return (int)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }
        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
        public int Page
        {
            get { return (int)GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }
        /// <summary>
        /// The Ch-prefixed accessors mirror Left through Page one for one, but each uses its own
        /// descriptor.
        /// </summary>
        public int ChLeft
        {
            get { return (int)GetValue(ChLeftProperty); }
            set { SetValue(ChLeftProperty, value); }
        }
        public int ChTop
        {
            get { return (int)GetValue(ChTopProperty); }
            set { SetValue(ChTopProperty, value); }
        }
        public int ChWidth
        {
            get { return (int)GetValue(ChWidthProperty); }
            set { SetValue(ChWidthProperty, value); }
        }
        public int ChHeight
        {
            get { return (int)GetValue(ChHeightProperty); }
            set { SetValue(ChHeightProperty, value); }
        }
        public int ChPage
        {
            get { return (int)GetValue(ChPageProperty); }
            set { SetValue(ChPageProperty, value); }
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
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
        /// <summary>
        /// ValueChangeScript is kept as a plain string; nothing in this class parses or runs it.
        /// </summary>
        public string ValueChangeScript
        {
            get { return (string)GetValue(ValueChangeScriptProperty); }
            set { SetValue(ValueChangeScriptProperty, value); }
        }
        public Guid TabSectionID
        {
            get { return (Guid)GetValue(TabSectionIDProperty); }
            set { SetValue(TabSectionIDProperty, value); }
        }
        public int TableWidth
        {
            get { return (int)GetValue(TableWidthProperty); }
            set { SetValue(TableWidthProperty, value); }
        }
        /// <summary>
        /// ChTableWidth pairs with TableWidth in the same way the other Ch-prefixed values pair
        /// with Left through Page, and it is stored under its own descriptor.
        /// </summary>
        public int ChTableWidth
        {
            get { return (int)GetValue(ChTableWidthProperty); }
            set { SetValue(ChTableWidthProperty, value); }
        }
        public string FontName
        {
            get { return (string)GetValue(FontNameProperty); }
            set { SetValue(FontNameProperty, value); }
        }
        public int FontSize
        {
            get { return (int)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        public bool FontBold
        {
            get { return (bool)GetValue(FontBoldProperty); }
            set { SetValue(FontBoldProperty, value); }
        }
        public bool FontItalic
        {
            get { return (bool)GetValue(FontItalicProperty); }
            set { SetValue(FontItalicProperty, value); }
        }
        /// <summary>
        /// FontColor is one int; this class does not split it into parts or check it.
        /// </summary>
        public int FontColor
        {
            get { return (int)GetValue(FontColorProperty); }
            set { SetValue(FontColorProperty, value); }
        }
        public int FontCharset
        {
            get { return (int)GetValue(FontCharsetProperty); }
            set { SetValue(FontCharsetProperty, value); }
        }
        public bool CollectionControl
        {
            get { return (bool)GetValue(CollectionControlProperty); }
            set { SetValue(CollectionControlProperty, value); }
        }
        public bool UseResponsible
        {
            get { return (bool)GetValue(UseResponsibleProperty); }
            set { SetValue(UseResponsibleProperty, value); }
        }
        public bool ForDepartments
        {
            get { return (bool)GetValue(ForDepartmentsProperty); }
            set { SetValue(ForDepartmentsProperty, value); }
        }
        public bool ForEmployees
        {
            get { return (bool)GetValue(ForEmployeesProperty); }
            set { SetValue(ForEmployeesProperty, value); }
        }
        /// <summary>
        /// Image and the two collections are the only reference-typed values besides the strings
        /// and Value. Like those, a null stored value comes back as null rather than raising a cast
        /// error.
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return (System.Drawing.Image)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        public string TextValue
        {
            get { return (string)GetValue(TextValueProperty); }
            set { SetValue(TextValueProperty, value); }
        }
        public Guid FolderTypeID
        {
            get { return (Guid)GetValue(FolderTypeIDProperty); }
            set { SetValue(FolderTypeIDProperty, value); }
        }
        
        /// <summary>
        /// ShowType is the second enum-typed value, and its getter casts straight to
        /// PartnersPropertyShowType.
        /// </summary>
        public PartnersPropertyShowType ShowType
        {
            get { return (PartnersPropertyShowType)GetValue(ShowTypeProperty); }
            set { SetValue(ShowTypeProperty, value); }
        }
        public int Flags
        {
            get { return (int)GetValue(FlagsProperty); }
            set { SetValue(FlagsProperty, value); }
        }
        public string ChooseFormCaption
        {
            get { return (string)GetValue(ChooseFormCaptionProperty); }
            set { SetValue(ChooseFormCaptionProperty, value); }
        }
        public string SearchFilter
        {
            get { return (string)GetValue(SearchFilterProperty); }
            set { SetValue(SearchFilterProperty, value); }
        }
        /// <summary>
        /// Rights is typed Guid, not int like Flags, so it unboxes as a Guid and throws on any
        /// other stored type.
        /// </summary>
        public Guid Rights
        {
            get { return (Guid)GetValue(RightsProperty); }
            set { SetValue(RightsProperty, value); }
        }
        public ObjectCollection<PartnersEnumValue> EnumValues
        {
            get { return (ObjectCollection<PartnersEnumValue>)GetValue(EnumValuesProperty); }
            set { SetValue(EnumValuesProperty, value); }
        }
        /// <summary>
        /// SelectedValues holds PartnersSelectedValue items, and each item carries its own
        /// SelectedValue and Order.
        /// </summary>
        public ObjectCollection<PartnersSelectedValue> SelectedValues
        {
            get { return (ObjectCollection<PartnersSelectedValue>)GetValue(SelectedValuesProperty); }
            set { SetValue(SelectedValuesProperty, value); }
        }
    }
}
