/*
 * Links one delegation staff entry to a role by id, resolving the role through the context when
 * first read.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	public sealed class TaskStaffRoleSetting : ContextualPropertyObject
	{
		private StaffRole role;

		internal TaskStaffRoleSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		[ExtensionSetting("Role")]
		[ResCategory("RoleSettings")]
		[ResDisplayName("Role")]
		[ResDescription("Role")]
		[Browsable(true)]
		public Guid RoleId
		{
			get;
			set;
		}

		public StaffRole Role
		{
			get
			{
				// A lookup happens only while nothing is cached and the id is not Guid.Empty.
				if (this.role == null && this.RoleId != Guid.Empty)
				{
					this.role = this.Context.GetObject<StaffRole>(this.RoleId);
				}

				return this.role;
			}
			set
			{
				this.role = value;
				// Keeps the cache and the id in step; null gives Guid.Empty.
				this.RoleId = value != null ? this.Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
