namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform.ObjectModel;

    #region LinksDictionary
    /// <summary> 
    /// Справочник связей
    /// </summary>
    public class LinksDictionary : BaseDictionaryCard
    {
        #region Конструкторы

        /// <summary> 
        /// Конструктор класса новой карточки.
        /// </summary>
        public LinksDictionary() : base() { }

        /// <summary> 
        /// Конструктор класса загруженной из базы данных карточки.
        /// </summary>
        internal LinksDictionary(ObjectInitializationData data) : base(data) { }

        #endregion Конструкторы

        /// <summary> 
        /// Метаданные свойства "LinkTypes".
        /// </summary>
        public static ObjectProperty LinkTypesProperty;


        #region Public Свойства
        /// <summary> 
        /// Типы связей
        /// </summary>
        public ObjectCollection<LinksLinkType> LinkTypes
        {
            // Link types form the rows of this dictionary card.
            get
            {
                // Cast directly; the registered type matches, so a stored collection casts
                // cleanly.
                return (ObjectCollection<LinksLinkType>)base.GetValue(LinkTypesProperty);
            }
            set
            {
                base.SetValue(LinkTypesProperty, value);
            }
        }
        #endregion Public Свойства

        /// <summary> 
        /// Статический конструктор класса.
        /// </summary>
        static LinksDictionary()
        {
            // Registered once per type before any instance reads the collection.
            LinkTypesProperty = ObjectProperty.Register("LinkTypes", typeof(ObjectCollection<LinksLinkType>), typeof(LinksDictionary));
        }
    }

    #endregion LinksDictionary
}
