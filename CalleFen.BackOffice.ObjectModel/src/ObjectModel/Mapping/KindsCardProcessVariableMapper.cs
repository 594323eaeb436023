namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает информацию о переменных Процесса в Виде карточки
    /// </summary>
    [ObjectMapper(typeof(RefKinds.Variables))]
    public class KindsCardProcessVariableMapper : DictionaryRowMapper<KindsCardProcessVariable>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static KindsCardProcessVariableMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="KindsCardProcessVariableMapper"/>.
        /// </summary>
        public KindsCardProcessVariableMapper(CalleFen.Platform.ObjectModel.ObjectContext context)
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
        protected override KindsCardProcessVariable CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new KindsCardProcessVariable(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefKinds.ID;
            map.ObjectTypeId = RefKinds.Variables.ID;

            // The property is named Variable but the stored field is "VariableId"; both names must
            // stay as they are to keep the binding.
            map.Field(KindsCardProcessVariable.VariableProperty, "VariableId");
            map.Field(KindsCardProcessVariable.RequiredProperty, "Required");
            map.Field(KindsCardProcessVariable.SyncProperty, "Sync");
            // SectionId and FieldName together locate a card field, stored here as plain values,
            // not as references.
            map.Field(KindsCardProcessVariable.SectionIdProperty, "SectionId");
            map.Field(KindsCardProcessVariable.FieldNameProperty, "FieldName");
        }
        #endregion
    }
}
