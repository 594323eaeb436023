using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.ObjectModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    /// <summary>
    /// Мэппер объекта <see cref="StaffDeputy"/>
    /// </summary>
    public class StaffDeputyMapper : DictionaryRowMapper<StaffDeputy>
    {
        /// <summary>
        /// Shared by all instances; built once.
        /// </summary>
        private static ObjectMap map;

        static StaffDeputyMapper()
        {
            // Ensures the map is ready before any instance is used.
            InitializeObjectMap();
        }
        
        /// <summary>
        /// Конструктор мэппера
        /// </summary>
        /// <param name="context">Контекст объекта ObjectContext</param>
        public StaffDeputyMapper(ObjectContext context)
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
        protected override StaffDeputy CreateObject(ObjectInitializationData data)
        {
            // The deputy reads its values from the loaded data.
            return new StaffDeputy(data);
        }

        private static void InitializeObjectMap()
        {
			map = new ObjectMap();			
			// Deputies are rows of the staff dictionary, so the parent is its ID.
			map.ParentObjectId = RefStaff.ID;
            map.ObjectTypeId = RefStaff.Deputies.ID;

            map.Field(StaffDeputy.OrderProperty, RefStaff.Deputies.Order);
            map.Field(StaffDeputy.SyncTagProperty, RefStaff.Deputies.SyncTag);
            map.Field(StaffDeputy.PerformingProperty, RefStaff.Deputies.Performing);
			map.Field(StaffDeputy.ControlProperty, RefStaff.Deputies.Control);
			map.Field(StaffDeputy.SignatureProperty, RefStaff.Deputies.Signature);
			map.Field(StaffDeputy.SignatureCommentProperty, RefStaff.Deputies.SignatureComment);
			// The property name differs from the column name, which is PermanentDeputy.
			map.Field(StaffDeputy.PermanentProperty, RefStaff.Deputies.PermanentDeputy);
			map.Field(StaffDeputy.DeputyAccessProperty, RefStaff.Deputies.DeputyAccess);
			map.Field(StaffDeputy.IsNotifiedProperty, RefStaff.Deputies.IsNotified);

			// The deputy is a link to an employee; name and status are pulled from the linked row,
			// with each linked field mapped to a local field of the same name.
			map.Reference(StaffDeputy.EmployeeProperty, RefStaff.Deputies.DeputyID)
				.WithLinkedField("LastName", "LastName")
				.WithLinkedField("FirstName", "FirstName")
				.WithLinkedField("MiddleName", "MiddleName")
				.WithLinkedField("Status", "Status");
		}
    }
}
