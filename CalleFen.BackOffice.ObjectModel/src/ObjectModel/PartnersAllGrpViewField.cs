/*
 * Describes one field of a grid view for IGridViewField as four stored values: an order number, a
 * field name, a first-letter-only flag and a section Guid. Each property is registered once in the
 * static constructor. The accessors then read and write through GetValue and SetValue, so they
 * keep no state of their own. Unlike PartnersGrpViewField, which has the same four properties,
 * this type reports no owner.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersAllGrpViewField : ObjectBase, IGridViewField
    {
        #region Custom code
        /// <summary>
        /// C# runs this static constructor before any instance is created or any static member is
        /// touched, so all four ObjectProperty fields are set before an accessor calls GetValue.
        /// </summary>
        static PartnersAllGrpViewField()
        {
            OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(PartnersAllGrpViewField));
            FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(PartnersAllGrpViewField));
            FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool), typeof(PartnersAllGrpViewField));
            SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(PartnersAllGrpViewField));
        }

        internal PartnersAllGrpViewField()
		{
		}

        internal PartnersAllGrpViewField(ObjectInitializationData data) : base(data)
		{
		}
        #endregion
		#region Members
		public static ObjectProperty OrderProperty;

        public static ObjectProperty FieldNameProperty;

        public static ObjectProperty FirstLetterOnlyProperty;

        public static ObjectProperty SectionIdProperty;
        #endregion
        #region Members

        public int Order
        {
            get
            {
                // The cast unboxes the stored object, so the value held under OrderProperty has to
                // be an int for this getter to succeed.
                return (int)this.GetValue(OrderProperty);
            }
            set
            {
                this.SetValue(OrderProperty, value);
            }
        }

        public string FieldName
        {
            get
            {
                return (string)this.GetValue(FieldNameProperty);
            }
            set
            {
                this.SetValue(FieldNameProperty, value);
            }
        }

        public bool FirstLetterOnly
        {
            get
            {
                return (bool)this.GetValue(FirstLetterOnlyProperty);
            }
            set
            {
                this.SetValue(FirstLetterOnlyProperty, value);
            }
        }

        public Guid SectionId
        {
            get
            {
                return (Guid)this.GetValue(SectionIdProperty);
            }
            set
            {
                this.SetValue(SectionIdProperty, value);
            }
        }
        #endregion
        public ObjectBase Owner
        {
            // Owner is null whatever the object's position, unlike PartnersGrpViewField, which
            // looks up its PartnersGroup parent; no ObjectProperty backs this member.
            get { return null; }
        }
    }
}
