/*
 * Defines a two-value object on the same ObjectBase pattern: an object-typed SelectedValue and an
 * int Order, registered in the static constructor. PartnersProperty holds a collection of these.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
    public class PartnersSelectedValue : ObjectBase
    {
        public static ObjectProperty SelectedValueProperty;
        public static ObjectProperty OrderProperty;
        
		static PartnersSelectedValue()
		{
		 	SelectedValueProperty = ObjectProperty.Register(nameof(SelectedValue), typeof(object), typeof(PartnersSelectedValue));
		 	OrderProperty = ObjectProperty.Register(nameof(Order), typeof(int), typeof(PartnersSelectedValue));
		}

        internal PartnersSelectedValue()
        {
        }

        internal PartnersSelectedValue(ObjectInitializationData data) : base(data)
        {
        }
        /// <summary>
        /// Registered as object, so any type can be stored here. Order, by contrast, unboxes to
        /// int.
        /// </summary>
        public object SelectedValue
        {
            get { return (object)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }
        public int Order
        {
            get { return (int)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }
    }
}
