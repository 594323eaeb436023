using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffDepViewField"/>
    /// </summary>
    public class StaffDepViewFieldMapper : DictionaryRowMapper<StaffDepViewField>
    {
        /// <summary>
        /// Shared by all instances and built once.
        /// </summary>
        private static ObjectMap map;

        static StaffDepViewFieldMapper()
        {
            // The map must exist before GetObjectMap is called.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffDepViewFieldMapper(ObjectContext context)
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
        protected override StaffDepViewField CreateObject(ObjectInitializationData data)
        {
            // The view field takes its values from the loaded data.
            return new StaffDepViewField(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// These view fields are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.DepViewFields.ID;

            // Same four fields as the all-departments and all-employees view field maps; keep them
            // in step.
            map.Field(StaffDepViewField.OrderProperty, RefStaff.DepViewFields.Order);
            map.Field(StaffDepViewField.FieldNameProperty, RefStaff.DepViewFields.FieldName);
            map.Field(StaffDepViewField.FirstLetterOnlyProperty, RefStaff.DepViewFields.FirstLetterOnly);
            map.Field(StaffDepViewField.SectionIdProperty, RefStaff.DepViewFields.SectionId);
		}
    }
}
