using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StatesState"/>
    /// </summary>
    public class StatesStateMapper : DictionaryRowMapper<StatesState>
    {
        /// <summary>
        /// Shared by all instances and built once.
        /// </summary>
        private static ObjectMap map;

        static StatesStateMapper()
        {
            // The map must exist before GetObjectMap is called.
            InitializeObjectMap();
        }

        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StatesStateMapper(ObjectContext context)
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
        protected override StatesState CreateObject(ObjectInitializationData data)
        {
            // The state reads its values from the loaded data.
            return new StatesState(data);
        }

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // States are rows of the states dictionary, so the parent is its ID.
            map.ParentObjectId = RefStates.ID;
            map.ObjectTypeId = RefStates.States.ID;

            map.Field(StatesState.DefaultNameProperty, RefStates.States.DefaultName);
            map.Field(StatesState.DynamicProperty, RefStates.States.Dynamic);
            map.Field(StatesState.BuiltInStateProperty, RefStates.States.BuiltInState);
            // Localized state names are loaded from their own table as a child collection.
            map.Collection(StatesState.StateNamesProperty, RefStates.StateNames.ID);
        }
    }
}
