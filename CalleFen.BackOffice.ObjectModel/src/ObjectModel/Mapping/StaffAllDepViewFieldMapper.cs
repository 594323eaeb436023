using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffAllDepViewField"/>
    /// </summary>
    public class StaffAllDepViewFieldMapper : DictionaryRowMapper<StaffAllDepViewField>
    {
        /// <summary>
        /// Shared by all instances and filled once by the static constructor.
        /// </summary>
        private static ObjectMap map;

        static StaffAllDepViewFieldMapper()
        {
            // Guarantees the map exists before any instance asks for it.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffAllDepViewFieldMapper(ObjectContext context)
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
        protected override StaffAllDepViewField CreateObject(ObjectInitializationData data)
        {
            // The view field reads its values from the loaded data.
            return new StaffAllDepViewField(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// These view fields are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.AllDepViewFields.ID;

            // Same four fields as the employee and department view field maps; keep them in step
            // when a column changes.
            map.Field(StaffAllDepViewField.OrderProperty, RefStaff.AllDepViewFields.Order);
            map.Field(StaffAllDepViewField.FieldNameProperty, RefStaff.AllDepViewFields.FieldName);
            map.Field(StaffAllDepViewField.FirstLetterOnlyProperty, RefStaff.AllDepViewFields.FirstLetterOnly);
            map.Field(StaffAllDepViewField.SectionIdProperty, RefStaff.AllDepViewFields.SectionId);
		}
    }
}
