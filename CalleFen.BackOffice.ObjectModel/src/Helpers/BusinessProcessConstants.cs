using System;

using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager.SystemCards;

namespace CalleFen.BackOffice.Helpers
{
    /// <summary>
    /// Класс с константами для бизнес процессов.
    /// </summary>
    public static class BusinessProcessConstants
    {
        /// <summary>
        /// Шлюз.
        /// </summary>
        public const int CalleFenGateCard = 0;

        /// <summary>
        /// Идентификатор переменной процесса, предназначенной для хранения документа-источника.
        /// </summary>
        public const string InitialDocumentVariableID = "InitialDocumentVariableID";

        /// <summary>
        /// Имя расширения бизнес-процессов.
        /// </summary>
        public const string WorkflowExtensionName = "WorkflowExtension";

        /// <summary>
        /// Имя метода запуска процесса из расширения бизнес-процесса..
        /// </summary>
        public const string WorkflowExtensionStartProcessMethodName = "StartProcess";

        /// <summary>
        /// Имя переменной процесса, в которой хранится коллекция адресов электронной почты.
        /// </summary>
        public const string EmailAddressCollectionVariable = "EmailAddressCollection";

        /// <summary>
        /// Имя переменной процесса, в которой хранится адрес электронной почты.
        /// </summary>
        public const string EmailAddressVariable = "EmailAddress";

        /// <summary>
        /// Имя глобальной переменной процесса, в которой хранится часть адреса электронной почты.
        /// </summary>
        public const string EmailAddressCollectionPartVariable = "EmailAddressCollectionPart";

        /// <summary>
        /// Имя переменной процесса, в которой хранится коллекция тем.
        /// </summary>
        public const string ThemeCollectionVariable = "ThemeCollection";

        /// <summary>
        /// Имя переменной процесса, в которой хранится тема.
        /// </summary>
        public const string ThemeVariable = "Theme";

        /// <summary>
        /// Имя переменной процесса, в которой хранится текст сообщения.
        /// </summary>
        public const string BodyVariable = "Body";

        /// <summary>
        /// Имя переменной процесса, в которой хранится коллекция текстов сообщения.
        /// </summary>
        public const string BodyCollectionVariable = "BodyCollection";

        /// <summary>
        /// Имя переменной процесса, в которой хранится разрешение на ведение переписки.
        /// </summary>
        public const string CanSendMailNotificationVariable = "CanSendMailNotification";

        /// <summary>
        /// Имя переменной процесса, в которой хранится индекс части коллекции адресов электронной почты.
        /// </summary>
        public const string IndexVariable = "Index";

        /// <summary>
        /// Идентификатор типа бизнес процесса: отправка уведомления о получении электронной почты по завершению задания.
        /// </summary>
        public static readonly Guid MailNotificationProcessOfTaskCompletion = new Guid("0583E104-A444-E411-B8CE-005056C00008");

        /// <summary>
        /// Идентификатор типа бизнес процесса: отправка уведомления о получении электронной почты по отклонению задания.
        /// </summary>
        public static readonly Guid MailNotificationProcessOfTaskRejection = new Guid("ECA0DD35-284E-E411-8262-E03F49B54A1C");

        /// <summary>
        /// Идентификатор типа бизнес процесса: отправка уведомления о получении электронной почты по приемке задания.
        /// </summary>
        public static readonly Guid MailNotificationProcessOfTaskAcceptance = new Guid("A36A4061-284E-E411-8262-E03F49B54A1C");

        /// <summary>
        /// Идентификатор типа бизнес процесса: отправка уведомления о получении электронной почты по завершению задания-коллекции.
        /// </summary>
        public static readonly Guid MailNotificationProcessOfTaskGroupCompletion = new Guid("570D721D-274E-E411-8262-E03F49B54A1C");

        /// <summary>
        /// Идентификатор системной секции с основными параметрами бизнес-процесса.
        /// </summary>
        public static readonly Guid ProcessMainInfo = new Guid("0EF6BCCA-7A09-4027-A3A2-D2EEECA1BF4D");

        /// <summary>
        /// Идентификатор системной секции с описанием результатов процессов.
        /// </summary>
        public static readonly Guid ProcessDocTypes = new Guid("989E8297-990F-43F8-9685-54DF1C3FBB79");

        /// <summary>
        /// Идентификатор карточки шлюза.
        /// </summary>
        public static readonly Guid CalleFenGateId = new Guid("DE24E4D4-4097-48C5-8A7F-3B9A6A65810D");

        /// <summary>
        /// Идентификатор процесса рассылки.
        /// </summary>
        public static readonly Guid SendMailNotificationsProcessTemplateId = new Guid("319FCF64-8645-E411-B8CE-005056C00008");
    }
}
