/*
 * Pushes a tree of staff units and their employees into Active Directory organizational units and
 * user objects, then can delete AD objects that were not matched. StartTransfer resets the per-run
 * state, transfers the given root units, and drains a queue of child tasks level by level. Each
 * task pairs a staff unit with the AD path of its counterpart. Units record flags in a dictionary
 * keyed by AD Id, and users record their Id in a set; the clean-up pass reads both to decide what
 * to keep. The sync manager passed to StartTransfer supplies cancellation and logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory.ADSync;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.BackOffice.CardLib.CardDefs;

namespace CalleFen.BackOffice.ObjectModel.Services.Entities.ActiveDirectory
{
    internal sealed class StaffUnitADSaver
    {
        public StaffUnitADSaver(ObjectContext context, IADSynchronizationSettings settings)
        {
            this.context = context;
            this.settings = settings;
            this.transferredItems = new HashSet<Guid>();
            this.states = new Dictionary<Guid, UnitState>();
            this.tasks = new Queue<UnitSyncChildsTask>();
        }

        /// <summary>
        /// AddState combines these bits per AD unit, and CheckState asks whether all given bits are
        /// set. Domain marks units found to be a domain root, Transferred marks units that were
        /// written, and ChildTransferred marks the ancestors of a written unit.
        /// </summary>
        [Flags]
        private enum UnitState
        {
            None = 0,
            Domain = 1,
            Transferred = 2,
            ChildTransferred = 4,
            Created = 8,
            Moved = 16,
        }

        /// <summary>
        /// Work item for the level-by-level pass: the staff unit whose children still need
        /// transferring, and the AD path they should go under. A null path means there is no AD
        /// parent, so the children can be updated but not created or moved.
        /// </summary>
        private class UnitSyncChildsTask
        {
            public UnitSyncChildsTask(StaffUnit unit, string adUnitPath)
            {
                this.Unit = unit;
                this.AdUnitPath = adUnitPath;
            }

            public StaffUnit Unit { get; set; }

            public string AdUnitPath { get; set; }
        }

        #region Singleton enteties

        private Staff Staff
        {
            // Fetched from the context on every access; the mapping code reads ADsMapping through
            // it many times.
            get { return this.context.GetObject<Staff>(RefStaff.ID); }
        }

        private UserSession Session
        {
            // Supplies the card manager used to read raw employee rows for field mappings.
            get { return this.context.GetService<UserSession>(); }
        }

        #endregion

        private readonly ObjectContext context;
        private readonly IADSynchronizationSettings settings;
        /// <summary>
        /// Keyed by AD unit Id (the parsed NativeGuid); cleared at the start of each run.
        /// </summary>
        private readonly Dictionary<System.Guid, UnitState> states;
        /// <summary>
        /// Ids of AD users written this run; in a transferred unit, users missing from this set are
        /// deleted during clean-up.
        /// </summary>
        private readonly HashSet<System.Guid> transferredItems;
        /// <summary>
        /// First in, first out, so units below the roots are handled one level at a time.
        /// </summary>
        private readonly Queue<UnitSyncChildsTask> tasks;
        /// <summary>
        /// Set by StartTransfer; Canceling and LogMessage dereference it, so no other method may
        /// run before StartTransfer.
        /// </summary>
        private ILongProcessManager syncManager;

        #region Transfering data

        public void StartTransfer(IEnumerable<StaffUnit> staffUnits, ILongProcessManager syncManager)
        {
            this.syncManager = syncManager;
            // State left from a previous run must be cleared, or stale Transferred marks would
            // keep objects from being deleted.
            this.transferredItems.Clear();
            this.states.Clear();
            this.tasks.Clear();

            // Roots are transferred with no AD parent, so they are only located and updated, never
            // created or moved.
            this.TransferUnitsToAD(staffUnits, null, true);

            while (this.tasks.Count > 0 && !this.Canceling())
            {
                try
                {
                    var task = this.tasks.Dequeue();
                    // An empty path means sync was disabled, the lookup failed or an error
                    // occurred, so the children get no AD parent.
                    var adUnit = string.IsNullOrEmpty(task.AdUnitPath) ? null : new ADUnit(task.AdUnitPath);
                    this.TransferUnitsToAD(task.Unit.Units, adUnit);
                }
                catch (Exception ex)
                {
                    // A failing task is logged, and the loop goes on with the next one.
                    LogMessage(ex.Message);
                }
            }

            // Clean-up needs the states of the whole run, so it runs only after the queue is empty
            // and only if the run was not cancelled.
            if (this.settings.DeleteItems && !this.Canceling())
            {
                foreach (var staffUnit in staffUnits)
                {
                    CleanUpADUnit(staffUnit);
                }
            }
        }

        private void CleanUpADUnit(StaffUnit unit)
        {
            // Staff units with no AD counterpart are skipped.
            ADUnit adUnit = StaffADSearcher.GetUnitDirectoryEntry(unit);
            if (adUnit != null)
            {
                CleanUpADUnit(adUnit);
            }
        }

        private void CleanUpADUnit(ADUnit adUnit)
        {
            try
            {
                // A unit is kept if it was written, lies above a written unit, is a domain, has no
                // parent, or sits directly under a domain. Any other unit is removed with its
                // whole subtree. Example: if only OU=C,OU=B,OU=A is written, then B and A carry
                // ChildTransferred and survive, while an unmarked sibling OU=D under A is deleted.
                if (this.CheckState(adUnit, UnitState.Transferred) || 
                    this.CheckState(adUnit, UnitState.ChildTransferred) || 
                    this.CheckState(adUnit, UnitState.Domain) || 
                    adUnit.DirectoryEntry.Parent == null || 
                    StaffADSearcher.IsDomain(adUnit.DirectoryEntry.Parent))
                {
                    if (this.settings.SynchronizeChildren)
                    {
                        // Each child is cleaned inside its own try block, so one failure does not
                        // stop its siblings.
                        foreach (var childAdUnit in adUnit.Units)
                        {
                            CleanUpADUnit(childAdUnit); // Обход в глубину
                        }
                    }
                    // Users are pruned only in units written this run; an ancestor marked only
                    // ChildTransferred keeps all of its users.
                    if (this.CheckState(adUnit, UnitState.Transferred)) 
                    {
                        this.CleanUpADUsers(adUnit.Users);
                    }
                    return;
                }

                DeleteADUnit(adUnit);
            }
            catch (Exception ex)
            {
                this.LogMessage(ex.Message);
            }
        }

        private void CleanUpADUsers(IEnumerable<ADUser> users)
        {
            try
            {
                // The try wraps the whole loop, so one failing deletion ends the pass for the
                // remaining users of this unit.
                foreach (ADUser user in users)
                {
                    if (!this.MarkedAsTransferred(user))
                    {
                        DeleteADUser(user);
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogMessage(ex.Message);
            }
        }

        private void TransferUnitsToAD(IEnumerable<StaffUnit> staffUnits, ADUnit parentADUnit, bool root = false)
        {
            foreach (StaffUnit staffUnit in staffUnits)
            {
                if (this.Canceling())
                {
                    return;
                }

                UnitSyncChildsTask nextSyncChildsTask = TransferUnitToAD(staffUnit, parentADUnit, root);
                // With SynchronizeChildren off, only the given units are transferred; their tasks
                // are built and then dropped.
                if (this.settings.SynchronizeChildren && nextSyncChildsTask != null)
                {
                    this.tasks.Enqueue(nextSyncChildsTask);
                }
            }
        }

        private UnitSyncChildsTask TransferUnitToAD(StaffUnit unit, ADUnit parentADUnit, bool root = false)
        {
            try
            {
                // Flagged units are not written, but the task still lets their children be
                // visited, with no AD parent.
                if (unit.ADsNotSynchronize)
                {
                    return new UnitSyncChildsTask(unit, null);
                }

                bool newCreated = false;
                bool domain;
                ADUnit existingUnit = null;
                // Finds the unit's AD entry and reports whether it is a domain root; a miss is
                // logged and may lead to a new unit being created below.
                DirectoryEntry directoryEntry = StaffADSearcher.GetDirectoryEntry(unit, out domain);
                if (directoryEntry == null)
                {
                    this.LogMessage(string.Format(Resources.StaffDictionary_SyncCannotFindADUnit, unit.Name));
                }
                if (directoryEntry != null)
                {
                    existingUnit = new ADUnit(directoryEntry);
                }

                // Domain roots are never renamed, moved or written; their path only serves as the
                // parent for the children.
                if (domain)
                {
                    this.AddState(existingUnit, UnitState.Domain);
                    return new UnitSyncChildsTask(unit, existingUnit.Path);
                }

                // Moving and creating need a known AD parent and SynchronizeNewMoved; the parent
                // match compares NativeGuid strings, ignoring case.
                if (parentADUnit != null && this.settings.SynchronizeNewMoved)
                {
                    if (directoryEntry != null)
                    {
                        if (!String.Equals(
                            parentADUnit.DirectoryEntry.NativeGuid,
                            existingUnit.DirectoryEntry.Parent.NativeGuid,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // MoveTo also sets the RDN to OU=<escaped staff name>, so a move
                            // renames the unit in the same step.
                            MoveADUnit(directoryEntry, parentADUnit, unit.Name);
                        }
                    }
                    else
                    {
                        // The new entry exists only in the cache until CommitChanges below.
                        directoryEntry = AddNewUnitToAD(unit, parentADUnit);
                        newCreated = true;
                    }
                }

                if (directoryEntry != null)
                {
                    LogMessage(string.Format(Resources.StaffDictionary_SyncTransferringUnitToAD, unit.Name, directoryEntry.Path));

                    // The entry is disposed when this block ends; the task carries only its path,
                    // and the next level binds again from that path.
                    using (directoryEntry)
                    {
                        var changedNameADUnit = new ADUnit(directoryEntry);
                        bool renamed = false;

                        // New units already got the staff name as their RDN and domains keep
                        // theirs, so only existing OUs whose name differs, ignoring case, are
                        // renamed.
                        if (!newCreated && !StaffADSearcher.IsDomain(directoryEntry) &&
                            !string.Equals(changedNameADUnit.UnitName, unit.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            changedNameADUnit.UnitName = unit.Name;
                            renamed = true;
                        }

                        SaveUnitToAD(unit, changedNameADUnit);
                        // The commit happens before marking, so a failed commit leaves the unit
                        // unmarked and falls into the catch.
                        directoryEntry.CommitChanges();

                        this.MarkAsTransferred(changedNameADUnit);
                        // Stores the AD identity on the staff record; the path is refreshed only
                        // after a rename, and only when a path was stored before.
                        unit.ADsID = changedNameADUnit.NativeId;
                        if (renamed && !string.IsNullOrEmpty(unit.ADsPath))
                        {
                            unit.ADsPath = changedNameADUnit.Path;
                        }

                        // Saves the new ADsID and ADsPath in the object context before employees
                        // are handled.
                        this.context.AcceptChanges();
                        
                        // Each employee catches its own errors, so one bad employee does not stop
                        // the unit or its children.
                        foreach (var e in unit.Employees)
                        {
                            if (this.Canceling())
                            {
                                break;
                            }
                            this.TransferEmployeeToAD(e, changedNameADUnit);
                        }

                        return new UnitSyncChildsTask(unit, changedNameADUnit.Path);
                    }
                }
            }
            catch (Exception ex)
            {
                // Pending object changes are dropped, and the unit gets a null-path task, so its
                // children run without an AD parent.
                this.context.RollbackChanges();
                LogMessage(String.Format("Error occured while transferring company/department '{0}' to Active Directory: {1}", unit.Name, ex.Message));
            }
            return new UnitSyncChildsTask(unit, null);
        }

        private void TransferEmployeeToAD(StaffEmployee employee, ADUnit parentADUnit)
        {
            try
            {
                if (employee.ADsNotSynchronize)
                {
                    return;
                }

                // Employees without an account name cannot be matched to an AD user and are
                // skipped.
                if (string.IsNullOrEmpty(employee.AccountName))
                {
                    return;
                }

                string userFullName = GetUserFullName(employee);
                bool newCreated = false;

                // Unless NotCheckDomain is set, the domain named in the account is turned into an
                // LDAP domain entry. Its DN is compared, ignoring case, with the DN of the domain
                // that holds the target unit, and a mismatch skips the employee.
                if (!this.settings.NotCheckDomain)
                {
                    // Проверяем, что домен учетной записи сотрудника совпадает с доменом в котором он добавляется.
                    string userDomainName = StaffADSearcher.GetDomainName(employee.AccountName); //Имя домена
                    DirectoryEntry userLdapDomain = StaffADSearcher.FriendlyDomainToLdapDomain(userDomainName);

                    DirectoryEntry unitLdapDomain = StaffADSearcher.GetLdapDomain(parentADUnit.DirectoryEntry);

                    var userDomain = new ADDomain(userLdapDomain);
                    var unitDomain = new ADDomain(unitLdapDomain);

                    if (!String.Equals(userDomain.DistinguishedName, unitDomain.DistinguishedName, StringComparison.OrdinalIgnoreCase))
                    {
                        LogMessage(String.Format(Resources.StaffDictionary_SyncEmployeeDomainDifferFromUnitDomain, userFullName));
                        return;
                    }
                }

                // The sync manager also serves as the logger, so it must implement IMessageLogger,
                // or this cast throws InvalidCastException.
                var directoryEntry = StaffADSearcher.FindEmployeeDirectoryEntry(employee.AccountName, (IMessageLogger)this.syncManager);

                if (this.settings.SynchronizeNewMoved)
                {
                    if (directoryEntry == null)
                    {
                        // New users get CN=<escaped full name> and a sAMAccountName taken from the
                        // account name; the object is written on the commit below.
                        directoryEntry = AddNewUserToAD(employee, parentADUnit.DirectoryEntry);
                        newCreated = true;
                    }
                    else if (!Equals(directoryEntry.Parent.NativeGuid, parentADUnit.DirectoryEntry.NativeGuid))
                    {
                        try
                        {
                            // MoveTo also renames the user to CN=<escaped full name>. A failure is
                            // rethrown with the employee's display name, account and department
                            // for the log. The parent check above uses object.Equals on NativeGuid
                            // strings, so case matters there.
                            MoveADUser(directoryEntry, parentADUnit, userFullName);
                        }
                        catch (Exception moveException)
                        {
                            string accountName = !string.IsNullOrEmpty(employee.AccountName)
                                ? employee.AccountName
                                : Resources.StaffUnitADSaver_UnspecifiedEmployeeAccount;
                            throw new StaffADSyncException(
                                string.Format(Resources.StaffUnitADSaver_UnableToSyncEmployee, employee.DisplayName, accountName, employee.DepartmentName),
                                moveException);
                        }
                    }
                }

                if (directoryEntry != null)
                {
                    using (directoryEntry)
                    {
                        var adUser = new ADUser(directoryEntry);
                        // Newly created users already have the full name as their CN, so only
                        // existing users whose name differs are updated.
                        if (!newCreated && !string.Equals(adUser.FullName, userFullName, StringComparison.OrdinalIgnoreCase))
                        {
                            adUser.FullName = userFullName; 
                        }

                        SaveUserToAD(employee, adUser);

                        directoryEntry.CommitChanges();

                        // Recording the Id keeps this user from being deleted by the clean-up
                        // pass.
                        this.MarkAsTransferred(adUser);
                    }
                }
            }
            catch (StaffADSyncException ex)
            {
                var sb = new StringBuilder();

                // Example log text: the wrapper message, followed by ' (<inner message, trimmed>)'
                // when the inner exception has a message.
                sb.Append(ex.Message);
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                {
                    sb.Append(" (");
                    sb.Append(ex.InnerException.Message.Trim());
                    sb.Append(")");
                }

                LogMessage(sb.ToString());
            }
            catch (Exception ex)
            {
                LogMessage(ex.Message);
            }
        }

        private void SaveUnitToAD(StaffUnit staffUnit, ADUnit adUnit)
        {
            // ADUnit's setters skip empty values, so clearing a field in staff does not clear it
            // in AD.
            adUnit.Description = staffUnit.Comments;
            adUnit.Phone = staffUnit.Phone;
            adUnit.Fax = staffUnit.Fax;

            SaveAddressToAD(staffUnit, adUnit);
        }

        private static void SaveAddressToAD(StaffUnit staffUnit, ADUnit adUnit)
        {
            // Only the first contact address is used. ZipCode, City and Address are joined by ', '
            // with empty parts skipped, so zip 'Z', no city and address 'A' give 'Z, A'. If all
            // three are empty, the AD attribute is left as it is.
            StaffAddresse staffAddress = staffUnit.Addresses.FirstOrDefault(addr => addr.AddressType == StaffAddresseAddressType.ContactAddress);
            if (staffAddress != null)
            {
                var addressBuilder = new StringBuilder();

                if (!String.IsNullOrEmpty(staffAddress.ZipCode))
                {
                    addressBuilder.Append(staffAddress.ZipCode);
                }

                if (!String.IsNullOrEmpty(staffAddress.City))
                {
                    if (addressBuilder.Length > 0)
                    {
                        addressBuilder.Append(", ");
                    }

                    addressBuilder.Append(staffAddress.City);
                }

                if (!String.IsNullOrEmpty(staffAddress.Address))
                {
                    if (addressBuilder.Length > 0)
                    {
                        addressBuilder.Append(", ");
                    }

                    addressBuilder.Append(staffAddress.Address);
                }
                if (addressBuilder.Length > 0)
                {
                    adUnit.PostalAddress = addressBuilder.ToString();
                }
            }
        }

        private void SaveUserToAD(StaffEmployee staffEmployee, ADUser adUser)
        {
            // Each default field is written only when no AD mapping exists for it; names compare
            // without regard to case, so a mapping for 'phone' also suppresses Phone.
            if (!this.ExistsMapping("LastName"))
            {
                adUser.LastName = staffEmployee.LastName;
            }
            if (!this.ExistsMapping("FirstName"))
            {
                adUser.FirstName = staffEmployee.FirstName;
            }
            if (!this.ExistsMapping("MiddleName"))
            {
                adUser.MiddleName = staffEmployee.MiddleName;
            }
            if (!this.ExistsMapping("Comments"))
            {
                adUser.Comments = staffEmployee.Comments;
            }
            if (!this.ExistsMapping("Email"))
            {
                adUser.Email = staffEmployee.Email;
            }
            if (!this.ExistsMapping("Phone"))
            {
                adUser.Phone = staffEmployee.Phone;
            }
            if (!this.ExistsMapping("MobilePhone"))
            {
                adUser.MobilePhone = staffEmployee.MobilePhone;
            }
            if (!this.ExistsMapping("HomePhone"))
            {
                adUser.HomePhone = staffEmployee.HomePhone;
            }
            if (!this.ExistsMapping("Fax"))
            {
                adUser.Fax = staffEmployee.Fax;
            }
            if (!this.ExistsMapping("IPPhone"))
            {
                adUser.IpPhone = staffEmployee.IPPhone;
            }
            if (!this.ExistsMapping("RoomNumber"))
            {
                adUser.RoomNumber = staffEmployee.RoomNumber;
            }

            // Mappings then copy fields by name from the employee's row in the staff card's
            // employees section into the AD attribute named in the mapping.
            bool hasMapping = this.Staff.ADsMapping.Count > 0;
            if (hasMapping)
            {
                SectionData empSection = this.Session.CardManager.GetCardData(RefStaff.ID).Sections[RefStaff.Employees.ID];
                ObjectRef<StaffEmployee> empRef = this.context.GetObjectRef(staffEmployee);
                if (empRef != null)
                {
                    RowData empData = empSection.GetRow(empRef.Id);
                    if (empData != null)
                    {
                        foreach (StaffADsMapping mapping in this.Staff.ADsMapping)
                        {
                            // Position takes its value from PositionName rather than from a raw
                            // row field, and an empty name is skipped.
                            if (String.Equals(mapping.FieldName, "Position", StringComparison.OrdinalIgnoreCase))
                            {
                                if (!String.IsNullOrEmpty(staffEmployee.PositionName))
                                {
                                    adUser.SetValue(mapping.ADsName, staffEmployee.PositionName);
                                }
                            }
                            else
                            {
                                var fieldValue = empData.GetObject(mapping.FieldName);
                                if (fieldValue != null) //Если пусто, то поле не данное не имеет смысла устанавливать и может вызвать ошибку  
                                {
                                    // Null values and empty strings are not sent to AD; values of
                                    // other types are written as they come from the row.
                                    if (!(fieldValue is string) || ((string)fieldValue != string.Empty))
                                    {
                                        adUser.SetValue(mapping.ADsName, fieldValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static string GetUserFullName(StaffEmployee employee)
        {
            // Joins last, first and middle name with single spaces, skipping empty first or middle
            // parts; 'L', '', 'M' gives 'L M'. A null last name starts the result with a space.
            var sb = new StringBuilder(employee.LastName);

            if (!String.IsNullOrEmpty(employee.FirstName))
            {
                sb.Append(" ");
                sb.Append(employee.FirstName);
            }

            if (!String.IsNullOrEmpty(employee.MiddleName))
            {
                sb.Append(" ");
                sb.Append(employee.MiddleName);
            }

            return sb.ToString();
        }

        internal static string EscapeRdnValue(string value)
        {
            var sb = new StringBuilder();
            // Puts a backslash before each character reserved in an RDN value, before '#' only in
            // first position, and before a space only at the start or end. Example: ' A,B '
            // becomes '\ A\,B\ '.
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == ',' || c == '+' || c == '"' || c == '\\' || c == '<' || c == '>' || c == ';' || c == '=' || c == '/' ||
                    (c == '#' && i == 0) || (c == ' ' && (i == 0 || i == value.Length - 1)))
                {
                    sb.Append('\\');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        private void MoveADUnit(DirectoryEntry obj, ADUnit parentADUnit, string name)
        {
            // The RDN is rebuilt from the staff name, so the move also renames the unit.
            obj.MoveTo(parentADUnit.DirectoryEntry, "OU=" + EscapeRdnValue(name));
        }

        private DirectoryEntry AddNewUnitToAD(StaffUnit staffUnit, ADUnit parentADUnit)
        {
            // Creates an organizationalUnit child in the parent's cache; nothing reaches the
            // directory until the caller commits.
            return parentADUnit.DirectoryEntry.Children.Add("OU=" + EscapeRdnValue(staffUnit.Name), ADConstants.OrganizationUnit);
        }

        private void MoveADUser(DirectoryEntry entry, ADUnit parentADUnit, string name)
        {
            entry.MoveTo(parentADUnit.DirectoryEntry, "CN=" + EscapeRdnValue(name));
        }

        private DirectoryEntry AddNewUserToAD(StaffEmployee staffEmployee, DirectoryEntry parentEntry)
        {
            DirectoryEntry childEntry = parentEntry.Children.Add("CN=" + EscapeRdnValue(GetUserFullName(staffEmployee)), ADConstants.User);
            var adUser = new ADUser(childEntry);
            // Only sAMAccountName is set here; SaveUserToAD fills the other attributes before the
            // caller commits.
            adUser.SAMAccountName = StaffADSearcher.GetAccountNameWithoutDomain(staffEmployee.AccountName);
            return childEntry;
        }

        private void DeleteADUnit(ADUnit adUnit)
        {
            // DeleteTree removes the object together with everything below it.
            adUnit.DirectoryEntry.DeleteTree();
            adUnit.DirectoryEntry.CommitChanges();
        }

        private void DeleteADUser(ADUser adUser)
        {
            adUser.DirectoryEntry.DeleteTree();
            adUser.DirectoryEntry.CommitChanges();
        }

        #endregion

        private bool ExistsMapping(string fieldName)
        {
            // Both sides are uppercased with the invariant culture and compared ordinally, which
            // makes the match case-insensitive.
            string upperFieldName = fieldName.ToUpperInvariant();
            return this.Staff.ADsMapping.Any(mapping => String.CompareOrdinal(mapping.FieldName.ToUpperInvariant(), upperFieldName) == 0);
        }

        private StaffADsMapping GetMapping(string fieldName)
        {
            string upperFieldName = fieldName.ToUpperInvariant();
            return this.Staff.ADsMapping.FirstOrDefault(mapping => String.CompareOrdinal(mapping.FieldName.ToUpperInvariant(), upperFieldName) == 0);
        }

        private string GetADMappedString(string fieldName, ADUser user)
        {
            StaffADsMapping mapping = this.GetMapping(fieldName);
            return user.GetString(mapping.ADsName);
        }

        private void MarkAsTransferred(ADUnit unit)
        {
            // Add requires that the unit has no state entry yet; a second entry for the same Id
            // throws, and the caller's catch logs it.
            this.states.Add(unit.Id, UnitState.Transferred);

            var adUnit = unit;
            // Walks up the parent chain, OR-ing ChildTransferred into each ancestor, and stops at
            // the first parent that is missing or is a domain. Example: writing
            // OU=C,OU=B,OU=A,DC=x marks B and A; A's parent is the domain, so the walk ends there.
            do
            {
                if (adUnit.DirectoryEntry.Parent != null && !StaffADSearcher.IsDomain(adUnit.DirectoryEntry.Parent))
                {
                    adUnit = new ADUnit(adUnit.DirectoryEntry.Parent);
                    this.AddState(adUnit, UnitState.ChildTransferred);
                }
                else
                {
                    adUnit = null;
                }
            } while (adUnit != null);
        }

        private void MarkAsTransferred(ADUser user)
        {
            this.transferredItems.Add(user.Id);
        }

        private bool MarkedAsTransferred(ADUser user)
        {
            return this.transferredItems.Contains(user.Id);
        }

        private void AddState(ADUnit unit, UnitState state)
        {
            // Merges flags, so one unit can hold Domain, Transferred and ChildTransferred
            // together.
            if (states.ContainsKey(unit.Id))
            {
                states[unit.Id] |= state;
            }
            else
            {
                states.Add(unit.Id, state);
            }
        }

        private bool CheckState(ADUnit unit, UnitState st)
        {
            UnitState state;
            // True only if every bit of st is set; a unit with no entry counts as having none.
            return states.TryGetValue(unit.Id, out state) && ((state & st) == st);
        }

        private bool Canceling()
        {
            // Polled between units, employees and tasks; once it returns true, the remaining work
            // and the clean-up pass are skipped.
            return this.syncManager.Canceling();
        }

        private void AcceptChanges()
        {
            try
            {
                this.context.AcceptChanges();
            }
            catch (Exception ex)
            {
                LogMessage(ex.Message);
            }
        }

        private void LogMessage(string message)
        {
            this.syncManager.LogMessage(message);
        }
    }
}
