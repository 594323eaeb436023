/*
 * Represents one survey row of a card section: its name, two flags, a signature list and two child
 * collections. Questions holds the question definitions, each with a data type and enum values.
 * Answers holds per-respondent answers whose Issues point back at a question and store its values.
 * Each property reads and writes a slot in the base object's value store, keyed by metadata fields
 * that the static constructor registers once per type.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System.Runtime.CompilerServices;
    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.ObjectModel.Mapping;
    using CalleFen.BackOffice.CardLib;
    using CalleFen.BackOffice.CardLib.CardDefs;

    /// <summary>
    /// Опрос.
    /// </summary>
    public class SurveyListSurvey : BaseCardSectionRow
    {
        #region Конструкторы

        /// <summary>
        /// Both constructors are internal, so only this assembly creates survey rows. The attribute
        /// is only a JIT inlining hint.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurvey() : base() { }

        /// <summary>
        /// Instead of starting empty, this constructor passes the initialization data straight to
        /// the base constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal SurveyListSurvey(ObjectInitializationData data) : base(data) { }

        #endregion Конструкторы


        #region Public Метаданные свойств

        /// <summary> 
        /// Метаданные свойства "Name".
        /// </summary>
        public static ObjectProperty NameProperty;


        /// <summary> 
        /// Метаданные свойства "OneTime".
        /// </summary>
        public static ObjectProperty OneTimeProperty;


        /// <summary> 
        /// Метаданные свойства "Sign".
        /// </summary>
        public static ObjectProperty SignProperty;


        /// <summary> 
        /// Метаданные свойства "SignatureList".
        /// </summary>
        public static ObjectProperty SignatureListProperty;


        /// <summary> 
        /// Метаданные свойства "Answers".
        /// </summary>
        public static ObjectProperty AnswersProperty;


        /// <summary> 
        /// Метаданные свойства "Questions".
        /// </summary>
        public static ObjectProperty QuestionsProperty;
        #endregion Public Метаданные свойств


        #region Public Свойства
        

        /// <summary> 
        /// Название.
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
        /// Одноразовый.
        /// </summary>
        public bool OneTime
        {
            get
            {
                // This is an unboxing cast: it throws if the stored value is null or not a bool,
                // rather than falling back to false.
                return (bool)base.GetValue(OneTimeProperty);
            }
            set
            {
                base.SetValue(OneTimeProperty, value);
            }
        }

        
        /// <summary> 
        /// Подписывать.
        /// </summary>
        public bool Sign
        {
            get
            {
                // The same unboxing rule as OneTime applies, so only a stored boxed bool reads
                // back.
                return (bool)base.GetValue(SignProperty);
            }
            set
            {
                base.SetValue(SignProperty, value);
            }
        }

        
        /// <summary> 
        /// Бюллетень подписей.
        /// </summary>
        public SignatureList SignatureList
        {
            get
            {
                // This is a plain cast, unlike the as-casts in SurveyListSurveyAnswer. A value of
                // another type throws InvalidCastException, while null passes through as null.
                return (SignatureList)base.GetValue(SignatureListProperty);
            }
            set
            {
                base.SetValue(SignatureListProperty, value);
            }
        }

        
        /// <summary> 
        /// Ответы.
        /// </summary>
        public ObjectCollection<SurveyListSurveyAnswer> Answers
        {
            get
            {
                // Each answer row carries its own Issues, and each issue points at one entry of
                // Questions.
                return (ObjectCollection<SurveyListSurveyAnswer>)base.GetValue(AnswersProperty);
            }
            set
            {
                base.SetValue(AnswersProperty, value);
            }
        }

        
        /// <summary> 
        /// Вопросы.
        /// </summary>
        public ObjectCollection<SurveyListSurveyQuestion> Questions
        {
            get
            {
                // The cast is to the generic ObjectCollection type the slot was registered with,
                // so any other collection type stored here makes the getter throw.
                return (ObjectCollection<SurveyListSurveyQuestion>)base.GetValue(QuestionsProperty);
            }
            set
            {
                base.SetValue(QuestionsProperty, value);
            }
        }

        #endregion Public Свойства
        
        /// <summary> 
        /// Статический конструктор.
        /// </summary>
        static SurveyListSurvey()
        {
            // Регистрация свойств.
            NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(SurveyListSurvey));
            // OneTime is registered as bool to match the unboxing in its getter; changing the type
            // here without changing the getter breaks reads.
            OneTimeProperty = ObjectProperty.Register("OneTime", typeof(bool), typeof(SurveyListSurvey));
            SignProperty = ObjectProperty.Register("Sign", typeof(bool), typeof(SurveyListSurvey));
            SignatureListProperty = ObjectProperty.Register("SignatureList", typeof(SignatureList), typeof(SurveyListSurvey));
            AnswersProperty = ObjectProperty.Register("Answers", typeof(ObjectCollection<SurveyListSurveyAnswer>), typeof(SurveyListSurvey));
            // Questions registers the element type SurveyListSurveyQuestion, the same type that
            // answer issues reference through their Question property.
            QuestionsProperty = ObjectProperty.Register("Questions", typeof(ObjectCollection<SurveyListSurveyQuestion>), typeof(SurveyListSurvey));
        }
    }
}
