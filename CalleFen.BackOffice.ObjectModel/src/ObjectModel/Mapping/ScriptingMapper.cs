using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="Scripting"/>
    /// </summary>
    internal sealed class ScriptingMapper : DictionaryMapper<Scripting>
    {
        /// <summary>
        /// Shared by all instances of this mapper; filled once in the static constructor.
        /// </summary>
        private static ObjectMap map;

        static ScriptingMapper()
        {
			// Runs before first use of the type, so GetObjectMap never returns null.
			InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public ScriptingMapper(ObjectContext context)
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
        protected override Scripting CreateObject(ObjectInitializationData data)
        {
            // Construction from loaded data is left to the object itself.
            return new Scripting(data);
        }

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();			
			// This is the root dictionary, so no ParentObjectId is set, unlike the row mappers
			// that point back to it.
			map.ObjectTypeId = RefScripting.ID;

            // Scripts and script codes are loaded as child collections of the dictionary rather
            // than as fields.
            map.Collection(Scripting.ScriptsProperty, RefScripting.Scripts.ID);
            map.Collection(Scripting.ScriptCodesProperty, RefScripting.ScriptCodes.ID);
		}
	}
}
