/*
 * Section row that links a task performer to one StaffEmployee, read and written through the
 * registered EmployeeProperty.
 */
namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform.ObjectModel;

    public class TaskPerformer : BaseCardSectionRow
    {
        public static readonly ObjectProperty EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskPerformer));

        /// <summary>
        /// The constructors are internal. The data overload hands its initialization data to
        /// BaseCardSectionRow.
        /// </summary>
        internal TaskPerformer()
        {
        }

        internal TaskPerformer(ObjectInitializationData data)
            : base(data)
        {
        }

        public StaffEmployee Employee
        {
            get { return (StaffEmployee)this.GetValue(EmployeeProperty); }
            set { this.SetValue(EmployeeProperty, value); }
        }
    }
}
