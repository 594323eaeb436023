/*
 * Maintains a partners directory held in one Partners object taken from the context. The directory
 * has a tree of companies and departments (units) with their employees, contacts, codes and bank
 * accounts, and a separate tree of groups whose entries point at units. It also keeps flat lists
 * of positions, organization types and titles, grid view-field lists, and employee display-name
 * formats. Changes are add, remove, move or copy operations on context collections, and objects
 * are identified by their context reference Id. Card kinds and view fields are looked up the
 * parent chain and fall back to Partners-level settings. Name and duplicate checks query the
 * server; new cards are added, saved and refreshed before they are attached and changes are
 * accepted.
 */
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.BackOffice.Localization;
using CalleFen.BackOffice.ObjectModel.Services.Entities;
using CalleFen.Platform;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.ObjectManager.SearchModel;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Search;
using CalleFen.Platform.Security.AccessControl;
using CalleFen.Platform.Utils.Maybe;
using ObjectFlags = CalleFen.Platform.ObjectModel.ObjectStateFlags;
using ObjectState = CalleFen.Platform.ObjectModel.ObjectState;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CalleFen.BackOffice.ObjectModel.Services
{
	/// <summary>
	/// Every member reaches data through the inherited Context, so an instance only works against
	/// the context it was created for.
	/// </summary>
	internal class PartnersService : ContextService, IPartnersService
	{
		/// <summary>
		/// These names have no matching section columns. They are added to field lists, resolved to
		/// resource captions, and handled by the switch in GetEmployeeDisplayString. Renaming one
		/// changes which stored format items and grid fields still resolve.
		/// </summary>
		private const string companyAddressSpecialFieldName = "Address";
		private const string employeeShortNameSpecialField = "EmplName";
		private const string employeeUnitNameSpecialField = "DepartmentName";
		private const string employeePositionNameSpecialField = "PositionName";
		private const string employeePositionShortNameSpecialField = "ShortPositionName";

		/// <summary>
		/// Looked up from the context on every access rather than cached, so each add or remove
		/// below acts on whatever object the context currently holds for RefPartners.ID.
		/// </summary>
		private Partners Partners { get { return Context.GetObject<Partners>(RefPartners.ID); } }
		private IMetadataProvider MetadataProvider { get { return Context.GetService<IMetadataProvider>(); } }
		private IBaseCardService BaseCardService { get { return Context.GetService<IBaseCardService>(); } }
		private ILockService LockService { get { return Context.GetService<ILockService>(); } }

		public PartnersEmployee Get(Guid employeeId)
		{
			return Context.GetObject<PartnersEmployee>(employeeId);
		}

		public PartnersCompany GetCompany(Guid companyId)
		{
			return Context.GetObject<PartnersCompany>(companyId);
		}

		/// <summary>
		/// A null parent makes the new unit top-level in Partners.Companies. The unit's Type is
		/// left at its default, and CanMoveUnit later depends on it.
		/// </summary>
		public PartnersCompany AddNewUnit(PartnersCompany parentUnit)
		{
			PartnersCompany unit = new PartnersCompany();
			if (parentUnit == null)
				Partners.Companies.Add(unit);
			else
				parentUnit.Companies.Add(unit);
			return unit;
		}

		/// <summary>
		/// Deletion is bottom-up. Employees go first, then each child unit recursively, then every
		/// group entry that references this unit anywhere in the group tree, and finally the unit
		/// leaves its parent or the root list.
		/// </summary>
		public void DeleteUnit(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			// The collection is copied first because DeleteEmployee removes items from
			// unit.Employees while the loop runs; the same holds for the child-unit loop below.
			foreach (PartnersEmployee e in new List<PartnersEmployee>(unit.Employees))
				DeleteEmployee(e);

			foreach (PartnersCompany childUnit in new List<PartnersCompany>(unit.Companies))
				DeleteUnit(childUnit);

			// FindUnitGroups returns a fresh list, so removing entries from group.Group inside
			// this loop does not disturb what is being enumerated.
			foreach (PartnersGroup unitGroups in FindUnitGroups(unit))
				RemoveGroupUnit(unitGroups, unit);

			if (unit.ParentCompany == null)
				Partners.Companies.Remove(unit);
			else
				unit.ParentCompany.Companies.Remove(unit);
		}

		public PartnersEmployee AddNewEmployee(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			PartnersEmployee employee = new PartnersEmployee();
			unit.Employees.Add(employee);
			return employee;
		}

		public void DeleteEmployee(PartnersEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");
			// Depends on the employee's Unit back-reference being set; the employee is removed
			// from that unit's collection.
			employee.Unit.Employees.Remove(employee);
		}

		/// <summary>
		/// Returns false in four cases. A top-level unit asked to go to the top level. An
		/// Organization placed under a Department. A Department made top-level. A target that is
		/// the unit itself or one of its descendants. A move to the unit's current non-null parent
		/// passes.
		/// </summary>
		public bool CanMoveUnit(PartnersCompany unit, PartnersCompany parentUnit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (parentUnit == null && unit.ParentCompany == null)
				return false;

			if (unit.Type == PartnersCompanyType.Organization && parentUnit != null && parentUnit.Type == PartnersCompanyType.Department)
				return false;

			if (unit.Type == PartnersCompanyType.Department && parentUnit == null)
				return false;

			// Walks from the proposed parent up to the root. Example: tree A > B > C, moving A
			// under C visits C, B, A; A matches, so the move would create a cycle and is refused.
			for (PartnersCompany p = parentUnit; p != null; p = p.ParentCompany)
				if (ObjectsEquals(unit, p))
					return false;

			return true;
		}

		public bool MoveUnit(PartnersCompany unit, PartnersCompany parentUnit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (CanMoveUnit(unit, parentUnit))
			{
				// A null parent means the top-level collection, mirroring AddNewUnit.
				ObjectCollection<PartnersCompany> collection = (parentUnit == null) ? Partners.Companies : parentUnit.Companies;
				Context.MoveObject(unit, collection);

				return true;
			}
			return false;
		}

		/// <summary>
		/// No per-employee checks are made: each employee is moved into unit.Employees in
		/// enumeration order. The unit argument is validated before employees.
		/// </summary>
		public void MoveEmployees(IEnumerable<PartnersEmployee> employees, PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (employees == null)
				throw Error.ArgumentNull("employees");
			foreach (PartnersEmployee employee in employees)
				Context.MoveObject(employee, unit.Employees);
		}

		/// <summary>
		/// Pushes the unit's NotAvailable flag down the whole subtree, to direct employees and to
		/// every descendant unit.
		/// </summary>
		public void PropagateNotAvailable(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			foreach (PartnersEmployee employee in unit.Employees)
			{
				// The flag is written only when it differs, so objects that already match are not
				// assigned.
				if (employee.NotAvailable != unit.NotAvailable)
					employee.NotAvailable = unit.NotAvailable;
			}

			foreach (PartnersCompany childUnit in unit.Companies)
			{
				if (childUnit.NotAvailable != unit.NotAvailable)
					childUnit.NotAvailable = unit.NotAvailable;

				// Recursion happens even when the child already matched, because deeper
				// descendants may still differ.
				PropagateNotAvailable(childUnit);
			}
		}

		public PartnersGroup AddNewGroup(PartnersGroup parentGroup)
		{
			PartnersGroup group = new PartnersGroup();
			if (parentGroup == null)
				Partners.Groups.Add(group);
			else
				parentGroup.Groups.Add(group);
			return group;
		}

		/// <summary>
		/// The copy is placed under parentGroup, or at the top level when it is null. An empty
		/// delegate is passed as CopyObject's last argument.
		/// </summary>
		public PartnersGroup CopyGroup(PartnersGroup group, PartnersGroup parentGroup)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			return Context.CopyObject(group,
				parentGroup == null ? Partners.Groups : parentGroup.Groups,
				delegate { });
		}

		/// <summary>
		/// Same rules as CanMoveUnit without the type checks: no top-level-to-top-level move and no
		/// move into the group itself or a descendant of it.
		/// </summary>
		public bool CanMoveGroup(PartnersGroup group, PartnersGroup parentGroup)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (parentGroup == null && group.ParentGroup == null)
				return false;

			for (PartnersGroup p = parentGroup; p != null; p = p.ParentGroup)
				if (ObjectsEquals(group, p))
					return false;

			return true;
		}

		public bool MoveGroup(PartnersGroup group, PartnersGroup parentGroup)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (CanMoveGroup(group, parentGroup))
			{
				ObjectCollection<PartnersGroup> collection = (parentGroup == null) ? Partners.Groups : parentGroup.Groups;
				Context.MoveObject(group, collection);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only detaches the group from its parent or from the root list; this method does nothing
		/// separate for subgroups or entries.
		/// </summary>
		public void DeleteGroup(PartnersGroup group)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (group.ParentGroup == null)
				Partners.Groups.Remove(group);
			else
				group.ParentGroup.Groups.Remove(group);
		}

		/// <summary>
		/// A unit can be referenced at most once per group, compared by reference Id. Null means
		/// the unit was already present and nothing was added, so callers must handle a null
		/// result.
		/// </summary>
		public PartnersGroupGroup AddUnitToGroup(PartnersGroup group, PartnersCompany company)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (company == null)
				throw Error.ArgumentNull("company");

			if (!group.Group.Any(item => ObjectsEquals(item.Department, company)))
			{
				PartnersGroupGroup groupGroup = new PartnersGroupGroup();
				groupGroup.Department = company;
				group.Group.Add(groupGroup);
				return groupGroup;
			}

			return null;
		}

		public void RemoveGroupUnits(PartnersGroup group, IEnumerable<PartnersCompany> units)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (units == null)
				throw Error.ArgumentNull("units");

			foreach (PartnersCompany unit in units)
			{
				RemoveGroupUnit(group, unit);
			}
		}

		/// <summary>
		/// Only the first entry referencing the unit is removed; a missing unit is silently
		/// ignored.
		/// </summary>
		public void RemoveGroupUnit(PartnersGroup group, PartnersCompany unit)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (unit == null)
				throw Error.ArgumentNull("unit");

			PartnersGroupGroup groupGroup = group.Group.FirstOrDefault(item => ObjectsEquals(item.Department, unit));
			if (groupGroup != null)
			{
				group.Group.Remove(groupGroup);
			}
		}

		public List<PartnersGroup> FindUnitGroups(PartnersCompany company)
		{
			if (company == null)
				throw Error.ArgumentNull("company");
			return FindUnitGroups(company, Partners.Groups);
		}

		/// <summary>
		/// Depth-first search of the group tree: a group is listed when its own entries reference
		/// the company, before the matches among its subgroups. Each group is visited once, so it
		/// appears at most once.
		/// </summary>
		private List<PartnersGroup> FindUnitGroups(PartnersCompany company, IEnumerable<PartnersGroup> groups)
		{
			if (company == null)
				throw Error.ArgumentNull("company");
			if (groups == null)
				throw Error.ArgumentNull("groups");
			List<PartnersGroup> result = new List<PartnersGroup>();
			foreach (PartnersGroup group in groups)
			{
				if (group.Group.Any(item => ObjectsEquals(item.Department, company)))
					result.Add(group);
				result.AddRange(FindUnitGroups(company, group.Groups));
			}
			return result;
		}

		/// <summary>
		/// With selection, entries without a Department are kept, and so are entries whose unit is
		/// available. Otherwise the live collection is returned, not a copy.
		/// </summary>
		public IEnumerable<PartnersGroupGroup> GetGroupItems(PartnersGroup group, bool selection)
		{
			if (group == null)
				throw Error.ArgumentNull("group");

			if (selection)
				return group.Group.Where(item => item.Department == null || !item.Department.NotAvailable);
			else
				return group.Group;
		}

		public void RemoveGroupItems(PartnersGroup group, IEnumerable<PartnersGroupGroup> items)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (items == null)
				throw Error.ArgumentNull("items");
			foreach (PartnersGroupGroup item in items)
				group.Group.Remove(item);
		}

		public void DeletePosition(PartnersPosition position)
		{
			if (position == null)
				throw Error.ArgumentNull("position");
			Partners.Positions.Remove(position);
		}

		public PartnersPosition AddNewPosition()
		{
			PartnersPosition position = new PartnersPosition();
			Partners.Positions.Add(position);
			return position;
		}

		/// <summary>
		/// Works in two stages. First it checks the loaded positions, case-insensitively, skipping
		/// the position itself by reference Id. If none match, it asks the server for a stored
		/// position with this name and a different RowID. An empty name throws ArgumentNull just
		/// like null.
		/// </summary>
		public bool OtherPositionWithSameNameExists(PartnersPosition position, string name)
		{
			if (position == null)
				throw Error.ArgumentNull("position");
			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			var result = Partners.Positions.Any(oldPosition => oldPosition != null
				&& !ObjectsEquals(oldPosition, position)
				&& String.Equals(oldPosition.Name, name, StringComparison.OrdinalIgnoreCase));

			if (!result)
			{
				// The server query only runs when the loaded positions found nothing; it also
				// covers rows not loaded into the context.
				QueryObject query = new QueryObject(PartnersPosition.NameProperty.Name, name);
				query.Operation = QueryOperation.And;
				query.AddCriterion("RowID", Context.GetObjectRef(position).Id, CompareOperation.NotEqual);
				result = Context.FindObject<PartnersPosition>(query) != null;
			}

			return result;
		}

		/// <summary>
		/// Same as the three-argument overload with attachToUnit true.
		/// </summary>
		public PartnersDepartmentCard OpenOrCreateDepartmentCard(PartnersCompany unit, out bool createNew)
		{
			return OpenOrCreateDepartmentCard(unit, true, out createNew);
		}

		/// <summary>
		/// The kind comes from GetUnitCardKind. With no kind the result is null and createNew stays
		/// false, even if a card is already attached. createNew is true only when this call created
		/// a card.
		/// </summary>
		public PartnersDepartmentCard OpenOrCreateDepartmentCard(PartnersCompany unit, bool attachToUnit, out bool createNew)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			createNew = false;

			KindsCardKind cardKind = GetUnitCardKind(unit);
			if (cardKind != null)
			{
				StatesCardKindStateSetting cardKindSetting = Context.GetService<IStateService>().GetPreferredCardKindSetting(cardKind);

				// An existing card is reused, but its kind is overwritten on every call. When a
				// preferred setting exists, its state is reset to that setting's first state as
				// well.
				if (unit.CardDepartment != null)
				{
					unit.CardDepartment.SystemInfo.CardKind = cardKind;
					if (cardKindSetting != null)
						unit.CardDepartment.SystemInfo.State = cardKindSetting.FirstState;
					return unit.CardDepartment;
				}

				ObjectState state = ServiceUtil.GetService<IObjectStateService>(Context).GetObjectState(unit);
				Guid unitId = Context.GetObjectRef(unit).Id;
				UserSession session = ServiceUtil.GetService<UserSession>(Context);

				// A card may be created only when the unit is still new (the New bit is set in its
				// state flags) or the user has WriteData on the unit's row in the Companies
				// section. Otherwise the method falls through and returns null.
				if (((int)state.Flags & (int)ObjectFlags.New) == (int)ObjectFlags.New || session.AccessManager.AccessCheck(SecureObjectType.Object, unitId, RefPartners.Companies.ID, (int)CardDataRights.WriteData))
				{
					PartnersDepartmentCard card = new PartnersDepartmentCard();
					card.SystemInfo.CardKind = cardKind;
					if (cardKindSetting != null)
						card.SystemInfo.State = cardKindSetting.FirstState;

					// The card is added and saved before anything links to it. RefreshObject takes
					// it by ref, so from here on the card variable holds whatever the context
					// returns.
					Context.AddObject(card);
					Context.SaveObject(card);

					Context.RefreshObject(ref card);

					// With attachToUnit false the card is still saved but not linked, and the
					// unit's pending changes are not accepted here.
					if (attachToUnit)
					{
						unit.CardDepartment = card;
						Context.AcceptChanges();
					}
					createNew = true;
					return card;
				}
			}
			return null;
		}

		/// <summary>
		/// Follows OpenOrCreateDepartmentCard, but a new card is always attached. The result is
		/// read back from employee.CardEmployee, so it is null when no card existed and creation
		/// was not allowed.
		/// </summary>
		public PartnersEmployeeCard OpenOrCreateEmployeeCard(PartnersEmployee employee, out bool createNew)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");
			createNew = false;

			KindsCardKind cardKind = GetEmployeeCardKind(employee);
			if (cardKind != null)
			{
				StatesCardKindStateSetting cardKindSetting = Context.GetService<IStateService>().GetPreferredCardKindSetting(cardKind);
				if (employee.CardEmployee != null)
				{
					employee.CardEmployee.SystemInfo.CardKind = cardKind;
					if (cardKindSetting != null)
						employee.CardEmployee.SystemInfo.State = cardKindSetting.FirstState;
				}
				else
				{
					ObjectState state = ServiceUtil.GetService<IObjectStateService>(Context).GetObjectState(employee);
					Guid employeeId = Context.GetObjectRef(employee).Id;
					UserSession session = ServiceUtil.GetService<UserSession>(Context);

					// Same permission rule as for units, checked against the employee's row in the
					// Employees section.
					if (((int)state.Flags & (int)ObjectFlags.New) == (int)ObjectFlags.New || session.AccessManager.AccessCheck(SecureObjectType.Object, employeeId, RefPartners.Employees.ID, (int)CardDataRights.WriteData))
					{
						PartnersEmployeeCard card = new PartnersEmployeeCard();
						card.SystemInfo.CardKind = cardKind;
						if (cardKindSetting != null)
							card.SystemInfo.State = cardKindSetting.FirstState;

						Context.AddObject(card);
						Context.SaveObject(card);
						Context.RefreshObject(ref card);

						employee.CardEmployee = card;
						Context.AcceptChanges();
						createNew = true;
					}
				}

				return employee.CardEmployee;
			}

			return null;
		}

		/// <summary>
		/// Kind inheritance: the unit's own Kind if it is specified, otherwise the nearest
		/// ancestor's. Above the top-level unit comes the Partners user-settings kind, and null if
		/// that is not specified either. Example: organization O (none) &gt; department D (kind K)
		/// &gt; subdepartment S (none) gives K for S.
		/// </summary>
		public KindsCardKind GetUnitCardKind(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			if (unit.KindSpecified)
				return unit.Kind;

			if (unit.ParentCompany == null)
				return Partners.UserSettings.UnitKindSpecified ? Partners.UserSettings.UnitKind : null;
			return GetUnitCardKind(unit.ParentCompany);
		}

		/// <summary>
		/// An employee's own kind wins; otherwise the unit chain is searched through
		/// GetUnitEmployeeCardKind. A null Unit then throws ArgumentNull there.
		/// </summary>
		public KindsCardKind GetEmployeeCardKind(PartnersEmployee employee)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			if (employee.CardEmployeeKindSpecified)
				return employee.CardEmployeeKind;

			return GetUnitEmployeeCardKind(employee.Unit);
		}

		/// <summary>
		/// Uses the separate EmployeeKind settings, not Kind. A unit can therefore inherit one kind
		/// for its own card and another for its employees' cards.
		/// </summary>
		public KindsCardKind GetUnitEmployeeCardKind(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (unit.EmployeeKindSpecified)
				return unit.EmployeeKind;

			if (unit.ParentCompany == null)
				return Partners.UserSettings.EmployeeKindSpecified ? Partners.UserSettings.EmployeeKind : null;

			return GetUnitEmployeeCardKind(unit.ParentCompany);
		}

		/// <summary>
		/// Contacts, codes and bank accounts below share one pattern: add to the unit's collection,
		/// and delete through the item's Unit back-reference.
		/// </summary>
		public void DeleteContact(PartnersContact contact)
		{
			if (contact == null)
				throw Error.ArgumentNull("contact");
			contact.Unit.Contacts.Remove(contact);
		}

		public PartnersContact AddNewContact(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			PartnersContact c = new PartnersContact();
			unit.Contacts.Add(c);
			return c;
		}

		public void DeleteCode(PartnersCode code)
		{
			if (code == null)
				throw Error.ArgumentNull("code");
			code.Unit.Codes.Remove(code);
		}

		public PartnersCode AddNewCode(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			PartnersCode c = new PartnersCode();
			unit.Codes.Add(c);
			return c;
		}

		public void DeleteBankAccount(PartnersBankAccount bankAccount)
		{
			if (bankAccount == null)
				throw Error.ArgumentNull("bankAccount");
			bankAccount.Unit.BankAccounts.Remove(bankAccount);
		}

		public PartnersBankAccount AddNewBankAccount(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			PartnersBankAccount b = new PartnersBankAccount();
			unit.BankAccounts.Add(b);
			return b;
		}

		/// <summary>
		/// Organization types and titles below follow the position pattern: a flat list on
		/// Partners, plus a duplicate-name check that searches loaded items and then the server.
		/// </summary>
		public PartnersOrgType AddNewOrgType()
		{
			PartnersOrgType orgType = new PartnersOrgType();
			Partners.OrgTypes.Add(orgType);
			return orgType;
		}

		public void DeleteOrgType(PartnersOrgType orgType)
		{
			if (orgType == null)
				throw Error.ArgumentNull("orgType");
			Partners.OrgTypes.Remove(orgType);
		}

		/// <summary>
		/// Like OtherPositionWithSameNameExists: a case-insensitive match among loaded org types
		/// other than this one, then a server query excluding this RowID.
		/// </summary>
		public bool OrgTypeWithSameNameExists(PartnersOrgType orgType, string name)
		{
			if (orgType == null)
				throw Error.ArgumentNull("orgType");
			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			bool result = Partners.OrgTypes.Any(oldOrgType => oldOrgType != null
				&& !ObjectsEquals(oldOrgType, orgType)
				&& String.Equals(oldOrgType.Name, name, StringComparison.OrdinalIgnoreCase));

			if (!result)
			{
				QueryObject query = new QueryObject(PartnersOrgType.NameProperty.Name, name);
				query.Operation = QueryOperation.And;
				query.AddCriterion("RowID", Context.GetObjectRef(orgType).Id, CompareOperation.NotEqual);
				result = Context.FindObject<PartnersOrgType>(query) != null;
			}

			return result;
		}

		public PartnersTitle AddNewTitle()
		{
			PartnersTitle title = new PartnersTitle();
			Partners.Titles.Add(title);
			return title;
		}

		public void DeleteTitle(PartnersTitle title)
		{
			if (title == null)
				throw Error.ArgumentNull("title");
			Partners.Titles.Remove(title);
		}

		/// <summary>
		/// Same two-stage duplicate check, applied to titles.
		/// </summary>
		public bool OtherTitleWithSameNameExists(PartnersTitle title, string name)
		{
			if (title == null)
				throw Error.ArgumentNull("title");
			if (String.IsNullOrEmpty(name))
				throw Error.ArgumentNull("name");

			bool result = Partners.Titles.Any(oldTitle => oldTitle != null
				&& !ObjectsEquals(oldTitle, title)
				&& String.Equals(oldTitle.Name, name, StringComparison.OrdinalIgnoreCase));

			if (!result)
			{
				QueryObject query = new QueryObject(PartnersTitle.NameProperty.Name, name);
				query.Operation = QueryOperation.And;
				query.AddCriterion("RowID", Context.GetObjectRef(title).Id, CompareOperation.NotEqual);
				result = Context.FindObject<PartnersTitle>(query) != null;
			}

			return result;
		}

		/// <summary>
		/// A new list on each call. The fields have Order 0, a null Owner and an empty SectionId,
		/// which the display-name lookups treat as the Employees section.
		/// </summary>
		public IList<IGridViewField> GetEmployeeDefaultViewFields()
		{
			return new List<IGridViewField>()
			{
				new GridViewField() { FieldName = employeeShortNameSpecialField },
				new GridViewField() { FieldName = employeePositionNameSpecialField },
				new GridViewField() { FieldName = "Phone" },
				new GridViewField() { FieldName = "Email" }
			};
		}

		public IList<IGridViewField> GetUnitDefaultViewFields()
		{
			return new List<IGridViewField>()
			{
				new GridViewField() { FieldName = "Name" },
				new GridViewField() { FieldName = "Phone" },
				new GridViewField() { FieldName = "Email" }
			};
		}

		/// <summary>
		/// The first unit on the path from unit up to the root whose own list of the requested kind
		/// is non-empty wins. Otherwise the Partners-level list is used. A null unit goes straight
		/// to the Partners-level list. The result is a new list sorted by Order.
		/// </summary>
		public IList<IGridViewField> GetUnitInheritedViewFields(PartnersCompany unit, bool department)
		{
			for (PartnersCompany current = unit; current != null; current = current.ParentCompany)
			{
				if (department)
				{
					if (current.DepViewFields.Count > 0)
						return current.DepViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
				}
				else if (current.EmplViewFields.Count > 0)
					return current.EmplViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
			}

			if (department)
				return Partners.AllDepViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();

			return Partners.AllEmplViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
		}

		/// <summary>
		/// Same inheritance as GetUnitInheritedViewFields, along the group parent chain.
		/// </summary>
		public IList<IGridViewField> GetGroupInheritedViewFields(PartnersGroup group)
		{
			for (PartnersGroup current = group; current != null; current = current.ParentGroup)
			{
				if (current.GrpViewFields.Count > 0)
					return current.GrpViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
			}

			return Partners.AllGrpViewFields.Cast<IGridViewField>().OrderBy(field => field.Order).ToList();
		}

		/// <summary>
		/// A null owner adds to the Partners-level list for the type. Otherwise owner must be a
		/// PartnersCompany for the unit types and a PartnersGroup for GroupElement, or the cast
		/// throws. Afterwards the whole list is renumbered 1..n in collection order, so the new
		/// field gets the last Order.
		/// </summary>
		public IGridViewField AddNewViewField(ObjectBase owner, GridViewFieldCollectionType type)
		{
			IGridViewField viewField = null;

			if (type == GridViewFieldCollectionType.UnitDepartment)
			{
				if (owner == null)
				{
					viewField = new PartnersAllDepViewField();
					Partners.AllDepViewFields.Add((PartnersAllDepViewField)viewField);
				}
				else
				{
					viewField = new PartnersDepViewField();
					((PartnersCompany)owner).DepViewFields.Add((PartnersDepViewField)viewField);
				}
			}
			else if (type == GridViewFieldCollectionType.UnitEmployee)
			{
				if (owner == null)
				{
					viewField = new PartnersAllEmplViewField();
					Partners.AllEmplViewFields.Add((PartnersAllEmplViewField)viewField);
				}
				else
				{
					viewField = new PartnersEmplViewField();
					((PartnersCompany)owner).EmplViewFields.Add((PartnersEmplViewField)viewField);
				}
			}
			else if (type == GridViewFieldCollectionType.GroupElement)
			{
				if (owner == null)
				{
					viewField = new PartnersAllGrpViewField();
					Partners.AllGrpViewFields.Add((PartnersAllGrpViewField)viewField);
				}
				else
				{
					viewField = new PartnersGrpViewField();
					((PartnersGroup)owner).GrpViewFields.Add((PartnersGrpViewField)viewField);
				}
			}

			SetOrdersForViewFields(viewField, type);
			return viewField;
		}

		/// <summary>
		/// The index found in the GetViewFields snapshot matches the index in the underlying
		/// collection, because the snapshot keeps collection order. Example: [a(1), b(2), c(3)],
		/// moving c up swaps indexes 2 and 1, and renumbering gives a=1, c=2, b=3.
		/// </summary>
		public bool MoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up)
		{
			if (viewField == null)
				throw Error.ArgumentNull("viewField");
			int diff = up ? -1 : 1;
			if (CanMoveViewField(viewField, type, up))
			{
				int index = GetViewFields(viewField.Owner, type).IndexOf(viewField);

				if (type == GridViewFieldCollectionType.UnitDepartment)
				{
					if (viewField.Owner == null)
						Swap(Partners.AllDepViewFields, index, index + diff);
					else
						Swap(((PartnersCompany)viewField.Owner).DepViewFields, index, index + diff);
				}
				else if (type == GridViewFieldCollectionType.UnitEmployee)
				{
					if (viewField.Owner == null)
						Swap(Partners.AllEmplViewFields, index, index + diff);
					else
						Swap(((PartnersCompany)viewField.Owner).EmplViewFields, index, index + diff);
				}
				else if (type == GridViewFieldCollectionType.GroupElement)
				{
					if (viewField.Owner == null)
						Swap(Partners.AllGrpViewFields, index, index + diff);
					else
						Swap(((PartnersGroup)viewField.Owner).GrpViewFields, index, index + diff);
				}

				SetOrdersForViewFields(viewField, type);
				return true;
			}

			return false;
		}

		/// <summary>
		/// IndexOf gives -1 for a field not in the list. That fails both directions: up needs index
		/// &gt; 0, and down needs 0 &lt;= index &lt; count - 1. With three fields, index 2 cannot
		/// move down.
		/// </summary>
		public bool CanMoveViewField(IGridViewField viewField, GridViewFieldCollectionType type, bool up)
		{
			if (viewField == null)
				throw Error.ArgumentNull("viewField");

			IList<IGridViewField> list = GetViewFields(viewField.Owner, type);
			int count = list.Count;
			int index = list.IndexOf(viewField);

			if (up)
				return index > 0;
			else
				return index >= 0 && index < (count - 1);
		}

		/// <summary>
		/// Returns a read-only snapshot; later adds or removes in the collection do not show in it.
		/// Any other type throws ArgumentOutOfRange.
		/// </summary>
		public IList<IGridViewField> GetViewFields(ObjectBase owner, GridViewFieldCollectionType type)
		{
			if (type == GridViewFieldCollectionType.UnitDepartment)
			{
				if (owner == null)
					return Partners.AllDepViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
				return ((PartnersCompany)owner).DepViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
			}
			else if (type == GridViewFieldCollectionType.UnitEmployee)
			{
				if (owner == null)
					return Partners.AllEmplViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
				return ((PartnersCompany)owner).EmplViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
			}
			else if (type == GridViewFieldCollectionType.GroupElement)
			{
				if (owner == null)
					return Partners.AllGrpViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
				return ((PartnersGroup)owner).GrpViewFields.Cast<IGridViewField>().ToList().AsReadOnly();
			}
			else
				throw Error.ArgumentOutOfRange("type", type);
		}

		/// <summary>
		/// Returns the same collections as GetViewFields, but live and uncopied, typed as object.
		/// </summary>
		public object GetViewFieldsAsObject(ObjectBase owner, GridViewFieldCollectionType type)
		{
			if (type == GridViewFieldCollectionType.UnitDepartment)
			{
				if (owner == null)
					return Partners.AllDepViewFields;
				return ((PartnersCompany)owner).DepViewFields;
			}
			else if (type == GridViewFieldCollectionType.UnitEmployee)
			{
				if (owner == null)
					return Partners.AllEmplViewFields;
				return ((PartnersCompany)owner).EmplViewFields;
			}
			else if (type == GridViewFieldCollectionType.GroupElement)
			{
				if (owner == null)
					return Partners.AllGrpViewFields;
				return ((PartnersGroup)owner).GrpViewFields;
			}
			else
				throw Error.ArgumentOutOfRange("type", type);
		}

		/// <summary>
		/// After removal the remaining fields are renumbered from 1, closing the gap. Example:
		/// deleting Order 2 of three leaves Orders 1 and 2. An unrecognized type removes nothing.
		/// </summary>
		public void DeleteViewField(IGridViewField viewField, GridViewFieldCollectionType type)
		{
			if (viewField == null)
				throw Error.ArgumentNull("viewField");

			if (type == GridViewFieldCollectionType.UnitDepartment)
			{
				if (viewField.Owner == null)
				{
					Partners.AllDepViewFields.Remove((PartnersAllDepViewField)viewField);
					SetOrdersForViewFields(Partners.AllDepViewFields);
				}
				else
				{
					PartnersCompany owner = (PartnersCompany)viewField.Owner;
					owner.DepViewFields.Remove((PartnersDepViewField)viewField);
					SetOrdersForViewFields(owner.DepViewFields);
				}
			}
			else if (type == GridViewFieldCollectionType.UnitEmployee)
			{
				if (viewField.Owner == null)
				{
					Partners.AllEmplViewFields.Remove((PartnersAllEmplViewField)viewField);
					SetOrdersForViewFields(Partners.AllEmplViewFields);
				}
				else
				{
					PartnersCompany owner = (PartnersCompany)viewField.Owner;
					owner.EmplViewFields.Remove((PartnersEmplViewField)viewField);
					SetOrdersForViewFields(owner.EmplViewFields);
				}
			}
			else if (type == GridViewFieldCollectionType.GroupElement)
			{
				if (viewField.Owner == null)
				{
					Partners.AllGrpViewFields.Remove((PartnersAllGrpViewField)viewField);
					SetOrdersForViewFields(Partners.AllGrpViewFields);
				}
				else
				{
					PartnersGroup owner = (PartnersGroup)viewField.Owner;
					owner.GrpViewFields.Remove((PartnersGrpViewField)viewField);
					SetOrdersForViewFields(owner.GrpViewFields);
				}
			}
		}

		/// <summary>
		/// Builds a root group with an empty caption. It holds the Companies section fields
		/// accepted by IsViewField plus the synthetic Address field, all sorted by display name in
		/// the current culture. A dynamic-fields subgroup built from the department card's struct
		/// sections is added only when it has content.
		/// </summary>
		public ViewCardFieldsGroup GetAllUnitViewFields()
		{
			ViewCardFieldsGroup result = new ViewCardFieldsGroup(String.Empty, null);

			List<ViewCardField> fields = new List<ViewCardField>();

			CardSection section = MetadataProvider.GetSection(RefPartners.Companies.ID);
			fields.AddRange(section.Fields
				.Where(IsViewField)
				.Select(field => new ViewCardField(section.Id, field.Name, GetFieldDisplayName(field))));
			fields.Add(new ViewCardField(section.Id, companyAddressSpecialFieldName, Resources.PartnersDictionary_CompanyAddressFieldCaption));

			foreach (var item in fields.OrderBy(field => field.DisplayName, StringComparer.CurrentCulture))
				result.AddField(item);

			ViewCardFieldsGroup processesGroup = CollectCardFields(CardPartnersDepartment.ID, result);
			if (processesGroup != null)
				result.Groups.Add(processesGroup);

			return result;
		}

		/// <summary>
		/// Same layout as GetAllUnitViewFields for the Employees section, with the four synthetic
		/// employee fields added before sorting.
		/// </summary>
		public ViewCardFieldsGroup GetAllEmployeeViewFields()
		{
			ViewCardFieldsGroup result = new ViewCardFieldsGroup(String.Empty, null);

			List<ViewCardField> fields = new List<ViewCardField>();

			CardSection section = MetadataProvider.GetSection(RefPartners.Employees.ID);

			fields.AddRange(section.Fields
				.Where(IsViewField)
				.Select(field => new ViewCardField(section.Id, field.Name, GetFieldDisplayName(field))));
			fields.Add(new ViewCardField(section.Id, employeeShortNameSpecialField, Resources.StaffDictionary_EmployeeShortNameFieldCaption));
			fields.Add(new ViewCardField(section.Id, employeeUnitNameSpecialField, Resources.StaffDictionary_EmployeeUnitNameFieldCaption));
			fields.Add(new ViewCardField(section.Id, employeePositionNameSpecialField, Resources.StaffDictionary_EmployeePositionNameFieldCaption));
			fields.Add(new ViewCardField(section.Id, employeePositionShortNameSpecialField, Resources.StaffDictionary_EmployeePositionShortNameFieldCaption));

			foreach (var item in fields.OrderBy(field => field.DisplayName, StringComparer.CurrentCulture))
				result.AddField(item);

			ViewCardFieldsGroup processesGroup = CollectCardFields(CardPartnersEmployee.ID, result);
			if (processesGroup != null)
				result.Groups.Add(processesGroup);

			return result;
		}

		/// <summary>
		/// An item matches when the names agree case-insensitively and the sections agree. Any two
		/// section ids among empty, Employees and Companies count as agreeing. Example: a grid
		/// field with an empty SectionId and name phone matches an Employees-section item named
		/// Phone. Own fields are searched first, then subgroups depth-first; the first match wins.
		/// </summary>
		public ViewCardField FindViewField(ViewCardFieldsGroup group, IGridViewField field)
		{
			if (group == null)
				throw Error.ArgumentNull("group");
			if (field == null)
				throw Error.ArgumentNull("field");

			foreach (var item in group.Fields)
			{
				if ((item.SectionId == field.SectionId) || (IsBoundField(item.SectionId, item.Name) && IsBoundField(field.SectionId, field.FieldName)))
				{
					if (String.Equals(item.Name, field.FieldName, StringComparison.OrdinalIgnoreCase))
						return item;
				}
			}

			foreach (var item in group.Groups)
			{
				ViewCardField subfield = FindViewField(item, field);
				if (subfield != null)
					return subfield;
			}

			return null;
		}

		/// <summary>
		/// An empty sectionId means the Employees section. There, the four synthetic names are
		/// matched case-insensitively through ToUpperInvariant. Any other name goes to the metadata
		/// lookup, which returns an empty string when the section or field is unknown.
		/// </summary>
		public string GetEmployeeFieldDisplayName(Guid sectionId, string fieldName)
		{
			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			string upperFieldName = fieldName.ToUpperInvariant();

			if (sectionId == Guid.Empty)
				sectionId = RefPartners.Employees.ID;

			if (sectionId == RefPartners.Employees.ID)
			{
				if (employeeShortNameSpecialField.ToUpperInvariant() == upperFieldName)
					return Resources.StaffDictionary_EmployeeShortNameFieldCaption;
				else if (employeeUnitNameSpecialField.ToUpperInvariant() == upperFieldName)
					return Resources.StaffDictionary_EmployeeUnitNameFieldCaption;
				else if (employeePositionNameSpecialField.ToUpperInvariant() == upperFieldName)
					return Resources.StaffDictionary_EmployeePositionNameFieldCaption;
				else if (employeePositionShortNameSpecialField.ToUpperInvariant() == upperFieldName)
					return Resources.StaffDictionary_EmployeePositionShortNameFieldCaption;
			}

			return GetFieldDisplayName(sectionId, fieldName);
		}

		/// <summary>
		/// Decided by the section id alone; fieldName is not consulted.
		/// </summary>
		public bool IsBoundField(Guid sectionId, string fieldName)
		{
			return sectionId == Guid.Empty || sectionId == RefPartners.Employees.ID || sectionId == RefPartners.Companies.ID;
		}

		/// <summary>
		/// Unit counterpart of GetEmployeeFieldDisplayName: an empty sectionId becomes the
		/// Companies section, and only the synthetic Address name has a resource caption.
		/// </summary>
		public string GetUnitFieldDisplayName(Guid sectionId, string fieldName)
		{
			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			if (sectionId == Guid.Empty)
				sectionId = RefPartners.Companies.ID;

			if (sectionId == RefPartners.Companies.ID)
			{
				if (companyAddressSpecialFieldName.ToUpperInvariant() == fieldName.ToUpperInvariant())
					return Resources.PartnersDictionary_CompanyAddressFieldCaption;
			}

			return GetFieldDisplayName(sectionId, fieldName);
		}

		/// <summary>
		/// The value is also empty when the employee has no card. Otherwise the field is read from
		/// the card's row in the sectionId section and formatted by GetFieldValue.
		/// </summary>
		public string GetEmployeeCardFieldValue(PartnersEmployee employee, Guid sectionId, string fieldName)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");
			if (String.IsNullOrEmpty(fieldName))
				throw Error.ArgumentNull("fieldName");

			var mainCardSection = MetadataProvider.GetSection(RefPartners.Employees.ID);

			Guid mainCardId = Context.GetObjectRef(Partners).Id; /* Guid partners id  */

			/* Если в секции PartnersEmployee есть поле fieldName возвращаем пустую строку */
			if ((mainCardSection.FindField(fieldName) != null) || (employee.CardEmployee == null))
				return String.Empty;

			mainCardSection = MetadataProvider.GetSection(sectionId);

			Guid projectCardId = Context.GetObjectRef(employee.CardEmployee).Id;/* Guid PartnersEmployeeCard.Id */

			return GetFieldValue(employee.CardEmployee, mainCardSection, fieldName);
		}

		/// <summary>
		/// Unit counterpart: reads from the department card attached to the unit, with the same
		/// empty-string cases.
		/// </summary>
		public string GetUnitCardFieldValue(PartnersCompany unit, Guid sectionId, string fieldName)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			var mainCardSection = MetadataProvider.GetSection(RefPartners.Companies.ID);

			Guid mainCardId = Context.GetObjectRef(Partners).Id; /* Guid partners id  */

			/* Если в секции PartnersCompany есть поле fieldName возвращаем пустую строку */
			if ((mainCardSection.FindField(fieldName) != null) || (unit.CardDepartment == null))
				return String.Empty;

			mainCardSection = MetadataProvider.GetSection(sectionId);

			Guid projectCardId = Context.GetObjectRef(unit.CardDepartment).Id;/* Guid PartnersDepartmentCard.Id */

			return GetFieldValue(unit.CardDepartment, mainCardSection, fieldName);
		}

		/// <summary>
		/// Returns an empty string, never null, when the section or the field is unknown.
		/// </summary>
		private string GetFieldDisplayName(Guid sectionTypeId, string fieldName)
		{
			CardSection section = MetadataProvider.GetSection(sectionTypeId);
			if (section == null)
				return String.Empty;

			SectionField field = section.FindField(fieldName);
			if (field == null)
				return String.Empty;

			return GetFieldDisplayName(field);
		}

		/// <summary>
		/// Uses the field's localization for the current UI culture and falls back to its Name when
		/// that is null or empty.
		/// </summary>
		private static string GetFieldDisplayName(SectionField field)
		{
			string result = field.DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
			if (!String.IsNullOrEmpty(result))
				return result;
			return field.Name;
		}

		/// <summary>
		/// Flattens the view fields of every struct section of a card, and their struct
		/// subsections, into one unsorted list.
		/// </summary>
		private void CollectCardViewFields(Guid cardTypeId, List<ViewCardField> fields)
		{
			var card = MetadataProvider.GetCard(cardTypeId);
			foreach (CardSection section in card.Sections)
				CollectFields(section, fields);
		}

		#region Helper Methods

		private void SetOrdersForViewFields(IGridViewField viewField, GridViewFieldCollectionType type)
		{
			SetOrdersForViewFields(GetViewFields(viewField.Owner, type));
		}

		/// <summary>
		/// Orders are 1-based and follow enumeration order, so the collection's physical order is
		/// the source of truth for Order.
		/// </summary>
		private void SetOrdersForViewFields<T>(IEnumerable<T> partnersViewFieldsCollection) where T : IGridViewField
		{
			int order = 1;
			foreach (IGridViewField item in partnersViewFieldsCollection)
			{
				item.Order = order;
				++order;
			}
		}

		/// <summary>
		/// Makes one subgroup per top-level section that yields anything. Null is returned when
		/// none do, so callers can skip an empty dynamic-fields node.
		/// </summary>
		private ViewCardFieldsGroup CollectCardFields(Guid cardId, ViewCardFieldsGroup parentGroup)
		{
			var card = MetadataProvider.GetCard(cardId);

			ViewCardFieldsGroup group = new ViewCardFieldsGroup(Resources.StaffDictionary_ViewFieldsDynamicFieldsGroupCaption, parentGroup);

			foreach (CardSection section in card.Sections)
			{
				ViewCardFieldsGroup sectionGroup = CollectSectionFields(section, group);

				if (sectionGroup != null)
					group.Groups.Add(sectionGroup);
			}

			return (group.Groups.Count > 0) ? group : null;
		}

		/// <summary>
		/// Only struct sections take part; a section of any other type is skipped together with all
		/// its subsections. A struct section returns a group only when it has fields or non-empty
		/// child groups, so empty branches are pruned.
		/// </summary>
		private static ViewCardFieldsGroup CollectSectionFields(CardSection section, ViewCardFieldsGroup parentGroup)
		{
			if (section.SectionType == SectionType.Struct)
			{
				ViewCardFieldsGroup result = new ViewCardFieldsGroup(section.DisplayName.GetLocalization(System.Threading.Thread.CurrentThread.CurrentUICulture), parentGroup);

				foreach (ViewCardField field in section.Fields.Where(IsViewField).Select(field => new ViewCardField(section.Id, field.Name, GetFieldDisplayName(field))).OrderBy(field => field.DisplayName, StringComparer.CurrentCulture))
					result.AddField(field);

				foreach (CardSection childSection in section.Sections)
				{
					ViewCardFieldsGroup childGroup = CollectSectionFields(childSection, result);

					if (childGroup != null)
						result.Groups.Add(childGroup);
				}

				if ((result.Fields.Count > 0) || (result.Groups.Count > 0))
					return result;
			}

			return null;
		}

		/// <summary>
		/// Finds the card's row for the section through BaseCardService. A missing row, a null
		/// value, or an unknown field or field type gives an empty string.
		/// </summary>
		private string GetFieldValue(BaseCard baseCard, CardSection section, string fieldName)
		{
			var baseCardSectionRow = BaseCardService.GetBaseCardSectionRow(baseCard, section);

			if (baseCardSectionRow != null)
			{
				object value = baseCardSectionRow[fieldName];

				if (value == null)
					return String.Empty;

				SectionField field = section.FindField(fieldName);

				if (field != null)
				{
					switch (field.FieldType)
					{
						case FieldType.Bool:
							// Booleans become the localized Yes or No captions rather than True or
							// False.
							return (bool)value ?
								Resources.StaffDictionary_YesCaption
								: Resources.StaffDictionary_NoCaption;
						case FieldType.DateTime:
						case FieldType.Date:
						case FieldType.Time:
							// Date and time values use DateTime.ToString(), which formats with the
							// current culture's general pattern.
							return ((DateTime)value).ToString();
						case FieldType.Enum:
							// The stored integer is used as a position in EnumValues, and the
							// localized display name of that entry is returned.
							return field.EnumValues[(int)value].DisplayName.GetLocalization(CultureInfo.CurrentUICulture);
						case FieldType.Decimal:
							// The value is unboxed as double, so the row must hold a double for
							// Decimal fields or the cast throws.
							return ((double)value).ToString(CultureInfo.CurrentUICulture);
						case FieldType.Int:
							return ((int)value).ToString(CultureInfo.CurrentUICulture);
						case FieldType.String:
						case FieldType.Unistring:
						case FieldType.Text:
						case FieldType.Unitext:
							return value.ToString();
						default:
							break;
					}
				}
			}

			return String.Empty;
		}

		private void CollectFields(CardSection section, List<ViewCardField> fields)
		{
			if (section.SectionType == SectionType.Struct)
			{
				fields.AddRange(section.Fields
					.Where(IsViewField)
					.Select(field => new ViewCardField(section.Id, field.Name, GetFieldDisplayName(field))));

				foreach (CardSection childSection in section.Sections)
					CollectFields(childSection, fields);
			}
		}

		/// <summary>
		/// A field is rejected when it is the MainField of the employee-card or department-card
		/// main section, or when it has the System flag. Otherwise it is accepted only for
		/// date/time, int, decimal, string or text, bool and enum types; every other type is
		/// rejected.
		/// </summary>
		private static bool IsViewField(SectionField field)
		{
			CardSection section = field.GetParent<CardSection>();
			if ((section.Id == CardPartnersEmployee.MainSestion.ID) && String.Equals(field.Name, "MainField", StringComparison.OrdinalIgnoreCase))
				return false;
			if ((section.Id == CardPartnersDepartment.Main.ID) && String.Equals(field.Name, "MainField", StringComparison.OrdinalIgnoreCase))
				return false;

			return ((field.FieldFlags & FieldFlags.System) == 0)
				&& ((field.FieldType == FieldType.Date)
				|| (field.FieldType == FieldType.Int)
				|| (field.FieldType == FieldType.Decimal)
				|| (field.FieldType == FieldType.DateTime)
				|| (field.FieldType == FieldType.Time)
				|| (field.FieldType == FieldType.String)
				|| (field.FieldType == FieldType.Unistring)
				|| (field.FieldType == FieldType.Text)
				|| (field.FieldType == FieldType.Unitext)
				|| (field.FieldType == FieldType.Bool)
				|| (field.FieldType == FieldType.Enum));
		}

		/// <summary>
		/// Direct employees come first, then employees of all descendant units in depth-first
		/// preorder. With selection, unavailable units are pruned together with their subtrees, and
		/// unavailable employees are dropped. A null unit with hierarchy still collects employees
		/// under every top-level unit.
		/// </summary>
		public IList<PartnersEmployee> GetUnitEmployees(PartnersCompany unit, bool hierarchy, bool selection)
		{
			List<PartnersEmployee> result = new List<PartnersEmployee>();

			result.AddRange(GetUnitEmployees(unit, selection));

			if (hierarchy)
			{
				IEnumerable<PartnersEmployee> childUnitEmployees = CollectChildUnits(unit, selection).SelectMany(childUnit => childUnit.Employees);
				if (selection)
				{
					result.AddRange(childUnitEmployees.Where(employee => !employee.NotAvailable));
				}
				else
				{
					result.AddRange(childUnitEmployees);
				}
			}

			return result;
		}

		/// <summary>
		/// A null unit gives an empty list. With selection the result is a new filtered list;
		/// without it, the unit's live collection.
		/// </summary>
		public IList<PartnersEmployee> GetUnitEmployees(PartnersCompany parentUnit, bool selection)
		{
			if (parentUnit == null)
			{
				return new List<PartnersEmployee>();
			}
			if (selection)
			{
				return parentUnit.Employees.Where(employee => !employee.NotAvailable).ToList();
			}
			else
			{
				return parentUnit.Employees;
			}
		}

		/// <summary>
		/// The flag order here is (selection, hierarchy), the reverse of GetUnitEmployees. With
		/// hierarchy the result is every descendant in preorder; otherwise only direct children.
		/// </summary>
		public IList<PartnersCompany> GetUnits(PartnersCompany unit, bool selection, bool hierarchy)
		{
			if (hierarchy)
			{
				return CollectChildUnits(unit, selection);
			}
			return GetUnits(unit, selection);
		}

		/// <summary>
		/// A null parent means the top-level units.
		/// </summary>
		public IList<PartnersCompany> GetUnits(PartnersCompany parentUnit, bool selection)
		{
			if (parentUnit == null)
			{
				if (selection)
				{
					return Partners.Companies.Where(unit => !unit.NotAvailable).ToList();
				}
				else
				{
					return Partners.Companies;
				}
			}
			else
			{
				if (selection)
				{
					return parentUnit.Companies.Where(unit => !unit.NotAvailable).ToList();
				}
				else
				{
					return parentUnit.Companies;
				}
			}
		}

		/// <summary>
		/// Starts recursion with the unit's own format items, so the same item list is copied into
		/// every descendant.
		/// </summary>
		public void ApplyDisplayFormatToEmployees(PartnersCompany unit, bool applyToChildUnits)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			ApplyDisplayFormatToEmployees(unit, unit.EmployeesFormat, applyToChildUnits);
		}

		/// <summary>
		/// The unit's own employees get new display strings, except those locked by another user.
		/// With applyToChildUnits, each child's format items are replaced by copies of
		/// formatFields, unless the child is locked by another user. Recursion still enters locked
		/// children; their employees are rebuilt from their unchanged formats.
		/// </summary>
		private void ApplyDisplayFormatToEmployees(PartnersCompany unit, IEnumerable<PartnersEmployeesFormat> formatFields, bool applyToChildUnits)
		{
			foreach (PartnersEmployee employee in unit.Employees)
			{
				if (!LockService.IsObjectLockedByAnotherUser(employee))
				{
					employee.DisplayString = GetEmployeeDisplayString(unit, employee);
				}
			}

			if (applyToChildUnits)
			{
				foreach (PartnersCompany childUnit in unit.Companies)
				{
					if (!LockService.IsObjectLockedByAnotherUser(childUnit))
					{
						// Clearing first keeps the child's list an exact copy rather than a merge
						// with its previous items.
						childUnit.EmployeesFormat.Clear();

						foreach (PartnersEmployeesFormat item in formatFields)
						{
							PartnersEmployeesFormat newItem = AddNewEmployeeFormatItem(childUnit);
							newItem.FieldName = item.FieldName;
							newItem.FirstLetterOnly = item.FirstLetterOnly;
							newItem.Order = item.Order;
							newItem.Prefix = item.Prefix;
							newItem.Suffix = item.Suffix;
						}
					}

					ApplyDisplayFormatToEmployees(childUnit, formatFields, true);
				}
			}
		}

		/// <summary>
		/// With no format items the result is FullName. Otherwise each item adds Prefix + value +
		/// Suffix in collection order; Order is not consulted here. The result is trimmed at the
		/// end. Example: LastName with suffix " ", then FirstName as first letter with suffix ".",
		/// gives "Smith J." for John Smith.
		/// </summary>
		public string GetEmployeeDisplayString(PartnersCompany unit, PartnersEmployee employee)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (employee == null)
				throw Error.ArgumentNull("employee");

			string result = string.Empty;

			if (unit.EmployeesFormat.Count == 0)
			{
				result = employee.FullName;
			}
			else
			{
				foreach (PartnersEmployeesFormat item in unit.EmployeesFormat)
				{
					string value = String.Empty;

					switch (item.FieldName)
					{
						case employeeShortNameSpecialField:
							value = employee.EmplName;
							break;
						case employeeUnitNameSpecialField:
							// Uses the name of the unit passed in, not that of employee.Unit.
							value = unit.Name;
							break;
						case employeePositionNameSpecialField:
							value = (employee.Position != null) ? employee.Position.Name : String.Empty;
							break;
						default:
							value = GetFieldValue(employee, item.FieldName) ?? string.Empty;
							break;
					}

					// FirstLetterOnly keeps just the first character; empty values stay empty.
					if (item.FirstLetterOnly && !string.IsNullOrEmpty(value))
						value = value.Substring(0, 1);

					result += item.Prefix + value + item.Suffix;
				}
			}

			return result.Trim();
		}

		/// <summary>
		/// Matching is exact and case-sensitive; unknown names give an empty string. Gender returns
		/// the enum member name, which is not localized.
		/// </summary>
		private static string GetFieldValue(PartnersEmployee employee, string fieldName)
		{
			switch (fieldName)
			{
				case "DisplayString":
					return employee.DisplayString;
				case "Phone":
					return employee.Phone;
				case "Email":
					return employee.Email;
				case "BirthDate":
					// Both a null date and the OLE Automation zero date count as no date. Any
					// other date uses the current culture's short date pattern.
					return (employee.BirthDate != null && employee.BirthDate != DateTime.FromOADate(0)) ? employee.BirthDate.Value.ToString("d") : string.Empty;
				case "Comments":
					return employee.Comments;
				case "Fax":
					return employee.Fax;
				case "FirstName":
					return employee.FirstName;
				case "Gender":
					return Enum.GetName(typeof(PartnersEmployeeGender), employee.Gender);
				case "LastName":
					return employee.LastName;
				case "MiddleName":
					return employee.MiddleName;
				case "MobilePhone":
					return employee.MobilePhone;
				case "SyncTag":
					return employee.SyncTag;
				case "ZipCode":
					return employee.ZipCode;
				// The shared Address constant also selects the employee's own Address property.
				case companyAddressSpecialFieldName:
					return employee.Address;
				case "City":
					return employee.City;
				case "Country":
					return employee.Country;
				case "AdditionalPhone":
					return employee.AdditionalPhone;
				case "NotAvailable":
					return employee.NotAvailable ? Resources.StaffDictionary_YesCaption : Resources.StaffDictionary_NoCaption;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Lists Employees-section view fields, minus the excepted names (compared
		/// case-insensitively), plus three synthetic fields. Unlike GetFieldDisplayName there is no
		/// fallback to field.Name, so a field without a localization gets an empty caption. Sorting
		/// uses the default string comparer.
		/// </summary>
		public List<ViewCardField> GetEmployeeAllFormatFields()
		{
			List<ViewCardField> result = new List<ViewCardField>();

			CardSection section = MetadataProvider.GetSection(RefPartners.Employees.ID);

			HashSet<string> exceptedFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{
				"RoutingType",
				"Status",
				"Gender",
				"ADsNotSynchronize",
				"AccountSID",
				"DisplayString",
				"CardEmployeeKindSpecified",
			};

			foreach (SectionField field in section.Fields)
			{
				if (IsViewField(field) && !exceptedFields.Contains(field.Name))
				{
					result.Add(new ViewCardField(section.Id, field.Name, field.DisplayName.GetLocalization(CultureInfo.CurrentUICulture)));
				}
			}

			result.Add(new ViewCardField(section.Id, employeeShortNameSpecialField, Resources.StaffDictionary_EmployeeShortNameFieldCaption));
			result.Add(new ViewCardField(section.Id, employeeUnitNameSpecialField, Resources.StaffDictionary_EmployeeUnitNameFieldCaption));
			result.Add(new ViewCardField(section.Id, employeePositionNameSpecialField, Resources.StaffDictionary_EmployeePositionNameFieldCaption));

			return result.OrderBy(field => field.DisplayName).ToList();
		}

		public void DeleteEmployeeFormatItem(PartnersCompany unit, PartnersEmployeesFormat item)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (item == null)
				throw Error.ArgumentNull("item");

			unit.EmployeesFormat.Remove(item);
		}

		public PartnersEmployeesFormat AddNewEmployeeFormatItem(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			PartnersEmployeesFormat newFormat = new PartnersEmployeesFormat();

			unit.EmployeesFormat.Add(newFormat);

			return newFormat;
		}

		/// <summary>
		/// Builds a readable template from the format items sorted by Order, using display names in
		/// place of values. FirstLetterOnly shows the first letter with the rest in parentheses:
		/// Name becomes N(ame). Names of one character or fewer are left as they are.
		/// </summary>
		public string GetEmployeesDisplayFormat(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			System.Text.StringBuilder result = new System.Text.StringBuilder();

			foreach (var item in unit.EmployeesFormat.OrderBy(format => format.Order).ToList())
			{
				string fieldName = GetEmployeeFieldDisplayName(Guid.Empty, item.FieldName) ?? string.Empty;

				if (item.FirstLetterOnly)
					if (fieldName.Length > 1)
						fieldName = fieldName.Substring(0, 1) + "(" + fieldName.Substring(1) + ")";

				result.Append(item.Prefix);
				result.Append(fieldName);
				result.Append(item.Suffix);
			}

			return result.ToString();
		}

		/// <summary>
		/// Direct employees are always counted, including unavailable ones. With hierarchy, the
		/// employees of descendants returned by GetUnits are added; with selection, unavailable
		/// units and their subtrees are left out.
		/// </summary>
		public int GetEmployeesCount(PartnersCompany unit, bool hierarchy, bool selection)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			int result = unit.Employees.Count;
			if (hierarchy)
			{
				IList<PartnersCompany> childUnits = GetUnits(unit, selection, hierarchy);
				result += childUnits.Sum(childUnit => childUnit.Employees.Count);
			}

			return result;
		}

		/// <summary>
		/// Iterative depth-first preorder over descendants, excluding the starting unit. Children
		/// are pushed in reverse so they pop in their original order. Example: A with children B
		/// and C, where B has D, gives B, D, C. An excluded unit's children are never pushed, so
		/// its whole subtree is skipped.
		/// </summary>
		private List<PartnersCompany> CollectChildUnits(PartnersCompany unit, bool excludeNotAvailable)
		{
			List<PartnersCompany> result = new List<PartnersCompany>();
			Stack<PartnersCompany> stack = new Stack<PartnersCompany>();

			ObjectCollection<PartnersCompany> collection = (unit == null) ? Partners.Companies : unit.Companies;
			for (int i = collection.Count - 1; i >= 0; --i)
				stack.Push(collection[i]);

			while (stack.Count > 0)
			{
				PartnersCompany childCompany = stack.Pop();
				if (!excludeNotAvailable || !childCompany.NotAvailable)
				{
					result.Add(childCompany);
					for (int i = childCompany.Companies.Count - 1; i >= 0; --i)
						stack.Push(childCompany.Companies[i]);
				}
			}

			return result;
		}

		/// <summary>
		/// No check for an existing entry of the same case type; each call appends one.
		/// </summary>
		public PartnersNameCase AddNewNameCase(PartnersEmployee employee, PartnersNameCaseNameCase nameCaseType)
		{
			if (employee == null)
				throw Error.ArgumentNull("employee");

			PartnersNameCase newNameCase = new PartnersNameCase();
			newNameCase.NameCase = nameCaseType;
			employee.NameCases.Add(newNameCase);
			return newNameCase;
		}

		/// <summary>
		/// Looks for a sibling under parentUnit matching (Name equals unitName OR INN equals inn),
		/// AND ParentTreeRowID equals the parent's Id, Guid.Empty for the top level. The INN
		/// condition is added only when inn is given. The unit being edited is not excluded. The
		/// first returned row is mapped to a PartnersCompany through its Id.
		/// </summary>
		public PartnersCompany FindSameCompanyOnServer(PartnersCompany parentUnit, string unitName, string inn)
		{
			if (String.IsNullOrEmpty(unitName)) return null;

			UserSession session = Context.GetService<UserSession>();
			SectionQuery query = session.CreateSectionQuery();
			query.ConditionGroup.Operation = ConditionGroupOperation.And;
			ConditionGroup candidatesGroup = query.ConditionGroup.ConditionGroups.AddNew();
			candidatesGroup.Operation = ConditionGroupOperation.Or;
			candidatesGroup.Conditions.AddNew(PartnersCompany.NameProperty.Name, CalleFen.Platform.ObjectManager.Metadata.FieldType.String, ConditionOperation.Equal, unitName);

			if (!String.IsNullOrEmpty(inn))
				candidatesGroup.Conditions.AddNew(PartnersCompany.INNProperty.Name, CalleFen.Platform.ObjectManager.Metadata.FieldType.String, ConditionOperation.Equal, inn);

			ConditionGroup parentUnitGroup = query.ConditionGroup.ConditionGroups.AddNew();
			parentUnitGroup.Operation = ConditionGroupOperation.And;

			parentUnitGroup.Conditions.AddNew("ParentTreeRowID", CalleFen.Platform.ObjectManager.Metadata.FieldType.Guid, ConditionOperation.Equal, (parentUnit == null) ? Guid.Empty : Context.GetObjectRef(parentUnit).Id);

			return MaybeObjects.Return(session.CardManager.GetCardData(RefPartners.ID).Sections[RefPartners.Companies.ID].FindRows(query.GetXml())
				.FirstOrDefault(), rowData => Context.GetObject<PartnersCompany>(rowData.Id), null);
		}

		/// <summary>
		/// Sets whether FindDublicateCompaniesOnServer joins the unique-field conditions with And
		/// or with Or.
		/// </summary>
		public void SetCompanyUniqueAttributesUnion(PartnersCompanyUniqueAttributesOperation operation)
		{
			Partners.CompanyUniqueAttributes.Operation = operation;
		}

		/// <summary>
		/// Replaces the whole list, copying Order and FieldId from each entry.
		/// </summary>
		public void SetCompanyUniqueAttributes(IEnumerable<CardFieldInfo> cardFieldInfos)
		{
			if (cardFieldInfos == null)
				throw Error.ArgumentNull("cardFieldInfos");
			Partners.CompanyUniqueAttributes.Fields.Clear();
			foreach (CardFieldInfo info in cardFieldInfos)
			{
				var item = new PartnersCompanyUniqueAttributesField();
				item.Order = info.Order;
				item.FieldId = info.FieldId;
				Partners.CompanyUniqueAttributes.Fields.Add(item);
			}
		}

		/// <summary>
		/// Returns an empty result when no unique attributes are configured, or when none of the
		/// configured fields has a value on this unit. Otherwise it searches organizations other
		/// than this unit that match the unit's values, combined with And or Or as configured. Each
		/// candidate maps to the display names of the fields it shares with the unit.
		/// </summary>
		public IDictionary<PartnersCompany, IEnumerable<string>> FindDublicateCompaniesOnServer(PartnersCompany unit)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");

			Dictionary<PartnersCompany, IEnumerable<string>> result = new Dictionary<PartnersCompany, IEnumerable<string>>();

			if (Partners.CompanyUniqueAttributes.Fields.Count == 0)
				return result;

			UserSession session = Context.GetService<UserSession>();
			SectionQuery query = session.CreateSectionQuery();
			query.ConditionGroup.Operation = ConditionGroupOperation.And;
			ConditionGroup candidatesGroup = query.ConditionGroup.ConditionGroups.AddNew();
			candidatesGroup.Operation = (Partners.CompanyUniqueAttributes.Operation == PartnersCompanyUniqueAttributesOperation.And) ? ConditionGroupOperation.And : ConditionGroupOperation.Or;

			Dictionary<SectionField, object> osValues = new Dictionary<SectionField, object>();

			foreach (PartnersCompanyUniqueAttributesField item in Partners.CompanyUniqueAttributes.Fields)
			{
				SectionField field = MetadataProvider.GetField(item.FieldId);

				// Field ids unknown to the metadata provider are skipped, not reported.
				if (field == null)
					continue;

				object fieldValue = GetSectionFieldValue(unit, field.Name);

				// Normalized empty values are left out, so an empty INN never matches other
				// companies with an empty INN.
				if (fieldValue != null)
				{
					candidatesGroup.Conditions.AddNew(field.Name, (CalleFen.Platform.ObjectManager.Metadata.FieldType)field.FieldType, ConditionOperation.Equal, fieldValue);
					osValues.Add(field, fieldValue);
				}
			}

			if (osValues.Count > 0)
			{
				ConditionGroup addConstraints = query.ConditionGroup.ConditionGroups.AddNew();
				addConstraints.Operation = ConditionGroupOperation.And;
				// The extra And group limits hits to Organization-type rows and excludes the unit
				// itself by RowID.
				addConstraints.Conditions.AddNew("Type", CalleFen.Platform.ObjectManager.Metadata.FieldType.Enum, ConditionOperation.Equal, (int)PartnersCompanyType.Organization);
				addConstraints.Conditions.AddNew("RowID", CalleFen.Platform.ObjectManager.Metadata.FieldType.Guid, ConditionOperation.NotEqual, Context.GetObjectRef(unit).Id);

				IEnumerable<RowData> candidateRowData = session.CardManager.GetCardData(RefPartners.ID).Sections[RefPartners.Companies.ID].FindRows(query.GetXml());

				foreach (RowData rowData in candidateRowData)
				{
					PartnersCompany candidate = Context.GetObject<PartnersCompany>(rowData.Id);
					List<string> candidateOsDisplayMembers = new List<string>();

					// Matches are recomputed locally with the same normalization. Example: with Or
					// on INN and Name, a candidate sharing only the INN is listed with just the
					// INN caption.
					foreach (KeyValuePair<SectionField, object> item in osValues)
					{
						object candidateItemValue = GetSectionFieldValue(candidate, item.Key.Name);
						if (candidateItemValue != null && candidateItemValue.Equals(item.Value))
						{
							string dispayName = (item.Key.DisplayName != null) ? item.Key.DisplayName.ToString() : item.Key.Name;
							if (String.IsNullOrWhiteSpace(dispayName))
								dispayName = item.Key.Name;
							candidateOsDisplayMembers.Add(dispayName);
						}
					}
					result.Add(candidate, candidateOsDisplayMembers);
				}
			}

			return result;
		}

		/// <summary>
		/// Finds a sibling under the unit's current parent with the same name, excluding the unit
		/// itself by RowID. FindCompanyWithSameNameOnServer builds the identical query.
		/// </summary>
		public PartnersCompany FindDepartmentWithSameNameOnServer(PartnersCompany unit, string unitName)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (string.IsNullOrEmpty(unitName))
				return null;
			PartnersCompany parentUnit = unit.ParentCompany;

			QueryObject unitQueryObject = new QueryObject(PartnersCompany.NameProperty.Name, unitName);
			unitQueryObject.Operation = QueryOperation.And;
			unitQueryObject.AddCriterion("ParentTreeRowID", (parentUnit == null) ? Guid.Empty : Context.GetObjectRef(parentUnit).Id, CompareOperation.Equal);
			unitQueryObject.AddCriterion("RowID", Context.GetObjectRef(unit).Id, CompareOperation.NotEqual);

			return Context.FindObject<PartnersCompany>(unitQueryObject);
		}

		/// <summary>
		/// Unlike the same-name checks, the parent is given directly and no row is excluded.
		/// </summary>
		public PartnersCompany FindCompanyByNameOnServer(PartnersCompany parentUnit, string unitName)
		{
			if (string.IsNullOrEmpty(unitName))
				return null;

			QueryObject unitQueryObject = new QueryObject(PartnersCompany.NameProperty.Name, unitName);
			unitQueryObject.Operation = QueryOperation.And;
			unitQueryObject.AddCriterion("ParentTreeRowID", (parentUnit == null) ? Guid.Empty : Context.GetObjectRef(parentUnit).Id, CompareOperation.Equal);

			return Context.FindObject<PartnersCompany>(unitQueryObject);
		}

		/// <summary>
		/// Compares context reference Ids, so two instances of the same stored row count as equal.
		/// </summary>
		private bool ObjectsEquals<T>(T obj, T obj2) where T : ObjectBase
		{
			return Context.GetObjectRef(obj).Id == Context.GetObjectRef(obj2).Id;
		}

		private static void Swap<T>(IList<T> list, int indexA, int indexB)
		{
			T tmp = list[indexA];
			list[indexA] = list[indexB];
			list[indexB] = tmp;
		}

		/// <summary>
		/// Same query as FindDepartmentWithSameNameOnServer.
		/// </summary>
		public PartnersCompany FindCompanyWithSameNameOnServer(PartnersCompany unit, string unitName)
		{
			if (unit == null)
				throw Error.ArgumentNull("unit");
			if (string.IsNullOrEmpty(unitName))
				return null;
			PartnersCompany parentUnit = unit.ParentCompany;

			QueryObject unitQueryObject = new QueryObject(PartnersCompany.NameProperty.Name, unitName);
			unitQueryObject.Operation = QueryOperation.And;
			unitQueryObject.AddCriterion("ParentTreeRowID", (parentUnit == null) ? Guid.Empty : Context.GetObjectRef(parentUnit).Id, CompareOperation.Equal);
			unitQueryObject.AddCriterion("RowID", Context.GetObjectRef(unit).Id, CompareOperation.NotEqual);

			return Context.FindObject<PartnersCompany>(unitQueryObject);
		}

		/// <summary>
		/// Normalizes values for duplicate matching. Object references become their reference Id,
		/// and Guids become upper-case strings in the braced B format. Guid.Empty and empty strings
		/// become null. Other types pass through unchanged. Null means no value.
		/// </summary>
		private object GetSectionFieldValue(ObjectBase baseObject, string fieldName)
		{
			object result = baseObject.GetValue(fieldName);

			if (result == null)
				return null;
			else if (result is ObjectBase)
				result = ProcessGuidValue(Context.GetObjectRef(result as ObjectBase).Id);
			else if (result is Guid)
				result = ProcessGuidValue(result);
			else if (result is string)
				result = ProcessStringValue(result);

			return result;
		}

		private object ProcessGuidValue(object value)
		{
			Guid guidValue = (Guid)value;

			if (guidValue == Guid.Empty)
				return null;
			else
				return guidValue.ToString("B", CultureInfo.InvariantCulture).ToUpperInvariant();
		}

		private object ProcessStringValue(object value)
		{
			string strValue = (string)value;

			if (String.IsNullOrEmpty(strValue))
				return null;
			else
				return strValue;
		}

		#endregion

		/// <summary>
		/// Lightweight IGridViewField for the default lists. Owner is always null, and SectionId
		/// defaults to Guid.Empty, which the display-name lookups map to the main section.
		/// </summary>
		private class GridViewField : IGridViewField
		{
			public string FieldName { get; set; }
			public bool FirstLetterOnly { get; set; }
			public int Order { get; set; }
			public Guid SectionId { get; set; }

			public ObjectBase Owner
			{
				get { return null; }
			}
		}
	}
}
