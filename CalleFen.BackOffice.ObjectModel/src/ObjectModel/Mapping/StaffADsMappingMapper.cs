using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffADsMapping"/>
    /// </summary>
    public class StaffADsMappingMapper : DictionaryRowMapper<StaffADsMapping>
    {
        /// <summary>
        /// Shared by all instances; built once.
        /// </summary>
        private static ObjectMap map;

        static StaffADsMappingMapper()
        {
            // The map must be built before GetObjectMap is first called.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffADsMappingMapper(ObjectContext context)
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
        protected override StaffADsMapping CreateObject(ObjectInitializationData data)
        {
            // The row reads its own values from the loaded data.
            return new StaffADsMapping(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// These rows belong to the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.ADsMapping.ID;

            // Each row pairs a field name with an ADs name.
            map.Field(StaffADsMapping.FieldNameProperty, RefStaff.ADsMapping.FieldName);
            map.Field(StaffADsMapping.ADsNameProperty, RefStaff.ADsMapping.ADsName);
		}
    }
}
