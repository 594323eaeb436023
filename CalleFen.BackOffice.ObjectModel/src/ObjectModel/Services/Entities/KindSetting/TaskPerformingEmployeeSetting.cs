/*
 * Links one performing entry to an employee, keeping only the id and resolving the employee
 * through the context when asked.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	public sealed class TaskPerformingEmployeeSetting : ContextualPropertyObject
	{
		private StaffEmployee employee;

		internal TaskPerformingEmployeeSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		[ExtensionSetting("Employee")]
		[ResCategory("EmployeeSettings")]
		[ResDisplayName("Employee")]
		[ResDescription("Employee")]
		[Browsable(true)]
		public Guid EmployeeId
		{
			get;
			set;
		}

		public StaffEmployee Employee
		{
			get
			{
				// Looks the employee up at most once while the id is set; once cached, it is
				// returned without checking the id again.
				if (this.employee == null && this.EmployeeId != Guid.Empty)
				{
					this.employee = this.Context.GetObject<StaffEmployee>(this.EmployeeId);
				}

				return this.employee;
			}
			set
			{
				this.employee = value;
				// A null employee clears the id to Guid.Empty.
				this.EmployeeId = value != null ? this.Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
