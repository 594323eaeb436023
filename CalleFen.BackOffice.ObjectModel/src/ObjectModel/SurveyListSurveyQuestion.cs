/*
 * Defines one question in a survey: its data type, a name, the question text, and the allowed
 * values for enumeration questions. Answer issues point at these rows through their Question
 * property, and answer values hold entries of the EnumValues type through their Enum property.
 * Each property is a typed wrapper over the base object's value store, keyed by metadata
 * registered in the static constructor.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.Runtime.CompilerServices;
    using CalleFen.Platform.ObjectModel;

    /// <summary>
    /// Вопрос из опроса.
    /// </summary>
    public class SurveyListSurveyQuestion : BaseCardSectionRow
    {
        #region Конструкторы

        /// <summary>
        /// The constructors are internal, so question rows are created only within this assembly.
        /// The attribute is only an inlining hint.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyQuestion() : base() { }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyQuestion(ObjectInitializationData data) : base(data) { }

        #endregion Конструкторы


        #region Public Метаданные свойств

        /// <summary> 
        /// Метаданные свойства "DataType".
        /// </summary>
        public static ObjectProperty DataTypeProperty;


        /// <summary> 
        /// Метаданные свойства "Name".
        /// </summary>
        public static ObjectProperty NameProperty;


        /// <summary> 
        /// Метаданные свойства "Text".
        /// </summary>
        public static ObjectProperty TextProperty;


        /// <summary> 
        /// Метаданные свойства "EnumValues".
        /// </summary>
        public static ObjectProperty EnumValuesProperty;
        #endregion Public Метаданные свойств


        #region Public Свойства
        

        /// <summary> 
        /// Тип данных.
        /// </summary>
        public SurveyListSurveyQuestionDataType DataType
        {
            get
            {
                // The value is cast to the type it was registered with. The answer value rows do
                // not consult it, so nothing in these classes ties the slot filled in a value row
                // to this data type.
                return (SurveyListSurveyQuestionDataType)base.GetValue(DataTypeProperty);
            }
            set
            {
                base.SetValue(DataTypeProperty, value);
            }
        }

        
        /// <summary> 
        /// Имя.
        /// </summary>
        public string Name
        {
            get
            {
                return (string)base.GetValue(NameProperty);
            }
            set
            {
                base.SetValue(NameProperty, value);
            }
        }

        
        /// <summary> 
        /// Текст вопроса.
        /// </summary>
        public string Text
        {
            get
            {
                return (string)base.GetValue(TextProperty);
            }
            set
            {
                base.SetValue(TextProperty, value);
            }
        }

        
        /// <summary> 
        /// Значения перечисления.
        /// </summary>
        public ObjectCollection<SurveyListSurveyQuestionEnumValue> EnumValues
        {
            get
            {
                // Entries here have the same type as SurveyListSurveyAnswerIssueValue.Enum, so an
                // enum answer value stores an object of this type.
                return (ObjectCollection<SurveyListSurveyQuestionEnumValue>)base.GetValue(EnumValuesProperty);
            }
            set
            {
                base.SetValue(EnumValuesProperty, value);
            }
        }

        #endregion Public Свойства
        
        /// <summary> 
        /// Статический конструктор.
        /// </summary>
        static SurveyListSurveyQuestion()
        {
            // Регистрация свойств.
            DataTypeProperty = ObjectProperty.Register("DataType", typeof(SurveyListSurveyQuestionDataType), typeof(SurveyListSurveyQuestion));
            NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SurveyListSurveyQuestion));
            TextProperty = ObjectProperty.Register("Text", typeof(string), typeof(SurveyListSurveyQuestion));
            // EnumValues is registered as a collection of SurveyListSurveyQuestionEnumValue,
            // matching the cast in its getter.
            EnumValuesProperty = ObjectProperty.Register("EnumValues", typeof(ObjectCollection<SurveyListSurveyQuestionEnumValue>), typeof(SurveyListSurveyQuestion));
        }
    }
}
