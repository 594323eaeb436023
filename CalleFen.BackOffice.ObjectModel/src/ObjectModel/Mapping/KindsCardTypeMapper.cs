namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует информацию о типе карточки
    ///   <see cref="KindsCardType"/>
    /// </summary>
    [ObjectMapper(typeof(RefKinds.CardTypes))]
    internal sealed class KindsCardTypeMapper : DictionaryRowMapper<KindsCardType>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static KindsCardTypeMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="KindsCardTypeMapper"/>.
        /// </summary>
        public KindsCardTypeMapper(ObjectContext context)
            : base(context)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Возвращает схему объектной модели для динамического отображения
        /// </summary>
        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        /// <summary>
        /// Создаёт экземпляр типа
        /// </summary>
        protected override KindsCardType CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new KindsCardType(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefKinds.ID;
            map.ObjectTypeId = RefKinds.CardTypes.ID;

            map.Field(KindsCardType.CardTypeIdProperty, "CardTypeId");
            // The field name is spelled "HelpURL"; the string must keep its stored casing, which
            // differs from the property name.
            map.Field(KindsCardType.HelpUrlProperty, "HelpURL");
            map.Field(KindsCardType.HelpTopicProperty, "HelpTopic");

            // Card types own the CardKinds rows, so Kinds → CardTypes → CardKinds is the path to
            // each kind.
            map.Collection(KindsCardType.KindsProperty, RefKinds.CardKinds.ID);

            // Row-level security is applied to card types in the same way as to card kinds.
            map.Security(KindsCardType.SecurityProperty, ObjectAccessControlType.Row);
        }
        #endregion
    }
}
