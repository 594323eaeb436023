/*
 * Describes one field of a grid view for IGridViewField as four stored values: an order number, a
 * field name, a first-letter-only flag and a section Guid. Each property is registered once in the
 * static constructor. The accessors then read and write through GetValue and SetValue, so they
 * keep no state of their own. The owner is not stored but found as the enclosing PartnersGroup.
 */
using System;
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersGrpViewField : ObjectBase, IGridViewField
    {
        #region Custom code
        /// <summary>
        /// C# runs this static constructor before any instance is created or any static member is
        /// touched, so the four ObjectProperty fields are set before an accessor uses them.
        /// </summary>
        static PartnersGrpViewField()
        {
            OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(PartnersGrpViewField));
            FieldNameProperty = ObjectProperty.Register("FieldName", typeof(string), typeof(PartnersGrpViewField));
            FirstLetterOnlyProperty = ObjectProperty.Register("FirstLetterOnly", typeof(bool), typeof(PartnersGrpViewField));
            SectionIdProperty = ObjectProperty.Register("SectionId", typeof(Guid), typeof(PartnersGrpViewField));
        }

        internal PartnersGrpViewField()
		{
		}

        internal PartnersGrpViewField(ObjectInitializationData data) : base(data)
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
            // Resolved through GetParent<PartnersGroup>() each time it is read, rather than from a
            // stored property, so the owner follows the object's place under its parent.
            get { return this.GetParent<PartnersGroup>(); }
        }
    }
}
