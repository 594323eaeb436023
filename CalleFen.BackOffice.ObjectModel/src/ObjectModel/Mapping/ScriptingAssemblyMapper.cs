using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="ScriptingAssembly"/>
    /// </summary>
    public class ScriptingAssemblyMapper : DictionaryRowMapper<ScriptingAssembly>
    {
        /// <summary>
        /// Built once by the static constructor and shared by every mapper instance, so it must not
        /// be changed after initialization.
        /// </summary>
        private static ObjectMap map;

        static ScriptingAssemblyMapper()
        {
            // The map has to exist before any instance calls GetObjectMap, which the static
            // constructor guarantees.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public ScriptingAssemblyMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            // Returns the shared static map, never a copy, so callers must treat it as read-only.
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override ScriptingAssembly CreateObject(ObjectInitializationData data)
        {
            // The object reads its own values from the loaded data; this mapper only chooses the
            // type.
            return new ScriptingAssembly(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Assemblies are rows inside the scripting dictionary, so the parent must be the
			// dictionary's ID.
			map.ParentObjectId = RefScripting.ID;
            map.ObjectTypeId = RefScripting.Assemblies.ID;

            // Only the path is stored; other properties of the assembly are not persisted by this
            // map.
            map.Field(ScriptingAssembly.PathProperty, RefScripting.Assemblies.Path);
		}
    }
}
