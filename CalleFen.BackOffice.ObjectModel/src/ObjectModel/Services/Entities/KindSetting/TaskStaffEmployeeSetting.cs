/*
 * Links one delegation staff entry to an employee by id, resolving the employee through the
 * context when first read.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	public sealed class TaskStaffEmployeeSetting : ContextualPropertyObject
	{
		private StaffEmployee employee;

		internal TaskStaffEmployeeSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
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
				// Looks up once while the id is set; once cached, the employee is returned without
				// checking the id again.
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
