using System;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Исключение, возникающее при отмене операции над файлом.
    /// </summary>
    public class FileOperationCanceledException : Exception
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="FileOperationCanceledException"/> с заданными параметрами.
        /// </summary>
        /// <param name="ownedByCardId">Карточка, в которой отменена операция над файлом.</param>
        /// <param name="canceledOperation">Отмененная операция.</param>
        public FileOperationCanceledException(Guid ownedByCardId, FileOperation canceledOperation) 
            : base(Resources.VersioningService_OperationCanceled)
        {
            // The message comes from the resources; the next overload takes its own text.
            this.OwnedByCardId = ownedByCardId;
            this.CanceledOperation = canceledOperation;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="FileOperationCanceledException"/> с заданными параметрами.
        /// </summary>
        /// <param name="ownedByCardId">Карточка, в которой отменена операция над файлом.</param>
        /// <param name="canceledOperation">Отмененная операция.</param>
        /// <param name="message">Сообщение об исключении.</param>
        public FileOperationCanceledException(Guid ownedByCardId, FileOperation canceledOperation, string message) : base(message)
        {
            this.OwnedByCardId = ownedByCardId;
            this.CanceledOperation = canceledOperation;
        }

        /// <summary>
        /// Возвращает карточку, в которой отменена операция над файлом.
        /// </summary>
        public Guid OwnedByCardId
        {
            get;
        }

        /// <summary>
        /// Возвращает отмененную операцию.
        /// </summary>
        public FileOperation CanceledOperation
        {
            get;
        }
    }
}
