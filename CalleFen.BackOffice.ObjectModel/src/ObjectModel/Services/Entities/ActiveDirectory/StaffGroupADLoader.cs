/*
 * Synchronizes a tree of staff groups with Active Directory groups by account name. StartTransfer
 * clears the shared queue and flag dictionary, then TransferGroups processes the given groups.
 * When child sync is on, it drains a breadth-first queue of tasks that visit each group's staff
 * children and AD subgroups, updating names, comments and memberships. Groups that are synced or
 * opted out record flags that spread to their ancestors, and CleanUpGroups later deletes the
 * groups left without any flag. Each unit of work commits on success or rolls back on failure, and
 * messages and cancellation go through the long-process manager.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.DirectoryServices;
	using System.DirectoryServices.ActiveDirectory;

	using CalleFen.BackOffice.CardLib.CardDefs;
	using CalleFen.BackOffice.Localization;
	using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;
	using CalleFen.Platform.ObjectModel;

	internal sealed class StaffGroupADLoader
	{
		private readonly ObjectContext context;
		private readonly IADSynchronizationSettings settings;
		/// <summary>
		/// Breadth-first work list of groups whose children still need syncing; the transfer
		/// methods fill it and TransferGroups drains it.
		/// </summary>
		private readonly Queue<GroupSyncChildsTask> tasks;
		/// <summary>
		/// Sync flags per group, keyed by object reference id. They are written during transfer and
		/// read by the skip checks and by CleanUpGroups.
		/// </summary>
		private readonly Dictionary<Guid, GroupState> states;
		/// <summary>
		/// Set by StartTransfer; Canceling and LogMessage dereference it, so it must be assigned
		/// before any other work.
		/// </summary>
		private ILongProcessManager syncManager;

		public StaffGroupADLoader(ObjectContext context, IADSynchronizationSettings settings)
		{
			this.context = context;
			this.settings = settings;
			states = new Dictionary<Guid, GroupState>();
			tasks = new Queue<GroupSyncChildsTask>();
		}

		private IStaffService StaffService
		{
			get { return context.GetService<IStaffService>(); }
		}

		private Staff Staff
		{
			get { return context.GetObject<Staff>(RefStaff.ID); }
		}

		public void StartTransfer(IEnumerable<StaffGroup> staffGroups, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;

			// Clears the queue and flags so a rerun does not skip groups flagged by an earlier
			// run.
			tasks.Clear();
			states.Clear();

			// Ищем в АД и обрабатываем группы
			TransferGroups(staffGroups);

			// Cleanup runs after all transfers because it relies on the states they recorded; a
			// cancelled run leaves groups unmarked, so cleanup is skipped then.
			if (settings.DeleteItems && !Canceling())
			{
				CleanUpGroups(staffGroups);
			}
		}

		private void CleanUpGroups(IEnumerable<StaffGroup> groups)
		{
			try
			{
				var groupsForDelete = new List<StaffGroup>();
				foreach (var group in groups)
				{
					// A group with none of these flags was neither synced nor opted out and has no
					// such descendant, so it is deleted. Kept groups are checked recursively only
					// when children are synced.
					if (!CheckState(group, GroupState.Transferred) &&
						!CheckState(group, GroupState.ChildTransferred) &&
						!CheckState(group, GroupState.NotSynchronized) &&
						!CheckState(group, GroupState.ChildNotSynchronized))
					{
						groupsForDelete.Add(group);
					}
					else if (settings.SynchronizeChildren)
					{
						CleanUpGroups(group.Groups);
					}
				}

				// Deletes only after the loop, so the collection is not changed while it is being
				// enumerated.
				foreach (var group in groupsForDelete)
				{
					DeleteGroup(group);
				}
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Each deletion commits on its own; a failure rolls back only that deletion, and cleanup
		/// goes on.
		/// </summary>
		private void DeleteGroup(StaffGroup group)
		{
			try
			{
				StaffService.DeleteGroup(group);
				LogMessage(string.Format(Resources.StaffDictionary_SyncGroupDeleted, group.Name));
				context.AcceptChanges();
			}
			catch (Exception e)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncGroupDeletingError, group.Name, e.Message));
			}
		}

		/// <summary>
		/// Each task first visits the staff group's existing children and then the AD group's
		/// subgroups. Both steps enqueue further tasks, so the loop walks down the tree level by
		/// level until the queue empties or the run is cancelled.
		/// </summary>
		private void TransferGroups(IEnumerable<StaffGroup> staffGroups)
		{
			try
			{
				TransferExistingGroups(staffGroups);

				if (settings.SynchronizeChildren)
				{
					while (tasks.Count > 0 && !Canceling())
					{
						var task = tasks.Dequeue();

						if (task.Group.Groups.Count > 0)
							TransferExistingGroups(task.Group.Groups);

						if (settings.SynchronizeNewMoved && task.AdGroup != null && task.AdGroup.Groups.Any())
						{
							TransferNewOrMovedGroups(task.AdGroup, task.Group);
						}
					}
				}
			}
			catch (Exception e)
			{
				LogMessage(e.Message);
			}
		}

		private void TransferExistingGroups(IEnumerable<StaffGroup> staffGroups)
		{
			try
			{
				// ToList iterates a snapshot, so groups added or moved during loading do not
				// disturb the loop.
				foreach (var staffGroup in staffGroups.ToList())
				{
					if (Canceling())
						break;

					var task = TransferExistingGroup(staffGroup);
					if (task != null && settings.SynchronizeChildren)
					{
						tasks.Enqueue(task);
					}
				}
			}
			catch (Exception e)
			{
				LogMessage(e.Message);
			}
		}

		/// <summary>
		/// An already transferred group returns null, so it is never queued twice. Otherwise a task
		/// is returned even when no AD group was found; AdGroup is then null, and only the existing
		/// children are visited later.
		/// </summary>
		private GroupSyncChildsTask TransferExistingGroup(StaffGroup staffGroup)
		{
			try
			{
				if (CheckState(staffGroup, GroupState.Transferred))
				{
					return null;
				}

				ADGroup adGroup = null;
				if (!staffGroup.ADsNotSynchronize)
				{
					adGroup = GetGroupDirectoryEntry(staffGroup.AccountName);
				}

				if (adGroup != null)
				{	
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringExistingGroup, staffGroup.Name, adGroup.Path));
					// Marked before loading, so the flag stays even if loading throws and is
					// rolled back, and cleanup keeps the group.
					MarkAsTransferred(staffGroup);
					LoadGroup(adGroup, staffGroup);
					context.AcceptChanges();
				}
				else if (staffGroup.ADsNotSynchronize || string.IsNullOrEmpty(staffGroup.AccountName))
				{
					// Opted-out groups and groups without an account are flagged, so they and
					// their ancestors survive cleanup. A group whose AD group cannot be found gets
					// no flag.
					MarkAsNotSynchronized(staffGroup);
				}
				else
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADGroup, staffGroup.Name));
				}

				return new GroupSyncChildsTask(staffGroup, adGroup);
			}
			catch (Exception e)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringExistingGroupError, staffGroup.Name, e.Message));
			}

			return null;
		}

		private void TransferNewOrMovedGroups(ADGroup parentAdGroup, StaffGroup parentGroup)
		{
			try
			{
				foreach (var adGroup in parentAdGroup.Groups)
				{
					if (Canceling())
						break;

					var task = TransferNewOrMovedGroup(adGroup, parentGroup);
					if (task != null && settings.SynchronizeChildren)
					{
						tasks.Enqueue(task);
					}
				}
			}
			catch (Exception e)
			{
				LogMessage(e.Message);
			}
		}

		/// <summary>
		/// Looks for the staff group by account name anywhere in the tree and moves it under
		/// parentGroup when its parent differs, which includes a root-level group. Failing that, it
		/// looks by name among parentGroup's children. Failing both, it adds a new group with the
		/// account name. Groups that are already transferred or opted out are skipped with null.
		/// </summary>
		private GroupSyncChildsTask TransferNewOrMovedGroup(ADGroup adGroup, StaffGroup parentGroup)
		{
			try
			{
				var staffGroup = StaffService.FindGroupByAccountName(adGroup.AccountName);

				bool moved = false, added = false;

				if (staffGroup != null)
				{
					if (CheckState(staffGroup, GroupState.Transferred)
						|| staffGroup.ADsNotSynchronize)
						return null;

					if (staffGroup.ParentGroup == null || staffGroup.ParentGroup != parentGroup)
					{
						StaffService.MoveGroup(staffGroup, parentGroup);
						moved = true;
					}
				}

				if (staffGroup == null)
					staffGroup = StaffService.FindGroupByName(parentGroup, adGroup.Name);

				if (staffGroup != null)
				{
					if (CheckState(staffGroup, GroupState.Transferred)
						|| staffGroup.ADsNotSynchronize)
						return null;
				}

				if (staffGroup == null)
				{
					staffGroup = new StaffGroup {AccountName = adGroup.AccountName};
					parentGroup.AddGroup(staffGroup);
					added = true;
				}

				if (added)
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringNewGroup, adGroup.Name, parentGroup.Name));
				}
				else if (moved)
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringMovedGroup, staffGroup.Name, parentGroup.Name));
				}
				else
				{
					LogMessage("Transferring existing group '" + staffGroup.Name + "' (bug?)");
				}

				// Mark, load and commit form one step, and the returned task queues this group's
				// own children.
				MarkAsTransferred(staffGroup);
				LoadGroup(adGroup, staffGroup);
				context.AcceptChanges();

				return new GroupSyncChildsTask(staffGroup, adGroup);
			}
			catch (Exception e)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringNewOrMovedGroupError, adGroup.Name, e.Message));
			}

			return null;
		}

		/// <summary>
		/// Only links employees that already exist, found by account name; none are created. Locked
		/// accounts are skipped unless LoadDisabled is set, and each addition commits on its own.
		/// </summary>
		private void TransferEmployee(ADUser adUser, StaffGroup staffGroup)
		{
			try
			{
				if (adUser.IsLocked && !settings.LoadDisabled)
					return;

				var accountName = adUser.AccountName;
				var employee = StaffService.FindEmpoyeeByAccountName(accountName);

				if (employee != null)
				{
					if (employee.ADsNotSynchronize)
						return;

					LogMessage(string.Format(Resources.StaffDictionary_SyncAddingEmployeeToGroup, employee.FullName, staffGroup.Name));
					StaffService.AddEmployeeToGroup(staffGroup, employee);

					context.AcceptChanges();
				}
				else
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADEmployee, accountName));
				}
			}
			catch (Exception e)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncAddingEmployeeToGroupError, adUser.Name,
					staffGroup.Name, e.Message));
			}
		}

		/// <summary>
		/// Copies the AD name and description before employees are processed; the caller commits.
		/// </summary>
		private void LoadGroup(ADGroup adGroup, StaffGroup staffGroup)
		{
			staffGroup.Name = adGroup.Name;
			staffGroup.Comments = adGroup.Description;

			// Анализируем сотрудников в группе
			TransferEmployees(adGroup, staffGroup);
		}

		private void TransferEmployees(ADGroup adGroup, StaffGroup staffGroup)
		{
			try
			{
				// Additions depend on SynchronizeNewMoved and removals on DeleteItems, so either
				// can run alone.
				if (settings.SynchronizeNewMoved)
				{
					foreach (var adUser in adGroup.Users)
					{
						TransferEmployee(adUser, staffGroup);
					}
				}

				if (settings.DeleteItems)
				{
					DeleteGroupEmployees(adGroup, staffGroup);
				}
			}
			catch (Exception e)
			{
				LogMessage(e.Message);
			}
		}

		private void DeleteGroupEmployees(ADGroup adGroup, StaffGroup staffGroup)
		{
			try
			{
				var accountNames = new HashSet<string>(adGroup.Users.Select(adUser => adUser.AccountName), StringComparer.OrdinalIgnoreCase);							

				var staffEmployeesForDelete = new List<StaffEmployee>();
				foreach (var employee in staffGroup.Employees)
				{
					// Employees with no account, or opted out, are never removed.
					if (!employee.ADsNotSynchronize && !string.IsNullOrEmpty(employee.AccountName) &&
						!accountNames.Contains(employee.AccountName))
					{
						staffEmployeesForDelete.Add(employee);
					}
				}

				// Removals are collected first so Employees is not changed during enumeration.
				// They commit together, and one failure rolls back the whole batch.
				foreach (var employee in staffEmployeesForDelete)
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncRemovingEmployeeFromGroup, employee.FullName, staffGroup.Name));
					StaffService.RemoveGroupEmployee(staffGroup, employee);
				}

				context.AcceptChanges();
			}
			catch (Exception e)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncRemovingEmployeesFromGroupError, staffGroup.Name, e.Message));
			}
		}

		private bool Canceling()
		{
			return syncManager.Canceling();
		}

		private void AcceptChanges()
		{
			try
			{
				context.AcceptChanges();
			}
			catch (Exception e)
			{
				LogMessage(e.Message);
			}
		}

		/// <summary>
		/// Accepts the AD group only if the parent group's AD group lists it among its subgroups,
		/// compared by distinguished name case-insensitively; a root group skips this check.
		/// </summary>
		private ADGroup GetGroupDirectoryEntryCheckingParent(StaffGroup group)
		{
			var adGroup = GetGroupDirectoryEntry(group.AccountName);
			if (adGroup == null)
				return null;

			if (group.ParentGroup != null)
			{
				var parentAdGroup = GetGroupDirectoryEntry(group.ParentGroup.AccountName);
				if (parentAdGroup == null)
					return null;

				if (parentAdGroup.Groups.All(gr => !string.Equals(gr.DistinguishedName, adGroup.DistinguishedName, StringComparison.OrdinalIgnoreCase)))
				{
					return null;
				}
			}

			return adGroup;
		}

		/// <summary>
		/// Resolves a "DOMAIN\name" account to an ADGroup. A bad format or an unreachable domain is
		/// logged, while a group that is not found returns null silently and the caller logs it.
		/// </summary>
		private ADGroup GetGroupDirectoryEntry(string accountName)
		{
			if (string.IsNullOrEmpty(accountName))
				return null;

			var domain = GetDomainName(accountName);
			if (string.IsNullOrEmpty(domain))
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncIncorrectGroupAccount, accountName));
				return null;
			}

			var deDomain = FriendlyDomainToLdapDomain(domain);
			if (deDomain == null)
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindDomain, domain));
				return null;
			}

			var groupEntry = FindGroupDirectoryEntry(accountName, deDomain);

			if (groupEntry == null)
				return null;

			return new ADGroup(groupEntry);
		}

		private static DirectoryEntry FindGroupDirectoryEntry(string accountName, DirectoryEntry domainEntry)
		{
			var groupAccountName = GetAccountNameWithoutDomain(accountName);

			// Ищем группу по имени
			var ss = new DirectorySearcher(domainEntry,
				string.Format("(&(objectClass=group)(sAMAccountName={0}))", StaffADSearcher.EscapeLdapFilterValue(groupAccountName)));
			SearchResult sRes = ss.FindOne();
			if (sRes == null)
				return null;

			DirectoryEntry de = sRes.GetDirectoryEntry();
			if (de == null)
				return null;

			return new DirectoryEntry("LDAP://" + de.Properties["distinguishedName"].Value);
		}
		
		private static string GetAccountNameWithoutDomain(string accountName)
		{
			string res = accountName;

			var ind = accountName.LastIndexOf("\\");
			if (ind >= 0 && accountName.Length > ind + 1)
				res = accountName.Substring(ind + 1);

			return res;
		}

		private static string GetDomainName(string accountName)
		{
			var domain = string.Empty;
			var ind = accountName.IndexOf("\\");
			if (ind > 0)
				domain = accountName.Substring(0, ind);

			return domain;
		}

		private DirectoryEntry FriendlyDomainToLdapDomain(string friendlyDomainName)
		{
			if (string.IsNullOrEmpty(friendlyDomainName))
				return null;

			try
			{
				var domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, friendlyDomainName));
				if (domain == null)
					return null;

				return new DirectoryEntry("LDAP://" + domain.Name);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sets Transferred on the group and ChildTransferred on every ancestor, so cleanup keeps
		/// each ancestor of a synced group.
		/// </summary>
		private void MarkAsTransferred(StaffGroup group)
		{
			AddState(group, GroupState.Transferred);
			var parent = group.ParentGroup;
			while (parent != null)
			{
				AddState(parent, GroupState.ChildTransferred);
				parent = parent.ParentGroup;
			}
		}

		/// <summary>
		/// Spreads opted-out status to the ancestors in the same way, so they also survive cleanup.
		/// </summary>
		private void MarkAsNotSynchronized(StaffGroup group)
		{
			AddState(group, GroupState.NotSynchronized);
			var parent = group.ParentGroup;
			while (parent != null)
			{
				AddState(parent, GroupState.ChildNotSynchronized);
				parent = parent.ParentGroup;
			}
		}

		/// <summary>
		/// ORs the flag in; keying by reference id lets separate instances of the same group share
		/// state.
		/// </summary>
		private void AddState(StaffGroup group, GroupState state)
		{
			var id = context.GetObjectRef<StaffGroup>(group).Id;

			if (states.ContainsKey(id))
				states[id] |= state;
			else
				states.Add(id, state);
		}

		/// <summary>
		/// True only when every bit of st is set; a group with no entry gives false. Example:
		/// stored value 3 (Transferred|ChildTransferred) checked against Transferred gives 3 &amp;
		/// 1 == 1, which is true.
		/// </summary>
		private bool CheckState(StaffGroup group, GroupState st)
		{
			GroupState state;
			var id = context.GetObjectRef<StaffGroup>(group).Id;
			return states.TryGetValue(id, out state) && (state & st) == st;
		}

		/// <summary>
		/// Pairs a staff group with its AD group, which is null when none was found, for a later
		/// pass over its children.
		/// </summary>
		private class GroupSyncChildsTask
		{
			public GroupSyncChildsTask(StaffGroup group, ADGroup adGroup)
			{
				Group = group;
				AdGroup = adGroup;
			}

			public StaffGroup Group { get; set; }
			public ADGroup AdGroup { get; set; }
		}

		/// <summary>
		/// Each value is a distinct bit, so a group can hold several flags at once, such as being
		/// transferred itself and being the parent of a transferred child.
		/// </summary>
		[Flags]
		private enum GroupState
		{
			None = 0,

			Transferred = 1,
			ChildTransferred = 2,

			NotSynchronized = 4,
			ChildNotSynchronized = 8
		}
		
		private void LogMessage(string message)
		{
			syncManager.LogMessage(message);
		}
	}
}
