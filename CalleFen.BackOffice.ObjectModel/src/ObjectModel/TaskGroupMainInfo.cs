/*
 * Holds the main settings of a task group stage as one card section row: its text, people, dates
 * and durations, urgency and control options, linked reference lists and process. Each value lives
 * in the base object's property store; the static constructor registers one ObjectProperty per
 * value, and each property reads it with GetValue and writes it with SetValue. Most getters cast
 * the stored value directly, so the store must hold exactly the registered type. Duration,
 * ControlHour, Laboriousness and Urgency instead convert the value or fall back to a default, so
 * null or differently typed stored values still give a result.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using System;

    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.ObjectManager;
    using CalleFen.BackOffice.Localization;

    /// <summary>
    /// Информация об этапе задачи
    /// </summary>
    public sealed class TaskGroupMainInfo : BaseCardSectionRow
    {
        #region Static and constant fields
        /// <summary>
        /// Наименование
        /// </summary>
        public static readonly ObjectProperty NameProperty;

        /// <summary>
        /// Текст
        /// </summary>
        public static readonly ObjectProperty ContentProperty;

        /// <summary>
        /// Автор
        /// </summary>
        public static readonly ObjectProperty AuthorProperty;

        /// <summary>
        /// Тип проверки
        /// </summary>
        public static readonly ObjectProperty ExecutionTypeProperty;

        /// <summary>
        /// Дата начала выполнения
        /// </summary>
        public static readonly ObjectProperty StartDateProperty;

        /// <summary>
        /// Дата окончания выполнения
        /// </summary>
        public static readonly ObjectProperty EndDateProperty;

        /// <summary>
        /// Продолжительность выполнения
        /// </summary>
        public static readonly ObjectProperty DurationProperty;

        /// <summary>
        /// Трудоемкость выполнения работ
        /// </summary>
        public static readonly ObjectProperty LaboriousnessProperty;

        /// <summary>
        /// Степень срочности выполнения
        /// </summary>
        public static readonly ObjectProperty UrgencyProperty;

        /// <summary>
        /// На контроле
        /// </summary>
        public static readonly ObjectProperty OnControlProperty;

        /// <summary>
        /// Требуется приёмка работ
        /// </summary>
        public static readonly ObjectProperty RequiresAcceptanceProperty;

        /// <summary>
        /// Контролер
        /// </summary>
        public static readonly ObjectProperty ControllerProperty;
        
        /// <summary>
        /// Дата и время контроля.
        /// </summary>
        public static readonly ObjectProperty ControlDateProperty;

        /// <summary>
        /// Продолжительность контроля
        /// </summary>
        public static readonly ObjectProperty ControlHourProperty;

        /// <summary>
        /// Ответственный исполнитель
        /// </summary>
        public static readonly ObjectProperty ResponsiblePerformerProperty;

        /// <summary>
        /// Индивидуальный справочник, допускаемый к использованию в данном документе при выборе подписантов
        /// </summary>
        public static readonly ObjectProperty ReferenceListProperty;

        /// <summary>
        /// Справочник поручений
        /// </summary>
        public static readonly ObjectProperty TaskListProperty;
        
        /// <summary>
        /// Процесс выполнения, порождаемый заданием
        /// </summary>
        public static readonly ObjectProperty PerformanceProcessProperty;
        
        /// <summary>
        /// Вид контроля
        /// </summary>
        public static readonly ObjectProperty ControlKindIdProperty;

        /// <summary>
        /// Не ждать завершения заданий
        /// </summary>
        public static readonly ObjectProperty DontWaitCompletionOfTasksProperty;

        /// <summary>
        /// Рабочая группа, выбираемая по умолчанию (необходимо для корректной работы пользовательского интерфейса)
        /// </summary>
        public static readonly ObjectProperty WorkGroupProperty;
        #endregion

        #region Constructors
        /// <summary>
        /// Runs once before the type is first used, so every property field is assigned before any
        /// instance calls GetValue or SetValue; each call pairs a name and a value type with this
        /// class.
        /// </summary>
        static TaskGroupMainInfo()
        {
            // Name and Content pass ObjectPropertyOptions.None with string.Empty as an explicit
            // default value; most other registrations here give no default.
            NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(TaskGroupMainInfo), ObjectPropertyOptions.None, string.Empty);
            ContentProperty = ObjectProperty.Register("Content", typeof(string), typeof(TaskGroupMainInfo), ObjectPropertyOptions.None, string.Empty);
            AuthorProperty = ObjectProperty.Register("Author", typeof(StaffEmployee), typeof(TaskGroupMainInfo));
            ExecutionTypeProperty = ObjectProperty.Register("ExecutionType", typeof(TaskGroupExecutionType), typeof(TaskGroupMainInfo));
            // Start and end dates are nullable and register null as their default, so an unset
            // date means "no date" rather than DateTime.MinValue.
            StartDateProperty = ObjectProperty.Register("StartDate", typeof(DateTime?), typeof(TaskGroupMainInfo), ObjectPropertyOptions.None, null);
            EndDateProperty = ObjectProperty.Register("EndDate", typeof(DateTime?), typeof(TaskGroupMainInfo), ObjectPropertyOptions.None, null);
            // Registered as float? without an explicit default; the Duration getter converts the
            // stored value instead of casting it.
            DurationProperty = ObjectProperty.Register("Duration", typeof(float?), typeof(TaskGroupMainInfo));
            // Registered as int, but the getter goes through Convert.ToInt32, so a null or other
            // numeric stored value does not fail to unbox.
            LaboriousnessProperty = ObjectProperty.Register("Laboriousness", typeof(int), typeof(TaskGroupMainInfo));
            // Registered without an explicit default; the Urgency getter falls back to
            // UrgencyProperty.DefaultValue when nothing is stored.
            UrgencyProperty = ObjectProperty.Register("Urgency", typeof(TaskGroupUrgency), typeof(TaskGroupMainInfo));
            OnControlProperty = ObjectProperty.Register("OnControl", typeof(bool), typeof(TaskGroupMainInfo));
            RequiresAcceptanceProperty = ObjectProperty.Register("RequiresAcceptance", typeof(bool), typeof(TaskGroupMainInfo));
            ControllerProperty = ObjectProperty.Register("Controller", typeof(StaffEmployee), typeof(TaskGroupMainInfo));
            ControlDateProperty = ObjectProperty.Register("ControlDate", typeof(DateTime?), typeof(TaskGroupMainInfo), ObjectPropertyOptions.None, null);
            ControlHourProperty = ObjectProperty.Register("ControlHour", typeof(float?), typeof(TaskGroupMainInfo));
            ResponsiblePerformerProperty = ObjectProperty.Register("ResponsiblePerformer", typeof(StaffEmployee), typeof(TaskGroupMainInfo));
            ReferenceListProperty = ObjectProperty.Register("ReferenceList", typeof(ReferenceList), typeof(TaskGroupMainInfo));
            TaskListProperty = ObjectProperty.Register("TaskList", typeof(TaskList), typeof(TaskGroupMainInfo));
            // Only the process identifier is stored here, as a Guid, not an object reference.
            PerformanceProcessProperty = ObjectProperty.Register("PerformanceProcess", typeof(Guid), typeof(TaskGroupMainInfo));
            // The field is named ControlKindId but registered under the name "KindControl"; the
            // registered string, not the field name, identifies the stored value.
            ControlKindIdProperty = ObjectProperty.Register("KindControl", typeof(Guid), typeof(TaskGroupMainInfo));
            DontWaitCompletionOfTasksProperty = ObjectProperty.Register("DontWaitCompletionOfTasks", typeof(bool), typeof(TaskGroupMainInfo));
            WorkGroupProperty = ObjectProperty.Register("WorkGroup", typeof(StaffGroup), typeof(TaskGroupMainInfo));
        }

        /// <summary>
        /// Creates an empty row without initialization data.
        /// </summary>
        internal TaskGroupMainInfo()
        {
        }

        /// <summary>
        /// Builds the row from the initialization data, which is handed to the base class.
        /// </summary>
        internal TaskGroupMainInfo(ObjectInitializationData data)
            : base(data)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get
            {
                return (string)this.GetValue(NameProperty);
            }

            set
            {
                this.SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Текст
        /// </summary>
        public string Content
        {
            get
            {
                return (string)this.GetValue(ContentProperty);
            }

            set
            {
                this.SetValue(ContentProperty, value);
            }
        }

        /// <summary>
        /// Автор
        /// </summary>
        public StaffEmployee Author
        {
            get 
            { 
                // A reference-type cast, so a null stored value comes back as null rather than
                // throwing.
                return (StaffEmployee)this.GetValue(AuthorProperty); 
            }

            set 
            { 
                this.SetValue(AuthorProperty, value); 
            }
        }
        
        /// <summary>
        /// Тип проверки
        /// </summary>
        public TaskGroupExecutionType ExecutionType
        {
            get
            {
                // Direct cast to the enum, so the store must hold a TaskGroupExecutionType value
                // and not null.
                return (TaskGroupExecutionType)this.GetValue(ExecutionTypeProperty);
            }

            set
            {
                this.SetValue(ExecutionTypeProperty, value);
            }
        }

        /// <summary>
        /// Дата начала выполнения
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                // The cast targets a nullable type, so a stored null is returned as null.
                return (DateTime?)this.GetValue(StartDateProperty);
            }

            set
            {
                this.SetValue(StartDateProperty, value);
            }
        }

        /// <summary>
        /// Дата окончания выполнения
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return (DateTime?)this.GetValue(EndDateProperty);
            }

            set
            {
                this.SetValue(EndDateProperty, value);
            }
        }

        /// <summary>
        /// Продолжительность выполнения
        /// </summary>
        public float? Duration
        {
            get
            {
                // Read as object first so that a null value can be told apart from a real number
                // before any conversion.
                object durationValue = this.GetValue(DurationProperty);
                // Without the null check, Convert.ToSingle(null) would return 0 and the "not set"
                // state would be lost; for example, a stored double 2.5 comes back as 2.5f and a
                // stored null stays null.
                return durationValue == null ? null : (float?)Convert.ToSingle(durationValue);
            }

            set
            {
                this.SetValue(DurationProperty, value);
            }
        }

        /// <summary>
        /// Трудоемкость выполнения работ
        /// </summary>
        public int Laboriousness
        {
            get
            {
                // Convert.ToInt32 turns a stored null into 0 and accepts other numeric types; for
                // example, a stored long 8 gives 8, while a value outside the int range throws
                // OverflowException.
                return Convert.ToInt32(this.GetValue(LaboriousnessProperty));
            }

            set
            {
                this.SetValue(LaboriousnessProperty, value);
            }
        }

        /// <summary>
        /// Степень срочности выполнения
        /// </summary>
        public TaskGroupUrgency Urgency
        {
            get
            {
                // Read as object so that an unset value can be detected before the enum cast.
                object urgencyValue = this.GetValue(UrgencyProperty);
                // If nothing is stored, the default comes from the property's registration rather
                // than from the store; otherwise the stored value is cast to the enum directly.
                return (urgencyValue == null) ? (TaskGroupUrgency)UrgencyProperty.DefaultValue : (TaskGroupUrgency)urgencyValue;
            }

            set
            {
                this.SetValue(UrgencyProperty, value);
            }
        }

        /// <summary>
        /// На контроле
        /// </summary>
        public bool OnControl
        {
            get
            {
                // Direct cast to bool, so the store must hold a boolean; a null cannot be unboxed
                // to bool.
                return (bool)this.GetValue(OnControlProperty);
            }

            set
            {
                this.SetValue(OnControlProperty, value);
            }
        }

        /// <summary>
        /// Требуется приёмка работ
        /// </summary>
        public bool RequiresAcceptance
        {
            get
            {
                // Same rule as OnControl: the stored value must be a boolean for the cast to
                // succeed.
                return (bool)this.GetValue(RequiresAcceptanceProperty);
            }

            set
            {
                this.SetValue(RequiresAcceptanceProperty, value);
            }
        }

        /// <summary>
        /// Контролер
        /// </summary>
        public StaffEmployee Controller
        {
            get 
            { 
                // Reference cast, so an unset controller is returned as null.
                return (StaffEmployee)this.GetValue(ControllerProperty); 
            }

            set 
            {
                this.SetValue(ControllerProperty, value); 
            }
        }

        /// <summary>
        /// Дата и время контроля
        /// </summary>
        public DateTime? ControlDate
        {
            get
            {
                // Nullable cast, so an unset control date is returned as null.
                return (DateTime?)this.GetValue(ControlDateProperty);
            }

            set
            {
                this.SetValue(ControlDateProperty, value);
            }
        }

        /// <summary>
        /// Продолжительность контроля
        /// </summary>
        public float? ControlHour
        {
            get
            {
                // Uses the same null-preserving conversion as Duration.
                object controlHour = this.GetValue(ControlHourProperty);
                // For example, a stored double 1.5 becomes 1.5f, and a stored null stays null
                // instead of turning into 0.
                return controlHour == null ? null : (float?)Convert.ToSingle(controlHour);
            }

            set
            {
                this.SetValue(ControlHourProperty, value);
            }
        }

        /// <summary>
        /// Вид контроля
        /// </summary>
        public Guid ControlKindId
        {
            get
            {
                // Reads the value registered as "KindControl"; the direct cast requires a Guid in
                // the store, and Guid.Empty is possible if that is what was stored.
                return (Guid)this.GetValue(ControlKindIdProperty);
            }

            set
            {
                this.SetValue(ControlKindIdProperty, value);
            }
        }

        /// <summary>
        /// Ответственный исполнитель
        /// </summary>
        public StaffEmployee ResponsiblePerformer
        {
            get
            {
                // Reference cast, so an unset performer is returned as null.
                return (StaffEmployee)this.GetValue(ResponsiblePerformerProperty);
            }

            set
            {
                this.SetValue(ResponsiblePerformerProperty, value);
            }
        }

        /// <summary>
        /// Индивидуальный справочник, допускаемый к использованию в данном документе при выборе подписантов
        /// </summary>
        public ReferenceList ReferenceList
        {
            get
            {
                // Reference cast, so null means no individual reference list is attached.
                return (ReferenceList)this.GetValue(ReferenceListProperty);
            }

            set
            {
                this.SetValue(ReferenceListProperty, value);
            }
        }

        /// <summary>
        /// Справочник поручений
        /// </summary>
        public TaskList TaskList
        {
            get
            {
                // Reference cast, so null means no task list is attached.
                return (TaskList)this.GetValue(TaskListProperty);
            }

            set
            {
                this.SetValue(TaskListProperty, value);
            }
        }
        
        /// <summary>
        /// Процесс выполнения, порождаемый заданием
        /// </summary>
        public Guid PerformanceProcess
        {
            get
            {
                // Direct cast, so the store must hold a Guid for this value.
                return (Guid)this.GetValue(PerformanceProcessProperty);
            }

            set
            {
                this.SetValue(PerformanceProcessProperty, value);
            }
        }

        /// <summary>
        /// Рабочая группа, выбираемая по умолчанию
        /// </summary>
        public StaffGroup WorkGroup
        {
            get
            {
                // Reference cast to StaffGroup, so null means no default work group is set.
                return (StaffGroup)this.GetValue(WorkGroupProperty);
            }
            
            set
            {
                this.SetValue(WorkGroupProperty, value);
            }
        }
        #endregion
    }
}
