namespace CalleFen.Platform.StorageServer.Security
{
    using System;

    /// <summary>
    /// Инкапсулирует контекст проверки прав.
    /// </summary>
    internal sealed class AccessCheckContext
    {
        /// <summary>
        /// Object type may be Guid.Empty; only the secure object is required.
        /// </summary>
        public AccessCheckContext(SecureObject secureObject, Guid objectType)
        {
            if (secureObject == null)
                throw new ArgumentNullException("secureObject");

            this.secureObject = secureObject;
            this.objectType = objectType;
        }

        /// <summary>
        /// Проверяемый объект.
        /// </summary>
        public SecureObject SecureObject
        {
            get { return this.secureObject; }
        }

        /// <summary>
        /// Тип объекта.
        /// </summary>
        public Guid ObjectType
        {
            get { return this.objectType; }
        }

        /// <summary>
        /// Проверяемый объект.
        /// </summary>
        private SecureObject secureObject;

        /// <summary>
        /// Тип объекта.
        /// </summary>
        private Guid objectType;
    }
}
