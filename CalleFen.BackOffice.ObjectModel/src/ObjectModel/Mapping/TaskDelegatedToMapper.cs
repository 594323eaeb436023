/*
 * Maps TaskDelegatedTo rows of the task card's DelegatedTo section with the same setup as
 * TaskActualDelegateMapper apart from the section and object type. That setup is one Employee
 * reference, chained through WithLinkedField to pair EmployeeDisplayString with DisplayString. A
 * shared map built by the static constructor is returned from GetObjectMap, and CreateObject wraps
 * each row's data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    using Cards = CalleFen.BackOffice.CardLib.CardDefs;

    public class TaskDelegatedToMapper : BaseCardSectionRowMapper<TaskDelegatedTo>
    {
        private static ObjectMap map;

        static TaskDelegatedToMapper()
        {
            InitializeObjectMap();
        }

        public TaskDelegatedToMapper(ObjectContext context)
            : base(context)
        {
        }

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override TaskDelegatedTo CreateObject(ObjectInitializationData data)
        {
            return new TaskDelegatedTo(data);
        }

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardTask.DelegatedTo.ID;

			// Пробрасываем отображаемое имя делегата, т.к. оно может быть пустым в карточке задания
			map.Reference(TaskDelegatedTo.EmployeeProperty, "Employee")
				.WithLinkedField("EmployeeDisplayString",
					"DisplayString");
		}
    }
}
