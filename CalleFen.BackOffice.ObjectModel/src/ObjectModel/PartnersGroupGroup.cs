/*
 * Object holding one Department reference, typed as PartnersCompany and kept in the property store
 * under the registered Department property.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersGroupGroup : ObjectBase
    {
        #region Custom code
        static PartnersGroupGroup()
        {
            // The property is registered with PartnersCompany as its value type, and the getter
            // casts the stored value back to that type.
            DepartmentProperty = ObjectProperty.Register("Department", typeof(PartnersCompany), typeof(PartnersGroupGroup));
        }

        internal PartnersGroupGroup(ObjectInitializationData data)
		    : base(data)
		{
		}

        internal PartnersGroupGroup()
		{
		}
        #endregion
		#region Members
		public static ObjectProperty DepartmentProperty;
		#endregion
        #region Members
        public PartnersCompany Department
        {
            get
            {
                return (PartnersCompany)this.GetValue(DepartmentProperty);
            }
            set
            {
                this.SetValue(DepartmentProperty, value);
            }
        }
        #endregion
    }
}
