/*
 * Links one performing entry to a staff unit by id, resolving the unit through the context on
 * first read.
 */
namespace CalleFen.BackOffice.ObjectModel.Services.Entities.KindSetting
{
	using System;
	using System.ComponentModel;

	using CalleFen.Platform.ObjectModel;

	public sealed class TaskPerformingUnitSetting : ContextualPropertyObject
	{
		private StaffUnit staffUnit;

		internal TaskPerformingUnitSetting(KindsCardExtendedSettingGroup group, ObjectContext context)
			: base(group, context)
		{
		}

		[ExtensionSetting("Unit")]
		[ResCategory("UnitSettings")]
		[ResDisplayName("Unit")]
		[ResDescription("Unit")]
		[Browsable(true)]
		public Guid UnitId
		{
			get;
			set;
		}

		public StaffUnit Unit
		{
			get
			{
				// Looks up once while the id is set; the cached unit is then returned without
				// checking the id again.
				if (this.staffUnit == null && this.UnitId != Guid.Empty)
				{
					this.staffUnit = this.Context.GetObject<StaffUnit>(this.UnitId);
				}

				return this.staffUnit;
			}
			set
			{
				this.staffUnit = value;
				// Null stores Guid.Empty; otherwise the context reference id of the unit.
				this.UnitId = value != null ? this.Context.GetObjectRef(value).Id : Guid.Empty;
			}
		}
	}
}
