/*
 * Describes one named option as an integer ValueID paired with a ValueName; both values live in
 * the inherited ObjectBase value store under the two keys registered below.
 */
namespace CalleFen.BackOffice.ObjectModel
{
	using CalleFen.Platform;
	using CalleFen.Platform.ObjectModel;
	using CalleFen.Platform.StorageServer;


	public class StaffChEnumValue : ObjectBase
	{
		/// <summary>
		/// Registered as int, so the ValueID getter's unboxing cast needs a boxed int under this
		/// key.
		/// </summary>
		public static readonly ObjectProperty ValueIDProperty = ObjectProperty.Register("ValueID", typeof(int), typeof(StaffChEnumValue));
		public static readonly ObjectProperty ValueNameProperty = ObjectProperty.Register("ValueName", typeof(string), typeof(StaffChEnumValue));

		internal StaffChEnumValue() {}
		internal StaffChEnumValue(ObjectInitializationData data) : base(data) {}

		public int ValueID { get { return (int) GetValue(ValueIDProperty); } set { SetValue(ValueIDProperty, value); } }
		public string ValueName { get { return (string) GetValue(ValueNameProperty); } set { SetValue(ValueNameProperty, value); } }
	}
}
