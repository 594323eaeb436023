using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;
using CalleFen.Platform.Cards;
using Constants = CalleFen.Platform.Cards.Constants;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	/// <summary>
	/// Класс для выполнения синхронизации объектов штатного расписания с AD (ActiveDirectory).
	/// </summary>
	[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
	[SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1124:DoNotUseRegions", Justification = "Region.")]
	internal sealed class StaffADSynchronizator : ILongProcessManager, IMessageLogger
	{
		/// <summary>
		/// Объектный контекст
		/// </summary>
		private readonly ObjectContext context;

		/// <summary>
		/// Объект настроек синхронизации со службой каталогов.
		/// </summary>
		private readonly IADSynchronizationSettings settings;
		
		/// <summary>
		/// Объект синхронизации работы с подразделениями.
		/// </summary>
		private readonly StaffUnitADLoader unitADLoader;

		/// <summary>
		/// Объект синхронизации работы подразделениями.
		/// </summary>
		private readonly StaffUnitADSaver unitADSaver;

		/// <summary>
		/// Объект синхронизации работы группами.
		/// </summary>
		private readonly StaffGroupADLoader groupADLoader;

		/// <summary>
		/// Объект синхронизации работы группами.
		/// </summary>
		private readonly StaffGroupADSaver groupADSaver;

		/// <summary>
		/// Объект синхронизации работы ролями.
		/// </summary>
		private readonly StaffRoleADLoader roleADLoader;

		/// <summary>
		/// Объект синхронизации работы ролями.
		/// </summary>
		private readonly StaffRoleADSaver roleADSaver;

		/// <summary>
		/// Объект, который управляет синхронизацией со службой каталогов.
		/// </summary>
		private ILongProcessManager syncManager;

		/// <summary>
		/// Флаг, который указывает, что синхронизация штатного расписания была отменена.
		/// </summary>
		private bool canceled;

#region methods

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="StaffADSynchronizator" />.
		/// </summary>
		/// <param name="context">контекст объектной модели.</param>
		/// <param name="settings">Объект настроек синхронизации со службой каталогов.</param>
		public StaffADSynchronizator(ObjectContext context, IADSynchronizationSettings settings)
		{
			this.context = context;
			this.settings = settings;

			this.unitADLoader = new StaffUnitADLoader(context, settings);
			this.unitADSaver = new StaffUnitADSaver(context, settings);

			this.groupADLoader = new StaffGroupADLoader(context, settings);
			this.groupADSaver = new StaffGroupADSaver(context, settings);

			this.roleADLoader = new StaffRoleADLoader(context, settings);
			this.roleADSaver = new StaffRoleADSaver(context, settings);
		}

		/// <summary>
		/// Проверка прав пользователя для запуска операций с AD.
		/// </summary>
		/// <returns>Возвращает значение, указывающее, есть ли у текущего пользователя права для запуска операций с AD.</returns>
		public static bool ValidateUser()
		{
			var result = false;

			// Requires the current process to run on a machine joined to a domain; otherwise
			// creating the context throws.
			using (var domainContext = new PrincipalContext(ContextType.Domain))
			{
				var user = UserPrincipal.Current;
				// The group is looked up by the name "Administrators", so a domain where that
				// group has a different name makes the lookup fail.
				var adminGroup = GroupPrincipal.FindByIdentity(domainContext, "Administrators");

				// Passing true expands nested groups, so users who are admins only through another
				// group are also accepted.
				foreach (var admin in adminGroup.GetMembers(true))
				{
					try
					{
						// Distinguished names are compared without regard to case after converting
						// both to upper case.
						if (string.CompareOrdinal(user.DistinguishedName.ToUpperInvariant(), admin.DistinguishedName.ToUpperInvariant()) == 0)
						{
							result = true;
							break;
						}
					}
					catch (Exception exception)
					{
						Trace.WriteLine(exception.ToString());
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Запускает синхронизацию с указанем объекта, управляющего текущим процессом синхронизации.
		/// </summary>
		/// <param name="syncManager">
		/// Объект, управляющий текущим процессом синхронизации.
		/// <para>Используется для записи сообщений о ходе процесса и для проверки необходимости его отмены.</para>
		/// </param>
		public void Synchronize(ILongProcessManager syncManager)
		{
			// All logging and cancellation below go through this manager, so it must be set before
			// anything is logged.
			this.syncManager = syncManager;

			this.LogMessage(Localization.Resources.StaffDictionary_SyncStart);

			// Синхронизация подразделений.
			if (this.settings.SynchronizeDepartments && !this.CancellationPending)
			{
				this.LogMessage(Localization.Resources.StaffDictionary_SyncUnits);

				// Any mode other than FromADToDictionary writes the dictionary into the directory
				// here, unlike the single-object methods that do nothing for an unknown mode.
				if (this.settings.SynchronizationMode == ADSynchronizationMode.FromADToDictionary)
				{
					this.unitADLoader.StartTransfer(this.Staff.Units, this);
				}
				else
				{
					this.unitADSaver.StartTransfer(this.Staff.Units, this);
				}

				// The completion message is written only when the step was not cancelled, so a
				// cancelled run shows no false completion.
				if (!this.CancellationPending)
				{
					this.LogMessage(Localization.Resources.StaffDictionary_SyncUnitsCompleted);
				}
			}

			// Синхронизация групп.
			if (this.settings.SynchronizeGroups && !this.CancellationPending)
			{
				this.LogMessage(Localization.Resources.StaffDictionary_SyncGroups);

				if (this.settings.SynchronizationMode == ADSynchronizationMode.FromADToDictionary)
				{
					this.groupADLoader.StartTransfer(this.Staff.Groups, this);
				}
				else
				{
					this.groupADSaver.StartTransfer(this.Staff.Groups, this);
				}

				if (!this.CancellationPending)
				{
					this.LogMessage(Localization.Resources.StaffDictionary_SyncGroupsCompleted);
				}
			}

			// Синхронизация ролей.
			if (this.settings.SynchronizeRoles && !this.CancellationPending)
			{
				this.LogMessage(Localization.Resources.StaffDictionary_SyncRoles);

				if (this.settings.SynchronizationMode == ADSynchronizationMode.FromADToDictionary)
				{
					this.roleADLoader.StartTransfer(this.Staff.Roles, this);
				}
				else
				{
					this.roleADSaver.StartTransfer(this.Staff.Roles, this);
				}

				if (!this.CancellationPending)
				{
					this.LogMessage(Localization.Resources.StaffDictionary_SyncRolesCompleted);
				}
			}

			// The end message is written even after cancellation.
			this.LogMessage(Localization.Resources.StaffDictionary_SyncEnd);
		}

		/// <summary>
		/// Returns an empty string, not null, when the unit has no directory entry.
		/// </summary>
		public static string GetUnitADPath(StaffUnit unit)
		{
			var unitAD = StaffADSearcher.GetUnitDirectoryEntry(unit);
			if (unitAD == null)
			{
				return string.Empty;
			}

			return unitAD.DistinguishedName;
		}

		/// <summary>
		/// Запускает загрузку свойств сотрудника
		/// </summary>
		/// <param name="employee">Сотрудник</param>
		/// <param name="accountName">Учетная запись пользователя</param>
		/// <returns>возвращает список свойств, по которым найдены различия</returns>
		public List<string> LoadEmployee(StaffEmployee employee, string accountName)
		{
			var parentAD = StaffADSearcher.GetUnitDirectoryEntry(employee.Unit);
			var parent = parentAD == null ? null : parentAD.DirectoryEntry;

			DirectoryEntry userObject = null;
			// The user is first looked for under the employee's unit entry, and only then in the
			// whole domain taken from the account name.
			if (parent != null)
			{
				userObject = StaffADSearcher.FindEmployeeDirectoryEntry(accountName, parent);
			}

			if (userObject == null)
			{
				var domain = StaffADSearcher.GetDomainName(accountName);

				// The domain is taken from the account name, so an account without a domain part
				// cannot be searched beyond the unit.
				if (string.IsNullOrEmpty(domain))
				{
					throw new StaffADSyncException(Localization.Resources.StaffDictionary_SyncDomainNameCannotBeEmpty);
				}

				var domainEntry = StaffADSearcher.FriendlyDomainToLdapDomain(domain);
				if (domainEntry == null)
				{
					throw new StaffADSyncException(string.Format(
						Localization.Resources.StaffDictionary_SyncCannotFindDomain, 
						domain));
				}

				userObject = StaffADSearcher.FindEmployeeDirectoryEntry(accountName, domainEntry);
			}

			if (userObject == null)
			{
				throw new StaffADSyncException(string.Format(
					Localization.Resources.StaffDictionary_SyncCannotFindADEmployee,
					accountName));
			}

			var userAD = new ADUser(userObject);

			// Property loading is delegated to the unit loader, which returns the names of the
			// properties that differed.
			return this.unitADLoader.LoadEmployee(userAD, employee, accountName);
		}

		public void SynchronizeUnit(StaffUnit unit, ILongProcessManager syncManager)
		{
			// Replaces any manager set by an earlier call, because this object keeps only one at a
			// time.
			this.syncManager = syncManager;
			if (this.settings.SynchronizationMode == ADSynchronizationMode.FromADToDictionary)
			{
				unitADLoader.StartTransfer(new[] { unit }, this);
			}
			else if (this.settings.SynchronizationMode == ADSynchronizationMode.FromDictionaryToAD)
			{
				unitADSaver.StartTransfer(new[] { unit }, this);
			}
		}

		public void SynchronizeGroup(StaffGroup group, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;
			if (this.settings.SynchronizationMode == ADSynchronizationMode.FromADToDictionary)
			{
				this.groupADLoader.StartTransfer(new[] { group }, this);
			}
			else if (this.settings.SynchronizationMode == ADSynchronizationMode.FromDictionaryToAD)
			{
				// The saver takes the single group directly, while the loader takes an array of
				// one.
				this.groupADSaver.StartTransfer(group, this);
			}
		}

		public void SynchronizeRole(StaffRole role, ILongProcessManager syncManager)
		{
			// Roles marked as not synchronized are skipped before the manager is stored, so
			// nothing is logged for them.
			if (role.ADsNotSynchronize)
			{
				return;
			}

			this.syncManager = syncManager;
			if (this.settings.SynchronizationMode == ADSynchronizationMode.FromADToDictionary)
			{
				// A role without an account name is treated the same as one whose directory group
				// cannot be found.
				var entry = string.IsNullOrEmpty(role.AccountName) ? null : StaffADSearcher.GetGroupDirectoryEntry(role.AccountName, this);

				if (entry == null)
				{
					// A missing group is logged and skipped instead of throwing, so one role does
					// not abort the caller.
					this.LogMessage(string.Format(Localization.Resources.StaffDictionary_SyncCannotFindADGroupForRole, role.Name));
					return;
				}

				this.roleADLoader.StartTransfer(new[] { role }, this);
			}
			else if (this.settings.SynchronizationMode == ADSynchronizationMode.FromDictionaryToAD)
			{
				this.roleADSaver.StartTransfer(role, this);
			}
		}

		#endregion

#region IMessageLogger implementation

		/// <summary>
		/// Записывает переданное сообщение в журнал.
		/// </summary>
		/// <param name="message">Сообщение.</param>
		public void LogMessage(string message)
		{
			// Throws if no synchronization has been started, because the manager is set only by
			// the synchronize methods.
			this.syncManager.LogMessage(message);
		}

		#endregion

#region ILongProcessManager implementation

		/// <summary>
		/// Получает значение, указывающее, что поступил запрос на отмену.
		/// </summary>
		/// <returns>
		/// Значение, указывающее, что поступил запрос на отмену.
		/// </returns>
		public bool CancellationPending
		{
			get
			{
				return this.syncManager.CancellationPending;
			}
		}

		/// <summary>
		/// Получает значение, указывающее, что поступил запрос на пакетную обработку.
		/// </summary>
		/// <returns>
		/// Значение, указывающее, что поступил запрос на пакетную обработку.
		/// </returns>
		public bool PausePending
		{
			get
			{
				return this.syncManager.PausePending;
			}
		}

		/// <summary>
		/// Осуществляет попытку отменить текущий процесс синхронизации.
		/// </summary>
		public void Cancel()
		{
			// The flag makes repeated calls log the stop message and forward the cancellation only
			// once.
			if (!this.canceled)
			{
				this.LogMessage(Localization.Resources.StaffDictionary_SyncTransferringStoped);

				this.syncManager.Cancel();
				this.canceled = true;
			}
		}

		#endregion

#region Private

		/// <summary>
		/// The staff object is fetched from the context on every access rather than cached.
		/// </summary>
		private Staff Staff => this.context.GetObject<Staff>(Constants.RefStaff.ID);

		#endregion
	}
}
