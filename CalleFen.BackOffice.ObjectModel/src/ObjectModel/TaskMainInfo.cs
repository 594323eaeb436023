/*
 * Holds the main section of a task card as typed properties, each backed by a static
 * ObjectProperty registered against TaskMainInfo with a storage name, a value type and, for some,
 * a default value. Every accessor passes its descriptor to the base row's GetValue or SetValue, so
 * instance data lives only in the base row and this class declares no instance fields. Getters
 * differ in how they turn the stored object into the declared type. Most cast or unbox directly,
 * the integer counters go through Convert.ToInt32, Priority falls back to its registered default,
 * and DurationActual keeps null. The two performer collections have no setter, and ParentTaskId
 * reads the parent reference as an identifier rather than as a Task.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using System.Globalization;

	using CalleFen.Platform.ObjectModel;

	/// <summary>
	/// Основная информационная карточка для поручения
	/// </summary>
	public class TaskMainInfo : BaseCardSectionRow
	{
		/// <summary>
		/// Name and Content register string.Empty as their default, while Report and OutlookTask
		/// below register no default.
		/// </summary>
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(TaskMainInfo), defaultValue: string.Empty);
		public static readonly ObjectProperty ContentProperty = ObjectProperty.Register("Content", typeof(string), typeof(TaskMainInfo), defaultValue: string.Empty);
		/// <summary>
		/// Employee-valued properties such as Author, CompletedUser, RejectedUser, Controller and
		/// CancelDelegationUser register no default value.
		/// </summary>
		public static readonly ObjectProperty AuthorProperty = ObjectProperty.Register("Author", typeof(StaffEmployee), typeof(TaskMainInfo));
		/// <summary>
		/// The registered default, TaskPriority.Normal, is also what the Priority getter returns
		/// when the stored value is null.
		/// </summary>
		public static readonly ObjectProperty PriorityProperty = ObjectProperty.Register("Priority", typeof(TaskPriority), typeof(TaskMainInfo), defaultValue: TaskPriority.Normal);
		/// <summary>
		/// Each nullable date property registers default(DateTime?), which is null, as its default.
		/// </summary>
		public static readonly ObjectProperty StartTaskDateProperty = ObjectProperty.Register("StartTaskDate", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty StartDateProperty = ObjectProperty.Register("StartDate", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty EndDateProperty = ObjectProperty.Register("EndDate", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty StartDateActualProperty = ObjectProperty.Register("StartDateActual", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty EndDateActualProperty = ObjectProperty.Register("EndDateActual", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		/// <summary>
		/// DurationActual registers no default, and its getter maps a null stored value to null
		/// instead of 0.
		/// </summary>
		public static readonly ObjectProperty DurationActualProperty = ObjectProperty.Register("DurationActual", typeof(int?), typeof(TaskMainInfo));
		public static readonly ObjectProperty StartDateBeforePostponementProperty = ObjectProperty.Register("StartDateBeforePostponement", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty EndDateBeforePostponementProperty = ObjectProperty.Register("EndDateBeforePostponement", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		/// <summary>
		/// The int counters and flags from here on register no default, so their getters must cope
		/// with whatever the base row returns for an unset value.
		/// </summary>
		public static readonly ObjectProperty PostponementCountProperty = ObjectProperty.Register("PostponementCount", typeof(int), typeof(TaskMainInfo));
		public static readonly ObjectProperty ExecutionStoppedProperty = ObjectProperty.Register("ExecutionStopped", typeof(bool), typeof(TaskMainInfo));
		public static readonly ObjectProperty LaboriousnessProperty = ObjectProperty.Register("Laboriousness", typeof(int), typeof(TaskMainInfo));
		public static readonly ObjectProperty LaboriousnessActualProperty = ObjectProperty.Register("LaboriousnessActual", typeof(int), typeof(TaskMainInfo));
		public static readonly ObjectProperty ReminderProperty = ObjectProperty.Register("Reminder", typeof(int), typeof(TaskMainInfo));
		public static readonly ObjectProperty ReminderDateProperty = ObjectProperty.Register("ReminderDate", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty ForManagerProperty = ObjectProperty.Register("ForManager", typeof(bool), typeof(TaskMainInfo));
		/// <summary>
		/// ParentTask is the only property registered with ObjectPropertyOptions.AutoRefresh, and
		/// its explicit default is a null Task.
		/// </summary>
		public static readonly ObjectProperty ParentTaskProperty = ObjectProperty.Register("ParentTask", typeof(Task), typeof(TaskMainInfo), ObjectPropertyOptions.AutoRefresh, default(Task));
		public static readonly ObjectProperty DelegateProperty = ObjectProperty.Register("Delegate", typeof(TaskDelegate), typeof(TaskMainInfo));
		public static readonly ObjectProperty ChildTaskListProperty = ObjectProperty.Register("ChildTaskList", typeof(TaskList), typeof(TaskMainInfo));
		public static readonly ObjectProperty ReferenceListProperty = ObjectProperty.Register("ReferenceList", typeof(ReferenceList), typeof(TaskMainInfo));
		public static readonly ObjectProperty SignatureListProperty = ObjectProperty.Register("SignatureList", typeof(SignatureList), typeof(TaskMainInfo));
		public static readonly ObjectProperty CompletedUserProperty = ObjectProperty.Register("CompletedUser", typeof(StaffEmployee), typeof(TaskMainInfo));
		public static readonly ObjectProperty RejectedUserProperty = ObjectProperty.Register("RejectedUser", typeof(StaffEmployee), typeof(TaskMainInfo));
		public static readonly ObjectProperty PercentCompletedProperty = ObjectProperty.Register("PercentCompleted", typeof(int), typeof(TaskMainInfo));
		public static readonly ObjectProperty ReportProperty = ObjectProperty.Register("Report", typeof(string), typeof(TaskMainInfo));
		public static readonly ObjectProperty IsOverdueProperty = ObjectProperty.Register("IsOverdue", typeof(bool), typeof(TaskMainInfo));
		public static readonly ObjectProperty OnControlProperty = ObjectProperty.Register("OnControl", typeof(bool), typeof(TaskMainInfo));
		public static readonly ObjectProperty RequiresAcceptanceProperty = ObjectProperty.Register("RequiresAcceptance", typeof(bool), typeof(TaskMainInfo));
		public static readonly ObjectProperty ControlDateProperty = ObjectProperty.Register("ControlDate", typeof(DateTime?), typeof(TaskMainInfo), defaultValue: default(DateTime?));
		public static readonly ObjectProperty ControllerProperty = ObjectProperty.Register("Controller", typeof(StaffEmployee), typeof(TaskMainInfo));
		public static readonly ObjectProperty ResponsibleTaskIdProperty = ObjectProperty.Register("ResponsibleTaskId", typeof(Guid), typeof(TaskMainInfo));
		public static readonly ObjectProperty ResponsibleTaskPerformerIdProperty = ObjectProperty.Register("ResponsibleTaskPerformerId", typeof(Guid), typeof(TaskMainInfo));
		public static readonly ObjectProperty OutlookTaskProperty = ObjectProperty.Register("OutlookTask", typeof(string), typeof(TaskMainInfo));
		public static readonly ObjectProperty CreateMessagesProperty = ObjectProperty.Register("CreateMessages", typeof(bool), typeof(TaskMainInfo));
		/// <summary>
		/// The two performer collections are registered like any other value, but their properties
		/// below expose only a getter.
		/// </summary>
		public static readonly ObjectProperty SelectedPerformersProperty = ObjectProperty.Register("SelectedPerformers", typeof(ObjectCollection<TaskSelectedPerformer>), typeof(TaskMainInfo));
		public static readonly ObjectProperty PerformersProperty = ObjectProperty.Register("Performers", typeof(ObjectCollection<TaskPerformer>), typeof(TaskMainInfo));
		public static readonly ObjectProperty CompletionResultProperty = ObjectProperty.Register("CompletionResult", typeof(TaskCompletionOption), typeof(TaskMainInfo));
		/// <summary>
		/// This descriptor is stored under the name "KindControl", not "ControlKindId", so anything
		/// that works with the registered name must use "KindControl".
		/// </summary>
		public static readonly ObjectProperty ControlKindIdProperty = ObjectProperty.Register("KindControl", typeof(Guid), typeof(TaskMainInfo));
		public static readonly ObjectProperty WorkGroupProperty = ObjectProperty.Register("WorkGroup", typeof(StaffGroup), typeof(TaskMainInfo));
		public static readonly ObjectProperty CancelDelegationUserProperty = ObjectProperty.Register("CancelDelegationUser", typeof(StaffEmployee), typeof(TaskMainInfo));

		/// <summary>
		/// Both constructors are internal, so only this assembly can create the row. The second one
		/// passes its initialization data to BaseCardSectionRow.
		/// </summary>
		internal TaskMainInfo()
		{
		}

		internal TaskMainInfo(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Тема
		/// </summary>
		public string Name
		{
			get { return (string)this.GetValue(NameProperty); }
			set { this.SetValue(NameProperty, value); }
		}

		/// <summary>
		/// Содержание
		/// </summary>
		public string Content
		{
			get { return (string)this.GetValue(ContentProperty); }
			set { this.SetValue(ContentProperty, value); }
		}

		/// <summary>
		/// Автор
		/// </summary>
		public StaffEmployee Author
		{
			get { return (StaffEmployee)this.GetValue(AuthorProperty); }
			set { this.SetValue(AuthorProperty, value); }
		}

		/// <summary>
		/// Важность
		/// </summary>
		public TaskPriority Priority
		{
			get
			{
				// Reads the stored object first so a null can be caught before unboxing. Unboxing
				// null into the enum would throw.
				var value = this.GetValue(PriorityProperty);
				if (value != null)
				{
					return (TaskPriority)value;
				}
				// With nothing stored, this returns the registered default, TaskPriority.Normal.
				return (TaskPriority)PriorityProperty.DefaultValue;
			}
			set { this.SetValue(PriorityProperty, value); }
		}

		/// <summary>
		/// Плановая дата начала
		/// </summary>
		public DateTime? StartTaskDate
		{
			get { return (DateTime?)this.GetValue(StartTaskDateProperty); }
			set { this.SetValue(StartTaskDateProperty, value); }
		}

		/// <summary>
		/// Дата начала
		/// </summary>
		public DateTime? StartDate
		{
			get { return (DateTime?)this.GetValue(StartDateProperty); }
			set { this.SetValue(StartDateProperty, value); }
		}

		/// <summary>
		/// Дата завершения
		/// </summary>
		public DateTime? EndDate
		{
			get { return (DateTime?)this.GetValue(EndDateProperty); }
			set { this.SetValue(EndDateProperty, value); }
		}

		/// <summary>
		/// Фактическая дата начала
		/// </summary>
		public DateTime? StartDateActual
		{
			get { return (DateTime?)this.GetValue(StartDateActualProperty); }
			set { this.SetValue(StartDateActualProperty, value); }
		}

		/// <summary>
		/// Фактическая дата завершения
		/// </summary>
		public DateTime? EndDateActual
		{
			get { return (DateTime?)this.GetValue(EndDateActualProperty); }
			set { this.SetValue(EndDateActualProperty, value); }
		}

		/// <summary>
		/// Фактическая продолжительность в минутах
		/// </summary>
		public int? DurationActual
		{
			get
			{
				// Convert.ToInt32 accepts any convertible numeric type, not only a boxed int. A
				// stored long 90 gives 90, and a stored double 90.5 gives 90 because Convert
				// rounds halves to even.
				var val = this.GetValue(DurationActualProperty);
				if (val != null)
					return Convert.ToInt32(val);
				return null;
			}
			set { this.SetValue(DurationActualProperty, value); }
		}

		/// <summary>
		/// Дата начала до переноса
		/// </summary>
		public DateTime? StartDateBeforePostponement
		{
			get { return (DateTime?)this.GetValue(StartDateBeforePostponementProperty); }
			set { this.SetValue(StartDateBeforePostponementProperty, value); }
		}

		/// <summary>
		/// Дата завершения до переноса
		/// </summary>
		public DateTime? EndDateBeforePostponement
		{
			get { return (DateTime?)this.GetValue(EndDateBeforePostponementProperty); }
			set { this.SetValue(EndDateBeforePostponementProperty, value); }
		}

		/// <summary>
		/// Количество переносов задачи
		/// </summary>
		public int PostponementCount
		{
			// Convert.ToInt32 on a null object returns 0, so an unset count reads as 0. The
			// invariant culture matters only if the stored value is a string, for example "3"
			// gives 3.
			get { return Convert.ToInt32(this.GetValue(PostponementCountProperty), CultureInfo.InvariantCulture); }
			set { this.SetValue(PostponementCountProperty, value); }
		}

		/// <summary>
		/// Выполнение задачи остановлено
		/// </summary>
		public bool ExecutionStopped
		{
			// Bool and Guid properties unbox directly, so the stored value must already be a boxed
			// value of exactly that type.
			get { return (bool)this.GetValue(ExecutionStoppedProperty); }
			set { this.SetValue(ExecutionStoppedProperty, value); }
		}

		/// <summary>
		/// Трудозатрасты в минутах
		/// </summary>
		public int Laboriousness
		{
			// This has the same null-to-0 conversion as PostponementCount but no format provider,
			// so a string value would be parsed with the current culture.
			get { return Convert.ToInt32(this.GetValue(LaboriousnessProperty)); }
			set { this.SetValue(LaboriousnessProperty, value); }
		}

		/// <summary>
		/// Фактические трудозатрасты в минутах
		/// </summary>
		public int LaboriousnessActual
		{
			get { return Convert.ToInt32(this.GetValue(LaboriousnessActualProperty)); }
			set { this.SetValue(LaboriousnessActualProperty, value); }
		}

		/// <summary>
		/// Напомнить за (в днях)
		/// </summary>
		public int Reminder
		{
			// Unlike the Convert-based integer getters, this unboxes directly, so the stored value
			// must be a boxed int.
			get { return (int)this.GetValue(ReminderProperty); }
			set { this.SetValue(ReminderProperty, value); }
		}

		/// <summary>
		/// Напоминание
		/// </summary>
		public DateTime? ReminderDate
		{
			get { return (DateTime?)this.GetValue(ReminderDateProperty); }
			set { this.SetValue(ReminderDateProperty, value); }
		}

		/// <summary>
		/// Для руководителя
		/// </summary>
		public bool ForManager
		{
			get { return (bool)this.GetValue(ForManagerProperty); }
			set { this.SetValue(ForManagerProperty, value); }
		}

		/// <summary>
		/// Вышестоящее поручение
		/// </summary>
		public Task ParentTask
		{
			// The cast returns the Task object itself, whereas ParentTaskId below goes through
			// GetReferenceValue and yields only a nullable Guid.
			get { return (Task)this.GetValue(ParentTaskProperty); }
			set { this.SetValue(ParentTaskProperty, value); }
		}

		/// <summary>
		/// This is internal and read-only, and it depends on ParentTaskProperty being registered as
		/// a reference to Task.
		/// </summary>
		internal Guid? ParentTaskId => GetReferenceValue(ParentTaskProperty);

		/// <summary>
		/// Делегирование
		/// </summary>
		public TaskDelegate Delegate
		{
			get { return (TaskDelegate)this.GetValue(DelegateProperty); }
			set { this.SetValue(DelegateProperty, value); }
		}

		/// <summary>
		/// Нижестоящие поручения
		/// </summary>
		public TaskList ChildTaskList
		{
			get { return (TaskList)this.GetValue(ChildTaskListProperty); }
			set { this.SetValue(ChildTaskListProperty, value); }
		}

		/// <summary>
		/// Связанные документы
		/// </summary>
		public ReferenceList ReferenceList
		{
			get { return (ReferenceList)this.GetValue(ReferenceListProperty); }
			set { this.SetValue(ReferenceListProperty, value); }
		}

		/// <summary>
		/// Лист утверждения/согласования
		/// </summary>
		public SignatureList SignatureList
		{
			get { return (SignatureList)this.GetValue(SignatureListProperty); }
			set { this.SetValue(SignatureListProperty, value); }
		}

		/// <summary>
		/// Кем выполнено
		/// </summary>
		public StaffEmployee CompletedUser
		{
			get { return (StaffEmployee)this.GetValue(CompletedUserProperty); }
			set { this.SetValue(CompletedUserProperty, value); }
		}

		/// <summary>
		/// Кем отклонено
		/// </summary>
		public StaffEmployee RejectedUser
		{
			get { return (StaffEmployee)this.GetValue(RejectedUserProperty); }
			set { this.SetValue(RejectedUserProperty, value); }
		}

		/// <summary>
		/// Действительно выполнено
		/// </summary>
		public int PercentCompleted
		{
			get { return Convert.ToInt32(this.GetValue(PercentCompletedProperty)); }
			set { this.SetValue(PercentCompletedProperty, value); }
		}

		/// <summary>
		/// Отчет
		/// </summary>
		public string Report
		{
			get { return (string)this.GetValue(ReportProperty); }
			set { this.SetValue(ReportProperty, value); }
		}

		/// <summary>
		/// Выполняется с нарушением закрока
		/// </summary>
		public bool IsOverdue
		{
			get { return (bool)this.GetValue(IsOverdueProperty); }
			set { this.SetValue(IsOverdueProperty, value); }
		}

		/// <summary>
		/// На контроле
		/// </summary>
		public bool OnControl
		{
			get { return (bool)this.GetValue(OnControlProperty); }
			set { this.SetValue(OnControlProperty, value); }
		}

		/// <summary>
		/// Требуется принятие результата
		/// </summary>
		public bool RequiresAcceptance
		{
			get { return (bool)this.GetValue(RequiresAcceptanceProperty); }
			set { this.SetValue(RequiresAcceptanceProperty, value); }
		}

		/// <summary>
		/// Срок контроля
		/// </summary>
		public DateTime? ControlDate
		{
			get { return (DateTime?)this.GetValue(ControlDateProperty); }
			set { this.SetValue(ControlDateProperty, value); }
		}

		/// <summary>
		/// Кем контролируется
		/// </summary>
		public StaffEmployee Controller
		{
			get { return (StaffEmployee)this.GetValue(ControllerProperty); }
			set { this.SetValue(ControllerProperty, value); }
		}

		/// <summary>
		/// Вид контроля
		/// </summary>
		public Guid ControlKindId
		{
			// This unboxes the value stored under "KindControl".
			get { return (Guid)this.GetValue(ControlKindIdProperty); }
			set { this.SetValue(ControlKindIdProperty, value); }
		}

		/// <summary>
		/// Идентификатор ответственного поручения
		/// </summary>
		public Guid ResponsibleTaskId
		{
			get { return (Guid)this.GetValue(ResponsibleTaskIdProperty); }
			set { this.SetValue(ResponsibleTaskIdProperty, value); }
		}

		/// <summary>
		/// Идентификатор исполнителя ответственного поручения
		/// </summary>
		public Guid ResponsibleTaskPerformerId
		{
			get { return (Guid)this.GetValue(ResponsibleTaskPerformerIdProperty); }
			set { this.SetValue(ResponsibleTaskPerformerIdProperty, value); }
		}

		public string OutlookTask
		{
			get { return (string)this.GetValue(OutlookTaskProperty); }
			set { this.SetValue(OutlookTaskProperty, value); }
		}

		public bool CreateMessages
		{
			get { return (bool)this.GetValue(CreateMessagesProperty); }
			set { this.SetValue(CreateMessagesProperty, value); }
		}

		public ObjectCollection<TaskSelectedPerformer> SelectedPerformers
		{
			// Without a setter, callers cannot replace the collection through this property. They
			// work with the instance that the base row returns.
			get { return (ObjectCollection<TaskSelectedPerformer>)this.GetValue(SelectedPerformersProperty); }
		}

		public ObjectCollection<TaskPerformer> Performers
		{
			get { return (ObjectCollection<TaskPerformer>)this.GetValue(PerformersProperty); }
		}

		/// <summary>
		/// Вариант завершения
		/// </summary>
		public TaskCompletionOption CompletionResult
		{
			// This casts directly to TaskCompletionOption, with no null fallback like Priority
			// has.
			get { return (TaskCompletionOption)this.GetValue(CompletionResultProperty); }
			set { this.SetValue(CompletionResultProperty, value); }
		}

		/// <summary>
		/// Группа, которая назначила поручение
		/// </summary>
		public StaffGroup WorkGroup
		{
			get { return (StaffGroup)this.GetValue(WorkGroupProperty); }
			set { this.SetValue(WorkGroupProperty, value); }
		}

		/// <summary>
		/// Кто отменил делегирование
		/// </summary>
		public StaffEmployee CancelDelegationUser
		{
			get { return (StaffEmployee)this.GetValue(CancelDelegationUserProperty); }
			set { this.SetValue(CancelDelegationUserProperty, value); }
		}
	}
}
