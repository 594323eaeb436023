/*
 * Section row that links to one TaskGroup through a single registered property. The link can be
 * read either as the TaskGroup object or as its Guid.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class TaskListTaskGroup : BaseCardSectionRow
    {
        public static ObjectProperty TaskGroupProperty;

        static TaskListTaskGroup()
        {
            TaskGroupProperty = ObjectProperty.Register("TaskGroup", typeof(TaskGroup), typeof(TaskListTaskGroup));
        }

        internal TaskListTaskGroup()
        {
        }

        internal TaskListTaskGroup(ObjectInitializationData data)
            : base(data)
        {
        }

        public TaskGroup TaskGroup
        {
            get
            {
                return (TaskGroup)this.GetValue(TaskGroupProperty);
            }
            set
            {
                this.SetValue(TaskGroupProperty, value);
            }
        }

        public Guid? TaskGroupId
        {
            get
            {
                // Reads the same TaskGroupProperty through GetReferenceValue instead of GetValue,
                // so it returns a Guid? rather than a TaskGroup object.
                return this.GetReferenceValue(TaskGroupProperty);
            }
        }
    }
}
