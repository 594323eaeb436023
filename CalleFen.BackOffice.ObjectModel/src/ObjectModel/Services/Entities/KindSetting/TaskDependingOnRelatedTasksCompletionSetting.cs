/*
 * Holds one option, the kind of dependency between completing a task and completing its related
 * tasks, stored under the DependingOnRelatedTasksCompletion group.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services;
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
    /// <summary>
    /// Настройка характера зависимости выполнения задания от завершения связанных заданий.
    /// </summary> 
    [ExtensionSettingGroup("DependingOnRelatedTasksCompletion")]
    public class TaskDependingOnRelatedTasksCompletionSetting : ContextualPropertyObject
    {
        /// <summary>
        /// The class is not sealed, but this is its only constructor and it is internal, so derived
        /// classes can only be declared inside this assembly.
        /// </summary>
        internal TaskDependingOnRelatedTasksCompletionSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
            : base(group, context)
        {
        }

        /// <summary>
        /// Вид зависимости выполнения задания от завершения связанных заданий.
        /// </summary>
        [ExtensionSetting("TaskDependingCompletionType")]
        [ResCategory("DependingOnRelatedTasksCompletion")]
        [ResDisplayName("TaskDependingCompletionType")]
        [ResDescription("TaskDependingCompletionType")]
        [System.ComponentModel.Browsable(true)]
        public TaskDependingCompletionType DependingCompletionType { get; set; }
    }
}
