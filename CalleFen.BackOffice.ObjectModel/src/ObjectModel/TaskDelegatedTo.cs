/*
 * Card section row holding one StaffEmployee reference in its Employee property. The property is
 * registered once in the static constructor and stored through the base class's GetValue/SetValue.
 * Its constructors are internal, so rows are created inside this assembly.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class TaskDelegatedTo : BaseCardSectionRow
    {
        public static readonly ObjectProperty EmployeeProperty;
        static TaskDelegatedTo()
        {
            EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskDelegatedTo));
        }
        internal TaskDelegatedTo()
        {
        }
        internal TaskDelegatedTo(ObjectInitializationData data)
          : base(data)
        {
        }
        public StaffEmployee Employee
        {
            get
            {
                return (StaffEmployee)GetValue(EmployeeProperty);
            }
            set
            {
                SetValue(EmployeeProperty, value);
            }
        }
    }
}
