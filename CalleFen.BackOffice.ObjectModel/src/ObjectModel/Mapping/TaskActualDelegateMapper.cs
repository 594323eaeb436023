/*
 * Maps TaskActualDelegate rows of the task card's ActualDelegates section. The only binding is the
 * Employee reference, chained with WithLinkedField to pair the row field EmployeeDisplayString
 * with DisplayString. The static constructor builds the map once, and CreateObject wraps each
 * row's data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class TaskActualDelegateMapper : BaseCardSectionRowMapper<TaskActualDelegate>
	{
		private static ObjectMap map;

		static TaskActualDelegateMapper()
		{
			InitializeObjectMap();
		}

		public TaskActualDelegateMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskActualDelegate CreateObject(ObjectInitializationData data)
		{
			return new TaskActualDelegate(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardTask.ActualDelegates.ID;

			// Пробрасываем отображаемое имя делегата, т.к. оно может быть пустым в карточке задания
			map.Reference(TaskActualDelegate.EmployeeProperty, "Employee")
				.WithLinkedField("EmployeeDisplayString",
					"DisplayString");
		}
	}
}
