/*
 * Exception for failed storage server commands that keeps a 16-bit error code inside the base
 * HResult; constructors without a code default to ServerFailure, the others store the given one.
 */
using System;

namespace CalleFen.Platform.StorageServer
{
    /// <summary>
    /// Вызывается при неудачном выполнении команд на сервере.
    /// Код ошибки по умолчанию = ServerFailure (1280)
    /// </summary>
    [Serializable]
    public class StorageServerException : Exception
    {
        const int ServerFailure = 1280;

        #region construction

        public StorageServerException()
        {
            ErrorCode = ServerFailure;  // 1280
        }
        public StorageServerException(string message)
            : base(message)
        {
            ErrorCode = ServerFailure;  // 1280
        }
        public StorageServerException(string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = ServerFailure;  // 1280
        }

        public StorageServerException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }
        public StorageServerException(string message, Exception innerException, int errorCode)
            : base (message, innerException)
        {
            ErrorCode = errorCode;
        }
        /// <summary>
        /// The base constructor restores HResult from serialized data, so ErrorCode reads back
        /// correctly without being set here.
        /// </summary>
        protected StorageServerException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        public int ErrorCode
        {
            get
            {
                // Only the low 16 bits are returned, so an input such as 0x10500 reads back as
                // 0x0500 (1280).
                return (HResult & 0xFFFF);
            }
            protected set
            {
                // The value is masked to 16 bits and combined with the severity bit and facility
                // 4; for 1280 HResult becomes 0x80040500.
                HResult = unchecked((int)0x80040000) | (value & 0xFFFF);
            }
        }
    }
}
