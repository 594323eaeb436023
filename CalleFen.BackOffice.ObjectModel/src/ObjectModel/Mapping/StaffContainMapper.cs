using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffContain"/>
    /// </summary>
    public class StaffContainMapper : DictionaryRowMapper<StaffContain>
    {
        /// <summary>
        /// Shared by all instances and filled once by the static constructor.
        /// </summary>
        private static ObjectMap map;

        static StaffContainMapper()
        {
            // Guarantees the map exists before first use.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffContainMapper(ObjectContext context)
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
        protected override StaffContain CreateObject(ObjectInitializationData data)
        {
            // The row reads its own values from the loaded data.
            return new StaffContain(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// These rows belong to the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.Contains.ID;

            // RefType and RefID are stored as plain values, not as a mapped reference.
            map.Field(StaffContain.RefTypeProperty, RefStaff.Contains.RefType);
            map.Field(StaffContain.RefIDProperty, RefStaff.Contains.RefID);
		}
    }
}
