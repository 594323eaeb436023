/*
 * Maps ReportLinkTypePresets rows of the task card to TaskPresetReportLinkType objects, using a
 * static map with a CopyLink value column and a LinkType reference column.
 */
using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetReportLinkTypeMapper : BaseCardSectionRowMapper<TaskPresetReportLinkType>
	{
		#region Поля

		#region Карта объекта

		private static ObjectMap map;

		#endregion

		#endregion

		#region Конструкторы

		static TaskPresetReportLinkTypeMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetReportLinkTypeMapper(ObjectContext context)
			: base(context)
		{ }

		#endregion

		#region Методы

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetReportLinkType CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetReportLinkType(data);
        }

		#region Инициализация

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			// ReportLinkTypePresets is the section that separates these rows from the main and
			// attachment link-type presets.
			map.ObjectTypeId = CardTask.ReportLinkTypePresets.ID;

			map.Field(TaskPresetReportLinkType.CopyLinkProperty,	"CopyLink");
			// LinkType goes through Reference, not Field, so it is mapped as a link to another
			// object.
			map.Reference(TaskPresetReportLinkType.LinkTypeProperty,"LinkType");
        }

		#endregion

		#endregion
	}
}
