using System;

namespace CalleFen.Platform.ObjectModel
{
    /// <summary>
    /// The exception that is thrown when a service cannot be obtained from the object context.
    /// </summary>
    public class ServiceNotAvailableException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class.
        /// </summary>
        public ServiceNotAvailableException() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ServiceNotAvailableException(string message)
            : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception. If the <i>inner</i> parameter is not a null value, the current exception is raised in a catch block that handles the inner exception</param>
        public ServiceNotAvailableException(string message, Exception inner)
            : base(message, inner) { }
    }
}
