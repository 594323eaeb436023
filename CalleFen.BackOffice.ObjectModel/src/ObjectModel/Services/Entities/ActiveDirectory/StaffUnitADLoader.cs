/*
 * Synchronizes a tree of staff units and employees with Active Directory containers and user
 * accounts. StartTransfer clears the per-run state and passes the given root units to
 * TransferUnits. TransferUnits walks child units breadth-first through a queue of SyncContext
 * pairs, each a staff unit plus the LDAP path it was matched to, and each processed unit enqueues
 * its own children. LoadUnitEx copies unit data, creates folders, transfers the unit's users and
 * sets managers, saving the context between steps. Flags kept per unit id in states, and the set
 * of transferred employee ids, then tell the optional cleanup which synced units and employees
 * were not touched and may be deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices;
using System.Text;
using System.Threading;
using System.Security.Principal;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.SystemCards.ObjectModel;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;
using CalleFen.BackOffice.Localization;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
	/// <summary>
	/// Единицы службы каталогов
	/// </summary>
	internal sealed class StaffUnitADLoader
	{
		/// <summary>
		/// Only stores the context and settings and creates empty run state; syncManager stays
		/// unset until StartTransfer assigns it, and LogMessage and Canceling read it.
		/// </summary>
		public StaffUnitADLoader(ObjectContext context, IADSynchronizationSettings settings)
		{
			this.context = context;
			this.settings = settings;
			this.states = new Dictionary<Guid, UnitState>();
			this.tasks = new Queue<SyncContext>();
			this.transferredEmployees = new HashSet<Guid>();
			this.employeesWithPersonalFolderCreated = new HashSet<Guid>();
		}

	    /// <summary>
	    /// Both services are fetched from the context on every access rather than held in a field.
	    /// </summary>
	    private IStaffService StaffService => context.GetService<IStaffService>();
	    private IUserProfileCardService UserProfileCardService => context.GetService<IUserProfileCardService>();

		private Staff Staff
		{
			get
			{
				// The staff card is loaded by its fixed card id on each access; positions and the
				// field-to-AD mapping table are read from it.
				return context.GetObject<Staff>(CardLib.CardDefs.RefStaff.ID);
			}
		}

		public void StartTransfer(IEnumerable<StaffUnit> staffUnits, ILongProcessManager syncManager)
		{
			this.syncManager = syncManager;

			// The collections live as long as the instance, so they are emptied here; otherwise
			// flags from an earlier run would keep units and employees out of this run's cleanup.
			tasks.Clear();
			states.Clear();
			transferredEmployees.Clear();
		    employeesWithPersonalFolderCreated.Clear();

			TransferUnits(staffUnits);

			// Cleanup starts again from the same root units and relies on the flags that
			// TransferUnits has just set, so it must run after the transfer.
			if (settings.DeleteItems && !Canceling())
				CleanUpUnits(staffUnits);

	        Thread.Sleep(500);
            // Folder rights are applied even when the run was cancelled, but only for employees
            // whose personal folders were created in this run.
            SetFoldersRight();
		}

        /// <summary>
        /// Copies fields from an AD user onto an employee, using the configured mapping for a field
        /// when one exists and the user's default property otherwise, and returns the names of the
        /// fields it set.
        /// </summary>
        public List<String> LoadEmployee(ADUser adUser, StaffEmployee staffEmployee, string accountName)
        {
            // These twelve names are always returned, whether or not they are mapped; the optional
            // fields below are added only when a mapping for them exists.
            List<String> syncedFields = new List<string>
            {
                "FirstName",
                "LastName",
                "MiddleName",
                "Comments",
                "Email",
                "Phone",
                "MobilePhone",
                "HomePhone",
                "Fax",
                "IPPhone",
                "RoomNumber",
                "DisplayString",
            };

            // Left trims and then cuts to 32 characters, so a 40-character name keeps its first 32
            // characters and a null value stays null.
            staffEmployee.FirstName = Left(32, ExistsMapping("FirstName")
                ? GetADMappedString("FirstName", adUser)
                : adUser.FirstName);

            staffEmployee.LastName = Left(32, ExistsMapping("LastName")
                ? GetADMappedString("LastName", adUser)
                : adUser.LastName);

            staffEmployee.MiddleName = Left(32, ExistsMapping("MiddleName")
                ? GetADMappedString("MiddleName", adUser)
                : adUser.MiddleName);

            staffEmployee.Comments = Left(1024, ExistsMapping("Comments")
                ? GetADMappedString("Comments", adUser)
                : adUser.Comments);

            // Email and the phone fields are copied as they are, with no trimming or length limit.
            staffEmployee.Email = ExistsMapping("Email")
                ? GetADMappedString("Email", adUser)
                : adUser.Email;

            staffEmployee.Phone = ExistsMapping("Phone")
                ? GetADMappedString("Phone", adUser)
                : adUser.Phone;

            staffEmployee.MobilePhone = ExistsMapping("MobilePhone")
                ? GetADMappedString("MobilePhone", adUser)
                : adUser.MobilePhone;

            staffEmployee.HomePhone = ExistsMapping("HomePhone")
                ? GetADMappedString("HomePhone", adUser)
                : adUser.HomePhone;

            staffEmployee.Fax = ExistsMapping("Fax")
                ? GetADMappedString("Fax", adUser)
                : adUser.Fax;

            staffEmployee.IPPhone = ExistsMapping("IPPhone")
                ? GetADMappedString("IPPhone", adUser)
                : adUser.IpPhone;

            staffEmployee.RoomNumber = ExistsMapping("RoomNumber")
                ? GetADMappedString("RoomNumber", adUser)
                : adUser.RoomNumber;

            // The fallback display string is computed by the service only after the name fields
            // above are set, so it uses the new names.
            staffEmployee.DisplayString = ExistsMapping("DisplayString")
                ? GetADMappedString("DisplayString", adUser)
                : StaffService.GetEmployeeDisplayString(staffEmployee.Unit, staffEmployee);

            // A certificate is stored in the user profile under accountName only when the setting
            // is on and AD has one; a missing AD certificate leaves any stored one as it is.
            if (settings != null && settings.LoadCertificates)
            {
                if (adUser.Certificate != null)
                {
                    UserProfileCardService.SetCertificate(accountName, adUser.Certificate);
                    LogMessage(string.Format(Resources.StaffDictionary_SyncSaveSertificate, accountName));
                }
            }

            if (ExistsMapping("IDNumber"))
            {
                staffEmployee.IDNumber = GetADMappedString("IDNumber", adUser);
                syncedFields.Add("IDNumber");
            }

            if (ExistsMapping("IDIssuedBy"))
            {
                staffEmployee.IDIssuedBy = GetADMappedString("IDIssuedBy", adUser);
                syncedFields.Add("IDIssuedBy");
            }

            if (ExistsMapping("IDCode"))
            {
                staffEmployee.IDCode = GetADMappedString("IDCode", adUser);
                syncedFields.Add("IDCode");
            }

            if (ExistsMapping("ClockNumber"))
            {
                staffEmployee.ClockNumber = GetADMappedString("ClockNumber", adUser);
                syncedFields.Add("ClockNumber");
            }

            if (ExistsMapping("Importance"))
            {
                // When the mapped value is null, the current importance is kept, but the field is
                // still reported as synced.
                var importance = GetADMappedInt("Importance", adUser);
                if(importance != null)
                    staffEmployee.Importance = importance.Value;
                syncedFields.Add("Importance");
            }

            if (ExistsMapping("Position"))
            {
                // The mapped text is resolved to a position object by LoadPosition, and a new
                // position may be created along the way.
                LoadPosition(staffEmployee, GetADMappedString("Position", adUser));
                syncedFields.Add("Position");
            }

            if (ExistsMapping("Manager"))
            {
                // The manager value is resolved to an existing employee; SetEmployeesManagers
                // repeats this lookup once the whole unit has been transferred.
                LoadManager(staffEmployee, GetADMappedString("Manager", adUser));
                syncedFields.Add("Manager");
            }

            return syncedFields;
        }

        /// <summary>
        /// Reloads each employee recorded by CreateEmployeeFolder and applies rights to its
        /// personal folder for its account name.
        /// </summary>
        private void SetFoldersRight()
        {
            foreach (Guid employee in employeesWithPersonalFolderCreated)
            {
                StaffEmployee staffEmp = StaffService.Get(employee);
                StaffService.SetFoldersRights(staffEmp.PersonalFolder,staffEmp.AccountName);
            }
        }

        /// <summary>
        /// An empty name leaves the position unchanged. The same name in a different case is
        /// treated as no change. Otherwise an existing position is matched case-insensitively, so
        /// "engineer" finds "Engineer", and a new position is created only when no position
        /// matches.
        /// </summary>
        private void LoadPosition(StaffEmployee staffEmployee, string positionName)
        {
            if (string.IsNullOrEmpty(positionName))
            {
                return;
            }

            if (string.Equals(staffEmployee.PositionName, positionName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            StaffPosition position = Staff.Positions.FirstOrDefault(pos => pos != null && string.Equals(pos.Name, positionName, StringComparison.OrdinalIgnoreCase));
            if (position == null)
            {
                position = StaffService.AddNewPosition();
                position.Name = positionName;
            }
            staffEmployee.Position = position;
        }

	    private void LoadManager(StaffEmployee staffEmployee, string managerName)
        {
            if (string.IsNullOrWhiteSpace(managerName))
                return;

            ADUser adManager = new ADUser(new DirectoryEntry("LDAP://" + managerName));
            if (!string.IsNullOrWhiteSpace(adManager.AccountName))
            {
                StaffEmployee manager = StaffService.FindEmpoyeeByAccountName(adManager.AccountName);
                if (manager != null)
                    staffEmployee.Manager = manager;
            }
        }

        #region Clean up
        /// <summary>
        /// Deletes units under a synced root that were not matched in this run. A unit qualifies
        /// when it is neither transferred nor root, has no transferred or root descendant, has a
        /// parent, and its parent is not flagged Domain, and its nearest Root ancestor was
        /// transferred. For example, child C of transferred root R is deleted, but if R's AD entry
        /// was not found, R is not Transferred and C is kept.
        /// </summary>
        private void CleanUpUnits(IEnumerable<StaffUnit> units)
		{
			try
			{
				List<StaffUnit> toDelete = new List<StaffUnit>();
				foreach (StaffUnit unit in units)
				{
					if (Canceling())
						break;

					bool shortcut = false;
					if (!CheckState(unit, UnitState.Transferred) && !CheckState(unit, UnitState.ChildTransferred)
						&& !CheckState(unit, UnitState.Root) && !CheckState(unit, UnitState.ChildIsRoot)
						&& unit.ParentUnit != null && !CheckState(unit.ParentUnit, UnitState.Domain))
					{
						StaffUnit rootUnit = FindRootUnit(unit);
						if (CheckState(rootUnit, UnitState.Transferred))
						{
							toDelete.Add(unit);
							// A unit queued for deletion is not descended into, because its whole
							// subtree goes with it.
							shortcut = true;
						}
					}

					if (!shortcut)
					{
						if (settings.SynchronizeChildren)
							CleanUpUnits(unit.Units);
						// Employees are checked only in units that were matched to AD in this run.
						if (CheckState(unit, UnitState.Transferred))
							CleanUpEmployees(unit.Employees);
					}
				}
				// Deletion waits until the loop ends, so units is not modified while it is being
				// enumerated.
				foreach (StaffUnit unit in toDelete)
				{
					if (Canceling())
						break;
					DeleteUnit(unit);
				}
			}
			catch (Exception ex)
			{
				// An exception stops the rest of this level's cleanup; it is only logged, and the
				// caller's level carries on.
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Each deletion is saved on its own; a failed one rolls back the pending changes, is
		/// logged, and does not stop the remaining deletions.
		/// </summary>
		private void DeleteUnit(StaffUnit unit)
		{
			try
			{
				StaffService.DeleteUnit(unit);
				LogMessage(string.Format(Resources.StaffDictionary_SyncUnitDeleted, unit.Name));
				context.AcceptChanges();
			}
			catch (Exception ex)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncUnitDeletingError, unit.Name, ex.Message));
			}
		}

		private void CleanUpEmployees(IEnumerable<StaffEmployee> employees)
		{
			try
			{
				List<StaffEmployee> toDelete = new List<StaffEmployee>();
				foreach (StaffEmployee employee in employees)
				{
					if (Canceling())
						break;

					// Only employees not seen during this run's transfer are candidates, and
					// employees flagged ADsNotSynchronize are never removed.
					if (!employee.ADsNotSynchronize && !MarkedAsTransferred(employee))
					{
						// Обязательно проверяем, чтобы логин не был пустым, иначе он будет
						// синхронизироваться и удалится синхронизированный
						if (!string.IsNullOrEmpty(employee.AccountName))
							toDelete.Add(employee);
					}
				}

				foreach (StaffEmployee employee in toDelete)
				{
					if (Canceling())
						break;
					DeleteEmployee(employee);
				}
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Same save-or-roll-back pattern as DeleteUnit, applied to a single employee.
		/// </summary>
		private void DeleteEmployee(StaffEmployee employee)
		{
			try
			{
				StaffService.DeleteEmployee(employee);
				context.AcceptChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncEmployeeDeleted, employee.FullName));
			}
			catch (Exception ex)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncEmployeeDeletingError, employee.FullName, ex.Message));
			}
		}
		#endregion Clean up

		#region Transfer

		/// <summary>
		/// Two phases: the given roots are matched first, then, only when SynchronizeChildren is
		/// set, the queue is drained until it is empty or the run is cancelled.
		/// </summary>
		private void TransferUnits(IEnumerable<StaffUnit> staffUnits)
		{
			try
			{
				// Перенос подразделений по служебному узлу
				TransferRootUnits(staffUnits);

				if (settings.SynchronizeChildren)
				{
					// Перенос из очереди. В процессе обработки элемента очереди происходит добавление дочерних элементов в очередь
					while (tasks.Count > 0 && !Canceling())
					{
						// The loop ends on its own, because each transferred unit is flagged and
						// returns null the next time it is reached, so it is not enqueued again.
						SyncContext syncContext = tasks.Dequeue();
						// 1. Существующие дочерние подразделения
						if(syncContext.ParentUnit.Units.Count > 0)
                            TransferExistingUnits(syncContext.ParentUnit.Units, syncContext);
						// 2. Если включен перенос новых подразделений, перенести новые и перемещенные подразделения дочерние по отношению к перенесенному
						if (settings.SynchronizeNewMoved && CheckState(syncContext.ParentUnit, UnitState.Transferred) && !string.IsNullOrEmpty(syncContext.ParentAdPath))
						{
							// New or moved units are looked for only under a parent matched to AD
							// in this run; a parent with a null path has no container to list.
							TransferNewOrMovedUnits(new ADUnit(new DirectoryEntry(syncContext.ParentAdPath)), syncContext);
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		#region Transfer existing
		/// <summary>
		/// Each root yields a context even when no AD entry was found, so its existing children are
		/// still walked with a null path.
		/// </summary>
		private void TransferRootUnits(IEnumerable<StaffUnit> units)
		{
			try
			{
				// при переносе подразделений, прикрепленных к узлам AD, в процессе переноса дочерние объекты 
				// индексируются в гуидовый словарь, в таком случае при итерации возникает исключение
				List<StaffUnit> staffUnits = new List<StaffUnit>();
			    staffUnits.AddRange(units);
				foreach (StaffUnit unit in staffUnits)
				{
					if (Canceling())
						break;
					SyncContext syncContext = TransferRootDepartment(unit);
					if(syncContext != null)
                        tasks.Enqueue(syncContext);
				}
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		private void TransferExistingUnits(IEnumerable<StaffUnit> units, SyncContext syncContext)
		{
			try
			{
                // при переносе подразделений, прикрепленных к узлам AD, в процессе переноса дочерние объекты 
                // индексируются в гуидовый словарь, в таком случае при итерации возникает исключение
				List<StaffUnit> staffUnits = new List<StaffUnit>();
				staffUnits.AddRange(units);
				foreach (StaffUnit unit in staffUnits)
				{
					if (Canceling())
						break;
					SyncContext syncContextResult = TransferExistingUnit(unit, syncContext);
					if(syncContextResult != null)
                        tasks.Enqueue(syncContextResult);
				}
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Matches one existing child unit and returns a context for the queue; it returns null
		/// when the unit was already transferred, for example one just added or moved under an AD
		/// container.
		/// </summary>
		private SyncContext TransferExistingUnit(StaffUnit unit, SyncContext syncContext)
		{
			if (CheckState(unit, UnitState.Transferred))
				return null;

			DirectoryEntry entry = null;
			try
			{
				// A unit with its own ADsPath, or one flagged not to synchronize, is handled as an
				// independent root rather than matched beneath its parent.
				if (!string.IsNullOrEmpty(unit.ADsPath) || unit.ADsNotSynchronize)
					return TransferRootDepartment(unit);

				// When the parent was not matched, the unit is not loaded but is still enqueued,
				// with a null path, so its descendants are still visited.
				if (CheckState(syncContext.ParentUnit, UnitState.Transferred) && !string.IsNullOrEmpty(syncContext.ParentAdPath))
				{
					DirectoryEntry parentEntry = new DirectoryEntry(syncContext.ParentAdPath);
					entry = StaffADSearcher.GetChildDirectoryEntry(unit, parentEntry);
					if (entry != null)
					{
						LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringExistingUnit, unit.Name, entry.Name));
						LoadUnitEx(new ADUnit(entry), unit);
					}
					else
					{
						LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADUnit, unit.Name));
					}
				}
			}
			catch (Exception ex) 
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringExistingUnitError, unit.Name, ex.Message));
			}
			// A context is returned even after an error, with the path set only when an entry was
			// found.
			return new SyncContext(unit, entry != null ? entry.Path : null);
		}

		/// <summary>
		/// The Root flag guards against handling the same unit twice and is set before the lookup,
		/// so FindRootUnit and cleanup see the unit as a root even when its AD entry cannot be
		/// found.
		/// </summary>
		private SyncContext TransferRootDepartment(StaffUnit unit)
		{
			if (CheckState(unit, UnitState.Root))
				return null;

			MarkAsRoot(unit);

			DirectoryEntry entry = null;
			try
			{
				// A unit flagged not to synchronize is only logged; it still yields a context with
				// a null path.
				if (unit.ADsNotSynchronize)
				{
					LogMessage(string.Format(Resources.StaffDictionary_SyncUnitNotSynchronizable, unit.Name));
				}
				else
				{
					bool searchLocal;
					entry = StaffADSearcher.GetDirectoryEntry(unit, out searchLocal);
					if (entry != null)
					{
						LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringExistingUnit, unit.Name, entry.Name));
						LoadUnitEx(new ADUnit(entry), unit);
					}
					else
					{
						LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADUnit, unit.Name));
					}
				}
			}
			catch (Exception ex) 
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringExistingUnitError, unit.Name, ex.Message));
			}
			return new SyncContext(unit, entry != null ? entry.Path : null);
		}
		#endregion Transfer existing

		#region Transfer new and moved

		/// <summary>
		/// Each child container of the parent's AD entry may map to a staff unit, and every context
		/// returned is enqueued so its own children are processed later.
		/// </summary>
		private void TransferNewOrMovedUnits(ADUnit parentAdUnit, SyncContext syncContext)
		{
			try
			{
				foreach (ADUnit childAdUnit in parentAdUnit.Units)
				{
					if (Canceling())
						break;
					SyncContext childSyncContext = TransferNewOrMovedUnit(childAdUnit, syncContext);
					if(childSyncContext != null)
                        tasks.Enqueue(childSyncContext);
				}
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Matches a child AD container to a staff unit, first by AD native id and then by name
		/// under the parent. A found unit is skipped when it was already transferred, is flagged
		/// not to synchronize, or has its own ADsPath. A unit found elsewhere is moved, and when
		/// nothing matches a new department is created.
		/// </summary>
		private SyncContext TransferNewOrMovedUnit(ADUnit adUnit, SyncContext syncContext)
		{
			StaffUnit unit = null;
			try
			{
				StaffUnit parentUnit = syncContext.ParentUnit;

				FindRootUnit(parentUnit);

				// 1. Есть ли подразделения с таким узлом ActiveDirectory, найденные по ActiveDirectory
				unit = StaffService.FindUnitByActiveDirectoryId(adUnit.NativeId);

				// 2. Есть ли подразделения с таким узлом ActiveDirectory, найденные по имени
				if (unit == null)
					unit = StaffService.FindCompanyByNameOnServer(parentUnit, adUnit.Name);

				// 3. Также найденное подразделение не должно быть синхронизировано с AD
				// (таким способом можно отделять подразделения которые нельзя перемещать в другие узлы)
				if (unit != null)
				{
					if (CheckState(unit, UnitState.Transferred) || unit.ADsNotSynchronize || !string.IsNullOrEmpty(unit.ADsPath))
						return null;
				}

				bool moved = false;
				bool added = false;
				// 4. Если не нашли сопоставления с подразделениями, то создаем новое
				// Если нашли существующие подразделения, то проверяем корень синхронизации, в который их 
				// предстоит перенести (иначе вдруг его перемещали)
				if (unit != null && unit.ParentUnit != parentUnit)
				{
					if (!StaffService.CanMoveUnit(unit, parentUnit))
						return null;
					context.AcceptChanges();
					StaffService.MoveUnit(unit, parentUnit);
					context.AcceptChanges();
					moved = true;
					AddState(unit, UnitState.Moved);
				}

				if (unit == null)
				{
					// New units are always created as departments and take their name and other
					// data from LoadUnitEx below.
					unit = new StaffUnit();
					unit.Type = StaffUnitType.Department;
					parentUnit.AddUnit(unit);
					added = true;
					AddState(unit, UnitState.Created);
				}

				if (added)
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringNewUnit, adUnit.Name, parentUnit.Name));
				else if (moved)
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringMovedUnit, unit.Name, parentUnit.Name));
				LoadUnitEx(adUnit, unit);
			}
			catch (Exception ex)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringNewOrMovedUnitError, adUnit.Name, ex.Message));
			}
			// Null is returned only when no unit was found or created.
			if (unit == null)
				return null;

			return new SyncContext(unit, adUnit.Path);
		}
		#endregion Transfer new and moved

		/// <summary>
		/// Flags the unit Transferred before loading it, then saves fields, creates the folder,
		/// transfers employees and sets the manager. Any failure rolls back the unsaved changes and
		/// is rethrown for the caller to log, but the Transferred flags already set stay in states.
		/// </summary>
		private void LoadUnitEx(ADUnit adUnit, StaffUnit unit)
		{
			try
			{
				MarkAsTransferred(unit);
				LoadUnit(adUnit, unit);
				// Saved before folder creation and employee transfer, which work on the stored
				// unit.
				context.AcceptChanges();

				CreateUnitFolder(unit);

				TransferEmployees(adUnit, unit);

				// Runs after the unit's employees are transferred, so a manager who is a member of
				// this same unit can already be found.
				LoadUnitManagerFromAD(adUnit, unit);
				context.AcceptChanges();
			}
			catch (Exception)
			{
				context.RollbackChanges();
				throw;
			}
		}

		/// <summary>
		/// Загрузка данных подразделения без метода Add
		/// </summary>
		private void LoadUnit(ADUnit adUnit, StaffUnit staffUnit)
		{
			// Overwrites the unit's fields from AD; ADsID stores the native id that
			// FindUnitByActiveDirectoryId matches on a later run.
			staffUnit.Name = adUnit.Name;
			staffUnit.Comments = adUnit.Description;
			staffUnit.Phone = adUnit.Phone;
			staffUnit.Fax = adUnit.Fax;
			staffUnit.ADsID = adUnit.NativeId;
			ParseAddress(adUnit.PostalAddress, staffUnit);
		}

		private void LoadUnitManagerFromAD(ADUnit adUnit, StaffUnit staffUnit)
		{
			// managedBy holds a distinguished name; it is resolved to an account name, and the
			// manager is set only when a staff employee with that account exists.
			PropertyValueCollection propVal = adUnit.DirectoryEntry.Properties["managedBy"];
			if (propVal != null)
			{
				string managedBy = propVal.Value as String;
				if (!string.IsNullOrWhiteSpace(managedBy))
				{
					ADUser managerUser = new ADUser(new DirectoryEntry("LDAP://" + managedBy));
					if (!string.IsNullOrWhiteSpace(managerUser.AccountName))
					{
						StaffEmployee manager = StaffService.FindEmpoyeeByAccountName(managerUser.AccountName);
						if (manager != null)
							staffUnit.Manager = manager;
					}
				}
			}
		}

        /// <summary>
        /// Splits "zip, city, street" into the unit's contact address, creating that address when
        /// it is missing. "101000, City, Street 1" gives zip "101000", city "City", address "Street
        /// 1"; "101000, Street 1" gives only zip and address. A string not starting with a digit,
        /// or with no comma after its first character, goes whole into Address, and fields that are
        /// not set keep their old values.
        /// </summary>
        private void ParseAddress(string addressString, StaffUnit unit)
        {
            if (string.IsNullOrEmpty(addressString))
                return;

            int first_comma = -1;
            int second_comma = -1;

            first_comma = addressString.IndexOf(',');

            StaffAddresse contactAddress = unit.Addresses.FirstOrDefault(addr => addr.AddressType == StaffAddresseAddressType.ContactAddress);
            if (contactAddress == null)
                contactAddress = StaffService.AddNewAddress(unit, StaffAddresseAddressType.ContactAddress);

            if (first_comma > 0)
            {
                if (Char.IsDigit(addressString[0]))
                {
                    contactAddress.ZipCode = addressString.Substring(0, first_comma).Trim();
                    second_comma = addressString.IndexOf(',', first_comma + 1);

                    if (second_comma > 0)
                    {
                        contactAddress.City = addressString.Substring(first_comma + 1, second_comma - first_comma - 1).Trim();
                        contactAddress.Address = addressString.Substring(second_comma + 1).Trim();
                    }
                    else
                    {
                        contactAddress.Address = addressString.Substring(first_comma + 1).Trim();
                    }
                }
                else
                {
                    contactAddress.Address = addressString;
                }
            }
            else
            {
                contactAddress.Address = addressString;
            }
        }

        /// <summary>
        /// A folder is created only when folder creation is on, the unit has a parent and no folder
        /// yet, and the parent already has a folder. Errors are rolled back and logged without
        /// rethrowing, so the unit load continues.
        /// </summary>
        private void CreateUnitFolder(StaffUnit staffUnit)
        {
            try
            {
                if (settings.CreateFolders && staffUnit.ParentUnit != null && staffUnit.RootFolder == null)
                {
                    if (staffUnit.ParentUnit.RootFolder != null)
                    {
                        FoldersFolder folder = StaffService.CreateUnitFolder(staffUnit);
                        context.AcceptChanges();
                        if (folder != null)
                        {
                            LogMessage(string.Format(Resources.StaffDictionary_SyncFolderCreated, folder.Name, staffUnit.Name));
                        }
                    }
                    else
                    {
                        LogMessage(string.Format(Resources.StaffDictionary_SyncUnitParentFolderNotSpecified, staffUnit.Name));
                    }
                }
            }
            catch (Exception ex)
            {
                context.RollbackChanges();
                LogMessage(string.Format(Resources.StaffDictionary_SyncCreatingUnitFolderError, staffUnit.Name, ex.Message));
            }
        }

		/// <summary>
		/// Transfers each of the container's users, skipping locked ones unless LoadDisabled is
		/// set. It then assigns managers in a second pass, once all of the unit's employees exist.
		/// </summary>
		private void TransferEmployees(ADUnit adUnit, StaffUnit staffUnit)
		{
			try
			{
				Dictionary<ADUser, StaffEmployee> employees = new Dictionary<ADUser, StaffEmployee>();

				// Перенос учетных записей
				foreach (ADUser user in adUnit.Users)
				{
					if (!user.IsLocked || settings.LoadDisabled)
					{
						StaffEmployee employee = TransferEmployee(user, staffUnit);
						if (employee != null)
							CreateEmployeeFolder(employee);
						// A failed transfer adds no entry, so the manager lookup skips that
						// user and goes on with the rest of the unit.
						if (employee != null)
							employees.Add(user, employee);
					}
				}
				SetEmployeesManagers(adUnit, employees);
			}
			catch (Exception ex)
			{
				LogMessage(ex.Message);
			}
		}

		/// <summary>
		/// Matches an AD user to an employee by account name. New employees are created, and
		/// employees from another unit are moved, only when SynchronizeNewMoved is set; employees
		/// flagged not to synchronize are skipped. On error the changes are rolled back and null is
		/// returned.
		/// </summary>
		private StaffEmployee TransferEmployee(ADUser adUser, StaffUnit staffUnit)
		{
			StaffEmployee employee = null;
			try
			{
				string accountName = adUser.AccountName;

				bool moved = false;
				bool added = false;
				employee = StaffService.FindEmpoyeeByAccountName(accountName);
				if (employee == null)
				{
					if (!settings.SynchronizeNewMoved)
						return null;
					// В случае нового сотрудника из AD, нового подразделения или перемещенного подразделения создаем копию
					employee = new StaffEmployee();
					staffUnit.AddEmployee(employee);
					employee.AccountName = accountName;
					added = true;
				}
				else
				{
					if (employee.ADsNotSynchronize)
						return null;
					if (employee.Unit != staffUnit)
					{
						// Новый объект за пределами корня синхронизации, необходимо перенести
						if (!settings.SynchronizeNewMoved)
							return null;
						context.AcceptChanges();
						// Saves are made before and after the move, as for units; the
						// CreateFolders setting is passed through to the service.
						StaffService.MoveEmployee(employee, staffUnit, settings.CreateFolders);
						context.AcceptChanges();
						moved = true;
					}
				}
				// The employee is marked before its fields are loaded, so cleanup keeps it even if
				// a later step fails.
				MarkAsTransferred(employee);
				if (!adUser.IsLocked || settings.LoadDisabled)
				{
				    LoadEmployee(adUser, employee, employee.AccountName);
				}

				// The SID is refreshed on every transfer and becomes null when the account name
				// cannot be resolved.
				employee.AccountSID = GetAccountSid(employee.AccountName);
				context.AcceptChanges();

				if (added)
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferredNewEmployee, employee.FullName, staffUnit.Name));
				else if (moved)
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferredMovedEmployee, employee.FullName, staffUnit.Name));
				else
					LogMessage(string.Format(Resources.StaffDictionary_SyncTransferredExistingEmployee, employee.FullName));

				return employee;
			}
			catch (Exception ex)
			{
				LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringEmployeeError, adUser.AccountName, ex.Message));
				context.RollbackChanges();
				return null;
			}
		}

		/// <summary>
		/// Resolves an NT account name to its SID string through Windows. An empty name or any
		/// failure, such as an unknown account, returns null instead of throwing.
		/// </summary>
		private string GetAccountSid(string accountName)
		{
			try
			{
				return string.IsNullOrEmpty(accountName) ? null : ((SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier))).Value;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Creates a personal folder only when folder creation is on, the employee has none, and
		/// the employee's unit has a folder. Ids of employees who got a folder are kept for
		/// SetFoldersRight at the end of the run.
		/// </summary>
		private void CreateEmployeeFolder(StaffEmployee staffEmployee)
		{
			try
			{
				if (settings.CreateFolders && staffEmployee.PersonalFolder == null)
				{
					if (staffEmployee.Unit.RootFolder != null)
					{
					    StaffService.CreateEmployeeFolder(staffEmployee);
						context.AcceptChanges();
						
                        if (staffEmployee.PersonalFolder != null)
						{
							employeesWithPersonalFolderCreated.Add(context.GetObjectRef(staffEmployee).Id);
							LogMessage(string.Format(Resources.StaffDictionary_SyncFolderCreated, staffEmployee.PersonalFolder.Name, staffEmployee.FullName));
						}
					}
					else
					{
						LogMessage(string.Format(Resources.StaffDictionary_SyncCannotCreatePersonalFolder, staffEmployee.Unit.Name, staffEmployee.FullName));
					}
				}
			}
			catch (Exception ex)
			{
				context.RollbackChanges();
				LogMessage(string.Format(Resources.StaffDictionary_SyncCreatingEmployeeFolderError, staffEmployee.FullName, ex.Message));
			}
		}

		/// <summary>
		/// Reads the manager mapping again for every user in the dictionary, after the whole unit
		/// has been transferred. A manager in a unit processed later is still not found at this
		/// point.
		/// </summary>
		private void SetEmployeesManagers(ADUnit adUnit, Dictionary<ADUser, StaffEmployee> employees)
		{
			// Распределение по руководителям
			foreach (ADUser user in adUnit.Users)
			{
				if (employees.ContainsKey(user) && ExistsMapping("Manager"))
				{
					LoadManager(employees[user], GetADMappedString("Manager", user));
				}
			}
		}
		#endregion Transfer

		#region Utility
		private bool Canceling()
		{
			return ILongProcessManagerMethods.Canceling(syncManager);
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

		/// <summary>
		/// Besides flagging the unit, every ancestor gets ChildTransferred, which keeps cleanup
		/// from deleting the parents of synced units.
		/// </summary>
		private void MarkAsTransferred(StaffUnit unit)
		{
			AddState(unit, UnitState.Transferred);
			// Добавляем пометку ChildTransferred для родителей
			for (StaffUnit parent = unit.ParentUnit; parent != null; parent = parent.ParentUnit)
			{
				AddState(parent, UnitState.ChildTransferred);
			}
		}

		/// <summary>
		/// Every ancestor gets ChildIsRoot, so cleanup does not delete units that contain a
		/// synchronization root.
		/// </summary>
		private void MarkAsRoot(StaffUnit unit)
		{
			AddState(unit, UnitState.Root);
			// Добавляем пометку ChildIsRoot для родителей
			for (StaffUnit parent = unit.ParentUnit; parent != null; parent = parent.ParentUnit)
			{
				AddState(parent, UnitState.ChildIsRoot);
			}
		}

		/// <summary>
		/// Flags are combined by bitwise OR under the unit's object id, so Root (1) followed by
		/// Transferred (4) is stored as 5.
		/// </summary>
		private void AddState(StaffUnit unit, UnitState state)
		{
			Guid id = context.GetObjectRef(unit).Id;
			if (states.ContainsKey(id))
			{
				states[id] |= state;
			}
			else
			{
				states.Add(id, state);
			}
		}

		/// <summary>
		/// True only when every bit of st is set, so a stored 5 passes for Transferred (4) but not
		/// for ChildTransferred (8). A unit with no entry returns false.
		/// </summary>
		private bool CheckState(StaffUnit unit, UnitState st)
		{
			UnitState unitState;
			Guid id = context.GetObjectRef(unit).Id;
			bool contains = states.TryGetValue(id, out unitState);
			return contains && ((unitState & st) == st);
		}

		/// <summary>
		/// Returns the nearest unit flagged Root, counting the unit itself, or else the topmost
		/// ancestor; null input returns null.
		/// </summary>
		private StaffUnit FindRootUnit(StaffUnit unit)
		{
			while (unit != null)
			{
				if (CheckState(unit, UnitState.Root))
					return unit;
				if (unit.ParentUnit != null)
					unit = unit.ParentUnit;
				else
					 return unit;
			}

			return unit;
		}

		/// <summary>
		/// Each value is a separate bit, so one stored value can hold several of these states at
		/// once.
		/// </summary>
		[Flags]
		private enum UnitState
		{
			None = 0,
			Root = 1,
			Domain = 2,
			Transferred = 4,
			ChildTransferred = 8,
			ChildIsRoot = 16,
			Created = 32,
			Moved = 64,
		}

		/// <summary>
		/// Field names are compared after upper-casing both sides, so a mapping for "firstname"
		/// matches "FirstName".
		/// </summary>
		private bool ExistsMapping(string fieldName)
		{
			string name = fieldName.ToUpperInvariant();
			return Staff.ADsMapping.Any(mapping => string.CompareOrdinal(mapping.FieldName.ToUpperInvariant(), name) == 0);
		}

		private StaffADsMapping GetMapping(string fieldName)
		{
			string name = fieldName.ToUpperInvariant();
			return Staff.ADsMapping.FirstOrDefault(mapping => string.CompareOrdinal(mapping.FieldName.ToUpperInvariant(), name) == 0);
		}

		/// <summary>
		/// Callers check ExistsMapping first; without a mapping, GetMapping returns null and
		/// reading ADsName throws a NullReferenceException.
		/// </summary>
		private string GetADMappedString(string fieldName, ADUser user)
		{
			StaffADsMapping mapping = GetMapping(fieldName);
			return user.GetString(mapping.ADsName);
		}
		private int? GetADMappedInt(string fieldName, ADUser user)
		{
			StaffADsMapping mapping = GetMapping(fieldName);
			return user.GetInt(mapping.ADsName);
		}
		#endregion Utility

		#region Util
		private void LogMessage(string message)
		{
			syncManager.LogMessage(message);
		}

		/// <summary>
		/// Trims first and then truncates, so Left(3, " abcd ") returns "abc", and a null string
		/// returns null.
		/// </summary>
		private static string Left(int lenght, string str)
		{
			if (str == null)
				return null;
			string trimmed = str.Trim();
			if (trimmed.Length > lenght)
				return trimmed.Substring(0, lenght);
			else
				return trimmed;
		}

		/// <summary>
		/// Records the employee's object id; CleanUpEmployees spares every employee whose id is in
		/// this set.
		/// </summary>
		private void MarkAsTransferred(StaffEmployee employee)
		{
			transferredEmployees.Add(context.GetObjectRef(employee).Id);
		}

		private bool MarkedAsTransferred(StaffEmployee employee)
		{
			return transferredEmployees.Contains(context.GetObjectRef(employee).Id);
		}

		#endregion

		/// <summary>
		/// A queue item pairing a staff unit with the LDAP path of its matched AD container. A null
		/// path means the unit was not matched, so neither existing children nor new containers can
		/// be matched beneath it.
		/// </summary>
		private class SyncContext
		{
			public SyncContext(StaffUnit parentUnit, string parentAdPath)
			{
				ParentUnit = parentUnit;
				ParentAdPath = parentAdPath;
			}

			public StaffUnit ParentUnit { get; set; }
			public string ParentAdPath { get; set; }
		}

		/// <summary>
		/// Per-run UnitState flags keyed by each unit's object id; they are filled during transfer
		/// and read by cleanup.
		/// </summary>
		private readonly Dictionary<Guid, UnitState> states;
		/// <summary>
		/// Units waiting to have their children processed, consumed in first-in, first-out order by
		/// TransferUnits.
		/// </summary>
		private readonly Queue<SyncContext> tasks;
		private readonly HashSet<Guid> transferredEmployees;
		/// <summary>
		/// Employee ids whose personal folder was created in this run, used by SetFoldersRight.
		/// </summary>
		private readonly HashSet<Guid> employeesWithPersonalFolderCreated;


		private readonly ObjectContext context;
		private readonly IADSynchronizationSettings settings;
		/// <summary>
		/// Set by StartTransfer, and used for all logging and cancellation checks.
		/// </summary>
		private ILongProcessManager syncManager;
	}
}
