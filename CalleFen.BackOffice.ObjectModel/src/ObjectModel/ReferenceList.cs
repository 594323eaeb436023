/*
 * Card whose only own data is the References collection of ReferenceListReference rows. It
 * overrides SystemInfo and Processes to return null, with the reasons given in those getters.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class ReferenceList : BaseCard
    {
        static ReferenceList()
        {
            // Registered as an ObjectCollection, so each row of the list is a
            // ReferenceListReference kept in the card's property store.
            ReferencesProperty = ObjectProperty.Register("References", typeof(ObjectCollection<ReferenceListReference>), typeof(ReferenceList));
        }

        internal ReferenceList()
        {
        }

        internal ReferenceList(ObjectInitializationData data) : base(data)
        {
        }

        #region Public members
		public static ObjectProperty ReferencesProperty;
		#endregion

        #region Members
        public ObjectCollection<ReferenceListReference> References
        {
            get
            {
                // There is no setter: callers change the list by adding or removing rows on the
                // collection this getter returns.
                return (ObjectCollection<ReferenceListReference>)this.GetValue(ReferencesProperty);
            }
        }
        #endregion
        public override BaseCardSystemInfo SystemInfo
        {
            get
            {
                //Возвращаем null, так как системная информация для данной карточки не актуальна (карточка виртуальная)
                return null;
            }
        }

        public override ObjectCollection<BaseCardProcess> Processes
        {
            get
            {
                //Возвращаем null, так как для данной карточки нет условий (карточка виртуальная)
                return null;
            }
        }
    }
}
