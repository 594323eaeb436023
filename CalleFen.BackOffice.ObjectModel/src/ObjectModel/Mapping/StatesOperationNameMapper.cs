using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StatesOperationName"/>
    /// </summary>
    public class StatesOperationNameMapper : DictionaryRowMapper<StatesOperationName>
    {
        /// <summary>
        /// Shared by all instances and built once.
        /// </summary>
        private static ObjectMap map;

        static StatesOperationNameMapper()
        {
            // Guarantees the map exists before first use.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StatesOperationNameMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            // Returns the shared static map.
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override StatesOperationName CreateObject(ObjectInitializationData data)
        {
            // The name row reads its own values from the loaded data.
            return new StatesOperationName(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Operation names are rows of the states dictionary, so the parent is its ID.
			map.ParentObjectId = RefStates.ID;
            map.ObjectTypeId = RefStates.OperationNames.ID;

            // Each row pairs a locale with a name, so one operation can have a name per locale.
            map.Field(StatesOperationName.LocaleIDProperty, RefStates.OperationNames.LocaleID);
            map.Field(StatesOperationName.NameProperty, RefStates.OperationNames.Name);
		}
    }
}
