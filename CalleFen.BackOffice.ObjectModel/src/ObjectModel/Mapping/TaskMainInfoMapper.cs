/*
 * Maps the MainInfo row of a task card to a TaskMainInfo. It covers the task's name, content,
 * dates, postponement, effort, reminder, control and completion data, along with twelve references
 * and two performer collections. Unlike most mappers here, it keeps no static map: GetObjectMap
 * calls CreateObjectMap every time, so each call returns a newly built map with the same contents.
 * Task.MainInfoProperty uses the same MainInfo section id.
 */
using System;

using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.StorageServer;
using CalleFen.BackOffice.CardLib.CardDefs;
using CardDefs = CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
	internal sealed class TaskMainInfoMapper : BaseCardSectionRowMapper<TaskMainInfo>
	{
		public TaskMainInfoMapper(ObjectContext context)
			: base(context)
		{
		}
		
		/// <summary>
		/// Builds a fresh map on each call instead of returning a cached one, so edits to
		/// CreateObjectMap need no static state kept in step.
		/// </summary>
		protected override ObjectMap GetObjectMap()
		{
			return CreateObjectMap();
		}

		protected override TaskMainInfo CreateObject(ObjectInitializationData data)
		{
			return new TaskMainInfo(data);
		}
		
		private static ObjectMap CreateObjectMap()
		{
			// The object initializer sets only ObjectTypeId, and no ParentObjectId is given, as in
			// the other task section maps.
			ObjectMap objectMap = new ObjectMap
			{
				ObjectTypeId = CardDefs.CardTask.MainInfo.ID,
			};

			// Every stored name below, for fields and references alike, equals the property name
			// without its Property suffix.
			objectMap.Field(TaskMainInfo.NameProperty, "Name");
			objectMap.Field(TaskMainInfo.ContentProperty, "Content");
			objectMap.Field(TaskMainInfo.PriorityProperty, "Priority");
			// StartTaskDate, StartDate and EndDate are stored apart from the Actual and
			// BeforePostponement variants that follow, each on its own line.
			objectMap.Field(TaskMainInfo.StartTaskDateProperty, "StartTaskDate");
			objectMap.Field(TaskMainInfo.StartDateProperty, "StartDate");
			objectMap.Field(TaskMainInfo.EndDateProperty, "EndDate");
			objectMap.Field(TaskMainInfo.StartDateActualProperty, "StartDateActual");
			objectMap.Field(TaskMainInfo.EndDateActualProperty, "EndDateActual");
			objectMap.Field(TaskMainInfo.DurationActualProperty, "DurationActual");
			objectMap.Field(TaskMainInfo.StartDateBeforePostponementProperty, "StartDateBeforePostponement");
			objectMap.Field(TaskMainInfo.EndDateBeforePostponementProperty, "EndDateBeforePostponement");
			objectMap.Field(TaskMainInfo.PostponementCountProperty, "PostponementCount");
			objectMap.Field(TaskMainInfo.ExecutionStoppedProperty, "ExecutionStopped");
			objectMap.Field(TaskMainInfo.LaboriousnessProperty, "Laboriousness");
			objectMap.Field(TaskMainInfo.LaboriousnessActualProperty, "LaboriousnessActual");
			objectMap.Field(TaskMainInfo.ReminderProperty, "Reminder");
			objectMap.Field(TaskMainInfo.ReminderDateProperty, "ReminderDate");
			objectMap.Field(TaskMainInfo.ForManagerProperty, "ForManager");
			objectMap.Field(TaskMainInfo.OnControlProperty, "OnControl");
			objectMap.Field(TaskMainInfo.RequiresAcceptanceProperty, "RequiresAcceptance");
			objectMap.Field(TaskMainInfo.ControlDateProperty, "ControlDate");
			objectMap.Field(TaskMainInfo.PercentCompletedProperty, "PercentCompleted");
			objectMap.Field(TaskMainInfo.ReportProperty, "Report");
			objectMap.Field(TaskMainInfo.IsOverdueProperty, "IsOverdue");
			objectMap.Field(TaskMainInfo.OutlookTaskProperty, "OutlookTask");
			objectMap.Field(TaskMainInfo.CreateMessagesProperty, "CreateMessages");
			// The two responsible-task ids are mapped as plain fields, not through Reference.
			objectMap.Field(TaskMainInfo.ResponsibleTaskIdProperty, "ResponsibleTaskId");
			objectMap.Field(TaskMainInfo.ResponsibleTaskPerformerIdProperty, "ResponsibleTaskPerformerId");
			
			objectMap.Reference(TaskMainInfo.AuthorProperty, "Author");
			objectMap.Reference(TaskMainInfo.ParentTaskProperty, "ParentTask");
			objectMap.Reference(TaskMainInfo.DelegateProperty, "Delegate");
			objectMap.Reference(TaskMainInfo.CompletedUserProperty, "CompletedUser");
			objectMap.Reference(TaskMainInfo.RejectedUserProperty, "RejectedUser");
			objectMap.Reference(TaskMainInfo.ControllerProperty, "Controller");
			// ChildTaskList, ReferenceList and SignatureList are bound as single references, not
			// collections.
			objectMap.Reference(TaskMainInfo.ChildTaskListProperty, "ChildTaskList");
			objectMap.Reference(TaskMainInfo.ReferenceListProperty, "ReferenceList");
			objectMap.Reference(TaskMainInfo.SignatureListProperty, "SignatureList");
			objectMap.Reference(TaskMainInfo.CompletionResultProperty, "CompletionResult");
			objectMap.Reference(TaskMainInfo.CancelDelegationUserProperty, "CancelDelegationUser");
			objectMap.Reference(TaskMainInfo.WorkGroupProperty, "WorkGroup");
			
			// SelectedPerformers and Performers are separate sections, mapped row by row by
			// TaskSelectedPerformerMapper and TaskPerformerMapper.
			objectMap.Collection(TaskMainInfo.SelectedPerformersProperty, CardDefs.CardTask.SelectedPerformers.ID);
			objectMap.Collection(TaskMainInfo.PerformersProperty, CardDefs.CardTask.Performers.ID);
			
			return objectMap;
		}
	}
}
