/*
 * One entry of PartnersChProperty.ChSelectedValues: an untyped SelectedValue with an integer
 * Order, both kept in the ObjectBase store through registered properties.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	public class PartnersChSelectedValue : ObjectBase
	{
		public static ObjectProperty SelectedValueProperty = ObjectProperty.Register("SelectedValue",         typeof(object),  typeof(PartnersChSelectedValue));
		public static ObjectProperty OrderProperty = ObjectProperty.Register("Order",                  typeof(int),     typeof(PartnersChSelectedValue));

		internal PartnersChSelectedValue() { }

		internal PartnersChSelectedValue(ObjectInitializationData data) : base(data) { }
		
		/// <summary>Выбранное значение</summary>
		public object SelectedValue
		{
			// The getter applies no cast, so any type passes through; callers cast the result as
			// needed.
			get { return GetValue(SelectedValueProperty); }
			set { SetValue(SelectedValueProperty, value); }
		}
		
		/// <summary>Порядок</summary>
		public int Order
		{
			// This is an unboxing cast, so the stored value must be a boxed int.
			get { return (int)GetValue(OrderProperty); }
			set { SetValue(OrderProperty, value); }
		}
	}
}
