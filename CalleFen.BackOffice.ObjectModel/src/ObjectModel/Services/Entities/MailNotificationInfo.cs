using CalleFen.Platform;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Класс, содержащий информацию для отправки уведомления по электронной почте.
    /// </summary>
    public sealed class MailNotificationInfo
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="MailNotificationInfo"/>.
        /// </summary>
        /// <param name="email">Адрес электронной почты получателя.</param>
        /// <param name="theme">Тема сообщения.</param>
        /// <param name="body">Основной текст сообщения.</param>
        public MailNotificationInfo(string email, string theme, string body)
        {
            // All three values must be non-blank; whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(email))
                throw Error.ArgumentNull("email");
            if (string.IsNullOrWhiteSpace(theme))
                throw Error.ArgumentNull("theme");
            if (string.IsNullOrWhiteSpace(body))
                throw Error.ArgumentNull("body");
            this.Email = email;
            this.Theme = theme;
            this.Body = body;
        }

        /// <summary> 
        /// Адрес электронной почты получателя.
        /// </summary>
        public string Email
        {
            get;
            private set;
        }

        /// <summary> 
        /// Тема сообщения.
        /// </summary>
        public string Theme
        {
            get;
            private set;
        }

        /// <summary> 
        /// Основной текст сообщения.
        /// </summary>
        public string Body
        {
            get;
            private set;
        }
    }
}
