/*
 * Section row type used as the single MainInfo row of PartnersDepartmentCard; it adds no
 * properties to its base row.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersDepartmentCardMainInfo : BaseCardSectionRow
	{
		#region Custom code section
		static PartnersDepartmentCardMainInfo()
		{
		}

		internal PartnersDepartmentCardMainInfo()
		{
		}
		
		internal PartnersDepartmentCardMainInfo(ObjectInitializationData data)
			:base(data)
		{
		}
		#endregion
		
		#region Members
		#endregion
	}
}
