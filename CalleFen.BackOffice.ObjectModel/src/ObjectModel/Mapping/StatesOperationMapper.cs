using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StatesOperation"/>
    /// </summary>
    public class StatesOperationMapper : DictionaryRowMapper<StatesOperation>
    {
        /// <summary>
        /// Shared by all instances; filled once in the static constructor.
        /// </summary>
        private static ObjectMap map;

        static StatesOperationMapper()
        {
            // The map must be built before any instance asks for it.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StatesOperationMapper(ObjectContext context)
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
        protected override StatesOperation CreateObject(ObjectInitializationData data)
        {
            // The operation takes its values from the loaded data.
            return new StatesOperation(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Operations are rows of the states dictionary, so the parent is its ID.
			map.ParentObjectId = RefStates.ID;
            map.ObjectTypeId = RefStates.Operations.ID;

            map.Field(StatesOperation.EditModeOnlyProperty, RefStates.Operations.EditModeOnly);
            map.Field(StatesOperation.DefaultNameProperty, RefStates.Operations.DefaultName);
            map.Field(StatesOperation.BuiltInOperationProperty, RefStates.Operations.BuiltInOperation);
            // Localized names and descriptions live in separate tables and are loaded as child
            // collections.
            map.Collection(StatesOperation.OperationNamesProperty, RefStates.OperationNames.ID);
            map.Collection(StatesOperation.OperationDescriptionsProperty, RefStates.OperationDescriptions.ID);
		}
    }
}
