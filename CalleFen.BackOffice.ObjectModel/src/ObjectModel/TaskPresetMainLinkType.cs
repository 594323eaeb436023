using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Тип связи сообщения о задании с документом
    /// </summary>
    public class TaskPresetMainLinkType : BaseCardSectionRow
    {
        /// <summary>
        /// Свойство описывает тип создаваемой связи
        /// </summary>
        public static readonly ObjectProperty LinkTypeProperty;
        /// <summary>
        /// Свойство определяет необходимо ли устанавливать связь между карточкой задания и карточкой документа
        /// </summary>
        public static readonly ObjectProperty CopyLinkProperty;

        /// <summary>
        /// Same field names as the attachment and report presets, registered for this owner type,
        /// so the three stay separate properties.
        /// </summary>
        static TaskPresetMainLinkType()
        {
            LinkTypeProperty = ObjectProperty.Register("LinkType", typeof(LinksLinkType), typeof(TaskPresetMainLinkType));
            // CopyLink is a bool, so an unset value reads as false and no link is created between
            // the task and document cards.
            CopyLinkProperty = ObjectProperty.Register("CopyLink", typeof(bool), typeof(TaskPresetMainLinkType));
        }

        internal TaskPresetMainLinkType()
        {
        }

        /// <summary>
        /// Used when the row is loaded from stored data; the parameterless constructor is for new
        /// rows.
        /// </summary>
        internal TaskPresetMainLinkType(ObjectInitializationData data)
            : base(data)
        {
        }

        /// <summary>
        /// Тип связи
        /// </summary>
        public LinksLinkType LinkType
        {
            get
            {
                return (LinksLinkType)this.GetValue(LinkTypeProperty);
            }
            set
            {
                this.SetValue(LinkTypeProperty, value);
            }
        }
        
        /// <summary>
        /// Необходимо ли установить связь
        /// </summary>
        public bool CopyLink
        {
            get
            {
                return (bool)this.GetValue(CopyLinkProperty);
            }
            set
            {
                this.SetValue(CopyLinkProperty, value);
            }
        }
    }
}
