/*
 * Describes one row of TaskPreset.Delegates: a staff employee, unit, group or role reference, plus
 * a Guid named SearchWord, each stored through the base GetValue and SetValue. Nothing here limits
 * the row to one staff reference; all four can hold values at once.
 */
using System;
using CalleFen.Platform.ObjectModel;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
	public class TaskPresetDelegate : BaseCardSectionRow
	{
		/// <summary>
		/// Registered with TaskPresetDelegate as owner, while TaskSelectedPerformer registers the
		/// same five names with itself as owner.
		/// </summary>
		public static readonly ObjectProperty EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskPresetDelegate));
		public static readonly ObjectProperty UnitProperty = ObjectProperty.Register("Unit", typeof(StaffUnit), typeof(TaskPresetDelegate));
		public static readonly ObjectProperty GroupProperty = ObjectProperty.Register("Group", typeof(StaffGroup), typeof(TaskPresetDelegate));
		public static readonly ObjectProperty RoleProperty = ObjectProperty.Register("Role", typeof(StaffRole), typeof(TaskPresetDelegate));
		public static readonly ObjectProperty SearchWordProperty = ObjectProperty.Register("SearchWord", typeof(Guid), typeof(TaskPresetDelegate));

		internal TaskPresetDelegate() { }
		internal TaskPresetDelegate(ObjectInitializationData data) : base(data) { }

		public StaffEmployee Employee
		{
			get { return (StaffEmployee)GetValue(EmployeeProperty); }
			set { SetValue(EmployeeProperty, value); }
		}

		public StaffUnit Unit
		{
			get { return (StaffUnit)GetValue(UnitProperty); }
			set { SetValue(UnitProperty, value); }
		}

		public StaffGroup Group
		{
			get { return (StaffGroup)GetValue(GroupProperty); }
			set { SetValue(GroupProperty, value); }
		}

		public StaffRole Role
		{
			get { return (StaffRole)GetValue(RoleProperty); }
			set { SetValue(RoleProperty, value); }
		}

		/// <summary>
		/// Typed as Guid despite its name, so the getter's cast expects a Guid value.
		/// </summary>
		public Guid SearchWord
		{
			get { return (Guid)GetValue(SearchWordProperty); }
			set { SetValue(SearchWordProperty, value); }
		}
	}
}
