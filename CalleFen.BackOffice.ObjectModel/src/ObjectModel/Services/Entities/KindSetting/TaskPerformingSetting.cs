/*
 * Holds the performing options: three on/off flags and five lists of employees, units, groups,
 * roles and search words allowed for performing. Each list is bound to the child groups of a named
 * subgroup of the group passed in, and uses this object's context. Each name passed to GetGroup is
 * the same as the ExtensionSettingGroup name on the matching property. The Res attributes supply
 * category, display name and description for property grid display, where Browsable(true) shows
 * the member.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	[ExtensionSettingGroup("Performing")]
	public sealed class TaskPerformingSetting : ContextualPropertyObject
	{
		private ContextualPropertyObjectCollection<TaskPerformingEmployeeSetting> staffEmployees;
		private ContextualPropertyObjectCollection<TaskPerformingUnitSetting> staffUnits;
		private ContextualPropertyObjectCollection<TaskPerformingGroupSetting> staffGroups;
		private ContextualPropertyObjectCollection<TaskPerformingRoleSetting> staffRoles;
		private ContextualPropertyObjectCollection<TaskPerformingSearchWordSetting> searchWords;

		/// <summary>
		/// Internal, so only this assembly builds it. All five lists are created here, once, after
		/// the base constructor has stored the context read through this.Context.
		/// </summary>
		internal TaskPerformingSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
			this.staffEmployees = new ContextualPropertyObjectCollection<TaskPerformingEmployeeSetting>(group.Groups.GetGroup("EmployeeSettings").Groups, this.Context);
			this.staffUnits = new ContextualPropertyObjectCollection<TaskPerformingUnitSetting>(group.Groups.GetGroup("UnitSettings").Groups, this.Context);
			this.staffGroups = new ContextualPropertyObjectCollection<TaskPerformingGroupSetting>(group.Groups.GetGroup("GroupSettings").Groups, this.Context);
			this.staffRoles = new ContextualPropertyObjectCollection<TaskPerformingRoleSetting>(group.Groups.GetGroup("RoleSettings").Groups, this.Context);
			this.searchWords = new ContextualPropertyObjectCollection<TaskPerformingSearchWordSetting>(group.Groups.GetGroup("SearchWordSettings").Groups, this.Context);
		}

		/// <summary>
		/// The three flags are plain auto-properties; no code here ties them together, so any
		/// combination can be set.
		/// </summary>
		[ExtensionSetting("PerformingByAnyEmployee")]
		[ResCategory("Performing")]
		[ResDisplayName("PerformingByAnyEmployee")]
		[ResDescription("PerformingByAnyEmployee")]
		[Browsable(true)]
		public bool PerformingByAnyEmployee
		{
			get;
			set;
		}

		[ExtensionSetting("PerformingByEmployeeFromList")]
		[ResCategory("Performing")]
		[ResDisplayName("PerformingByEmployeeFromList")]
		[ResDescription("PerformingByEmployeeFromList")]
		[Browsable(true)]
		public bool PerformingByEmployeeFromList
		{
			get;
			set;
		}

		[ExtensionSetting("PerformingByFavorites")]
		[ResCategory("Performing")]
		[ResDisplayName("PerformingByFavorites")]
		[ResDescription("PerformingByFavorites")]
		[Browsable(true)]
		public bool PerformingByFavorites
		{
			get;
			set;
		}

		/// <summary>
		/// Getter only: callers change the list contents, not the list, which stays bound to its
		/// subgroup.
		/// </summary>
		[ExtensionSettingGroup("EmployeeSettings")]
		[Browsable(true)]
		[ResCategory("Performing")]
		[ResDisplayName("EmployeeSettings")]
		[ResDescription("EmployeeSettings")]
		public ContextualPropertyObjectCollection<TaskPerformingEmployeeSetting> StaffEmployees
		{
			get
			{
				return this.staffEmployees;
			}
		}

		[ExtensionSettingGroup("UnitSettings")]
		[Browsable(true)]
		[ResCategory("Performing")]
		[ResDisplayName("UnitSettings")]
		[ResDescription("UnitSettings")]
		public ContextualPropertyObjectCollection<TaskPerformingUnitSetting> StaffUnits
		{
			get
			{
				return this.staffUnits;
			}
		}

		[ExtensionSettingGroup("GroupSettings")]
		[Browsable(true)]
		[ResCategory("Performing")]
		[ResDisplayName("GroupSettings")]
		[ResDescription("GroupSettings")]
		public ContextualPropertyObjectCollection<TaskPerformingGroupSetting> StaffGroups
		{
			get
			{
				return this.staffGroups;
			}
		}

		[ExtensionSettingGroup("RoleSettings")]
		[Browsable(true)]
		[ResCategory("Performing")]
		[ResDisplayName("RoleSettings")]
		[ResDescription("RoleSettings")]
		public ContextualPropertyObjectCollection<TaskPerformingRoleSetting> StaffRoles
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
		[ResCategory("Performing")]
		[ResDisplayName("SearchWordSettings")]
		[ResDescription("SearchWordSettings")]
		public ContextualPropertyObjectCollection<TaskPerformingSearchWordSetting> SearchWords
		{
			get
			{
				return this.searchWords;
			}
		}
	}
}
