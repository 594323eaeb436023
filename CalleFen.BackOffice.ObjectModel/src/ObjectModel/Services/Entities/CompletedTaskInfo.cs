using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Информации о завершенном задании.
    /// </summary>
    [Serializable]
    public sealed class CompletedTaskInfo
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="CompletedTaskInfo"/>.
        /// </summary>
        public CompletedTaskInfo()
        {
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="CalleFen.BackOffice.ObjectModel.Services.Entities.CompletedTaskInfo"/>.
        /// </summary>
        /// <param name="taskId">Идентификатор задания.</param>
        public CompletedTaskInfo(Guid taskId)
        {
            // An empty id is rejected as a missing argument; the parameterless constructor and
            // setter still allow it.
            if (taskId == Guid.Empty)
                throw ServiceError.ArgumentNull("taskId");

            this.TaskId = taskId;
        }
        
        /// <summary>
        /// Идентификатор задания.
        /// </summary>
        public Guid TaskId { get; set; }
    }
}
