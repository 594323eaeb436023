using System;
using System.Threading;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Методы расширения для менеджера длительной операции.
    /// </summary>
    internal static class ILongProcessManagerMethods
    {
        /// <summary>
        /// Ожидает снятия паузы и отменяет операцию, если запрошена отмена.
        /// </summary>
        /// <param name="manager">Менеджер длительной операции.</param>
        /// <returns>true, если операция отменена.</returns>
        public static bool Canceling(this ILongProcessManager manager)
        {
            // Blocks, polling every 100 ms, while pause is requested; cancellation is not checked
            // until the pause ends.
            while (manager.PausePending)
                Thread.Sleep(100);

            if (!manager.CancellationPending)
                return false;

            // Cancel is called on the manager when cancellation is pending, so callers only need
            // to stop their work.
            manager.Cancel();
            return true;
        }

        /// <summary>
        /// Выполняет действие, если операция не отменена; ошибки записываются в журнал менеджера.
        /// </summary>
        /// <param name="manager">Менеджер длительной операции.</param>
        /// <param name="action">Действие.</param>
        public static void DoAction(this ILongProcessManager manager, Action action)
        {
            if (manager.Canceling())
                return;

            // Exceptions are logged as their message and swallowed, so later actions go on
            // running; stack traces are lost.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                manager.LogMessage(ex.Message);
            }
        }
    }
}
