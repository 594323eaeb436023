using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StatesStateName"/>
    /// </summary>
    public class StatesStateNameMapper : DictionaryRowMapper<StatesStateName>
    {
        /// <summary>
        /// Shared by all instances; filled once.
        /// </summary>
        private static ObjectMap map;

        static StatesStateNameMapper()
        {
            // Guarantees the map exists before first use.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StatesStateNameMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            // The same static map serves every instance.
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override StatesStateName CreateObject(ObjectInitializationData data)
        {
            // The name row reads its own values from the loaded data.
            return new StatesStateName(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// State names are rows of the states dictionary, so the parent is its ID.
			map.ParentObjectId = RefStates.ID;
            map.ObjectTypeId = RefStates.StateNames.ID;

            // Each row pairs a locale with a name, giving one name per locale for a state.
            map.Field(StatesStateName.LocaleIDProperty, RefStates.StateNames.LocaleID);
            map.Field(StatesStateName.NameProperty, RefStates.StateNames.Name);
		}
    }
}
