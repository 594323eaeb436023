/*
 * Holds the delegation options: four on/off flags and five lists of staff employees, units,
 * groups, roles and search words. Each list is bound to the child groups of a named subgroup of
 * the group passed in, and uses this object's context. The name each constructor call gives
 * GetGroup is the same as the ExtensionSettingGroup name on the property exposing that list. The
 * Res attributes supply category, display name and description for property grid display, and
 * Browsable(true) lets each member show there.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	[ExtensionSettingGroup("Delegation")]
	public sealed class TaskDelegationSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<TaskStaffEmployeeSetting> staffEmployees;
		private ContextualPropertyObjectCollection<TaskStaffUnitSetting> staffUnits;
		private ContextualPropertyObjectCollection<TaskStaffGroupSetting> staffGroups;
		private ContextualPropertyObjectCollection<TaskStaffRoleSetting> staffRoles;
		private ContextualPropertyObjectCollection<TaskSearchWordSetting> searchWords;

		/// <summary>
		/// Internal, so only code in this assembly builds it. All five lists are created here,
		/// once; this.Context is read after the base constructor has received the context argument.
		/// </summary>
		internal TaskDelegationSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			this.staffEmployees = new ContextualPropertyObjectCollection<TaskStaffEmployeeSetting>(group.Groups.GetGroup("EmployeeSettings").Groups, this.Context);
			this.staffUnits = new ContextualPropertyObjectCollection<TaskStaffUnitSetting>(group.Groups.GetGroup("UnitSettings").Groups, this.Context);
			this.staffGroups = new ContextualPropertyObjectCollection<TaskStaffGroupSetting>(group.Groups.GetGroup("GroupSettings").Groups, this.Context);
			this.staffRoles = new ContextualPropertyObjectCollection<TaskStaffRoleSetting>(group.Groups.GetGroup("RoleSettings").Groups, this.Context);
			this.searchWords = new ContextualPropertyObjectCollection<TaskSearchWordSetting>(group.Groups.GetGroup("SearchWordSettings").Groups, this.Context);
		}

		/// <summary>
		/// The four flags are plain auto-properties; no code here ties them together, so any
		/// combination can be set.
		/// </summary>
		[ExtensionSetting("DelegateToDeputy")]
		[ResCategory("Delegation")]
		[ResDisplayName("DelegateToDeputy")]
		[ResDescription("DelegateToDeputy")]
		[Browsable(true)]
		public bool DelegateToDeputy
		{
			get;
			set;
		}

		[ExtensionSetting("AllowDelegateManual")]
		[ResCategory("Delegation")]
		[ResDisplayName("AllowDelegateManual")]
		[ResDescription("AllowDelegateManual")]
		[Browsable(true)]
		public bool AllowDelegateManual
		{
			get;
			set;
		}

		[ExtensionSetting("AllowDelegateToAnyEmployee")]
		[ResCategory("Delegation")]
		[ResDisplayName("AllowDelegateToAnyEmployee")]
		[ResDescription("AllowDelegateToAnyEmployee")]
		[Browsable(true)]
		public bool AllowDelegateToAnyEmployee
		{
			get;
			set;
		}

		[ExtensionSetting("AllowDelegateToEmployeeFromList")]
		[ResCategory("Delegation")]
		[ResDisplayName("AllowDelegateToEmployeeFromList")]
		[ResDescription("AllowDelegateToEmployeeFromList")]
		[Browsable(true)]
		public bool AllowDelegateToEmployeeFromList
		{
			get;
			set;
		}

		/// <summary>
		/// Getter only: callers edit the list in place, and it stays bound to the subgroup chosen
		/// in the constructor.
		/// </summary>
		[ExtensionSettingGroup("EmployeeSettings")]
		[Browsable(true)]
		[ResCategory("Delegation")]
		[ResDisplayName("EmployeeSettings")]
		[ResDescription("EmployeeSettings")]
		public ContextualPropertyObjectCollection<TaskStaffEmployeeSetting> StaffEmployees
		{
			get
			{
				return this.staffEmployees;
			}
		}

		[ExtensionSettingGroup("UnitSettings")]
		[Browsable(true)]
		[ResCategory("Delegation")]
		[ResDisplayName("UnitSettings")]
		[ResDescription("UnitSettings")]
		public ContextualPropertyObjectCollection<TaskStaffUnitSetting> StaffUnits
		{
			get
			{
				return this.staffUnits;
			}
		}

		[ExtensionSettingGroup("GroupSettings")]
		[Browsable(true)]
		[ResCategory("Delegation")]
		[ResDisplayName("GroupSettings")]
		[ResDescription("GroupSettings")]
		public ContextualPropertyObjectCollection<TaskStaffGroupSetting> StaffGroups
		{
			get
			{
				return this.staffGroups;
			}
		}

		[ExtensionSettingGroup("RoleSettings")]
		[Browsable(true)]
		[ResCategory("Delegation")]
		[ResDisplayName("RoleSettings")]
		[ResDescription("RoleSettings")]
		public ContextualPropertyObjectCollection<TaskStaffRoleSetting> StaffRoles
		{
			get
			{
				return this.staffRoles;
			}
		}

		/// <summary>
		/// Same pattern as the staff lists; only the element type and subgroup name differ.
		/// </summary>
		[ExtensionSettingGroup("SearchWordSettings")]
		[Browsable(true)]
		[ResCategory("Delegation")]
		[ResDisplayName("SearchWordSettings")]
		[ResDescription("SearchWordSettings")]
		public ContextualPropertyObjectCollection<TaskSearchWordSetting> SearchWords
		{
			get
			{
				return this.searchWords;
			}
		}
	}
}
