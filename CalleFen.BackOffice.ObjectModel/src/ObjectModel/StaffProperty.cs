/*
 * Holds the settings of one field as a set of named values, covering its value, layout, font,
 * workflow and lookup options. Each public static ObjectProperty is a descriptor created once by
 * the static constructor through ObjectProperty.Register. Each instance property forwards to the
 * inherited GetValue and SetValue with its own descriptor. Getters cast the stored object back to
 * the type registered for that descriptor, so the registered type and the cast must stay the same.
 * No logic ties the settings to each other, and two child collections, EnumValues and
 * SelectedValues, hold further ObjectBase items. Instances can only be created inside this
 * assembly.
 */
using System;
using System.Drawing;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Свойство
	/// </summary>
	public class StaffProperty : ObjectBase
	{
		/// <summary>
		/// These descriptors are shared by every StaffProperty instance. They are null until the
		/// static constructor below has run, which the runtime does before any instance is created
		/// or any static member is used.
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
		public static ObjectProperty FlagsProperty;
		public static ObjectProperty ChooseFormCaptionProperty;
		public static ObjectProperty SearchFilterProperty;
		public static ObjectProperty RightsProperty;
		public static ObjectProperty EnumValuesProperty;
		public static ObjectProperty SelectedValuesProperty;

		/// <summary>
		/// Registers every descriptor against StaffProperty in one pass. Each call pairs a name
		/// string with the CLR type that the matching getter casts to; for example, Order is
		/// registered as int and its getter unboxes with (int).
		/// </summary>
		static StaffProperty()
		{
			NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StaffProperty));
			// Value is registered as object, so any type can be stored and its getter returns it
			// uncast, which leaves callers to test the runtime type themselves.
			ValueProperty = ObjectProperty.Register("Value", typeof(object), typeof(StaffProperty));
			OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffProperty));
			// ParamType and ShowType are registered with their enum types, so their getters cast
			// straight to the enum rather than to an int.
			ParamTypeProperty = ObjectProperty.Register("ParamType", typeof(StaffPropertyParamType), typeof(StaffProperty));
			ItemTypeProperty = ObjectProperty.Register("ItemType", typeof(Guid), typeof(StaffProperty));
			ParentPropProperty = ObjectProperty.Register("ParentProp", typeof(Guid), typeof(StaffProperty));
			ParentFieldNameProperty = ObjectProperty.Register("ParentFieldName", typeof(string), typeof(StaffProperty));
			DisplayValueProperty = ObjectProperty.Register("DisplayValue", typeof(string), typeof(StaffProperty));

			ReadOnlyProperty = ObjectProperty.Register("ReadOnly", typeof(bool), typeof(StaffProperty));
			CreationReadOnlyProperty = ObjectProperty.Register("CreationReadOnly", typeof(bool), typeof(StaffProperty));
			RequiredProperty = ObjectProperty.Register("Required", typeof(bool), typeof(StaffProperty));
			// GateID is registered as Guid, so its getter unboxes to Guid, like ItemType,
			// ParentProp, TabSectionID, FolderTypeID and Rights.
			GateIDProperty = ObjectProperty.Register("GateID", typeof (Guid), typeof (StaffProperty));
			VarTypeIDProperty = ObjectProperty.Register("VarTypeID", typeof(int), typeof(StaffProperty));
			LeftProperty = ObjectProperty.Register("Left", typeof(int), typeof(StaffProperty));
			TopProperty = ObjectProperty.Register("Top", typeof(int), typeof(StaffProperty));
			WidthProperty = ObjectProperty.Register("Width", typeof(int), typeof(StaffProperty));
			HeightProperty = ObjectProperty.Register("Height", typeof(int), typeof(StaffProperty));
			PageProperty = ObjectProperty.Register("Page", typeof(int), typeof(StaffProperty));
			ChLeftProperty = ObjectProperty.Register("ChLeft", typeof(int), typeof(StaffProperty));
			ChTopProperty = ObjectProperty.Register("ChTop", typeof(int), typeof(StaffProperty));
			ChWidthProperty = ObjectProperty.Register("ChWidth", typeof(int), typeof(StaffProperty));
			ChHeightProperty = ObjectProperty.Register("ChHeight", typeof(int), typeof(StaffProperty));
			ChPageProperty = ObjectProperty.Register("ChPage", typeof(int), typeof(StaffProperty));
			HiddenProperty = ObjectProperty.Register("Hidden", typeof(bool), typeof(StaffProperty));
			IsCollectionProperty = ObjectProperty.Register("IsCollection", typeof(bool), typeof(StaffProperty));
			CaptionProperty = ObjectProperty.Register("Caption", typeof(string), typeof(StaffProperty));
			ValueChangeScriptProperty = ObjectProperty.Register("ValueChangeScript", typeof(string), typeof(StaffProperty));
			TabSectionIDProperty = ObjectProperty.Register("TabSectionID", typeof(Guid), typeof(StaffProperty));
			TableWidthProperty = ObjectProperty.Register("TableWidth", typeof(int), typeof(StaffProperty));
			ChTableWidthProperty = ObjectProperty.Register("ChTableWidth", typeof(int), typeof(StaffProperty));
			FontNameProperty = ObjectProperty.Register("FontName", typeof(string), typeof(StaffProperty));
			FontSizeProperty = ObjectProperty.Register("FontSize", typeof(int), typeof(StaffProperty));
			FontBoldProperty = ObjectProperty.Register("FontBold", typeof(bool), typeof(StaffProperty));
			FontItalicProperty = ObjectProperty.Register("FontItalic", typeof(bool), typeof(StaffProperty));
			// FontColor is registered as int rather than as a System.Drawing.Color, so the colour
			// travels as a plain number.
			FontColorProperty = ObjectProperty.Register("FontColor", typeof(int), typeof(StaffProperty));
			FontCharsetProperty = ObjectProperty.Register("FontCharset", typeof(int), typeof(StaffProperty));
			CollectionControlProperty = ObjectProperty.Register("CollectionControl", typeof(bool), typeof(StaffProperty));
			UseResponsibleProperty = ObjectProperty.Register("UseResponsible", typeof(bool), typeof(StaffProperty));
			ForDepartmentsProperty = ObjectProperty.Register("ForDepartments", typeof(bool), typeof(StaffProperty));
			ForEmployeesProperty = ObjectProperty.Register("ForEmployees", typeof(bool), typeof(StaffProperty));
			// Image is the only descriptor here typed with System.Drawing.Image, which is the
			// reason that namespace is imported.
			ImageProperty = ObjectProperty.Register("Image", typeof(Image), typeof(StaffProperty));
			TextValueProperty = ObjectProperty.Register("TextValue", typeof(string), typeof(StaffProperty));
			FolderTypeIDProperty = ObjectProperty.Register("FolderTypeID", typeof(Guid), typeof(StaffProperty));
			ShowTypeProperty = ObjectProperty.Register("ShowType", typeof(StaffPropertyShowType), typeof(StaffProperty));
			FlagsProperty = ObjectProperty.Register("Flags", typeof(int), typeof(StaffProperty));
			ChooseFormCaptionProperty = ObjectProperty.Register("ChooseFormCaption", typeof(string), typeof(StaffProperty));
			SearchFilterProperty = ObjectProperty.Register("SearchFilter", typeof(string), typeof(StaffProperty));
			RightsProperty = ObjectProperty.Register("Rights", typeof(Guid), typeof(StaffProperty));
			// The two collection descriptors are registered with closed generic types, so the
			// stored values must be ObjectCollection instances of these item types for the getter
			// casts to succeed.
			EnumValuesProperty = ObjectProperty.Register("EnumValues", typeof(ObjectCollection<StaffEnumValue>), typeof(StaffProperty));
			SelectedValuesProperty = ObjectProperty.Register("SelectedValues", typeof(ObjectCollection<StaffSelectedValue>), typeof(StaffProperty));
		}

		/// <summary>
		/// Internal constructors keep creation inside this assembly, and the parameterless form
		/// sets no values itself.
		/// </summary>
		internal StaffProperty()
		{
		}

		/// <summary>
		/// Passes the initialization data unchanged to ObjectBase and adds no setup of its own.
		/// </summary>
		internal StaffProperty(ObjectInitializationData data)
			: base(data)
		{
		}
		
		/// <summary>
		/// Имя параметра
		/// </summary>
		public string Name
		{
			// Reference-type getters like this one let a stored null through, because casting null
			// to string succeeds.
			get { return (string)GetValue(NameProperty); }
			set { this.SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Значение параметра
		/// </summary>
		public object Value
		{
			// There is no cast, so whatever object was last set, null included, comes back as it
			// is.
			get { return GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}

		/// <summary>
		/// Порядок
		/// </summary>
		public int Order
		{
			// Value-type getters unbox, so GetValue must return a boxed int for this descriptor. A
			// null would throw NullReferenceException and a box of another type would throw
			// InvalidCastException at this cast, instead of yielding 0.
			get { return (int)GetValue(OrderProperty); }
			set { this.SetValue(OrderProperty, value); }
		}

		/// <summary>
		/// Тип порметра
		/// </summary>
		public StaffPropertyParamType ParamType
		{
			// Unboxing to an enum succeeds for a boxed StaffPropertyParamType or for a box of the
			// enum's underlying type, and for no other type.
			get { return (StaffPropertyParamType)GetValue(ParamTypeProperty); }
			set { this.SetValue(ParamTypeProperty, value); }
		}

		/// <summary>
		/// Тип поля (DICT, SECTN, ST_REGCARD, SYS_DOCL, SYS_GKEY, SYS_STTP)
		/// </summary>
		public Guid ItemType
		{
			// Guid getters unbox the same way as the int ones, so the store must hold a boxed Guid
			// for this descriptor.
			get { return (Guid) GetValue(ItemTypeProperty); }
			set { this.SetValue(ItemTypeProperty, value); }
		}

		/// <summary>
		/// Родительское свойство
		/// </summary>
		public Guid ParentProp
		{
			// ParentProp holds only a Guid, not a StaffProperty reference, so reaching the parent
			// needs a lookup outside this class.
			get { return (Guid)GetValue(ParentPropProperty); }
			set { this.SetValue(ParentPropProperty, value); }
		}

		/// <summary>
		/// Имя связанного репликатом поля
		/// </summary>
		public string ParentFieldName
		{
			get { return (string)GetValue(ParentFieldNameProperty); }
			set { this.SetValue(ParentFieldNameProperty, value); }
		}

		public string DisplayValue
		{
			// DisplayValue is stored on its own and is not derived from Value here, so the two can
			// disagree unless the caller sets both.
			get { return (string)(GetValue(DisplayValueProperty)); }
			set { this.SetValue(DisplayValueProperty, value); }
		}

		/// <summary>
		/// Только для чтения
		/// </summary>
		public bool ReadOnly
		{
			// These bool flags are independent: nothing in this class stops ReadOnly,
			// CreationReadOnly and Required from being set together.
			get { return (bool)GetValue(ReadOnlyProperty); }
			set { this.SetValue(ReadOnlyProperty, value); }
		}

		/// <summary>
		/// Только для чтения при создании карточки
		/// </summary>
		public bool CreationReadOnly
		{
			get { return (bool)GetValue(CreationReadOnlyProperty); }
			set { this.SetValue(CreationReadOnlyProperty, value); }
		}

		/// <summary>
		/// Признак обязательного ввода данных
		/// </summary>
		public bool Required
		{
			get { return (bool)GetValue(RequiredProperty); }
			set { this.SetValue(RequiredProperty, value); }
		}

		/// <summary>
		/// ID состояния WF, в котором данные на форме доступными для редактирования
		/// </summary>
		public Guid GateID
		{
			get { return (Guid)GetValue(GateIDProperty); }
			set { this.SetValue(GateIDProperty, value); }
		}

		/// <summary>
		/// Тип переменной WF
		/// </summary>
		public int VarTypeID
		{
			get { return (int)GetValue(VarTypeIDProperty); }
			set { this.SetValue(VarTypeIDProperty, value); }
		}

		/// <summary>
		/// Левая координата
		/// </summary>
		public int Left
		{
			// Position and size values are stored as given. This class adds no range or sign
			// check, so negative or zero values pass straight through to SetValue.
			get { return (int)GetValue(LeftProperty); }
			set { this.SetValue(LeftProperty, value); }
		}

		/// <summary>
		/// Верхняя координата
		/// </summary>
		public int Top
		{
			get { return (int)GetValue(TopProperty); }
			set { this.SetValue(TopProperty, value); }
		}

		/// <summary>
		/// Ширина элемента
		/// </summary>
		public int Width
		{
			get { return (int)GetValue(WidthProperty); }
			set { this.SetValue(WidthProperty, value); }
		}

		/// <summary>
		/// Высота элемента
		/// </summary>
		public int Height
		{
			get { return (int)GetValue(HeightProperty); }
			set { this.SetValue(HeightProperty, value); }
		}

		/// <summary>
		/// Страница вкладки
		/// </summary>
		public int Page
		{
			get { return (int)GetValue(PageProperty); }
			set { this.SetValue(PageProperty, value); }
		}

		/// <summary>
		/// Позиция поля с заголовком
		/// </summary>
		public int ChLeft
		{
			// The Ch values form a second set beside Left, Top, Width, Height and Page. The two
			// sets are stored under separate descriptors, and setting one never moves the other.
			get { return (int)GetValue(ChLeftProperty); }
			set { this.SetValue(ChLeftProperty, value); }
		}

		/// <summary>
		/// Позиция поля с заголовком в точках
		/// </summary>
		public int ChTop
		{
			get { return (int)GetValue(ChTopProperty); }
			set { this.SetValue(ChTopProperty, value); }
		}

		/// <summary>
		/// ширина заголовка в точках
		/// </summary>
		public int ChWidth
		{
			get { return (int)GetValue(ChWidthProperty); }
			set { this.SetValue(ChWidthProperty, value); }
		}

		/// <summary>
		/// высота заголовка в точках
		/// </summary>
		public int ChHeight
		{
			get { return (int)GetValue(ChHeightProperty); }
			set { this.SetValue(ChHeightProperty, value); }
		}

		/// <summary>
		/// Страница расположения заголовка на вкладке
		/// </summary>
		public int ChPage
		{
			get { return (int)GetValue(ChPageProperty); }
			set { this.SetValue(ChPageProperty, value); }
		}

		/// <summary>
		/// Скрытое поле 
		/// </summary>
		public bool Hidden
		{
			// Setting Hidden leaves all coordinates untouched, so a hidden field keeps its layout.
			get { return (bool)GetValue(HiddenProperty); }
			set { this.SetValue(HiddenProperty, value); }
		}

		/// <summary>
		/// Признак коллекции
		/// </summary>
		public bool IsCollection
		{
			// IsCollection is not checked against CollectionControl, ShowType or SelectedValues
			// here, so keeping them consistent is up to the caller.
			get { return (bool)GetValue(IsCollectionProperty); }
			set { this.SetValue(IsCollectionProperty, value); }
		}

		/// <summary>
		/// Заголовок (описание) поля
		/// </summary>
		public string Caption
		{
			get { return (string)GetValue(CaptionProperty); }
			set { this.SetValue(CaptionProperty, value); }
		}

		/// <summary>
		/// Скрипт, срабатывающий при изменении значения в поле
		/// </summary>
		public string ValueChangeScript
		{
			// The script is kept only as text; this class neither parses nor runs it.
			get { return (string)GetValue(ValueChangeScriptProperty); }
			set { this.SetValue(ValueChangeScriptProperty, value); }
		}

		/// <summary>
		/// Идентификатор вкладки
		/// </summary>
		public Guid TabSectionID
		{
			get { return (Guid)GetValue(TabSectionIDProperty); }
			set { this.SetValue(TabSectionIDProperty, value); }
		}

		/// <summary>
		/// Ширина таблицы в точках
		/// </summary>
		public int TableWidth
		{
			get { return (int)GetValue(TableWidthProperty); }
			set { this.SetValue(TableWidthProperty, value); }
		}

		/// <summary>
		/// Ширина колонки таблицы в точках
		/// </summary>
		public int ChTableWidth
		{
			// TableWidth and ChTableWidth, like the other Ch and non-Ch pairs, are separate ints
			// with no rule linking them in this class.
			get { return (int)GetValue(ChTableWidthProperty); }
			set { this.SetValue(ChTableWidthProperty, value); }
		}

		/// <summary>
		/// Название шрфта
		/// </summary>
		public string FontName
		{
			// Font settings are separate primitives rather than one Font object. Code that builds
			// a font must combine FontName, FontSize, FontBold, FontItalic, FontColor and
			// FontCharset itself.
			get { return (string)GetValue(FontNameProperty); }
			set { this.SetValue(FontNameProperty, value); }
		}

		/// <summary>
		/// Сзмер шрифта (в пунктах)
		/// </summary>
		public int FontSize
		{
			get { return (int)GetValue(FontSizeProperty); }
			set { this.SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Жирный шрифт
		/// </summary>
		public bool FontBold
		{
			get { return (bool)GetValue(FontBoldProperty); }
			set { this.SetValue(FontBoldProperty, value); }
		}

		/// <summary>
		/// Курсив
		/// </summary>
		public bool FontItalic
		{
			get { return (bool)GetValue(FontItalicProperty); }
			set { this.SetValue(FontItalicProperty, value); }
		}

		/// <summary>
		/// Цвет шрифта
		/// </summary>
		public int FontColor
		{
			// The int is returned as stored, and converting it to a colour is left to the caller.
			get { return (int)GetValue(FontColorProperty); }
			set { this.SetValue(FontColorProperty, value); }
		}

		/// <summary>
		/// Кодировка шрифта
		/// </summary>
		public int FontCharset
		{
			get { return (int)GetValue(FontCharsetProperty); }
			set { this.SetValue(FontCharsetProperty, value); }
		}

		/// <summary>
		/// Способ отображения COllection
		/// </summary>
		public bool CollectionControl
		{
			get { return (bool)GetValue(CollectionControlProperty); }
			set { this.SetValue(CollectionControlProperty, value); }
		}

		/// <summary>
		/// Добавлять себя в ответственные
		/// </summary>
		public bool UseResponsible
		{
			get { return (bool)GetValue(UseResponsibleProperty); }
			set { this.SetValue(UseResponsibleProperty, value); }
		}

		/// <summary>
		/// Использовать ссылку на подразделение
		/// </summary>
		public bool ForDepartments
		{
			get { return (bool)GetValue(ForDepartmentsProperty); }
			set { this.SetValue(ForDepartmentsProperty, value); }
		}

		/// <summary>
		/// Использовать ссылку на сотрудника
		/// </summary>
		public bool ForEmployees
		{
			get { return (bool)GetValue(ForEmployeesProperty); }
			set { this.SetValue(ForEmployeesProperty, value); }
		}

		/// <summary>
		/// Изображение элемента
		/// </summary>
		public Image Image
		{
			// The getter returns the stored Image reference after a reference cast, so null comes
			// back as null; this class never disposes the image.
			get { return (Image)GetValue(ImageProperty); }
			set { this.SetValue(ImageProperty, value); }
		}

		/// <summary>
		/// Текстовое представление параметра. Для файлов - имя файла
		/// </summary>
		public string TextValue
		{
			// TextValue is independent of Value and DisplayValue, and setting any one of them does
			// not update the others.
			get { return (string) GetValue(TextValueProperty); }
			set { this.SetValue(TextValueProperty, value); }
		}

		/// <summary>
		/// ID типа папки, в которую будут добавляться карточки
		/// </summary>
		public Guid FolderTypeID
		{
			get { return (Guid) GetValue(FolderTypeIDProperty); }
			set { this.SetValue(FolderTypeIDProperty, value); }
		}

		/// <summary>
		/// Способ предоставления поиска по COllection
		/// </summary>
		public StaffPropertyShowType ShowType
		{
			get { return (StaffPropertyShowType) GetValue(ShowTypeProperty); }
			set { this.SetValue(ShowTypeProperty, value); }
		}

		/// <summary>
		/// Дополнительные флаги
		/// </summary>
		public int Flags
		{
			// Flags is a single int, and this class defines no bit meanings and does no masking.
			get { return (int) GetValue(FlagsProperty); }
			set { this.SetValue(FlagsProperty, value); }
		}

		/// <summary>
		/// Заголовок окна поиска
		/// </summary>
		public string ChooseFormCaption
		{
			get { return (string) GetValue(ChooseFormCaptionProperty); }
			set { this.SetValue(ChooseFormCaptionProperty, value); }
		}

		/// <summary>
		/// Текст фильтра списка при поиске
		/// </summary>
		public string SearchFilter
		{
			get { return (string) GetValue(SearchFilterProperty); }
			set { this.SetValue(SearchFilterProperty, value); }
		}

		/// <summary>
		/// Права
		/// </summary>
		public Guid Rights
		{
			// Rights is held as one Guid here, not as a security object like the one StaffRole
			// exposes.
			get { return (Guid) GetValue(RightsProperty); }
			set { this.SetValue(RightsProperty, value); }
		}

		/// <summary>
		/// Возможные значения перечисления
		/// </summary>
		public ObjectCollection<StaffEnumValue> EnumValues
		{
			// Assigning replaces the stored collection as a whole; this class does not merge old
			// and new items.
			get { return (ObjectCollection<StaffEnumValue>)GetValue(EnumValuesProperty); }
			set { this.SetValue(EnumValuesProperty, value); }
		}

		/// <summary>
		/// Выбранные значения
		/// </summary>
		public ObjectCollection<StaffSelectedValue> SelectedValues
		{
			// Items are StaffSelectedValue objects that each carry their own value and Order, and
			// this getter returns them without sorting.
			get { return (ObjectCollection<StaffSelectedValue>)GetValue(SelectedValuesProperty); }
			set { this.SetValue(SelectedValuesProperty, value); }
		}
	}
}
