/*
 * Maps TaskRoutingPreset rows of the task card's TaskRouting section: a message XSLT, a flag for
 * showing the linked document in the message, and a maximum mail attachment size. Unlike the other
 * mappers here, it sets ObjectTypeId in an object initializer, which gives the same result as
 * assigning it afterward.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	public class TaskRoutingPresetMapper : BaseCardSectionRowMapper<TaskRoutingPreset>
	{
		private static ObjectMap map;

		static TaskRoutingPresetMapper()
		{
			InitializeObjectMap();
		}

		public TaskRoutingPresetMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskRoutingPreset CreateObject(ObjectInitializationData data)
		{
			return new TaskRoutingPreset(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap
			{
				ObjectTypeId = Cards.CardTask.TaskRouting.ID
			};

			map.Field(TaskRoutingPreset.MessageXsltProperty, "MessageXslt");
			map.Field(TaskRoutingPreset.ShowLinkedDocumentInMessageProperty, "ShowLinkedDocumentInMessage");
			map.Field(TaskRoutingPreset.MailAttachmentsMaxSizeProperty, "MailAttachmentsMaxSize");
		}
	}
}
