using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="ScriptingScript"/>
    /// </summary>
    internal sealed class ScriptingScriptMapper : DictionaryRowMapper<ScriptingScript>
    {
        /// <summary>
        /// Shared by all instances; built once and not rebuilt.
        /// </summary>
        private static ObjectMap map;

        static ScriptingScriptMapper()
        {
            // Ensures the map exists before any instance is used.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public ScriptingScriptMapper(ObjectContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Возвращает объект, содержащий информацию о сопоставлении объекта и его полей структуре таблиц СУБД
        /// </summary>
        /// <returns>Описание структуры</returns>
        protected override ObjectMap GetObjectMap()
        {
            // The static map is shared, so callers must not modify it.
            return map;
        }

        /// <summary>
        /// Создает экземпляр сопоставленного объекта на основании результатов выборки из БД.
        /// </summary>
        /// <param name="data">Данные, полученные из БД</param>
        /// <returns>Созданный экземпляр объекта</returns>
        protected override ScriptingScript CreateObject(ObjectInitializationData data)
        {
            // The script fills its properties from the loaded data.
            return new ScriptingScript(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Scripts belong to the scripting dictionary, so the parent is that dictionary's ID.
			map.ParentObjectId = RefScripting.ID;
            map.ObjectTypeId = RefScripting.Scripts.ID;

            map.Field(ScriptingScript.LanguageProperty, RefScripting.Scripts.Language);
            // Code is a link to another record, not a stored value, so it is mapped as a
            // reference.
            map.Reference(ScriptingScript.CodeProperty, RefScripting.Scripts.Code);

            // The assemblies a script uses come from the assemblies table as a child collection.
            map.Collection(ScriptingScript.AssembliesProperty, RefScripting.Assemblies.ID);
		}
    }
}
