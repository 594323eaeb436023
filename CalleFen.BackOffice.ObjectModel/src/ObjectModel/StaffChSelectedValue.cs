/*
 * Holds one selected value of any type together with an int Order, both kept in the ObjectBase
 * value store through the keys below.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	public class StaffChSelectedValue : ObjectBase
	{
		/// <summary>
		/// Registered as typeof(object), so SelectedValue is returned without a cast.
		/// </summary>
		public static readonly ObjectProperty SelectedValueProperty = ObjectProperty.Register("SelectedValue", typeof(object), typeof(StaffChSelectedValue));
		public static readonly ObjectProperty OrderProperty = ObjectProperty.Register("Order", typeof(int), typeof(StaffChSelectedValue));

		internal StaffChSelectedValue() {}
		internal StaffChSelectedValue(ObjectInitializationData data) : base(data) {}

		public object SelectedValue { get { return GetValue(SelectedValueProperty); } set { SetValue(SelectedValueProperty, value); } }
		public int Order { get { return (int) GetValue(OrderProperty); } set { SetValue(OrderProperty, value); } }
	}
}
