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
	/// Выгрузчик Активной Директории для ролей отдела кадров.
	/// </summary>
	internal sealed class StaffRoleADSaver
	{

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="context">Контекст объетов.</param>
		/// <param name="settings">Настройки синхронизации с Активной Директорией.</param>
		public StaffRoleADSaver(ObjectContext context, ADSync.IADSynchronizationSettings settings)
		{
			this.context = context;
			this.settings = settings;
		}

		private readonly ObjectContext context;

		private readonly ADSync.IADSynchronizationSettings settings;

		private ILongProcessManager syncManager;

		/// <summary>
		/// Запуск выгрузки ролей и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="staffRoles">Роли отдела кадров.</param>
		/// <param name="syncManager">Менеджер долгих процессов, для сбора детальной информации о ходе синхронизации.</param>
		public void StartTransfer(IEnumerable<StaffRole> staffRoles, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;
			TransferRolesToAD(staffRoles);
		}

		/// <summary>
		/// Запуск выгрузки роли и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="staffRole">Роли отдела кадров.</param>
		/// <param name="syncManager">Менеджер долгих процессов, для сбора детальной информации о ходе синхронизации.</param>
		public void StartTransfer(StaffRole staffRole, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;
			// A single role is passed with no parent, so it is updated only if it already exists
			// and is never created here.
			TransferRoleToAD(staffRole, null);
		}

		/// <summary>
		/// Выполнить выгрузку ролей и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="staffRoles">Роли отдела кадров.</param>
		private void TransferRolesToAD(IEnumerable<StaffRole> staffRoles)
		{
			foreach (var grp in staffRoles)
			{
				var group = grp;
				DoAction(() => TransferRoleToAD(group, null));
			}
		}

		/// <summary>
		/// Выполнить выгрузку группы и подгрупп в Активную Директорию.
		/// </summary>
		/// <param name="role">Группа отдела кадров.</param>
		/// <param name="parentGroupEntry">Директория родительской группы, если ее не нашли, то добавляем группу в Активную Директорию.</param>
		private void TransferRoleToAD(StaffRole role, DirectoryEntry parentGroupEntry)
		{
			if (role.ADsNotSynchronize)
				return;
			if (string.IsNullOrEmpty(role.AccountName))
				return;

			var isNew = false;
			var roleEntry = StaffADSearcher.GetGroupDirectoryEntry(role.AccountName, syncManager);
			if (roleEntry == null && parentGroupEntry == null)
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADRole, role.Name));
				return;
			}

			if (roleEntry == null && parentGroupEntry != null && settings.SynchronizeNewMoved)
			{
				roleEntry = AddNewGroupToAD(role.Name, role.AccountName, parentGroupEntry);
				roleEntry.CommitChanges();
				isNew = true;
			}

			if (roleEntry != null)
			{
				var roleEntryPath = roleEntry.Path;
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringRoleToAD, role.Name, roleEntry.Path));
				var roleCreated = false;
				try
				{
					using (roleEntry)
					{
						var adRole = new ADGroup(roleEntry);
						if (!isNew && !string.Equals(adRole.GroupName, role.Name, StringComparison.OrdinalIgnoreCase))
							adRole.GroupName = role.Name;
						SaveRoleToAD(role, adRole);
						roleEntry.CommitChanges();
					}
					roleCreated = true;
				}
				catch (COMException covEx)
				{
					LogException(covEx, string.Format(Resources.StaffRoleADSaver_UnableToSyncRole, role.Name));
				}

				if (roleCreated)
				{
					// Roles have no child-group step; nested groups and roles are written only as
					// member DNs of this group.
					TransferRoleItemsToAD(role, roleEntryPath);
				}
			}
		}

		/// <summary>
		/// Выполнить выгрузку элементов группы в Активную Директорию.
		/// </summary>
		/// <param name="role">Группа отдела кадров.</param>
		/// <param name="entryPath">Директория соответсвующей группы в Активной Директории.</param>
		private void TransferRoleItemsToAD(StaffRole role, string entryPath)
		{
			try
			{
				// Выгружаемые элементы в AD
				HashSet<string> items;
				// Элементы АД, которые необходимо удалить, если заданы соответственные настройки
				HashSet<string> adItems;

				using (var mainEntry = new DirectoryEntry(entryPath))
				{
					items = GetRoleMembers(role);
					// Existing members are resolved to their DN ignoring case, matching the set
					// from GetRoleMembers so deletes and adds agree on letter case.
					adItems = new HashSet<string>(
						from object member in mainEntry.Properties["member"]
						select new DirectoryEntry(@"LDAP://" + member) into de
						select (string) de.Properties[ADConstants.DistinguishedName].Value
						, StringComparer.OrdinalIgnoreCase);

					// Удаляем элементы группы2 не выгруженной еще
					if (settings.DeleteItems)
					{
						// The delete pass leaves adItems unchanged, so the add pass compares
						// against the membership as it was before removals.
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
					foreach (var item in items)
					{
						if (!adItems.Contains(item))
							TryAddMember(entryPath, item, role.Name);
					}
				}
			}
			catch (COMException covEx)
			{
				LogException(covEx, string.Format(Resources.StaffGroupADSaver_UnableToSyncRoleMembers, role.Name));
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
				LogException(covEx, string.Format(Resources.StaffGroupADSaver_UnableToSyncRoleMember, member, groupName));
				return false;
			}
		}

		/// <summary>
		/// Получить список пользователей группы отдела кадров.
		/// </summary>
		/// <param name="role">Роль отдела кадров.</param>
		/// <returns>Список пользователей.</returns>
		private HashSet<string> GetRoleMembers(StaffRole role)
		{
			// Members of every kind (employees, units, groups, roles) are collected as DNs into
			// one case-insensitive set.
			var roleMembers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			foreach (var contain in role.Contains)
			{
				DirectoryEntry entry = null;
				switch (contain.RefType)
				{
					case StaffContainRefType.Employee:
						var staffEmployee = context.GetObject<StaffEmployee>(contain.RefID);
						if (!staffEmployee.ADsNotSynchronize)
						{
							if (!string.IsNullOrEmpty(staffEmployee.AccountName))
							{
								entry = StaffADSearcher.GetEmployeeDirectoryEntry(staffEmployee, syncManager);
							}
						}
						break;
					case StaffContainRefType.Department:
						var staffUnit = context.GetObject<StaffUnit>(contain.RefID);
						if (!staffUnit.ADsNotSynchronize)
						{
							var adUnitEntry = StaffADSearcher.GetUnitDirectoryEntry(staffUnit);
							// For units the entry comes through the unit search result, which may
							// be null when no directory unit matches.
							entry = adUnitEntry != null ? adUnitEntry.DirectoryEntry : null;
						}
						break;
					case StaffContainRefType.Group:
						var staffGroup = context.GetObject<StaffGroup>(contain.RefID);
						if (!staffGroup.ADsNotSynchronize)
						{
							// A group or role with an empty account name is still looked up here,
							// unlike employees.
							entry = StaffADSearcher.GetGroupDirectoryEntry(staffGroup.AccountName, syncManager);
						}
						break;
					case StaffContainRefType.Role:
						var staffRole = context.GetObject<StaffRole>(contain.RefID);
						if (!staffRole.ADsNotSynchronize)
						{
							entry = StaffADSearcher.GetGroupDirectoryEntry(staffRole.AccountName, syncManager);
						}
						break;
				}

				if (entry != null)
				{
					// Members that resolve to no entry are dropped silently, so with DeleteItems
					// on they are removed from the directory group.
					var distinguishedName = (string) entry.Properties[ADConstants.DistinguishedName].Value;
					roleMembers.Add(distinguishedName);
				}
			}

			return roleMembers;
		}

		/// <summary>
		/// Сохранить роль в Активную Директорию.
		/// </summary>
		/// <param name="role">Роль в БД(База данных).</param>
		/// <param name="adGroup">Строка в АД(Активная Директория).</param>
		private void SaveRoleToAD(StaffRole role, ADGroup adGroup)
		{
			adGroup.Description = role.Comments;
		}

		private static DirectoryEntry AddNewGroupToAD(string name, string accountName, DirectoryEntry parentGroupEntry)
		{
			// Same placement as for groups: the new group goes into the parent's container, not
			// under the parent group.
			var groupEntry = parentGroupEntry.Parent.Children.Add("CN=" + name, "group");

			var adGroup = new ADGroup(groupEntry);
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
