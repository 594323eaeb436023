/*
 * Describes why a process could not be started automatically for a card. It keeps the card, the
 * process settings and an error type, builds a localized message from resource strings each time
 * ErrorMessage is read, and marks two of the error types as critical so that the start does not
 * continue.
 */
using CalleFen.Platform.Data.Metadata.CardModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
    /// <summary>
    /// Класс, предоставляющий информацию об ошибке при авто-запуске процесса.
    /// </summary>
    public sealed class StartBusinessProcessErrorInfo
    {
        /// <summary>
        /// No argument is checked here. ErrorMessage later dereferences ProcessSettings, and for
        /// TemplateNotExists also InitialCard, so those must not be null when it is read.
        /// </summary>
        public StartBusinessProcessErrorInfo(Card initialCard, KindsCardProcess processSettings, BusinessProcessErrorType errorType)
        {
            this.InitialCard = initialCard;
            this.ProcessSettings = processSettings;
            this.ErrorType = errorType;
        }

        /// <summary>
        /// Исходная карточка.
        /// </summary>
        public Card InitialCard
        {
            get;
            private set;
        }
        /// <summary>
        /// Настройки процесса.
        /// </summary>
        public KindsCardProcess ProcessSettings
        {
            get;
            private set;
        }
        /// <summary>
        /// Тип ошибки.
        /// </summary>
        public BusinessProcessErrorType ErrorType
        {
            get;
            private set;
        }

        /// <summary>
        /// Сообщение с информацией об ошибке.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Error types without a case keep this empty text, so the outer message still
                // names the process but carries no detail.
                var message = string.Empty;
                switch (this.ErrorType)
                {
                    case BusinessProcessErrorType.OperationNotSet:
                        message = Resources.BaseCardService_BusinessProcessOperationNotExists;
                        break;
                    case BusinessProcessErrorType.OperationNotAllowed:
                        message = Resources.BaseCardService_BusinessProcessNotEnoughRightToStart;
                        break;
                    case BusinessProcessErrorType.TooMuchInstances:
                        message = Resources.BaseCardService_BusinessProcessExceedeMaxInstancesCount;
                        break;
                    case BusinessProcessErrorType.TemplateNotExists:
                        // Only this case puts extra values into its detail text: the process name
                        // and the card's display name.
                        message = string.Format(Resources.BaseCardService_BusinessProcessTemplateInvalid, this.ProcessSettings.Name, this.InitialCard.DisplayName.ToString());
                        break;
                }
                // The detail is placed into a second resource format together with the process
                // name. This is formatted again on every read, and nothing is cached.
                return string.Format(Resources.StateService_StartProcessErrorDetail, this.ProcessSettings.Name, message);
            }
        }

        /// <summary>
        /// Признак того, что это критическая ошибка, при которой не нужно продолжать запуск процесса.
        /// </summary>
        public bool IsCriticalError
        {
            get
            {
                // OperationNotSet and TemplateNotExists are critical. OperationNotAllowed,
                // TooMuchInstances and any other value give false.
                return this.ErrorType == BusinessProcessErrorType.OperationNotSet || this.ErrorType == BusinessProcessErrorType.TemplateNotExists;
            }
        }
    }
}
