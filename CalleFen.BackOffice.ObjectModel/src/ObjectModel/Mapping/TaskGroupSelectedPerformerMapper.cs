/*
 * Maps SelectedPerformers rows of task-group cards to TaskGroupSelectedPerformer objects. The
 * static map links four reference columns (Employee, Unit, Group and Role), binds an Order value
 * and nests the Presets section as a collection. The map is built once and shared by all
 * instances.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskGroupSelectedPerformerMapper : BaseCardSectionRowMapper<TaskGroupSelectedPerformer>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static TaskGroupSelectedPerformerMapper()
		{
			InitializeObjectMap();
		}

		public TaskGroupSelectedPerformerMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskGroupSelectedPerformer CreateObject(ObjectInitializationData data)
		{
			return new TaskGroupSelectedPerformer(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = CardTaskGroup.SelectedPerformers.ID;

			// There are four separate reference columns, one per kind of performer; which of them
			// a given row fills is not decided in this mapper.
			map.Reference(TaskGroupSelectedPerformer.EmployeeProperty,	"Employee");
			map.Reference(TaskGroupSelectedPerformer.UnitProperty,		"Unit");
			map.Reference(TaskGroupSelectedPerformer.GroupProperty,		"Group");
			map.Reference(TaskGroupSelectedPerformer.RoleProperty,		"Role");

			map.Field(TaskGroupSelectedPerformer.OrderProperty,			"Order");

			// The presets come from a section of the same task-group card type.
			map.Collection(TaskGroupSelectedPerformer.PresetsProperty,	CardTaskGroup.Presets.ID);
        }

		#endregion

		#endregion
	}
}
