namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel.Mapping;
	using CalleFen.Platform.ObjectModel.Persistence;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает информацию о документе
    ///   <see cref="DocumentMainInfo"/>
    /// </summary>
    [ObjectMapper(typeof(CardDocument.MainInfo), Restriction = ObjectMapperRestriction.Never)]
    internal sealed class DocumentMainInfoMapper : BaseCardSectionRowMapper<DocumentMainInfo>
    {

        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static DocumentMainInfoMapper()
        {
            // The map is built once per type and shared by every instance, so GetObjectMap never
            // rebuilds it and a change here affects all mappers of this type.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="DocumentMainInfoMapper"/>.
        /// </summary>
        public DocumentMainInfoMapper(CalleFen.Platform.ObjectModel.ObjectContext context)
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
            // Returns the shared static map; callers must not modify it, because any change would
            // leak into every other instance.
            return map;
        }

        /// <summary>
        /// Создаёт экземпляр типа
        /// </summary>
        protected override DocumentMainInfo CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new DocumentMainInfo(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // The type id must match the ID of the section the ObjectMapper attribute names, or the map
            // would describe a different section than the one this mapper is registered for.
            map.ObjectTypeId = CardDocument.MainInfo.ID;

            // The string arguments are field names in the card section, so renaming a column means
            // editing the string, not the property.
            map.Field(DocumentMainInfo.NameProperty, "Name");
            map.Field(DocumentMainInfo.VersioningTypeProperty, "VersioningType");
            map.Field(DocumentMainInfo.DeliveryDateProperty, "DeliveryDate");
            map.Field(DocumentMainInfo.ClerkIdProperty, "ClerkId");
            map.Field(DocumentMainInfo.WasSentProperty, "WasSent");

            // Author and Registrar are stored as references, not plain values, so they resolve to
            // other objects rather than being copied into this row.
            map.Reference(DocumentMainInfo.AuthorProperty, "Author");
            map.Reference(DocumentMainInfo.RegistrarProperty, "Registrar");

            map.Reference(DocumentMainInfo.CategoryListProperty, "CategoryList");
            map.Reference(DocumentMainInfo.ReferenceListProperty, "ReferenceList");
            // The property is named TaskList but the stored field is "Tasks"; keep the string as
            // it is when renaming the property.
            map.Reference(DocumentMainInfo.TaskListProperty, "Tasks");
            map.Reference(DocumentMainInfo.SignatureListProperty, "SignatureList");
            map.Reference(DocumentMainInfo.SurveysProperty, "Surveys");
            // ItemId is mapped as a reference even though its name suggests a plain id value.
            map.Reference(DocumentMainInfo.ItemIdProperty, "ItemID");
            map.Reference(DocumentMainInfo.WorkGroupProperty, "WorkGroup");
        }

        #endregion
    }
}
