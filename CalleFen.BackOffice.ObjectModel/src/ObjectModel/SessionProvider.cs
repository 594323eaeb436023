namespace CalleFen.BackOffice.ObjectModel
{
    using System;

    using CalleFen.Platform.ObjectManager;
    using CalleFen.Platform.ObjectModel.Persistence;

    /// <summary>
    /// Поставщик сессий
    /// </summary>
    public sealed class SessionProvider : ISessionProvider
    {
        /// <summary>
        /// Пользовательская сессия
        /// </summary>
        private readonly UserSession session;

        /// <summary>
        /// Создает новый экземпляр поставщика сессий
        /// </summary>
        /// <param name="session">Пользовательская сессия</param>
        public SessionProvider(UserSession session)
        {
            this.session = session;
        }
        
        /// <summary>
        /// Пользовательская сессия
        /// </summary>
        public UserSession Session
        {
            get
            {
                return this.session;
            }

            // The session is fixed at construction; assigning it always throws.
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
