/*
 * Holds one answer value as a wide row of typed slots: text, numbers, dates, a flag, and
 * references to staff, partners, states, operations, categories, folders, enum values and
 * directory items, plus several Guid slots and an untyped Variant. Each slot is a separate entry
 * in the base object's value store, registered with its CLR type in the static constructor. Each
 * property is a thin cast over GetValue and SetValue. Nothing in this class picks which slot is
 * meaningful or clears the others, so one row can hold values in several slots at once.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.Runtime.CompilerServices;
    using CalleFen.Platform.SystemCards.ObjectModel;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.ObjectModel.Mapping;
    using CalleFen.BackOffice.CardLib;
    using CalleFen.BackOffice.CardLib.CardDefs;

    /// <summary>
    /// Значение ответа на вопрос из опроса.
    /// </summary>
    public class SurveyListSurveyAnswerIssueValue : BaseCardSectionRow
    {
        #region Конструкторы

        /// <summary>
        /// The constructors are internal, so creation stays inside this assembly. The inlining
        /// attribute is a JIT hint with no effect on behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyAnswerIssueValue() : base() { }

        /// <summary>
        /// This constructor passes the initialization data straight to the base constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyAnswerIssueValue(ObjectInitializationData data) : base(data) { }

        #endregion Конструкторы


        #region Public Метаданные свойств

        /// <summary> 
        /// Метаданные свойства "Id".
        /// </summary>
        public static ObjectProperty IdProperty;


        /// <summary> 
        /// Метаданные свойства "String".
        /// </summary>
        public static ObjectProperty StringProperty;


        /// <summary> 
        /// Метаданные свойства "Integer".
        /// </summary>
        public static ObjectProperty IntegerProperty;


        /// <summary> 
        /// Метаданные свойства "Double".
        /// </summary>
        public static ObjectProperty DoubleProperty;


        /// <summary> 
        /// Метаданные свойства "DateTime".
        /// </summary>
        public static ObjectProperty DateTimeProperty;


        /// <summary> 
        /// Метаданные свойства "Time".
        /// </summary>
        public static ObjectProperty TimeProperty;


        /// <summary> 
        /// Метаданные свойства "Boolean".
        /// </summary>
        public static ObjectProperty BooleanProperty;


        /// <summary> 
        /// Метаданные свойства "Employee".
        /// </summary>
        public static ObjectProperty EmployeeProperty;


        /// <summary> 
        /// Метаданные свойства "Department".
        /// </summary>
        public static ObjectProperty DepartmentProperty;


        /// <summary> 
        /// Метаданные свойства "Group".
        /// </summary>
        public static ObjectProperty GroupProperty;


        /// <summary> 
        /// Метаданные свойства "RoleModelRole".
        /// </summary>
        public static ObjectProperty RoleModelRoleProperty;


        /// <summary> 
        /// Метаданные свойства "State".
        /// </summary>
        public static ObjectProperty StateProperty;


        /// <summary> 
        /// Метаданные свойства "Operation".
        /// </summary>
        public static ObjectProperty OperationProperty;


        /// <summary> 
        /// Метаданные свойства "PartnerEmployee".
        /// </summary>
        public static ObjectProperty PartnerEmployeeProperty;


        /// <summary> 
        /// Метаданные свойства "PartnerDepartment".
        /// </summary>
        public static ObjectProperty PartnerDepartmentProperty;


        /// <summary> 
        /// Метаданные свойства "Category".
        /// </summary>
        public static ObjectProperty CategoryProperty;


        /// <summary> 
        /// Метаданные свойства "CardRef".
        /// </summary>
        public static ObjectProperty CardRefProperty;


        /// <summary> 
        /// Метаданные свойства "NumericPart".
        /// </summary>
        public static ObjectProperty NumericPartProperty;


        /// <summary> 
        /// Метаданные свойства "Number".
        /// </summary>
        public static ObjectProperty NumberProperty;


        /// <summary> 
        /// Метаданные свойства "Image".
        /// </summary>
        public static ObjectProperty ImageProperty;


        /// <summary> 
        /// Метаданные свойства "Folder".
        /// </summary>
        public static ObjectProperty FolderProperty;


        /// <summary> 
        /// Метаданные свойства "Enum".
        /// </summary>
        public static ObjectProperty EnumProperty;


        /// <summary> 
        /// Метаданные свойства "Variant".
        /// </summary>
        public static ObjectProperty VariantProperty;


        /// <summary> 
        /// Метаданные свойства "BaseUniversalItem".
        /// </summary>
        public static ObjectProperty BaseUniversalItemProperty;
        #endregion Public Метаданные свойств


        #region Public Свойства
        

        /// <summary>
        /// This is an int slot, so the getter unboxes it. A null or a boxed value of another
        /// numeric type, such as long, throws instead of converting.
        /// </summary>
        public int Id
        {
            get
            {
                return (int)base.GetValue(IdProperty);
            }
            set
            {
                base.SetValue(IdProperty, value);
            }
        }

        
        /// <summary> 
        /// Строка.
        /// </summary>
        public string String
        {
            get
            {
                // This is a plain reference cast, so a null slot reads as null; no empty-string
                // substitution happens here.
                return (string)base.GetValue(StringProperty);
            }
            set
            {
                base.SetValue(StringProperty, value);
            }
        }

        
        /// <summary> 
        /// Целое число.
        /// </summary>
        public int Integer
        {
            get
            {
                // Unboxing requires the exact type. A stored boxed int 5 reads as 5, but a boxed
                // long 5 throws InvalidCastException.
                return (int)base.GetValue(IntegerProperty);
            }
            set
            {
                base.SetValue(IntegerProperty, value);
            }
        }

        
        /// <summary> 
        /// Дробное число.
        /// </summary>
        public double Double
        {
            get
            {
                // The same exact-type rule applies. A boxed float 2.5f in this slot throws; only a
                // boxed double such as 2.5 reads back.
                return (double)base.GetValue(DoubleProperty);
            }
            set
            {
                base.SetValue(DoubleProperty, value);
            }
        }

        
        /// <summary> 
        /// Дата и время.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                // DateTime is a value type, so this getter never returns null, and a null slot
                // throws on unboxing.
                return (DateTime)base.GetValue(DateTimeProperty);
            }
            set
            {
                base.SetValue(DateTimeProperty, value);
            }
        }

        
        /// <summary> 
        /// Логическое значение.
        /// </summary>
        public bool Boolean
        {
            get
            {
                // This unboxes to bool, so the read succeeds only when a boxed bool is stored.
                return (bool)base.GetValue(BooleanProperty);
            }
            set
            {
                base.SetValue(BooleanProperty, value);
            }
        }

        
        /// <summary> 
        /// Сотрудник.
        /// </summary>
        public StaffEmployee Employee
        {
            get
            {
                // Reference-typed slots such as this one return null when the slot holds null, and
                // throw when it holds a value of another type.
                return (StaffEmployee)base.GetValue(EmployeeProperty);
            }
            set
            {
                base.SetValue(EmployeeProperty, value);
            }
        }

        
        /// <summary> 
        /// Подразделение.
        /// </summary>
        public StaffUnit Department
        {
            get
            {
                // The slot is named Department but typed StaffUnit, and it is registered with that
                // type in the static constructor.
                return (StaffUnit)base.GetValue(DepartmentProperty);
            }
            set
            {
                base.SetValue(DepartmentProperty, value);
            }
        }

        
        /// <summary> 
        /// Группа.
        /// </summary>
        public StaffGroup Group
        {
            get
            {
                return (StaffGroup)base.GetValue(GroupProperty);
            }
            set
            {
                base.SetValue(GroupProperty, value);
            }
        }

        
        /// <summary> 
        /// Роль.
        /// </summary>
        public RoleModelRole RoleModelRole
        {
            get
            {
                // The property, its type and its metadata field all share the name RoleModelRole.
                return (RoleModelRole)base.GetValue(RoleModelRoleProperty);
            }
            set
            {
                base.SetValue(RoleModelRoleProperty, value);
            }
        }

        
        /// <summary> 
        /// Состояние.
        /// </summary>
        public StatesState State
        {
            get
            {
                // This casts to StatesState, the same type used for BaseCardState on the answer
                // row.
                return (StatesState)base.GetValue(StateProperty);
            }
            set
            {
                base.SetValue(StateProperty, value);
            }
        }

        
        /// <summary> 
        /// Операция.
        /// </summary>
        public StatesOperation Operation
        {
            get
            {
                // This casts to StatesOperation, the same type that
                // KindsCardProcessOperation.Operation stores.
                return (StatesOperation)base.GetValue(OperationProperty);
            }
            set
            {
                base.SetValue(OperationProperty, value);
            }
        }

        
        /// <summary> 
        /// Партнер сотрудник.
        /// </summary>
        public PartnersEmployee PartnerEmployee
        {
            get
            {
                // This is the partner-side counterpart of Employee, held in its own slot.
                return (PartnersEmployee)base.GetValue(PartnerEmployeeProperty);
            }
            set
            {
                base.SetValue(PartnerEmployeeProperty, value);
            }
        }

        
        /// <summary> 
        /// Партнер подразделение.
        /// </summary>
        public PartnersCompany PartnerDepartment
        {
            get
            {
                // The slot is named PartnerDepartment but typed PartnersCompany, matching its
                // registration.
                return (PartnersCompany)base.GetValue(PartnerDepartmentProperty);
            }
            set
            {
                base.SetValue(PartnerDepartmentProperty, value);
            }
        }

        
        /// <summary> 
        /// Категория.
        /// </summary>
        public CategoriesCategory Category
        {
            get
            {
                return (CategoriesCategory)base.GetValue(CategoryProperty);
            }
            set
            {
                base.SetValue(CategoryProperty, value);
            }
        }

        
        /// <summary> 
        /// Ссылка на карточку.
        /// </summary>
        public Guid CardRef
        {
            get
            {
                // Guid is a value type, so this unboxing throws on a null slot instead of
                // returning a null reference.
                return (Guid)base.GetValue(CardRefProperty);
            }
            set
            {
                base.SetValue(CardRefProperty, value);
            }
        }

        
        /// <summary> 
        /// Ссылка на версию.
        /// </summary>
        public Guid NumericPart
        {
            get
            {
                // This slot is typed Guid despite the name NumericPart, and it is unboxed the same
                // way as CardRef.
                return (Guid)base.GetValue(NumericPartProperty);
            }
            set
            {
                base.SetValue(NumericPartProperty, value);
            }
        }

        
        /// <summary> 
        /// Номер карточки.
        /// </summary>
        public string Number
        {
            get
            {
                // Number is a string slot, separate from the Guid slots CardRef and NumericPart.
                return (string)base.GetValue(NumberProperty);
            }
            set
            {
                base.SetValue(NumberProperty, value);
            }
        }

        
        /// <summary> 
        /// Файл.
        /// </summary>
        public Guid Image
        {
            get
            {
                // Image holds a Guid, not file content, and the same unboxing rule as CardRef
                // applies.
                return (Guid)base.GetValue(ImageProperty);
            }
            set
            {
                base.SetValue(ImageProperty, value);
            }
        }

        
        /// <summary> 
        /// Папка.
        /// </summary>
        public FoldersFolder Folder
        {
            get
            {
                return (FoldersFolder)base.GetValue(FolderProperty);
            }
            set
            {
                base.SetValue(FolderProperty, value);
            }
        }

        
        /// <summary> 
        /// Перечисление.
        /// </summary>
        public SurveyListSurveyQuestionEnumValue Enum
        {
            get
            {
                // This holds an object of type SurveyListSurveyQuestionEnumValue, the element type
                // of SurveyListSurveyQuestion.EnumValues.
                return (SurveyListSurveyQuestionEnumValue)base.GetValue(EnumProperty);
            }
            set
            {
                base.SetValue(EnumProperty, value);
            }
        }

        
        /// <summary> 
        /// Вариант.
        /// </summary>
        public object Variant
        {
            get
            {
                // There is no cast here: whatever the slot holds, of any type or null, is returned
                // as is, so this getter adds no cast that could throw.
                return base.GetValue(VariantProperty);
            }
            set
            {
                base.SetValue(VariantProperty, value);
            }
        }

        
        /// <summary> 
        /// Базовый элемент справочника.
        /// </summary>
        public BaseUniversalItem BaseUniversalItem
        {
            get
            {
                // This is a direct cast to BaseUniversalItem, so a null slot gives null.
                return (BaseUniversalItem)base.GetValue(BaseUniversalItemProperty);
            }
            set
            {
                base.SetValue(BaseUniversalItemProperty, value);
            }
        }

        #endregion Public Свойства
        
        /// <summary> 
        /// Статический конструктор.
        /// </summary>
        static SurveyListSurveyAnswerIssueValue()
        {
            // Регистрация свойств.
            IdProperty = ObjectProperty.Register("Id", typeof(int), typeof(SurveyListSurveyAnswerIssueValue));
            // Each Register call pairs a name and a CLR type with this class. The getters above
            // cast to exactly these types, so changing a type here means changing the matching
            // property too.
            StringProperty = ObjectProperty.Register("String", typeof(string), typeof(SurveyListSurveyAnswerIssueValue));
            IntegerProperty = ObjectProperty.Register("Integer", typeof(int), typeof(SurveyListSurveyAnswerIssueValue));
            DoubleProperty = ObjectProperty.Register("Double", typeof(double), typeof(SurveyListSurveyAnswerIssueValue));
            DateTimeProperty = ObjectProperty.Register("DateTime", typeof(DateTime), typeof(SurveyListSurveyAnswerIssueValue));
            // Time is registered as DateTime but has no property of its own, so its value is
            // reached only through the store using TimeProperty.
            TimeProperty = ObjectProperty.Register("Time", typeof(DateTime), typeof(SurveyListSurveyAnswerIssueValue));
            BooleanProperty = ObjectProperty.Register("Boolean", typeof(bool), typeof(SurveyListSurveyAnswerIssueValue));
            EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(SurveyListSurveyAnswerIssueValue));
            DepartmentProperty = ObjectProperty.Register("Department", typeof(StaffUnit), typeof(SurveyListSurveyAnswerIssueValue));
            GroupProperty = ObjectProperty.Register("Group", typeof(StaffGroup), typeof(SurveyListSurveyAnswerIssueValue));
            RoleModelRoleProperty = ObjectProperty.Register("RoleModelRole", typeof(RoleModelRole), typeof(SurveyListSurveyAnswerIssueValue));
            StateProperty = ObjectProperty.Register("State", typeof(StatesState), typeof(SurveyListSurveyAnswerIssueValue));
            OperationProperty = ObjectProperty.Register("Operation", typeof(StatesOperation), typeof(SurveyListSurveyAnswerIssueValue));
            PartnerEmployeeProperty = ObjectProperty.Register("PartnerEmployee", typeof(PartnersEmployee), typeof(SurveyListSurveyAnswerIssueValue));
            PartnerDepartmentProperty = ObjectProperty.Register("PartnerDepartment", typeof(PartnersCompany), typeof(SurveyListSurveyAnswerIssueValue));
            CategoryProperty = ObjectProperty.Register("Category", typeof(CategoriesCategory), typeof(SurveyListSurveyAnswerIssueValue));
            // CardRef, NumericPart and Image are all registered as Guid, so their unboxing getters
            // expect boxed Guid values.
            CardRefProperty = ObjectProperty.Register("CardRef", typeof(Guid), typeof(SurveyListSurveyAnswerIssueValue));
            NumericPartProperty = ObjectProperty.Register("NumericPart", typeof(Guid), typeof(SurveyListSurveyAnswerIssueValue));
            NumberProperty = ObjectProperty.Register("Number", typeof(string), typeof(SurveyListSurveyAnswerIssueValue));
            ImageProperty = ObjectProperty.Register("Image", typeof(Guid), typeof(SurveyListSurveyAnswerIssueValue));
            FolderProperty = ObjectProperty.Register("Folder", typeof(FoldersFolder), typeof(SurveyListSurveyAnswerIssueValue));
            EnumProperty = ObjectProperty.Register("Enum", typeof(SurveyListSurveyQuestionEnumValue), typeof(SurveyListSurveyAnswerIssueValue));
            // Variant is registered as object, matching its getter, which does no cast.
            VariantProperty = ObjectProperty.Register("Variant", typeof(object), typeof(SurveyListSurveyAnswerIssueValue));
            BaseUniversalItemProperty = ObjectProperty.Register("BaseUniversalItem", typeof(BaseUniversalItem), typeof(SurveyListSurveyAnswerIssueValue));
        }
    }
}
