/*
 * Copies a task kind's settings onto the task's preset in one pass. MapSettings checks both
 * arguments, then runs one mapper per settings area and marks the preset initialized at the end.
 * Most collection mappers clear the preset's list before refilling it, so a repeated call replaces
 * those lists. The delegation mapper only appends to Delegates. The two child-kind mappers recurse
 * to copy nested kind trees.
 */
using CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting;
using CalleFen.Platform;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities
{
	internal static class TaskSettingsMap
	{
		public static void MapSettings(Task task, TaskSetting taskSetting)
		{
			if (task == null)
				throw Error.ArgumentNull("task");

			if (taskSetting == null)
				throw Error.ArgumentNull("taskSetting");

			MapReference(task, taskSetting);
			MapRejection(task, taskSetting);
			MapDelegation(task, taskSetting); 
			MapCompletion(task, taskSetting);
			MapCopy(task, taskSetting);
			MapChildTaskType(task, taskSetting);
			MapChildTaskGroupType(task, taskSetting);
			MapRouting(task, taskSetting);
			MapTaskRouting(task, taskSetting);
			MapBusinessCalendar(task, taskSetting);
			
			// Set only after every mapper has finished, so an exception in any mapper leaves the
			// flag as it was.
			task.Preset.Initialized = true;
		}

		/// <summary>
		/// Clears the three link-type lists, then copies LinkType and CopyLink from each setting in
		/// order.
		/// </summary>
		private static void MapReference(Task task, TaskSetting taskSetting)
		{
			task.Preset.MainLinkTypes.Clear();
			task.Preset.AttachmentLinkTypes.Clear();
			task.Preset.ReportLinkTypes.Clear();

			foreach (TaskReferenceLinkTypeSetting setting in taskSetting.Reference.MainDocumentLinkTypes)
				task.Preset.MainLinkTypes.Add(new TaskPresetMainLinkType { LinkType = setting.LinkType, CopyLink = setting.CopyLink });

			foreach (TaskReferenceLinkTypeSetting setting in taskSetting.Reference.AttachmentLinkTypes)
				task.Preset.AttachmentLinkTypes.Add(new TaskPresetAttachmentLinkType { LinkType = setting.LinkType, CopyLink = setting.CopyLink });

			foreach (TaskReferenceLinkTypeSetting setting in taskSetting.Reference.ReportLinkTypes)
				task.Preset.ReportLinkTypes.Add(new TaskPresetReportLinkType { LinkType = setting.LinkType, CopyLink = setting.CopyLink });
		}

		private static void MapRejection(Task task, TaskSetting taskSetting)
		{
			task.Preset.RequestCommentAtTaskRejection = taskSetting.Rejection.RequestCommentAtTaskRejection;
		}

		/// <summary>
		/// Copies the four delegation flags, then appends one delegate per entry with a single
		/// member set. Entries are added as employees, groups, units, roles, then search words.
		/// Delegates is not cleared, so existing entries stay.
		/// </summary>
		private static void MapDelegation(Task task, TaskSetting taskSetting)
		{
			task.Preset.DelegateToDeputy = taskSetting.Delegation.DelegateToDeputy;
			task.Preset.AllowDelegateManual = taskSetting.Delegation.AllowDelegateManual;
			task.Preset.AllowDelegateToAnyEmployee = taskSetting.Delegation.AllowDelegateToAnyEmployee;
			task.Preset.AllowDelegateToEmployeeFromList = taskSetting.Delegation.AllowDelegateToEmployeeFromList;

			foreach (TaskStaffEmployeeSetting setting in taskSetting.Delegation.StaffEmployees)
			{
				TaskPresetDelegate presetDelegate = new TaskPresetDelegate
				{
					Employee = setting.Employee
				};

				task.Preset.Delegates.Add(presetDelegate);
			}

			foreach (TaskStaffGroupSetting setting in taskSetting.Delegation.StaffGroups)
			{
				TaskPresetDelegate presetDelegate = new TaskPresetDelegate
				{
					Group = setting.StaffGroup
				};

				task.Preset.Delegates.Add(presetDelegate);
			}

			foreach (TaskStaffUnitSetting setting in taskSetting.Delegation.StaffUnits)
			{
				TaskPresetDelegate presetDelegate = new TaskPresetDelegate
				{
					Unit = setting.Unit
				};

				task.Preset.Delegates.Add(presetDelegate);
			}

			foreach (TaskStaffRoleSetting setting in taskSetting.Delegation.StaffRoles)
			{
				TaskPresetDelegate presetDelegate = new TaskPresetDelegate
				{
					Role = setting.Role
				};

				task.Preset.Delegates.Add(presetDelegate);
			}

			foreach (TaskSearchWordSetting setting in taskSetting.Delegation.SearchWords)
			{
				TaskPresetDelegate presetDelegate = new TaskPresetDelegate
				{
					SearchWord = setting.SearchWordId
				};

				task.Preset.Delegates.Add(presetDelegate);
			}
		}

		/// <summary>
		/// Values come from three sub-settings: the main completion setting, auto-completion, and
		/// completion that depends on related tasks.
		/// </summary>
		private static void MapCompletion(Task task, TaskSetting taskSetting)
		{
			task.Preset.Completion.ReportRequired = taskSetting.Completion.TaskCompletionMainSetting.ReportRequired;
			task.Preset.Completion.ReportFileRequired = taskSetting.Completion.TaskCompletionMainSetting.ReportFileRequired;
			task.Preset.Completion.AutoCompletionType = taskSetting.Completion.TaskAutoCompletionSetting.AutoCompletionType;
			task.Preset.Completion.CompleteChildren = taskSetting.Completion.TaskAutoCompletionSetting.CompleteChildrenAtTaskCompletion;
			task.Preset.Completion.CompleteTaskGroups = taskSetting.Completion.TaskAutoCompletionSetting.CompleteChildrenTaskGroups;
			task.Preset.Completion.DependingOnRelatedTasksCompletionType = taskSetting.Completion.TaskDependingOnRelatedTasksCompletionSetting.DependingCompletionType;
			task.Preset.Completion.RecallChildrenMode = taskSetting.Completion.TaskAutoCompletionSetting.RecallChildrenMode;
			task.Preset.Completion.RecallChildrenTaskGroupsMode = taskSetting.Completion.TaskAutoCompletionSetting.RecallChildrenTaskGroupsMode;
		}

		/// <summary>
		/// Rebuilds the child copy field list, copying path, id, alias and names of each field
		/// unchanged.
		/// </summary>
		private static void MapCopy(Task task, TaskSetting taskSetting)
		{
			task.Preset.ChildCopyFields.Clear();
			foreach (CardFieldSetting fieldSetting in taskSetting.ChildCopy.CopyFields)
			{
				task.Preset.ChildCopyFields.Add(new TaskPresetChildCopyField
				{
					SectionPath = fieldSetting.SectionPath,
					FieldId = fieldSetting.FieldId,
					FieldAlias = fieldSetting.FieldAlias,
					SectionName = fieldSetting.SectionName,
					FieldName = fieldSetting.FieldName
				});
			}
		}

		/// <summary>
		/// Sets the kind type, then rebuilds the whole child-kind tree from an empty list.
		/// </summary>
		private static void MapChildTaskType(Task task, TaskSetting taskSetting)
		{
			task.Preset.ChildKind.ChildTaskKindType = taskSetting.ChildKind.KindType;
			task.Preset.ChildKind.ChildKindSettings.Clear();

			MapChildKindSettings(task.Preset.ChildKind.ChildKindSettings, taskSetting.ChildKind.Kinds);
		}

		/// <summary>
		/// Depth-first copy: each node is added to its parent's list before its own children are
		/// copied into its KindSettings. Recursion is as deep as the nesting of kinds.
		/// </summary>
		private static void MapChildKindSettings(ObjectCollection<TaskPresetChildKindSetting> childKindSettings, ContextualPropertyObjectCollection<TaskChildKindSetting> kinds)
		{
			foreach (TaskChildKindSetting setting in kinds)
			{
				TaskPresetChildKindSetting presetChildKindSetting = new TaskPresetChildKindSetting()
				{
					Creatable = setting.Creatable,
					Kind = setting.Kind
				};
				
				childKindSettings.Add(presetChildKindSetting);

				MapChildKindSettings(presetChildKindSetting.KindSettings, setting.Kinds);
			}
		}

		private static void MapChildTaskGroupType(Task task, TaskSetting taskSetting)
		{
			task.Preset.GroupChildKind.ChildTaskGroupKindType = taskSetting.GroupChildKind.KindType;
			task.Preset.GroupChildKind.ChildKindSettings.Clear();

			MapGroupChildKindSettings(task.Preset.GroupChildKind.ChildKindSettings, taskSetting.GroupChildKind.Kinds);
		}

		/// <summary>
		/// Same depth-first copy as for task kinds, applied to the group child-kind tree.
		/// </summary>
		private static void MapGroupChildKindSettings(ObjectCollection<TaskPresetGroupChildKindSetting> groupChildKindSettings, ContextualPropertyObjectCollection<TaskGroupChildKindSetting> kinds)
		{
			foreach (TaskGroupChildKindSetting setting in kinds)
			{
				TaskPresetGroupChildKindSetting presetGroupChildKindSetting = new TaskPresetGroupChildKindSetting
				{
					Creatable = setting.Creatable,
					Kind = setting.Kind
				};

				groupChildKindSettings.Add(presetGroupChildKindSetting);

				MapGroupChildKindSettings(presetGroupChildKindSetting.KindSettings, setting.Kinds);
			}
		}

		private static void MapRouting(Task task, TaskSetting taskSetting)
		{
			task.Preset.Routing.RoutingType = taskSetting.Routing.RoutingType;
		}

		/// <summary>
		/// Copies the message XSLT, the attachment size limit and the linked-document flag used for
		/// routed messages.
		/// </summary>
		private static void MapTaskRouting(Task task, TaskSetting taskSetting)
		{
			task.Preset.TaskRouting.MessageXslt = taskSetting.TaskRoutingTaskKindSettings.MessageXslt;
			task.Preset.TaskRouting.MailAttachmentsMaxSize = taskSetting.TaskRoutingTaskKindSettings.MailAttachmentsMaxSize;
			task.Preset.TaskRouting.ShowLinkedDocumentInMessage = taskSetting.TaskRoutingTaskKindSettings.ShowLinkedDocumentInMessage;
		}

		private static void MapBusinessCalendar(Task task, TaskSetting taskSetting)
		{
			task.Preset.UseBusinessCalendar = taskSetting.UseBusinessCalendar;
		}
	}
}
