/*
 * Reads Active Directory groups that correspond to staff roles and copies their name, description
 * and membership into the roles held by the object context. StartTransfer stores the long-process
 * manager that every log call and action wrapper uses, keeps only roles that have an account name
 * and are not marked as excluded, and handles them one at a time. Each role's AD group is found by
 * its domain-qualified account name: the domain part is resolved to an LDAP root, and the group is
 * searched there by sAMAccountName. Child groups, units and users of that group are matched to
 * staff groups or roles, units and employees through the staff service. When item deletion is
 * enabled, role members missing from AD are removed. Changes are accepted after each role and
 * rolled back if that role fails.
 */
using System.Text;

using CalleFen.BackOffice.CardLib.CardDefs;

using CalleFen.Platform.ObjectModel;

using ADSync = CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.DirectoryServices;
	using System.DirectoryServices.ActiveDirectory;

	/// <summary>
	/// Загрузчик ролей из Активной Директории
	/// </summary>
	internal sealed class StaffRoleADLoader
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="context">Контекст объетов.</param>
		/// <param name="settings">Настройки синхронизации с Активной Директорией.</param>
		public StaffRoleADLoader(ObjectContext context, ADSync.IADSynchronizationSettings settings)
		{
			this.context = context;
			this.settings = settings;
		}

		private readonly ObjectContext context;

		private readonly ADSync.IADSynchronizationSettings settings;

		/// <summary>
		/// Assigned by StartTransfer. LogMessage and DoAction dereference it, so no work may start
		/// before StartTransfer has set it.
		/// </summary>
		private ILongProcessManager syncManager;

		/// <summary>
		/// Resolved from the context on every access rather than cached.
		/// </summary>
		private IStaffService StaffService
		{
			get { return context.GetService<IStaffService>(); }
		}

		private Staff Staff
		{
			get { return context.GetObject<Staff>(RefStaff.ID); }
		}

		/// <summary>
		/// Запустить формирование списка групп из Активной Директории и постановку в очередь для выгрузки в отдел кадров.
		/// </summary>
		/// <param name="staffRoles"></param>
		/// <param name="syncManager">Менеджер долгих процессов, для сбора детальной информации о ходе синхронизации.</param>
		public void StartTransfer(IEnumerable<StaffRole> staffRoles, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;
			TransferRoles(staffRoles);
		}

		/// <summary>
		/// Выгрузить роли из Активной Директории.
		/// </summary>
		/// <param name="roles">Роли.</param>
		private void TransferRoles(IEnumerable<StaffRole> roles)
		{
			try
			{
				var syncedRoles = new List<StaffRole>();
				// Roles flagged as not synchronized, or with no account name, are dropped
				// silently. The filter is materialized into a list before any role is processed.
				syncedRoles.AddRange(roles.Where(role => !role.ADsNotSynchronize && !string.IsNullOrEmpty(role.AccountName)));

				foreach (var role in syncedRoles)
				{
					TransferRole(role);
				}
			}
			catch (Exception ex)
			{
				// Failures inside a single role are caught in TransferRole, so this handler mainly
				// sees errors raised while enumerating or filtering the input. Only the exception
				// message is logged.
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Выгрузить роль из Активной Директории.
		/// </summary>
		/// <param name="stafRole">Роль.</param>
		private void TransferRole(StaffRole stafRole)
		{
			try
			{
				// Null means no matching group was found, or the account had no domain part. A
				// domain that cannot be resolved throws instead and ends up in the catch below.
				var entry = GetGroupDirectoryEntry(stafRole.AccountName);
				if (entry == null)
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADRole, stafRole.AccountName));
					return;
				}

				var adRole = new ADGroup(entry);
				TransferRole(adRole, stafRole);
				// Committing once per role means a failure in a later role does not discard roles
				// that were already loaded.
				context.AcceptChanges();
			}
			catch (Exception ex)
			{
				// Discards this role's partial changes, for example a renamed role with only some
				// members added, before logging the role name and error.
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringRoleError, stafRole.Name, ex.Message));
			}
		}

		/// <summary>
		/// Выгрузить роль из AD в роли.
		/// </summary>
		/// <param name="adGroup">Группа.</param>
		/// <param name="staffRole">Роль.</param>
		private void TransferRole(ADGroup adGroup, StaffRole staffRole)
		{
			LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringRole, staffRole.Name, adGroup.Path));
			// Name and description are overwritten from AD before membership is processed.
			LoadRole(adGroup, staffRole);
			foreach (var adChildGroup in adGroup.Groups)
			{
				DoAction(() => TransferRoleChildGroupOrRole(adChildGroup, staffRole));
			}
			foreach (var adUnit in adGroup.Units)
			{
				DoAction(() => TransferRoleUnit(adUnit, staffRole));
			}
			foreach (var adUser in adGroup.Users)
			{
				DoAction(() => TransferRoleEmployee(adUser, staffRole));
			}

			// Removal compares the role's current contents against the AD group, so members just
			// added from AD are kept.
			if (settings.DeleteItems)
			{
				DeleteRoleItems(adGroup, staffRole);
			}
		}

		private void TransferRoleUnit(ADUnit adUnit, StaffRole staffRole)
		{
			// Units are matched by their AD native id, not by name.
			var unit = StaffService.FindUnitByActiveDirectoryId(adUnit.NativeId);
			if (unit != null)
			{
				StaffService.AddRoleUnit(staffRole, unit);
			}
			else
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindRoleUnit, adUnit.NativeId));
			}
		}

		/// <summary>
		/// Выгрузить дочернюю группу или роль из AD в роли.
		/// </summary>
		/// <param name="staffRole">Роль.</param>
		/// <param name="adChildGroup">Дочерняя группа.</param>
		private void TransferRoleChildGroupOrRole(ADGroup adChildGroup, StaffRole staffRole)
		{
			// The account name is tried as a staff group first and only then as a staff role, so a
			// name matching both is added as a group.
			var staffGroup = StaffService.FindGroupByAccountName(adChildGroup.AccountName);
			if (staffGroup != null)
			{
				StaffService.AddRoleGroup(staffRole, staffGroup);
			}
			else
			{
				var childRole = StaffService.FindRoleByAccountName(adChildGroup.AccountName);
				if (childRole != null)
				{
					StaffService.AddRoleRole(staffRole, childRole);
				}
				else
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindRoleGroupOrRole, adChildGroup.AccountName));
				}
			}
		}

		private void TransferRoleEmployee(ADUser adUser, StaffRole staffRole)
		{
			// Locked accounts are skipped unless LoadDisabled is set; with IsLocked true and
			// LoadDisabled false, no lookup happens.
			if (adUser.IsLocked && !settings.LoadDisabled)
				return;

			var accountName = adUser.AccountName;
			var employee = StaffService.FindEmpoyeeByAccountName(accountName);

			if (employee != null)
			{
				StaffService.AddRoleEmployee(staffRole, employee);
			}
			else
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADEmployee, accountName));
			}
		}

		private void LoadRole(ADGroup adGroup, StaffRole staffRole)
		{
			staffRole.Name = adGroup.Name;
			staffRole.Comments = adGroup.Description;
		}

		/// <summary>
		/// Удалить объекты как в AD которых нет в StaffRole.
		/// </summary>
		/// <param name="adGroup">Группа из AD.</param>
		/// <param name="staffRole">Роль в StaffRole.</param>
		private void DeleteRoleItems(ADGroup adGroup, StaffRole staffRole)
		{
			// Removals are collected here and applied after the loop, so nothing is removed from
			// staffRole.Contains while it is being enumerated.
			var deletingItems = new List<StaffContain>();
			foreach (var member in staffRole.Contains)
			{
				// Contents of any other reference type are never removed.
				switch (member.RefType)
				{
					case StaffContainRefType.Employee:
						var employee = context.GetObject<StaffEmployee>(member.RefID);
						if (DeleteEmployee(adGroup, staffRole, employee))
							deletingItems.Add(member);
						break;
					case StaffContainRefType.Department:
						var unit = context.GetObject<StaffUnit>(member.RefID);
						if (DeleteUnit(adGroup, staffRole, unit))
							deletingItems.Add(member);
						break;
					case StaffContainRefType.Group:
						var group = context.GetObject<StaffGroup>(member.RefID);
						if (DeleteGroup(adGroup, staffRole, group))
							deletingItems.Add(member);
						break;
					case StaffContainRefType.Role:
						var role = context.GetObject<StaffRole>(member.RefID);
						if (DeleteRole(adGroup, staffRole, role))
							deletingItems.Add(member);
						break;
				}
			}
			foreach (var member in deletingItems)
			{
				// Удаление членства в роли
				StaffService.DeleteRoleElement(staffRole, member);
			}
		}

		/// <summary>
		/// Returns true, meaning remove, only when the employee is synchronized, has an account
		/// name, and no user of the AD group has that account name, compared case-insensitively.
		/// Excluded or nameless employees are always kept.
		/// </summary>
		private bool DeleteEmployee(ADGroup adGroup, StaffRole staffRole, StaffEmployee employee)
		{
			if (employee.ADsNotSynchronize)
				return false;

			if (string.IsNullOrEmpty(employee.AccountName))
				return false;

			return !adGroup.Users.Any(adUser =>
				string.Compare(adUser.AccountName, employee.AccountName, StringComparison.OrdinalIgnoreCase) == 0);
		}

		/// <summary>
		/// Same rule for groups, checked against the AD group's child groups by account name.
		/// </summary>
		private bool DeleteGroup(ADGroup adGroup, StaffRole staffRole, StaffGroup group)
		{
			if (group.ADsNotSynchronize)
				return false;

			if (string.IsNullOrEmpty(group.AccountName))
				return false;

			return !adGroup.Groups.Any(adChildGroup =>
				string.Compare(adChildGroup.AccountName, group.AccountName, StringComparison.OrdinalIgnoreCase) == 0);
		}

		private bool DeleteRole(ADGroup adGroup, StaffRole staffRole, StaffRole role)
		{
			if (role.ADsNotSynchronize)
				return false;

			if (string.IsNullOrEmpty(role.AccountName))
				return false;

			// Nested roles are also checked against adGroup.Groups, because they appear in AD as
			// child groups.
			return !adGroup.Groups.Any(adChildRole =>
				string.Compare(adChildRole.AccountName, role.AccountName, StringComparison.OrdinalIgnoreCase) == 0);
		}

		private bool DeleteUnit(ADGroup adGroup, StaffRole staffRole, StaffUnit unit)
		{
			if (unit.ADsNotSynchronize)
				return false;

			// Units have no account-name check; a unit is kept when any AD unit's native id equals
			// its ADsID, ignoring case.
			return !adGroup.Units.Any(adUnit =>
				string.Compare(adUnit.NativeId, unit.ADsID, StringComparison.OrdinalIgnoreCase) == 0);
		}

		private DirectoryEntry GetGroupDirectoryEntry(string accountName)
		{
			// For "CORP\Sales" the domain is "CORP". For "Sales", with no backslash, it is empty,
			// so the incorrect-account message is logged and null returned.
			var domainName = GetDomainName(accountName);
			if (string.IsNullOrEmpty(domainName))
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncIncorrectGroupAccount, accountName));
				return null;
			}

			var defaultDomainEntry = FriendlyDomainToLdapDomain(domainName);
			if (defaultDomainEntry == null)
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindDomain, domainName));
				return null;
			}

			return FindGroupDirectoryEntry(accountName, defaultDomainEntry);
		}

		/// <summary>
		/// Поиск группы по заданному имени в определенном домене
		/// </summary>
		/// <param name="accountName">Учетная запись</param>
		/// <param name="domainEntry">Домен</param>
		/// <returns>Группа</returns>
		private static DirectoryEntry FindGroupDirectoryEntry(string accountName, DirectoryEntry domainEntry)
		{
			var accountNameWithoutDomain = GetAccountNameWithoutDomain(accountName);

			// The filter matches only objects of class group whose sAMAccountName equals the
			// escaped name part; for "CORP\Sales" it searches for "Sales".
			var search = new DirectorySearcher(domainEntry)
			{
				Filter = string.Format("(&(objectClass=group)(sAMAccountName={0}))", EscapeLdapFilterValue(accountNameWithoutDomain))
			};
			// FindOne returns a single result, or null when nothing matches.
			var groupSearchResult = search.FindOne();
			if (groupSearchResult == null)
				return null;
			var groupEntry = groupSearchResult.GetDirectoryEntry();

			if (groupEntry == null)
				return null;

			return new DirectoryEntry(@"LDAP://" + groupEntry.Properties["distinguishedName"].Value.ToString());
		}

		/// <summary>
		/// Экранирование значения для LDAP фильтра
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string EscapeLdapFilterValue(string value)
		{
			// Characters with special meaning in LDAP filter values are replaced by a backslash
			// and two hex digits, so "R&D*" becomes "R&D\2a" and cannot widen the search.
			var builder = new StringBuilder();
			foreach (var ch in value)
			{
				switch (ch)
				{
					case '\\': builder.Append(@"\5c"); break;
					case '*': builder.Append(@"\2a"); break;
					case '(': builder.Append(@"\28"); break;
					case ')': builder.Append(@"\29"); break;
					case '\0': builder.Append(@"\00"); break;
					default: builder.Append(ch); break;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Безопасное получение имени учетной записи без имени домена
		/// </summary>
		/// <param name="accountName"></param>
		/// <returns></returns>
		private static string GetAccountNameWithoutDomain(string accountName)
		{
			var accountNameWithoutDomain = accountName;
			// Splits at the last backslash, so "CORP\Sales" gives "Sales". With no backslash, or a
			// trailing one as in "CORP\", the input is returned unchanged.
			var positionBackslash = accountName.LastIndexOf(@"\");
			if (positionBackslash >= 0 && accountName.Length > positionBackslash + 1)
			{
				accountNameWithoutDomain = accountName.Substring(positionBackslash + 1);
			}
			return accountNameWithoutDomain;
		}

		/// <summary>
		/// Получить домен из имени учетной записи
		/// </summary>
		/// <param name="accountName"></param>
		/// <returns></returns>
		private static string GetDomainName(string accountName)
		{
			var domainName = string.Empty;

			// Splits at the first backslash. A leading backslash (pos 0) or no backslash (pos -1)
			// leaves the domain empty.
			var pos = accountName.IndexOf(@"\");

			if (pos > 0)
			{
				domainName = accountName.Substring(0, pos);
			}

			return domainName;
		}

		/// <summary>
		/// Безопасное получение LDAP домена
		/// </summary>
		/// <param name="friendlyDomainName"></param>
		/// <returns></returns>
		private static DirectoryEntry FriendlyDomainToLdapDomain(string friendlyDomainName)
		{
			if (string.IsNullOrEmpty(friendlyDomainName))
				return null;

			try
			{
				// Resolving the domain may contact the directory. Any failure is wrapped in
				// StaffADSyncException, which passes up through GetGroupDirectoryEntry to
				// TransferRole, where that role is rolled back.
				var domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, friendlyDomainName));
				if (domain == null)
					return null;

				return new DirectoryEntry(@"LDAP://" + domain.Name);
			}
			catch (Exception ex)
			{
				throw new StaffADSyncException(string.Format(Resources.StaffDictionary_SyncCannotFindDomain, friendlyDomainName), ex);
			}
		}


		/// <summary>
		/// Получить домен по полной ссылке
		/// </summary>
		/// <param name="childDirectory"></param>
		/// <returns></returns>
		private DirectoryEntry GetLdapDomain(DirectoryEntry childDirectory)
		{
			var cur = childDirectory;
			while (string.CompareOrdinal(cur.SchemaClassName.ToUpperInvariant(), "DOMAINDNS") != 0)
			{
				cur = cur.Parent;
			}
			return cur;
		}

		private void DoAction(Action action)
		{
			ILongProcessManagerMethods.DoAction(syncManager, action);
		}

		private void AcceptChanges()
		{
			try
			{
				context.AcceptChanges();
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		private void LogMessage(string message)
		{
			syncManager.LogMessage(message);
		}
	}
}
