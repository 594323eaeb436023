/*
 * Maps AttachmentLinkTypePresets rows of the task card to TaskPresetAttachmentLinkType objects,
 * pairing a CopyLink value with a LinkType reference. The map is built once by the static
 * constructor and shared by all instances.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetAttachmentLinkTypeMapper : BaseCardSectionRowMapper<TaskPresetAttachmentLinkType>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static TaskPresetAttachmentLinkTypeMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetAttachmentLinkTypeMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetAttachmentLinkType CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetAttachmentLinkType(data);
        }

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = CardTask.AttachmentLinkTypePresets.ID;

			// The main and report link-type preset mappers use the same two-column shape, CopyLink
			// plus a LinkType reference, each on its own section.
			map.Field(TaskPresetAttachmentLinkType.CopyLinkProperty,	"CopyLink");
			map.Reference(TaskPresetAttachmentLinkType.LinkTypeProperty,"LinkType");
        }

		#endregion

		#endregion
	}
}
