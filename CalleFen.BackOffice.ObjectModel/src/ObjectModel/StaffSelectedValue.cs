/*
 * Holds one chosen value together with an Order number, as the item type of
 * StaffProperty.SelectedValues, using the same registered-descriptor pattern.
 */
using CalleFen.Platform.ObjectModel;

namespace CalleFen.BackOffice.ObjectModel
{
	/// <summary>
	/// Выбранное значение
	/// </summary>
	public class StaffSelectedValue : ObjectBase
	{
		public static ObjectProperty SelectedValueProperty;
		public static ObjectProperty OrderProperty;
		
		static StaffSelectedValue()
		{
			SelectedValueProperty = ObjectProperty.Register("SelectedValue", typeof(object), typeof(StaffSelectedValue));
			OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffSelectedValue));
		}

		internal StaffSelectedValue()
		{
		}

		internal StaffSelectedValue(ObjectInitializationData data)
			: base(data)
		{
		}

		/// <summary>
		/// Выбранное значение, может быть сслыкой, гуидом или числом
		/// </summary>
		public object SelectedValue
		{
			// The value is registered as object and returned uncast, so callers test its runtime
			// type; Order is stored separately and never derived from it.
			get { return GetValue(SelectedValueProperty); }
			set { this.SetValue(SelectedValueProperty, value); }
		}

		/// <summary>
		/// Порядок
		/// </summary>
		public int Order
		{
			get { return (int) GetValue(OrderProperty); }
			set { this.SetValue(OrderProperty, value); }
		}
	}
}
