namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	#region Using directives


	using CalleFen.Platform.ObjectModel.Mapping;

    using CalleFen.BackOffice.CardLib.CardDefs;

    #endregion

    /// <summary>
    /// Преобразовывает информацию о листах Процесса в Виде карточки
    /// </summary>
    [ObjectMapper(typeof(RefKinds.Processes))]
    public class KindsCardProcessMapper : DictionaryRowMapper<KindsCardProcess>
    {
        #region Class members

        /// <summary>
        /// Схема преобразования
        /// </summary>
        private static ObjectMap map;

        /// <summary>
        /// Конструктор класса - инициализирует объектную карту по умолчанию
        /// </summary>
        static KindsCardProcessMapper()
        {
            // Builds the shared map once per type, before first use.
            InitializeObjectMap();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// <see cref="KindsCardProcessMapper"/>.
        /// </summary>
        public KindsCardProcessMapper(CalleFen.Platform.ObjectModel.ObjectContext context)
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
        protected override KindsCardProcess CreateObject(Platform.ObjectModel.ObjectInitializationData data)
        {
            return new KindsCardProcess(data);
        }

        /// <summary>
        /// Инициализация схемы 
        /// </summary>
        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefKinds.ID;
            // ObjectTypeId must equal the ID of the Processes section the ObjectMapper attribute names so this map
            // matches the section it is registered for.
            map.ObjectTypeId = RefKinds.Processes.ID;

            map.Field(KindsCardProcess.TemplateIdProperty, "TemplateId");
            map.Field(KindsCardProcess.NameProperty, "Name");
            map.Field(KindsCardProcess.AllowViewProperty, "AllowView");
            map.Field(KindsCardProcess.NoErrorProperty, "NoError");
            map.Field(KindsCardProcess.PolicyProperty, "Policy");
            map.Field(KindsCardProcess.ImageProperty, "Image");
            map.Field(KindsCardProcess.LimitProperty, "Limit");

            // Operation is a reference resolved to another object, while Branches, Variables and
            // Operations load as child row collections.
            map.Reference(KindsCardProcess.OperationProperty, "Operation");
            // Each collection section id must have its own registered mapper;
            // KindsCardProcessVariableMapper serves the Variables section.
            map.Collection(KindsCardProcess.BranchesProperty, RefKinds.ProcessStateBranches.ID);
            map.Collection(KindsCardProcess.VariablesProperty, RefKinds.Variables.ID);
            map.Collection(KindsCardProcess.OperationsProperty, RefKinds.ProcessOperations.ID);
        }
        #endregion
    }
}
