namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает поле в просмотре всех контрагентов
    /// </summary>
    [ObjectMapper(typeof(RefPartners.AllEmplViewFields))]
    public class PartnersAllEmplViewFieldMapper : DictionaryRowMapper<PartnersAllEmplViewField>
    {
        #region Class members
        
        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static PartnersAllEmplViewFieldMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="PartnersAllEmplViewFieldMapper"/>.
        /// </summary>
        public PartnersAllEmplViewFieldMapper(ObjectContext context)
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
        protected override PartnersAllEmplViewField CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new PartnersAllEmplViewField(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefPartners.ID;
            // This is the same field layout as AllDepViewFields, but bound to the
            // AllEmplViewFields section.
            map.ObjectTypeId = RefPartners.AllEmplViewFields.ID;

            // SectionId and FieldName identify the shown field as plain values, not as references.
            map.Field(PartnersAllEmplViewField.OrderProperty, "Order");
            map.Field(PartnersAllEmplViewField.FieldNameProperty, "FieldName");
            map.Field(PartnersAllEmplViewField.FirstLetterOnlyProperty, "FirstLetterOnly");
            map.Field(PartnersAllEmplViewField.SectionIdProperty, "SectionId");
        }
        #endregion
    }
}
