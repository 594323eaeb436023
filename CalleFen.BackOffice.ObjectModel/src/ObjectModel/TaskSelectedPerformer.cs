/*
 * Describes one selected performer row with the same shape as TaskPresetDelegate: optional staff
 * employee, unit, group and role references and a Guid named SearchWord, each stored through the
 * base GetValue and SetValue. Its descriptors are registered with TaskSelectedPerformer as owner,
 * apart from those of TaskPresetDelegate.
 */
using CalleFen.Platform.ObjectModel;
using System;
using System.Xml.Serialization;

namespace CalleFen.BackOffice.ObjectModel
{
	public class TaskSelectedPerformer : BaseCardSectionRow
	{
		public static readonly ObjectProperty EmployeeProperty = ObjectProperty.Register("Employee", typeof(StaffEmployee), typeof(TaskSelectedPerformer));
		public static readonly ObjectProperty UnitProperty = ObjectProperty.Register("Unit", typeof(StaffUnit), typeof(TaskSelectedPerformer));
		public static readonly ObjectProperty GroupProperty = ObjectProperty.Register("Group", typeof(StaffGroup), typeof(TaskSelectedPerformer));
		public static readonly ObjectProperty RoleProperty = ObjectProperty.Register("Role", typeof(StaffRole), typeof(TaskSelectedPerformer));
		public static readonly ObjectProperty SearchWordProperty = ObjectProperty.Register("SearchWord", typeof(Guid), typeof(TaskSelectedPerformer));

		/// <summary>
		/// Internal constructors, so rows are made inside this assembly, either empty or from
		/// ObjectInitializationData handed to the base.
		/// </summary>
		internal TaskSelectedPerformer() { }
		internal TaskSelectedPerformer(ObjectInitializationData data) : base(data) { }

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
		/// Cast to Guid on read, so the stored value must be a Guid whatever the name suggests.
		/// </summary>
		public Guid SearchWord
		{
			get { return (Guid)GetValue(SearchWordProperty); }
			set { SetValue(SearchWordProperty, value); }
		}
	}
}
