/*
 * Partners employee card type that registers a collection-valued MainInfo property and exposes it
 * as one PartnersEmployeeCardMainInfo row, created lazily by the getter.
 */
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersEmployeeCard : BaseCard
	{
		#region Custom code section
		static PartnersEmployeeCard()
		{
			MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<PartnersEmployeeCardMainInfo>), typeof(PartnersEmployeeCard));
		}
		
		internal PartnersEmployeeCard()
		{
		}

		internal PartnersEmployeeCard(ObjectInitializationData data)
			:base(data)
		{
		}
		#endregion
		#region Public members
		public static readonly ObjectProperty MainInfoProperty;
		#endregion

        #region Тестовый код
        public PartnersEmployeeCardMainInfo MainInfo
        {
            get 
            {
                // An empty collection gets one new row on read, so a first read adds data to the
                // card. Later reads return that first row and ignore any others.
                if (((ObjectCollection<PartnersEmployeeCardMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                    ((ObjectCollection<PartnersEmployeeCardMainInfo>)GetValue(MainInfoProperty)).Add(new PartnersEmployeeCardMainInfo());

                return ((ObjectCollection<PartnersEmployeeCardMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }
        #endregion
	}
}
