using System.ComponentModel;
using CalleFen.Platform;
using CalleFen.Workflow.Objects;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Аргументы события отмены процесса.
    /// </summary>
    public sealed class BusinessProcessCancelEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="BusinessProcessCancelEventArgs"/>.
        /// </summary>
        /// <param name="process">Процесс.</param>
        public BusinessProcessCancelEventArgs(Process process)
        {
            // Handlers can set Cancel to stop the cancellation; the process is always present.
            if (process == null)
                throw Error.ArgumentNull("process");
            
            this.Process = process;
        }
        
        /// <summary>
        /// Процесс.
        /// </summary>
        public Process Process
        {
            get;
            private set;
        }
    }
}
