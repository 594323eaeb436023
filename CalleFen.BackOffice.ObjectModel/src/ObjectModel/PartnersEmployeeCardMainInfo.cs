/*
 * Section row type used as the single MainInfo row of PartnersEmployeeCard; it adds no properties
 * to its base row.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersEmployeeCardMainInfo : BaseCardSectionRow
	{
		#region Custom code section
		static PartnersEmployeeCardMainInfo()
		{
		}

		internal PartnersEmployeeCardMainInfo()
		{
		}
		
		internal PartnersEmployeeCardMainInfo(ObjectInitializationData data)
			:base(data)
		{
		}
		#endregion
		#region Members
		#endregion
	}
}
