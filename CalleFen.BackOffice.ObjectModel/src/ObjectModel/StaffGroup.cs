/*
 * Models a staff group that holds employees through StaffGroupItem entries and nests other
 * StaffGroup objects in Groups, along with account, layout and security values kept in the
 * ObjectBase value store. AddEmployee, DeleteEmployee, AddGroup and DeleteGroup each lock the
 * collection they change and check for an existing entry before they add or remove, so these
 * methods skip an entry already present. UniqueEmployeesIds walks the nested groups recursively to
 * merge their employee IDs without repeats, and GetGroupEmployeeCount counts that merged list.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using System;
	using System.DirectoryServices;
	using System.Linq;
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectManager;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	public class StaffGroup : ObjectBase
	{
		public static readonly ObjectProperty NameProperty = ObjectProperty.Register("Name", typeof(string), typeof(StaffGroup));
		public static readonly ObjectProperty CommentsProperty = ObjectProperty.Register("Comments", typeof(string), typeof(StaffGroup));
		public static readonly ObjectProperty AccountNameProperty = ObjectProperty.Register("AccountName", typeof(string), typeof(StaffGroup));
		public static readonly ObjectProperty RefreshADsGroupProperty = ObjectProperty.Register("RefreshADsGroup", typeof(bool), typeof(StaffGroup));
		public static readonly ObjectProperty ADsNotSynchronizeProperty = ObjectProperty.Register("ADsNotSynchronize", typeof(bool), typeof(StaffGroup));
		public static readonly ObjectProperty AccountSIDProperty = ObjectProperty.Register("AccountSID", typeof(string), typeof(StaffGroup));
		public static readonly ObjectProperty GroupItemsProperty = ObjectProperty.Register("GroupItems", typeof(ObjectCollection<StaffGroupItem>), typeof(StaffGroup));
		public static readonly ObjectProperty GroupsProperty = ObjectProperty.Register("Groups", typeof(ObjectCollection<StaffGroup>), typeof(StaffGroup));
		public static readonly ObjectProperty GrpViewFieldsProperty = ObjectProperty.Register("GrpViewFields", typeof(ObjectCollection<StaffGrpViewField>), typeof(StaffGroup));
		public static readonly ObjectProperty GroupFoldersProperty = ObjectProperty.Register("GroupFolders", typeof(ObjectCollection<StaffGroupFolder>), typeof(StaffGroup));
		public static readonly ObjectProperty ParentGroupProperty = ObjectProperty.Register("ParentGroup", typeof(StaffGroup), typeof(StaffGroup));
		public static readonly ObjectProperty DefaultGroupLayoutProperty = ObjectProperty.Register("DefaultGroupLayout", typeof(string), typeof(StaffGroup));
		public static readonly ObjectProperty DefaultGroupLayoutTimestampProperty = ObjectProperty.Register("DefaultGroupLayoutTimestamp", typeof(DateTime?), typeof(StaffGroup));
		public static readonly ObjectProperty GroupLayoutProperty = ObjectProperty.Register("GroupLayout", typeof(string), typeof(StaffGroup));
		public static readonly ObjectProperty GroupLayoutTimestampProperty = ObjectProperty.Register("GroupLayoutTimestamp", typeof(DateTime?), typeof(StaffGroup));
		/// <summary>
		/// The only key here registered with extra arguments: default options, plus a default value
		/// from ObjectBaseSecurity.GetDefaultValue for PositiveWithSuppression.
		/// </summary>
		public static readonly ObjectProperty SecurityProperty = ObjectProperty.Register("Security", typeof(ObjectBaseSecurity), typeof(StaffGroup), default(ObjectPropertyOptions), ObjectBaseSecurity.GetDefaultValue(ObjectAccessControlType.PositiveWithSuppression));

		/// <summary>
		/// Chains to the data constructor with a null ObjectInitializationData, so both
		/// constructors run the same base(data) call.
		/// </summary>
		internal StaffGroup() : this((ObjectInitializationData)null) {}
		internal StaffGroup(ObjectInitializationData data) : base(data) {}

		public string DefaultGroupLayout
		{
			get { return (string)GetValue(DefaultGroupLayoutProperty); }
			set { SetValue(DefaultGroupLayoutProperty, value); }
		}

		public DateTime? DefaultGroupLayoutTimestamp
		{
			get { return (DateTime?)GetValue(DefaultGroupLayoutTimestampProperty); }
			set { SetValue(DefaultGroupLayoutTimestampProperty, value); }
		}

		public string GroupLayout
		{
			get { return (string)GetValue(GroupLayoutProperty); }
			set { SetValue(GroupLayoutProperty, value); }
		}

		public DateTime? GroupLayoutTimestamp
		{
			get { return (DateTime?)GetValue(GroupLayoutTimestampProperty); }
			set { SetValue(GroupLayoutTimestampProperty, value); }
		}

		public string Name { get { return (string) GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
		public string Comments { get { return (string) GetValue(CommentsProperty); } set { SetValue(CommentsProperty, value); } }
		public string AccountName { get { return (string) GetValue(AccountNameProperty); } set { SetValue(AccountNameProperty, value); } }
		public bool RefreshADsGroup { get { return (bool) GetValue(RefreshADsGroupProperty); } set { SetValue(RefreshADsGroupProperty, value); } }
		public bool ADsNotSynchronize { get { return (bool) GetValue(ADsNotSynchronizeProperty); } set { SetValue(ADsNotSynchronizeProperty, value); } }
		public string AccountSID { get { return (string) GetValue(AccountSIDProperty); } set { SetValue(AccountSIDProperty, value); } }
		/// <summary>
		/// GroupItems has no setter; AddEmployee and DeleteEmployee edit the stored collection in
		/// place.
		/// </summary>
		public ObjectCollection<StaffGroupItem> GroupItems { get { return (ObjectCollection<StaffGroupItem>) GetValue(GroupItemsProperty); } }
		public ObjectCollection<StaffGrpViewField> GrpViewFields { get { return (ObjectCollection<StaffGrpViewField>) GetValue(GrpViewFieldsProperty); } set { SetValue(GrpViewFieldsProperty, value); } }
		public ObjectCollection<StaffGroupFolder> GroupFolders { get { return (ObjectCollection<StaffGroupFolder>) GetValue(GroupFoldersProperty); } }
		public ObjectCollection<StaffGroup> Groups { get { return (ObjectCollection<StaffGroup>) GetValue(GroupsProperty); } set { SetValue(GroupsProperty, value); } }
		/// <summary>
		/// Read through ObjectHelper.GetParent on each access, not through GetValue.
		/// </summary>
		public StaffGroup ParentGroup { get { return ObjectHelper.GetParent<StaffGroup>(this); } }

		/// <summary>
		/// Each read projects GroupItems into a new list, so later changes to GroupItems do not
		/// show in a result already returned.
		/// </summary>
		public System.Collections.Generic.IEnumerable<StaffEmployee> Employees { get { return GroupItems.Select(x => x.Employee).ToList(); } }
		public System.Collections.Generic.IEnumerable<Guid> EmployeesIds { get { return GroupItems.Select(x => x.EmployeeId).ToList(); } }

		public System.Collections.Generic.IEnumerable<Guid> UniqueEmployeesIds
		{
			get
			{
				// Starts from this group's own IDs, then recurses into each nested group and
				// appends only IDs not yet in the list. Example: own [A, B] with a nested group
				// giving [B, C] yields [A, B, C].
				var ids = new System.Collections.Generic.List<Guid>(EmployeesIds);
				foreach (var group in Groups)
					foreach (var empId in group.UniqueEmployeesIds)
						if (!ids.Contains(empId))
							ids.Add(empId);
				return ids;
			}
		}

		public ObjectBaseSecurity Security { get { return (ObjectBaseSecurity) GetValue(SecurityProperty); } }

		public void AddEmployee(StaffEmployee employee)
		{
			// Locking the collection instance keeps the existence check and the Add together for
			// callers that lock the same object; without the lock, two threads could both pass the
			// check and add the same employee.
			lock (GroupItems)
			{
				if (EmployeeExist(employee))
					return;
				GroupItems.Add(new StaffGroupItem
				{
					Employee = employee
				});
			}
		}

		public bool EmployeeExist(StaffEmployee employee)
		{
			// Compares with ==, which for StaffEmployee is reference equality unless the type
			// overloads the operator; the Guid overload compares EmployeeId instead.
			return GroupItems.Any(x => x.Employee == employee);
		}

		public bool EmployeeExist(Guid employeeId)
		{
			return GroupItems.Any(x => x.EmployeeId == employeeId);
		}

		public void DeleteEmployee(StaffEmployee employee)
		{
			lock (GroupItems)
			{
				if (!EmployeeExist(employee))
					return;
				// The EmployeeExist check above guarantees at least one match, so Single throws
				// only when the same employee sits in more than one item.
				var item = GroupItems.Single(x => x.Employee == employee);
				GroupItems.Remove(item);
			}
		}

		public void AddGroup(StaffGroup group)
		{
			lock (Groups)
			{
				// Uses the same Contains test that ExistGroup exposes, so a group already nested
				// here is not added a second time.
				if (Groups.Contains(group))
					return;
				Groups.Add(group);
			}
		}

		public bool ExistGroup(StaffGroup group)
		{
			return Groups.Contains(group);
		}

		public void DeleteGroup(StaffGroup group)
		{
			lock (Groups)
			{
				// Returns quietly when the group is absent, so a second delete of the same group
				// does nothing.
				if (!Groups.Contains(group))
					return;
				Groups.Remove(group);
			}
		}

		internal int GetGroupEmployeeCount()
		{
			// Counts the merged list from UniqueEmployeesIds, so an employee found in both this
			// group and a nested one counts once.
			return UniqueEmployeesIds.Count();
		}
	}
}
