/*
 * Links one performing entry to a staff group, keeping only its id and resolving the group through
 * the context on demand.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	public sealed class TaskPerformingGroupSetting : ContextualPropertyObject
	{
		private StaffGroup staffGroup;

		internal TaskPerformingGroupSetting(KindsCardExtendedSettingGroup group, ObjectContext context) 
			: base(group, context)
		{
		}

		[ExtensionSetting("Group")]
		[ResCategory("GroupSettings")]
		[ResDisplayName("Group")]
		[ResDescription("Group")]
		[Browsable(true)]
		public Guid GroupId
		{
			get;
			set;
		}
		public StaffGroup StaffGroup
		{
			get
			{
				// Guid.Empty means none and returns null with no lookup; a found group is cached
				// and reused.
				if (this.staffGroup == null && this.GroupId != Guid.Empty)
				{
					this.staffGroup = this.Context.GetObject<StaffGroup>(this.GroupId);
				}
				
				return this.staffGroup;
			}
			set
			{
				this.staffGroup = value;
				// The stored id is the context reference id of the group, or Guid.Empty for null.
				this.GroupId = value != null ? this.Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
