/*
 * Maps RoutingPresets rows of the task card to TaskPresetRouting objects. The map is built once in
 * the static constructor and binds the RoutingType column, with no references or collections.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetRoutingMapper : BaseCardSectionRowMapper<TaskPresetRouting>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		/// <summary>
		/// This runs before the first instance is built, so GetObjectMap never returns an
		/// unassigned map.
		/// </summary>
		static TaskPresetRoutingMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetRoutingMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetRouting CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetRouting(data);
		}

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = CardTask.RoutingPresets.ID;

			// RoutingType is the sole mapped column, bound as a plain value with Field.
			map.Field(TaskPresetRouting.RoutingTypeProperty, "RoutingType");
		}

		#endregion

		#endregion
	}
}
