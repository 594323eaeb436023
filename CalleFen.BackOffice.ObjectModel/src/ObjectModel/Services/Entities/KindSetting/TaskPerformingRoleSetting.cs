/*
 * Links one performing entry to a staff role, keeping its id and loading the role through the
 * context when first read.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	public sealed class TaskPerformingRoleSetting : ContextualPropertyObject
	{
		private StaffRole staffRole;

		internal TaskPerformingRoleSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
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

		public StaffRole StaffRole
		{
			get
			{
				// A lookup happens only while nothing is cached and the id is not Guid.Empty.
				if (this.staffRole == null && this.RoleId != Guid.Empty)
				{
					this.staffRole = this.Context.GetObject<StaffRole>(this.RoleId);
				}

				return this.staffRole;
			}
			set
			{
				this.staffRole = value;
				// Keeps the cache and the id in step; null gives Guid.Empty.
				this.RoleId = value != null ? this.Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
