/*
 * Department card type that registers one collection-valued MainInfo property and exposes it as a
 * single row. DepartmentCardMainInfo is that row type and adds nothing to its base section row.
 */
using System.Linq;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class DepartmentCard : BaseCard
    {
        static DepartmentCard()
        {
            MainInfoProperty = ObjectProperty.Register("MainInfo", typeof(ObjectCollection<DepartmentCardMainInfo>), typeof(DepartmentCard));
        }
		
        internal DepartmentCard()
        {
        }

        internal DepartmentCard(ObjectInitializationData data) : base(data)
        {
        }

        #region Public members
		public static readonly ObjectProperty MainInfoProperty;
		#endregion

        #region Тестовый код
        public DepartmentCardMainInfo MainInfo
        {
            get 
            {
                // Reading MainInfo creates the row on demand. An empty collection gets one new
                // DepartmentCardMainInfo, so even a new card has a row to return, and its first
                // read changes the card's data. Later reads return that same first row, and any
                // further rows are ignored.
                if (((ObjectCollection<DepartmentCardMainInfo>)GetValue(MainInfoProperty)).Count == 0)
                    ((ObjectCollection<DepartmentCardMainInfo>)GetValue(MainInfoProperty)).Add(new DepartmentCardMainInfo());

                return ((ObjectCollection<DepartmentCardMainInfo>)GetValue(MainInfoProperty)).First();
            }
        }
        #endregion
    }

    public class DepartmentCardMainInfo : BaseCardSectionRow
    {
        internal DepartmentCardMainInfo()
        {
        }

        internal DepartmentCardMainInfo(ObjectInitializationData data) : base(data)
        {
        }
    }
}
