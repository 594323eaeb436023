namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает строку таблицы адресов контрагента
    /// </summary>
    [ObjectMapper(typeof(RefPartners.Addresses))]
    public class PartnersAddresseMapper : DictionaryRowMapper<PartnersAddresse>
    {
        #region Class members
        
        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static PartnersAddresseMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="PartnersAddresseMapper"/>.
        /// </summary>
        public PartnersAddresseMapper(ObjectContext context)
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
        protected override PartnersAddresse CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new PartnersAddresse(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefPartners.ID;
            // The class and type names are spelled "Addresse"; they are used as they stand in
            // every reference.
            map.ObjectTypeId = RefPartners.Addresses.ID;

            // The address parts are stored as separate plain fields; this mapper does not combine
            // or check them.
            map.Field(PartnersAddresse.AddressTypeProperty, "AddressType");
            map.Field(PartnersAddresse.ZipCodeProperty, "ZipCode");
            map.Field(PartnersAddresse.CityProperty, "City");
            map.Field(PartnersAddresse.AddressProperty, "Address");
            map.Field(PartnersAddresse.CountryProperty, "Country");
        }
        #endregion
    }
}
