using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    /// <summary>
    /// Тип связи сообщения о задании с вложением
    /// </summary>
    public class TaskPresetAttachmentLinkType : BaseCardSectionRow
    {
        /// <summary>
        /// Свойство описывает тип создаваемой связи
        /// </summary>
        public static readonly ObjectProperty LinkTypeProperty;
        /// <summary>
        /// Свойство определяет необходимо ли устанавливать связь между карточкой задания и карточкой вложения
        /// </summary>
        public static readonly ObjectProperty CopyLinkProperty;

        /// <summary>
        /// The property names "LinkType" and "CopyLink" are the storage field names. The report and
        /// main-document presets use the same names under their own owner types.
        /// </summary>
        static TaskPresetAttachmentLinkType()
        {
            LinkTypeProperty = ObjectProperty.Register("LinkType", typeof(LinksLinkType), typeof(TaskPresetAttachmentLinkType));
            // CopyLink is a bool, so an unset value reads as false and no link is created.
            CopyLinkProperty = ObjectProperty.Register("CopyLink", typeof(bool), typeof(TaskPresetAttachmentLinkType));
        }

        internal TaskPresetAttachmentLinkType()
        {
        }

        /// <summary>
        /// Used when the row is loaded from stored data; the parameterless constructor is for new
        /// rows.
        /// </summary>
        internal TaskPresetAttachmentLinkType(ObjectInitializationData data)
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
