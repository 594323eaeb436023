using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffChEnumValue"/>
    /// </summary>
    public class StaffChEnumValueMapper : DictionaryRowMapper<StaffChEnumValue>
    {
        /// <summary>
        /// Shared by all instances; filled once.
        /// </summary>
        private static ObjectMap map;

        static StaffChEnumValueMapper()
        {
            // Guarantees the map exists before any instance is used.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffChEnumValueMapper(ObjectContext context)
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
        protected override StaffChEnumValue CreateObject(ObjectInitializationData data)
        {
            // The enum value reads its own values from the loaded data.
            return new StaffChEnumValue(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Enum values are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.ChEnumValues.ID;

            // Each row pairs a value ID with its display name.
            map.Field(StaffChEnumValue.ValueIDProperty, RefStaff.ChEnumValues.ValueID);
            map.Field(StaffChEnumValue.ValueNameProperty, RefStaff.ChEnumValues.ValueName);
		}
    }
}
