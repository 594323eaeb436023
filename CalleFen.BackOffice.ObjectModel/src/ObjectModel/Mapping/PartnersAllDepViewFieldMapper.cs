namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает поле в просмотре всех контрагентов
    ///   <see cref="PartnersAllDepViewField"/>
    /// </summary>
    [ObjectMapper(typeof(RefPartners.AllDepViewFields))]
    public class PartnersAllDepViewFieldMapper : DictionaryRowMapper<PartnersAllDepViewField>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static PartnersAllDepViewFieldMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="PartnersAllDepViewFieldMapper"/>.
        /// </summary>
        public PartnersAllDepViewFieldMapper(ObjectContext context)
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
        protected override PartnersAllDepViewField CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new PartnersAllDepViewField(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefPartners.ID;
            // This is the same field layout as AllEmplViewFields, but a different section, so each
            // needs its own mapper.
            map.ObjectTypeId = RefPartners.AllDepViewFields.ID;

            // Order and FirstLetterOnly are plain stored values; nothing in this mapper sorts or
            // truncates by them.
            map.Field(PartnersAllDepViewField.OrderProperty, "Order");
            map.Field(PartnersAllDepViewField.FieldNameProperty, "FieldName");
            map.Field(PartnersAllDepViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
            map.Field(PartnersAllDepViewField.SectionIdProperty, "SectionId");
        }
        #endregion
    }
}
