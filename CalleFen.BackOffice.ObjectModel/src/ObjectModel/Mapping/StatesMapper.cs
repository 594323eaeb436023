using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StatesDictionary"/>
    /// </summary>
    public class StatesMapper : DictionaryMapper<StatesDictionary>
    {
        /// <summary>
        /// Shared by all instances and built once by the static constructor.
        /// </summary>
        private static ObjectMap map;

        static StatesMapper()
        {
			// Guarantees the map is ready before GetObjectMap is first called.
			InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StatesMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            // Returns the shared static map to every instance.
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override StatesDictionary CreateObject(ObjectInitializationData data)
        {
            // The dictionary object reads its state from the loaded data.
            return new StatesDictionary(data);
        }

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// Root of the states dictionary; it has no parent, so ParentObjectId is left unset.
			map.ObjectTypeId = RefStates.ID;

            // Card kind state settings and state machine layouts are loaded as child collections
            // of the dictionary.
            map.Collection(StatesDictionary.CardKindStateSettingsProperty, RefStates.CardKindStateSettings.ID);
            map.Collection(StatesDictionary.StateMachineLayoutsProperty, RefStates.StateMachineLayouts.ID);
		}
	}
}
