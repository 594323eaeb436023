using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffAllEmplViewField"/>
    /// </summary>
    public class StaffAllEmplViewFieldMapper : DictionaryRowMapper<StaffAllEmplViewField>
    {
        /// <summary>
        /// Shared by all instances; built once.
        /// </summary>
        private static ObjectMap map;

        static StaffAllEmplViewFieldMapper()
        {
            // Ensures the map is ready before first use.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffAllEmplViewFieldMapper(ObjectContext context)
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
        protected override StaffAllEmplViewField CreateObject(ObjectInitializationData data)
        {
            // The view field takes its values from the loaded data.
            return new StaffAllEmplViewField(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// These view fields are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.AllEmplViewFields.ID;

            // Same four fields as the department view field maps; keep them in step when a column
            // changes.
            map.Field(StaffAllEmplViewField.OrderProperty, RefStaff.AllEmplViewFields.Order);
            map.Field(StaffAllEmplViewField.FieldNameProperty, RefStaff.AllEmplViewFields.FieldName);
            map.Field(StaffAllEmplViewField.FirstLetterOnlyProperty, RefStaff.AllEmplViewFields.FirstLetterOnly);
            map.Field(StaffAllEmplViewField.SectionIdProperty, RefStaff.AllEmplViewFields.SectionId);
		}
    }
}
