/*
 * Represents one card section row that names a single employee, kept under the registered Employee
 * property and read or written through GetValue and SetValue; the row holds no other data of its
 * own.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Строка секции Текущие исполнители карточки задания
	/// </summary>
	public class TaskCurrentPerformer : BaseCardSectionRow
	{
        internal TaskCurrentPerformer()
        {
        }

        /// <summary>
        /// Builds the row from initialization data passed to the base class.
        /// </summary>
        internal TaskCurrentPerformer(ObjectInitializationData data) : base(data)
        {
        }

        #region Свойства
        #region Employee

        /// <summary>
        /// Свойство "Сотрудник"
        /// </summary>
        public static readonly ObjectProperty EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskCurrentPerformer));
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
