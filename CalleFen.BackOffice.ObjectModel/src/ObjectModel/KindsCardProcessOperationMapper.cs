namespace CalleFen.BackOffice.ObjectModel
{
    using CalleFen.Platform.ObjectModel;
    using CalleFen.Platform.ObjectModel.Mapping;
    using CalleFen.BackOffice.CardLib;
    using CalleFen.BackOffice.CardLib.CardDefs;

    #region Mapper

    /// <summary> 
    /// Создание и преобразование объектов класса <see cref="KindsCardProcessOperation"/>.
    /// </summary>
    public class KindsCardProcessOperationMapper : DictionaryRowMapper<KindsCardProcessOperation>
    {
        #region Private метаданные

        /// <summary>
        /// Метаданные класса.
        /// </summary>
        private static ObjectMap map;

        #endregion Private метаданные


        /// <summary>
        /// Статический конструктор.
        /// </summary>
        static KindsCardProcessOperationMapper()
        {
            // The map is built once per type when the mapper is first used.
            InitializeObjectMap();
        }


        #region Public конструктор

        /// <summary>
        /// Экземпляр класса.
        /// </summary>
        /// <param name="context">Контекст.</param>
        public KindsCardProcessOperationMapper(ObjectContext context) : base(context) { }

        #endregion Public конструктор

        #region Protected методы

        /// <summary>
        /// Возвращает объект метаданных класса моделей.
        /// </summary>
        protected override ObjectMap GetObjectMap()
        {
            // Every mapper instance returns the same shared map.
            return map;
        }


        /// <summary>
        /// Создание экземпляра объекта модели.
        /// </summary>
        /// <param name="data">Инициализационные данные.</param>
        /// <returns>Созданный объект.</returns>
		protected override KindsCardProcessOperation CreateObject(ObjectInitializationData data)
		{
			// The mapper creates rows through the internal constructor that takes initialization
			// data.
			return new KindsCardProcessOperation(data);
		}
		#endregion Protected методы

		#region Инициализация

		/// <summary>
		/// Инициализация объекта метаданных класса.
		/// </summary>
		private static void InitializeObjectMap()
        {
            // A fresh map is built for this type; fields not set here keep the ObjectMap defaults.
            map = new ObjectMap();

            //Преобразуемые секции/разделы:
            map.ParentObjectId = RefKinds.ID;
            // Rows come from the process operations section of the kinds card; the parent id names
            // that card.
            map.ObjectTypeId = RefKinds.ProcessOperations.ID;

            // Operation is mapped as a reference through the OperationId column, not as a plain
            // value.
            map.Reference(KindsCardProcessOperation.OperationProperty, "OperationId");

        }
        #endregion инициализация
    }
    #endregion Mapper
}
