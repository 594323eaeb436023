/*
 * Maps rows of a task's Delegates section to TaskDelegate objects. Each has six plain fields about
 * the delegation and its return, two employee references and three nested collections.
 * Task.DelegatesProperty points at the same section, and the static constructor builds the shared
 * map once.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskDelegateMapper : BaseCardSectionRowMapper<TaskDelegate>
	{
		private static ObjectMap map;

		static TaskDelegateMapper()
		{
			InitializeObjectMap();
		}

		public TaskDelegateMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskDelegate CreateObject(ObjectInitializationData data)
		{
			return new TaskDelegate(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.Delegates.ID;

			map.Field(TaskDelegate.ReturnProperty, "Return");
			map.Field(TaskDelegate.ReturnDateProperty, "ReturnDate");
			map.Field(TaskDelegate.ReturnedProperty, "Returned");
			map.Field(TaskDelegate.DateProperty, "Date");
			map.Field(TaskDelegate.CommentProperty, "Comment");
			map.Field(TaskDelegate.ReasonProperty, "Reason");

			map.Reference(TaskDelegate.PerformerProperty, "Performer");
			map.Reference(TaskDelegate.DelegatedEmployeeProperty, "DelegatedEmployee");

			// DelegatedPerformers is the section whose rows TaskDelegatedPerformerMapper maps.
			map.Collection(TaskDelegate.DelegatedPerformersProperty, CardDefs.CardTask.DelegatedPerformers.ID);
			map.Collection(TaskDelegate.DelegatedToProperty, CardDefs.CardTask.DelegatedTo.ID);
			// This collection uses CardTask.Delegates.ID, the same id set as this map's own
			// ObjectTypeId above.
			map.Collection(TaskDelegate.DelegatesProperty, CardDefs.CardTask.Delegates.ID);
		}
	}
}
