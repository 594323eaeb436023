/*
 * Stores one respondent's answer to a survey: when it was given, who answered, an optional
 * signature and card state, and the per-question answers in Issues. Values are kept in the base
 * object's store under metadata keys registered in the static constructor. Most getters use direct
 * casts, but Signature and BaseCardState use as-casts, so a wrong-typed value reads as null there
 * instead of throwing.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;
    using System.Runtime.CompilerServices;
    using CalleFen.Platform.ObjectModel;

    /// <summary>
    /// Ответ на опрос.
    /// </summary>
    public class SurveyListSurveyAnswer : BaseCardSectionRow
    {
        #region Конструкторы

        /// <summary>
        /// The constructors are internal, so creation stays inside this assembly. The inlining
        /// attribute is only a JIT hint.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyAnswer() : base() { }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurveyAnswer(ObjectInitializationData data) : base(data) { }

        #endregion Конструкторы


        #region Public Метаданные свойств

        /// <summary> 
        /// Метаданные свойства "Date".
        /// </summary>
        public static ObjectProperty DateProperty;


        /// <summary> 
        /// Метаданные свойства "Respondent".
        /// </summary>
        public static ObjectProperty RespondentProperty;


        /// <summary> 
        /// Метаданные свойства "Signature".
        /// </summary>
        public static ObjectProperty SignatureProperty;


        /// <summary> 
        /// Метаданные свойства "BaseCardState".
        /// </summary>
        public static ObjectProperty BaseCardStateProperty;


        /// <summary> 
        /// Метаданные свойства "Issues".
        /// </summary>
        public static ObjectProperty IssuesProperty;
        #endregion Public Метаданные свойств


        #region Public Свойства
        /// <summary> 
        /// Дата опроса.
        /// </summary>
        public DateTime Date
        {
            get
            {
                // DateTime is a value type, so this getter can never return null. Unboxing throws
                // if the slot holds null or a value of another type.
                return (DateTime)base.GetValue(DateProperty);
            }
            set
            {
                base.SetValue(DateProperty, value);
            }
        }

        /// <summary> 
        /// Сотрудник.
        /// </summary>
        public StaffEmployee Respondent
        {
            get
            {
                // This is a direct cast: a stored object that is not a StaffEmployee throws
                // InvalidCastException, while null reads as null.
                return (StaffEmployee)base.GetValue(RespondentProperty);
            }
            set
            {
                base.SetValue(RespondentProperty, value);
            }
        }

        /// <summary>
        /// Подпись к опросу
        /// </summary>
        public BaseCardSignature Signature
        {
            // The as-cast returns null both when the slot holds null and when it holds a value of
            // another type, so callers cannot tell these cases apart.
            get => base.GetValue(SignatureProperty) as BaseCardSignature;
            set => base.SetValue(SignatureProperty, value);
        }

        /// <summary>
        /// Состояние карточки
        /// </summary>
        public StatesState BaseCardState
        {
            // This follows the same as-cast pattern as Signature: a wrong-typed value reads as
            // null rather than throwing.
            get => base.GetValue(BaseCardStateProperty) as StatesState;
            set => base.SetValue(BaseCardStateProperty, value);
        }

        /// <summary> 
        /// Ответы на вопросы.
        /// </summary>
        public ObjectCollection<SurveyListSurveyAnswerIssue> Issues
        {
            get
            {
                // Each issue pairs one question of the survey with the answer values given for it.
                return (ObjectCollection<SurveyListSurveyAnswerIssue>)base.GetValue(IssuesProperty);
            }
            set
            {
                base.SetValue(IssuesProperty, value);
            }
        }

        #endregion Public Свойства
        
        /// <summary> 
        /// Статический конструктор.
        /// </summary>
        static SurveyListSurveyAnswer()
        {
            // Регистрация свойств.
            DateProperty = ObjectProperty.Register("Date", typeof(DateTime), typeof(SurveyListSurveyAnswer));
            RespondentProperty = ObjectProperty.Register("Respondent", typeof(StaffEmployee), typeof(SurveyListSurveyAnswer));
            SignatureProperty = ObjectProperty.Register("Signature", typeof(BaseCardSignature), typeof(SurveyListSurveyAnswer));
            // BaseCardState is registered with StatesState, the type its as-cast expects.
            BaseCardStateProperty = ObjectProperty.Register("BaseCardState", typeof(StatesState), typeof(SurveyListSurveyAnswer));
            IssuesProperty = ObjectProperty.Register("Issues", typeof(ObjectCollection<SurveyListSurveyAnswerIssue>), typeof(SurveyListSurveyAnswer));
        }
    }
}
