namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразует информацию о дополнительных фрагментах макетов
    ///   <see cref="Layouts"/>
    /// </summary>
    [ObjectMapper(typeof(RefLayouts))]
    internal sealed class LayoutsMapper : DictionaryMapper<Layouts>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static LayoutsMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="LayoutsMapper"/>.
        /// </summary>
        public LayoutsMapper(ObjectContext context)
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
        protected override Layouts CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new Layouts(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // Root mapper for the layouts dictionary; it has no parent and exposes only the card
            // kind settings.
            map.ObjectTypeId = RefLayouts.ID;

            map.Collection(Layouts.CardKindSettingsProperty, RefLayouts.CardKindSettings.ID);
        }
        #endregion
    }
}
