using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffChSelectedValue"/>
    /// </summary>
    public class StaffChSelectedValueMapper : DictionaryRowMapper<StaffChSelectedValue>
    {
        /// <summary>
        /// Shared by all instances; built once.
        /// </summary>
        private static ObjectMap map;

        static StaffChSelectedValueMapper()
        {
            // The map must be built before any instance asks for it.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffChSelectedValueMapper(ObjectContext context)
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
        protected override StaffChSelectedValue CreateObject(ObjectInitializationData data)
        {
            // The selected value takes its values from the loaded data.
            return new StaffChSelectedValue(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Selected values are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.ChSelectedValues.ID;

            // Order is stored with each value so the selection keeps its sequence.
            map.Field(StaffChSelectedValue.SelectedValueProperty, RefStaff.ChSelectedValues.SelectedValue);
            map.Field(StaffChSelectedValue.OrderProperty, RefStaff.ChSelectedValues.Order);
		}
    }
}
