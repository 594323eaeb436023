/*
 * Holds the answer to one survey question inside an answer row. It stores a reference to the
 * SurveyListSurveyQuestion being answered and a collection of value rows, which allows several
 * values per question. Which value slots matter is left to the value rows themselves.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.Runtime.CompilerServices;
    using CalleFen.Platform.ObjectModel;

    /// <summary>
    /// Ответ на вопрос из опроса.
    /// </summary>
    public class SurveyListSurveyAnswerIssue : BaseCardSectionRow
    {
        #region Конструкторы

        /// <summary>
        /// The constructors are internal, so creation stays inside this assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyAnswerIssue() : base() { }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyAnswerIssue(ObjectInitializationData data) : base(data) { }

        #endregion Конструкторы


        #region Public Метаданные свойств

        /// <summary> 
        /// Метаданные свойства "Question".
        /// </summary>
        public static ObjectProperty QuestionProperty;


        /// <summary> 
        /// Метаданные свойства "Values".
        /// </summary>
        public static ObjectProperty ValuesProperty;
        #endregion Public Метаданные свойств


        #region Public Свойства
        

        /// <summary> 
        /// Вопрос.
        /// </summary>
        public SurveyListSurveyQuestion Question
        {
            get
            {
                // This is a direct cast to SurveyListSurveyQuestion: a null slot reads as null,
                // and any other type throws.
                return (SurveyListSurveyQuestion)base.GetValue(QuestionProperty);
            }
            set
            {
                base.SetValue(QuestionProperty, value);
            }
        }

        
        /// <summary> 
        /// Значения.
        /// </summary>
        public ObjectCollection<SurveyListSurveyAnswerIssueValue> Values
        {
            get
            {
                // Each element is a SurveyListSurveyAnswerIssueValue, which has typed slots for
                // the supported answer kinds.
                return (ObjectCollection<SurveyListSurveyAnswerIssueValue>)base.GetValue(ValuesProperty);
            }
            set
            {
                base.SetValue(ValuesProperty, value);
            }
        }

        #endregion Public Свойства
        
        /// <summary> 
        /// Статический конструктор.
        /// </summary>
        static SurveyListSurveyAnswerIssue()
        {
            // Регистрация свойств.
            QuestionProperty = ObjectProperty.Register("Question", typeof(SurveyListSurveyQuestion), typeof(SurveyListSurveyAnswerIssue));
            // Values is registered with the same generic collection type that its getter casts to.
            ValuesProperty = ObjectProperty.Register("Values", typeof(ObjectCollection<SurveyListSurveyAnswerIssueValue>), typeof(SurveyListSurveyAnswerIssue));
        }
    }
}
