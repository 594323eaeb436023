/*
 * Maps rows of a task's CompletionPresets section, the target of TaskPreset.CompletionProperty, to
 * TaskPresetCompletion objects. Eight plain fields cover report requirements, automatic completion
 * and how child tasks and task groups are completed or recalled. One collection holds completion
 * options. The static constructor builds the shared map once.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	public class TaskPresetCompletionMapper : BaseCardSectionRowMapper<TaskPresetCompletion>
	{
		private static ObjectMap map;

		static TaskPresetCompletionMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetCompletionMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPresetCompletion CreateObject(ObjectInitializationData data)
		{
			return new TaskPresetCompletion(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.CompletionPresets.ID;

			map.Field(TaskPresetCompletion.ReportRequiredProperty, "ReportRequired");
			map.Field(TaskPresetCompletion.ReportFileRequiredProperty, "ReportFileRequired");
			map.Field(TaskPresetCompletion.AutoCompletionTypeProperty, "AutoCompletionType");
			map.Field(TaskPresetCompletion.CompleteChildrenProperty, "CompleteChildren");
			map.Field(TaskPresetCompletion.DependingOnRelatedTasksCompletionTypeProperty, "DependingOnRelatedTasksCompletionType");
			// CompleteChildrenTaskGroups and RecallChildrenTaskGroupsMode run parallel to
			// CompleteChildren and RecallChildrenMode, each stored in its own field.
			map.Field(TaskPresetCompletion.CompleteChildrenTaskGroupsProperty, "CompleteChildrenTaskGroups");
			map.Field(TaskPresetCompletion.RecallChildrenModeProperty, "RecallChildrenMode");
			map.Field(TaskPresetCompletion.RecallChildrenTaskGroupsModeProperty, "RecallChildrenTaskGroupsMode");

			// CompletionOptions is a section id directly under CardTask, not one nested under
			// CompletionPresets.
			map.Collection(TaskPresetCompletion.CompletionOptionsProperty, CardDefs.CardTask.CompletionOptions.ID);
		}
	}
}
