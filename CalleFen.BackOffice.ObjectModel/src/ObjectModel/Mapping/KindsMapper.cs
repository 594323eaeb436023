namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует информацию о видах карточек
    ///   <see cref="Kinds"/>
    /// </summary>
    [ObjectMapper(typeof(RefKinds))]
    internal sealed class KindsMapper : DictionaryMapper<Kinds>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static KindsMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="KindsMapper"/>.
        /// </summary>
        public KindsMapper(ObjectContext context)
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
        protected override Kinds CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new Kinds(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // Root mapper for the dictionary: no ParentObjectId is set, unlike the row mappers
            // whose ParentObjectId is RefKinds.ID.
            map.ObjectTypeId = RefKinds.ID;

            // The top level exposes only card types and extensions; card kinds are reached through
            // the card types.
            map.Collection(Kinds.CardTypesProperty, RefKinds.CardTypes.ID);
            map.Collection(Kinds.ExtensionsProperty, RefKinds.Extensions.ID);
        }
        #endregion
    }
}
