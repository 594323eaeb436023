using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffAddresse"/>
    /// </summary>
    public class StaffAddresseMapper : DictionaryRowMapper<StaffAddresse>
    {
        /// <summary>
        /// Shared by all instances and built once by the static constructor.
        /// </summary>
        private static ObjectMap map;

        static StaffAddresseMapper()
        {
            // Ensures the map is ready before any instance is used.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffAddresseMapper(ObjectContext context)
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
        protected override StaffAddresse CreateObject(ObjectInitializationData data)
        {
            // The address takes its values from the loaded data.
            return new StaffAddresse(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Addresses are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.Addresses.ID;

            // All address parts are plain stored fields; none links to another record.
            map.Field(StaffAddresse.AddressTypeProperty, RefStaff.Addresses.AddressType);
            map.Field(StaffAddresse.ZipCodeProperty, RefStaff.Addresses.ZipCode);
            map.Field(StaffAddresse.CityProperty, RefStaff.Addresses.City);
            map.Field(StaffAddresse.AddressProperty, RefStaff.Addresses.Address);
            map.Field(StaffAddresse.CountryProperty, RefStaff.Addresses.Country);
		}
    }
}
