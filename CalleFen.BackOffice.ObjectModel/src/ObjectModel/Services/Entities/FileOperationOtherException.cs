using System;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Представляет ошибку при операции с файлом.
    /// </summary>
    public class FileOperationOtherException : Exception
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="FileOperationOtherException"/>.
        /// </summary>
        /// <param name="ownedByCardId">Карточка документа, в котором произошла ошибка.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        public FileOperationOtherException(Guid ownedByCardId, Exception innerException) : base(innerException.Message, innerException)
        {
            // innerException must not be null: its Message is read before the base constructor
            // runs.
            this.OwnedByCardId = ownedByCardId;
        }

        /// <summary>
        /// Возвращает карточку документа, в процессе выполнения операции над которой произошла ошибка.
        /// </summary>
        public Guid OwnedByCardId
        {
            get;
        }
    }
}
