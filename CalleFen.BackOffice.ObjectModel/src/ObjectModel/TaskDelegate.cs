using System;
using System.Runtime.CompilerServices;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Section row describing one delegation; nested delegations are kept in Delegates, and each
	/// nested row reaches its parent through PreviousDelegate.
	/// </summary>
	public class TaskDelegate : BaseCardSectionRow
	{
	    /// <summary>
	    /// Конструктор секции "Делегаты задания"
	    /// </summary>
        internal TaskDelegate() : base()
		{
            // A newly created delegation is stamped with the local time at creation; rows loaded
            // through the other constructor keep their stored date.
            Date = DateTime.Now;
		}

		/// <summary>
		/// Loaded rows do not reset Date, so the stored delegation date is kept.
		/// </summary>
		internal TaskDelegate(ObjectInitializationData data) : base(data)
		{
		}
		

		#region Свойства
		#region Return
		/// <summary>
		/// Свойство "Вернуть делигирование"
		/// </summary>
		public static readonly ObjectProperty ReturnProperty = ObjectProperty.Register("Return", typeof(bool), typeof(TaskDelegate));

		/// <summary>
		/// Вернуть делигирование
		/// </summary>
		public bool Return
		{
			// Return marks that the delegation should be returned; Returned records that it has
			// been.
			get
			{ 
				return (bool)GetValue(ReturnProperty);
			}
			set
			{ 
				SetValue(ReturnProperty, value);
			}
		}
		#endregion

		#region ReturnDate
		/// <summary>
		/// Свойство "Дата возврата"
		/// </summary>
		public static readonly ObjectProperty ReturnDateProperty = ObjectProperty.Register("ReturnDate", typeof(DateTime), typeof(TaskDelegate));

        /// <summary>
		/// Дата возврата
		/// </summary>
		public DateTime ReturnDate
		{
			// Meaningful together with Return; the cast assumes a DateTime value is stored.
			get
			{ 
				return (DateTime)GetValue(ReturnDateProperty);
			}
			set
			{ 
				SetValue(ReturnDateProperty, value);
			}
		}
		#endregion

		#region Returned
		/// <summary>
		/// Свойство "Возвращено"
		/// </summary>
		public static readonly ObjectProperty ReturnedProperty = ObjectProperty.Register("Returned", typeof(bool), typeof(TaskDelegate), ObjectPropertyOptions.None, false);

        /// <summary>
		/// Возвращено
		/// </summary>
		public bool Returned
		{
			get
			{ 
				return (bool)GetValue(ReturnedProperty);
			}
			set
			{ 
				SetValue(ReturnedProperty, value);
			}
		}
		#endregion

		#region Performer
		/// <summary>
		/// Свойство "Исполнитель"
		/// </summary>
		public static readonly ObjectProperty PerformerProperty = ObjectProperty.Register("Performer", typeof(StaffEmployee), typeof(TaskDelegate));

		/// <summary>
		/// Исполнитель
		/// </summary>
		public StaffEmployee Performer
		{
			get
			{ 
				return (StaffEmployee)GetValue(PerformerProperty);
			}
			set
			{ 
				SetValue(PerformerProperty, value);
			}
		}
		#endregion

		#region Date
		/// <summary>
		/// Свойство "Дата делегирования"
		/// </summary>
        public static readonly ObjectProperty DateProperty = ObjectProperty.Register("Date", typeof(DateTime), typeof(TaskDelegate));

        /// <summary>
        /// Дата делегирования
        /// </summary>
        public DateTime Date
        {
            get
            {
                return (DateTime)GetValue(DateProperty);
            }
            set
            {
                SetValue(DateProperty, value);
            }
        }
		#endregion

		#region Comment
		/// <summary>
		/// Свойство "Комментарий"
		/// </summary>
		public static readonly ObjectProperty CommentProperty = ObjectProperty.Register("Comment", typeof(string), typeof(TaskDelegate));

		/// <summary>
		/// Комментарий
		/// </summary>
		public string Comment
		{
			get
			{ 
				return (string)GetValue(CommentProperty);
			}
			set
			{ 
				SetValue(CommentProperty, value);
			}
		}
		#endregion

		#region Reason
		/// <summary>
		/// Свойство "Причина делегирования"
		/// </summary>
		public static readonly ObjectProperty ReasonProperty = ObjectProperty.Register("Reason", typeof(TaskDelegateReason), typeof(TaskDelegate));

		/// <summary>
		/// Причина делегирования
		/// </summary>
		public TaskDelegateReason Reason
		{
			get
			{ 
				// The cast yields 0, not a named reason, if no reason was stored.
				return (TaskDelegateReason)GetValue(ReasonProperty);
			}
			set
			{ 
				SetValue(ReasonProperty, value);
			}
		}
		#endregion
		#region DelegatedEmployee

		/// <summary>
		/// Свойство "Сотрудник, делегирован на"
		/// </summary>
		public static readonly ObjectProperty DelegatedEmployeeProperty = ObjectProperty.Register("DelegatedEmployee", typeof(StaffEmployee), typeof(TaskDelegate));

		/// <summary>
		/// Сотрудник, делегирован на
		/// </summary>
		public StaffEmployee DelegatedEmployee
		{
			get { return (StaffEmployee)GetValue(DelegatedEmployeeProperty); }
			set { SetValue(DelegatedEmployeeProperty, value); }
		}

		#endregion

		#region PreviousDelegate

        /// <summary>
        /// Предыдущее делегирование в текущем процессе делегирования
        /// </summary>
        public TaskDelegate PreviousDelegate
        {
            // Read-only: derived from the object tree rather than stored, so it changes only when
            // the row is moved under another delegation.
            get
            {
                // Returns the enclosing TaskDelegate; a top-level delegation has no TaskDelegate
                // parent.
                return ObjectHelper.GetParent<TaskDelegate>(this);
            }
        }

		#endregion

		#region DelegatedPerformers

		/// <summary>
		/// Свойство "Исполнители, делегированные на сотрудника"
		/// </summary>
		public static readonly ObjectProperty DelegatedPerformersProperty = ObjectProperty.Register("DelegatedPerformers", typeof(ObjectCollection<TaskDelegatedPerformer>), typeof(TaskDelegate));

		/// <summary>
		/// Исполнители, делегированные на сотрудника
		/// </summary>
		public ObjectCollection<TaskDelegatedPerformer> DelegatedPerformers
		{
			// Collection properties have no setter; callers modify the returned collection in
			// place.
			get
			{ 
				return (ObjectCollection<TaskDelegatedPerformer>)GetValue(DelegatedPerformersProperty);
			}
		}
		#endregion
		#region DelegatedTo

		/// <summary>
		/// Свойство "Кому делегировано"
		/// </summary>
		public static readonly ObjectProperty DelegatedToProperty = ObjectProperty.Register("DelegatedTo", typeof(ObjectCollection<TaskDelegatedTo>), typeof(TaskDelegate));

		/// <summary>
		/// Кому делегировано
		/// </summary>
		public ObjectCollection<TaskDelegatedTo> DelegatedTo
		{
			get
			{ 
				return (ObjectCollection<TaskDelegatedTo>)GetValue(DelegatedToProperty);
			}
		}
		#endregion
		#region Delegates

		/// <summary>
		/// Свойство "Делегирования"
		/// </summary>
		public static readonly ObjectProperty DelegatesProperty = ObjectProperty.Register("Delegates", typeof(ObjectCollection<TaskDelegate>), typeof(TaskDelegate));

		/// <summary>
		/// Делегирования
		/// </summary>
		public ObjectCollection<TaskDelegate> Delegates
		{
			get
			{ 
				// Nested delegations of this one; each item's PreviousDelegate leads back here.
				return (ObjectCollection<TaskDelegate>)GetValue(DelegatesProperty);
			}
		}

		#endregion

		#endregion
	}
}
