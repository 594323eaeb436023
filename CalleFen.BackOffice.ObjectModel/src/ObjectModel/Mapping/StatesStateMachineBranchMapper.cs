using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StatesStateMachineBranch"/>
    /// </summary>
    public class StatesStateMachineBranchMapper : DictionaryRowMapper<StatesStateMachineBranch>
    {
        /// <summary>
        /// Shared by all instances; built once in the static constructor.
        /// </summary>
        private static ObjectMap map;

        static StatesStateMachineBranchMapper()
        {
            // Ensures the map is ready before any instance is used.
            InitializeObjectMap();
        }

        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StatesStateMachineBranchMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            // The same static map is returned to every instance.
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override StatesStateMachineBranch CreateObject(ObjectInitializationData data)
        {
            // The branch fills its properties from the loaded data.
            return new StatesStateMachineBranch(data);
        }

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // Branches are rows of the states dictionary, so the parent is its ID.
            map.ParentObjectId = RefStates.ID;
            map.ObjectTypeId = RefStates.StateMachineBranches.ID;

            // Plain stored values of the branch; the links to other records follow as references.
            map.Field(StatesStateMachineBranch.BranchTypeProperty, RefStates.StateMachineBranches.BranchType);
            map.Field(StatesStateMachineBranch.DefaultProperty, RefStates.StateMachineBranches.Default);
            map.Field(StatesStateMachineBranch.BuiltInBranchProperty, RefStates.StateMachineBranches.BuiltInBranch);
            map.Field(StatesStateMachineBranch.HotKeyProperty, RefStates.StateMachineBranches.HotKey);
            // Start and end states, the operation and the script are links to other rows, so they
            // are mapped as references.
            map.Reference(StatesStateMachineBranch.StartStateProperty, RefStates.StateMachineBranches.StartState);
            map.Reference(StatesStateMachineBranch.EndStateProperty, RefStates.StateMachineBranches.EndState);
            map.Reference(StatesStateMachineBranch.OperationProperty, RefStates.StateMachineBranches.Operation);
            map.Reference(StatesStateMachineBranch.ScriptProperty, RefStates.StateMachineBranches.Script);
        }
    }
}
