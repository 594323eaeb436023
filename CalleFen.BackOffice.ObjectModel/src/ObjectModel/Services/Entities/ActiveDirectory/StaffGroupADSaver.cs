using System.Text;

using CalleFen.Platform.ObjectModel;

using ADSync = CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.DirectoryServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Выгрузчик Активной Директории для групп отдела кадров.
	/// </summary>
	internal sealed class StaffGroupADSaver
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="context">Контекст объетов.</param>
		/// <param name="settings">Настройки синхронизации с Активной Директорией.</param>
		public StaffGroupADSaver(ObjectContext context, ADSync.IADSynchronizationSettings settings)
		{
			this.context = context;
			this.settings = settings;
		}

		private readonly ObjectContext context;

		private readonly ADSync.IADSynchronizationSettings settings;

		private ILongProcessManager syncManager;

		/// <summary>
		/// Запуск выгрузки групп и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="staffGroups">Группы отдела кадров.</param>
		/// <param name="syncManager">Менеджер долгих процессов, для сбора детальной информации о ходе синхронизации.</param>
		public void StartTransfer(IEnumerable<StaffGroup> staffGroups, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;
			TransferGroupsToAD(staffGroups);
		}

		/// <summary>
		/// Запуск выгрузки группы и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="group">Групп отдела кадров.</param>
		/// <param name="syncManager">Менеджер долгих процессов, для сбора детальной информации о ходе синхронизации.</param>
		public void StartTransfer(StaffGroup group, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;

			if (group.ParentGroup == null)
			{
				TransferGroupToAD(group, null);
				return;
			}

			// Only the parent's account name is used to find its directory entry; a parent with an
			// empty account name is treated the same as one not found in the directory.
			var parentGroupName = group.ParentGroup.AccountName;
			var parentGroupEntry = !string.IsNullOrEmpty(parentGroupName) ? StaffADSearcher.GetGroupDirectoryEntry(parentGroupName, syncManager) : null;
			if (parentGroupEntry != null)
			{
				TransferGroupToAD(group, parentGroupEntry);
			}
			else
			{
				// The group is skipped entirely when its parent cannot be resolved, so it is never
				// created at the top level of the directory.
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADGroup, group.ParentGroup.Name));
			}
		}

		/// <summary>
		/// Выполнить выгрузку групп и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="staffGroups">Группы отдела кадров.</param>
		private void TransferGroupsToAD(IEnumerable<StaffGroup> staffGroups)
		{
			foreach (var grp in staffGroups)
			{
				var group = grp;
				// Each top-level group runs through DoAction with a null parent, so existing
				// groups are updated but none is created, and one failing group does not stop the
				// rest.
				DoAction(() => TransferGroupToAD(group, null));
			}
		}

		/// <summary>
		/// Выполнить выгрузку группы и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="group">Группа отдела кадров.</param>
		/// <param name="parentGroupEntry">Директория родительской группы, если ее не нашли, то добавляем группу в Активную Директорию.</param>
		private void TransferGroupToAD(StaffGroup group, DirectoryEntry parentGroupEntry)
		{
			// Groups flagged as excluded, or with no account name, are skipped along with their
			// whole subtree, because child groups are reached only through this method.
			if (group.ADsNotSynchronize)
				return;
			if (string.IsNullOrEmpty(group.AccountName))
				return;

			var isNew = false;
			var groupEntry = StaffADSearcher.GetGroupDirectoryEntry(group.AccountName, syncManager);
			if (groupEntry == null && parentGroupEntry == null)
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADGroup, group.Name));
				return;
			}

			// A group is created only when a parent entry exists and SynchronizeNewMoved is set;
			// otherwise a missing group with a parent falls through and nothing is done.
			if (groupEntry == null && parentGroupEntry != null && settings.SynchronizeNewMoved)
			{
				groupEntry = AddNewGroupToAD(group.Name, group.AccountName, parentGroupEntry);
				// The new entry is committed before the rename and description step so that it
				// exists in the directory before later commits and the Path read below.
				groupEntry.CommitChanges();
				isNew = true;
			}

			if (groupEntry != null)
			{
				// The path is captured before the using block disposes groupEntry; member sync and
				// child groups reopen the entry from this string.
				var groupEntryPath = groupEntry.Path;
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringGroupToAD, group.Name, groupEntry.Path));
				var groupCreated = false;
				try
				{
					using (groupEntry)
					{
						var adGroup = new ADGroup(groupEntry);
						// A newly created group already carries the HR name as its CN, so only
						// existing groups are compared, case-insensitively, and renamed.
						if (!isNew && !string.Equals(adGroup.GroupName, group.Name, StringComparison.OrdinalIgnoreCase))
							adGroup.GroupName = group.Name;
						SaveGroupToAD(group, adGroup);
						groupEntry.CommitChanges();

						if (parentGroupEntry != null)
						{
							// Adding an existing member value again would fail on commit, so the
							// membership is checked first.
							if (!parentGroupEntry.Properties["member"].Contains(adGroup.DistinguishedName))
								parentGroupEntry.Properties["member"].Add(adGroup.DistinguishedName);
							parentGroupEntry.CommitChanges();
						}
					}
					groupCreated = true;
				}
				catch (COMException covEx)
				{
					LogException(covEx, string.Format(Resources.StaffGroupADSaver_UnableToSyncGroup, group.Name));
				}

				// Members and child groups are synced only when this group's own commit succeeded;
				// a COM failure above leaves the whole subtree untouched.
				if (groupCreated)
				{
					TransferGroupItemsToAD(group, groupEntryPath);

					// A fresh entry serves as the parent for every child, because the original was
					// disposed; children created here are placed in this entry's container.
					groupEntry = new DirectoryEntry(groupEntryPath);
					// Подгруппы
					foreach (var childGroup in group.Groups)
					{
						DoAction(() => TransferGroupToAD(childGroup, groupEntry));
					}
				}
			}
		}

		/// <summary>
		/// Выполнить выгрузку элементов группы в Активную Директорию.
		/// </summary>
		/// <param name="group">Группа отдела кадров.</param>
		/// <param name="entryPath">Директория соответсвующей группы в Активной Директории.</param>
		private void TransferGroupItemsToAD(StaffGroup group, string entryPath)
		{
			try
			{
				// Выгружаемые элементы в AD
				HashSet<string> items;
				// Элементы АД, которые необходимо удалить, если заданы соответусвующие настройки
				HashSet<string> adItems;

				using (var mainEntry = new DirectoryEntry(entryPath))
				{
					items = GetGroupMembers(group);
					// Each member value is resolved through its own entry to read its
					// distinguishedName. The set ignores case, so it matches DNs that differ only
					// in letter case.
					adItems = new HashSet<string>(
						from object member in mainEntry.Properties["member"]
						select new DirectoryEntry(@"LDAP://" + member) into de
						select (string) de.Properties[ADConstants.DistinguishedName].Value, StringComparer.OrdinalIgnoreCase);

					// Удаляем элементы группы2 не выгруженной еще
					if (settings.DeleteItems)
					{
						// Removals are applied to the cached property and written in one commit;
						// adItems is left as it was, so the add pass below still sees the original
						// membership.
						foreach (var adItem in adItems)
						{
							if (!items.Contains(adItem))
								mainEntry.Properties["member"].Remove(adItem);
						}

						mainEntry.CommitChanges();
					}
				}
				// Добавляем отсутствующие элементы
				if (settings.SynchronizeNewMoved)
				{
					// Additions are committed one at a time on a new entry, so one rejected member
					// is logged and the rest are still added.
					foreach (var item in items)
					{
						if (!adItems.Contains(item))
							TryAddMember(entryPath, item, group.Name);
					}
				}
			}
			catch (COMException covEx)
			{
				LogException(covEx, string.Format(Resources.StaffGroupADSaver_UnableToSyncGroupMembers, group.Name));
			}
		}

		private bool TryAddMember(string entryPath, string member, string groupName)
		{
			try
			{
				using (var subEntry = new DirectoryEntry(entryPath))
				{
					subEntry.Properties["member"].Add(member);
					subEntry.CommitChanges();
				}
				return true;
			}
			catch (COMException covEx)
			{
				LogException(covEx, string.Format(Resources.StaffGroupADSaver_UnableToSyncGroupMember, member, groupName));
				return false;
			}
		}

		/// <summary>
		/// Получить список пользователей группы отдела кадров.
		/// </summary>
		/// <param name="group">Группа отдела кадров.</param>
		/// <returns>Список пользователей.</returns>
		private HashSet<string> GetGroupMembers(StaffGroup group)
		{
			// This set compares case-sensitively, unlike adItems. A DN that differs only in case
			// is therefore neither kept by the delete pass nor skipped by the add pass.
			var groupMembers = new HashSet<string>();

			foreach (var staffEmployee in group.Employees)
			{
				// Employees without an account name are skipped silently; those whose directory
				// entry or DN cannot be found are logged and left out, so with DeleteItems on they
				// are removed from the group.
				if (string.IsNullOrEmpty(staffEmployee.AccountName)) continue;

				string distinguishedName = null;
				var adEmplEntry = StaffADSearcher.GetEmployeeDirectoryEntry(staffEmployee, syncManager);
				if (adEmplEntry != null)
				{
					var adUser = new ADUser(adEmplEntry);
					distinguishedName = adUser.DistinguishedName;
				}
				if (!string.IsNullOrEmpty(distinguishedName))
				{
					groupMembers.Add(distinguishedName);
				}
				else
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADEmployee, staffEmployee.AccountName));
				}
			}
			return groupMembers;
		}

		/// <summary>
		/// Сохранить группу в Активную Директорию.
		/// </summary>
		/// <param name="staffGroup">Группа в БД(База данных).</param>
		/// <param name="adGroup">Группа в АД(Активная Директория).</param>
		private void SaveGroupToAD(StaffGroup staffGroup, ADGroup adGroup)
		{
			adGroup.Description = staffGroup.Comments;
		}

		private static DirectoryEntry AddNewGroupToAD(string name, string accountName, DirectoryEntry parentGroupEntry)
		{
			// The new group is created in the parent's container as a sibling of the parent group,
			// not inside it; the parent link is made only through the member attribute.
			var groupEntry = parentGroupEntry.Parent.Children.Add("CN=" + name, "group");

			var adGroup = new ADGroup(groupEntry);
			// The value -2147483644 sets the group type for the new group and is written as a
			// signed 32-bit int.
			adGroup.GroupType = -2147483644;
			adGroup.SAMAccountName = StaffADSearcher.GetAccountNameWithoutDomain(accountName);
			return groupEntry;
		}

		private void DoAction(Action action)
		{
			ILongProcessManagerMethods.DoAction(syncManager, action);
		}

		private void LogMessage(string message)
		{
			syncManager.LogMessage(message);
		}

		private void LogException(Exception ex, string message)
		{
			var builder = new StringBuilder();

			builder.Append(message);
			if (!string.IsNullOrEmpty(ex.Message))
			{
				builder.Append(" (");
				builder.Append(ex.Message.Trim());
				builder.Append(")");
			}
			
			LogMessage(builder.ToString());
		}
	}
}
