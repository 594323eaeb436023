/*
 * Represents one row in the performers section of a delegation record, holding only the employee
 * stored under its Employee property. That property is registered with this class as owner,
 * distinct from the one in TaskCurrentPerformer, and TaskDelegate lists these rows in its
 * DelegatedPerformers collection.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Строка секции Исполнители карточки делегирования задания
	/// </summary>
	public class TaskDelegatedPerformer : BaseCardSectionRow
	{
        internal TaskDelegatedPerformer()
        {
        }

        internal TaskDelegatedPerformer(ObjectInitializationData data) : base(data)
        {
        }

        #region Свойства
        #region Employee

        /// <summary>
        /// Свойство "Сотрудник"
        /// </summary>
        public static readonly ObjectProperty EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskDelegatedPerformer));
		/// <summary>
		/// Сотрудник
		/// </summary>
        public StaffEmployee Employee
        {
            get { return (StaffEmployee)GetValue(EmployeeProperty); }
            set { SetValue(EmployeeProperty, value); }
        }
        #endregion

        #endregion
    }
}
