using System;
using CalleFen.BackOffice.Xml.Schemas;
using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Информация о результате выполенения операции.
    /// </summary>
    public sealed class AccessInfoOperation
    {
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public AccessInfoOperation()
        {

        }

        /// <summary>
        /// Идентификатор операции.
        /// </summary>
        public Guid OperationId { get; set; }

        /// <summary>
        /// Результат выполнения операции.
        /// </summary>
        public AccessInfoOperationResult Result { get; set; }

        internal void Load(Operation operationInfo)
        {
            if(operationInfo == null)
                throw Error.ArgumentNull("operationInfo");

            // The integer from the XML is cast to the enum without any range check, so an unknown
            // value passes through unchanged.
            Result = (AccessInfoOperationResult)operationInfo.Result;
            OperationId = operationInfo.ID;
        }

        internal Operation Save()
        {
            // The enum is written back as its integer value, which mirrors the cast in Load.
            return new Operation { Result = (int)Result, ID = OperationId };
        }
    }
}
