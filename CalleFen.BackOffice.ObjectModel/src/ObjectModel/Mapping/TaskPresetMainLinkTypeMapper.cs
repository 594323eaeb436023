/*
 * Maps MainLinkTypePresets rows of the task card to TaskPresetMainLinkType objects. The static map
 * binds a CopyLink value and a LinkType reference, and CreateObject wraps each row's
 * initialization data.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetMainLinkTypeMapper : BaseCardSectionRowMapper<TaskPresetMainLinkType>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static TaskPresetMainLinkTypeMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetMainLinkTypeMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetMainLinkType CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetMainLinkType(data);
        }

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// Only this section id tells the mapper apart from the attachment and report preset
			// mappers, which bind the same two columns.
			map.ObjectTypeId = CardTask.MainLinkTypePresets.ID;

			map.Field(TaskPresetMainLinkType.CopyLinkProperty,	"CopyLink");
			map.Reference(TaskPresetMainLinkType.LinkTypeProperty,"LinkType");
        }

		#endregion

		#endregion
	}
}
