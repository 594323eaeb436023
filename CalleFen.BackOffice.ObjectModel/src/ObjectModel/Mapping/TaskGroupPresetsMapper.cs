/*
 * Maps TaskGroupPresets rows of the task group card's Presets section. Each row carries a long run
 * of scalar settings (dates, reminders, delegation permissions, reporting and routing) plus a
 * Delegates child collection. The ObjectMap is filled once by the static constructor and shared
 * through GetObjectMap, and CreateObject builds each preset from the initialization data.
 */
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;


namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	using Cards = CalleFen.BackOffice.CardLib.CardDefs;

	internal sealed class TaskGroupPresetsMapper : BaseCardSectionRowMapper<TaskGroupPresets>
	{
		private static ObjectMap map;

		static TaskGroupPresetsMapper()
		{
			InitializeObjectMap();
		}

		public TaskGroupPresetsMapper(ObjectContext context)
			: base(context)
		{
		}

		protected override ObjectMap GetObjectMap()
		{
			return map;
		}

		protected override TaskGroupPresets CreateObject(ObjectInitializationData data)
		{
			return new TaskGroupPresets(data);
		}

		private static void InitializeObjectMap()
		{
			map = new ObjectMap();
			map.ObjectTypeId = Cards.CardTaskGroup.Presets.ID;

			// Each column name equals the property name without its Property suffix; for example,
			// StartDateProperty maps to StartDate and RoutingTypeProperty to RoutingType.
			map.Field(TaskGroupPresets.StartDateProperty, "StartDate");
			map.Field(TaskGroupPresets.EndDateProperty, "EndDate");
			map.Field(TaskGroupPresets.DurationProperty, "Duration");
			map.Field(TaskGroupPresets.LaboriousnessProperty, "Laboriousness");
			map.Field(TaskGroupPresets.ReminderProperty, "Reminder");
			map.Field(TaskGroupPresets.ReminderDateProperty, "ReminderDate");
			map.Field(TaskGroupPresets.CommentsProperty, "Comments");
			map.Field(TaskGroupPresets.UseOwnSettingsProperty, "UseOwnSettings");
			map.Field(TaskGroupPresets.DelegateToDeputyProperty, "DelegateToDeputy");
			map.Field(TaskGroupPresets.AllowDelegateManualProperty, "AllowDelegateManual");
			map.Field(TaskGroupPresets.AllowDelegateToAnyEmployeeProperty, "AllowDelegateToAnyEmployee");
			map.Field(TaskGroupPresets.AllowDelegateToEmployeeFromListProperty, "AllowDelegateToEmployeeFromList");
			map.Field(TaskGroupPresets.RequestCommentAtTaskRejectionProperty, "RequestCommentAtTaskRejection");
			map.Field(TaskGroupPresets.UseBusinessCalendarProperty, "UseBusinessCalendar");
			map.Field(TaskGroupPresets.SeparateTasksProperty, "SeparateTasks");
			map.Field(TaskGroupPresets.ReportRequiredProperty, "ReportRequired");
			map.Field(TaskGroupPresets.ReportFileRequiredProperty, "ReportFileRequired");
			map.Field(TaskGroupPresets.RoutingTypeProperty, "RoutingType");

			// Delegates draws its items from the DelegationPresets section, the same type id that
			// TaskGroupPresetsDelegateMapper maps.
			map.Collection(TaskGroupPresets.DelegatesProperty, Cards.CardTaskGroup.DelegationPresets.ID);
		}
	}
}
