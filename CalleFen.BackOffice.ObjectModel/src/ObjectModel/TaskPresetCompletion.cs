/*
 * Holds the completion settings row of a task preset. It records whether a report and a report
 * file are required, how the task completes automatically or depending on related tasks, whether
 * child tasks and child task groups are completed or recalled, and a list of completion options.
 * It is reached through TaskPreset.Completion, which creates it when none is stored. Each property
 * reads and writes its value through the base GetValue and SetValue using the descriptors below.
 */
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform.ObjectModel;
using System;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Процесс выполнения задачи. 
	/// </summary>
	public class TaskPresetCompletion : BaseCardSectionRow
	{
		/// <summary>
		/// Descriptors are registered with TaskPresetCompletion as owner. Each wrapper casts
		/// GetValue to the type given here, so the two must change together.
		/// </summary>
		public static readonly ObjectProperty ReportRequiredProperty = ObjectProperty.Register("ReportRequired", typeof(Boolean), typeof(TaskPresetCompletion));
		public static readonly ObjectProperty ReportFileRequiredProperty = ObjectProperty.Register("ReportFileRequired", typeof(Boolean), typeof(TaskPresetCompletion));
		public static readonly ObjectProperty AutoCompletionTypeProperty = ObjectProperty.Register("AutoCompletionType", typeof(TaskAutoCompletionType), typeof(TaskPresetCompletion));
		public static readonly ObjectProperty CompleteChildrenProperty = ObjectProperty.Register("CompleteChildren", typeof(Boolean), typeof(TaskPresetCompletion));
		/// <summary>
		/// Stored under the name CompleteChildrenTaskGroups but exposed as the CompleteTaskGroups
		/// property further down, so code that addresses the value by name must use the stored
		/// name.
		/// </summary>
		public static readonly ObjectProperty CompleteChildrenTaskGroupsProperty = ObjectProperty.Register("CompleteChildrenTaskGroups", typeof(Boolean), typeof(TaskPresetCompletion));
		public static readonly ObjectProperty DependingOnRelatedTasksCompletionTypeProperty = ObjectProperty.Register("DependingOnRelatedTasksCompletionType", typeof(TaskDependingCompletionType), typeof(TaskPresetCompletion));
		/// <summary>
		/// The only collection in this row; it has a getter only, so completion options are managed
		/// through the returned collection.
		/// </summary>
		public static readonly ObjectProperty CompletionOptionsProperty = ObjectProperty.Register("CompletionOptions", typeof(ObjectCollection<TaskCompletionOption>), typeof(TaskPresetCompletion));
		public static readonly ObjectProperty RecallChildrenModeProperty = ObjectProperty.Register("RecallChildrenMode", typeof(RecallChildrenMode), typeof(TaskPresetCompletion));
		public static readonly ObjectProperty RecallChildrenTaskGroupsModeProperty = ObjectProperty.Register("RecallChildrenTaskGroupsMode", typeof(RecallChildrenTaskGroupsMode), typeof(TaskPresetCompletion));

		/// <summary>
		/// Internal constructors; TaskPreset.Completion uses the parameterless one to add a default
		/// row when the collection is empty.
		/// </summary>
		internal TaskPresetCompletion() { }
		internal TaskPresetCompletion(ObjectInitializationData data) : base(data) { }

		public Boolean ReportRequired
		{
			get { return (Boolean)GetValue(ReportRequiredProperty); }
			set { SetValue(ReportRequiredProperty, value); }
		}

		public Boolean ReportFileRequired
		{
			get { return (Boolean)GetValue(ReportFileRequiredProperty); }
			set { SetValue(ReportFileRequiredProperty, value); }
		}

		public TaskAutoCompletionType AutoCompletionType
		{
			get { return (TaskAutoCompletionType)GetValue(AutoCompletionTypeProperty); }
			set { SetValue(AutoCompletionTypeProperty, value); }
		}

		public Boolean CompleteChildren
		{
			get { return (Boolean)GetValue(CompleteChildrenProperty); }
			set { SetValue(CompleteChildrenProperty, value); }
		}

		public RecallChildrenMode RecallChildrenMode
		{
			get { return (RecallChildrenMode)GetValue(RecallChildrenModeProperty); }
			set { SetValue(RecallChildrenModeProperty, value); }
		}

		public RecallChildrenTaskGroupsMode RecallChildrenTaskGroupsMode
		{
			get { return (RecallChildrenTaskGroupsMode)this.GetValue(RecallChildrenTaskGroupsModeProperty); }
			set { this.SetValue(RecallChildrenTaskGroupsModeProperty, value); }
		}

		public Boolean CompleteTaskGroups
		{
			get { return (Boolean)GetValue(CompleteChildrenTaskGroupsProperty); }
			set { SetValue(CompleteChildrenTaskGroupsProperty, value); }
		}

		public TaskDependingCompletionType DependingOnRelatedTasksCompletionType
		{
			get { return (TaskDependingCompletionType)GetValue(DependingOnRelatedTasksCompletionTypeProperty); }
			set { SetValue(DependingOnRelatedTasksCompletionTypeProperty, value); }
		}


		public ObjectCollection<TaskCompletionOption> CompletionOptions
		{
			get { return (ObjectCollection<TaskCompletionOption>)GetValue(CompletionOptionsProperty); }
		}
	}
}
