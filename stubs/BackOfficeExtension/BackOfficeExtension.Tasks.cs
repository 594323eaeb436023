// Part of the BackOffice extension stand-in (see BackOfficeExtension.cs): the tree of tasks and task groups,
// and the stop of a task's related tasks, over the sections of the task cards as the server reads them. The
// children of a task are the tasks and task groups of its child task list; those of a task group, of its task
// list. The answers are the documents that 006 reads (<TasksTreeInfo>, a serialized TaskStopExecutionInfo).
namespace CalleFen.Stubs.BackOfficeExtension
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using CalleFen.Platform.StorageServer;
	using CalleFen.Platform.StorageServer.Extensibility;

	public sealed partial class BackOfficeExtension
	{
		// The sections of CardDefs.CardTask, CardTaskGroup and CardTaskList, and the states of CardDefs.RefStates.
		private static readonly Guid TaskMainInfo = new Guid("20D21193-9F7F-4B62-8D69-272E78E1D6A8");
		private static readonly Guid TaskSystem = new Guid("CAC73A35-ABAF-4A57-A7A9-C2006F1C14BC");
		private static readonly Guid TaskPerformers = new Guid("80C8F976-1F0D-4B67-82D2-A59230ECADE7");
		private static readonly Guid TaskCurrentPerformers = new Guid("134EA363-F5A8-4B80-B302-B21C954CE983");
		private static readonly Guid TaskActualDelegates = new Guid("27322A99-5272-422A-9376-F3557589C6F5");
		private static readonly Guid TaskDelegates = new Guid("2BD2883D-0FBE-47F3-A24B-D5489466765A");
		private static readonly Guid TaskDelegatedTo = new Guid("D3A43C3F-5EBB-4802-BB6B-58CA2717EA2F");
		private static readonly Guid GroupMainInfo = new Guid("7A6593BB-0BDB-4082-B43B-8F26594EFF91");
		private static readonly Guid GroupSystem = new Guid("6A5AC0EA-077D-4C0A-A44A-A68C7C4AF490");
		private static readonly Guid ListTasks = new Guid("9BC6B0E9-A809-43F1-A27F-323A28D1B010");
		private static readonly Guid ListTaskGroups = new Guid("4AED5AEC-0ED8-4743-9C78-63D47128455E");
		private static readonly Guid StatesCard = new Guid("443F55F0-C8AB-4DD3-BCBD-5328C7C9D385");
		private static readonly Guid StatesStates = new Guid("521B4477-DD10-4F57-A453-09C70ADB7799");

		/// <summary>
		/// The trees of the root tasks and task groups (ids separated by ';'); with kinds, only the tasks of
		/// those kinds (and their subtrees).
		/// </summary>
		[ExtensionMethod]
		public string GetTasksTreeWithKindsFilter(string taskIds, string taskGroupIds, string taskKindIds)
		{
			Guid[] kinds = Ids(taskKindIds);
			XElement[] employees = Rows(Staff, StaffEmployees), states = Rows(StatesCard, StatesStates);
			return new XElement("TasksTreeInfo", Ids(taskIds).Select(id => Node(id, false, Guid.Empty, kinds, employees, states))
				.Concat(Ids(taskGroupIds).Select(id => Node(id, true, Guid.Empty, kinds, employees, states)))).ToString();
		}

		/// <summary>
		/// Stops the execution of the tasks below a task that still run (ExecutionStopped set in each one's
		/// main info through the server); a task that another user holds locked is left and reported, unless forced.
		/// </summary>
		[ExtensionMethod]
		public string StopExecutionRelatedTasks(Guid taskId, bool force)
		{
			StorageServer server = new StorageServer(Application);
			Guid session = SessionRequest.Current.Session.SessionID;
			XElement locked = new XElement("LockedTasks"), stopped = new XElement("CompletedTasks");
			XElement[] states = Rows(StatesCard, StatesStates);
			foreach (Guid task in Related(taskId))
			{
				XElement main = Rows(task, TaskMainInfo).Single();
				if ((bool?)main.Attribute("ExecutionStopped") == true || Completed(task, states))
					continue;
				LockStatusEnum status;
				string owner;
				server.LockGetInfo(session, task, out status, out owner);
				if (status == LockStatusEnum.LockedByOtherUser && !force)
				{
					locked.Add(new XElement("LockedTaskInfo", new XElement("TaskId", task), new XElement("TaskName", (string)main.Attribute("Name")), new XElement("LockedUser", owner)));
					continue;
				}
				main.SetAttributeValue("ExecutionStopped", "1");
				server.RowSetData(session, TaskMainInfo, Id(main), new XElement("Root", main).ToString());
				stopped.Add(new XElement("CompletedTaskInfo", new XElement("TaskId", task)));
			}
			return new XElement("TaskStopExecutionInfo", locked, stopped).ToString();
		}

		/// <summary>Whether a task no longer runs: its state is built on one that 006 counts as completed (completed or acceptance).</summary>
		private static bool Completed(Guid task, XElement[] states)
		{
			Guid state = GuidAttribute(Rows(task, TaskSystem).Single(), "State");
			Guid[] completed = { CalleFen.BackOffice.ObjectModel.Task.CompletedState.Id, CalleFen.BackOffice.ObjectModel.Task.AcceptanceState.Id };
			return states.Any(s => Id(s) == state && completed.Contains(GuidAttribute(s, "BuiltInState")));
		}

		/// <summary>The tasks below a task, through the task groups of its child task lists too.</summary>
		private static IEnumerable<Guid> Related(Guid taskId)
		{
			Guid list = GuidAttribute(Rows(taskId, TaskMainInfo).Single(), "ChildTaskList");
			IEnumerable<Guid> children = Children(list, ListTasks, "Task").Concat(Children(list, ListTaskGroups, "TaskGroup")
				.SelectMany(g => Children(GuidAttribute(Rows(g, GroupMainInfo).Single(), "TaskList"), ListTasks, "Task")));
			return children.SelectMany(child => new[] { child }.Concat(Related(child)));
		}

		private static XElement Node(Guid id, bool group, Guid parent, Guid[] kinds, XElement[] employees, XElement[] states)
		{
			XElement main = Rows(id, group ? GroupMainInfo : TaskMainInfo).Single(), system = Rows(id, group ? GroupSystem : TaskSystem).Single();
			Guid kind = GuidAttribute(system, "Kind"), state = GuidAttribute(system, "State");
			if (!group && kinds.Length > 0 && !kinds.Contains(kind))
				return null;
			Guid list = GuidAttribute(main, group ? "TaskList" : "ChildTaskList");
			XElement node = new XElement("TaskTreeInfo",
				new XAttribute("Id", id), new XAttribute("ParentTaskId", parent), new XAttribute("IsTaskGroup", group),
				new XAttribute("Name", (string)main.Attribute("Name") ?? String.Empty),
				new XAttribute("Author", employees.Where(e => Id(e) == GuidAttribute(main, "Author")).Select(e => (string)e.Attribute("DisplayString")).FirstOrDefault() ?? String.Empty),
				new XAttribute("KindId", kind), new XAttribute("StateId", state),
				new XAttribute("State", states.Where(s => Id(s) == state).Select(s => (string)s.Attribute("DefaultName")).FirstOrDefault() ?? String.Empty),
				main.Attributes().Where(a => new[] { "StartDate", "EndDate", "StartDateActual", "EndDateActual", "Priority", "OnControl", "ExecutionType" }.Contains(a.Name.LocalName)).Select(a => new XAttribute(a)),
				Children(list, ListTasks, "Task").Select(t => Node(t, false, id, kinds, employees, states)),
				Children(list, ListTaskGroups, "TaskGroup").Select(g => Node(g, true, id, kinds, employees, states)));
			if (!group)
			{
				node.Add(new XAttribute("PerformersDescription", Names(id, TaskPerformers)), new XAttribute("CurrentPerformersDescription", Names(id, TaskCurrentPerformers)),
					new XAttribute("ActualDelegatesDescription", Names(id, TaskActualDelegates)));
				XElement[] delegatedTo = Rows(id, TaskDelegatedTo);
				node.Add(Rows(id, TaskDelegates).Select(d => new XElement("Delegate",
					new XAttribute("Id", Id(d)), new XAttribute("DelegatedPerformer", (string)d.Attribute("EmployeeDisplayString") ?? String.Empty),
					new XAttribute("DelegateReason", (int?)d.Attribute("Reason") ?? 0), new XAttribute("NeedReturnFromDelegation", (bool?)d.Attribute("Return") ?? false),
					new XAttribute("ReturnedFromDelegation", (bool?)d.Attribute("Returned") ?? false), d.Attributes("Date").Select(a => new XAttribute("DelegationDate", a.Value)),
					delegatedTo.Where(t => GuidAttribute(t, "ParentRowID") == Id(d)).Select(t => new XElement("DelegatedTo",
						new XAttribute("Id", GuidAttribute(t, "Employee")), new XAttribute("DisplayName", (string)t.Attribute("EmployeeDisplayString") ?? String.Empty))))));
			}
			return node;
		}

		/// <summary>The cards that a task list names in a section (by the field that holds them); none without a list.</summary>
		private static IEnumerable<Guid> Children(Guid list, Guid section, string field)
		{
			return list == Guid.Empty ? new Guid[0] : Rows(list, section).Select(r => GuidAttribute(r, field)).Where(id => id != Guid.Empty).ToArray();
		}

		/// <summary>The display names of the employees of a task's section, separated by "; ".</summary>
		private static string Names(Guid task, Guid section)
		{
			return String.Join("; ", Rows(task, section).Select(r => (string)r.Attribute("EmployeeDisplayString")));
		}

		/// <summary>The ids of a list separated by ';' (none for an empty one).</summary>
		private static Guid[] Ids(string ids)
		{
			return (ids ?? String.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(id => new Guid(id)).ToArray();
		}
	}
}
