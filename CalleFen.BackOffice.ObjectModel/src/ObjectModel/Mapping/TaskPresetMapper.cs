/*
 * Maps the Presets row of a task card, the target of Task.PresetsProperty, to a TaskPreset. Seven
 * plain flags cover initialization, delegation options, rejection comments and business-calendar
 * use. Ten collections bind the preset sub-sections by their CardTask section ids. Three of those,
 * DelegationPresets, ChildCopyFieldsPresets and CompletionPresets, are the sections whose rows the
 * preset delegate, child copy field and completion mappers handle. The map is built once and
 * shared.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	/// <summary>
	/// Sealed and internal like TaskMainInfoMapper, but unlike it, this mapper keeps a static map.
	/// </summary>
	internal sealed class TaskPresetMapper : BaseCardSectionRowMapper<TaskPreset>
	{
		private static ObjectMap map;

		static TaskPresetMapper()
		{
			InitializeObjectMap();
		}

		public TaskPresetMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskPreset CreateObject(ObjectInitializationData data)
		{
			return new TaskPreset(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();

			map.ObjectTypeId = CardDefs.CardTask.Presets.ID;

			// Each flag's stored name equals its property name without the Property suffix.
			map.Field(TaskPreset.InitializedProperty, "Initialized");
			map.Field(TaskPreset.DelegateToDeputyProperty, "DelegateToDeputy");
			map.Field(TaskPreset.AllowDelegateManualProperty, "AllowDelegateManual");
			map.Field(TaskPreset.AllowDelegateToAnyEmployeeProperty, "AllowDelegateToAnyEmployee");
			map.Field(TaskPreset.AllowDelegateToEmployeeFromListProperty, "AllowDelegateToEmployeeFromList");
			map.Field(TaskPreset.RequestCommentAtTaskRejectionProperty, "RequestCommentAtTaskRejection");
			map.Field(TaskPreset.UseBusinessCalendarProperty, "UseBusinessCalendar");
			
			map.Collection(TaskPreset.DelegatesProperty, CardDefs.CardTask.DelegationPresets.ID);
			map.Collection(TaskPreset.ChildCopyFieldsProperty, CardDefs.CardTask.ChildCopyFieldsPresets.ID);
			map.Collection(TaskPreset.CompletionProperty, CardDefs.CardTask.CompletionPresets.ID);
			map.Collection(TaskPreset.ChildKindProperty, CardDefs.CardTask.ChildKindPresets.ID);
			map.Collection(TaskPreset.GroupChildKindProperty, CardDefs.CardTask.GroupChildKindPresets.ID);
			map.Collection(TaskPreset.MainLinkTypesProperty, CardDefs.CardTask.MainLinkTypePresets.ID);
			map.Collection(TaskPreset.AttachmentLinkTypesProperty, CardDefs.CardTask.AttachmentLinkTypePresets.ID);
			map.Collection(TaskPreset.ReportLinkTypesProperty, CardDefs.CardTask.ReportLinkTypePresets.ID);
			map.Collection(TaskPreset.RoutingProperty, CardDefs.CardTask.RoutingPresets.ID);
			// TaskRouting fills TaskRoutingProperty and is distinct from RoutingPresets above,
			// which fills RoutingProperty.
			map.Collection(TaskPreset.TaskRoutingProperty, CardDefs.CardTask.TaskRouting.ID);
		}
	}
}
