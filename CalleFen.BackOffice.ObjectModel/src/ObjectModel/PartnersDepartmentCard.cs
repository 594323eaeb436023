/*
 * Partners department card type that registers a collection-valued MainInfo property and exposes
 * it as one PartnersDepartmentCardMainInfo row, created lazily by the getter.
 */
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersDepartmentCard : BaseCard
	{
		#region Custom code section
		static PartnersDepartmentCard()
		{
			MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<PartnersDepartmentCardMainInfo>), typeof(PartnersDepartmentCard));
		}
		
		internal PartnersDepartmentCard()
		{
		}

		internal PartnersDepartmentCard(ObjectInitializationData data)
			:base(data)
		{
		}
		#endregion
		#region Public members
		public static readonly ObjectProperty MainInfoProperty;
		#endregion

        #region Тестовый код
        public PartnersDepartmentCardMainInfo MainInfo
        {
            get 
            {
                // An empty collection gets one new row on read, so a first read adds data to the
                // card. Later reads return that first row and ignore any others.
                if (((ObjectCollection<PartnersDepartmentCardMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                    ((ObjectCollection<PartnersDepartmentCardMainInfo>)GetValue(MainInfoProperty)).Add(new PartnersDepartmentCardMainInfo());

                return ((ObjectCollection<PartnersDepartmentCardMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }
        #endregion
	}
}
